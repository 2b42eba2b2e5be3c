/*
 * Each physics step casts down from above the player. A hit on a collider tagged cutCollider1 or
 * cutCollider2, while the player is neither jumping nor stunned, marks the player falling: it
 * triggers the animation, raises mass and zeroes speed. The layer follows shouldFall each step.
 * Reset clears the flag and restores mass and speed.
 */
using UnityEngine;

public class EdgeDetection : MonoBehaviour
{

    private Ray edgeRay;

    private Vector3 edgeRayStartOffset;
    private Vector3 edgeRayEndOffset;

    private Vector3 edgeRayEnd;
    private Vector3 edgeRayLine;

    private Vector3 fallOffDirection;

    public bool shouldFall;
    private GameObject ground;

    // Use this for initialization
    void Awake ()
    {
        edgeRay = new Ray();

        edgeRayStartOffset = Vector3.up * 2.0f;
        edgeRayEndOffset = Vector3.down * 6.0f;

        edgeRayEnd = new Vector3();
        edgeRayLine = new Vector3();
        fallOffDirection = new Vector3();

        shouldFall = false;
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        RaycastHit hit;
        
        if(ground == null) { 
            if (Physics.Raycast(transform.position, Vector3.down, out hit))
                ground = hit.collider.gameObject;
        }

        RaycastHit colliderHit;

        // The ray starts twenty units up and is fifteen long, so only colliders between five and
        // twenty units above the player's position count.
        if (Physics.Raycast(transform.position + Vector3.up * 20.0f, Vector3.down, out colliderHit,15.0f))
        {
            if (colliderHit.collider.CompareTag("cutCollider1") || colliderHit.collider.CompareTag("cutCollider2"))
            {
                if (!GetComponent<CameraRelativeMovement>().IsJumping && !GetComponent<CameraRelativeMovement>().IsStunned)
                {
                    Debug.Log("SHOULD FALL");
                    if (!shouldFall)
                    {
                        GetComponent<Animator>().SetTrigger("falling");
                        GetComponent<Animator>().SetBool("roundStart", false);
                        // Mass is multiplied once, on that first frame; Reset divides it back.
                        GetComponent<Rigidbody>().mass *= 20;
                    }
                    shouldFall = true;
                    GetComponent<CameraRelativeMovement>().SpeedModifier = 0;
                }
            }
        }

        // Layer 9 normally, 12 while falling.
        if (!shouldFall)
            gameObject.layer = 9;
        else
            gameObject.layer = 12;
    }

    /// <summary>
    /// Because || stops at the first failed probe, fallOffDirection holds the first direction that
    /// missed, and the player is moved back by it; a Lerp with t = 1 returns the target directly.
    /// </summary>
    void preventFallingOffEdge()
    {
        if(!groundRaycast(transform.forward) ||
            !groundRaycast(-transform.forward) ||
            !groundRaycast(transform.right) ||
            !groundRaycast(-transform.right))
        {
            transform.position = Vector3.Lerp(transform.position, transform.position - fallOffDirection, 1.0f);
        }
    }

    bool groundRaycast(Vector3 direction)
    {
        edgeRayEnd = transform.position + direction + edgeRayEndOffset;
        // The line runs from the player to the probe end, so the ray slants outward; for direction
        // (0,0,1) it points along (0,-6,1) normalized.
        edgeRayLine = edgeRayEnd - transform.position;

        edgeRay.origin = transform.position + direction + edgeRayStartOffset;
        edgeRay.direction = edgeRayLine.normalized;

        fallOffDirection = direction;

        RaycastHit hit;

        return (ground.GetComponent<MeshCollider>().Raycast(edgeRay, out hit, 10.0f));
        
    }
    void OnTriggerEnter(Collider collider)
    {
        if(collider.CompareTag("cutPiece"))
        {
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(transform.position + Vector3.up * 20.0f, Vector3.down * 15.0f);
    }

    /// <summary>
    /// Divides mass by the same factor FixedUpdate applied.
    /// </summary>
    public void Reset()
    {
        shouldFall = false;
        GetComponent<Rigidbody>().mass /= 20;
        GetComponent<CameraRelativeMovement>().SpeedModifier = GetComponent<CameraRelativeMovement>().SpeedMax;
    }
}
