using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raised once when a beam effect has played.
/// </summary>
public class BeamFinishedEvent : UnityEvent<bool> {
}

/// <summary>
/// The beam effect at a spawn point: raises BeamEvent when its particle system's duration has played.
/// </summary>
public class Beam : MonoBehaviour {
    public BeamFinishedEvent BeamEvent;

    private float playTime;
    private bool hasFinished;

    void Awake() {
        if (BeamEvent == null) {
            BeamEvent = new BeamFinishedEvent();
        }
        playTime = 0f;
        hasFinished = false;
    }

    void Update() {
        playTime += Time.deltaTime;
        if (!hasFinished && playTime >= GetComponent<ParticleSystem>().duration) {
            hasFinished = true;
            BeamEvent.Invoke(true);
        }
    }
}
