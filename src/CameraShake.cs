/*
 * Shakes the attached transform after Shake() is called. Shake records the current pose, switches
 * on RGBDisplacement and sets the intensity, and each Update then jitters position and rotation
 * around that recorded pose. When the intensity drops to zero or below, Update snaps back to the
 * pose captured in Start rather than the one recorded by Shake. It also switches RGBDisplacement
 * off, and shakeEnded makes that restore run once per shake.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    private Vector3 originPosition;
    private Quaternion originRotation;
    private float shakeDecay;
    private float shakeIntensity;
    private Vector3 initPos;
    private Quaternion initRot;

    private bool shakeEnded;

    void Start ()
    {
        shakeEnded = true;
        initPos = transform.position;
        initRot = transform.rotation;
    }

    void Update()
    {
        if (shakeIntensity > 0)
        {
            transform.position = originPosition + Random.insideUnitSphere * shakeIntensity;
            transform.rotation = new Quaternion(
                originRotation.x + Random.Range (-shakeIntensity,shakeIntensity) * .2f,
                originRotation.y + Random.Range (-shakeIntensity,shakeIntensity) * .2f,
                originRotation.z + Random.Range (-shakeIntensity,shakeIntensity) * .2f,
                originRotation.w + Random.Range (-shakeIntensity,shakeIntensity) * .2f);
            // Decay is per frame, not per second, so 0.045 falling by 0.008 gives six shaking
            // frames: 0.045, 0.037, 0.029, 0.021, 0.013 and 0.005, after which -0.003 ends the
            // shake.
            shakeIntensity -= shakeDecay;
        } else if (!shakeEnded) {
            transform.position = initPos;
            transform.rotation = initRot;
            shakeEnded = true;

            //Turn off chromatic rgb shift
            GetComponent<RGBDisplacement>().ChangeActiveStatus(false);
        }
    }

    public void Shake()
    {
        shakeEnded = false;
        GetComponent<RGBDisplacement>().ChangeActiveStatus(true);
        originPosition = transform.position;
        originRotation = transform.rotation;
        shakeIntensity = .045f;
        shakeDecay = .008f;
    }
}
