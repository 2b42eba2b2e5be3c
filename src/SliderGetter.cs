/*
 * Wraps a UI Slider that starts at 1 and moves in steps of SliderChangeValue, clamped to the
 * slider's range, and swaps two images to show whether it is selected.
 */
using UnityEngine;

public class SliderGetter : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Slider theSlider;
    [SerializeField]
    private UnityEngine.UI.Image unselectImage;
    [SerializeField]
    private UnityEngine.UI.Image selectImage;

    public float SliderChangeValue;

    public float CurrValue()
    {
        return theSlider.value;
    }

    private void Start()
    {
        theSlider.value = 1;
        ToggleSelect(false);
    }

    public void ToggleSelect(bool isSelected)
    {
        unselectImage.enabled = !isSelected;
        selectImage.enabled = isSelected;
    }

    public void ChangeSlider(bool isIncreased)
    {
        float val = theSlider.value;

        if (isIncreased)
        {
            val += SliderChangeValue;
        }
        else
        {
            val -= SliderChangeValue;
        }

        // Example: value 0.9, step 0.2 and max 1 give 1.1, which is clamped to 1. A step of 0
        // leaves the value unchanged.
        if (val >= theSlider.maxValue)
        {
            val = theSlider.maxValue;
        }
        if (val <= theSlider.minValue)
        {
            val = theSlider.minValue;
        }

        theSlider.value = val;
    }
}
