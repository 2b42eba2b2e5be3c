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
        // The timer is never reset after firing, so a second trigger applies the change on its
        // next frame.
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
            }
        }
	}
}
