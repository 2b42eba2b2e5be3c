using UnityEngine;

public class HoveringPlayerNum : MonoBehaviour
{
    private Camera theCamera;

    // Use this for initialization
    void Start()
    {
        // Takes whichever camera is found first; with several cameras the choice is not fixed.
        theCamera = FindObjectOfType<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        // LookAt points the forward axis at the camera, which shows UI text mirrored; the 180
        // degree turn faces it the right way.
        transform.LookAt(theCamera.transform);
        transform.Rotate(0, 180, 0);
    }
}
