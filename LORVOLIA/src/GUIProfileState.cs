/*
 * Profile tab state that runs a nested state machine holding the statistics state. The grid and
 * list windows are passed straight down to that state. The breadcrumb points at the nested machine
 * only while this state is active, and the child's leave requests are routed through
 * OnStateRequestedLeave.
 */
using System.Collections;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.StateMachine;

public class GUIProfileState : AbstractFiniteStateMachineState, IStateMachineEventHandler
{
	private FiniteStateMachineSystem internalStateMachine;

	private GUIStatisticsState statisticsState;

	public GUIProfileState ()
		: base("GUIProfileState")
	{
		// Create a new state machine
		internalStateMachine = new FiniteStateMachineSystem(this, true);

		// Statistics States
		statisticsState = new GUIStatisticsState();

        internalStateMachine.AddState(statisticsState);
		
	}

    public GUIBreadCrumb BreadCrumbGUI
    {
        get;
        set;
    }

	#region Implement AbstractFiniteStateMachineState Functions
	protected override void OnActivate ()
	{
		// Base activation runs first. The breadcrumb is linked before the nested machine is
		// switched on, and OnDeactivate undoes both in reverse order.
		base.OnActivate ();

        if (BreadCrumbGUI != null)
        {
            BreadCrumbGUI.SetStateMachine(internalStateMachine);
        }
		internalStateMachine.IsActive = true;
	}

	protected override void OnDeactivate ()
	{
		internalStateMachine.IsActive = false;
        if (BreadCrumbGUI != null)
        {
            BreadCrumbGUI.SetStateMachine(null);
        }
	}
	#endregion

	public void SetGridMenu(GUICellMenu guiObject)
	{
		statisticsState.GridGUI = guiObject;
	}

	public void SetListWindows(GUI_Statistics statsGui, GUI_Achievements achievementsGui)
	{
		statisticsState.SetStatsGui(statsGui);
		statisticsState.SetAchievementsGui(achievementsGui);
	}

	#region IStateMachineEventHandler Functions
	/// <summary>
	/// An empty reason is only logged. A reason the child has a transition for stays inside the
	/// nested machine; any other is forwarded with its details to this state's owner.
	/// </summary>
	public void OnStateRequestedLeave (AbstractFiniteStateMachineState state, string transitionReason, Hashtable details)
	{
		if (string.IsNullOrEmpty(transitionReason))
		{
			Debug.LogError("Error in ArcadeState: Child state requested leave with empty transition reason! Don't know what to do. Back to main menu?");
		}
		else
		{
			if (state.HasTransition(transitionReason))
			{
				internalStateMachine.PerformTransition(transitionReason, details);
			}
			else
			{
				base.RequestLeave(transitionReason, details);
			}
		}
	}
	#endregion
}
