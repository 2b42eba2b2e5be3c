/*
 * Runs a vertical text menu. Each frame, ScrollThroughText reads vertical input from an
 * InputHandler and moves the highlighted line up or down by one. It italicizes that line and moves
 * an arrow to the line's y position. On select it raises the line's routing event through
 * GameStateHandler. Input only acts while the MenuTag base marks the menu active, and input must
 * be assigned before the first call. Derived menus override scrolling, highlighting and routing.
 */
using UnityEngine;
using Helpers;
using UnityEngine.UI;

// init this in custom scripts
public class MenuHandler : MenuTag
{
    public InputHandler input;

    public MenuTextLine[] TextLines;

    public GameObject Arrow;
    public float arrowX;
    /// <summary>
    /// Indexed by the menu selection, so it needs at least as many entries as TextLines.
    /// </summary>
    public float[] arrowYPositions;

    protected AudioSource moveCursor;
    protected AudioSource select;
    protected AudioSource back;

    protected int currMenuSelection;
    /// <summary>
    /// Dead zone for stick input: a vertical value must go past plus or minus 0.1 to move the
    /// selection.
    /// </summary>
    protected float buffer;

    // pause at start so they can't scroll through 
    private bool inputPause;

    /// <summary>
    /// Set to true in Awake, so the three AudioSource lookups and the sound calls always run; the
    /// object needs at least three AudioSource components.
    /// </summary>
    private bool isMainMenu;

    protected override void Awake()
    {
        base.Awake();
        isMenu = true;
        buffer = 0.1f;
        inputPause = true;
        isMainMenu = true;

        if (isMainMenu)
        {
            moveCursor = gameObject.GetComponents<AudioSource>()[0];
            select = gameObject.GetComponents<AudioSource>()[1];
            back = gameObject.GetComponents<AudioSource>()[2];
        }

        Reset();
    }

    public void Reset()
    {
        // Clears the italic on the old line before the index resets to 0, so no stale highlight
        // remains.
        ToggleCurrTextActive(false);
        currMenuSelection = 0;
        ToggleCurrTextActive(true);
        Arrow.transform.localPosition = new Vector3(arrowX, arrowYPositions[0], 0);

    }

    public virtual void ScrollThroughText()
    {
        if (isActive)
        {
            float yMov = input.MoveV();
            // After each move, inputPause blocks further moves until the stick reads exactly 0, so
            // one push moves one line. For example, holding down at 0.8 moves once and then waits
            // for release.
            if (!inputPause)
            {
                if (yMov < -buffer)
                {
                    // move down
                    ShiftCurrSelection(true);
                }
                else if (yMov > buffer)
                {
                    ShiftCurrSelection(false);
                }
            }
            // currently don't allow holding to scroll
            else
            {
                if (yMov == 0)
                {
                    inputPause = false;
                }
            }

            if (input.Select())
            {
                RouteSelectedText();
            }
        }
    }
    private void ShiftCurrSelection(bool isGoingDown)
    {
        ToggleCurrTextActive(false);
        inputPause = true;

        if (isGoingDown)
        {
            // Clamps at both ends without wrapping. At the last line a down press leaves the index
            // unchanged but still plays the cursor sound.
            if (currMenuSelection < TextLines.Length - 1)
            {
                currMenuSelection++;
            }
        }
        else
        {
            if (currMenuSelection > 0)
            {
                currMenuSelection--;
            }
        }

        if (isMainMenu)
        {
            moveCursor.Play();
        }

        ToggleCurrTextActive(true);
        Arrow.transform.localPosition = new Vector3(arrowX, arrowYPositions[currMenuSelection], 0);
    }

    protected virtual void ToggleCurrTextActive(bool isActive)
    {
        TextLines[currMenuSelection].GetComponent<Text>().fontStyle = (!isActive) ? FontStyle.Normal : FontStyle.Italic;
    }

    protected virtual void RouteSelectedText()
    {
        var theDest = TextLines[currMenuSelection].TextDest;
        Debug.Log("pathing " + theDest);
        GameStateHandler.InvokeEvent(theDest);

        if (isMainMenu)
        {
            select.Play();
        }
    }
}
