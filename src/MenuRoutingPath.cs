/*
 * Menu transitions and game actions; NullPath is the default zero value.
 */
using UnityEngine;

public enum MenuRoutingPath
{
    NullPath,
    ToMain,
    ToOptions,
    ToControls,
    ToTeamSelect,
    StartGame,
    ResumeGame,
    ToPause,
    ToWin,
    Exit
}
