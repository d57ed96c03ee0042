using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.StateMachine;

/// <summary>
/// Owns the popup dispatcher (EventSystem.Popups) and a state machine of popups: idle, the options
/// popup and the confirm popup. A popup that leaves returns the machine to idle and POPUP_CLOSED
/// is broadcast with its data.
/// </summary>
public class GUIPopupManager : IStateMachineEventHandler
{
	private GUIPopupEventDispatcher eventDispatcher = new GUIPopupEventDispatcher();
	private FiniteStateMachineSystem popupStateMachine;
	private GUIInactiveState inactiveState;
	private GUIOptionsState optionsState;
	private GUIConfirmPopupState confirmState;

	public GUIPopupManager()
	{
		EventSystem.Popups = this.eventDispatcher;

		popupStateMachine = new FiniteStateMachineSystem(this, false);
		inactiveState = new GUIInactiveState();
		optionsState = new GUIOptionsState();
		confirmState = new GUIConfirmPopupState();

		// The idle state is added first, so it is the current one.
		popupStateMachine.AddState(inactiveState);
		popupStateMachine.AddState(optionsState);
		popupStateMachine.AddState(confirmState);
		inactiveState.AddTransition("showOptions", optionsState);
		inactiveState.AddTransition("showConfirm", confirmState);
		optionsState.AddTransition("backClicked", inactiveState);
		confirmState.AddTransition("yesClicked", inactiveState);
		confirmState.AddTransition("noClicked", inactiveState);

		eventDispatcher.SubscribeBroadcast(GUIPopupEventDispatcher.EventType.SETUP_OPTIONS_POPUP, HandleSetupOptions);
		eventDispatcher.SubscribeBroadcast(GUIPopupEventDispatcher.EventType.SHOW_OPTIONS_POPUP, HandleShowOptions);
		eventDispatcher.SubscribeBroadcast(GUIPopupEventDispatcher.EventType.SHOW_CONFIRM_POPUP, HandleShowConfirm);

		popupStateMachine.IsActive = true;
	}

	public void Update()
	{
		popupStateMachine.Update();
	}

	private void HandleSetupOptions(object sender, ActionEventArgs args)
	{
		optionsState.SetupWith((List<AbstractWindowLoadingGUIState>)args.Data["States"]);
	}

	private void HandleShowOptions(object sender, ActionEventArgs args)
	{
		Show(optionsState, "showOptions", new Hashtable());
	}

	private void HandleShowConfirm(object sender, ActionEventArgs args)
	{
		Show(confirmState, "showConfirm", args.Data);
	}

	/// <summary>
	/// A popup opens only while no other popup is shown.
	/// </summary>
	private void Show(AbstractGUIPopupState popup, string reason, Hashtable data)
	{
		if (popupStateMachine.CurrentState != inactiveState)
		{
			return;
		}
		popup.PreviousState = inactiveState;
		popup.Data = data;
		popupStateMachine.PerformTransition(reason, data);
	}

	public void OnStateRequestedLeave(AbstractFiniteStateMachineState State, string transitionReason, Hashtable Details)
	{
		popupStateMachine.PerformTransition(transitionReason, Details);

		AbstractGUIPopupState popup = State as AbstractGUIPopupState;
		Hashtable data = (popup != null && popup.Data != null) ? popup.Data : new Hashtable();
		eventDispatcher.TriggerEvent(this, GUIPopupEventDispatcher.EventType.POPUP_CLOSED, new ActionEventArgs(data));
	}
}
