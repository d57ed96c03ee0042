/*
 * Keeps one grid slot of the cell menu: it holds the slot's indices, loads the prefab that shows
 * the slot's data through AssetManager, parents that prefab under itself and passes hover and
 * click states on to it. SetBaseConfig or SetData request a prefab, and the asset arrives later in
 * changeAsset. changeAsset replaces the previously attached object and then runs the ready
 * callback that SetData stored. When the prefab does not change, SetData runs that callback at
 * once instead. CellManager owns the list these slots live in, and changeAsset checks that list to
 * drop assets that arrive for a slot that has been replaced.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using UnityEngine;

/// <summary>
/// Holds information on the relative position of a cell and and to the all cells list.
/// </summary>
public class CellInfo : MonoBehaviour, IAssetObserver
{
	/// <summary>
	/// States passed to SetState. When an event is fired, only MOUSE_OVER, MOUSE_OUT and SELECTED
	/// send a message to the prefab; STANDARD sends nothing.
	/// </summary>
	public enum CellState
	{
		STANDARD,
		MOUSE_OVER,
		MOUSE_OUT,
		SELECTED
	}
	
	public object EventData { get; set; }

	/// <summary>
	/// Sends a message to the attached cell if an event should be fired,
	/// otherwise lets the cell animation show the state change.
	/// </summary>
	/// <param name="state">The state this cell was put into after calling SetState</param>
	/// <param name="fireEvent">Should this cell fire an event when set to this state?</param>
	public void SetState(CellState state, bool fireEvent)
	{
		// A fired event goes to the attached prefab as a message and the animation is not played;
		// without an event only the animation runs, so callers pick one of the two.
		if ( fireEvent )
		{
			FireEvent(state);
		} else if ( cellAnimation != null ) {
			cellAnimation.AnimateStateChange(state);
		}
	}
	
	/// <summary>
	/// The index of the CellInfo in the current list containing all cells.
	/// </summary>
	public int CellIndex { get; set; }

	/// <summary>
	/// The index of the CellInfo in the 2 dimensional list containing all cell columns.
	/// </summary>
	public int BaseIndex { get; set; }

	/// <summary>
	/// Does this cell contain valid data information?
	/// </summary>
	public bool IsPopulated { get; protected set; }
	
	/// <summary>
	/// Has the cell finished setting up its data?
	/// </summary>
	public bool IsReady { get; protected set; }

	/// <summary>
	/// Taken from the attached prefab in changeAsset and null until the first prefab arrives, so
	/// SetState without an event does nothing before then.
	/// </summary>
	private CellAnimation cellAnimation;
	private CellData cellData;

	public CellLink CellLinks { get; set; }

	public Bounds CellBounds { get; private set; }

	public bool ClickDisabled { get; private set; }
	
	public CellAnimation CellAnimation { get { return cellAnimation; }}

	public GameObject CurrentlyAttachedCell { get { return currentlyAttachedCell; }}

	private CellConfig_DataMap baseConfig;

	private GameObject currentlyAttachedCell;
	/// <summary>
	/// Starts at 0, so SetData loads a prefab only for ids above 0 that differ from the last
	/// requested one.
	/// </summary>
	private int currentPrefabId;
	
	/// <summary>
	/// Ready callback stored by SetData. It is run either directly by SetData or later by
	/// changeAsset, once the requested prefab is attached.
	/// </summary>
	private System.Action dataSetSuccess;

	public void SetBaseConfig(CellConfig_DataMap cfg, int defaultCellPrefab)
	{
		baseConfig = cfg;
		// The default prefab arrives through changeAsset; unless SetData has run first, cellData
		// is still null then, so the new object is attached without data.
		AssetManager.Instance.GetGameObject(defaultCellPrefab, this);
	}

	public void SetData(CellData data, System.Action callback)
	{
		IsReady = false;
		dataSetSuccess = callback;
		
		ClickDisabled = data.ClickDisabled;

		if ( data.EventData != null ) {
			EventData = data.EventData;
			IsPopulated = true;
		} else {
			IsPopulated = false;
		}

		SetState(CellState.STANDARD, false);

		bool shortcut = false;
		// The current prefab receives the new data first, so it shows that data even when a
		// different prefab is requested below.
		if ( currentlyAttachedCell != null ) {
			CellAccess access = currentlyAttachedCell.GetComponent<CellAccess>();
			access.SetData(data); 
			access.PrepareForSwitch();
		}
		
		// Example: a cell showing prefab 5 that gets data with CellPrefabId 5 or 0 keeps its
		// prefab and reports ready at once. Data with id 7 requests prefab 7 and reports ready
		// only from changeAsset.
		if (data.CellPrefabId > 0 &&  currentPrefabId != data.CellPrefabId)
		{
			// cellData is stored only here, where a new prefab is requested, because changeAsset
			// uses it to fill the new object.
			cellData = data;
			currentPrefabId = data.CellPrefabId;
			AssetManager.Instance.GetGameObject(data.CellPrefabId, this);		
		}
		else 
		{
			shortcut = true;
		}
		
		if (shortcut) 
		{
			if (dataSetSuccess != null)
			{
				dataSetSuccess();
			}
			IsReady = true;
		}
	}

	/// <summary>
	/// Empties a cell of any content.
	/// </summary>
	public void Clear()
	{
		IsPopulated = false;
		EventData = null;

		// tell prefab we are not used anymore
		if ( currentlyAttachedCell != null ) {
			CellAccess access = currentlyAttachedCell.GetComponent<CellAccess>();
			access.Clear();
			access.PrepareForSwitch();
		}
	}

	/// <summary>
	/// Implementation of IAssetObserver
	/// </summary>
	/// <param name="key">The asset ID of the requested object</param>
	/// <param name="go">The requested object itself</param>
	public void changeAsset( int key, UnityEngine.Object go )
	{
		GameObject obj = go as GameObject;
		if ( obj == null ) {
			throw new CellMenuException("Provided object was not a GameObject. It cannot be attached to the Cell.");
		}

		NGUIExtensions.ReloadNGUIReferences(obj);

		// new objects sets itself as child of cell
		obj.transform.parent = transform;
		// reset position just in case
		obj.transform.localPosition = Vector3.zero;
		
		// ensure cell system related components			
		CellAccess access = obj.GetComponent<CellAccess>();

		if ( access == null ) {
			throw new CellMenuException("Provided GameObject has no CellAcess attached. Can not set cell configuration.");
		}

		// If the grid was rebuilt while this asset was loading, the manager's list holds a
		// different CellInfo at this index. The loaded object is then destroyed and the method
		// returns before the ready callback runs. An empty list or an index past its end passes
		// this check.
		if (CellManager.Instance.CellList.Count != 0 && CellManager.Instance.CellList.Count > CellIndex && 
			CellManager.Instance.CellList[CellIndex] != this)
        {
			UnityEngine.Object.Destroy(go);
			return;
		}

		// Info is set before SetData and PrepareForSwitch, so the prefab can reach this CellInfo
		// while it sets itself up. CellManager's hover and action handlers also read Info from the
		// event sender.
		access.Info = this;
		if ( cellData != null ) {
			access.SetData(cellData);
		}
		// tell the new gameobject prefab to finish setup
		access.PrepareForSwitch();

		if ( cellData != null ) {
			EventData = cellData.EventData;
		}

		// Passed to the animation as the handler for the end of its load start, or called directly
		// when there is no animation. AnimateLoadFinished therefore runs only when a CellAnimation
		// exists.
		UITweener.OnFinished callback = (UITweener tweener) => {
			if ( cellAnimation != null ) {
				cellAnimation.AnimateLoadFinished(null);
			}
			return;
		};

		// The old object is unparented before Destroy because Unity destroys it only at the end of
		// the frame, and until then it would still count as a child of this cell.
		if ( currentlyAttachedCell != null ) {
			currentlyAttachedCell.transform.parent = null;
			Destroy(currentlyAttachedCell);
		}

		currentlyAttachedCell = obj;

		cellAnimation = obj.GetComponent<CellAnimation>();
		// Reads the world bounds of the prefab's collider; CellManager merges these bounds into
		// GridBounds.
		CellBounds = obj.collider.bounds;
		if ( cellAnimation == null ) {
			Debug.LogWarning("CellInfo has no animation object attached. It will not animate!");
			callback(null);
		} else {
			cellAnimation.AnimateLoadStart(callback);
		}
		
		// IsReady is set before the callback runs. The callback can be the pager's counter, which
		// can start GridReadyCallback, and that method only uses cells whose IsReady is true.
		IsReady = true;
		
		if (dataSetSuccess != null)
        {
			dataSetSuccess();
		} else
        {
			Debug.LogWarning("There is no ready-callback for "+obj.gameObject.name);
		}

	}

	/// <summary>
	/// SendMessage with DontRequireReceiver skips a prefab that has no OnHover or OnClick handler
	/// without raising an error; with no prefab attached nothing is sent.
	/// </summary>
	private void FireEvent(CellState state)
	{
		if ( currentlyAttachedCell != null ) {
			switch ( state ) {
			case CellState.MOUSE_OUT:
				currentlyAttachedCell.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
				break;
			case CellState.MOUSE_OVER:
				currentlyAttachedCell.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
				break;
			case CellState.SELECTED:
				currentlyAttachedCell.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
	}
}
