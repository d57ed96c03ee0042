/*
 * Shows one feedback message in a child label. Setting CurrentFeedback to null hides the window; a
 * non-null value shows it, copies its message when the label text differs, and, if no removal time
 * is set, stamps one four seconds ahead. Each assignment also reapplies the layer captured in
 * Awake.
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;

public class GUI_OnScreenMessage : AbstractGUIWindow    
{
    private static int myLayer;

    private UILabel label;
    private Feedback currentFeedback;
	
    public Feedback CurrentFeedback
    {
	    get
	    {
		    return this.currentFeedback;
	    }
	    set
	    {
		    this.currentFeedback = value;
            if ( value == null )
            {
                SetWindowVisible(false);
            }
            else
            {
                SetWindowVisible(true);			
                //only update text on change
                if ( value.Message != label.text )
                {
                    label.text = value.Message;					                
                }
                //set time to remove message
                if ( value.RemoveTime == 0f )
                {
                    // A RemoveTime of 0 means none was set; e.g. a message assigned at Time.time
                    // 10 gets RemoveTime 14.
                    value.RemoveTime = Time.time + 4f;
                }
            }
		    this.gameObject.layer = myLayer; 
	    }
    }


    protected override void Awake()
    {
        base.Awake();
        // myLayer is static, so it is shared by every instance and each Awake overwrites it.
        myLayer = this.gameObject.layer;
    }


    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();
        label = GetComponentInChildren<UILabel>();
    }


    protected override void ConnectEventHandlers() {}
    protected override void DisConnectEventHandlers() {}
}
