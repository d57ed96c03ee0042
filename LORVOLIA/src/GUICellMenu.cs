using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Fabric;

/// <summary>
/// Base menu class for all the menus that use the cell menu
/// </summary>
public class GUICellMenu : AbstractGUIWindow, IAssetObserver
{
	private GameObject currentLittleRacer;
	
    // Generic objects
    /// <summary>
    /// Camera used to cast a ray onto the screen
    /// </summary>
    public PlaneCaster PlaneCaster;
    /// <summary>
    /// Parent object for all of the information in the contents window
    /// </summary>
    public UIAnchor PlaneAnchor;


    //new NGUI stuff
    /// <summary>
    /// Background backing image
    /// Loaded from the asset manager
    /// </summary>
    public UITexture BackgroundTexture;
    /// <summary>
    /// Boss backing image
    /// Loaded from the asset manager
    /// </summary>
    public UITexture BossTexture;
    /// <summary>
    /// Racer backing image
    /// Loaded from the asset manager or taken from the racer camera
    /// </summary>
    public UITexture RacerTexture;
    /// <summary>
    /// Little racer image
    /// Generated at runtime by the little racer camera
    /// </summary>
    public UITexture LittleRacerTexture;
    /// <summary>
    /// Back button
    /// </summary>
    public UIButton BackButton;
    /// <summary>
    /// Custom button
    /// </summary>
    public UIButton CustomButton;
    /// <summary>
    /// Cell prefab of the plain text buttons in the grid
    /// </summary>
    public int GridButtonPrefab = 1000000;
	/// <summary>
	/// Summary checkbox (hybrid only)
	/// </summary>
	public UICheckbox summaryCheckbox;
	
    /// <summary>
    /// Info box for standard cells
    /// </summary>
    public GUIInfoBoxStandard StandardInfo;
    /// <summary>
    /// Info box for challenges
    /// </summary>
    public GUIInfoBoxChallenge ChallengeInfo;
    /// <summary>
    /// Text for the parts
    /// </summary>
    public GUIInfoBoxPart PartsInfo;
    /// <summary>
    /// Text for the weapons
    /// </summary>
    public GUIInfoBoxWeapon WeaponInfo;
    /// <summary>
    /// Text for the save game info
    /// </summary>
    public GUIInfoBoxSaveSlot SaveGameInfo;
    /// <summary>
    /// Loading spinner
    /// </summary>
    public GameObject GuiLoadingSpinner;

    /// <summary>
    /// First script attached the the backing image generation
    /// </summary>
    public ObjectTextureLivestreamer bgObjCam;
    /// <summary>
    /// Second script attached to generate little racers at runtime
    /// </summary>
    public RacerTextureBaking littleBabyRacerBakeryCam;
    
    [System.NonSerialized]
    /// <summary>
    /// Current id of the background, used so we can remove the updated image
    /// </summary>
    private int currentBackgroundId = -1;
    [System.NonSerialized]
    /// <summary>
    /// Current id of the racer picture, used so we can remove the updated image
    /// </summary>
    private int currentRacerPicId = -1;
    [System.NonSerialized]
    /// <summary>
    /// Current id of the boss picture, used so we can remove the updated image
    /// </summary>
    private int currentBossPicId = -1;

    /// <summary>
    /// Distance (percentage) we will use to offset the camera per tier
    /// </summary>
    public float distancePercentPerTier = 5.0f;

    #region implemented abstracts
    /// <summary>
    /// Called once the gui window has successfully been setup, run code that pertains an implementation here.
    /// </summary>
    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();

        // Setup the initialised condition
        initialised =    PlaneCaster != null && PlaneAnchor != null
                      && BackgroundTexture != null && BossTexture != null
					  && RacerTexture != null && BackButton != null
                      && CustomButton != null &&
						summaryCheckbox != null &&
                      StandardInfo != null && ChallengeInfo != null
					  && PartsInfo != null && WeaponInfo != null;
        if (initialised)
        {
            // The plane caster and the anchor both use the GUI camera, so ray casts and anchoring
            // share the same screen space.
            PlaneCaster.ViewingCamera = Game.Instance.GuiManager.NguiParent.CameraGUI.camera;
            PlaneAnchor.uiCamera = PlaneCaster.ViewingCamera;
			
			StandardInfo.Initialise();
			ChallengeInfo.Initialise();
			PartsInfo.Initialise();
			WeaponInfo.Initialise();
			SaveGameInfo.Initialise();
        }
    }
    #endregion

    /// <summary>
    /// Reset the view presented in the contents view
    /// </summary>
    /// <param name="resetRotation">Should the preview rotation be reset?</param>
    public void ResetContentsView(bool resetRotation)
    {
        if (initialised)
        {
            UIButtonKeysContainer buttonKeys = PlaneCaster.GetComponent<UIButtonKeysContainer>();
            if (buttonKeys != null)
            {
                // An empty array clears key navigation for the plane caster before its content is
                // deactivated.
                buttonKeys.SetButtons(new UIButtonKeys6[0]);
            }

            PlaneCaster.gameObject.SetActiveRecursively(false);
            CustomButton.gameObject.SetActiveRecursively(false);
        	summaryCheckbox.gameObject.SetActiveRecursively(false);
            SetBackgroundToId(-1);
            SetRacerPicToId(-1);
            SetBossPicToId(-1);

            // This runs after the SetRacerPicToId(-1) call above, which has already stopped
            // shooting without resetting rotation. This second call is the one that applies
            // resetRotation.
            bgObjCam.StopShooting(resetRotation);

            // Hide all of the info windows
            StandardInfo.SetWindowVisible(false);
            ChallengeInfo.SetWindowVisible(false);
            PartsInfo.SetWindowVisible(false);
            WeaponInfo.SetWindowVisible(false);
            SaveGameInfo.SetWindowVisible(false);
        }
    }

    /// <summary>
    /// Hides all of the info windows
    /// </summary>
    public void HideAllInfoWindows()
    {
        if (initialised)
        {
            // Hide all of the info windows
            StandardInfo.SetWindowVisible(false);
            ChallengeInfo.SetWindowVisible(false);
            PartsInfo.SetWindowVisible(false);
            WeaponInfo.SetWindowVisible(false);
            SaveGameInfo.SetWindowVisible(false);
        }
    }
	
	/// <summary>
	/// Returns whether the summary checkbox is checked for the Hybrid mode or not
	/// </summary>
	public bool IsSummaryChecked
	{
		// Without a checkbox, this reads false and writes are ignored.
		get { return summaryCheckbox != null && summaryCheckbox.isChecked; }
		set {
			if(summaryCheckbox != null)
			{
				summaryCheckbox.isChecked = value;
			}
		}
	}

    /// <summary>
    /// Sets the background image to an asset of id
    /// </summary>
    /// <param name="id">Id of the asset in the asset cache</param>
    public void SetBackgroundToId(int id)
    {
        SetTextureLayerToId(BackgroundTexture, ref currentBackgroundId, id);
    }
    /// <summary>
    /// Sets the racer picture to an asset of id
    /// </summary>
    /// <param name="id">Id of the asset in the asset cache</param>
    public void SetRacerPicToId(int id)
    {
		// Live racer shooting is stopped first, so the camera stops rendering the racer while
		// RacerTexture waits for the static asset.
		bgObjCam.StopShooting(false);
        SetTextureLayerToId(RacerTexture, ref currentRacerPicId, id);
    }
    /// <summary>
    /// Sets the racer picture to the render texture of the racer camera
    /// </summary>
    public void SetRacerPicToCam()
    {
        // The layer shows the camera's render texture directly. That texture is not owned by this
        // menu, so changeAsset leaves render textures alive when a later id-based picture replaces
        // it on this layer.
        RacerTexture.mainTexture = bgObjCam.camera.targetTexture;
		RacerTexture.enabled = true;
    }
    /// <summary>
    /// Sets the boss picture to an asset of id
    /// </summary>
    /// <param name="id">Id of the asset in the asset cache</param>
    public void SetBossPicToId(int id)
    {
        SetTextureLayerToId(BossTexture, ref currentBossPicId, id);
    }

    /// <summary>
    /// Sets given texture layer to given asset id
    /// </summary>
    /// <param name="texLayer">Texture layer to set</param>
    /// <param name="idCache">Reference to the stored id cache</param>
    /// <param name="id">Id to the texture asset</param>
    private void SetTextureLayerToId(UITexture texLayer, ref int idCache, int id)
    {
        // The id is cached even when the window is not initialised. changeAsset compares incoming
        // keys against this cache, so a later id makes any earlier pending load count as stale.
        idCache = id;
        if (initialised)
        {
            // A negative id means "no picture": the layer is hidden and nothing is requested.
            // Every Reset passes -1.
            if (id >= 0)
            {
                AssetManager.Instance.GetTexture(id, this);
            }
            else
            {
                texLayer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Displays the racer in the racer picture
    /// </summary>
    /// <param name="racerObj">Object to snap</param>
    /// <param name="tier">Tier of the racer in the cell, will add bigger offset with higher value</param>
	public void DisplayRacer(GameObject racerObj, int tier)
	{
		DisplayRacer(racerObj, tier, false);
	}
	/// <summary>
    /// Displays the racer in the racer picture
    /// </summary>
    /// <param name="racerObj">Object to snap</param>
    /// <param name="tier">Tier of the racer in the cell, will add bigger offset with higher value</param>
    /// <param name="enableEffects">Enable/Disable special shader effects</param>
	public void DisplayRacer(GameObject racerObj, int tier, bool enableEffects)
	{
		// Get the optimise texture size, based on our resolution
        int texSize = 1024; // 1080p default
        // Below 770 pixels of screen height, the shot is rendered at 512 instead of 1024. The
        // width is always twice the height, for example 2048x1024 or 1024x512.
        if (Screen.height < 770)
        {
            texSize = 512;
        }

        // Calculate the percentage offset compared to the width of the petridish (percentage per tier)
        float offsetPerc = tier * distancePercentPerTier / 100;
        bgObjCam.ShootObject(racerObj, texSize * 2, texSize, true, 1 + offsetPerc, false, false);
        
        // Grab the crease component for some quick disabling
        bgObjCam.GetComponent<Crease>().enabled = enableEffects;
        // Grab the tonemapping component for some quick disabling
        bgObjCam.GetComponent<Tonemapping>().enabled = enableEffects;
        // Grab the contrast enhance component for some quick disabling
        bgObjCam.GetComponent<ContrastEnhance>().enabled = enableEffects;
		
		SetRacerPicToCam();
	}
    
    
    /// <summary>
    /// Takes a snapshot of the racer's body for the little racer image
    /// </summary>
    /// <param name="racer">Racer to grab the mesh from</param>
	public void ShowLittleRacer(ARacerBase racer)
	{
		if (racer != null && racer.GravitationMechanics.BodyModel != null)
		{
			Transform t = racer.GravitationMechanics.BodyModel;
			
			// Get the body instead
			Transform body = t.Find("Body");
			if (body != null)
			{
				// Take snap of the object
				currentLittleRacer = body.gameObject;
				littleBabyRacerBakeryCam.ShootObject(body.gameObject, 512, 256, false);
				
				return;
			}
		}
		
		// Hide the racer
		HideLittleRacer();
	}
	
	/// <summary>
	/// Hide the image view of little racer
	/// </summary>
	public void HideLittleRacer()
	{
		currentLittleRacer = null;
		LittleRacerTexture.enabled = false;
	}
	
    /// <summary>
    /// Event handler for when we get sent the generated texture of the little racer from the RacerTextureBaking
    /// </summary>
    /// <param name="sender">Sender of the image info</param>
    /// <param name="e">Texture sent</param>
    private void HandleBakeryPhotoGenerated(object sender, PhotoShootEventArgs e)
    {
		// Photos of any object other than the current little racer are dropped. This includes
		// photos arriving after HideLittleRacer cleared the reference.
		if( e.PhotographedObject == currentLittleRacer )
		{
	        LittleRacerTexture.enabled = true;
	        LittleRacerTexture.mainTexture = e.PhotoTexture;
			// A null texture hides the layer again and clears the current racer.
			if( LittleRacerTexture.mainTexture == null )
			{
				HideLittleRacer();
			}
		}
    }

    #region interface implementation
    /// <summary>
    /// Disconnects all of the event handlers prior to being deleted
    /// </summary>
    protected override void DisConnectEventHandlers()
    {
        // Remove from the event
        if (littleBabyRacerBakeryCam != null)
        {
            littleBabyRacerBakeryCam.PhotoGenerated -= HandleBakeryPhotoGenerated;
        }
    }
    /// <summary>
    /// Connects the events handlers when the object is created
    /// </summary>
    protected override void ConnectEventHandlers()
    {
        // Connect to the event
        if (littleBabyRacerBakeryCam != null)
        {
            littleBabyRacerBakeryCam.PhotoGenerated += HandleBakeryPhotoGenerated;
        }
    }
    #endregion

    /// <summary>
    /// Disable/Enable the window
    /// </summary>
    /// <param name="active"></param>
    public override void CalledAfterEnabledChanged(bool active)
    {
        base.CalledAfterEnabledChanged(active);
		
		// *** RESET THE CONTENTS VIEW ***
		ResetContentsView(false);
    }

    public void changeAsset( int key, UnityEngine.Object go )
    {
        Texture tex = go as Texture;
        if (tex != null && initialised)
        {
            UITexture texholder = null;
            // Determine which texture to swap out
            if (key == currentBackgroundId)
            {
                texholder = BackgroundTexture;
            }
            else if (key == currentRacerPicId)
            {
                texholder = RacerTexture;
            }
            else if (key == currentBossPicId)
            {
                texholder = BossTexture;
            }

            if (texholder != null)
            {
                // This menu owns the textures the asset manager delivers. The outgoing texture,
                // unless it is a camera render texture, is destroyed before the new one takes its
                // place, so replacing a picture does not leak the old one.
                Texture existingTex = texholder.mainTexture;
                if(existingTex != null && !(existingTex is RenderTexture))
                {
                    GameObject.Destroy(existingTex);
                }

                texholder.mainTexture = tex;
                texholder.enabled = true;
            }
            else
            {
                // Destroy the unused texture
                GameObject.Destroy(tex);
            }
        }
        else
        {
            // Objects that are not textures, or that arrive before initialisation, are destroyed
            // rather than kept.
            GameObject.Destroy(go);
        }
    }
}
public class SpriteCellAccess : CellAccess
{
    public UISprite BaseSprite;

    public UISprite HoverSprite;

    public UISprite SelectedSprite;

    public UITexture IconSprite;

    private Collider cellCollider;

    #region overrides
    public override void SetFirstColor(Color color)
    {
        BaseSprite.color = color;
        BaseSprite.alpha = color.a;
        Debug.Log("Setting base sprite alpha to " + color.a);
    }

    public override void SetSecondColor(Color color)
    {
        HoverSprite.color = color;
    }

    public override void SetThirdColor(Color color)
    {
        SelectedSprite.color = color;
    }

    public override void SetFourthColor(Color color)
    {
        IconSprite.color = color;
        IconSprite.alpha = color.a;
    }
           
    private void SetEnabled(bool state)
    {
        IconSprite.enabled = state;
        BaseSprite.enabled = state;
        HoverSprite.enabled = state;
        SelectedSprite.enabled = state;

        // Also enable/disable the collision ability
        if (cellCollider == null)
        {
            cellCollider = GetComponent<Collider>();
        }

        cellCollider.enabled = state;
    }

	public override void SetData(CellData data)
	{
		base.SetData(data);

		SetEnabled(true);
		
        // Only positive ids load an icon texture. The default -1, and 0, fall through to plain
        // colouring.
        if (data.TexturePrefabId > 0)
        {
            AssetManager.Instance.GetTexture(data.TexturePrefabId, this);
        }
        else
        {
            // An alpha of -1 means "no colour set". Otherwise the colour is applied directly to
            // the icon.
            if (data.CellColor.a != -1.0f)
            {
                IconSprite.color = data.CellColor;
            }
        }
	}

    public override void Clear()
    {
        SetEnabled(false);
    }
    
    public override void PrepareForSwitch()
    {
        HoverSprite.alpha = 0.0f;
        SelectedSprite.alpha = 0.0f;
    }
    #endregion

    #region implementation of IAssetObserver
    public override void changeAsset(int key, UnityEngine.Object go)
    {
        Texture tex = go as Texture;
        if (tex == null)
        {
            // Only textures can be shown in the icon slot. Any other asset type throws here.
            throw new InvalidOperationException("Cannot apply non-textures as cell texture");
        }

        if (IconSprite != null)
        {
            IconSprite.mainTexture = tex;
        }
    }
    #endregion
}
public class TextSpriteCellAccess : CellAccess
{
    public UISprite BaseSprite;

    public UISprite HoverSprite;

    public UISprite SelectedSprite;

    public UILabel CellText;

    private Collider cellCollider;

    #region overrides
    public override void SetFirstColor(Color color)
    {
        BaseSprite.color = color;
        BaseSprite.alpha = color.a;
    }

    public override void SetSecondColor(Color color)
    {
        HoverSprite.color = color;
    }

    public override void SetThirdColor(Color color)
    {
        SelectedSprite.color = color;
    }

    public override void SetFourthColor(Color color)
    {
        CellText.color = color;
        CellText.alpha = color.a;
    }

    public override void SetDisplayObjectByName(string name)
    {
        // Names longer than 21 characters are cut to 18 characters plus "...", giving 21 in total.
        CellText.text = SoftCut(name, 21, "...");
    }

    private void SetEnabled(bool state)
    {
        // Clearing also empties the text, because the label itself stays enabled.
        if(!state)
        {
            CellText.text = string.Empty;
        }
    
        BaseSprite.enabled = state;
        HoverSprite.enabled = state;
        SelectedSprite.enabled = state;

        // Also enable/disable the collision ability
        if (cellCollider == null)
        {
            cellCollider = GetComponent<Collider>();
        }

        cellCollider.enabled = state;
    }

	public override void SetData(CellData data)
	{
		base.SetData(data);

		SetEnabled(true);
		
		if(data.CellText != null)
		{
        	SetDisplayObjectByName(data.CellText);
		}

        // The hover and selected highlights start hidden on every new data set, so recycled cells
        // do not carry highlights over.
        HoverSprite.alpha = 0.0f;
        SelectedSprite.alpha = 0.0f;
	}
	
	public override void PrepareForSwitch()
	{
        HoverSprite.alpha = 0.0f;
        SelectedSprite.alpha = 0.0f;
    }
    
    public override void Clear()
    {
        SetEnabled(false);
    }
	
	private string SoftCut(string input, int maxChars, string append)
	{
		// Strings of maxChars length or shorter are returned unchanged. Longer strings keep
		// maxChars minus append.Length characters.
		if(input.Length <= maxChars)
			return input;
		
		return input.Substring(0, maxChars-append.Length) + append;
	}
    #endregion
}
public abstract class CellAnimation : MonoBehaviour 
{
    #region overload methods
    public abstract void AnimateStateChange(CellInfo.CellState state);

    public abstract void AnimateStateChange(CellInfo.CellState state, UITweener.OnFinished callback);

    public abstract void AnimateLoadStart(UITweener.OnFinished callback);

    public abstract void AnimateLoadFinished(UITweener.OnFinished callback);
    #endregion
    
    #region unity events
    /// <summary>
    /// <see cref="http://www.tasharen.com/forum/index.php?topic=1702.0x"/>
    /// </summary>
    /// <param name="isOver"></param>
    private void OnHover(bool isOver)
    {
        // NGUI sends OnHover through SendMessage. It maps to mouse over or mouse out.
        CellInfo.CellState state = isOver ? CellInfo.CellState.MOUSE_OVER : CellInfo.CellState.MOUSE_OUT;
        AnimateStateChange(state);
    }

    public void DoOnClick()
    {
        AnimateStateChange(CellInfo.CellState.SELECTED);
    }
    #endregion
}
public class SpriteCellAnimation : CellAnimation
{
    private SpriteCellAccess cellAccess;

    private float hoverSpriteAlpha;
    private float activeSpriteAlpha;

    private Vector3 hoverSpriteStartPosition;
    private Vector3 hoverSpriteEndPosition;

    private Vector3 activeSpriteStartPosition;
    private Vector3 activeSpriteEndPosition;

    private bool inMouseOver = false;

    #region unity events
    public void Awake()
    {
        cellAccess = GetComponent<SpriteCellAccess>();
        if(cellAccess == null)
        {
            throw new CellMenuException("There is no SpriteCellAccess attached but SpriteCellAnimation requires it.");
        }

        // Preserve states.
        hoverSpriteAlpha = cellAccess.HoverSprite.alpha;
        cellAccess.HoverSprite.alpha = 0.0f;
        hoverSpriteStartPosition = cellAccess.HoverSprite.transform.localPosition;
        hoverSpriteEndPosition = new Vector3(hoverSpriteStartPosition.x, hoverSpriteStartPosition.y + 1.2f, hoverSpriteStartPosition.z);

        activeSpriteAlpha = cellAccess.SelectedSprite.alpha;
        cellAccess.SelectedSprite.alpha = 0.0f;
        activeSpriteStartPosition = cellAccess.SelectedSprite.transform.localPosition;
        activeSpriteEndPosition = new Vector3(activeSpriteStartPosition.x, activeSpriteStartPosition.y + 0.8f, activeSpriteStartPosition.z);
    }
    #endregion

    #region public methods
    public override void AnimateStateChange(CellInfo.CellState state)
    {
        switch (state)
        {
            case CellInfo.CellState.MOUSE_OUT:
            {
                // The inMouseOver flag stops repeated hover events from restarting the tween.
                if(inMouseOver)
                {
                    AnimateMouseOut();
                }
                break;
            }
            case CellInfo.CellState.MOUSE_OVER:
            {
                if(!inMouseOver)
                {
                    AnimateMouseOver();   
                }
                break;
            }
            case CellInfo.CellState.SELECTED:
            {
                AnimateSelected();
                break;
            }
            case CellInfo.CellState.STANDARD:
            {
                AnimateStandard();
                break;
            }
            default:
            {
                break;
            }
        }
    }

    public override void AnimateStateChange(CellInfo.CellState state, UITweener.OnFinished callback)
    {
        switch (state)
        {
            case CellInfo.CellState.MOUSE_OUT:
            {
                if (inMouseOver)
                {
                    AnimateMouseOut(callback);
                }
                break;
            }
            case CellInfo.CellState.MOUSE_OVER:
            {
                if (!inMouseOver)
                {
                    AnimateMouseOver(callback);
                }
                break;
            }
            case CellInfo.CellState.SELECTED:
            {
                AnimateSelected(callback);
                break;
            }
            case CellInfo.CellState.STANDARD:
            {
                AnimateStandard(callback);
                break;
            }
            default:
            {
                break;
            }
        }
    }

    public override void AnimateLoadStart(UITweener.OnFinished callback)
    {

    }

    public override void AnimateLoadFinished(UITweener.OnFinished callback)
    {

    }
    #endregion

    #region private methods
    private void AnimateMouseOut()
    {
        AnimateMouseOut(null);
    }

    /// <summary>
    /// Animate the mouse over sprite to go "away"
    /// </summary>
    private void AnimateMouseOut(UITweener.OnFinished callback)
    {
        TweenPosition.Begin(cellAccess.HoverSprite.gameObject, 0.2f, hoverSpriteStartPosition);
        TweenAlpha tween = TweenAlpha.Begin(cellAccess.HoverSprite.gameObject, 0.05f, 0.0f);

        // The callback is attached to the alpha tween, which lasts 0.05 seconds. It fires before
        // the 0.2-second position tween ends.
        if(callback != null)
            tween.onFinished += callback;
		
		inMouseOver = false;
    }

    private void AnimateMouseOver()
    {
        AnimateMouseOver(null);
    }

    /// <summary>
    /// Animate the mouse over to appear
    /// </summary>
    /// <param name="callback"></param>
    private void AnimateMouseOver(UITweener.OnFinished callback)
    {
        TweenPosition.Begin(cellAccess.HoverSprite.gameObject, 0.2f, hoverSpriteEndPosition);
        TweenAlpha tween = TweenAlpha.Begin(cellAccess.HoverSprite.gameObject, 0.05f, hoverSpriteAlpha);

        if (callback != null)
            tween.onFinished += callback;
		
		inMouseOver = true;
    }

    private void AnimateStandard()
    {
        AnimateStandard(null);
    }

    /// <summary>
    /// Animate the selected sprite out
    /// </summary>
    private void AnimateStandard(UITweener.OnFinished callback)
    {
        // Going back to standard also clears the hover state and fades out the hover sprite.
        // Without this, the next hover would be ignored.
        inMouseOver = false;
        TweenPosition.Begin(cellAccess.SelectedSprite.gameObject, 0.2f, activeSpriteStartPosition);
        TweenAlpha tween = TweenAlpha.Begin(cellAccess.SelectedSprite.gameObject, 0.05f, 0.0f);

        // Hide the hover sprite as well.
        TweenAlpha.Begin(cellAccess.HoverSprite.gameObject, 0.05f, 0.0f);

        if (callback != null)
            tween.onFinished += callback;
    }

    private void AnimateSelected()
    {
        AnimateSelected(null);
    }

    /// <summary>
    /// Animate the selected sprite in to view 
    /// </summary>
    private void AnimateSelected(UITweener.OnFinished callback)
    {
        TweenPosition.Begin(cellAccess.SelectedSprite.gameObject, 0.2f, activeSpriteEndPosition);
        TweenAlpha tween = TweenAlpha.Begin(cellAccess.SelectedSprite.gameObject, 0.05f, activeSpriteAlpha);
        
        if (callback != null)
            tween.onFinished += callback;
    }
    #endregion
}




public class TextSpriteCellAnimation : CellAnimation
{
    private TextSpriteCellAccess cellAccess;

    private float hoverSpriteAlpha;
    private float activeSpriteAlpha;

    private Vector3 hoverSpriteStartPosition;
    private Vector3 hoverSpriteEndPosition;

    private Vector3 activeSpriteStartPosition;
    private Vector3 activeSpriteEndPosition;

    private bool inMouseOver = false;

    #region unity events
    public void Awake()
    {
        cellAccess = GetComponent<TextSpriteCellAccess>();
        if (cellAccess == null)
        {
            throw new CellMenuException("There is no SpriteCellAccess attached but SpriteCellAnimation requires it.");
        }

        // Preserve states.
        hoverSpriteAlpha = cellAccess.HoverSprite.alpha;
        cellAccess.HoverSprite.alpha = 0.0f;
        hoverSpriteStartPosition = cellAccess.HoverSprite.transform.localPosition;
        hoverSpriteEndPosition = new Vector3(hoverSpriteStartPosition.x, hoverSpriteStartPosition.y + 1.2f, hoverSpriteStartPosition.z);

        activeSpriteAlpha = cellAccess.SelectedSprite.alpha;
        cellAccess.SelectedSprite.alpha = 0.0f;
        activeSpriteStartPosition = cellAccess.SelectedSprite.transform.localPosition;
        activeSpriteEndPosition = new Vector3(activeSpriteStartPosition.x, activeSpriteStartPosition.y + 0.8f, activeSpriteStartPosition.z);
    }
    #endregion

    #region public methods
    public override void AnimateStateChange(CellInfo.CellState state)
    {
        switch (state)
        {
            case CellInfo.CellState.MOUSE_OUT:
                {
                    if (inMouseOver)
                    {
                        AnimateMouseOut();
                    }
                    break;
                }
            case CellInfo.CellState.MOUSE_OVER:
                {
                    if (!inMouseOver)
                    {
                        AnimateMouseOver();
                    }
                    break;
                }
            case CellInfo.CellState.SELECTED:
                {
                    AnimateSelected();
                    break;
                }
            case CellInfo.CellState.STANDARD:
                {
                    AnimateStandard();
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    public override void AnimateStateChange(CellInfo.CellState state, UITweener.OnFinished callback)
    {
        switch (state)
        {
            case CellInfo.CellState.MOUSE_OUT:
                {
                    if (inMouseOver)
                    {
                        AnimateMouseOut(callback);
                    }
                    break;
                }
            case CellInfo.CellState.MOUSE_OVER:
                {
                    if (!inMouseOver)
                    {
                        AnimateMouseOver(callback);
                    }
                    break;
                }
            case CellInfo.CellState.SELECTED:
                {
                    AnimateSelected(callback);
                    break;
                }
            case CellInfo.CellState.STANDARD:
                {
                    AnimateStandard(callback);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    public override void AnimateLoadStart(UITweener.OnFinished callback)
    {

    }

    public override void AnimateLoadFinished(UITweener.OnFinished callback)
    {

    }
    #endregion

    #region private methods
    private void AnimateMouseOut()
    {
        AnimateMouseOut(null);
    }

    /// <summary>
    /// Animate the mouse over sprite to go "away"
    /// </summary>
    private void AnimateMouseOut(UITweener.OnFinished callback)
    {
        TweenPosition.Begin(cellAccess.HoverSprite.gameObject, 0.2f, hoverSpriteStartPosition);
        TweenAlpha tween = TweenAlpha.Begin(cellAccess.HoverSprite.gameObject, 0.05f, 0.0f);

        if (callback != null)
            tween.onFinished += callback;

        inMouseOver = false;
    }

    private void AnimateMouseOver()
    {
        AnimateMouseOver(null);
    }

    /// <summary>
    /// Animate the mouse over to appear
    /// </summary>
    /// <param name="callback"></param>
    private void AnimateMouseOver(UITweener.OnFinished callback)
    {
        TweenPosition.Begin(cellAccess.HoverSprite.gameObject, 0.2f, hoverSpriteEndPosition);
        TweenAlpha tween = TweenAlpha.Begin(cellAccess.HoverSprite.gameObject, 0.05f, hoverSpriteAlpha);

        if (callback != null)
            tween.onFinished += callback;

        inMouseOver = true;
    }

    private void AnimateStandard()
    {
        AnimateStandard(null);
    }

    /// <summary>
    /// Animate the selected sprite out
    /// </summary>
    private void AnimateStandard(UITweener.OnFinished callback)
    {
        // Unlike the sprite variant, this leaves inMouseOver and the hover sprite unchanged.
        TweenPosition.Begin(cellAccess.SelectedSprite.gameObject, 0.2f, activeSpriteStartPosition);
        TweenAlpha tween = TweenAlpha.Begin(cellAccess.SelectedSprite.gameObject, 0.05f, 0.0f);

        if (callback != null)
            tween.onFinished += callback;
    }

    private void AnimateSelected()
    {
        AnimateSelected(null);
    }

    /// <summary>
    /// Animate the selected sprite in to view 
    /// </summary>
    private void AnimateSelected(UITweener.OnFinished callback)
    {
        TweenPosition.Begin(cellAccess.SelectedSprite.gameObject, 0.2f, activeSpriteEndPosition);
        TweenAlpha tween = TweenAlpha.Begin(cellAccess.SelectedSprite.gameObject, 0.05f, activeSpriteAlpha);

        if (callback != null)
            tween.onFinished += callback;
    }
    #endregion
}
public class CellData
{
    public CellConfig_DataMap CellConfig;
    public string CellText;
    public Color CellColor;
    /// <summary>
    /// -1 means "no texture or prefab". SpriteCellAccess only loads textures with ids above 0.
    /// </summary>
    public int TexturePrefabId = -1;
    public int CellPrefabId = -1;
    public bool ClickDisabled = false;
    public object EventData = null;

    public CellData()
    {

    }

    public CellData(CellConfig_DataMap cfg)
    {
        this.CellConfig = cfg;
    }

    public CellData(CellConfig_DataMap cfg, object eventdata)
        : this(cfg)
    {
        this.EventData = eventdata;
    }

    public CellData(CellConfig_DataMap cfg, object eventdata, int prefabId, bool clickDisabled)
        : this(cfg, eventdata)
    {
        this.CellPrefabId = prefabId;
        this.ClickDisabled = clickDisabled;
    }

    public CellData(CellConfig_DataMap cfg, object eventdata, int prefabId, Color color)
        : this(cfg, eventdata, prefabId, false)
    {
        this.CellColor = color;
    }

    public CellData(CellConfig_DataMap cfg, object eventdata, int prefabId, string text)
        : this(cfg, eventdata, prefabId, false)
    {
        this.CellText = text;
    }

    public CellData(CellConfig_DataMap cfg, object eventdata, int prefabId, int textureId)
        : this(cfg, eventdata, prefabId, false )
    {
        this.TexturePrefabId = textureId;
    }

    /// <summary>
    /// This overload chains to the text and clickDisabled constructor, then adds the texture id.
    /// </summary>
    public CellData(CellConfig_DataMap cfg, object eventdata, int prefabId, string text, int textureId)
        : this(cfg, eventdata, prefabId, text, false )
    {
        this.TexturePrefabId = textureId;
    }

    public CellData(CellConfig_DataMap cfg, object eventdata, int prefabId, Color color, bool clickDisabled)
        : this(cfg, eventdata, prefabId, clickDisabled)
    {
        this.CellColor = color;
    }

    public CellData(CellConfig_DataMap cfg, object eventdata, int prefabId, string text, bool clickDisabled)
        : this(cfg, eventdata, prefabId, clickDisabled)
    {
        this.CellText = text;
    }

    public CellData(CellConfig_DataMap cfg, object eventdata, int prefabId, int textureId, bool clickDisabled)
        : this(cfg, eventdata, prefabId, clickDisabled)
    {
        this.TexturePrefabId = textureId;
    }

    public CellData(CellConfig_DataMap cfg, object eventdata, int prefabId, string text, int textureId, bool clickDisabled)
        : this(cfg, eventdata, prefabId, text, clickDisabled)
    {
        this.TexturePrefabId = textureId;
    }
}
public abstract class CellLink : MonoBehaviour
{
    /// <summary>
    /// Map containing all the neighbour refrences.
    /// </summary>
    protected Dictionary<Direction, CellLink> linkedCells;

    /// <summary>
    /// Represents all the directions that the link can go
    /// </summary>
    public enum Direction
    {
        TOP,
        TOP_RIGHT,
        RIGHT,
        BOTTOM_RIGHT,
        BOTTOM,
        BOTTOM_LEFT,
        LEFT,
        /// <summary>
        /// The values run clockwise from TOP, so adding 4 modulo 8 gives the opposite direction.
        /// For example, TOP is 0 and BOTTOM is 4.
        /// </summary>
        TOP_LEFT

        // This enum uses values as if its arranged in a circle clockwise.
    }

    public CellInfo Cell { get; set; }

    public CellLink GetNeighbour(Direction direction)
    {
        CellLink result = null;
        if(this.linkedCells != null)
        {
            // This returns null when links have not been built or no neighbour exists in that
            // direction.
            this.linkedCells.TryGetValue(direction, out result);
        }

        return result;
    }

    public abstract void LinkNeighbours(List<List<CellInfo>> cells, CellSort.SortType sorting, float avgCellDistance, bool wrapAround);

    /// <summary>
    /// Override the automatic neigbour and set a new one.
    /// </summary>
    public abstract void OverrideNeighbour(CellLink.Direction direction, CellLink link);
}
public abstract class CellSort
{
    public enum SortType
    {
        TOP_TO_BOTTOM, // 2, 1, 0
        BOTTOM_TO_TOP  // 0, 1, 2
    }

    public abstract List<List<CellInfo>> Sort(List<CellInfo> input);
}
public class ColumnCellSort : CellSort
{
    #region implemented abstracts
    /// <summary>
    /// Sorts the cells as installed in columns some may have too little or too many cells but ensures
    /// that nothing is installed in the same row unless there is too many columns or not enough.
    /// </summary>
    /// <param name="input">Cells to sort.</param>
    /// <returns>List of lists, inner lists represents in row and the outer lists representing collums.</returns>
    public override List<List<CellInfo>> Sort(List<CellInfo> input)
    {
        // Ensure all the cells are sorted first by X-axis and then by Y
        // We can then allocate the outer and inner lists and nicely generate a result.

        List<List<CellInfo>> output = new List<List<CellInfo>>();
        // NaN marks "no column started yet". NaN never equals anything, so the first cell is
        // caught by the IsNaN test rather than by the inequality test below.
        float currentX = float.NaN;
        List<CellInfo> currentCells = null;
        
        foreach (CellInfo cell in input.OrderBy((CellInfo cell) => cell.transform.localPosition.x))
        {
            if(float.IsNaN(currentX))
            {
                // First entery, ignore
                currentX = cell.transform.localPosition.x;
                currentCells = new List<CellInfo>();
            }

            // Cells belong to the same column only when their local x is exactly equal, with no
            // tolerance. For example, x values 0, 0, 10, 10, 10 give two columns of 2 and 3 cells.
            if(currentX != cell.transform.localPosition.x)
            {
                // New column
                currentX = cell.transform.localPosition.x;
                // Rows within a column are ordered by local z, not y, following CellManager's
                // sorting type.
                this.OrderBy(ref currentCells, CellManager.Instance.SortingType);
                output.Add(currentCells);
                currentCells = new List<CellInfo>();
                
            }

            currentCells.Add(cell);
        }

        // Submit the last column also.
        if (currentCells != null)
        {
            this.OrderBy(ref currentCells, CellManager.Instance.SortingType);
            output.Add(currentCells);
        }

        // Write the column and row indices back to every cell.
        for (int i = 0; i < output.Count; i++)
        {
            List<CellInfo> rows = output[i];
            for (int j = 0; j < rows.Count; j++)
            {
                // CellIndex is the row within the column, and BaseIndex is the column. Both are
                // rewritten on every sort.
                rows[j].CellIndex = j;
                rows[j].BaseIndex = i;
            }
        }

        return output;
    }
    #endregion

    /// <summary>
    /// The list is passed by ref because LINQ builds a new list, and the caller's variable must
    /// point at that sorted copy.
    /// </summary>
    private void OrderBy(ref List<CellInfo> input, CellSort.SortType sorting)
    {
        if (sorting == SortType.BOTTOM_TO_TOP)
        {
            // BOTTOM_TO_TOP puts the smallest z first, giving rows 0, 1, 2. TOP_TO_BOTTOM uses
            // descending z, giving 2, 1, 0.
            input = input.OrderBy((CellInfo cell) => cell.transform.localPosition.z).ToList();
        }
        else
        {
            input = input.OrderByDescending((CellInfo cell) => cell.transform.localPosition.z).ToList();
        }
    }
}
