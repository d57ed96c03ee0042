/*
 * Ranking list that fills pre-placed PlayerRankingEntry slots from a MatchResult. Start collects
 * the slots sorted by RankSlot, and each slot shows the racer of the matching rank. Surplus slots
 * are hidden. The window is shown and hidden by scaling and moving it rather than by deactivating
 * it, and shown is only set once contents have been populated.
 */
using System.Collections.Generic;
using System.Linq;
using QRCModuleInterface;
using UnityEngine;


public class GUI_Ranking : AbstractGUIWindow
{
    public bool Populated
    {
        get
        {
            return populated;
        }
    }
    public bool Shown
    {
        get
        {
            return shown;
        }
    }

    protected MatchResult playerRankings;
    protected AGameModeMeta metaInf;

    private UIGrid entryGrid;
    private List<PlayerRankingEntry> entries;
    private bool populated = false;
    private bool shown = false;

    #region MonoBehaviour methods

    void Start()
    {
        entryGrid = GetComponent<UIGrid>();
        entryGrid.repositionNow = true;
        entries = new List<PlayerRankingEntry>();
        entries.AddRange( entryGrid.gameObject.GetComponentsInChildren<PlayerRankingEntry>( true ) );
        // Sorting makes list index i correspond to rank i+1.
        entries = entries.OrderBy( entry => entry.RankSlot ).ToList();
        gameObject.SetActiveRecursively( false );
        // initialised is set here once the slots are collected.
        initialised = true;
    }

    #endregion

    public void UpdateContents()
    {
        // Without data nothing changes and populated stays false, so SetWindowVisible(true) will
        // not mark it shown.
        if ( playerRankings == null ) return;

        gameObject.SetActiveRecursively( true );
        for ( int i=0; i<entries.Count; i++ )
        {
            if ( entries[i] != null )
            {
                // Slots beyond the racer count are hidden; e.g. 8 slots and 3 racers hide slots 3
                // to 7.
                if ( i >= playerRankings.Count )
                {
                    if ( entries[i].gameObject.active )
                    {
                        entries[i].gameObject.SetActiveRecursively( false );
                    }
                }
                else
                {
                    if ( !entries[i].gameObject.active )
                    {
                        entries[i].gameObject.SetActiveRecursively( true );
                    }
                    // The MatchResult is read from index 1, so slot 0 holds playerRankings[1].
                    entries[i].SetPlayerData( playerRankings[i+1], metaInf );
                }
            }
        }
        // Asks the grid to lay out again since the set of active entries may have changed.
        entryGrid.repositionNow = true;
        populated = true;
    }


    public override void SetWindowVisible(bool enable, bool fade, float fadeTime)
    {
        if ( gameObject == null ) return;

        foreach ( UIAnchor anchor in allAnchors )
        { 
            anchor.enabled = enable;
        }
        if ( enable )
        {
            UpdateContents();
            if ( populated )
            {
                shown = true;
                transform.localScale = Vector3.one;
                transform.localPosition = OriginalPosition;
            }
        }
        else
        {
            shown = false;
            // Hides by shrinking to 0.01 scale and moving to z -1000, which keeps the object
            // active; showing restores OriginalPosition and unit scale.
            transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
            transform.localPosition = new Vector3( 0f, 0f, -1000f );
        }
    }


    public void SetData(MatchResult result, AGameModeMeta metaInf)
    {
        playerRankings = result;
        this.metaInf = metaInf;
        UpdateContents();
    }


    protected override void ConnectEventHandlers() {}
    protected override void DisConnectEventHandlers() {}
}
