/*
 * Defines the game's actions and their default bindings: a key, an alternative key and a
 * controller input each, stored as QRButton objects in the base class table indexed by InputKeys
 * value. Static helpers read these bindings through Game.Instance.CustomInput. They test which
 * actions a key belongs to and whether an action was pressed or released this frame. Other helpers
 * read the raw joystick and D-pad axes by name with a 0.3 dead zone. GetActiveAxis returns the
 * first listed axis pushed past that dead zone.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using LORVOLIA.GameIndependent.Client.Input;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class QRCustomInputs : LORVOLIACustomInputs
{
    public bool allowMousePointer = true;
    public bool AllowMouse = true;
    public bool AllowKeyboard;
    public bool AllowController;

    private List<int> mHotkeys;

    /// <summary>
    /// Use the property rather than the public field, since only the setter also updates
    /// Screen.showCursor.
    /// </summary>
    public bool AllowMousePointer
    {
        get {return allowMousePointer;}
        set {allowMousePointer = value; Screen.showCursor = allowMousePointer;}
    }

    /// <summary>
    /// Order matters: the table indices and the counts below come from these values, and the
    /// entries up to ShowRanking are the ones counted as keyboard controls.
    /// </summary>
    public enum InputKeys
    {
        Accelerate,
        Left,
        Right,
        AirbreakLeft,
        AirbreakRight,
        Booster,
        PrimaryWeapon,
        UsePickup,
        Pickup1,
        Pickup2,
        Pickup3,
        ChangePickup,
        DropPickup,
        Mirror,

        ChangeCamera, 
        ShowRanking,
        
        InternalShowMainMenuKey,

        InternalCancelKey,
        InternalSubmitKey
    }

    /// <summary>
    /// Every enum value, used by the key lookups to walk all actions.
    /// </summary>
    private static int[] actionVals = System.Enum.GetValues(typeof(InputKeys)) as int[];

    public static int NumKeyboardControls
    {
        get
        {
            // ShowRanking has value 15, giving 16; NumButtonControls likewise gives 18 + 1 = 19.
            return (int)InputKeys.ShowRanking + 1;
        }
    }
    public static int NumButtonControls
    {
        get
        {
            return (int)InputKeys.InternalSubmitKey + 1;
        }
    }
    
    public QRButton this[InputKeys key]
    {
        // Entries that are not QRButtons read as null.
        get { return base[(int)key] as QRButton; }
        set { base[(int)key] = value; }
    }

    /// <summary>
    /// Compares against main, alt, CtrlKey and its equivalents on the other joystick blocks;
    /// actions without a button are skipped.
    /// </summary>
    public static bool IsKeyUsed(KeyCode key)
    {
        foreach (InputKeys act in actionVals)
        {
            QRButton btn = Game.Instance.CustomInput[act];
            if (btn == null) continue;
            if (btn.Main == key || btn.Alt == key || btn.IsInCtrlKeys(key))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects every match; with the defaults below, JoystickButton0 returns both Accelerate and
    /// InternalSubmitKey.
    /// </summary>
    public static List<InputKeys> GetKeyUses(KeyCode key)
    {
        List<InputKeys> res = new List<InputKeys>();
        foreach(InputKeys act in actionVals)
        {
            QRButton btn = Game.Instance.CustomInput[act];
            if (btn == null) continue;
            if (btn.Main == key || btn.Alt == key || btn.IsInCtrlKeys(key))
            {
                res.Add(act);
            }
        }
        
        return res;
    }

    public static bool IsKeyFor(KeyCode key, InputKeys action)
    {
        // Without a Game instance or an input object, every such query reports false.
        if (Game.Instance != null && Game.Instance.CustomInput != null)
        {
            return key == Game.Instance.CustomInput[action].Main || key == Game.Instance.CustomInput[action].Alt
                   || Game.Instance.CustomInput[action].IsInCtrlKeys(key);
        }

        return false;
    }

    public static bool IsActionDown(InputKeys action)
    {
        if (Game.Instance != null && Game.Instance.CustomInput != null)
        {
            return Game.Instance.CustomInput[action].IsDown;
        }
        return false;
    }

    public static bool IsActionUp(InputKeys action)
    {
        if (Game.Instance != null && Game.Instance.CustomInput != null)
        {
            return Game.Instance.CustomInput[action].IsUp;
        }
        return false;
    }

    /// <summary>
    /// Reports which input released the action, checking main, then alt, then the controller. A
    /// release through an equivalent pad button reports CtrlKey itself, and a release seen only
    /// through an axis leaves KeyCode.None.
    /// </summary>
    public static bool IsActionUp(InputKeys action, out KeyCode trigger)
    {
        trigger = KeyCode.None;
        if (Game.Instance != null && Game.Instance.CustomInput != null)
        {
            if (IsActionUp(action))
            {
                QRButton btn = Game.Instance.CustomInput[action];
                if (Input.GetKeyUp(btn.Main))
                {
                    trigger = btn.Main;
                }
                else if (Input.GetKeyUp(btn.Alt))
                {
                    trigger = btn.Alt;
                }
                else if (btn.GetCrtlKeyUp())
                {
                    trigger = btn.CtrlKey;
                }
                
                return true;
            }
            else return false;
        }
        else return false;
    }

    public static bool IsActionUp(InputKeys action, out List<InputKeys> allTriggeredActions)
    {
        KeyCode trigger;
        if (IsActionUp(action, out trigger))
        {
            // With a known key, every action sharing it is returned; e.g. releasing
            // JoystickButton1 with the defaults yields Mirror and InternalCancelKey. Otherwise
            // only the action itself is returned.
            allTriggeredActions = trigger == KeyCode.None ? new List<InputKeys> { action } : GetKeyUses(trigger);
            return true;
        }
        else
        {
            allTriggeredActions = new List<InputKeys>();
            return false;
        }
    }

    /// <summary>
    /// Each axis name used here must exist in the Unity Input Manager, or QRButton drops it on
    /// first use.
    /// </summary>
    protected override void setupButtons()
    {
        //keyboard
        this[InputKeys.Accelerate] = new QRButton(KeyCode.I, KeyCode.W, KeyCode.JoystickButton0);
        this[InputKeys.Booster] = new QRButton(KeyCode.S, KeyCode.K, KeyCode.JoystickButton2);
        // Steering and air brakes use axes, so their value follows stick or trigger travel rather
        // than jumping to 1.
        this[InputKeys.Left] = new QRButton(KeyCode.J, KeyCode.A, "JoystickLeft");
        this[InputKeys.Right] = new QRButton(KeyCode.L, KeyCode.D, "JoystickRight");

        this[InputKeys.Mirror] = new QRButton(KeyCode.R, KeyCode.H, KeyCode.JoystickButton1);
        
        this[InputKeys.ChangeCamera] = new QRButton(KeyCode.C, KeyCode.N, KeyCode.JoystickButton9); 
        this[InputKeys.AirbreakLeft] = new QRButton(KeyCode.Q, KeyCode.U, "ButtonLT");
        this[InputKeys.AirbreakRight] = new QRButton(KeyCode.E, KeyCode.O, "ButtonRT");
        this[InputKeys.ShowRanking] = new QRButton(KeyCode.Tab,KeyCode.None,KeyCode.JoystickButton6);

        this[InputKeys.PrimaryWeapon] = new QRButton(KeyCode.Space,KeyCode.None,KeyCode.JoystickButton5);
        
        this[InputKeys.Pickup1] = new QRButton(KeyCode.Alpha1, KeyCode.Alpha7, "DPadLeft");
        this[InputKeys.Pickup2] = new QRButton(KeyCode.Alpha2, KeyCode.Alpha8, "DPadUp");
        this[InputKeys.Pickup3] = new QRButton(KeyCode.Alpha3, KeyCode.Alpha9, "DPadRight");
        this[InputKeys.ChangePickup] = new QRButton(KeyCode.X, KeyCode.M, KeyCode.JoystickButton3);
        this[InputKeys.UsePickup] = new QRButton(KeyCode.LeftAlt, KeyCode.RightAlt, KeyCode.JoystickButton4);
        this[InputKeys.DropPickup] = new QRButton(KeyCode.F, KeyCode.B, "DPadDown");

        //non gameplay keys
        this[InputKeys.InternalCancelKey] = new QRButton(KeyCode.Escape, KeyCode.None, KeyCode.JoystickButton1);
        this[InputKeys.InternalSubmitKey] = new QRButton(KeyCode.Return, KeyCode.None, KeyCode.JoystickButton0);
        this[InputKeys.InternalShowMainMenuKey] = new QRButton(KeyCode.F1, KeyCode.None, KeyCode.JoystickButton7);


        // All registered action indices; loadKeysForGameMode activates this same list for every
        // game mode.
        mHotkeys = new List<int>();
        foreach (int key in Buttons.Keys)
        {
            mHotkeys.Add(key);
        }

        // Probe order for GetActiveAxis: when several axes are past 0.3, the one listed earliest
        // wins.
        axes = new List<string>();
        axes.Add("ButtonRT");
        axes.Add("ButtonLT");
        axes.Add("JoystickLeft");
        axes.Add("JoystickRight");
        axes.Add("JoystickUp");
        axes.Add("JoystickDown");
        axes.Add("DPadUp");
        axes.Add("DPadDown");
        axes.Add("DPadLeft");
        axes.Add("DPadRight");
        axes.Add("Joystick2Left");
        axes.Add("Joystick2Right");
        axes.Add("Joystick2Up");
        axes.Add("Joystick2Down");
    }

    List<string> axes;


    /// <summary>
    /// The gameMode argument is not used.
    /// </summary>
    public override void loadKeysForGameMode(int gameMode)
    {
        mActiveInputKeys = mHotkeys;
    }
    
    /// <summary>
    /// Each test compares the absolute raw value against a 0.3 dead zone.
    /// </summary>
    public static bool AnyJoyAxisSet()
    {
        return Mathf.Abs(Input.GetAxisRaw("JoystickUp")) > 0.3f
                                        || Mathf.Abs(Input.GetAxisRaw("JoystickDown")) > 0.3f
                                        || Mathf.Abs(Input.GetAxisRaw("JoystickLeft")) > 0.3f
                                        || Mathf.Abs(Input.GetAxisRaw("JoystickRight")) > 0.3f;
    }

    public static bool AnyJoy2AxisSet()
    {
        return Mathf.Abs(Input.GetAxisRaw("Joystick2Up")) > 0.3f
                                        || Mathf.Abs(Input.GetAxisRaw("Joystick2Down")) > 0.3f
                                        || Mathf.Abs(Input.GetAxisRaw("Joystick2Left")) > 0.3f
                                        || Mathf.Abs(Input.GetAxisRaw("Joystick2Right")) > 0.3f;
    }
    
    public static bool VerticalJoyAxisSet()
    {
        return Mathf.Abs(Input.GetAxisRaw("JoystickUp")) > 0.3f
               || Mathf.Abs(Input.GetAxisRaw("JoystickDown")) > 0.3f;
    }
    public static bool HorizontalJoyAxisSet()
    {
        return Mathf.Abs(Input.GetAxisRaw("JoystickRight")) > 0.3f
               || Mathf.Abs(Input.GetAxisRaw("JoystickLeft")) > 0.3f;
    }

    public static bool VerticalJoy2AxisSet()
    {
        return Mathf.Abs(Input.GetAxisRaw("Joystick2Up")) > 0.3f
               || Mathf.Abs(Input.GetAxisRaw("Joystick2Down")) > 0.3f;
    }
    public static bool HorizontalJoy2AxisSet()
    {
        return Mathf.Abs(Input.GetAxisRaw("Joystick2Right")) > 0.3f
               || Mathf.Abs(Input.GetAxisRaw("Joystick2Left")) > 0.3f;
    }

    /// <summary>
    /// Opposite directions cancel: right 0.8 and left 0 gives 0.8, and both at 1 gives 0.
    /// </summary>
    public static float HorizontalJoyAxisValue()
    {
        return Input.GetAxisRaw("JoystickRight")-Input.GetAxisRaw("JoystickLeft");
    }
    public static float VerticalJoyAxisValue()
    {
        return Input.GetAxisRaw("JoystickUp")-Input.GetAxisRaw("JoystickDown");
    }

    public static float HorizontalJoy2AxisValue()
    {
        return Input.GetAxisRaw("Joystick2Right")-Input.GetAxisRaw("Joystick2Left");
    }
    public static float VerticalJoy2AxisValue()
    {
        return Input.GetAxisRaw("Joystick2Up")-Input.GetAxisRaw("Joystick2Down");
    }
    
    /// <summary>
    /// Each probed value is logged at verbose level. Only positive values above 0.3 count, and null
    /// is returned when none qualifies.
    /// </summary>
    public string GetActiveAxis()
    {
        foreach (string s in axes)
        {
            float f = Input.GetAxisRaw(s);
            DebugLog.Verbose(s + " " + f);
            if (f > 0.3f)
            {
                return s;
            }
        }
        return null;
    }
}
