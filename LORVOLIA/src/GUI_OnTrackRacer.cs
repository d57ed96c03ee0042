/*
 * Hosts the in-race HUD for one match and player. Init stores both and registers every
 * AbstractRacerGuiController under this object, initialising and hiding each, then activates and
 * shows the mandatory ones. SetPartActive maps a template id to an object name through the data
 * mapping. If controllers with that name are registered, it sets them up for the game mode and
 * toggles them; otherwise it requests the asset from a bundle with this window as observer.
 * changeAsset then parents the loaded part here, merges its anchors and registers its controllers.
 * SetWindowVisible pushes visibility to every registered controller and anchor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QRCModuleInterface;
using UnityEngine;

/// <summary>
/// GUI window for a racer who is currently in a match
/// </summary>
public class GUI_OnTrackRacer : AbstractGUIWindow, IAssetObserver, IGuiHelper 
{
    /// <summary>
    /// Returned by GameCamera; only guiCam is bound to the anchors in SetupAnchors.
    /// </summary>
    public Camera gameCam;
    public Camera guiCam;
    /// <summary>
    /// These must be children of this object so SetupControllerList has initialised them; otherwise
    /// they are logged as errors and left hidden.
    /// </summary>
    public AbstractRacerGuiController[] mandatoryGuiControllers;

    private AGameMode observedMatch;
    private IPlayer observedPlayer;
    /// <summary>
    /// Holds the children found at Init plus every part added later by changeAsset, and is searched
    /// by GameObject name.
    /// </summary>
    private List<AbstractRacerGuiController> guiControllers = new List<AbstractRacerGuiController>();


    public Camera GameCamera
    {
        get { return gameCam; }
    }


    public Camera GuiCamera
    {
        get { return guiCam; }
    }


    /// <summary>
    /// When isLv is true, text is treated as a key and looked up through Lv in the current
    /// language. A null object or a missing UILabel leaves nothing changed.
    /// </summary>
    public void SetText(GameObject labelObj, string text, bool isLv)
    {
        if (labelObj != null)
        {
            UILabel label = labelObj.GetComponent<UILabel>();
            if (label != null)
            {
                if (isLv)
                {
                    LORVOLIA.GameIndependent.Shared.Lang.Lv lv = LORVOLIA.GameIndependent.Shared.Lang.Lv.Get(text, LORVOLIA.GameIndependent.Shared.Lang.Lv.CurrentLang);
                    label.text = lv.ToString();
                }
                else
                {
                    label.text = text;
                }
            }
        }
    }


    public void SetSlider(GameObject sliderObj, float val)
    {
        if (sliderObj != null)
        {
            UISlider slider = sliderObj.GetComponent<UISlider>();
            if (slider != null)
            {
                slider.sliderValue = val;
            }
        }
    }


    public void SetSprite(GameObject spriteObj, String name)
    {
        if (spriteObj != null)
        {
            UISprite sprite = spriteObj.GetComponent<UISprite>();
            sprite.spriteName = name;
        }
    }


    /// <summary>
    /// Call this before parts are toggled, because each controller receives the match and player
    /// only when it is registered here.
    /// </summary>
    public void Init(AGameMode match, IPlayer player)
    {
        observedMatch = match;
        observedPlayer = player;
        SetupControllerList();
    }
	
	#region HudParts

    private void SetGuiControllerVisible( AbstractRacerGuiController agc, bool state )
    {
        if ( agc != null )
        {
            agc.SetVisible( state );
        }
    }


    /// <summary>
    /// Uses an exact, case-sensitive name match, so several controllers can share one name. Returns
    /// an empty array when nothing matches.
    /// </summary>
    private AbstractRacerGuiController[] GetByName( String name )
    {
        List<AbstractRacerGuiController> controllers = new List<AbstractRacerGuiController>();
        foreach ( var gc in guiControllers )
        {
            if ( gc.name.Equals( name ) )
            {
                controllers.Add( gc );
            }
        }
        return controllers.ToArray();
    }


    /// <summary>
    /// If no controller with the mapped name is registered yet, the part is requested from its
    /// bundle and arrives later through changeAsset. An unknown template id does nothing.
    /// </summary>
    public void SetPartActive( int templateId, bool state )
    {
        LORVOLIA.GameIndependent.Shared.DataMapping.IDataMap dm = LORVOLIA.GameIndependent.Shared.DataMapping.DataMapping.Instance.GetAssetDataMappingForID( templateId );
        if ( dm != null )
        {
            string name = dm.GetObjectName();
            AbstractRacerGuiController[] controllers = GetByName( name );
            if ( controllers.Length > 0 )
            {
                //make sure everything is set up for the match mode
                SetupGameModeControllers( templateId, controllers[0].gameObject ); 

                foreach ( var controller in controllers )
                {
                    controller.IsActivated = state;
                    // IsActivated records the requested state, but a part is only shown while this
                    // window is active. A hidden HUD therefore keeps its parts hidden until
                    // SetWindowVisible(true) shows them.
                    SetGuiControllerVisible( controller, state && gameObject.active );
                }
            }
            else
            {
                AssetManager.Instance.ForceGetGameObjectFromBundle(templateId, this);
            }
        }
    }


    /// <summary>
    /// Unlike SetPartActive, this does not request a missing part, so parameters sent before the
    /// part is loaded are dropped.
    /// </summary>
    public void SetGuiParameter( int templateId, Hashtable data )
    {
        LORVOLIA.GameIndependent.Shared.DataMapping.IDataMap dm = LORVOLIA.GameIndependent.Shared.DataMapping.DataMapping.Instance.GetAssetDataMappingForID( templateId );
        if ( dm != null )
        {
            string name = dm.GetObjectName();
            AbstractRacerGuiController[] controllers = GetByName( name );
            if ( controllers.Length > 0 )
            {
                // data contains 'id', controller expects 'key'
                foreach ( var controller in controllers )
                {
                    controller.SetParameter(data);
                }
            }
        }
    }


    private void SetupGameModeControllers( int id, GameObject go )
    {
        // Does nothing until Init has supplied a match.
        if ( observedMatch != null )
        {
            observedMatch.SetupGuiController( id, go, this );
        }
    }
	#endregion
	
	#region Internal set up and organisation logic
	
    private void SetupControllerList()
    {
        //register all controllers
        guiControllers.Clear();
        // The true argument includes inactive children, which are needed because the HUD can be
        // inactive when Init runs.
        guiControllers.AddRange( gameObject.GetComponentsInChildren<AbstractRacerGuiController>( true ) ); 
        foreach ( var controller in guiControllers )
        {
            controller.Init( this, observedMatch, observedPlayer );
            controller.SetVisible( false ); // let controller handle the activate from the class
        }
        //make sure the mandatory controllers are set up
        if (mandatoryGuiControllers!=null)
        {
            foreach ( var controller in mandatoryGuiControllers )
            {
                // IsInitialized is false here when the controller was not among the children
                // registered above.
                if ( controller.IsInitialized )
                {
                    controller.IsActivated = true;
                    controller.SetVisible( true );
                }
                else
                {
                    Debug.LogError("Found uninitialized mandatory GUI controller. Please make sure "+controller.name+" controller is child of GUI_OnTrackRacer");
                }
            }
        }
    }


    protected override void ConnectEventHandlers() {}
    protected override void DisConnectEventHandlers() {}


    /// <summary>
    /// The fade arguments are not used. The call returns early before initialisation or when the
    /// requested state equals the current one, so repeated calls do not re-run controller
    /// visibility or CalledAfterEnabledChanged.
    /// </summary>
    public override void SetWindowVisible( bool enable, bool fade, float fadeTime )
    { 
        if ( initialised == false || gameObject == null || enable == gameObject.active ) return;
        gameObject.active = enable;
        foreach ( var controller in guiControllers )
        {
            SetGuiControllerVisible( controller, enable );
        }
        // Anchors are switched on or off with the window and re-bound to guiCam each time.
        SetupAnchors(enable);
        CalledAfterEnabledChanged( enable );
    }


    private void SetupAnchors( bool enable )
    {
        foreach ( var anchor in allAnchors )
        {
            anchor.enabled = enable;
            anchor.uiCamera = guiCam;
        }
    }
	
	#endregion
	
	
	#region Asset Loaded Callback
    //our on-track gui's are loaded from file
    public void changeAsset(int key, UnityEngine.Object got)
    {
        // Assets that are not GameObjects are ignored.
        GameObject go = got as GameObject;
        if ( go != null )
        {
            NGUIExtensions.ReloadNGUIReferences( go );
            //remove the panel
            UIPanel panel = go.GetComponent<UIPanel>();
            if ( panel != null )
            { 
                UnityEngine.Object.Destroy( panel );
            }
			//load the audio resources
			LoadAudioBundles( go );

            //assign game mode specific controllers
            SetupGameModeControllers( key, go );  

            AbstractRacerGuiController[] childControllers = go.GetComponents<AbstractRacerGuiController>(); // get component here instead of "in children" so the hudpart root object name will only be in the activated game mode
            if ( childControllers.Length > 0 )
            {
                // Resets the local transform so the loaded part sits at this window's origin with
                // unit scale.
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                // Strips the 7-character suffix, e.g. "SpeedHud(Clone)" becomes "SpeedHud". This
                // lets GetByName find it under its mapped object name.
                if ( go.name.EndsWith("(Clone)") ) go.name = go.name.Substring( 0, go.name.Length - 7 ).Trim();
                //NGUI is dumb, it doesn't let you add new anchors after calling their awake function.
                //So we have to manually deal with this.
                UIAnchor[] childAnchors = go.GetComponentsInChildren<UIAnchor>(true);
                if ( childAnchors.Length > 0 )
                {
                    // Appends the new anchors to allAnchors, e.g. 3 existing and 2 new gives an
                    // array of 5 with the new ones copied from index 3.
                    int len = allAnchors.Length;
                    Array.Resize( ref allAnchors, allAnchors.Length + childAnchors.Length );
                    childAnchors.CopyTo( allAnchors, len );
                }
                // The new anchors take the window's current state and camera.
                SetupAnchors( gameObject.active );
                foreach ( var childController in childControllers )
                {
                    guiControllers.Add( childController );
                    childController.Init( this, observedMatch, observedPlayer );
                    // Loaded parts are always activated, and become visible only if the window is
                    // active.
                    childController.IsActivated = true;
                    SetGuiControllerVisible( childController, gameObject.active );
                }
            }
            else
            {
                // The part is discarded when its root carries no AbstractRacerGuiController;
                // controllers on its children alone do not count.
                UnityEngine.Object.Destroy( go );
            }
        }
    }


	/// <summary>
	/// Runs CollectAudioAssets and then LoadAudioAssets on every AudioAssetLoader in the part,
	/// including inactive children.
	/// </summary>
	private void LoadAudioBundles( GameObject go )
	{
        // this is custom loading, as the whole object is in another bundle as the rest
		List<AudioAssetLoader> loaders = go.GetComponentsInChildren<AudioAssetLoader>(true).ToList();
        foreach ( var loader in loaders )
		{
            loader.CollectAudioAssets();
            loader.LoadAudioAssets( false );
        }
	}
	#endregion
}
