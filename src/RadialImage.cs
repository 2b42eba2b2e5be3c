/*
 * Draws a radial countdown for one team's powerup type. A matching PowerupCollectedEvent refills
 * the timer, and each frame the filled image shrinks with the time left.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadialImage : MonoBehaviour {
    public HandlePowerup.PowerupType type;
    public bool teamOne;
    private Image image;
    private float timeLeft;
    public float totalTime = 20f;

    void Start() {
        image = GetComponent<Image>();
        image.type = Image.Type.Filled;
    }

    void Update() {
        if(timeLeft > 0) {
            timeLeft -= Time.deltaTime;
            // The fill equals the share of time left. With totalTime 20 and 5 seconds left, the
            // fill is 0.25.
            image.fillAmount = timeLeft / totalTime;
        } else {
            image.fillAmount = 0;
        }
    }

    public void reset() {
        timeLeft = 0;
    }

    public void AddEvent(PowerupCollectedEvent powerupEvent) {
        powerupEvent.AddListener(StartImage);
    }

    public void StartImage(bool isTeamOne, HandlePowerup.PowerupType powerupType)
    {
        // Every RadialImage can listen to the same event, but only the one whose team and type
        // both match restarts.
        if (isTeamOne == teamOne && powerupType == type)
        {
            timeLeft = totalTime;
            image.fillAmount = 1;
            Debug.Log("Boom Bam");
        }
    }
}
