/*
 * Extends the menu handler with checkbox lines and volume slider lines. Selecting a slider line
 * enters slider mode, where horizontal input steps the slider and writes a matching decibel value
 * to an exposed AudioMixer parameter; select or deselect leaves that mode. Checkbox lines flip a
 * ManualToggle and apply it to the global volume or to fullscreen. Every TextLines entry must be
 * an OptionsTextLine, since the entries are cast directly.
 */
using UnityEngine;
using UnityEngine.Audio;

public class OptionsMenu : MenuHandler
{
    [SerializeField]
    private AudioMixer audioMixer;
    
    private AudioSource musicSound;

    private bool sliderIsSelected;
    private OptionsTextLine currTextLine;
    private bool isMoving;

    /// <summary>
    /// The sound checkbox starts checked whatever AudioListener.volume is, while the fullscreen
    /// checkbox mirrors Screen.fullScreen.
    /// </summary>
    private void Start()
    {
        // set checkmark based off current value
        foreach (var theLine in TextLines)
        {
            OptionsTextLine optionsLine = (OptionsTextLine)theLine;
            if (optionsLine.TextOption == Option.SoundToggle)
            {
                optionsLine.GetComponent<ManualToggle>().Toggle(true);
            }
            else if (optionsLine.TextOption == Option.FullscreenToggle)
            {
                if (Screen.fullScreen)
                {
                    optionsLine.GetComponent<ManualToggle>().Toggle(true);
                }
                else
                {
                    optionsLine.GetComponent<ManualToggle>().Toggle(false);
                }
            }
            
        }
    }

    public override void ScrollThroughText()
    {
        if (isActive)
        {
            if (!sliderIsSelected)
            {
                base.ScrollThroughText();
            }
            else
            {
                HandleSlider();
                // Either select or deselect leaves slider mode. currTextLine is re-read from the
                // current selection before its highlight is cleared.
                if (input.Deselect() || input.Select())
                {
                    currTextLine = (OptionsTextLine)TextLines[currMenuSelection];
                    currTextLine.GetComponent<SliderGetter>().ToggleSelect(false);
                    ChangeSelectedOption(false);

                }
            }
        }
    }

    protected override void RouteSelectedText()
    {
        select.Play();

        currTextLine = (OptionsTextLine)TextLines[currMenuSelection];

        if (currTextLine.TextOption == Option.ToMain)
        {
            base.RouteSelectedText();
        }
        else if (currTextLine.TextOption == Option.MusicSlider || currTextLine.TextOption == Option.SfxSlider)
        {
            ChangeSelectedOption(true);
            currTextLine.GetComponent<SliderGetter>().ToggleSelect(true);
        }
        else if (currTextLine.TextOption == Option.SoundToggle || currTextLine.TextOption == Option.FullscreenToggle)
        {
            HandleCheckbox();
        }
    }

    private void ChangeSelectedOption(bool isInUse)
    {
        sliderIsSelected = isInUse;
        currTextLine.IsInUse = isInUse;
    }

    private void HandleCheckbox()
    {
        GameObject theObj = currTextLine.gameObject;
        ManualToggle check = theObj.GetComponent<ManualToggle>();
        check.Toggle(!(check.IsOn));
        if (currTextLine.TextOption == Option.SoundToggle)
        {
            if (check.IsOn)
            {
                AudioListener.volume = 1.0f;
            }
            else
            {
                AudioListener.volume = 0.0f;
            }
        }
        else if (currTextLine.TextOption == Option.FullscreenToggle)
        {
            // Flips the screen mode on its own rather than copying the checkbox. The two stay in
            // step because Start set the checkbox to match the screen.
            Screen.fullScreen = !(Screen.fullScreen);
        }
    }

    private void HandleSlider()
    {
        float xMov = input.MoveH();

        if (xMov > buffer)
        {
            ChangeSlider(true);
        }
        else if (xMov < -buffer)
        {
            ChangeSlider(false);
        }
        else
        {
            // When input returns to the dead zone after a move, the SFX slider plays the cursor
            // sound once.
            if (isMoving)
            {
                isMoving = false;

                if (currTextLine.TextOption == Option.SfxSlider)
                {
                    moveCursor.Play();
                }
            }

        }
    }

    /// <summary>
    /// Called on every frame the input stays past the dead zone, so holding the stick steps the
    /// slider by SliderChangeValue each frame.
    /// </summary>
    private void ChangeSlider(bool isIncreased)
    {
        isMoving = true;

        SliderGetter slider = currTextLine.GetComponent<SliderGetter>();
        slider.ChangeSlider(isIncreased);

        string exposedParam = string.Empty;
        if (currTextLine.TextOption == Option.MusicSlider)
        {
            exposedParam = "MusicVolume";
        }
        else if (currTextLine.TextOption == Option.SfxSlider)
        {
            exposedParam = "SfxVolume";
        }
        if (exposedParam != string.Empty)
        {
            // Maps the slider value to decibels linearly: 1 gives 0 dB, 0.5 gives -35 dB and 0
            // gives -70 dB.
            float dBValue = 70 * slider.CurrValue() - 70;
            audioMixer.SetFloat(exposedParam, dBValue);
        }
    }

}
