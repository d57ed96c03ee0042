/*
 * Lists parts of one kind that fit the current ship body in a selection grid: free parts first,
 * then locked parts that survive a profile unlock filter. PopulateGridCells filters the data maps
 * into partsGridDataMaps, asks subclasses which index to highlight, and builds the grid.
 * HandleCellMenuCreated applies that stored highlight later, once the cell menu exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using UnityEngine;

public class GUIPartCustomizationState<T> : GUIBaseCustomisationState where T : IParts_DataMap
{
	#region [internal data members]

    /// <summary>
    /// Set by PopulateGridCells and read by HandleCellMenuCreated, so it is only meaningful once
    /// the grid has been populated.
    /// </summary>
    private int highlightIndex;

    protected int previewId;
    protected List<T> partsGridDataMaps; // so children don't have to define further filtering logic

    public GUIPartCustomizationState(RacerHolder userRacer, string stateId, int previewObjectId) : base(userRacer, stateId)
    {
        previewId = previewObjectId;
    }

	protected override void PopulateGridCells( Hashtable Details )
    {
        if (racerHolder == null || racerHolder.CurrentConfig == null)
        {
            Debug.LogError("No ship config! nothing to customise!");
            return;
        }

        IShipConfigInfo config = racerHolder.CurrentConfig;

        int bodyID = config.BodyID;
		// Only parts whose body filter equals the current BodyID are offered.
		IEnumerable<T> partDataMaps = DataMapping.Instance.GetAllDataMapsForType<T>().Where(t => t.GetBodyFilter() == bodyID).Cast<T>();
		partsGridDataMaps = FilterPartList(partDataMaps.ToList());

        // Must run after partsGridDataMaps is assigned, because subclass overrides scan that list.
        highlightIndex = GetHighlightedIndex();

        BuildGrid(1002006, 1000000, partsGridDataMaps, highlightIndex);
	}

    protected virtual int GetHighlightedIndex()
    {
        return 0;
    }

    protected List<T> FilterPartList(List<T> parts)
    {
        List<T> retValue = parts.Where(t => t.GetCPPUnlock() <= 0).ToList();

        List<int> partIds = new List<int>();
        foreach (T part in parts)
        {
            partIds.Add(part.GetTemplateID());
        }
        Hashtable h = new Hashtable();
        h["ids"] = partIds;

        // The ID list travels by reference inside the Hashtable, so the IDs a handler leaves in it
        // decide which locked parts remain. For example, free A and locked B and C, with the list
        // left as [A, C], gives [A, C].
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST, new ActionEventArgs(h));

        retValue.AddRange(parts.Where(t => t.GetCPPUnlock() > 0 && partIds.Contains(t.GetTemplateID())).ToList());
        return retValue;
    }

    protected override void HandleCellMenuCreated( object sender, ActionEventArgs args )
    {
		CellManager cm = sender as CellManager;
        if (cm != null)
        {
            cm.SetHighlightedCell(highlightIndex);
        }

        base.HandleCellMenuCreated(sender, args);
    }

    protected override void OnCustomItemHover( object item )
    {
		if( GridGUI != null )
		{
            IParts_DataMap partdata = item as IParts_DataMap;
            if( partdata != null )
            {
                GridGUI.PartsInfo.SetPart( partdata );
            }
        }
    }

    protected override int GetItemImage( object item )
    {
        IParts_DataMap part = item as IParts_DataMap;
        if( part != null )
        {
            return part.GetGuiImageID();
        }

        // Returns -1 for items that are not part data maps.
        return -1;
    }

    #endregion
}
