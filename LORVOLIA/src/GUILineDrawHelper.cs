/*
 * Shares one group offset and a per-color cache of 1×1 textures as static state; DrawLine stamps
 * the texture at evenly spaced points shifted by that offset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws lines with IMGUI (call from OnGUI): one-pixel dots along the segment, offset by the
/// group begun last.
/// </summary>
public static class GUILineDrawHelper
{
	private static Vector2 groupOffset = Vector2.zero;
	private static Dictionary<Color, Texture2D> dotTextures = new Dictionary<Color, Texture2D>();

	public static void BeginGroup(Rect area)
	{
		// Only one level is kept: a nested BeginGroup replaces the offset, and EndGroup resets it
		// to zero rather than to the outer group.
		groupOffset = new Vector2(area.x, area.y);
	}

	public static void EndGroup()
	{
		groupOffset = Vector2.zero;
	}

	public static void DrawLine(Vector2 from, Vector2 to)
	{
		DrawLine(from, to, Color.white);
	}

	public static void DrawLine(Vector2 from, Vector2 to, Color color)
	{
		Texture2D dot = GetDot(color);
		// There is one step per started pixel of length, with at least one. From (0,0) to (3,4) is
		// 5 long, so 6 dots are drawn at t = 0, 0.2 … 1. A zero-length line gives two dots on one
		// spot instead of dividing by zero.
		int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(from, to)));
		for (int i = 0; i <= steps; i++)
		{
			float t = (float)i / steps;
			GUI.DrawTexture(new Rect(groupOffset.x + Mathf.Lerp(from.x, to.x, t), groupOffset.y + Mathf.Lerp(from.y, to.y, t), 1, 1), dot);
		}
	}

	private static Texture2D GetDot(Color color)
	{
		Texture2D dot;
		// The null check also catches a cached texture that Unity has destroyed, so it is rebuilt
		// rather than drawn.
		if (!dotTextures.TryGetValue(color, out dot) || dot == null)
		{
			dot = new Texture2D(1, 1);
			dot.SetPixel(0, 0, color);
			dot.Apply();
			dotTextures[color] = dot;
		}
		return dot;
	}
}
