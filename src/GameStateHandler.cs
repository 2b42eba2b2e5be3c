/*
 * Keeps game-wide menu state in static UnityEvents that any script can subscribe to without
 * holding a reference. A menu route enum is mapped to a GameState, and every state-change listener
 * receives it. StartGame also fires the start-game event first, so start listeners run before
 * state-change listeners. Win results go through a separate boolean event.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameStateChangeEvent : UnityEvent<GameState> {
}

public class WinEvent : UnityEvent<bool> {
}

public class GameStateHandler {
    private static GameState currGameState = GameState.MainMenu;
    private static UnityEvent startGameEvent = new UnityEvent();
    private static GameStateChangeEvent stateChangeEvent = new GameStateChangeEvent();
    private static WinEvent winEvent = new WinEvent();

    public static GameState CurrGameState {
        get {
            return currGameState;
        }
    }

    public static void AddStartGameListener(UnityAction theAction) {
        startGameEvent.AddListener(theAction);
    }

    public static void AddStateChangeListener(UnityAction<GameState> theAction) {
        stateChangeEvent.AddListener(theAction);
    }

    public static void AddWinListener(UnityAction<bool> theAction) {
        winEvent.AddListener(theAction);
    }

    public static void InvokeEvent(MenuRoutingPath routePath) {
        GameState changeTo = parseRoutingPath(routePath);

        // NullState marks routes with no target state, such as Exit, and suppresses the
        // state-change broadcast.
        if (changeTo != GameState.NullState) {
            stateChangeEvent.Invoke(changeTo);
        }
    }

    public static void InvokeWinEvent(bool team1Wins) {
        winEvent.Invoke(team1Wins);
    }

    private static GameState parseRoutingPath(MenuRoutingPath thePath) {
        switch (thePath) {
            case MenuRoutingPath.ToMain:            return GameState.MainMenu;
            case MenuRoutingPath.ToOptions:         return GameState.OptionsMenu;
            case MenuRoutingPath.ToControls:        return GameState.ControlsScreen;
            case MenuRoutingPath.ToTeamSelect:      return GameState.TeamSelectScreen;
            case MenuRoutingPath.ResumeGame:        return GameState.InGame;
            case MenuRoutingPath.ToPause:           return GameState.PauseMenu;
            case MenuRoutingPath.ToWin:             return GameState.WinScreen;
            case MenuRoutingPath.StartGame:
                startGameEvent.Invoke();
                return GameState.InGame;
            case MenuRoutingPath.Exit:
                Debug.Log("quit game");
                // After quitting, control falls through to return NullState, so no state change is
                // broadcast.
                Application.Quit();
                break;
        }

        return GameState.NullState;
    }
}
