/*
 * Reads one player's movement and its select, back and start buttons, either from Unity's named
 * Input axes and keys or from an Xbox controller through XboxCtrlrInput. Init must run first:
 * until then every query returns 0 or false. After Init the keyboard is off and the controller is
 * None, so queries stay neutral until RemapInputs picks a source. Each query tries the keyboard
 * when useKeyboard is set and keyConfig is not NullConfig, then the controller, and otherwise
 * returns 0 or false.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour 
{

	public enum KeyConfig
	{ 
		NullConfig, WASD, Arrows, IJKL, TFGH
	}
	/// <summary>
	/// Only NullConfig and WASD are set here, and the queries test only against NullConfig, so any
	/// other value would act like WASD.
	/// </summary>
	protected KeyConfig keyConfig;
	/// <summary>
	/// These static axis and button names are the same for every handler, so all keyboard players
	/// read the same bindings.
	/// </summary>
	protected static string vKeyMove = "MoveV";
	protected static string hKeyMove = "MoveH";
	protected static string keyRetract = "Retract";
	protected static string keyStartGame = "Submit";

	protected XboxCtrlrInput.XboxController controller;

	protected bool isInitialized;
    protected bool useKeyboard = true;

    public bool UseKeyboard
    {
        get
        {
            return useKeyboard;
        }
        set
        {
            useKeyboard = value;
        }
    }

    public int ControllerNum
    {
        get
        {
            return (int)controller;
        }
        set
        {
            controller = (XboxCtrlrInput.XboxController)value;
        }
    }
	
	public virtual void Init()
	{
		keyConfig = KeyConfig.NullConfig;
		controller = XboxCtrlrInput.XboxController.None;
		isInitialized = true;
	}

	/// <summary>
	/// With isKeyboard true the keyboard branch wins in every query, whatever controller number is
	/// set.
	/// </summary>
	public virtual void RemapInputs(bool isKeyboard, int controlNum = 0)
	{
        useKeyboard = isKeyboard;
        if (useKeyboard)
        {
            keyConfig = KeyConfig.WASD;
        }
        else
        {
            keyConfig = KeyConfig.NullConfig;
        }

        ControllerNum = controlNum;
	}

	public float MoveV()
	{
		if (isInitialized)
		{
			if (useKeyboard && keyConfig != KeyConfig.NullConfig)
			{
				return Input.GetAxis(vKeyMove);
			}
			else if (controller != XboxCtrlrInput.XboxController.None)
			{
				return XboxCtrlrInput.XCI.GetAxis(XboxCtrlrInput.XboxAxis.LeftStickY, controller);
			}
		}
		return 0;
	}

	public float MoveH()
	{
		if (isInitialized)
		{
			if (useKeyboard && keyConfig != KeyConfig.NullConfig)
			{
				return Input.GetAxis(hKeyMove);
			}
			else if (controller != XboxCtrlrInput.XboxController.None)
			{
				return XboxCtrlrInput.XCI.GetAxis(XboxCtrlrInput.XboxAxis.LeftStickX, controller);
			}
		}
		return 0;
	}

	public bool Select()
	{
		if (isInitialized)
		{
			if ( useKeyboard && keyConfig != KeyConfig.NullConfig)
			{
				// Select reads the Space key directly rather than a named button.
				return Input.GetKeyDown(KeyCode.Space);
			}
			else if (controller != XboxCtrlrInput.XboxController.None)
			{
                return XboxCtrlrInput.XCI.GetButtonDown(XboxCtrlrInput.XboxButton.A, controller);
			}
		}
		return false;
	}

	public bool Deselect()
	{
		if (isInitialized)
		{
			if (useKeyboard && keyConfig != KeyConfig.NullConfig)
			{
				return Input.GetButtonDown(keyRetract);
			}
			else if (controller != XboxCtrlrInput.XboxController.None)
			{
                return XboxCtrlrInput.XCI.GetButtonDown(XboxCtrlrInput.XboxButton.B, controller);
			}
		}
		return false;
	}

	public bool StartGame()
	{
		if (isInitialized)
		{
			if (useKeyboard && keyConfig != KeyConfig.NullConfig)
			{
				return Input.GetButtonDown(keyStartGame);
			}
			else if (controller != XboxCtrlrInput.XboxController.None)
			{
                return XboxCtrlrInput.XCI.GetButtonDown(XboxCtrlrInput.XboxButton.Start, controller);
			}
		}
		return false;
	}
}
