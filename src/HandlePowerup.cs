/*
 * Picks a random powerup type on creation and tracks whether the powerup was claimed or should go
 * away. Nothing happens until FellFromSky is set. After that, a cut collider tagged for either
 * team claims the powerup. Left unclaimed for 25 seconds, it shrinks away. The object never
 * destroys itself; it only raises ShouldDestroy for other code to poll.
 */
using UnityEngine;

public class HandlePowerup : MonoBehaviour {
    public enum PowerupType 
    {
        Speed,
        FastTether,
        Radius
    }

    private bool fellFromSky;
    private bool shouldDestroy;
    private bool isTweening;
    private bool shouldMoveUp;
    private bool actuallyClaimed;
    private bool claimedByTeamOne;
    private Vector3 origPos;
    private Vector3 newPos;
    private float deathTimer;
    private PowerupType currPowerupType;

    public PowerupType CurrPowerupType { get { return currPowerupType; } }

	// Use this for initialization
	void Awake () {
        // The int overload of Random.Range excludes its upper bound, so type is 0, 1 or 2, one per
        // enum value.
        int type = Random.Range(0, 3);
        if (type == 0)
            currPowerupType = PowerupType.Speed;
        else if (type == 1)
            currPowerupType = PowerupType.FastTether;
        else
            currPowerupType = PowerupType.Radius;

        fellFromSky = false;
        shouldDestroy = false;
        isTweening = false;
        shouldMoveUp = true;
        actuallyClaimed = true;
        claimedByTeamOne = false;
        origPos = transform.position;
        newPos = origPos;
        deathTimer = 0;
    }

    public void SetPowerupType(PowerupType type)
    {
        currPowerupType = type;
    }

	// Update is called once per frame
	void Update () {
        // The lifetime timer only runs once the powerup has landed, and it stops once the shrink
        // tween has started.
        if (fellFromSky) {
            if (!isTweening) {
                deathTimer += Time.deltaTime;
                // After 25 seconds the powerup counts as unclaimed. isTweening keeps the tween
                // from starting again on later frames.
                if (deathTimer >= 25.0f)
                {
                    actuallyClaimed = false;
                    isTweening = true;
                    // Shrinks to zero over 2 seconds; only when LeanTween reports completion is
                    // ShouldDestroy raised.
                    LTDescr tween = LeanTween.scale(this.gameObject, Vector3.zero, 2.0f);
                    tween.onComplete += destroyThis;
                }
            }
        }
	}

    void destroyThis() {
        shouldDestroy = true;
    }

    /// <summary>
    /// The tag decides which team claimed it: cutCollider1 means team one, cutCollider2 means team
    /// two. Other colliders and powerups that have not landed are ignored.
    /// </summary>
    void OnTriggerEnter(Collider collider) {
        if (fellFromSky) {
            if (collider.CompareTag("cutCollider1")) {
                actuallyClaimed = true;
                shouldDestroy = true;
                claimedByTeamOne = true;
            } else if (collider.CompareTag("cutCollider2")) {
                actuallyClaimed = true;
                shouldDestroy = true;
                claimedByTeamOne = false;
            }
        }
    }

    public bool ShouldDestroy {
        get {
            return shouldDestroy;
        }
    }

    public bool FellFromSky {
        get {
            return fellFromSky;
        }
        // Setting this also records the current position as origPos and a point one unit above it
        // as newPos.
        set {
            fellFromSky = value;
            origPos = transform.position;
            newPos = origPos + Vector3.up;
        }
    }

    public bool ClaimedByTeamOne {
        get {
            return claimedByTeamOne;
        }
    }

    public bool ActuallyClaimed {
        get {
            return actuallyClaimed;
        }
    }
}
