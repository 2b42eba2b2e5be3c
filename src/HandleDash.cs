/*
 * Forwards trigger hits on hitbox-tagged colliders to the parent's dash-collision handler while it
 * is dashing.
 */
using UnityEngine;
using UnityEngine.Events;

public class HandleDash : MonoBehaviour {

    void OnTriggerEnter(Collider theCollider) {
        if (theCollider.CompareTag("hitbox") && GetComponentInParent<CameraRelativeMovement>().IsJumping) {
            GetComponentInParent<CameraRelativeMovement>().HandleDashCollision(theCollider);
        }
    }
}
