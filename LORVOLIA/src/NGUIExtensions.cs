/*
 * Extension helpers for NGUI. They read and set a popup list's selection by position, and re-point
 * the sprites and labels under a GameObject to atlas and font prefabs loaded by name from
 * Resources.
 */
using UnityEngine;

public static class NGUIExtensions
{
    #region Public Functions
    public static int SelectionIndex(this UIPopupList pl)
    {
        // Returns -1 when there is no item list or no selection. FindIndex also returns -1 when
        // the selection is not among the items. For items a, b, c with selection b, the result is
        // 1.
        if(pl.items == null || pl.selection == null)
        {
            return -1;
        }
        return pl.items.FindIndex(s => pl.selection.Equals(s));
    }

    public static void Select(this UIPopupList pl, int index)
    {
        // A missing list is ignored. An index outside the list makes the list indexer throw.
        if(pl.items == null)
        {
            return;
        }
        pl.selection = pl.items[index];
    }

    /// <summary>
    /// Helper function to call very popular NGUI syntax of UAtlas, UFont reloads.
    /// Will update our gameobject label to an appropriate Atlas reference if doesn't
    /// as Editor work, but not as a compiled build.
    /// </summary>
    /// <param name="go"></param>
    public static void ReloadNGUIReferences(this GameObject go)
    {
        //////////////////////////////////////
        // Update NGUI references for sprites

        UISprite[] SpritesInChildren = go.GetComponentsInChildren<UISprite>(true);
        
        // The true argument above includes inactive children.
        foreach (UISprite spriteOBJ in SpritesInChildren)
        {
            if (spriteOBJ.atlas != null)
            {
                // The atlas is looked up by its own name as a Resources path, so a prefab with
                // that name carrying a UIAtlas must be loadable from a Resources folder.
                GameObject atlasObj = Resources.Load(spriteOBJ.atlas.name) as GameObject;
                UIAtlas uAtlas = null;
                if (atlasObj != null)
                {
                    uAtlas = atlasObj.GetComponent<UIAtlas>();
                }
                if (uAtlas != null)
                {
                    spriteOBJ.atlas = uAtlas;
                }
                else
                {
                    // When loading fails, the sprite keeps its current atlas and only a warning is
                    // logged.
                    Debug.LogWarning("Couldn't load Atlas from resources for name: " + spriteOBJ.atlas.name);
                }
            }
        }
        
        ////////////////////////////////////
        // Update NGUI references for labels
        
        UILabel[] LabelsInChildren = go.GetComponentsInChildren<UILabel>(true);
        
        foreach (UILabel newLabel in LabelsInChildren)
        {
            if (newLabel.font != null)
            {
                // Fonts follow the same rule: a prefab named after the font, holding a UIFont.
                GameObject fontOBJ = Resources.Load(newLabel.font.name) as GameObject;
                UIFont uFont = null;
                if (fontOBJ != null)
                {
                    uFont = fontOBJ.GetComponent<UIFont>();
                }
                if (uFont != null)
                {
                    newLabel.font = uFont;
                }
                else
                {
                    // When loading fails, the label keeps its current font.
                    Debug.LogWarning("Couldn't load Font from resources for name: " + newLabel.font.name);
                }
            }
        }
    }

    #endregion
}
