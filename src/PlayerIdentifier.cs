using UnityEngine;

/// <summary>
/// Who a player is: PlayerNum is 0-based, TeamNum is 1 or 2, and the materials are the ones dash and
/// stun swap onto the body.
/// </summary>
public class PlayerIdentifier : MonoBehaviour {
    public int PlayerNum;
    public int TeamNum;
    public Material DefaultMaterial;
    public Material DashMaterial;
    public Material StunMaterial;
}
