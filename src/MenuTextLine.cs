/*
 * Marks a menu line with the routing path that MenuHandler raises when the line is chosen.
 */
using UnityEngine;

public class MenuTextLine : MonoBehaviour
{
    [SerializeField]
    protected MenuRoutingPath textDest;

    public MenuRoutingPath TextDest
    {
        get { return textDest; }
    }
}
