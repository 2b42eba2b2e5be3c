/*
 * Switches a player object between alive and dead by turning its direct children, colliders,
 * scripts and audio sources on or off together. Awake caches these collections once, so components
 * or children added later are not toggled.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerToggler : MonoBehaviour
{
    private List<GameObject> allChildren;
    private MonoBehaviour[] allScripts;
    private AudioSource[] allAudio;
    private Collider[] allColliders;

    public bool dead;

    private PlayerInputHandler theInput;

    private void Awake()
    {
        allChildren = new List<GameObject>();
        foreach (Transform child in transform)
        {
            allChildren.Add(child.gameObject);
        }

        allScripts = GetComponents<MonoBehaviour>();
        allAudio = GetComponents<AudioSource>();
        allColliders = GetComponents<Collider>();
        theInput = GetComponent<PlayerInputHandler>();
    }

    public void ToggleVisibility(bool isVisible, bool toggleInputOn)
    {
        dead = !isVisible;
        // turn off all children

        if (isVisible)
        {
            // On revival, the AI flags are refreshed from the global per-player table, indexed by
            // this player's number.
            GetComponent<CameraRelativeMovement>().AIEnabled = GlobalValues.global.AIEnabled[GetComponent<PlayerIdentifier>().PlayerNum];
            GetComponent<CutScript>().AIEnabled = GlobalValues.global.AIEnabled[GetComponent<PlayerIdentifier>().PlayerNum];
        }
        foreach (var child in allChildren)
        {
            // Children tagged punch keep their active state through both showing and hiding.
            if (child.CompareTag("punch"))
            {
                continue;
            }

            child.SetActive(isVisible);
        }

        // turn off current scripts and audio
        foreach(var theCollider in allColliders)
        {
            theCollider.enabled = isVisible;
        }
        // allScripts includes this component, so hiding also disables PlayerToggler. Its public
        // methods can still be called while it is disabled.
        foreach (var theScript in allScripts)
        {
            // CutScript gets its own Toggle call before being disabled.
            var cutScript = theScript as CutScript;
            if (cutScript != null)
            {
                cutScript.Toggle(isVisible);
            }

            theScript.enabled = isVisible;
        }
        foreach (var theAudio in allAudio)
        {
            theAudio.enabled = isVisible;
        }
    }
}
