/*
 * Shows, enables and triggers the previous and next page buttons for CellManager's paged cell
 * grid. The buttons appear when the cell GUI is created and there is more than one page, and hide
 * when the cell GUI is destroyed. Mouse clicks and paging keys both pass through the same
 * active-and-enabled check before PrevPage or NextPage is called.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class PagingController : UIButtonKeys6
{
    public GameObject prevPage;
    public GameObject nextPage;

    /// <summary>
    /// Set by the first SetActiveFrom in a frame and cleared in Update, so key navigation turns at
    /// most one page between two Updates.
    /// </summary>
    private bool handled2;


    // Use this for initialization
    void Start()
    {
        if (prevPage != null)
        {
            UIEventListener.Get(prevPage).onClick += SetPrevPage;
                
        }

        if (nextPage != null)
        {
            UIEventListener.Get(nextPage).onClick += SetNextPage; 
        }

        EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_CREATED, SetupButtons);
        EventSystem.GUI.SubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_DESTROY, HideButtons);
    }

    private void Update()
    {
        if (handled2)
            handled2 = false;
    }

    
    private void SetButtonEnabled(GameObject go, bool state)
    {
        if (go != null)
        {
            UIButton btn = go.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.isEnabled = state;
            }
        }
    }


    private bool IsButtonEnabled(GameObject go)
    {
        if (go != null)
        {
            UIButton btn = go.GetComponent<UIButton>();
            if (btn != null)
            {
                return btn.isEnabled;
            }
        }
        // An object without a UIButton counts as disabled, so it can never trigger paging.
        return false;
    }
    

    private void SetupButtons(object sender, ActionEventArgs args)
    {
        bool gridPaging = CellManager.Instance.GetNumPages() > 1;
        NGUITools.SetActive(prevPage, gridPaging);
        NGUITools.SetActive(nextPage, gridPaging);

        if (gridPaging)
        {
            // Pages count from 1. With 3 pages, page 1 disables prev, page 3 disables next, and
            // page 2 enables both.
            SetButtonEnabled(prevPage, CellManager.Instance.GetCurrentPage() != 1);
            SetButtonEnabled(nextPage, CellManager.Instance.GetCurrentPage() != CellManager.Instance.GetNumPages());
        }
    }

    private void HideButtons(object sender, ActionEventArgs args)
    {
        NGUITools.SetActive(prevPage, false);
        NGUITools.SetActive(nextPage, false);
    }


    private void SetPrevPage(GameObject go)
    {
        // Clicks and keys share this gate, so a hidden or disabled button cannot change the page.
        if (NGUITools.GetActive(go) && IsButtonEnabled(go))
        {
            CellManager.Instance.PrevPage();
        }
    }


    private void SetNextPage(GameObject go)
    {
        if (NGUITools.GetActive(go) && IsButtonEnabled(go))
        {
            CellManager.Instance.NextPage();
        }
    }

    private void OnDestroy()
    {
        if (prevPage != null)
        {
            UIEventListener.Get(prevPage).onClick -= SetPrevPage;   
        }

        if (nextPage != null)
        {
            UIEventListener.Get(nextPage).onClick -= SetNextPage; 
        }

        // These remove the exact handlers Start added, so a destroyed controller gets no further
        // clicks or broadcasts.
        EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_CREATED, SetupButtons);
        EventSystem.GUI.UnsubscribeBroadcast(GUIEventDispatcher.EventType.CELLGUI_ON_DESTROY, HideButtons);
    }

    public override void SetActiveFrom(UIButtonKeys6 oldButton, KeyCode key)
    {
        if (!handled2)
        {
            handled2 = true;

            // Left arrow, Insert and Delete page back; right arrow, PageUp and PageDown page
            // forward. Any other key only passes focus on.
            if (key == KeyCode.LeftArrow || key == KeyCode.Insert || key == KeyCode.Delete)
            {
                SetPrevPage(prevPage);
            }
            if (key == KeyCode.RightArrow || key == KeyCode.PageUp || key == KeyCode.PageDown)
            {
                SetNextPage(nextPage);
            }
        }

        // Focus passes to selectOnClick on every call, even when paging was skipped, with
        // KeyCode.None as the key.
        if (selectOnClick != null)
        {
            selectOnClick.SetActiveFrom(this, KeyCode.None);
        }
    }
}
