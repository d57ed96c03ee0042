/*
 * Base state that obtains a GUI window either by loading it as an asset or by finding it already
 * in the scene, then hands it to subclasses. LoadWindow asks AssetManager for the object with this
 * state as observer, and the object comes back through changeAsset. FindWindow instead looks up a
 * scene object by name, or by the name mapped to an id. Both paths initialise and hide the window.
 * FindWindow reports only a window it found, while the asset path reports through the overridable
 * WindowLoaded even when the object holds no window.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using UnityEngine;
 
public abstract class AbstractWindowLoadingGUIState : AbstractFiniteStateMachineState, IAssetObserver
{
	protected bool assetsRequested;
 
	public AbstractWindowLoadingGUIState(string stateid) : base(stateid) { }
 
	/// <summary>
	/// Requests the window's game object by asset id unless assetsRequested is already true;
	/// because this state passes itself as the observer, the object is delivered to changeAsset.
	/// </summary>
	public void LoadWindow(int id)
	{
		if (!assetsRequested)
		{
			AssetManager.Instance.GetGameObject(id, this);
		}
	}
 
	public void SendEnterEvent(Hashtable data)
	{
		Hashtable realData = data;
		if (realData == null)
		{
			realData = new Hashtable();
		}
 
		// Hashtable.Add throws if the caller's table already has a StateID key, so callers must
		// not set it themselves.
		realData.Add("StateID", ID);
 
		ActionEventArgs e = new ActionEventArgs(realData);
		Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.GAME_STATE_CHANGED, e);
	}
 
	public void SendEnterEvent()
	{
		SendEnterEvent(new Hashtable());
	}
 
	public void changeAsset(int assetKey, Object assetObj)
	{
		GameObject assetObject = assetObj as GameObject;
 
		if (assetObject == null)
		{
			DebugLog.Warn("Asset object is null for asset key '" + assetKey + "'.");
			return;
		}
 
		AbstractGUIWindow window = AbstractGUIWindow.FindInObject(assetObject);
		if (window != null)
		{
			if (!window.Initialise())
			{
				DebugLog.Warn("Warning: " + window.name + " failed to initialise.");
			}
			// Only a loaded window hides the main menu before being hidden itself; a scene window
			// found by FindWindow sends no such event.
			Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, GUIEventDispatcher.EventType.HideMainMenu);
			window.SetWindowVisible(false);
		}
 
		// Called even when the asset holds no window, so WindowLoaded overrides must accept a null
		// window.
		WindowLoaded(assetKey, window);
	}
 
	protected void FindWindow(string name, int id)
	{
		GameObject gameObject = GameObject.Find(name);
		if (gameObject != null)
		{
			AbstractGUIWindow window = gameObject.GetComponent<AbstractGUIWindow>();
			if (window == null)
			{
				// Falls back to the first child's AbstractGUIWindow when the named object has none
				// itself; deeper children are not searched.
				GameObject childObject = gameObject.transform.GetChild(0).gameObject;
				if (childObject == null)
				{
					DebugLog.Warn("Asset object has no child object '" + id + "'.");
					return;
				}
				window = childObject.GetComponent<AbstractGUIWindow>();
			}
			if (window != null)
			{
				if (!window.Initialise())
				{
					DebugLog.Warn(window.name + " failed to initialise.");
				}
				window.SetWindowVisible(false);
				WindowFound(id, window);
			}
		}
	}
 
	protected void FindWindow(int id)
	{
		// Resolves the id to an object name through the data mapping; an unmapped id does nothing.
		IDataMap dataMap = DataMapping.Instance.GetAssetDataMappingForID(id);
		if (dataMap != null)
		{
			FindWindow(dataMap.GetObjectName(), id);
		}
	}
 
	public virtual void WindowLoaded(int assetKey, AbstractGUIWindow window)
	{
		WindowFound(assetKey, window);
	}
 
	public abstract void WindowFound(int assetKey, AbstractGUIWindow window);
}
