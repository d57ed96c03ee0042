/*
 * Draws a dropdown with Unity's immediate-mode GUI. Select, called in OnGUI, shows the chosen item
 * as a label; a mouse down inside it takes hot control and makes this the one static active popup.
 * The static LateUpdate must then run in an OnGUI pass to draw the active popup's list as a
 * one-column selection grid over the button, scrolled when it reaches ymax. The mouse up that
 * follows sets done, and the next draw closes the list.
 */
using System;
using UnityEngine;

public class Popup
{
	public delegate void ListCallBack();

	/// <summary>
	/// Only one list is drawn at a time; ShowList replaces the active popup.
	/// </summary>
	private static Popup active;

	private int controlID;

	private bool done;

	private Rect position;

	private bool showList;

	private Vector2 scrollPos = Vector2.zero;

	private int selected;

	private GUIStyle buttonStyle;

	private GUIStyle boxStyle;

	private GUIStyle listStyle;

	private Rect scrollRect;

	private float ymax;

	private object[] list;

	public int Selected
	{
		get
		{
			return this.selected;
		}
	}

	public Popup(Rect position, int selected, GUIContent buttonContent, object[] list, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle, float ymax)
	{
		this.list = list;
		this.position = position;
		this.selected = selected;
		this.buttonStyle = buttonStyle;
		this.boxStyle = boxStyle;
		this.listStyle = listStyle;
		this.ymax = ymax;
	}

	public int Select()
	{
		if (this.controlID == 0)
		{
			// Fetched once and cached, so every call uses the same ID.
			this.controlID = GUIUtility.GetControlID(base.GetHashCode(), FocusType.Passive);
		}
		this.done = false;
		switch (Event.current.GetTypeForControl(this.controlID))
		{
		case EventType.MouseDown:
		{
			if (this.position.Contains(Event.current.mousePosition))
			{
				GUIUtility.hotControl = this.controlID;
				this.ShowList();
			}
			break;
		}
		case EventType.MouseUp:
		{
			if (GUIUtility.hotControl == this.controlID)
			{
				GUIUtility.hotControl = 0;
			}
			if (this.showList)
			{
				this.done = true;
			}
			break;
		}
		}
		if (this.buttonStyle != null)
		{
			// selected must be a valid index into list.
			GUI.Label(this.position, this.list[this.selected].ToString(), this.buttonStyle);
		}
		else
		{
			GUI.Label(this.position, this.list[this.selected].ToString(), new GUIStyle("Button"));
		}
		return this.selected;
	}

	public void MoveTo(Rect rect)
	{
		this.position = rect;
	}

	private void ShowList()
	{
		this.showList = true;
		Popup.active = this;
	}

	private void HideList()
	{
		this.showList = false;
		if (object.Equals(Popup.active, this))
		{
			Popup.active = null;
		}
	}

	private void DrawList()
	{
		if (!this.showList)
		{
			return;
		}
		string[] labels = new string[this.list.Length];
		for (int i = 0; i < this.list.Length; i++)
		{
			labels[i] = this.list[i].ToString();
		}
		// Rows are 20 px and the list starts at the button's top: 6 items give 120 px.
		Rect rect = new Rect(this.position.x, this.position.y, this.position.width, (float)(this.list.Length * 20));
		GUI.Box(rect, string.Empty, this.boxStyle);
		this.listStyle.fixedWidth = this.position.width;
		if (rect.y + rect.height >= this.ymax)
		{
			Vector2 mousePosition = Event.current.mousePosition;
			// The viewport runs from the button's top to ymax, 20 px wider for the scrollbar;
			// holding the mouse past either edge scrolls 2 px per draw.
			this.scrollRect = new Rect(this.position.x, this.position.y, rect.width + 20f, this.ymax - this.position.y);
			if (mousePosition.y > this.ymax)
			{
				this.scrollPos.Set(this.scrollPos.x, this.scrollPos.y + 2f);
			}
			else if (mousePosition.y < this.position.y)
			{
				this.scrollPos.Set(this.scrollPos.x, this.scrollPos.y - 2f);
			}
			this.scrollPos = GUI.BeginScrollView(this.scrollRect, this.scrollPos, rect);
			this.selected = GUI.SelectionGrid(rect, this.selected, labels, 1, this.listStyle);
			GUI.EndScrollView();
		}
		else
		{
			this.selected = GUI.SelectionGrid(rect, this.selected, labels, 1, this.listStyle);
		}
		if (this.done)
		{
			this.HideList();
		}
	}

	public static void LateUpdate()
	{
		if (Popup.active == null)
		{
			return;
		}
		Popup.active.DrawList();
	}
}
