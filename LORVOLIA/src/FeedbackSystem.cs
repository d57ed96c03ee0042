using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using EventType = GameEventDispatcher.EventType;

#region Notification class
/// <summary>
/// Describes a notification item.
/// </summary>
public class Feedback {
	/// <summary>
	/// Object that raised the event
	/// </summary>
	object sender;
	/// <summary>
	/// Notification message
	/// </summary>
	string message;

	/// <summary>
	/// Time for this notification to be removed from display.
	/// </summary>
	public float RemoveTime;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="sender">
	/// Object that raised the event
	/// </param>
	/// <param name="message">
	/// Notification message
	/// </param>
	public Feedback(object sender, string message) {
		this.sender = sender;
		this.message = message;
		RemoveTime = 0;
	}

	public object Sender {
		get { return sender; }
	}

	public string Message {
		get { return message; }
	}

	/// <summary>
	/// Feedback equals another if the senders and the messages are the same.
	/// </summary>
	public override bool Equals(object obj) {
		Feedback other = obj as Feedback;
		if (other == null) {
			return false;
		}
        // Senders are compared by reference and messages by string value, so the same text from
        // two different senders is not treated as a duplicate.
        return other.sender == sender && other.message == message;
	}

	public override int GetHashCode() {
		// Hashing only the message is consistent with Equals, because equal notices always share
		// the same message.
		return message.GetHashCode();
	}

}
#endregion

/// <summary>
/// Manages a queue of feedback messages and the GUI component that displays these messages.
/// </summary>
public class FeedbackSystem : MonoBehaviour, IAssetObserver {
	/// <summary>
	/// The number of messages that can be displayed at once.
	/// The number of GUI windows referenced.
	/// </summary>
	public const int NUMBER_DISPLAYED = 5;
	/// <summary>
	/// Display time for each message.
	/// </summary>
	public const float DISPLAY_TIME = 4f;
	/// <summary>
	/// The display length, added on to the duration of initial messages after a level load.
	/// </summary>
	public const float LEVEL_LOAD_DISPLAY_EXTENSION_TIME = 2.0f;

	private bool initialized = false;
	private bool hidden = false;
	/// <summary>
	/// The time when then last hide started
	/// </summary>
	private float hideStartTime;
	/// <summary>
	/// Used to start the unhiding on the next update
	/// </summary>
	private bool unhideNextUpdate = false;

	/// <summary>
	/// list of GUI_OnScreenMessage objects
	/// </summary>
	private List<GUI_OnScreenMessage> FeedbackGUIWindows = new List<GUI_OnScreenMessage>(NUMBER_DISPLAYED);
	/// <summary>
	/// Queue of feedback messages waiting to be displayed
	/// </summary>
	private Queue<Feedback> feedbackQueue = new Queue<Feedback>();

	private bool first = true;

	public void Initialise() {
        for (int i = 0; i < NUMBER_DISPLAYED; i++) {
            // One window is requested per display slot; each window is added when it arrives in
            // changeAsset, so the window list can be shorter than NUMBER_DISPLAYED for a while.
            AssetManager.Instance.GetGameObject(GUIManager.GUI_ON_SCREEN_MESSAGE_WINDOW, this);
        }

		ConnectEventHandlers();
		initialized = true;
	}

	// Update is called once per frame
	void Update() {
		if (!initialized) {
			return;
		}

		UpdateDisplayList();
	}

	/// <summary>
	/// Connects Event Handlers
	/// </summary>
	private void ConnectEventHandlers() {
		if (first) {
			first = false;
			Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeBroadcast(EventType.ADD_FEEDBACK, HandleAddFeedback);
			Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeBroadcast(EventType.LEVEL_LOAD_START, HandleLevelLoadStart);
			Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeBroadcast(EventType.LEVEL_LOADED, HandleLevelLoaded);
		}
	}

	private void HandleAddFeedback(object sender, ActionEventArgs args) {
		string message = CreateMessage(args.Data);
		Feedback feedback = new Feedback(sender, message);
		if (!InQueue(feedback)) {
			feedbackQueue.Enqueue(feedback);
		}
	}

	private void HandleLevelLoadStart(object sender, ActionEventArgs args) {
		hidden = true;
		hideStartTime = Time.time;
		foreach (GUI_OnScreenMessage window in FeedbackGUIWindows) {
			window.SetWindowVisible(false);
		}
	}

	private void HandleLevelLoaded(object sender, ActionEventArgs args) {
		if (hidden) {
			unhideNextUpdate = true;
		}
	}

	/// <summary>
	/// Gets the next feedback message to be displayed.
	/// </summary>
	private Feedback GetNextFeedback() {
		if (feedbackQueue.Count > 0) {
			return feedbackQueue.Dequeue();
		}
		return null;
	}

	private bool InQueue(Feedback feedback) {
		foreach (GUI_OnScreenMessage currentWindow in FeedbackGUIWindows) {
			if (feedback.Equals(currentWindow.CurrentFeedback)) {
				// A duplicate of a notice already on screen restarts its expiry timer, counted
				// from now.
				currentWindow.CurrentFeedback.RemoveTime = Time.time + DISPLAY_TIME;
				return true;
			}
		}
		// A duplicate that is still waiting in the queue only blocks the new one; its timer is not
		// touched.
		return feedbackQueue.Contains(feedback);
	}

	/// <summary>
	/// Update
	/// </summary>
	private void UpdateDisplayList() {
		if (unhideNextUpdate) {
			hidden = false;
			unhideNextUpdate = false;
			foreach (GUI_OnScreenMessage window in FeedbackGUIWindows) {
				Feedback feedback = window.CurrentFeedback;
				if (feedback != null) {
					window.SetWindowVisible(true);
					//Add the level load display extension time
					feedback.RemoveTime += (Time.time - (hideStartTime)) + LEVEL_LOAD_DISPLAY_EXTENSION_TIME;
				}
			}
		}

		// Also covers the time before any window has arrived.
		if (FeedbackGUIWindows.Count == 0 || hidden) {
			return;
		}

		// Remove expired item
		for (int i = 0; i < FeedbackGUIWindows.Count; i++) {
			GUI_OnScreenMessage currentWindow = FeedbackGUIWindows[i];
			if (currentWindow.CurrentFeedback != null && currentWindow.CurrentFeedback.RemoveTime < Time.time) {
				// Later notices shift down one slot and the last slot is emptied. The notice moved
				// into slot i is not checked again until the next frame.
				var n = i;
				while (n < FeedbackGUIWindows.Count - 1) {
					FeedbackGUIWindows[n].CurrentFeedback = FeedbackGUIWindows[n + 1].CurrentFeedback;
					n++;
				}
				FeedbackGUIWindows[n].CurrentFeedback = null;
			}
		}

		// Fill empty slots with waiting notices
		foreach (GUI_OnScreenMessage window in FeedbackGUIWindows) {
			if (window.CurrentFeedback == null) {
				Feedback next = GetNextFeedback();
				if (next == null) {
					break;
				}
				window.CurrentFeedback = next;
			}
		}
	}

	/// <summary>
	/// Handle Feedback Window loading and initialising
	/// </summary>
	public void changeAsset(int assetKey, UnityEngine.Object assetObj) {
        GUI_OnScreenMessage newFeedback = AbstractGUIWindow.FindInObject(assetObj) as GUI_OnScreenMessage;
        // Only assets under the requested key are kept as windows; anything else is logged and
        // ignored.
        if (newFeedback != null && assetKey == GUIManager.GUI_ON_SCREEN_MESSAGE_WINDOW) {
            if (!newFeedback.Initialise()) {
                DebugLog.Warn(newFeedback.name + " failed to initialise.");
            }
			newFeedback.SetWindowVisible(false);
			FeedbackGUIWindows.Add(newFeedback);
			// Windows persist across level loads, so their notices survive a load.
			GameObject.DontDestroyOnLoad(assetObj);
		} else {
			DebugLog.Warn("Unhandled asset object '" + assetObj + "' for key " + assetKey);
		}
	}

	private string CreateMessage(Hashtable data) {
		string message;
		// A localization key takes precedence over a raw message, and "..." is used when neither
		// is present. A value that is not a string throws on the cast.
		if (data.ContainsKey("LvKey")) {
			message = Lv.Get((string)data["LvKey"], Lv.CurrentLang).Format;
		} else if (data.ContainsKey("Message")) {
			message = (string)data["Message"];
		} else {
			message = "...";
		}
		return message;
	}
}
