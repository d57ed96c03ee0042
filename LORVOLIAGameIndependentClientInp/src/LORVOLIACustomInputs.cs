using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using LORVOLIA.GameIndependent.Shared.DebugLog;


namespace LORVOLIA.GameIndependent.Client.Input
{
    /// <summary>
    /// LORVOLIA-Input-System
    /// 
    /// This base class should implement all key mappings and button configurations of the game. A Singleton can be made of this Script (it
    /// needs only one instance). Sub classes build the buttons in <see cref="setupButtons"/> and can load the keys
    /// for a game mode using <see cref="loadKeysForGameMode"/>.
    /// 
    /// The button configuration is stored in the PlayerPrefs and can be saved, loaded and restored to its defaults.
    /// </summary>
    public abstract class LORVOLIACustomInputs : MonoBehaviour
    {

        public const string NAME_PREFS_KEYCODES = "KeyCodes";
        /// <summary>
        /// key-value pairs are separated using this char
        /// </summary>
        public const Char PAIR_SEPARATOR = ';';
        /// <summary>
        /// the value is separated from id by this char 
        /// </summary>
        public const Char KEY_VALUE_SEPARATOR = '=';


        /// <summary>
        /// for quick access to buttons a dictionary is used.
        /// A button is created using the rules given in the sub classes ... \n
        /// 
        /// NOTE: The buttons are build at runtime.
        /// </summary>
        protected Dictionary<int, IButton> mButtons;

        /// <summary>
        /// ids of the buttons that are updated; if null, all buttons are updated.
        /// </summary>
        protected List<int> mActiveInputKeys;

        /// <summary>
        /// sometimes it's great to use multiple key sets/ Buttons settings. So you can disable/enable the LORVOLIA'es InputSystem
        /// using the following member variable... 
        /// </summary>
        public bool IsProcessingInput = true;


        public Dictionary<int, IButton> Buttons
        {
            get { return mButtons; }
        }

        public IButton this[int buttonID]
        {
            get
            {
                // An unknown id returns null instead of throwing, so callers must check the
                // result. The setter adds or replaces a button under that id.
                if (!mButtons.ContainsKey(buttonID))
                {
                    return null;
                }
                return mButtons[buttonID];
            }
            set { mButtons[buttonID] = value; }
        }

        public abstract void loadKeysForGameMode(int gameMode);


        /// <summary>
        /// Sub classes may implement this method in order to setup and build the buttons
        /// for their input devices, buttons and so on.
        /// </summary>
        protected abstract void setupButtons();


        void Start()
        {
            // mButtons only exists after Start; the indexer, resetKeyboardToDefault,
            // resetControllerToDefault and saveConfig dereference it without a null check, so they
            // must not run before Start.
            mButtons = new Dictionary<int, IButton>();

            loadConfig();
        }


        void Update()
        {
            // Turning this off freezes the buttons' per-frame updates, but stored button states
            // are left as they were.
            if (IsProcessingInput)
            {
                updateKeys();
            }
        }

        void FixedUpdate()
        {
            if (IsProcessingInput)
            {
                fixedUpdateKeys();
            }
        }

        void LateUpdate()
        {
            if (IsProcessingInput)
            {
                lateUpdateKeys();
            }
        }

        /// <summary>
        /// resets the keyboard buttons to default Action buttons
        /// </summary>
        public void resetKeyboardToDefault()
        {
            foreach (IButton button in mButtons.Values)
            {
                button.RestoreKeyboardDefault();    
            }
        }


        /// <summary>
        /// resets the controller buttons to default Action buttons
        /// </summary>
        public void resetControllerToDefault()
        {
            foreach(IButton button in mButtons.Values){
                button.RestoreControllerDefault();    
            }
        }


        /// <summary>
        /// called by input update method. This method calls the keys' update loop!
        /// </summary>
        void updateKeys()
        {
            // Guards frames that run before Start has created the dictionary.
            if (mButtons == null)
            {
                return;
            }

            foreach (KeyValuePair<int, IButton> input in mButtons)
            {
                // A null active list means every button is updated; an empty list means none are.
                // Contains is a linear scan per button.
                if (mActiveInputKeys == null || mActiveInputKeys.Contains(input.Key))
                {
                    input.Value.Update ();
                }


            }
        }

        /// <summary>
        /// called by input update method. This method calls the keys' update loop!
        /// </summary>
        void fixedUpdateKeys()
        {
            if (mButtons == null)
            {
                return;
            }


            foreach (KeyValuePair<int, IButton> input in mButtons)
            {
                if (mActiveInputKeys == null || mActiveInputKeys.Contains(input.Key))
                {
                    input.Value.FixedUpdate();
                }
            }
        }

        /// <summary>
        /// called by input update method. This method calls the keys' update loop!
        /// </summary>
        void lateUpdateKeys()
        {
            // Same filtering by mActiveInputKeys as the Update and FixedUpdate passes.
            if (mButtons == null)
            {
                return;
            }


            foreach (KeyValuePair<int, IButton> input in mButtons)
            {
                if (mActiveInputKeys == null || mActiveInputKeys.Contains(input.Key))
                {
                    input.Value.LateUpdate();
                }
            }
        }


        /// <summary>
        /// loads button configuration from PlayerPrefs with key NAME_PREFS_KEYCODES \n
        /// 
        /// 
        /// default format:
        /// 
        /// buttonId=ButtonData;buttonId=ButtonData;...
        /// 
        /// </summary>
        public void loadConfig()
        {
            // The dictionary is cleared before setupButtons so that reloading never keeps buttons
            // from an earlier setup; every id parsed below must exist after setupButtons, or its
            // entry is skipped.
            mButtons.Clear();
            setupButtons();

            if (!PlayerPrefs.HasKey(NAME_PREFS_KEYCODES))
            {
                DebugLog.Debug("PlayerPrefs don't contain button configuration entry: KeyCodes");
                // Without a stored entry the buttons keep the state setupButtons gave them.
                return;
            }

            String pref = PlayerPrefs.GetString(NAME_PREFS_KEYCODES);
            // One try block covers the whole string, so a non-numeric id, or a Load that throws,
            // stops all later pairs from loading; pairs read before the failure keep their loaded
            // values.
            try
            {
                foreach (String possiblePair in pref.Split(PAIR_SEPARATOR))
                {
                    String[] keyValue = possiblePair.Split(KEY_VALUE_SEPARATOR);
                    // Split on '=' yields exactly two parts only when the entry holds one
                    // separator. An empty pref string, or a trailing ';', gives an empty entry of
                    // length 1 that is logged and skipped. Button data that itself contains '=' or
                    // ';' cannot round-trip through this format.
                    if (keyValue.Length != 2)
                    {
                        // invalid entry
                        DebugLog.Warn("Malformed buttonConfig: '" + possiblePair + "'");
                        continue;
                    }

                    // get action id                    
                    int id = int.Parse(keyValue[0]);

                    if (!mButtons.ContainsKey(id))
                    {
                        // not contained
                        DebugLog.Warn("Unknown button id: " + id);
                        continue;
                    }

                    // value part
                    mButtons[id].Load(keyValue[1]);

                }
            }
            catch (Exception e)
            {
                DebugLog.Error("Could not load key bindings: " + pref, e);
            }
        }




        public void saveConfig()
        {
            List<String> keyValues = new List<string>();

            foreach (KeyValuePair<int, IButton> entry in mButtons)
            {
                // The saved form is id, '=', then whatever IButton.Save returns, matching the
                // split in loadConfig.
                String data = (entry.Key.ToString() + KEY_VALUE_SEPARATOR + entry.Value.Save());
                keyValues.Add(data);
            }

            // Example: buttons 3 and 7 saving "A" and "B" produce "3=A;7=B". No buttons produce an
            // empty string, which loadConfig later reads as one malformed entry.
            String stringValue = String.Join(PAIR_SEPARATOR.ToString(), keyValues.ToArray());
            // Only sets the value; PlayerPrefs writes it to disk at its own time or on
            // PlayerPrefs.Save.
            PlayerPrefs.SetString(NAME_PREFS_KEYCODES, stringValue);
        }



    }
}
