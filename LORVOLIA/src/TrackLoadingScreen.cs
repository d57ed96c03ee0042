/*
 * Runs the screen shown while a track loads. It builds the per-slot player buttons and the
 * selected-player panel, and it drives the spinner animation and the controls info screen from
 * loading-progress events. It also reacts to GUI events that change the displayed, ready or
 * removed player. Each frame it swaps visibility between its own children and the controls info
 * screen. Once SetWindowVisible passes its guard, the screen hides, unsubscribes and destroys the
 * info screen. One frame later it raises the overlay-hide and exit events and destroys itself and
 * the background.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;



/// <summary>
/// Handles all the track loading animation and track loading preview pages.
/// </summary>
public class TrackLoadingScreen : AbstractGUIWindow
{

    public GameObject mainLoadingAnimObject;
    public GameObject loadingBackground;
    public ControlsIntroductionScreen controlsInfoScreen;

    /// <summary>
    /// Default tint copied onto every player button before the button is initialised.
    /// </summary>
    public Color NPCColor = new Color(0.325f, 0.392f, 0.462f);

    private TrackLoadingPlayerDisplay selectedPlayerDisplay;
    private AnimationState mainLoadingAnimState;
    private List<Player> playerList;

    private List<TrackLoadingPlayerButton> playerButtonList;

    /// <summary>
    /// Set once teardown starts. calledInUpdate then stops toggling visibility, so the hidden
    /// screen stays hidden.
    /// </summary>
    private bool fadingOut = false;

    protected override void calledInInitialise()
    {
        playerButtonList = new List<TrackLoadingPlayerButton>();
        // The true argument includes inactive children, so buttons that are currently hidden are
        // still collected.
        playerButtonList.AddRange(gameObject.GetComponentsInChildren<TrackLoadingPlayerButton>(true));
        if (playerButtonList.Count == 0)
        {
            DebugLog.Warn("There are no player buttons to be found!");
        }
        foreach (var tlpb in playerButtonList)
        {
            tlpb.NPCColor = NPCColor;
            tlpb.Initialise();
        }

        // Sorting by SlotIndex makes list position match slot. The ready and removed handlers rely
        // on this when they index buttons by player position.
        playerButtonList.Sort((x, y) => x.SlotIndex.CompareTo(y.SlotIndex));

        playerList = new List<Player>();

        selectedPlayerDisplay = gameObject.GetComponentInChildren<TrackLoadingPlayerDisplay>();

        // The spinner may not be found yet; HandleLoadingGUIUpdate retries on every progress
        // event.
        HookupLoadingSpinner();

        PopulatePlayerGrids();

        if (playerList.Count > 0)
        {
            selectedPlayerDisplay.SetPlayerDisplayData(playerList[0]);
        }

        if (controlsInfoScreen != null)
        {
            controlsInfoScreen.Initialise();
        }

        // Handlers are connected before ENTERING_LOADING_SCREEN is raised, so events that follow
        // it are received.
        ConnectEventHandlers();
        Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.ENTERING_LOADING_SCREEN, new ActionEventArgs());

    }

    protected override void ConnectEventHandlers()
    {
        // Each subscription is preceded by its unsubscribe, so repeated calls keep a single
        // registration per handler.
        Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.UPDATE_LOADING_OVERLAY, HandleLoadingGUIUpdate);
        Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeEventHandler((int)GameEventDispatcher.EventType.UPDATE_LOADING_OVERLAY, HandleLoadingGUIUpdate);

        Game.Instance.CentralDispatcher.GuiEventDispatcher.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_DISPLAY, HandlePlayerChanged);
        Game.Instance.CentralDispatcher.GuiEventDispatcher.SubscribeEventHandler((int)GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_DISPLAY, HandlePlayerChanged);

        Game.Instance.CentralDispatcher.GuiEventDispatcher.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_READY, HandlePlayerReady);
        Game.Instance.CentralDispatcher.GuiEventDispatcher.SubscribeEventHandler((int)GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_READY, HandlePlayerReady);

        Game.Instance.CentralDispatcher.GuiEventDispatcher.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_REMOVED, HandlePlayerRemoved);
        Game.Instance.CentralDispatcher.GuiEventDispatcher.SubscribeEventHandler((int)GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_REMOVED, HandlePlayerRemoved);
    }

    protected override void DisConnectEventHandlers()
    {
        Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.UPDATE_LOADING_OVERLAY, HandleLoadingGUIUpdate);
        Game.Instance.CentralDispatcher.GuiEventDispatcher.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_DISPLAY, HandlePlayerChanged);
        Game.Instance.CentralDispatcher.GuiEventDispatcher.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_READY, HandlePlayerReady);
        Game.Instance.CentralDispatcher.GuiEventDispatcher.UnsubscribeEventHandler((int)GUIEventDispatcher.EventType.TRACK_LOADING_CHANGE_PLAYER_REMOVED, HandlePlayerRemoved);
    }

    private void PopulatePlayerGrids()
    {
        foreach (var button in playerButtonList)
        {
            // A button shows the player at its SlotIndex when that index lies in 0..Count-1 and is
            // hidden otherwise. With 2 players and slots 0 to 3, slots 0 and 1 are filled and
            // slots 2 and 3 are hidden.
            if (button.SlotIndex >= 0 && button.SlotIndex <= (playerList.Count - 1))
            {
                button.SetData(playerList[button.SlotIndex]);
            }
            else
            {
                button.SetVisibility(false);
            }
        }
    }

    #region Event Handlers

    private void HandlePlayerChanged(object sender, ActionEventArgs args)
    {
        if (args != null && args.Data.ContainsKey("PlayerID"))
        {
            // PlayerID is used directly as a position in playerList here, not matched against
            // player IDs.
            int selected = (int)args.Data["PlayerID"];
            if (selected != -1 && selected <= (playerList.Count - 1))
                selectedPlayerDisplay.SetPlayerDisplayData(playerList[selected]);
        }
    }

    private void HandlePlayerReady(object sender, ActionEventArgs args)
    {
        if (args != null)
        {
            if (args.Data != null && args.Data.ContainsKey("PlayerID"))
            {
                int player = (int)args.Data["PlayerID"];
    
                int selected = 0;
                // The loop leaves selected at the position of the player whose ID matches. For
                // example, IDs [5, 9] and PlayerID 9 give 1, which picks the second button in slot
                // order. With no match, the loop ends at playerList.Count.
                for (selected = 0; selected < playerList.Count; ++selected)
                {
                    if (player == playerList[selected].ID)
                        break;
                }
                if (selected != -1 && selected <= (playerButtonList.Count - 1))
                    playerButtonList[selected].SetReadyTexture();
            }
        }
    }

    private void HandlePlayerRemoved(object sender, ActionEventArgs args)
    {
        if (args != null)
        {
            if (args.Data != null && args.Data.ContainsKey("PlayerID"))
            {
                int player = (int)args.Data["PlayerID"];

                int selected = 0;
                // Same position lookup as HandlePlayerReady, but the matched button is shown as
                // removed.
                for (selected = 0; selected < playerList.Count; ++selected)
                {
                    if (player == playerList[selected].ID)
                        break;
                }
                if (selected != -1 && selected <= (playerButtonList.Count - 1))
                    playerButtonList[selected].SetRemovedTexture();
            }
        }
    }

    public void HandleLoadingGUIUpdate(object sender, ActionEventArgs args)
    {
        // LoadingProgress must be present and boxed as a float, or the cast throws.
        DebugLog.Verbose(((float)args.Data["LoadingProgress"]).ToString());

        float progress = (float)args.Data["LoadingProgress"];
        HookupLoadingSpinner();
        if (mainLoadingAnimObject != null && mainLoadingAnimState != null)
        {
            // Progress sets the clip position directly: 0.5 puts the spinner halfway through its
            // rotation clip.
            mainLoadingAnimState.normalizedTime = progress;
        }
        if(controlsInfoScreen != null)
        {
            controlsInfoScreen.UpdateWindow(progress);
        }
    }
    #endregion
    #region Public Methods

    protected override void calledInUpdate()
    {
        if(fadingOut)
        {
            return;
        }

        base.calledInUpdate();
        if(controlsInfoScreen != null && controlsInfoScreen.ShouldBeShown)
        {
            // The first child's active state stands for the whole group, so each group is toggled
            // only when it is out of step.
            if(transform.GetChild(0).gameObject.active == true)
            {
                MakeVisible(transform, false);
            }
            if(controlsInfoScreen.transform.GetChild(0).gameObject.active == false)
            {
                MakeVisible(controlsInfoScreen.transform, true);
            }
        }
        else
        {
            if(controlsInfoScreen != null && controlsInfoScreen.transform.GetChild(0).gameObject.active == true)
            {
                MakeVisible(controlsInfoScreen.transform, false);
            }

            if(transform.GetChild(0).gameObject.active == false)
            {
                MakeVisible(transform, true);
                // Reactivating all children recursively also shows buttons that
                // PopulatePlayerGrids had hidden, so the grids are rebuilt right after.
                PopulatePlayerGrids();
            }
        }
    }

    private void MakeVisible(Transform t, bool vis)
    {
        // Only the children are toggled; the GameObject of t itself stays active.
        for (int i = 0; i < t.childCount; ++i)
        {
            t.GetChild(i).gameObject.SetActiveRecursively(vis);
        }
    }

    #endregion

    #region Private Methods

    private void HookupLoadingSpinner()
    {
        if (mainLoadingAnimObject != null && mainLoadingAnimState == null)
        {
            mainLoadingAnimState = mainLoadingAnimObject.animation["Loading_Spinner_Rotation"];
            if (mainLoadingAnimState == null)
            {
                DebugLog.Warn("Unable to hook up animation object.");
            }
        }
    }

    #endregion

    public override void SetWindowVisible(bool enable, bool fade, float fadeTime)
    {
        // Returns without effect when the window is not initialised or is already in the requested
        // state. Past this point the screen is torn down whatever value enable has.
        if (!initialised || gameObject == null || gameObject.active == enable)
            return;

        foreach (UIAnchor anchor in allAnchors)
            anchor.enabled = enable;

        // fadingOut is set before hiding so that calledInUpdate does not show the children again.
        fadingOut = true;
        MakeVisible(transform, false);
        DisConnectEventHandlers();

        if (controlsInfoScreen != null)
        {
            Destroy(controlsInfoScreen.gameObject);
        }

        DebugLog.Debug("Starting Fade Out!");
        Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.LOAD_FADEOUT_START, new ActionEventArgs());
        // The object is destroyed at the end of the coroutine, after this method has returned.
        StartCoroutine(FadeOut(1.0f));
    }

    IEnumerator FadeOut(float fadeTime)
    {
        // Yields one frame before the hide and exit events are raised and the objects are
        // destroyed.
        yield return 0;
        float alphaValue = 1.0f;
        double startTime = Time.time;
        if (loadingBackground != null)
        {
            Shader bgShader = loadingBackground.renderer.material.shader;
            if (bgShader != null)
            {
            }
        }
        // The hide and exit events are raised before this object and the background are destroyed.
        Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.HIDE_LOADING_OVERLAY, new ActionEventArgs());
        Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.EXITING_LOADING_SCREEN, new ActionEventArgs());
        Destroy(loadingBackground);
        Destroy(gameObject);
    }

}
