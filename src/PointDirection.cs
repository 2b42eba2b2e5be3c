using UnityEngine;

/// <summary>
/// The eight neighbour slots of a grid point, numbered 0 to 7 as GridPointInfo indexes them; None
/// means no direction.
/// </summary>
public enum PointDirection
{
    UpLeft,
    Up,
    UpRight,
    Left,
    Right,
    DownLeft,
    Down,
    DownRight,
    None
}
