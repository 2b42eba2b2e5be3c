/*
 * Each frame spins the object a degree about its local up axis and orbits it slightly.
 */
using UnityEngine;

public class Planet : MonoBehaviour {

    Camera cam;

    void Start()
    {
        this.cam = FindObjectOfType<Camera>();
    }

    void Update()
    {
        transform.Rotate(Vector3.up, -1.0f);
        transform.RotateAround(Vector3.right * 7, Vector3.forward, 0.1f);
    }
}
