using UnityEngine;

/// <summary>
/// This script causes the given action to have the same effect as clicking on the button to which the script is attahced
/// </summary>
[AddComponentMenu("Game/UI/Button Action Binding")]
public class UIButtonActionBinding : MonoBehaviour
{
	// Note, these must be public so they are serialized
    public QRCustomInputs.InputKeys action; //the action to perform like a button click
    /// <summary>
    /// An empty array makes the binding active on every container.
    /// </summary>
    public UIButtonKeysContainer[] requiredContainers; //note that an empty array is the same as.. on all button containers

	/// <summary>
	/// Holds the container from the previous frame, since it is only updated at the end of Update.
	/// </summary>
	private UIButtonKeysContainer activeContainer;

    /// <summary>
    /// Turns key presses into NGUI press and click messages on this object, as a mouse click would.
    /// </summary>
    void Update()
    {

        // If an object is selected, ignore input for the submit key
        if (this.action == QRCustomInputs.InputKeys.InternalSubmitKey && UICamera.selectedObject != null)
            return;
		
        // Typing into an input field must not trigger button shortcuts.
        if (!UICamera.inputHasFocus)
        {
            if (this.requiredContainers.Length == 0 || System.Array.IndexOf(this.requiredContainers, this.activeContainer) >= 0)
            {
                // A disabled collider marks the button as inactive, so the key is ignored too.
                if (this.collider == null || this.collider.enabled)
                {
                    if (QRCustomInputs.IsActionDown(this.action))
                    {
                        this.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    }

                    // Click is sent only on key release, after the release press message, as with
                    // a real button.
                    if (QRCustomInputs.IsActionUp(this.action))
                    {
                        this.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                        this.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        // Updated after the checks, so a container change takes effect one frame later.
        this.activeContainer = UIButtonKeysContainer.LastUsedContainer;
    }
}
