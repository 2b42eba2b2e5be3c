/*
 * Collision and trigger callbacks arrive here but take no action.
 */
using UnityEngine;

public class HandleScorch : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {

    }


    private void OnTriggerEnter(Collider collider)
    {
    }
}
