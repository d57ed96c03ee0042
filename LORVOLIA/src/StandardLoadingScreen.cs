/*
 * Loading overlay that shows a hint and advances a spinner animation to match loading progress. On
 * initialise it picks the level loader's message, or a random hint if there is none. While
 * connected, it listens for UPDATE_LOADING_OVERLAY and sets the spinner's normalized time from the
 * event's LoadingProgress. Showing the window wires label clicks and announces entry. Hiding it
 * unwires them, deactivates the spinner's parent, and raises the exit and HIDE_LOADING_OVERLAY
 * events. Disabling the window then destroys its GameObject.
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Lang;
using UnityEngine;


public class StandardLoadingScreen : AbstractGUIWindow
{
	public GameObject hintDisplayObject;
	public GameObject loadingAnimObject;
	public GameObject loadingBackground;
	public UILabel loadingHintDisplay;
	
	private AnimationState animState;

	protected override void calledInInitialise ()
	{
		if(loadingAnimObject != null)
		{
			// grab animation state
			animState = loadingAnimObject.animation["Loading_Spinner_Rotation"]; 
			
			if(animState == null)
			{
				DebugLog.Warn("Unable to hook up animation object.");
			}
		}
		
		if(loadingHintDisplay != null)
		{
			Lv hint = Game.Instance.Levelloader.LoadingScreenMessage;
			if(hint == null)
			{
				// Falls back to a random entry from the "load_hint" set when the loader supplies
				// no message.
				hint = Lv.GetRandom("load_hint");
			}
			loadingHintDisplay.text = hint.ToString();
		}
	}

	public override void CalledAfterEnabledChanged (bool active)
	{
		base.CalledAfterEnabledChanged (active);
		if(!active)
		{
			// The screen is single-use: once disabled, it is destroyed rather than kept for later.
			GameObject.Destroy(gameObject);
		}
	}
	
	protected override void ConnectEventHandlers ()
	{
		// Unsubscribing first ensures the handler is registered only once, however often this
		// runs.
		Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler
			((int)GameEventDispatcher.EventType.UPDATE_LOADING_OVERLAY, HandleLoadingGUIUpdate);
		Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeEventHandler
			((int)GameEventDispatcher.EventType.UPDATE_LOADING_OVERLAY, HandleLoadingGUIUpdate);
	}

	protected override void DisConnectEventHandlers ()
	{
		Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler
			((int)GameEventDispatcher.EventType.UPDATE_LOADING_OVERLAY, HandleLoadingGUIUpdate);
	}

	public void HandleLoadingGUIUpdate(object sender, ActionEventArgs args)
	{
		// args.Data must hold "LoadingProgress" as a boxed float, otherwise the cast throws.
		DebugLog.Verbose(((float)args.Data["LoadingProgress"]).ToString());
        
		
        if(loadingAnimObject != null) {
            animState = loadingAnimObject.animation["Loading_Spinner_Rotation"];
            if(animState == null) {
                DebugLog.Warn("Unable to hook up animation object.");
            }
        }

        if (loadingAnimObject != null && animState != null) {
            // For example, a progress of 0.25 puts the spinner a quarter of the way through its
            // clip.
            animState.normalizedTime = (float)args.Data["LoadingProgress"];
        }
	}
	
	public override void SetWindowVisible (bool enable, bool fade, float fadeTime)
	{
		// Returns early when the window is not initialised or is already in the requested state,
		// so the enter and exit events fire once per change.
		if (!initialised || gameObject == null || enable == gameObject.active) {
			return;
		}
		base.SetWindowVisible (enable, fade, fadeTime);

		if (enable) {
			foreach (UILabel label in InteractiveLabelList) {
				// Removing before adding keeps each label to a single click handler.
				UIEventListener.Get (label.gameObject).onClick -= OnLabelClick;
				UIEventListener.Get (label.gameObject).onClick += OnLabelClick;
			}
			Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, GUIEventDispatcher.EventType.ENTERING_LOADING_SCREEN);
		} else {
			foreach (UILabel label in InteractiveLabelList) {
				UIEventListener.Get (label.gameObject).onClick -= OnLabelClick;
			}
			if(loadingAnimObject != null && loadingAnimObject.transform.parent != null)
			{
				loadingAnimObject.transform.parent.gameObject.SetActiveRecursively(false);
			}
			Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, GUIEventDispatcher.EventType.EXITING_LOADING_SCREEN);
			Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.HIDE_LOADING_OVERLAY);
		}
	}

}
