/*
 * Represents one game action bound to a main key, an alternative key and a controller input, which
 * is either a joystick button or a named Unity input axis. Update computes a 0..1 value each
 * frame, and UpdateAxis turns the axis into down and up edges that LateUpdate clears. IsDown and
 * IsUp therefore see axis edges only between those two calls in a frame. Save writes the binding
 * as "main,alt,controller" text that Load reads back. The string saved by each constructor is what
 * the Restore methods return to.
 */
using System;

using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Client.Input;

using UnityEngine;

public class QRButton : IButton
{
    KeyCode mainKeyCode;
    KeyCode altKeyCode;
    KeyCode ctrlKeyCode;
    string ctrlAxis;
    // for axis button
    float axisButtonThreshold = 0.2f;
    /// <summary>
    /// Raw axis values from the previous and the current UpdateAxis call; crossing 0.2 between them
    /// sets axisDown or axisUp.
    /// </summary>
    float lastAxisValue;
    float curAxisValue;
    bool axisDown;
    bool axisUp;

    /// <summary>
    /// Equivalent buttons of CtrlKey on the other joystick blocks, rebuilt by the CtrlKey setter,
    /// which every constructor calls.
    /// </summary>
    KeyCode[] ctrlOtherKeys;

    float curValue;

    /// <summary>
    /// Binding captured by Save at the end of each constructor; the Restore methods parse it again.
    /// </summary>
    readonly string defaultString;

    public QRButton()
    {
        mainKeyCode = KeyCode.None;
        altKeyCode = KeyCode.None;
        ctrlAxis = null;
        CtrlKey = KeyCode.None;

        defaultString = Save();
    }

    public QRButton(KeyCode main)
    {
        mainKeyCode = main;
        altKeyCode = KeyCode.None;
        ctrlAxis = null;
        CtrlKey = KeyCode.None;

        defaultString = Save();
    }

    public QRButton(KeyCode main, string axis)
    {
        mainKeyCode = main;
        altKeyCode = KeyCode.None;
        ctrlAxis = axis;
        CtrlKey = KeyCode.None;

        defaultString = Save();
    }

    public QRButton(KeyCode main, KeyCode alt, string axis)
    {
        mainKeyCode = main;
        altKeyCode = alt;
        ctrlAxis = axis;
        CtrlKey = KeyCode.None;

        defaultString = Save();
    }

    public QRButton(KeyCode main, KeyCode alt)
    {
        mainKeyCode = main;
        altKeyCode = alt;
        ctrlAxis = null;
        CtrlKey = KeyCode.None;

        defaultString = Save();
    }
    
    public QRButton(KeyCode main, KeyCode alt, KeyCode ctrl)
    {
        mainKeyCode = main;
        altKeyCode = alt;
        ctrlAxis = null;
        CtrlKey = ctrl;

        defaultString = Save();
    }

    public float CurValue { get { return curValue; } }

    public KeyCode Main { get { return mainKeyCode; } set { mainKeyCode = value; } }
    public KeyCode Alt { get { return altKeyCode; } set { altKeyCode = value; } }
    public string CtrlAxis { get { return ctrlAxis; } set { ctrlAxis = value; } }

    public KeyCode CtrlKey
    {
        get { return ctrlKeyCode; }
        set
        {
            ctrlKeyCode = value;
            ctrlOtherKeys = GetCrtlOtherKeys(value);
        }
    }

    /// <summary>
    /// Get the Array with all other joy buttons
    /// </summary>
    protected KeyCode[] GetCrtlOtherKeys( KeyCode kc)
    {
        int joyButton0Code = (int)KeyCode.JoystickButton0; // 330
        int curButton =  (int)kc;

        // Joystick buttons form five blocks of 20 codes starting at JoystickButton0. For
        // Joystick2Button3 (offset 43), the first loop finds button 3 in block 2. The second loop
        // then returns JoystickButton3, Joystick1Button3, Joystick3Button3 and Joystick4Button3,
        // so button 3 on any pad counts. Keys outside the range get an empty array.
        if (curButton >= joyButton0Code && curButton <= (int)KeyCode.Joystick4Button19) //330 - 429
        {
            int jButton = 0;
            KeyCode[] others = new KeyCode[]{KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.None};
            for(int i = 0; i < 5; i++) // 5 joysticks
            {
                int tmp = curButton - (joyButton0Code + i * 20);
                if(tmp >= 0 && tmp < 20 )
                {
                    jButton = tmp;
                    break;
                }
            }

            int n = 0;
            for(int i = 0; i < 5; i++) // 5 joysticks
            {
                KeyCode other = (KeyCode)( joyButton0Code + i * 20 + jButton);
                if(other != kc && n < 4)
                {
                    others[n] = other;
                    n++;
                }
            }

            return others;
        }
        return new KeyCode[0];
    }

    public bool IsInCtrlKeys(KeyCode btnKey)
    {
        bool res = btnKey == CtrlKey;
        foreach( KeyCode otherCtrlOtherKey in ctrlOtherKeys)
        {
            res = res || btnKey == otherCtrlOtherKey;
        }
        return res; 
    }

    /// <summary>
    /// Check if the tirgger for the Control Button is down or equivalent
    /// </summary>
    public bool GetCrtlKeyDown()
    {
        bool res = Input.GetKeyDown(ctrlKeyCode);
        foreach( KeyCode otherCtrlOtherKey in ctrlOtherKeys)
        {
            res = res || Input.GetKeyDown(otherCtrlOtherKey);
        }
        return res;
    }

    /// <summary>
    /// Check if the tirgger for the Control Button is released or equivalent
    /// </summary>
    public bool GetCrtlKeyUp()
    {
        bool res = Input.GetKeyUp(ctrlKeyCode);
        foreach( KeyCode otherCtrlOtherKey in ctrlOtherKeys)
        {
            res = res || Input.GetKeyUp(otherCtrlOtherKey);
        }
        return res;
    }

    /// <summary>
    /// Check if the tirgger for the Control Button is pressed or equivalent
    /// </summary>
    public bool GetCrtlKey()
    {
        bool res = Input.GetKey(ctrlKeyCode);
        foreach( KeyCode otherCtrlOtherKey in ctrlOtherKeys)
        {
            res = res || Input.GetKey(otherCtrlOtherKey);
        }
        return res;
    }

    /// <summary>
    /// Translates a button name to its language key
    /// </summary>
    public static string GetButtonLV(string btnName)
    {
        // Removes the characters between index 8 and "Button": "Joystick1Button3" gives
        // "LV_Key_JoystickButton3". "JoystickButton3" (Button at index 8) and names without
        // "Button" keep their text.
        int preLength = 8;
        int postStart = btnName.IndexOf("Button");


        if (postStart > preLength)
            return  "LV_Key_" + btnName.Remove(preLength, postStart - preLength);
        else
            return "LV_Key_" + btnName;
    }

    public void Update()
    {
        curValue = 0;

        // Priority is the main or alt key (value 1), else the smoothed axis clamped to 0..1, else
        // a controller button (value 1). While an axis is set, controller buttons are not checked
        // here.
        if (Input.GetKey(mainKeyCode) || Input.GetKey(altKeyCode))
        {
            curValue = 1;
        }
        else if (null != ctrlAxis)
        {
            try
            {
                curValue = Mathf.Clamp01(Input.GetAxis(ctrlAxis));
            }
            catch (UnityException uex)
            {
                // Unity throws for an axis missing from the Input Manager. The axis is dropped, so
                // later frames stop trying it and fall through to the controller button check.
                DebugLog.Error("Axis does not exist: " + ctrlAxis, uex);
                ctrlAxis = null;
            }
        }
        else if ( GetCrtlKey())
        {
            curValue = 1;
        }

        UpdateAxis();
    }

    public void UpdateAxis()
    {
        // Uses the raw, unsmoothed axis. With threshold 0.2, a change from 0.1 to 0.5 sets
        // axisDown and from 0.5 to 0.1 sets axisUp. Without an axis the value is kept unchanged,
        // so both flags end up false.
        lastAxisValue = curAxisValue;

        if (null != ctrlAxis)
        {
            try
            {
                curAxisValue = Mathf.Clamp01(Input.GetAxisRaw(ctrlAxis));
            }
            catch (UnityException uex)
            {
                DebugLog.Error("Axis does not exist: " + ctrlAxis, uex);
                ctrlAxis = null;
            }
        }

        axisDown = (lastAxisValue < axisButtonThreshold && curAxisValue >= axisButtonThreshold);
        axisUp = (lastAxisValue >= axisButtonThreshold && curAxisValue < axisButtonThreshold);
    }

    public void FixedUpdate()
    {
    }

    /// <summary>
    /// Clears the edges after the frame's reads, so an axis press or release is reported for one
    /// frame only.
    /// </summary>
    public void LateUpdate()
    {
        axisDown = false;
        axisUp = false;
    }

    public float Value
    {
        get { return curValue; }
    }

    public bool IsActive
    {
        // Active from half travel, so an axis at 0.4 shows in Value but not in IsActive.
        get { return curValue >= 0.5f; }
    }

    public bool IsDown
    {
        get
        {
            return Input.GetKeyDown(mainKeyCode) || Input.GetKeyDown(altKeyCode) // normal PC Key
                   || GetCrtlKeyDown() // controller buttons
                   || axisDown;
        }
    }
    public bool IsUp
    {
        get
        {
            return Input.GetKeyUp(mainKeyCode) || Input.GetKeyUp(altKeyCode) // normal PC Key
                   || GetCrtlKeyUp() // controller buttons
                   || axisUp;
        }
    }

    void LoadKeyboard(string[] config)
    {
        // int.Parse throws on non-numeric text and Load catches it; if only the alt field fails,
        // the main key has already been changed.
        mainKeyCode = (KeyCode)int.Parse(config[0]);
        altKeyCode = (KeyCode)int.Parse(config[1]);
    }

    void LoadController(string[] config)
    {
        int intKey = 0;
        // A numeric third field is a joystick button and any other text is an axis name; an empty
        // field leaves neither an axis nor a button.
        if (Int32.TryParse(config[2], out intKey))
        {
            CtrlKey = (KeyCode)intKey;
            ctrlAxis = null;
        }
        else
        {
            ctrlAxis = config[2];
            CtrlKey = KeyCode.None;
        }
        if (ctrlAxis == string.Empty)
        {
            ctrlAxis = null;
        }
    }

    public void Load(string data)
    {
        string[] config = data.Split(",".ToCharArray());

        // Anything other than exactly three comma-separated fields is logged and ignored, keeping
        // the current binding.
        if (config.Length != 3)
        {
            DebugLog.Error("Could not understand button config: " + data);
            return;
        }

        try
        {
            LoadKeyboard(config);
            LoadController(config);
        }
        catch (Exception ex)
        {
            DebugLog.Error("Could not understand button config: " + data, ex);
        }
    }

    public string Save()
    {
        // The third field holds the axis name when one is set, otherwise the numeric controller
        // key code.
        string data = ((int)mainKeyCode).ToString() + "," + ((int)altKeyCode).ToString() + ",";
        
        if (ctrlAxis != null)
            data += ctrlAxis;
        else
            data += ((int)ctrlKeyCode).ToString();
        
        return data;
    }

    /// <summary>
    /// Only the two keyboard fields return to their construction-time values; the controller
    /// binding is left as it is.
    /// </summary>
    public void RestoreKeyboardDefault()
    {
        string[] config = defaultString.Split(",".ToCharArray());
        LoadKeyboard(config);
    }

    /// <summary>
    /// Only the controller part is restored; the keyboard keys are kept.
    /// </summary>
    public void RestoreControllerDefault()
    {
        string[] config = defaultString.Split(",".ToCharArray());
        LoadController(config);
    }
}
