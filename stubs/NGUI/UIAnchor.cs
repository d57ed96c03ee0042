// Stand-in for NGUI 2.x UIAnchor and UITooltip: the camera and container references are stored; nothing is placed on a screen.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
	public UIWidget widgetContainer;
	public UIPanel panelContainer;
	public Vector2 relativeOffset = Vector2.zero;
}

public class UITooltip : MonoBehaviour
{
	public Camera uiCamera;
}
