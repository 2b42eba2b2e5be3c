/*
 * Each frame lowers the material's alpha by fadeSpeed per second and moves the object vertically
 * by moveSpeed per second. With the defaults, full alpha fades out in five seconds while the
 * object sinks two units per second.
 */
using UnityEngine;

public class FadeScript : MonoBehaviour {

    private MeshRenderer theRenderer;
    public float fadeSpeed = 0.2f;
    public float moveSpeed = -2.0f;

	// Use this for initialization
	void Start () {
        theRenderer = GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {

        Color tempColor = theRenderer.material.color;
        tempColor.a = tempColor.a - (fadeSpeed * Time.deltaTime);
        theRenderer.material.color = tempColor;

        transform.position = new Vector3(transform.position.x, transform.position.y + (moveSpeed * Time.deltaTime), transform.position.z );
	}
}
