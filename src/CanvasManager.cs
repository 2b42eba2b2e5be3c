/*
 * Loads four menu screen prefabs from Resources as children of this canvas, tracks which one
 * matches the current game state, and drives that screen's menu each frame. Awake builds the
 * screen list and subscribes to state changes. InitMenuInput must then run before Update does
 * anything: it fetches the InputManager, hands player one's input handler to the scoreboard, each
 * menu screen and the global values, and sets the initialized flag. ChangeCurrUI swaps the current
 * screen only when a loaded screen has the new state. Each screen's MenuTag supplies its state and
 * whether it is a menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasManager : MonoBehaviour
{
    /// <summary>
    /// Filled in load order by initScreens. GetScreen returns the first match, so if two prefabs
    /// carry the same state the earlier one wins.
    /// </summary>
    private List<GameObject> screens;
    /// <summary>
    /// Stays null until a state change matches a loaded screen; gameState maps null to
    /// GameState.NullState.
    /// </summary>
    private GameObject currScreen;

    /// <summary>
    /// Gates Update so ScrollThroughText isn't called before the menu handlers have been given an
    /// input by InitMenuInput.
    /// </summary>
    private bool isInitialized;

    private InputManager inputs;
    public InputManager Inputs
    {
        get { return inputs; }
    }

    // instantiates ui and sets state change listener
    private void Awake()
    {
        initScreens();

        GameStateHandler.AddStateChangeListener(ChangeCurrUI);

        currScreen = null;
        isInitialized = false;
    }

    private void initScreens()
    {
        screens = new List<GameObject>();

        string pathPrefix = "Prefabs/UI/";
        initScreen(pathPrefix + "MainMenu");
        initScreen(pathPrefix + "TeamSelectScreen");
        initScreen(pathPrefix + "OptionsMenu");
        initScreen(pathPrefix + "ControlsMenu");
    }

    private void initScreen(string loadLoc)
    {
        var screenObj = Instantiate(Resources.Load(loadLoc)) as GameObject;
        // Passing false keeps the prefab's local layout relative to the canvas instead of
        // preserving its world position.
        screenObj.transform.SetParent(transform, false);

        screens.Add(screenObj);
    }

    public void InitMenuInput(int numPlayers, ref ScoreboardManager scoreboard)
    {
        inputs = GetComponent<InputManager>();
        Debug.Log("input manager: " + inputs);
        inputs.Init(numPlayers);
        var input1 = inputs.GetInputHandler(0);

        scoreboard.input = input1;

        foreach (var screen in screens)
        {
            // Screens whose MenuTag says they are not menus return null from teamSelect and
            // menuHandler, so they are skipped here.
            var select = teamSelect(screen);
            if (select != null)
            {
                select.AddMenuInputs(ref inputs);
            }

            MenuHandler currMenu = menuHandler(screen);
            if (currMenu != null)
            {
                currMenu.input = input1;
            }
        }

        GlobalValues.global.PlayerOneInput = input1;
        isInitialized = true;
    }

    public void AddPlayerInput(ref PlayerInputHandler input)
    {
        foreach (var screen in screens)
        {
            var select = teamSelect(screen);
            if (select != null)
            {
                select.AddPlayerInput(ref input);
            }
        }
    }

    // route to new ui after state change
    private void ChangeCurrUI(GameState newState)
    {
        Debug.Log("canvas manager change to " + newState);
        // Example: if the current screen already has the new state, nothing changes. A state with
        // no matching screen leaves the current screen as it is.
        if (gameState(currScreen) != newState)
        {
            var nextScreen = GetScreen(newState);

            if (nextScreen != null)
            {
                currScreen = nextScreen;
            }
        }
    }

    private void Update()
    {
        if (isInitialized)
        {
            MenuHandler currMenu = menuHandler(currScreen);
            if (currMenu != null)
            {
                currMenu.ScrollThroughText();
            }
        }
    }

    public GameObject GetScreen(GameState menuState)
    {
        foreach (var screen in screens)
        {
            if (gameState(screen) == menuState)
            {
                return screen;
            }
        }

        return null;
    }

    // returns true if passed scene is a menu screen, else is gameplay canvas
    private bool isMenu(GameObject theScreen)
    {
        if (theScreen != null)
        {
            // Requires every non-null screen to carry a MenuTag component.
            return theScreen.GetComponent<MenuTag>().IsMenu;
        }

        return false;
    }

    private MenuTag menuTag(GameObject theScreen)
    {

        if (theScreen != null)
        {
            return theScreen.GetComponent<MenuTag>();
        }

        return null;
    }

    private GameState gameState(GameObject theScreen)
    {
        if (theScreen != null)
        {
            return theScreen.GetComponent<MenuTag>().CanvasGameState;
        }

        return GameState.NullState;
    }

    private MenuHandler menuHandler(GameObject theScreen)
    {
        if (isMenu(theScreen))
        {
            return theScreen.GetComponent<MenuHandler>();
        }

        return null;
    }

    private TeamSelectScreen teamSelect(GameObject theScreen)
    {
        if (isMenu(theScreen))
        {
            return theScreen.GetComponent<TeamSelectScreen>();
        }

        return null;
    }

}
