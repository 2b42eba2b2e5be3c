/*
 * Tags a screen with the game state it belongs to and shows or hides its direct children as that
 * state comes and goes. Awake records the children once and subscribes to GameStateHandler.
 * CheckGameState changes visibility only when the active flag actually flips.
 */
using UnityEngine;
using System.Collections.Generic;

// tags a gameobject with menu and state specifics
public class MenuTag : MonoBehaviour
{
    [SerializeField]
    protected GameState canvasGameState;

    protected bool isMenu;
    protected bool isActive;

    private List<GameObject> allChildren;

    public GameState CanvasGameState
    {
        get { return canvasGameState; }
    }

    public bool IsMenu
    {
        get { return isMenu; }
    }

    public bool IsActive
    {
        get { return isActive; }
    }

    protected virtual void Awake()
    {
        isMenu = false;
        // Starts true with the children untouched, so the first state change that doesn't match
        // this state hides them.
        isActive = true;

        allChildren = new List<GameObject>();
        foreach (Transform child in transform)
        {
            allChildren.Add(child.gameObject);
        }

        GameStateHandler.AddStateChangeListener(CheckGameState);
    }

    protected virtual void CheckGameState(GameState newState)
    {
        bool isActiveNow = (newState == canvasGameState);
        if (isActive != isActiveNow)
        {
            isActive = isActiveNow;
            SetVisibility();
        }
    }

    private void SetVisibility()
    {
        foreach (var child in allChildren)
        {
            child.SetActive(isActive);
        }
    }
}
