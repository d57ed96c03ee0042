using UnityEngine;
using System;
using System.Collections;

using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.Utility;

/// <summary>
/// Single persistent GUI owner. Awake keeps the first instance and survives scene loads; later
/// copies destroy themselves before Start initialises anything.
/// </summary>
public class GUIManager : MonoBehaviour
{
    //---------------------------------------------------------------------
    //	Constants
    //---------------------------------------------------------------------

    //NGUI Panels
    public const int NGUI_BASE = 0;
    public const int UI_ROOT_3D = 7;

    //NGUI Windows
    public const int GUI_ON_SCREEN_MESSAGE_WINDOW = 150011;
    public const int GUI_MENU_BACK_BUTTON = 150013;

    //NGUI Misc.
    public const int GUI_TOOLTIP = 150043;

    //---------------------------------------------------------------------
    //	Private variables
    //---------------------------------------------------------------------

    private GUIPopupManager popupManager;

    private NGUI_Base nguiParent;
    private bool markedForDeath = false;

    private static GUIManager instance;

    //---------------------------------------------------------------------
    //	Public methods
    //---------------------------------------------------------------------

    public GUIPopupManager PopupManager { get { return popupManager; } }
    public NGUI_Base NguiParent { get { return nguiParent; } }
    public bool IsInModalMode { get; private set; }

    /// <summary>
    /// Before the first frame.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            // Start still runs on this frame for a duplicate, so the flag stops it from
            // initialising and hooking events a second time.
            markedForDeath = true;
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        // Only the first instance reaches this, so only one manager persists across scene loads.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Duplicates flagged in Awake must not run Initialise, or they would subscribe handlers
        // alongside the surviving instance.
        if (markedForDeath == true)
        {
            Destroy(this.gameObject);
            return;
        }
        Initialise();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // popupManager is created in Initialise from Start, so Update relies on Start having run
        // first.
        popupManager.Update();
    }

    //---------------------------------------------------------------------
    //	UGUI Lifecycle functions
    //---------------------------------------------------------------------

    /// <summary>
    /// Hookups the N gui base.
    /// </summary>
    private void HookupNGuiBase()
    {
        // This object has to have been placed into the scene in the master menu scene. It is set to be destroyed
        // on load, and so needs to be created in a scene that won't go away until the game is quit.

        nguiParent = FindObjectOfType(typeof(NGUI_Base)) as NGUI_Base;
        // The NGUI base may not exist yet; HandleLevelLoaded and AttachWindow look for it again
        // later.
        if (nguiParent != null)
        {
            nguiParent.Initialise();
        }
    }

    /// <summary>
    /// Connects the handlers.
    /// </summary>
    private void ConnectHandlers()
    {
        //Listen for event that will confirm that the NGUI base object has been created.
        Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeEventHandler((int)GameEventDispatcher.EventType.LEVEL_LOADED, HandleLevelLoaded);
        // Attach and detach both come in as events whose sender is the window itself.
        Game.Instance.CentralDispatcher.GuiEventDispatcher.SubscribeEventHandler((int)GUIEventDispatcher.EventType.ATTACH_NGUI_WINDOW, HandleAttachWindow);

        // Windows are being destroyed in a lot of places, yet remain as REFERENCES listed in GUIManager
        // until instructed otherwise, so listen for windows being detached as well.
        Game.Instance.CentralDispatcher.GuiEventDispatcher.SubscribeEventHandler((int)GUIEventDispatcher.EventType.DETACH_NGUI_WINDOW, HandleDetachWindow);
    }

    /// <summary>
    /// Disconnects the handlers.
    /// </summary>
    private void DisconnectHandlers()
    {
        // Unsubscribing before subscribing lets Initialise be called again without adding
        // duplicate handlers.
        Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.LEVEL_LOADED, HandleLevelLoaded);

        Game.Instance.CentralDispatcher.GuiEventDispatcher.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.ATTACH_NGUI_WINDOW, HandleAttachWindow);
        Game.Instance.CentralDispatcher.GuiEventDispatcher.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.DETACH_NGUI_WINDOW, HandleDetachWindow);
    }

    /// <summary>
    /// Initialise this instance.
    /// </summary>
    public void Initialise()
    {
        // Hook up the base before the null check below, which only warns; the level-loaded handler
        // retries the lookup.
        HookupNGuiBase();
        InitialisePopupManager();

        if (nguiParent == null)
        {
            Debug.LogWarning("GUIManager::Initialise() - Warning: The NGUI base object cannot be found, waiting until scene load...");
        }

        // Event handler that listens for user input and cares about windows and buttons.
        UICamera.onCustomInput -= UIButtonKeysContainer.ProcessCustomInput;
        // Removing first keeps a single registration even when Initialise runs more than once.
        UICamera.onCustomInput += UIButtonKeysContainer.ProcessCustomInput;

        // Disconnect then connect, so repeated calls leave exactly one subscription per event.
        DisconnectHandlers();
        ConnectHandlers();
    }

    /// <summary>
    /// Sets the extra tooltip up.
    /// </summary>
    /// <param name='go'>
    /// GO.
    /// </param>
    private void AttachTooltip(GameObject go)
    {
        UITooltip tooltip = go.GetComponent<UITooltip>();
        if (tooltip == null)
        {
            return;
        }
        Vector3 position = go.transform.localPosition;

        // Reparent under the GUI panel and move to the tooltip camera's layer, so the tooltip
        // camera is the one that renders it.
        tooltip.gameObject.transform.parent = nguiParent.PanelGUI.transform;
        LORVOLIAGameObject.MoveToLayer(go, nguiParent.CameraTooltip.cachedCamera.gameObject.layer);
        tooltip.uiCamera = nguiParent.CameraTooltip.cachedCamera;
        // Transform is reset while reparenting, then the saved local position is put back, keeping
        // the original offset under the new parent.
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        go.transform.localPosition = position;
    }

    /// <summary>
    /// Finds the window.
    /// </summary>
    /// <param name='assetKey'>
    /// Asset key.
    /// </param>
    private void FindWindow(int assetKey)
    {
        IDataMap dataMap = DataMapping.Instance.GetAssetDataMappingForID(assetKey);
        if (dataMap == null)
        {
            return;
        }
        GameObject windowObject = GameObject.Find(dataMap.GetObjectName());
        if (windowObject != null)
        {
            // Only the tooltip gets special handling here; other found windows are left as they
            // are.
            if (assetKey == GUI_TOOLTIP)
            {
                AttachTooltip(windowObject);
                return;
            }
        }
    }


    /// <summary>
    /// Initialises the main menu.
    /// </summary>
    /// <param name='onRace'>
    /// On race.
    /// </param>
    private void InitialiseMainMenu(bool onRace)
    {
    }

    /// <summary>
    /// Initialises the popup manager.
    /// </summary>
    public void InitialisePopupManager()
    {
        if (popupManager == null)
            popupManager = new GUIPopupManager();
    }

    /// <summary>
    /// Displaies the response message. 
    /// </summary>
    /// <param name='prefix'>
    /// Prefix.
    /// </param>
    /// <param name='data'>
    /// Data.
    /// </param>
    public void DisplayResponseMessage(string prefix, Hashtable data)
    {
    }

    //---------------------------------------------------------------------
    //	Window management
    //---------------------------------------------------------------------

    /// <summary>
    /// Raises the level loaded event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    private void HandleLevelLoaded(object sender, ActionEventArgs args)
    {
        //Our new NGUI control root object will have just come into existence, so we need to get it into position
        HookupNGuiBase();

        //Many GUI windows will be activated when loaded, usually because they're in use.
        //However certain good-practice independent objects (e.g. tooltip) are instead left to
        //sit inactive until they're actually needed.

        HideInactiveWindows();
        // EVENT_NGUI_READY is raised only after the base is hooked up and the loose windows are
        // hidden, so listeners see a prepared hierarchy.
        Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.EVENT_NGUI_READY);
    }

    /// <summary>
    /// Hides the windows that do not have a parent seen to be active in the scene startup.
    /// </summary>
    private void HideInactiveWindows()
    {
        //Find all GUI objects in the scene
        UnityEngine.Object[] sceneWindows = FindSceneObjectsOfType(typeof(AbstractGUIWindow));


        for (int i = 0; i < sceneWindows.Length; i++)
        {
            AbstractGUIWindow window = sceneWindows[i] as AbstractGUIWindow;
            if (window != null)
            {
                //If they don't have a parent, they're not part of the existing scene (only GUI camera and Event System)
                //This is a quick and dirty way to exclude the scene GUI items from this particular step.
                if (window.transform.parent == null)
                {
                    // Deactivates the whole tree, then reactivates just the root, so the window
                    // object stays active while its children stay hidden.
                    if (window.gameObject.active == true)
                    {
                        //Hide them
                        window.gameObject.SetActiveRecursively(false);

                        //Turn back on the topmost object
                        window.gameObject.active = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles the attach window.
    /// This is called when the message comes through.
    /// </summary>
    /// <param name='sender'>
    /// Sender.
    /// </param>
    /// <param name='args'>
    /// Arguments.
    /// </param>
    private void HandleAttachWindow(object sender, ActionEventArgs args)
    {
        //Do some error checking on the arguments
        if (sender == null)
        {
            return;
        }
        // Senders that are not windows are ignored.
        if (sender is AbstractGUIWindow)
        {
            AttachWindow((AbstractGUIWindow)sender);
        }
    }

    /// <summary>
    /// Attaches the window to the NGUI base.
    /// </summary>
    /// <param name="window">Window.</param>
    private void AttachWindow(AbstractGUIWindow window)
    {
        //Make sure we have somewhere to put the window first
        if (nguiParent == null)
        {
            // Lazy lookup in case the attach arrives before the level-loaded handler has found the
            // base.
            nguiParent = FindObjectOfType(typeof(NGUI_Base)) as NGUI_Base;

            if (nguiParent != null)
            {
                nguiParent.Initialise();
            }
        }

        //Window should be a child of the window anchor
        if (nguiParent != null && nguiParent.Initialised == true)
        {
            // Requirement for popup windows meant the attaching of the modal window moved into its own block
            // We now need to be able to directly attach popup windows, rather than relying on the page system.

            if (window.modalWindow == true)
            {
                // If the window already exists in the correct structure, then there's no need to go through the theatrics
                //  of deactivating it only to re-activate it later.
                if (NGUITools.IsChild(nguiParent.PanelGUI_Modal.transform, window.transform.root) == false)
                {
                    // Modal windows go under the modal panel, and modal mode is switched on only
                    // when the window is newly placed there. A window already in place does not
                    // trigger SetModal again.
                    window.transform.parent = nguiParent.PanelGUI_Modal.transform;
                    LORVOLIAGameObject.MoveToLayer(window.gameObject, nguiParent.PanelGUI_Modal.layer);

                    SetModal(true);
                }
            }
            else
            {
                // The check uses the window's own transform, so a window already nested under the
                // panel is not reparented.
                if (NGUITools.IsChild(nguiParent.PanelGUI.transform, window.transform) == false)
                {
                    window.transform.parent = nguiParent.PanelGUI.transform;
                    LORVOLIAGameObject.MoveToLayer(window.gameObject, nguiParent.PanelGUI.layer);
                }
            }

            //Connect anchors to correct camera
            Camera anchorCamera = nguiParent.CameraAnchor;

            if (anchorCamera != null)
            {
                foreach (UIAnchor anchor in window.allAnchors)
                {
                    anchor.uiCamera = anchorCamera;

                    // Anchors without a container of their own get the panel of the window's parent
                    if(anchor.panelContainer == null && anchor.widgetContainer == null)
                    {
                        // Runs after reparenting, so this is the panel the window was just placed
                        // under.
                        UIPanel parentPanel = window.transform.parent.GetComponent<UIPanel>();
                        anchor.panelContainer = parentPanel;
                    }

                    // Kickstart the anchors
                    anchor.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
                }
            }

            // Get the perspective anchor, if any
            UIPerspectiveAnchor perspAnchor = window.GetComponent(typeof(UIPerspectiveAnchor)) as UIPerspectiveAnchor;

            // Without a perspective anchor, push the window out to windowDistance in front, plus
            // its own original offset. For example, with distance 10 and an offset of (0,1,0), the
            // local position is (0,1,10).
            if (window.transform.parent == null || perspAnchor == null)
            {
                window.transform.localPosition = Vector3.forward * nguiParent.windowDistance + window.OriginalPosition;
            }
            else
            {
                // A perspective anchor takes the distance itself, so the local position is reset
                // to zero.
                perspAnchor.distance = nguiParent.windowDistance;
                window.transform.localPosition = Vector3.zero;
            }

            //This should be zero when we add it, but nice to have just in case
            window.transform.localRotation = Quaternion.identity;
            window.transform.localScale = Vector3.one;

        }
        else
        {
            Debug.LogWarning("GUIManager::AttachWindow() - Warning: NGUI base null or not initialised.");
        }

    }

    private void HandleDetachWindow(object sender, ActionEventArgs args)
    {
        //Do some error checking on the arguments
        if (sender == null)
        {
            return;
        }
        if (sender is AbstractGUIWindow)
        {
            DetachWindow((AbstractGUIWindow)sender);
        }
    }

    private void DetachWindow(AbstractGUIWindow window)
    {
        if (nguiParent == null)
        {
            nguiParent = FindObjectOfType(typeof(NGUI_Base)) as NGUI_Base;

            if (nguiParent != null)
            {
                nguiParent.Initialise();
            }
        }

        //Store position as it will be reverted to original on de-parenting
        Transform parent = window.transform.parent;
        // Save the local position before clearing the parent, then restore it as a local position
        // relative to the scene root.
        Vector3 position = window.transform.localPosition;

        window.transform.parent = null;
        window.transform.localPosition = position;

        // Modal state is only reconsidered for modal windows that actually had a parent.
        if (parent != null && window.modalWindow == true && window.modalWindow == true)
        {
            // Will there be any other modal windows left == if so don't cancel modal state
            bool stillModal = true;

            // The window has already been unparented, but it is still excluded explicitly.
            // stillModal ends up true only when no other modal window remains, and that is what
            // turns modal mode off.
            for (int i = 0; i < nguiParent.PanelGUI_Modal.transform.childCount; i++)
            {
                AbstractGUIWindow childWindow = nguiParent.PanelGUI_Modal.transform.GetChild(i).GetComponent<AbstractGUIWindow>();

                if ((childWindow != null) &&
                    (childWindow != window) &&
                    (childWindow.modalWindow == true))
                {
                    stillModal = false;
                }
            }

            if (stillModal == true)
            {
                SetModal(false);
            }
        }
    }

    /// <summary>
    /// Sets the modal flag on the popup system.
    /// </summary>
    /// <param name="modal">If set to <c>true</c> only show the modal window.</param>
    private void SetModal(bool modal)
    {
        //Store bool value
        IsInModalMode = modal;

        //Block or unblock GUI comps from interaction.
        if (nguiParent.CameraGUI != null)
        {
            // The main GUI camera is disabled while modal, so only the modal panel receives input.
            // Vignetting and the overlay are turned on to dim the background.
            nguiParent.CameraGUI.enabled = !modal;

            //Run the post effects 
            Vignetting vignetting = nguiParent.CameraGUI.GetComponent<Vignetting>();
            if (vignetting != null)
            {
                vignetting.enabled = modal;
            }

            ScreenOverlay screenoverlay = nguiParent.CameraGUI.GetComponent<ScreenOverlay>();
            if (screenoverlay != null)
            {
                screenoverlay.enabled = modal;
            }
        }

        //Pausing/Unpausing the Camera Focus Effect when popping up modal windows.
        if (CellManager.Instance != null) CellManager.Instance.Focus = !modal;


        //Lastly, when refreshing state of buttons keys, blur the button associated with this container.
        UIButtonKeysContainer.LastUsedContainer = null;
        // Clear the key-navigation focus so it does not stay on a control that is now blocked or
        // gone. When leaving modal mode, the fallback container is restored.
        UICamera.selectedObject = null;

        if (!modal)
            UIButtonKeysContainer.SetFallBackContainerActive();
    }
}
