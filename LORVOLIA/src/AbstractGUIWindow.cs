using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Lang;

/// <summary>
/// Base of the NGUI windows. A window is set up once by Initialise (objects, language labels,
/// event handlers) and shown or hidden by SetWindowVisible. Windows lying loose in the scene and
/// modal windows are handed to GUIManager through the attach/detach window events.
/// </summary>
public abstract class AbstractGUIWindow : MonoBehaviour
{
	public bool initialised;

	/// <summary>
	/// A modal window is attached to the modal panel while it is shown and detached when hidden.
	/// </summary>
	public bool modalWindow;

	/// <summary>
	/// Labels that react to a click (OnLabelClick).
	/// </summary>
	public UILabel[] InteractiveLabelList = new UILabel[0];

	[HideInInspector]
	public UIAnchor[] allAnchors = new UIAnchor[0];

	/// <summary>
	/// Local position the window had in the scene.
	/// </summary>
	public Vector3 OriginalPosition { get; private set; }

	/// <summary>
	/// Finds the window on the object or, failing that, on its children.
	/// </summary>
	public static AbstractGUIWindow FindInObject(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go == null)
		{
			return null;
		}
		AbstractGUIWindow window = go.GetComponent<AbstractGUIWindow>();
		if (window == null)
		{
			window = go.GetComponentInChildren<AbstractGUIWindow>();
		}
		return window;
	}

	protected virtual void Awake()
	{
		OriginalPosition = transform.localPosition;
	}

	void Update()
	{
		if (initialised)
		{
			calledInUpdate();
		}
	}

	void OnDestroy()
	{
		if (initialised)
		{
			DisConnectEventHandlers();
		}
	}

	/// <summary>
	/// Sets the window up once; returns whether it is initialised.
	/// </summary>
	public bool Initialise()
	{
		if (!initialised)
		{
			allAnchors = GetComponentsInChildren<UIAnchor>(true);
			InitaliseGUIObjects();
			if (initialised)
			{
				// Labels first, so a window may overwrite its own label texts afterwards.
				initialiseLVs();
				calledInInitialise();
			}
			if (initialised)
			{
				ConnectEventHandlers();
				if (transform.parent == null)
				{
					Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, GUIEventDispatcher.EventType.ATTACH_NGUI_WINDOW);
				}
			}
		}
		return initialised;
	}

	/// <summary>
	/// Finds the window's objects; a window whose objects are missing sets initialised to false.
	/// </summary>
	protected virtual void InitaliseGUIObjects()
	{
		initialised = true;
	}

	protected virtual void calledInInitialise()
	{
	}

	protected virtual void calledInUpdate()
	{
	}

	protected abstract void ConnectEventHandlers();

	protected abstract void DisConnectEventHandlers();

	public void SetWindowVisible(bool enable)
	{
		SetWindowVisible(enable, false, 0f);
	}

	/// <summary>
	/// Shows or hides the window with all its children. (No caller asks for a fade.)
	/// </summary>
	public virtual void SetWindowVisible(bool enable, bool fade, float fadeTime)
	{
		if (modalWindow && enable)
		{
			Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, GUIEventDispatcher.EventType.ATTACH_NGUI_WINDOW);
		}
		gameObject.SetActiveRecursively(enable);
		if (modalWindow && !enable)
		{
			Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, GUIEventDispatcher.EventType.DETACH_NGUI_WINDOW);
		}
		CalledAfterEnabledChanged(enable);
	}

	public virtual void CalledAfterEnabledChanged(bool active)
	{
	}

	/// <summary>
	/// Labels named by a language key ("LV_...") show that key's text.
	/// </summary>
	protected void initialiseLVs()
	{
		foreach (UILabel label in GetComponentsInChildren<UILabel>(true))
		{
			if (label.name.StartsWith("LV_", System.StringComparison.OrdinalIgnoreCase))
			{
				label.text = Lv.Get(label.name).ToString();
			}
		}
	}

	protected void OnLabelClick(GameObject go)
	{
		LogMenuChoice(go.name);
	}

	public void LogMenuChoice(string choice)
	{
		DebugLog.Info(name + ": menu choice " + choice);
	}
}
