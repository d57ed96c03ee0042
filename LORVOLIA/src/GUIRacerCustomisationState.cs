/*
 * Groups the customisation menus into a nested state machine. A category state leads to one
 * sub-state per part or optic kind, and each of those returns to the category state on "back". The
 * outer state caches the details it receives on entry, or with each child's leave request, and
 * hands them to the current sub-state when activated. OnStateRequestedLeave either moves the inner
 * machine along a registered transition or, for "back" from the category state, leaves this state
 * altogether. GridGUI hands one cell menu to every sub-state.
 */
using System;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using UnityEngine;

/// <summary>
/// Contains sub-states to handle the navigation of parts, weapons and optics.
/// </summary>
public class GUIRacerCustomisationState : AbstractFiniteStateMachineState, IStateMachineEventHandler
{
    #region [internal data members]

    /// <summary>
    /// Holds the ten sub-states added in InitialiseStateMachine.
    /// </summary>
    private FiniteStateMachineSystem internalStatemachine;
    private GUIRacerCustomisationCategoryState selectCustomiseState;
    private GUIRacerArmorCustomisationState    armorCustomiseState;
    private GUIRacerBoosterCustomisationState    boosterCustomiseState;
    private GUIRacerCoolerCustomisationState    coolerCustomiseState;
    private GUIRacerEngineCustomisationState   engineCustomiseState;
    private GUIRacerShieldCustomisationState   shieldCustomiseState;
    private GUIRacerMainWeaponCustomisationState      weaponCustomiseState;
    private GUIRacerColourCustomisationState   colourCustomiseState;
    private GUIRacerSkinsCustomisationState    skinsCustomiseState;
    private GUIRacerUnderLightCustomisationState underLightCustomiseState;

    /// <summary>
    /// All sub-states are built in the constructor, so GridGUI and the transitions are ready before
    /// the state is entered.
    /// </summary>
    public GUIRacerCustomisationState(RacerHolder racerHolder) : base("GUIRacerCustomisationState")
    {
        InitialiseStateMachine(racerHolder);
    }

    /// <summary>
    /// Write-only setter; it relies on every sub-state already existing, which the constructor
    /// ensures.
    /// </summary>
    public GUICellMenu GridGUI
    {
        set
        {
            selectCustomiseState.GridGUI = value;
            armorCustomiseState.GridGUI = value;
            boosterCustomiseState.GridGUI = value;
            coolerCustomiseState.GridGUI = value;
            engineCustomiseState.GridGUI = value;
            shieldCustomiseState.GridGUI = value;
            weaponCustomiseState.GridGUI = value;
            colourCustomiseState.GridGUI = value;
            underLightCustomiseState.GridGUI = value;
            skinsCustomiseState.GridGUI = value;
        }
    }

    /// <summary>
    /// Transitions are keyed by reason string. The category state knows nine named targets, and
    /// every other sub-state knows only "back", which leads to the category state.
    /// </summary>
    private void InitialiseStateMachine(RacerHolder racerHolder)
    {
        internalStatemachine = new FiniteStateMachineSystem(this, false);
        selectCustomiseState = new GUIRacerCustomisationCategoryState(racerHolder);
        armorCustomiseState = new GUIRacerArmorCustomisationState(racerHolder);
        boosterCustomiseState = new GUIRacerBoosterCustomisationState(racerHolder);
        coolerCustomiseState = new GUIRacerCoolerCustomisationState(racerHolder);
        engineCustomiseState = new GUIRacerEngineCustomisationState(racerHolder);
        shieldCustomiseState = new GUIRacerShieldCustomisationState(racerHolder);
        weaponCustomiseState = new GUIRacerMainWeaponCustomisationState(racerHolder);
        colourCustomiseState = new GUIRacerColourCustomisationState(racerHolder);
        skinsCustomiseState = new GUIRacerSkinsCustomisationState(racerHolder);
        underLightCustomiseState = new GUIRacerUnderLightCustomisationState(racerHolder);

        //add possible state transitions to call when UI requests something
        selectCustomiseState.AddTransition("armor", armorCustomiseState);
        selectCustomiseState.AddTransition("booster", boosterCustomiseState);
        selectCustomiseState.AddTransition("cooler", coolerCustomiseState);
        selectCustomiseState.AddTransition("engine", engineCustomiseState);
        selectCustomiseState.AddTransition("shield", shieldCustomiseState);
        selectCustomiseState.AddTransition("primaryweapons", weaponCustomiseState);
        selectCustomiseState.AddTransition("skins", skinsCustomiseState);
        selectCustomiseState.AddTransition("colors", colourCustomiseState);
        selectCustomiseState.AddTransition("underbodylights", underLightCustomiseState);
        armorCustomiseState.AddTransition("back", selectCustomiseState);
        boosterCustomiseState.AddTransition("back", selectCustomiseState);
        coolerCustomiseState.AddTransition("back", selectCustomiseState);
        engineCustomiseState.AddTransition("back", selectCustomiseState);
        shieldCustomiseState.AddTransition("back", selectCustomiseState);
        weaponCustomiseState.AddTransition("back", selectCustomiseState);
        skinsCustomiseState.AddTransition("back", selectCustomiseState);
        colourCustomiseState.AddTransition("back", selectCustomiseState);
        underLightCustomiseState.AddTransition("back", selectCustomiseState);

        //add states to state machine (to retrieve state associated with state id)
        internalStatemachine.AddState(selectCustomiseState);
        internalStatemachine.AddState(armorCustomiseState);
        internalStatemachine.AddState(boosterCustomiseState);
        internalStatemachine.AddState(coolerCustomiseState);
        internalStatemachine.AddState(engineCustomiseState);
        internalStatemachine.AddState(shieldCustomiseState);
        internalStatemachine.AddState(weaponCustomiseState);
        internalStatemachine.AddState(colourCustomiseState);
        internalStatemachine.AddState(underLightCustomiseState);
        internalStatemachine.AddState(skinsCustomiseState);
    }

    #endregion

    /// <summary>
    /// Details from the last OnEnter or accepted child leave request; the current sub-state
    /// receives them in OnActivate.
    /// </summary>
    private Hashtable currentGameData;

    #region [real-time state functions]

    protected override void OnEnter( Hashtable details )
    {
        base.OnEnter(details);

        //store game data to prepare for when we switch to our first sub-state
        currentGameData = details;
    }

    protected override void OnActivate()
    {
        // Clears the shared static summary flag on GUIBaseCustomisationState before the sub-state
        // reacts.
        GUIBaseCustomisationState.showSummary = false;
        internalStatemachine.IsActive = true;
        // If no details have been stored yet, the sub-state receives null.
        internalStatemachine.CurrentState.React(currentGameData);
    }

    protected override void OnDeactivate()
    {
        internalStatemachine.IsActive = false;
    }

    public Hashtable GetCachedDetails()
    {
        // The cast throws InvalidCastException if the current sub-state is not a GUIGridState.
        return ((GUIGridState)internalStatemachine.CurrentState).GetCachedDetails();
    }

    public void OnStateRequestedLeave( AbstractFiniteStateMachineState state, string transitionReason, Hashtable details )
    {
        // A null or empty reason is logged and ignored, and the cached details stay as they were.
        if (String.IsNullOrEmpty(transitionReason))
        {
            Debug.LogError("Error in GUIRacerCustomisationState: Child state requested leave with empty transition reason! Don't know what to do. Back to main menu?");
            return;
        }
        //otherwise we have something to process and we should cache the details
        currentGameData = details;
        //back is handled here, all other transitions are handled by FSMs
        if( transitionReason == "back" && state == selectCustomiseState )
        {
            string backReason = "back";
            // A "BackReason" entry replaces the reason passed outward; if its value is not a
            // string, the as-cast yields null.
            if (currentGameData.ContainsKey("BackReason"))
            {
                backReason = currentGameData["BackReason"] as string;
            }
            // Leaves the whole customisation state, handing the child's details outward.
            RequestLeave(backReason, details);
        }
        else if (state.HasTransition(transitionReason))
        {
            // Covers "back" from a part or optic sub-state, which returns to the category state,
            // and category choices such as "armor". A reason the requesting state does not know is
            // dropped without a log.
            internalStatemachine.PerformTransition(transitionReason, details);
        }
    }


    #endregion
}
