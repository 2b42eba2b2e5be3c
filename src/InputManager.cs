/*
 * Adds one InputHandler component per player to this GameObject and assigns input in order.
 * Plugged-in controllers go to the first players, the keyboard to the next one, and later players
 * get the keyboard off with controller number 0. Example: three players and one controller give
 * player 0 controller 1, player 1 the keyboard, and player 2 the keyboard off.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoBehaviour
{
    List<InputHandler> menuInputHandlers;

    public List<InputHandler> MenuInputHandlers
    {
        get
        {
            return menuInputHandlers;
        }
    }

    public void Awake()
    {
    }

    public void Init(int numPlayers)
    {
        menuInputHandlers = new List<InputHandler>();
        int numControllers = XboxCtrlrInput.XCI.GetNumPluggedCtrlrs();
        bool isKeyboardUsed = false;
        for(int i = 0; i < numPlayers; i++)
        {
            InputHandler input = gameObject.AddComponent<InputHandler>();
            input.Init();

            // a controller is present, so use it
            if (numControllers > i)
            {
                // Controller numbers passed on count from 1.
                input.RemapInputs(false, i + 1);
                Debug.Log("init controller input - controller " + input.ControllerNum);
            }
            // only keyboard needs to be implemented
            else if (!isKeyboardUsed)
            {
                Debug.Log("init keyboard input");
                isKeyboardUsed = true;
                input.RemapInputs(true);
            }
            else if (isKeyboardUsed)
            {
                Debug.Log("init null input");
                input.RemapInputs(false);
            }
            menuInputHandlers.Add(input);
        }
    }

	public InputHandler GetInputHandler(int index)
	{
		// An out-of-range index returns null.
		if (index >= 0 && index < menuInputHandlers.Count)
		{
			return menuInputHandlers[index];
		}
		return null;
	}
}
