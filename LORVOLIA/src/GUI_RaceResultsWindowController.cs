/*
 * Post-race results window: SetData forwards the result and its analysis to the ranking and
 * ranking-analysis views. The restart and leave buttons call back into the owning GameRaceState
 * and then hide this window. Button handlers are attached in ConnectEventHandlers and removed in
 * DisConnectEventHandlers.
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;
using QRCModuleInterface;

/// <summary>
/// Displays race statistics after a race is over
/// </summary>
public class GUI_RaceResultsWindowController : AbstractGUIWindow
{
    public GUI_Ranking Ranking;
    public GUI_RankingAnalysis RankingAnalysis;

    public GameObject restartButton;
    public GameObject leaveButton;

    /// <summary>
    /// Must be assigned before either button is clicked; GameRaceGuiSystem.HandleWindow sets it.
    /// </summary>
    public GameRaceState owner;


    public void SetData(AGameMode match, MatchResult matchResult, MatchResultAnalysis resultAnalysis, AGameModeMeta metaInf)
    {
        Ranking.SetData(matchResult, metaInf);
        RankingAnalysis.SetData(match, resultAnalysis, metaInf);
    }
    

    protected override void ConnectEventHandlers()
    {
        if ( restartButton != null )
        {
            UIEventListener.Get(restartButton).onClick += OnRestartButtonClick;
        }

        if ( leaveButton != null )
        {
            UIEventListener.Get( leaveButton ).onClick += OnLeaveButtonClick;
        }
    }


    protected override void DisConnectEventHandlers()
    {
        if ( restartButton != null )
        {
            UIEventListener.Get(restartButton).onClick -= OnRestartButtonClick;
        }

        if ( leaveButton != null )
        {
            UIEventListener.Get( leaveButton ).onClick -= OnLeaveButtonClick;
        }
    }


    private void OnRestartButtonClick(GameObject go)
    {
        if ( go != null )
        {
            // A button with no collider counts as clickable; one whose collider is disabled
            // ignores the click.
            if ( go.collider == null || go.collider.enabled )
            {
                owner.RestartMatch();
                // The owner is told first, and only then is the window hidden.
                SetWindowVisible( false );
            }
        }
    }


    private void OnLeaveButtonClick( GameObject go )
    {
        if ( go != null )
        {
            if ( go.collider == null || go.collider.enabled )
            {
                owner.LeaveGameMode();
                SetWindowVisible( false );
            }
        }
    }
}
