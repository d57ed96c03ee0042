/*
 * Shows the tail of a state machine's crumb trail as a row of buttons; clicking an earlier crumb
 * transitions the machine back to that crumb's state. SetStateMachine swaps the Changed
 * subscription and redraws at once. OnStateChanged fills the buttons, labels and the states array
 * side by side by index, and sizes each button's background and collider to its label. Buttons are
 * disabled on every redraw and on a click. They are enabled again only when the
 * CELLGUI_SKELETON_CREATED broadcast arrives. A null machine hides the window.
 */
using System;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;
using System.Collections.Generic;
using UnityEngine;

public class GUIBreadCrumb : AbstractGUIWindow
{
	public UIButton[] Buttons;
	public UILabel[] Labels;
	
	private FiniteStateMachineSystem fsm;
	/// <summary>
	/// State behind each button, at the same index; null where the button is unused.
	/// </summary>
	private AbstractFiniteStateMachineState[] states;
	
	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();

		initialised = true;
		initialised &= (Buttons != null);
		initialised &= (Labels != null);
		// Buttons and Labels are paired by index, so their lengths must match.
		initialised &= (Buttons.Length == Labels.Length);

		if (initialised)
		{
			states = new AbstractFiniteStateMachineState[Buttons.Length];
		}
	}
	
	protected override void DisConnectEventHandlers ()
	{
        EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_SKELETON_CREATED, HandleCellSkeletonCreated);

		if (fsm != null)
		{
			fsm.Changed -= OnStateChanged;
		}
		
		for (int i = 0; i < Buttons.Length; ++i)
		{
			UIEventListener.Get(Buttons[i].gameObject).onClick -= HandleButtonClick;
		}
	}
	
	protected override void ConnectEventHandlers ()
	{
		DisConnectEventHandlers();
		
		if (fsm != null)
		{
			fsm.Changed += OnStateChanged;
		}
		
		for (int i = 0; i < Buttons.Length; ++i)
		{
			UIEventListener.Get(Buttons[i].gameObject).onClick += HandleButtonClick;
		}

        EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_SKELETON_CREATED, HandleCellSkeletonCreated);
	}
	
	public void SetStateMachine(FiniteStateMachineSystem fsm)
	{
		// The old machine is unsubscribed first so it can no longer redraw this trail.
		if (this.fsm != null)
		{
			this.fsm.Changed -= OnStateChanged;
		}
		
		this.fsm = fsm;
	
		if (this.fsm != null)
		{
			this.fsm.Changed += OnStateChanged;
		}
		
		// Redraws right away so the buttons match the new machine, or hides the window when it is
		// null.
		OnStateChanged(this.fsm);
	}
	
	private void OnStateChanged(FiniteStateMachineSystem fsm)
	{
		if (fsm == null)
		{
			SetWindowVisible(false);
			return;
		}
		
		SetWindowVisible(true);
		List<FiniteStateMachineSystem.Crumb> crumbs = fsm.CrumbTrail;
		
		// Keeps only the last Buttons.Length crumbs: with 7 crumbs and 5 buttons, startIndex is 2
		// and the buttons show crumbs 2 to 6; with 3 crumbs, startIndex is clamped to 0 and
		// buttons 3 and 4 are hidden.
		int startIndex = crumbs.Count - Buttons.Length;
		startIndex = startIndex < 0 ? 0 : startIndex;
		
		for (int i = 0; i < Buttons.Length; ++i)
		{
			// Every button starts disabled here; HandleCellSkeletonCreated enables the active ones
			// again.
			Buttons[i].isEnabled = false;
			
			int index = startIndex + i;
			
			if (index >= crumbs.Count)
			{
				Buttons[i].gameObject.SetActiveRecursively(false);	
				states[i] = null;
				SetEndDecoActive(i, false);
				continue;
			}
			
			Buttons[i].gameObject.SetActiveRecursively(true);	
			states[i] = crumbs[index].State;
			Labels[i].text = Lv.Get(crumbs[index].State.BreadCrumbLV).ToString();
			AdjustBackgroundAndColliderSize(i);
			SetEndDecoActive(i, true);
		}
	}

	private void SetEndDecoActive(int i, bool active)
	{	
		// The optional decoration child is found by name with the index appended, e.g. End_Deco_2;
		// a missing child is skipped.
		Transform t = transform.FindChild("End_Deco_" + i);
		if (t != null)
		{
			t.gameObject.active = active;
		}
	}

	private void AdjustBackgroundAndColliderSize(int i)
	{
		Transform t = Labels[i].transform.parent;
		Transform transBg = t.FindChild("Btn_Background");
		BoxCollider collider = (BoxCollider)t.collider;
		
		UISprite bg = transBg.GetComponent<UISprite>();
		UnityEngine.Vector3 labelScale = Labels[i].transform.localScale;
		UnityEngine.Vector3 labelPos = Labels[i].transform.localPosition;
		UnityEngine.Vector3 newSize =  (UnityEngine.Vector3) Labels[i].relativeSize;
		
		// Width starts at the label's rendered width. Both border widths are then added, plus
		// twice the label's x offset past the left border, e.g. text width 100, borders 10 and 10,
		// label at x 15: 100 + 20 + 10 = 130.
		newSize.x *= labelScale.x;
		newSize.y *= (transBg.localScale.y * 1);
		
		newSize.x += bg.border.x + bg.border.z + (labelPos.x - bg.border.x) * 2;
		newSize.z = 1f;
		transBg.localScale = newSize;
		collider.size = newSize;
		// Centring at half the width puts the collider over 0..width along x, the same span as the
		// new background size.
		collider.center = new UnityEngine.Vector3(newSize.x/2, collider.center.y, collider.center.z);
	}
	
	private void HandleButtonClick(UnityEngine.GameObject go)
	{
		if (fsm == null)
		{
			return;
		}
		
		AbstractFiniteStateMachineState target = null;

		// A click on the last visible button, which is the current crumb, returns without a
		// transition. For any other button, its state becomes the target and every button is
		// disabled.
		for (int i= Buttons.Length - 1; i >= 0; --i)
		{
			if (Buttons[i].gameObject == go && (i + 1 >= Buttons.Length || !Buttons[i+1].gameObject.active))
			{
				// don't e.g. level_leave if on level_nav this happened without this check
				return; 
			}
			
			if (Buttons[i].gameObject == go)
			{
				target = states[i];
			}

			// stops multiple clicks on one button
			Buttons[i].isEnabled = false;
		}
		if (target != null)
		{
			fsm.PerformTransition(target);
		}
	}

	private void HandleCellSkeletonCreated(object sender, ActionEventArgs args)
    {
        // Enables only the buttons currently shown; without a machine the window is hidden
        // instead.
        if (this.fsm != null) 
        {
            for (int i= 0; i < Buttons.Length; ++i)
			{
				if (Buttons[i].gameObject.active)
				{
	            	Buttons[i].isEnabled = true;
				}
			}
        }
        else
        {
            SetWindowVisible(false);
        }
    }
}
