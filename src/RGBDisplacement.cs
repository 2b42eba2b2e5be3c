/*
 * Image effect that makes each colour channel's offset drift toward random targets and feeds them
 * to a hidden shader every rendered frame. ChangeActiveStatus turns the drift on or off; turning
 * it off zeroes all offsets and targets and pushes the zeros to the material.
 */
using UnityEngine;

public class RGBDisplacement : MonoBehaviour {

    /// <summary>
    /// Zero bypasses the material; otherwise it is sent as _bwBlend.
    /// </summary>
    public float intensity;
    private Material material;

    private float offsetAmount;

    private float rOffset;
    private float gOffset;
    private float bOffset;

    private float newROffset;
    private float newGOffset;
    private float newBOffset;

    private bool activateRGBDisplace;

    void Awake() {
        activateRGBDisplace = false;

        rOffset = 0.0f;
        gOffset = 0.0f;
        bOffset = 0.0f;

        offsetAmount = 0.01f;

        newROffset = 0.0f;
        newGOffset = 0.0f;
        newBOffset = 0.0f;

        // Created here and destroyed in OnDestroy; rendering and ChangeActiveStatus need Awake to
        // have run.
        material = new Material(Shader.Find("Hidden/RGBDisplacement"));
    }

    void OnDestroy() {
        Destroy(material);
    }

    void OnRenderImage (RenderTexture source, RenderTexture destination) {

        if (intensity == 0)
        {
            Graphics.Blit(source, destination);
            return;
        }

        // Inactive frames still blit through the material with its last values.
        if (activateRGBDisplace)
        {
            //RED STUFF
            if (rOffset > (newROffset + 0.005f) || rOffset < (newROffset - 0.005f))
            {
                // Eases 10% of the gap per frame: from 0 toward 0.008 the gap is about 0.0047
                // after five frames, within 0.005, so a new target is drawn.
                rOffset = Mathf.Lerp(rOffset, newROffset, 0.1f);
            }
            else
            {
                // New target lies in [-offsetAmount, offsetAmount], i.e. [-0.01, 0.01].
                newROffset = Random.Range(-offsetAmount, offsetAmount);
            }

            //GREEN STUFF
            if (gOffset > (newGOffset + 0.005f) || gOffset < (newGOffset - 0.005f))
            {
                gOffset = Mathf.Lerp(gOffset, newGOffset, 0.1f);
            }
            else
            {
                newGOffset = Random.Range(-offsetAmount, offsetAmount);
            }

            //BLUE STUFF
            if (bOffset > (newBOffset + 0.005f) || bOffset < (newBOffset - 0.005f))
            {
                bOffset = Mathf.Lerp(bOffset, newBOffset, 0.1f);
            }
            else
            {
                newBOffset = Random.Range(-offsetAmount, offsetAmount);
            }

            material.SetFloat("_bwBlend", intensity);
            material.SetFloat("_ROffset", rOffset);
            material.SetFloat("_GOffset", gOffset);
            material.SetFloat("_BOffset", bOffset);
        }

        Graphics.Blit(source, destination, material);		
	}

    public void ChangeActiveStatus(bool shouldActivate)
    {
        activateRGBDisplace = shouldActivate;

        // Needed because inactive frames no longer update the material.
        if (!shouldActivate)
        {
            rOffset = 0.0f;
            gOffset = 0.0f;
            bOffset = 0.0f;

            newROffset = 0.0f;
            newGOffset = 0.0f;
            newBOffset = 0.0f;

            material.SetFloat("_bwBlend", intensity);
            material.SetFloat("_ROffset", rOffset);
            material.SetFloat("_GOffset", gOffset);
            material.SetFloat("_BOffset", bOffset);
        }
    }
}
