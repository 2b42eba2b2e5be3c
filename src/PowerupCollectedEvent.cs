/*
 * UnityEvent carrying the collecting team's flag and the powerup type.
 */
using UnityEngine;

public class PowerupCollectedEvent : UnityEngine.Events.UnityEvent<bool, HandlePowerup.PowerupType>
{

}
