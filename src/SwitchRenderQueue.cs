using UnityEngine;

public class SwitchRenderQueue : MonoBehaviour {

    /// <summary>
    /// Another script sets this; after two seconds the queue drops by 2 and the flag clears, so
    /// each trigger applies once.
    /// </summary>
    public bool ShouldStartTimer; //Meant to be used by other scripts

    float switchTimer;

	// Use this for initialization
	void Start () {
        // The timer goes back to zero each time it fires, so a second trigger waits two seconds too.
        switchTimer = 0;
	}
	
	// Update is called once per frame
	void Update () {

        if (ShouldStartTimer)
        {
            switchTimer += Time.deltaTime;

            if (switchTimer >= 2)
            {
                GetComponent<Renderer>().material.renderQueue -= 2;
                ShouldStartTimer = false;
                switchTimer = 0;
            }
        }
	}
}
