/*
 * Fills the manager's cells page by page from a dictionary keyed by data index. SetPage clamps the
 * page, then FillCells gives each cell the entry at the page start plus its position, or clears
 * the cell. Every cell reports back once through BackReporter, and after the last report
 * OnPagingDone fires and the pager accepts new requests; while a fill is pending, SetPage refuses.
 * The number of cells per page is always the manager's current cell count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains logic for paging in the cells from a given datalist. Handles no further user actions
/// triggering this process and calls a callback whenever it's done tweening.
/// Emits the event OnPagingDone to anyone interested. 
/// </summary>
public class CellPager
{
	/// <summary>
	/// The current page, clamped to the number of pages needed to show all available data.
	/// </summary>
	public int CurrentPage {
		// Each read clamps the stored page again, because the page count changes when the data or
		// the cell count changes.
		get {
			CurrentPage = currPage;
			return currPage;
		}
		
		private set {
			currPage = Mathf.Clamp(value, 1, GetNumPages());
		}
	}
	private int currPage = 1;

	/// <summary>
	/// Raised once per completed fill, or directly when there is no data; CellManager attaches
	/// GridReadyCallback here.
	/// </summary>
	public Action OnPagingDone;
	
	private CellManager manager;
	
	// used to check the backs of cells and their callbacks
	private int reportedBack = 0;
	
	// doing a paging operation right now?
	private bool isTransitioning = false;

	public CellPager( CellManager manager)
	{
		this.manager = manager;
	}

    /// <summary>
    /// Example: with 12 cells, the twelfth report resets the counter, clears the transition flag
    /// and raises OnPagingDone.
    /// </summary>
    private void BackReporter()
    {
        reportedBack++;
        if (reportedBack >= GetCellsPerPage() )
        {
			reportedBack = 0;
			isTransitioning = false;
			
			if ( OnPagingDone != null ) {
				OnPagingDone();
			}
		}
	}

	/// <summary>
	/// Gets the page index the given datalist index needs for being displayed.
	/// </summary>
	/// <param name="dataIndex">The index in the datalist</param>
	/// <returns>Page index</returns>
	public int GetPageForIndex(int dataIndex)
	{
		int cellNum = GetCellsPerPage();
		
		if ( cellNum > 0 ) {
			return Mathf.CeilToInt((float)(dataIndex+1) / cellNum);
		} else {
			Debug.LogWarning("There are no cells per page set up. Can't calculate page for data index!");
			return -1;
		}
	}
	
	private int GetCellsPerPage()
	{
		return (manager.CellList != null ? manager.CellList.Count : 0);
	}
	
	/// <summary>
	/// Gets the max number of pages needed to display all sets from the celldata holder.
	/// </summary>
	/// <returns>The max number of pages.</returns>
	public int GetNumPages()
	{
		int fillables = GetCellsPerPage();
		
		// Example: 25 data sets on 12 cells give ceil(25/12) = 3 pages.
		return Mathf.CeilToInt( (float)manager.NumDataSets / fillables );
	}

	public int GetPageStartIndex()
	{
		// Example: page 3 with 12 cells starts at data index 24.
		return (CurrentPage-1) * GetCellsPerPage();
	}

	private void FillCells(IDictionary<int,CellData> celldata)
	{
		isTransitioning = true;
        reportedBack = 0;

        List<CellInfo> cells = manager.CellList;
		int startIndex = GetPageStartIndex();
		
		for ( int i = 0; i < cells.Count; i++ ) {
			CellData data = null;
			
			// CellIndex is the cell's position on the page; CellInfo.changeAsset uses it to check
			// that it is still in the manager's list.
			cells[i].CellIndex = i;

			// A missing key clears the cell and reports at once; a present key reports when the
			// cell's data or its new prefab is ready.
			if ( celldata.TryGetValue(i+startIndex, out data)  ) {
                cells[i].SetData(data, BackReporter);
			} else {
                cells[i].Clear();
                BackReporter();
            }
		}
	}
	
	public bool SetPage(int page, IDictionary<int,CellData> celldata)
	{
		// Only one fill runs at a time; the flag is cleared by the last report in BackReporter.
		if ( isTransitioning ) {
			Debug.LogWarning("Cannot page through, a different paging is currently being executed!");
			return false;
		}

		CurrentPage = page;
		int dataLength = (celldata != null ? celldata.Count : 0);
				
		Debug.Log("All data: " + dataLength + ", pages: " + GetNumPages() + ", current page: " + CurrentPage + ", fillables: " + GetCellsPerPage() );
				
		if ( dataLength == 0 ) {
			Debug.LogWarning("CellPager: Datasize is zero, there will be no visible cells!");
			
			if ( OnPagingDone != null ) {
				OnPagingDone(); // there is no data we will get no backs, so no tween will happen, but we call back from here
			}
		} else {
			FillCells(celldata);
		}
				
		return true;
	}
	
	public bool SetPrevPage(IDictionary<int,CellData> celldata)
	{
		// Going below the first page or past the last is clamped by CurrentPage, so the same page
		// is filled again.
		int newPage = CurrentPage-1;
		return SetPage(newPage, celldata);
	}
	
	public bool SetNextPage(IDictionary<int,CellData> celldata)
	{					
		int newPage = CurrentPage+1;
		return SetPage(newPage, celldata);
	}
}
