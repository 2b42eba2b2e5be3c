/*
 * Holds an on/off value and mirrors it by enabling or disabling the Image on a separate checkmark
 * object. From outside, the value can only be changed through Toggle.
 */
using UnityEngine;

public class ManualToggle : MonoBehaviour
{
    [SerializeField]
    private GameObject checkmark;
    [SerializeField]
    private bool isOn;

    public bool IsOn
    {
        get { return isOn; }
    }

    public void Toggle(bool isActive)
    {
        isOn = isActive;
        checkmark.GetComponent<UnityEngine.UI.Image>().enabled = isActive;
    }

}
