/*
 * Answers one player's input queries from either a keyboard scheme or an Xbox controller, and
 * announces scheme changes through Unity events. Each query returns 0 or false until the base
 * handler is initialised. A query uses named Input Manager axes or buttons when the keyboard is
 * active with a real key config. Otherwise it reads the assigned controller, unless the controller
 * is Any.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// UnityEvent is generic, so each argument list gets its own concrete subclass.
/// </summary>
public class SetKeyboardSchemeEvent : UnityEvent <int, InputHandler.KeyConfig>
{
}

public class SetControllerSchemeEvent : UnityEvent <int, XboxCtrlrInput.XboxController>
{
}

public class DeathEvent : UnityEvent <bool, int>
{
}

public class PlayerInputHandler : InputHandler {
    private int playerNum;
    /// <summary>
    /// These are axis and button names looked up through Unity's Input Manager for keyboard play.
    /// </summary>
    private static string vKeySnap = "SnapV";
    private static string hKeySnap = "SnapH";
    private static string keyCut = "Cut";
    private static string keyDash = "Dash";
    private static string keyPlant = "Plant";
    /// <summary>
    /// prevTrigger and trigger hold the right-trigger values from the last two Cut calls, used to
    /// detect a press rather than a hold.
    /// </summary>
    private float prevTrigger;
    private float trigger;

    public SetKeyboardSchemeEvent setKeyboardSchemeEvent;
    public SetControllerSchemeEvent setControllerSchemeEvent;
    public DeathEvent deathEvent;

    public int PlayerNum {
        set {
            playerNum = value;
        }
        get {
            return playerNum;
        }
    }

    /// <summary>
    /// Events are created only when none was assigned, so listeners hooked up in the inspector are
    /// kept.
    /// </summary>
    public override void Init() {
        base.Init();

        if (setKeyboardSchemeEvent == null) {
            setKeyboardSchemeEvent = new SetKeyboardSchemeEvent();
        }

        if (setControllerSchemeEvent == null) {
            setControllerSchemeEvent = new SetControllerSchemeEvent();
        }

        if (deathEvent == null) {
            deathEvent = new DeathEvent();
        }
    }

    /// <summary>
    /// The keyboard event always fires. The controller event fires only for a nonzero controlNum,
    /// so the default of 0 remaps without announcing a controller.
    /// </summary>
    public override void RemapInputs(bool isKeyboard, int controlNum = 0) {
        base.RemapInputs(isKeyboard, controlNum);

        if (isKeyboard) {
            Debug.Log("is using keyboard");
            setKeyboardSchemeEvent.Invoke(playerNum, keyConfig);
        } else {
            if (controlNum != 0) {
                Debug.Log("is using controller");
                setControllerSchemeEvent.Invoke(playerNum, controller);
            }                
        }
    }

    /// <summary>
    /// With NullConfig the keyboard branch is skipped, and with Any the controller branch is
    /// skipped, so every query then returns 0 or false.
    /// </summary>
    public void SetNullInput() {
        keyConfig = InputHandler.KeyConfig.NullConfig;
        controller = XboxCtrlrInput.XboxController.Any;
    }

    /// <summary>
    /// SnapV and SnapH read the right stick on a controller. The keyboard falls back to the SnapV
    /// and SnapH axes.
    /// </summary>
    public float SnapV() {
        if (isInitialized) {
            if (useKeyboard && keyConfig != KeyConfig.NullConfig)
                return Input.GetAxis( vKeySnap );
            else if (controller != XboxCtrlrInput.XboxController.Any)
                return XboxCtrlrInput.XCI.GetAxis(XboxCtrlrInput.XboxAxis.RightStickY, controller);
        }

        return 0;
    }

    public float SnapH() {
        if (isInitialized) {
            if (useKeyboard && keyConfig != KeyConfig.NullConfig)
                return Input.GetAxis(hKeySnap);
            else if (controller != XboxCtrlrInput.XboxController.Any)
                return XboxCtrlrInput.XCI.GetAxis(XboxCtrlrInput.XboxAxis.RightStickX, controller);
        }

        return 0;
    }

    /// <summary>
    /// On a controller, Cut is true only on the call where the right trigger first rises above 0.5.
    /// For example, readings 0.3 then 0.7 return true once, and a further 0.8 returns false. The
    /// values update only when Cut is called.
    /// </summary>
    public bool Cut() {
        if (isInitialized) {
            if (useKeyboard && keyConfig != KeyConfig.NullConfig)
                return Input.GetButtonDown(keyCut);
            else if (controller != XboxCtrlrInput.XboxController.Any) {
                prevTrigger = trigger;
                trigger = XboxCtrlrInput.XCI.GetAxis(XboxCtrlrInput.XboxAxis.RightTrigger, controller);
                return trigger > 0.5 && prevTrigger <= 0.5;
            }
        }

        return false;
    }

    public bool Dash() {
        if (isInitialized) {
            if (useKeyboard && keyConfig != KeyConfig.NullConfig)
                return Input.GetButtonDown(keyDash);
            else if (controller != XboxCtrlrInput.XboxController.Any) {
                return XboxCtrlrInput.XCI.GetButtonDown(XboxCtrlrInput.XboxButton.RightBumper, controller);
            }
        }

        return false;
    }

    /// <summary>
    /// On a controller this is a level check, not a press check: it returns true on every call
    /// while the left trigger is above 0.5.
    /// </summary>
    public bool Retract() {
        if (isInitialized) {
            if (useKeyboard && keyConfig != KeyConfig.NullConfig)
                return Input.GetButtonDown(keyRetract);
            else if (controller != XboxCtrlrInput.XboxController.Any) {
                return XboxCtrlrInput.XCI.GetAxis(XboxCtrlrInput.XboxAxis.LeftTrigger, controller) > 0.5;
            }
        }

        return false;
    }

    public bool Plant() {
        if (isInitialized) {
            if (useKeyboard && keyConfig != KeyConfig.NullConfig)
                return Input.GetButtonDown(keyPlant);
            else if (controller != XboxCtrlrInput.XboxController.Any)
                return XboxCtrlrInput.XCI.GetButtonDown(XboxCtrlrInput.XboxButton.Y, controller);
        }

        return false;
    }

    // Used for round end screen and game end
    public static bool Continue() {
        // This static method ignores player schemes. Space on the keyboard or A read without a
        // controller argument continues.
        if (Input.GetKeyDown(KeyCode.Space)) {
            return true;
        }

        if (XboxCtrlrInput.XCI.GetButtonDown(XboxCtrlrInput.XboxButton.A)) {
            return true;
        }

        return false;
    }
}
