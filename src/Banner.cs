/*
 * Plays a round-intro animation on a UI banner and a sibling text element named RoundText. The
 * animation has two phases, driven each frame by two flags. First the text slides in from far left
 * while the banner widens from zero. Then the text slides back and the banner shrinks. ResetBanner
 * changes the text and starts the sequence again.
 */
using UnityEngine;

public class Banner : MonoBehaviour {
    private GameObject roundText;
    private Camera theCamera;
    private Vector3 roundTextOrigPos;
    private bool bannerLerpDone;
    private bool roundLerpDone;

	// Use this for initialization
	void Awake () {
        // FindChild returns null if the parent has no child named RoundText, so this line throws
        // and the banner never animates.
        roundText = transform.parent.FindChild("RoundText").gameObject;
        theCamera = FindObjectOfType<Camera>();
        roundLerpDone = false;
        bannerLerpDone = false;
        // A scale of (0,1,1) collapses the banner to zero width, so it can widen in during the
        // first phase.
        GetComponent<RectTransform>().localScale = Vector3.up + Vector3.forward;
        // Parks the text two screen widths to the left of centre; that spot is saved as both the
        // start and the return point.
        roundText.GetComponent<RectTransform>().localPosition = 
            Vector3.right * theCamera.pixelWidth * -2f;
        roundTextOrigPos = roundText.GetComponent<RectTransform>().localPosition;
    }
	
	// Update is called once per frame
	void Update () {
        if (!bannerLerpDone) {
            if (!roundLerpDone) {
                Vector3 currTransform = roundText.GetComponent<RectTransform>().localPosition;
                // Lerp with factor 0.1 covers 10% of the remaining distance each frame and never
                // quite reaches 50, so stopping at 49 ends the phase. From x = -1000 the first
                // frame reaches -895.
                if (currTransform.x < 49.0f) {
                roundText.GetComponent<RectTransform>().localPosition = 
                    Vector3.Lerp( roundText.GetComponent<RectTransform>().localPosition,
                                            Vector3.zero + Vector3.right * 50f, 0.1f);
                }
                else {
                    roundLerpDone = true;
                }
                if (GetComponent<RectTransform>().localScale != Vector3.one) {
                    GetComponent<RectTransform>().localScale = Vector3.Lerp(
                        GetComponent<RectTransform>().localScale, Vector3.one, 0.2f);
                }
            } else {
                // Second phase: the text slides back until it is within 25 units of the start, and
                // the banner shrinks toward zero. After that both flags stay set until
                // ResetBanner.
                if(roundText.GetComponent<RectTransform>().localPosition.x > roundTextOrigPos.x + 25.0f) {
                    roundText.GetComponent<RectTransform>().localPosition =
                        Vector3.Lerp(roundText.GetComponent<RectTransform>().localPosition,
                                                roundTextOrigPos, 0.1f);
                } else {
                bannerLerpDone = true;
                }
                GetComponent<RectTransform>().localScale = Vector3.Lerp(
                        GetComponent<RectTransform>().localScale, Vector3.zero, 0.2f);
            }
        }
	}

    /// <summary>
    /// Restarts both phases with new text. It relies on Awake having already stored
    /// roundTextOrigPos.
    /// </summary>
    public void ResetBanner(string text) {
        GetComponent<RectTransform>().localScale = Vector3.up + Vector3.forward;
        roundText.GetComponent<RectTransform>().localPosition = roundTextOrigPos;
        roundText.GetComponent<UnityEngine.UI.Text>().text = text;
        roundLerpDone = false;
        bannerLerpDone = false;
    }
}
