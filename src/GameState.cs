/*
 * Screens and phases of the game; NullState is the default zero value.
 */
using UnityEngine;


public enum GameState
{
    NullState,
    TitleScreen,
    MainMenu,
    OptionsMenu,
    ControlsScreen,
    TeamSelectScreen,
    InGame,
    PauseMenu,
    WinScreen,
    ExitGame
}
