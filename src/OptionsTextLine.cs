/*
 * Extends a menu line with the option it controls and a flag that OptionsMenu sets while the
 * line's slider is in use.
 */
using UnityEngine;

public class OptionsTextLine : MenuTextLine
{
    [SerializeField]
    private Option textOption;

    private bool isInUse;

    public Option TextOption
    {
        get { return textOption; }
    }

    public bool IsInUse
    {
        get { return isInUse; }
        set { isInUse = value; }
    }
}
