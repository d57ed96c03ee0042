using System.Collections;
using UnityEngine;

/// <summary>
/// Component of a cell prefab: shows the cell's data and turns the NGUI clicks and hovers it
/// receives into the cell events (CELLGUI_ACTION, CELLGUI_HOVER_OVER) with the cell's EventData.
/// </summary>
public abstract class CellAccess : MonoBehaviour, IAssetObserver
{
	public CellInfo Info { get; set; }

	public virtual void SetFirstColor(Color color)
	{
	}

	public virtual void SetSecondColor(Color color)
	{
	}

	public virtual void SetThirdColor(Color color)
	{
	}

	public virtual void SetFourthColor(Color color)
	{
	}

	public virtual void SetDisplayObjectByName(string name)
	{
	}

	/// <summary>
	/// Applies the four colours of the cell's config (RGBA, 0..255); a colour the config lacks is left.
	/// </summary>
	public virtual void SetData(CellData data)
	{
		if (data == null || data.CellConfig == null)
		{
			return;
		}
		int[] c;
		if ((c = data.CellConfig.GetColor1()) != null) SetFirstColor(ToColor(c));
		if ((c = data.CellConfig.GetColor2()) != null) SetSecondColor(ToColor(c));
		if ((c = data.CellConfig.GetColor3()) != null) SetThirdColor(ToColor(c));
		if ((c = data.CellConfig.GetColor4()) != null) SetFourthColor(ToColor(c));
	}

	private static Color ToColor(int[] rgba)
	{
		return new Color(rgba[0] / 255f, rgba[1] / 255f, rgba[2] / 255f, rgba.Length > 3 ? rgba[3] / 255f : 1f);
	}

	public abstract void Clear();

	public abstract void PrepareForSwitch();

	public virtual void changeAsset(int key, Object go)
	{
	}

	void OnClick()
	{
		if (Info == null || Info.ClickDisabled)
		{
			return;
		}
		CellAnimation cellAnimation = GetComponent<CellAnimation>();
		if (cellAnimation != null)
		{
			cellAnimation.DoOnClick();
		}
		EventSystem.GUI.TriggerEvent(this, GUIEventDispatcher.EventType.CELLGUI_ACTION, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(EventArgs()));
	}

	void OnHover(bool isOver)
	{
		if (Info == null || !isOver)
		{
			return;
		}
		EventSystem.GUI.TriggerEvent(this, GUIEventDispatcher.EventType.CELLGUI_HOVER_OVER, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(EventArgs()));
	}

	private Hashtable EventArgs()
	{
		Hashtable data = new Hashtable();
		data["EventData"] = Info.EventData;
		return data;
	}
}
