/*
 * Lets the player pick an optics item of type T for their ship and reverts the choice when they
 * back out. Setup stores a snapshot of the racer's current config. The grid is filled from every
 * data map of type T, filtered by unlock state. Back restores the snapshot; selecting an item
 * leaves without restoring it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ActionEventArgs = LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs;

public class GUIOpticsCustomisationState<T> : GUIBaseCustomisationState where T : IOpt_Customization_DataMap
{
    //Old config
    protected ShipConfigInfo oldConfig;

    protected List<T> opticsGridDataMaps;

    public GUIOpticsCustomisationState(RacerHolder userRacer, string stateId) : base (userRacer, stateId)
    {

    }

    protected override void Setup(Hashtable Details)
    {
        base.Setup(Details);
        //Save current config
        oldConfig = new ShipConfigInfo(racerHolder.CurrentConfig.Name, racerHolder.CurrentConfig.BodyID,
            racerHolder.CurrentConfig.EngineID, racerHolder.CurrentConfig.ShieldID, racerHolder.CurrentConfig.BoosterID,
            racerHolder.CurrentConfig.CoolerID, racerHolder.CurrentConfig.ArmorID,
            racerHolder.CurrentConfig.MainWeaponID, racerHolder.CurrentConfig.ModID, racerHolder.CurrentConfig.SkinID,
            racerHolder.CurrentConfig.ThemeID, racerHolder.CurrentConfig.ULightID,
            racerHolder.CurrentConfig.PlayerColor1ID, racerHolder.CurrentConfig.PlayerColor2ID);
    }

    protected override void PopulateGridCells(Hashtable Details)
    {
        IEnumerable<T> dataMaps = LORVOLIA.GameIndependent.Shared.DataMapping.DataMapping.Instance.GetAllDataMapsForType<T>();
        opticsGridDataMaps = FilterOpticsList(dataMaps.Cast<T>().ToList());

        BuildGrid<T>(1002006, 1000000, opticsGridDataMaps, 0);
    }

    protected List<T> FilterOpticsList(List<T> optics)
    {
        // Entries with a CPP unlock of zero or less are always kept and come first.
        List<T> filteredOptics = optics.Where(t => t.GetCPPUnlock() <= 0).ToList();
        List<int> opticIds = new List<int>();
        foreach (T toolTipItem in optics)
        {
            opticIds.Add(toolTipItem.GetTemplateID());
        }

        Hashtable filter = new Hashtable();
        // The Hashtable holds a reference to opticIds, so event handlers can change the list
        // itself.
        filter["ids"] = opticIds;
        EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.FILTER_UNLOCKED_LIST,
            new ActionEventArgs(filter));
        // Any entry whose ID is still in opticIds after the event is appended, including one
        // already kept above.
        filteredOptics.AddRange(optics.Where(t => opticIds.Contains(t.GetTemplateID())).ToList());
        return filteredOptics;
    }

    protected override void OnItemSelected(object item)
    {
        // Calls the base back handler directly, skipping this class's override, so the selected
        // config is not reverted.
        base.OnBackClicked(null);
    }

    protected override void OnBackClicked(GameObject go)
    {
        if (!GridGUI.BackButton.isEnabled)
        {
            return;
        }
        //Clicked back, return to original config
        //Revert to previous ship config
        racerHolder.SetRacer(oldConfig);
        base.OnBackClicked(go);
    }
}
