/*
 * Menu that writes the winning team into winText: Yellow for team one, otherwise Blue.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinMenu : MenuHandler {
    public Text winText;

    protected override void Awake() {
        base.Awake();
    }

    private void UpdateTextWithWinner(bool team1Wins) {
        string team = (team1Wins) ? "Yellow" : "Blue";
        winText.text = team + " team wins!";
    }
}
