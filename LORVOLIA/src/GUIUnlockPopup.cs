/*
 * Shows a queue of unlock notices one at a time, each with a name, an info text and an icon.
 * ShowUnlockedItems turns ids into Entry objects, which look up their data map, build their texts
 * and request their icon inside the constructor. New entries join the queue with duplicate ids
 * dropped. A coroutine waits until the head entry is initialised, then shows it and opens the
 * window. Each press of the next button drops the head and either shows the following entry or
 * closes the window once the queue is empty.
 */
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Lang;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GUIUnlockPopup : AbstractGUIWindow
{
    private const string partLv = "LV_UNLOCK_PART_INFO";
    private const string ocLv = "LV_UNLOCK_OPT_CUST_INFO";
    private const string trackLv = "LV_UNLOCK_TRACK_INFO";
    private const string aiLv = "LV_UNLOCK_AI_INFO";
    private const string newTierLv = "LV_NEW_TIER";

    /*
     * Item icon IDS
     */
    private const int tierIconBaseId = 230000;
    /// <summary>
    /// One shared icon is requested for every colour unlock, and ShowPopup tints it with that
    /// colour.
    /// </summary>
    private const int colorIconId = 231009;

    public UITexture icon;
    public UILabel info;
    public UILabel objectName;
    public UILabel unlockedCount;
    public UIButton nextButton;

    /// <summary>
    /// Pending entries
    /// </summary>
    private IList<Entry> queue;

    /// <summary>
    /// Entry equality uses only the id, so Distinct keeps the first entry for an id that is already
    /// pending or repeated in the input. The counter shows how many entries remain, including the
    /// one on screen. Each call starts a new coroutine on Game.Instance rather than on this window,
    /// and that coroutine shows the current head again.
    /// </summary>
    public void ShowUnlockedItems(IEnumerable<int> unlockedIds)
    {
        List<Entry> entries = new List<Entry>();
        foreach (int maskedId in unlockedIds)
        {
            entries.Add(new Entry(maskedId));
        }

        queue = queue.Concat(entries).Distinct().ToList();
        unlockedCount.text = queue.Count + string.Empty;

        Game.Instance.StartCoroutine(WaitForIconLoad());
    }

    /// <summary>
    /// Drops every pending entry but changes neither the shown content nor the window's visibility.
    /// </summary>
    public void Reset()
    {
        queue.Clear();
    }

    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();
        // Starting from true and ANDing in each check means that any missing widget leaves the
        // popup uninitialised.
        initialised = true;
        initialised &= icon != null;
        initialised &= info != null;
        initialised &= objectName != null;
    }

    protected override void ConnectEventHandlers()
    {
        UIEventListener.Get(nextButton.gameObject).onClick += SetupNextPopup;
    }

    protected override void DisConnectEventHandlers()
    {
        UIEventListener.Get(nextButton.gameObject).onClick -= SetupNextPopup;
    }

    protected override void Awake()
    {
        base.Awake();
        // The queue is created here, so ShowUnlockedItems and Reset depend on Awake having run
        // first.
        queue = new List<Entry>();
    }

    /// <summary>
    /// Checks the queue once and ends without showing anything if it is empty. Otherwise it yields
    /// one frame at a time until the head entry is initialised, either by its icon arriving or by
    /// the delayed flag its constructor scheduled.
    /// </summary>
    private IEnumerator WaitForIconLoad()
    {
        if (queue.Count > 0)
        {
            while (!queue[0].IsInitialized)
            {
                yield return null;
            }

            ShowPopup(queue[0]);
            SetWindowVisible(true);
        }
    }

    /// <summary>
    /// The head is the entry that was just shown, so removing it exposes the next one; the counter
    /// is refreshed only while entries remain.
    /// </summary>
    private void SetupNextPopup(GameObject go)
    {
        queue.RemoveAt(0);
        if (queue.Count > 0)
        {
            unlockedCount.text = queue.Count + string.Empty;
            ShowPopup(queue[0]);
        }
        else
        {
            SetWindowVisible(false);
        }
    }

    /// <summary>
    /// When the entry has no icon, the previous texture stays on screen.
    /// </summary>
    private void ShowPopup(Entry entry)
    {
        objectName.text = entry.ObjectNameText;
        info.text = entry.InfoText;

        if (entry.Icon != null)
        {
            icon.mainTexture = entry.Icon;
        }
        
        // Colour unlocks share one icon, tinted with the unlocked colour; other icons are shown
        // untinted.
        icon.color = (entry.DM is Colors_DataMap) ? entry.Colour : Color.white;
    }

    /// <summary>
    /// A pending unlock that fills its texts and starts its icon load in the constructor, then
    /// receives the texture through changeAsset as an IAssetObserver. Equals and GetHashCode use
    /// only the id, which lets Distinct drop repeats.
    /// </summary>
    private class Entry : IAssetObserver
    {
        private int id;

        /// <summary>
        /// Each TrySetup helper acts only when the data map has its kind, and a later helper
        /// overwrites InfoText set by an earlier one. The delayed flag means an entry whose icon
        /// never arrives is still shown once the delay has passed.
        /// </summary>
        public Entry(int id)
        {
            this.id = id;
            DM = DataMapping.Instance.GetAssetDataMappingForID(id);
            ObjectNameText = Lv.Get(DM.GetLV()).ToString();

            TrySetupInfoForPart(DM as IParts_DataMap);
            TrySetupInfoForOC(DM as IOpt_Customization_DataMap);
            TrySetupInfoForTrack(DM as ITracks_DataMap);
            TrySetupInfoForAi(DM as AITypes_DataMap);
            TrySetupInfoForTier(DM as ICampaignTiers_DataMap);
            TrySetupInfoForAchievement(DM as Achievements_DataMap);

            // run initialized delayed - this is more rebost on seldom occasions where icons are not loaded in time while showing the popup
            Game.Instance.RunLater(() =>
            {
                IsInitialized = true;
            }, 3f);
        }

        public IDataMap DM { get; private set; }

        public string InfoText { get; private set; }

        public string ObjectNameText { get; private set; }

        public Texture Icon { get; private set; }

        public Color Colour { get; private set; }

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Callback from AssetManager. A non-Texture2D object leaves Icon null, yet the entry still
        /// counts as initialised. When two textures were requested, as for a colour that has a gui
        /// image, the one that arrives last becomes the icon.
        /// </summary>
        public void changeAsset(int key, UnityEngine.Object go)
        {
            Icon = go as Texture2D;
            IsInitialized = true;
        }
        
        /// <summary>
        /// The info text puts the name of the ship the part fits into the first placeholder; if
        /// SetValue throws, the text is used without the name.
        /// </summary>
        private void TrySetupInfoForPart(IParts_DataMap part)
        {
            if (part != null)
            {            
                AssetManager.Instance.GetTexture(part.GetGuiImageID(), this);

                int shipId = part.GetBodyFilter();
                Ships_DataMap ship = (Ships_DataMap)DataMapping.Instance.GetAssetDataMappingForID(shipId);
                string shipName = Lv.Get(ship.GetLV()).ToString();

                Lv lv = Lv.Get(partLv);
                try
                {
                    lv = lv.SetValue(0, shipName);
                }
                catch (Exception) { }
                InfoText = lv.ToString();
            }
        }

        /// <summary>
        /// Without a gui image id no texture is requested and the entry is initialised at once. A
        /// colour still requests the shared colour icon below.
        /// </summary>
        private void TrySetupInfoForOC(IOpt_Customization_DataMap customization)
        {
            if (customization != null)
            {
                if (customization.GetGuiImageID() > 0)
                {
                    AssetManager.Instance.GetTexture(customization.GetGuiImageID(), this);
                }
                else
                {
                    IsInitialized = true;
                }

                if (customization is Skins_DataMap)
                {
                    int shipId = ((Skins_DataMap)customization).GetBodyFilter();
                    Ships_DataMap ship = (Ships_DataMap)DataMapping.Instance.GetAssetDataMappingForID(shipId);
                    string shipName = Lv.Get(ship.GetLV()).ToString();

                    Lv lv = Lv.Get(partLv);
                    try
                    {
                        lv = lv.SetValue(0, shipName);
                    }
                    catch (Exception) { }
                    InfoText = lv.ToString();
                }
                else if (customization is Colors_DataMap)
                {                   
                    Vector3 rgbValuesInt = ((Colors_DataMap)customization).GetColor().Vector3;
                    // Components are stored from 0 to 255 and divided into Unity's 0 to 1 range.
                    // For example, 255, 128, 0 gives 1, about 0.5 and 0, with full alpha.
                    Colour = new Color(rgbValuesInt.x/255, rgbValuesInt.y/255, rgbValuesInt.z/255, 1); 

                    AssetManager.Instance.GetTexture(colorIconId, this);
                }
                else
                {
                    InfoText = Lv.Get(ocLv).ToString();
                }
            }
        }

        private void TrySetupInfoForTrack(ITracks_DataMap track)
        {
            if (track != null)
            {
                AssetManager.Instance.GetTexture(track.GetGuiImageID(), this);
                InfoText = Lv.Get(trackLv).ToString();
            }
        }

        private void TrySetupInfoForAi(AITypes_DataMap ai)
        {
            if (ai != null)
            {
                AssetManager.Instance.GetTexture(ai.GetGuiImageID(), this);
                InfoText = Lv.Get(aiLv).ToString();
            }
        }

        /// <summary>
        /// Scans every campaign's tier list for this tier's template id. The matching position
        /// selects the ship at the same position in that campaign's ship list and the icon
        /// tierIconBaseId plus the position. The break leaves only the inner loop, so if several
        /// campaigns list the tier, the last match is kept. The title receives the 1-based tier
        /// number, so position 1 shows tier 2.
        /// </summary>
        private void TrySetupInfoForTier(ICampaignTiers_DataMap tier)
        {
            if (tier != null)
            {
                InfoText = Lv.Get(newTierLv).ToString();

                // search campaign and ship where new tier is being used for icon and info
                var campaigns = DataMapping.Instance.GetAllDataMapsForType<ICampaigns_DataMap>();
                ICampaigns_DataMap usedInCampaign = null;
                Ships_DataMap usedForShip = null;
                int tierIndex = 0;

                foreach (ICampaigns_DataMap campaign in campaigns)
                {
                    for (int index = 0; index < campaign.GetTiers().Length; index++)
                    {
                        if (campaign.GetTiers()[index] == tier.GetTemplateID())
                        {
                            usedInCampaign = campaign;
                            usedForShip = DataMapping.Instance.GetAssetDataMappingForID<Ships_DataMap>(campaign.GetShips()[index]);
                            tierIndex = index + 1;
                            AssetManager.Instance.GetTexture(tierIconBaseId + index, this);
                            break;
                        }
                    }
                }

                if (usedInCampaign != null)
                {
                    string shipName = Lv.Get(usedForShip.GetLV()).ToString();
                    Lv lv = Lv.Get(tier.GetLV());
                    lv.SetValues(tierIndex + string.Empty, shipName);
                    ObjectNameText = lv.ToString();
                }
            }
        }

        /// <summary>
        /// The info text uses the achievement's own language key, the same key used for its name.
        /// </summary>
        private void TrySetupInfoForAchievement(Achievements_DataMap achiev)
        {
            if (achiev != null)
            {
                AssetManager.Instance.GetTexture(achiev.GetGuiImageID(), this);
                InfoText = Lv.Get(achiev.GetLV()).ToString();
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Entry);
        }

        public bool Equals(Entry entry)
        {
            return entry != null && this.id == entry.id;
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }
    }
}
