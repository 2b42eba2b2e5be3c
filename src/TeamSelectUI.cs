/*
 * Lets up to four players slide a keyboard or controller icon between slots 0, 1 and 2. InitInput
 * copies which players use a keyboard and each player's axis name, and it hides the icon type that
 * player does not use. Update reads the axis names that only InitInput fills in. Each move tweens
 * the icon a quarter of its canvas width over half a second. A per-player isTweening flag blocks
 * further moves until LeanTween calls that player's completion callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamSelectUI : MonoBehaviour {
    public Image[] Keyboards;
    public Image[] Controllers;

    private bool[]   keyboardUsers;
    private bool[]   isTweening;
    private string[] playerInputs;  // Input axes
    private int[]    uiSlots;      // The slot a player's UI is in

    /// <summary>
    /// Application flow ///
    /// </summary>
    void Awake() {
        keyboardUsers = new bool[4];
        isTweening    = new bool[4];
        playerInputs  = new string[4];
        uiSlots       = new int[4];
        for (int i = 0; i < uiSlots.Length; i++) {
            // Every player starts in slot 1, the middle, so one step either way is allowed.
            uiSlots[i] = 1;
        }

        for (int i = 0; i < isTweening.Length; i++) {
            isTweening[i] = false;
        }
    }

    public void InitInput(bool[] theKeyboardUsers, string[] thePlayerInputs) {
        // Copies as many entries as theKeyboardUsers holds, so it must have at most four, and
        // thePlayerInputs at least as many.
        for (int i = 0; i < theKeyboardUsers.Length; i++) {
            keyboardUsers[i] = theKeyboardUsers[i];
            playerInputs[i]  = thePlayerInputs[i];
        }

        // Runs for all four players, so Keyboards and Controllers each need four images.
        for (int i = 0; i < keyboardUsers.Length; i++) {
            if (keyboardUsers[i]) { Controllers[i].enabled = false; }
            else { Keyboards[i].enabled = false; }
        }
    }

    /// Callback for LeanTween ///
    private void p1DoneTweening() {
        isTweening[0] = false;
    }
    private void p2DoneTweening() {
        isTweening[1] = false;
    }
    private void p3DoneTweening() {
        isTweening[2] = false;
    }
    private void p4DoneTweening() {
        isTweening[3] = false;
    }

    void Update() {
        for (int i = 0; i < playerInputs.Length; i++) {
            if (!isTweening[i]) {
                // When the axis is idle, this zero-duration move of the UI object itself is the
                // tween that gets the callback, so the switch below always has a tween to attach
                // to.
                LTDescr tween = LeanTween.move(gameObject,gameObject.transform.position,0);

                if (Input.GetAxis(playerInputs[i]) < 0) {
                    if (uiSlots[i] > 0) {
                        if (keyboardUsers[i]) {
                            // Example: on a canvas 1920 pixels wide, each step moves the icon 480
                            // pixels in half a second, so slots 0 and 2 sit 480 pixels either side
                            // of the start.
                            tween = LeanTween.moveX(Keyboards[i].gameObject, Keyboards[i].gameObject.transform.position.x - (Keyboards[i].canvas.pixelRect.width/4f), 0.5f);
                        } else {
                            tween = LeanTween.moveX(Controllers[i].gameObject, Controllers[i].gameObject.transform.position.x - (Controllers[i].canvas.pixelRect.width/4f), 0.5f);
                        }
                        // Slot and flag change right away, before the tween ends, so holding the
                        // axis cannot start a second move during this one.
                        --uiSlots[i];
                        isTweening[i] = true;
                    }
                } else if (Input.GetAxis(playerInputs[i]) > 0) {
                    if (uiSlots[i] < 2) {
                        if (keyboardUsers[i]) {
                            tween = LeanTween.moveX(Keyboards[i].gameObject,  Keyboards[i].gameObject.transform.position.x + (Keyboards[i].canvas.pixelRect.width/4f), 0.5f);
                        } else {
                            tween = LeanTween.moveX(Controllers[i].gameObject,Controllers[i].gameObject.transform.position.x + (Controllers[i].canvas.pixelRect.width/4f), 0.5f);
                        }
                        ++uiSlots[i];
                        isTweening[i] = true;
                    }
                }

                // Set up delegates for the onComplete changes
                switch (i) {
                // Each callback clears only its own player's isTweening entry, and only indices 0
                // to 3 get one.
                case 0:
                    tween.onComplete += p1DoneTweening;
                    break;
                case 1:
                    tween.onComplete += p2DoneTweening;
                    break;
                case 2:
                    tween.onComplete += p3DoneTweening;
                    break;
                case 3:
                    tween.onComplete += p4DoneTweening;
                    break;
                default:
                    break;
                }
            }
        }
    }
}
