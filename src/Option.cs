/*
 * Menu option identifiers, including toggles and sliders; NullOption is the zero default.
 */
using UnityEngine;

public enum Option
{
    NullOption,
    SoundToggle,
    MusicSlider,
    SfxSlider,
    FullscreenToggle,
    ToMain
}
