/*
 * Builds and runs a paged grid menu of CellInfo slots. InitGrid stops any running build, reads a
 * grid configuration and starts InternalInitGrid, which parses the configured x/z positions and
 * starts two coroutines. GenerateMenuSkeleton creates one container with a CellInfo and a
 * HexCellLink per position and links the neighbours; SetDataConcurrent waits for it and then asks
 * CellPager to fill the page that holds the focused data. When every cell has reported back, the
 * pager calls GridReadyCallback, which wires keyboard navigation and sets the hovered cell. Later,
 * hover and selection change through plane caster callbacks, GUI event broadcasts and the public
 * index methods, and page turns go back through the pager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;

public class CellManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy. CellInfo and the skeleton builder read the grid
	/// through it, so they see the manager that woke most recently.
	/// </summary>
	public static CellManager Instance { get; private set; }

	private List<Vector3> cellPositions;
	private Dictionary<string, GameObject> cellContainers;
	private List<CellInfo> cells;

	public List<CellInfo> CellList { get { return cells; } }
	
	/// <summary>
	/// Falls back in order from the current hover to the last hover to the selected cell, so it
	/// returns null only when all three are null. Example: after the pointer leaves every cell, the
	/// last hovered cell is still returned.
	/// </summary>
	public CellInfo HoverCell {
		get {
			if (m_hoverCell == null && m_lastHoverCell == null)
				return SelectedCell;

			if (m_hoverCell == null && m_lastHoverCell != null)
				return m_lastHoverCell;

			return m_hoverCell;
		}
		// Setting null clears only the current hover and keeps the last hovered cell.
		private set {
			m_hoverCell = value;
			if (value != null)
				m_lastHoverCell = value;
		} 
	}
	public CellInfo SelectedCell { get; private set; }

	public List<List<CellInfo>> CellStructure { get; set; }

	public int DefaultGridTemplateID;
	public CellSort.SortType SortingType;

	public bool Focus { get; set; }

	private bool axisDown = false;
	
	public Bounds GridBounds { get; private set; }

	/// <summary>
	/// Interpolation factor used to smooth axis input values.
	/// </summary>
	public float InputSmoothFactor = 0.5f;
	
	private QRCustomInputs Inputs;

	private CellInfo m_hoverCell;
	private CellInfo m_lastHoverCell;

	private CellPager pager;
	private GridConfig_DataMap currentGridSetup;
	private IDictionary<int, CellData> cellDataList;
	
	/// <summary>
	/// Data index to focus after the next fill. The InitGrid overload without data sets it to -1,
	/// which SetHoverCell in GridReadyCallback clamps to the first cell.
	/// </summary>
	private int focusedDataIndex;

	/// <summary>
	/// True while GenerateMenuSkeleton runs. SetDataConcurrent waits on it, so data is filled only
	/// after every cell exists.
	/// </summary>
	private bool isGenerating;

	/// <summary>
	/// Smoothed joystick values, kept between GetAxisDown calls.
	/// </summary>
	private float currentInVert;
	private float currentInHor;
	
	/// <summary>
	/// The number of data sets in the datalist.
	/// </summary>
	public int NumDataSets
	{
		get
		{
			return (cellDataList != null ? cellDataList.Count : 0);
		} 
	}

	private Vector3 ParsePosition(string str)
	{
		// Example: "[12.5,3]" loses its brackets, splits into "12.5" and "3" and becomes (12.5, 0,
		// 3). The invariant culture reads the dot as the decimal separator whatever the system
		// locale is.
		Regex rChoose = new Regex("[\\[\\]]");
		str = rChoose.Replace(str, string.Empty);
		
		string[] pos = str.Split(new string[] {","}, System.StringSplitOptions.None );
		if ( pos.Length != 2 ) {
			throw new CellMenuException("Positions must contain exactly 2 values (x and z). This one had "+pos.Length);
		}

		Vector3 generatedPos = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), 0, float.Parse(pos[1], CultureInfo.InvariantCulture) );
		return generatedPos;
	}
	
	private List<Vector3> GeneratePositions(string[] datamapPositions)
	{
		List<Vector3> generatedPositions = new List<Vector3>();

		// An entry with the wrong number of values is logged and skipped, so fewer cells than
		// entries can be built. Only CellMenuException is caught here.
		foreach ( string str in datamapPositions ) {
			try {
				Vector3 pos = ParsePosition(str);
				generatedPositions.Add(pos);
			} catch ( CellMenuException e ) {
				Debug.LogError( e.Message );
			}
		}

		return generatedPositions;
	} 

	private IEnumerator GenerateMenuSkeleton()
	{
		isGenerating = true;
		cells = new List<CellInfo>();

		if ( cellContainers == null ) {
			cellContainers = new Dictionary<string, GameObject>();
		}
		
		for ( int i=0; i < cellPositions.Count; i++ ) {
			string goName = "CellContainer "+i;
			// Containers are keyed by name, so a rebuild destroys any container stored under a
			// name and puts a new one in its place.
			if ( cellContainers.ContainsKey(goName) ) {
				if ( cellContainers[goName] != null ) {
					Destroy( cellContainers[goName] );
				}
				cellContainers[goName] = new GameObject("CellContainer "+i);
			} else {
				cellContainers.Add("CellContainer "+i, new GameObject("CellContainer "+i));
			}
			
			GameObject go = cellContainers[goName];
			go.transform.parent = this.transform;
			go.transform.localPosition = cellPositions[i];
			
			// The CellInfo and its hex link point at each other; LinkNeighbours later works
			// through the link.
			CellInfo info = go.AddComponent<CellInfo>();
			CellLink link = go.AddComponent<HexCellLink>();
			link.Cell = info;
			info.CellLinks = link;

			CellConfig_DataMap config = (CellConfig_DataMap)DataMapping.Instance.GetAssetDataMappingForID(currentGridSetup.GetBaseConfigID());
			
			cells.Add(info);
			
			// Yields after each cell, so the build is spread over one frame per cell.
			yield return null;
		}
		
		CellStructure = new ColumnCellSort().Sort(cells);

		Debug.Log("CellManager found " + cells.Count + " cells.");
		Debug.Log("Generated " + CellStructure.Count + " columns");

		// Example: a first column of 4 cells spaced 20 apart sums to 60; divided by the cell count
		// of 4 and multiplied by 1.1 this gives 16.5.
		float avgDistance = 0;
		for ( int j = 0; CellStructure.Count > 0 && j < CellStructure[0].Count; j++ ) {
			if ( j+1 < CellStructure[0].Count ) {
				avgDistance += Vector3.Distance(CellStructure[0][j].transform.localPosition, CellStructure[0][j+1].transform.localPosition);
			}
		}

		// There has to be a minimal distance of 10 for proper auto wrapping
		avgDistance = Mathf.Max(10, CellStructure.Count > 0 ? avgDistance / CellStructure[0].Count * 1.1f : 0); 

		Debug.Log("Avg cell distance: " + avgDistance);

		// Neighbour links wrap around the edges only when all data fits on one page. GetNumPages
		// counts pages against the cell list that is complete at this point.
		bool wrapAround = (GetNumPages() == 1);
		for (int j = 0; j < cells.Count; j++) {
			cells[j].CellLinks.LinkNeighbours( Instance.CellStructure, Instance.SortingType, avgDistance, wrapAround );
			yield return null;
		}
		
		Debug.Log("*************************** SKELETON READY!!!!! *********************************");

		// This event fires before any data is filled; SetDataConcurrent starts filling only after
		// isGenerating turns false below.
		EventSystem.GUI.TriggerEvent(this, GUIEventDispatcher.EventType.CELLGUI_SKELETON_CREATED);
		
		isGenerating = false;

		yield return null;
	}

	/// <summary>
	/// Initializes the menu grid based on a grid datamap id which needs to be given in the scene gamedata.
	/// CellManager just sets and shows default cellconfigs for showing the grid rooms.
	/// </summary>
	public void InitGrid( int gridConfigId )
	{
		// Stopping first clears the old grid and stops any running build, so an earlier build does
		// not keep working on the containers.
		StopGridBuild();
		
		IDataMap map = DataMapping.Instance.GetAssetDataMappingForID(gridConfigId);
		currentGridSetup = map as GridConfig_DataMap;
		// A wrong id is only logged; InternalInitGrid then builds no cells because
		// currentGridSetup is null.
		if ( currentGridSetup == null ) {
			Debug.LogError("Could not create Grid, GridSetup ID " + gridConfigId + " is wrong!");
		}

		cellDataList = new Dictionary<int, CellData>();
		focusedDataIndex = -1;
		
		// Started by name so that the string StopCoroutine calls in StopGridBuild can stop it; in
		// Unity those calls only stop coroutines that were started by name.
		StartCoroutine("InternalInitGrid");
	}

	/// <summary>
	/// Builds (async) a CellMenu grid using the given grid datamap id with the given data.
	/// </summary>
	public void InitGrid( IDictionary<int, CellData> datalist, int focusedIndex, int gridConfigId )
	{
		StopGridBuild();
		
		IDataMap map = DataMapping.Instance.GetAssetDataMappingForID(gridConfigId);
		currentGridSetup = map as GridConfig_DataMap;
		if ( currentGridSetup == null ) {
			Debug.LogError("Could not create Grid, GridSetup ID " + gridConfigId + " is wrong!");
		}
		
		cellDataList = datalist;
		if ( cellDataList == null ) {
			cellDataList = new Dictionary<int, CellData>();
		}
		
		focusedDataIndex = focusedIndex;
		
		StartCoroutine("InternalInitGrid");
	}

	/// <summary>
	/// Stops the grid build and destroys any gridobjects created until that moment.
	/// </summary>
	public void StopGridBuild()
	{
		StopCoroutine("GenerateMenuSkeleton");
		StopCoroutine("SetDataConcurrent");
		StopCoroutine("InternalInitGrid");

		DestroyAndClearGrid();
	}

	private void DestroyAndClearGrid()
	{
		// Fired on every stop, even when no grid has been built yet.
		EventSystem.GUI.TriggerEvent(this, GUIEventDispatcher.EventType.CELLGUI_ON_DESTROY);
		
		if ( cellContainers != null ) {
			foreach ( string key in cellContainers.Keys ) {
				Destroy( cellContainers[key] );
			}
			
			if ( cellContainers != null ) {
				cellContainers.Clear();
			}
			
			// The lists are cleared in place, so any code holding CellList or CellStructure sees
			// them empty.
			if ( CellList != null ) {
				CellList.Clear();
			}
			
			if ( CellStructure != null ) {
				CellStructure.Clear();
			}	
		}
		
		HoverCell = null;
		SelectedCell = null;
	}
		
	private IEnumerator InternalInitGrid()
	{
		if ( cellContainers != null ) {
			foreach ( string key in cellContainers.Keys ) {
				// Destroys one container per frame.
				Destroy( cellContainers[key] );
				yield return null;
			}
			cellContainers = new Dictionary<string, GameObject>();
			
			if ( CellList != null ) {
				CellList.Clear();
			}
			
			if ( CellStructure != null ) {
				CellStructure.Clear();
			}
		}
		
		HoverCell = null;
		SelectedCell = null;
		
		if ( currentGridSetup != null ) {
			cellPositions = GeneratePositions( currentGridSetup.GetPositions() );
			// GenerateMenuSkeleton is started first and runs up to its first yield at once, which
			// sets isGenerating to true before SetDataConcurrent first checks it.
			StartCoroutine("GenerateMenuSkeleton");
			StartCoroutine("SetDataConcurrent");
		}
	}

	/// <summary>
	/// Gets the current page.
	/// </summary>
	/// <returns>The current page.</returns>
	public int GetCurrentPage()
	{
		return pager.CurrentPage;
	}
	
	public int GetNumPages()
	{
		return pager.GetNumPages();
	}
	
	public void SetPage( int page )
	{	
		// The focus keeps the same slot position on the new page; see GetDataIndexAfterPageTurn.
		focusedDataIndex = GetDataIndexAfterPageTurn(page - pager.CurrentPage);
		ResetCellStates();	
		pager.SetPage( page, cellDataList );
	}
	
	public void NextPage()
	{
		focusedDataIndex = GetDataIndexAfterPageTurn(1);
		// Clears the selection and hover of the old page before the pager refills the cells.
		ResetCellStates();
		pager.SetNextPage(cellDataList);
	}
	
	public void PrevPage()
	{
		focusedDataIndex = GetDataIndexAfterPageTurn(-1);
		ResetCellStates();
		pager.SetPrevPage(cellDataList);
	}
	
	/// <summary>
	/// Example: page 2 with 12 cells starts at data index 12. Hovering cell 3 and turning one page
	/// forward gives 12 + 3 + 12 = 27, the same slot on page 3. With no hovered cell, slot 0 is
	/// used.
	/// </summary>
	private int GetDataIndexAfterPageTurn(int pageDiff)
	{
		int dataIndex = pager.GetPageStartIndex(); // start index of the current page
		dataIndex += (HoverCell != null ? HoverCell.CellIndex : 0); // the cell that is on the same position as the currently hovered
		
		int fillables = (cells != null ? cells.Count : 0); // cells per page
		
		dataIndex += pageDiff * fillables;
		
		return dataIndex;
	}
	
	protected IEnumerator SetDataConcurrent()
	{
		while ( isGenerating ) {
			yield return null;
		}
	
		// Example: with 12 cells per page, data index 12 gives ceil(13/12) = page 2.
		int page = pager.GetPageForIndex(focusedDataIndex);
		pager.SetPage(page, cellDataList);
	}

	/// <summary>
	/// Resets any cells selected and highlighted.
	/// </summary>
	public void ResetCellStates()
	{
		if ( SelectedCell != null ) {
			SelectedCell.SetState( CellInfo.CellState.STANDARD, false );
		}
		
		SelectedCell = null;
		m_hoverCell = null;
		m_lastHoverCell = null;
		
		// NGUI's selection is cleared only when it points at one of this grid's prefabs; a
		// selection elsewhere in the UI is left alone.
		if ( IsACellSelected() ) { // deselect cell
			UICamera.selectedObject = null;
		}
	}

	private bool IsACellSelected()
	{
		foreach ( CellInfo cell in cells ) {
			if ( cell.CurrentlyAttachedCell != null && cell.CurrentlyAttachedCell == UICamera.selectedObject ) {
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Sets the cell getting the sent index as highlighted when hovered.
	/// </summary>
	public void SetHoverCell( int dataIndex )
	{
		if ( cells == null ) {
			return;
		}

		// Example: a page start of 24 and data index 30 give cell 6. Indices outside the page are
		// clamped to the first or last cell, so -1 on page 1 gives cell 0.
		int cellIndex = dataIndex - pager.GetPageStartIndex();
		cellIndex = Mathf.Clamp(cellIndex, 0, cells.Count-1);

		SetHoverCell( cells[cellIndex] );
	}
	
	private void SetHoverCell( CellInfo cell )
	{
		CellInfo candidate = cell;
		// An empty slot passes the hover to the first populated cell in list order; if no cell is
		// populated, the empty cell stays the candidate.
		if ( !candidate.IsPopulated ) { // find another cell if the hovered one contains no content
			foreach ( CellInfo cellInfo in cells ) {
				if ( cellInfo.IsPopulated ) {
					candidate = cellInfo;
					break;
				}
			}
		}
		
		// Hover changes only to an active prefab that NGUI does not have selected, so a selected
		// cell keeps its look.
		if ( NGUITools.GetActive(candidate.CurrentlyAttachedCell)
		     && candidate.CurrentlyAttachedCell != UICamera.selectedObject ) {
			HoverCell = candidate;
			
			foreach ( CellInfo cellInfo in cells ) {
				// Every cell receives an event: the hovered cell gets MOUSE_OVER and all others
				// get MOUSE_OUT, and in modal mode every cell gets MOUSE_OUT.
				cellInfo.SetState( ( cellInfo == HoverCell && !Game.Instance.GuiManager.IsInModalMode ) ? CellInfo.CellState.MOUSE_OVER : CellInfo.CellState.MOUSE_OUT, true );
			}
		}
	}

	/// <summary>
	/// Handles a cell getting hovered by mouse.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="args">Arguments.</param>
	void OnCellHovered (object sender, ActionEventArgs args)
	{
		// Subscribed in Awake. The sender is the prefab's CellAccess, whose Info was set in
		// CellInfo.changeAsset; this handler only records the hover and sends no state.
		CellAccess senderAccess = sender as CellAccess;
		if ( senderAccess != null && senderAccess.Info != null ) {
			HoverCell = senderAccess.Info;
		}
	}

	/// <summary>
	/// Handles a cell getting selected and deselecting the previous one.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="args">Arguments.</param>
	void OnCellActivated (object sender, ActionEventArgs args)
	{
		CellAccess senderAccess = sender as CellAccess;
		if ( senderAccess != null && senderAccess.Info != null ) {
			SelectedCell = senderAccess.Info;
			
			// The other cells animate back without firing events, so no further messages go out;
			// outside modal mode the hovered cell keeps its hover look.
			foreach ( CellInfo cell in cells ) {
				if ( cell != SelectedCell ) {
					cell.SetState( ( cell == HoverCell && !Game.Instance.GuiManager.IsInModalMode ) ? CellInfo.CellState.MOUSE_OVER : CellInfo.CellState.STANDARD, false );
				}
			}
		}
	}

	/// <summary>
	/// Sets a cell for the given data position index to visually appear selected.
	/// </summary>
	public void SetHighlightedCell( int dataIndex)
	{
		// Unlike SetHoverCell, an index outside the current page is ignored instead of clamped.
		int cellIndex = dataIndex - pager.GetPageStartIndex();
		if ( cells == null || cellIndex < 0 || cellIndex >= cells.Count ) {
			return;
		}
		
		SetSelectedCell( cells[cellIndex], false );
	}
	
	/// <summary>
	/// Fakes a cell selected by keyboard with the cell at the given position index.
	/// </summary>
	public void SelectCell( int cellIndex )
	{
		if ( cells == null || cellIndex < 0 || cellIndex >= cells.Count ) {
			return;
		}
		
		// Fires the event, so the prefab receives OnClick as it would from a real click;
		// SetHighlightedCell only animates.
		SetSelectedCell( cells[cellIndex], true );
	}
	
	void SetSelectedCell(CellInfo cell, bool fireEvent )
	{
		// A cell whose prefab is not active is not selected.
		if ( NGUITools.GetActive( cell.CurrentlyAttachedCell ) ) {
			SelectedCell = cell;
			SelectedCell.SetState( CellInfo.CellState.SELECTED, fireEvent );
		}
	}

	/// <summary>
	/// Called when the cellmanager is finished building the grid up.
	/// </summary>
	private void GridReadyCallback()
	{
		Debug.Log("*************************** GRID READY!!!!! *********************************");
		// The bounds start as a zero-size box at the manager's position and grow to take in each
		// ready cell's collider bounds.
		Bounds bounds = new Bounds(transform.position, Vector3.zero);

		UIButtonKeysContainer container = null;
		if ( GridLoader.Instance != null && GridLoader.Instance.Caster != null ) {
			container = GridLoader.Instance.Caster.gameObject.GetComponent<UIButtonKeysContainer>();
		}
		
		foreach ( CellInfo cell in cells ) {
			if ( cell.IsReady ) {
				bounds.Encapsulate(cell.CellBounds);

				// Only populated cells with an attached prefab get keys; a neighbour that is empty
				// or missing yields null and leaves that direction unset.
				UIButtonKeys6 keys = GetKeysForCell(cell.CellLinks);
				if ( keys != null ) {
					keys.sixway = true;
					keys.selectOnLeft = GetKeysForCell(cell.CellLinks.GetNeighbour(CellLink.Direction.TOP_LEFT));
					keys.selectOnUp = GetKeysForCell(cell.CellLinks.GetNeighbour(CellLink.Direction.TOP));
					keys.selectOnRight = GetKeysForCell(cell.CellLinks.GetNeighbour(CellLink.Direction.TOP_RIGHT));
					keys.selectOnRightDown = GetKeysForCell(cell.CellLinks.GetNeighbour(CellLink.Direction.BOTTOM_RIGHT));
					keys.selectOnDown = GetKeysForCell(cell.CellLinks.GetNeighbour(CellLink.Direction.BOTTOM));
					keys.selectOnLeftDown = GetKeysForCell(cell.CellLinks.GetNeighbour(CellLink.Direction.BOTTOM_LEFT));

					// On the last column, missing right-side targets point at the caster's
					// container, and on the first column missing left-side targets do, so
					// navigation can leave the grid there. The container can itself be null.
					if (cell.BaseIndex == (CellStructure.Count-1)) {
						if ( keys.selectOnRight == null ) {
							keys.selectOnRight = container;
						}
						if ( keys.selectOnRightDown == null) {
							keys.selectOnRightDown = container;
						}
					}
                    
					if (cell.BaseIndex == 0) {
						if ( keys.selectOnLeft == null ) {
							keys.selectOnLeft = container;
						}
						if ( keys.selectOnLeftDown == null) {
							keys.selectOnLeftDown = container;
						}
					}
				}
			}
		}

		GridBounds = bounds;
		
		if ( container != null ) {
			// Collects the keys of all child prefabs, including the components added above.
			UIButtonKeys6[] buttons = Instance.gameObject.GetComponentsInChildren<UIButtonKeys6>();
			container.SetButtons(buttons);
		}
		
		// Runs after the keys are wired, so the first hover lands on a cell that is already
		// connected.
		SetHoverCell(focusedDataIndex);
				
		EventSystem.GUI.TriggerEvent(this, GUIEventDispatcher.EventType.CELLGUI_ON_CREATED);	
	}
	
	private UIButtonKeys6 GetKeysForCell(CellLink c)
	{
		if ( c != null && c.Cell != null && c.Cell.IsPopulated && c.Cell.CurrentlyAttachedCell != null ) {
			UIButtonKeys6 keys = c.Cell.CurrentlyAttachedCell.GetComponent<UIButtonKeys6>();
			if ( keys == null ) {
				keys = c.Cell.CurrentlyAttachedCell.AddComponent<UIButtonKeys6>();
			}	

			return keys;
		}
		
		return null;
	}

	public void Awake()
	{
		Instance = this;
		
		pager = new CellPager(this);
		// Each completed fill, including every page turn, runs GridReadyCallback again.
		pager.OnPagingDone += GridReadyCallback;

		// Subscribing here and unsubscribing in OnDestroy ties the handlers to this object's
		// lifetime.
		EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_HOVER_OVER, OnCellHovered);
		EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ACTION, OnCellActivated);
	}

	public void OnDestroy()
	{
		Instance = null;
		
		pager.OnPagingDone -= GridReadyCallback;
		
		EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_HOVER_OVER, OnCellHovered);
		EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ACTION, OnCellActivated);
	}

	public void Start()
	{
		// Assigning replaces whatever handlers the plane caster had before.
		PlaneCaster.OnPlaneObjectHit = MouseHandleRayHit;
		PlaneCaster.OnPlaneObjectMiss = MouseHandleHitNothing;
		
		// Takes effect only when cells were built before Start ran.
		if ( HoverCell == null && cells != null && cells.Count > 0 )
		{
			SetHoverCell(0);
		}
		
		Inputs = Game.Instance.CustomInput;
		Focus = true;
		
		Debug.Log("***** CellManager started");
	}

	/// <summary>
	/// Called from raycaster if plane hit with object.
	/// </summary>
	void MouseHandleRayHit(Hashtable args)
	{
		if ( !Focus ) {
			return;
		}
		
		CellInfo info = args["cellinfo"] as CellInfo;
		bool leftClick = (bool)args["leftclicked"];
		
		Vector3 newMouse = Input.mousePosition;
		
		if ( info == null ) {
			Debug.LogWarning("Got no mouse input info from plane caster!");
			return;
		}
		
		// Trace: after the pointer moves, the first call only records the new position and
		// returns. The next call at the same position finds it differs from lastScreenMouse and
		// sets the hover, and later calls at that position do not set it again.
		if ( newMouse != lastMouse ) {
			lastMouse = newMouse;
			return;
		}
		
		lastMouse = newMouse;
		
		Vector3 newScreenMouse = Input.mousePosition;
		if ( newScreenMouse != lastScreenMouse ) {
			lastScreenMouse = newScreenMouse;
			
			// only set cell hovered on actual mouse move, not when free cam is used
			SetHoverCell( info );
		}
		
		// A left click selects the cell only when its clicks are enabled and it is not already
		// selected.
		if ( leftClick && !info.ClickDisabled && SelectedCell != info ) {
			SetSelectedCell( info, true );
		}
	}
	
	/// <summary>
	/// Called from raycaster if no object was hit.
	/// </summary>
	void MouseHandleHitNothing()
	{
		if ( !Focus ) {
			return;
		}
		
		// save last hovered cell
		if ( m_hoverCell != null ) {
			m_lastHoverCell = m_hoverCell;
		}
	}

	private Vector3 lastMouse;
	private Vector3 lastScreenMouse;

	/// <summary>
	/// Calculates the pressed axis direction with an additional smooth option between two inputs.
	/// </summary>
	/// <returns>The axis down as a vector2</returns>
	private Vector2 GetAxisDown() {
		if ( !Focus ) {
			return Vector2.zero;
		}
		
		float inVert = QRCustomInputs.VerticalJoyAxisValue();
		float inHor = QRCustomInputs.HorizontalJoyAxisValue();
		
		// Mathf.SmoothStep with a factor of 0.5 moves halfway each call. Example: a current value
		// of 0 and an input of 1 become 0.5, then 0.75.
		currentInVert = Mathf.SmoothStep(currentInVert, inVert, InputSmoothFactor);
		currentInHor = Mathf.SmoothStep(currentInHor, inHor, InputSmoothFactor );
		
		bool newAxisDown = ( QRCustomInputs.VerticalJoyAxisSet() || QRCustomInputs.HorizontalJoyAxisSet() );
		
		// axisDown records whether either axis was set on the last call.
		if ( newAxisDown && !axisDown ) {
			axisDown = true;
		}
		if ( !newAxisDown && axisDown ) {
			axisDown = false;
		}
		
		return new Vector2(currentInHor, currentInVert);
	}
}
