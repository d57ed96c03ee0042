namespace LORVOLIA.GameIndependent.Client.Input
{
    /// <summary>
    /// A button of the input system.
    /// </summary>
    public interface IButton
    {
        /// <summary>
        /// updates this button using update()-rountine
        /// </summary>
        void Update();

        /// <summary>
        /// updates this button using fixedUpdate()-rountine
        /// </summary>	
        void FixedUpdate();

        /// <summary>
        /// updates this button using lateUpdate()-rountine
        /// </summary>
        void LateUpdate();


        /// <summary>
        /// gets the value of the key. value is normed, ranges from -1 to 1
        /// </summary>
        float Value { get; }

        /// <summary>
        /// gets a value indicating whether this instance is active.
        /// instance is marked as active, if one of the INPUTKeys is marked as active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        bool IsActive { get; }

        /// <summary>
        /// gets a value indicating whether this instance is down (only activatet on one update!).
        /// activated, if one of the input keys was found down
        /// </summary>
        /// <value><c>true</c> if this instance is down; otherwise, <c>false</c>.</value>
        bool IsDown { get; }

        /// <summary>
        /// gets a value indicating whether this instance is up (only activated on one update!). \n
        /// activated, if one of the input keys was found up.
        /// </summary>
        bool IsUp { get; }


        
        /// <summary>
        /// loads data sets in the specified data string. On the NOT-usable data the sub classes' restore default method
        /// is called.
        /// </summary>
        /// <param name="data">Data.</param>
        void Load(string data);

        /// <summary>
        /// gets a string of all values stored by this button instance. Values can be passed to load method for later
        /// restoring.
        /// </summary>
        /// <returns>The save.</returns>
        string Save();


        /// <summary>
        /// restores the keyboard using its default values.
        /// </summary>
        void RestoreKeyboardDefault();


        /// <summary>
        /// restores the controller input using its default values.
        /// </summary>
        void RestoreControllerDefault();
    }
}
