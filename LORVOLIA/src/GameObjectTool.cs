/*
 * Extension methods on GameObject that find children whose names match a regular expression, and
 * that add a component only when none is attached. The pattern is a .NET Regex tested with
 * IsMatch, so it matches anywhere in a name unless it is anchored. The single-result methods
 * return null when nothing matches; the array methods return an empty array.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;


public static class GameObjectTool
{
	/// <summary>
	/// Only direct children are searched, in index order, and the first match is returned.
	/// </summary>
	public static GameObject FindChildMatching(this GameObject go, string n)
	{
		Regex r = new Regex(n);
		Transform transform = go.transform;
        for (int i = 0; i < transform.GetChildCount(); ++i)
        {
            Transform child = transform.GetChild(i);
            if (r.IsMatch(child.name))
            {
                return child.gameObject;
            }
        }
		return null;
	}
	
	public static GameObject[] FindChildrenMatching(this GameObject go, string n)
	{
		Regex r = new Regex(n);
		Transform transform = go.transform;
		
		List<GameObject> objs = new List<GameObject>();
        for (int i = 0; i < transform.GetChildCount(); ++i)
        {
            Transform child = transform.GetChild(i);
            if (r.IsMatch(child.name))
            {
				objs.Add(child.gameObject);
            }
        }
		
		return objs.ToArray();
	}
	
	/// <summary>
	/// The search is depth-first: each child is tested, and a non-matching child's subtree is
	/// searched before the next sibling. The descendants of a matching child are never examined.
	/// </summary>
	public static GameObject FindChildRecursively(this GameObject go, string n)
	{
		Regex r = new Regex(n);
		Transform transform = go.transform;
		
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (r.IsMatch(child.name))
			{
				return child.gameObject;
			}
			else
			{
				GameObject recursed = child.gameObject.FindChildRecursively(n);
				if (recursed != null)
				{
					return recursed;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// This walks the tree like FindChildRecursively but collects every match; descendants of a
	/// matching child are not included.
	/// </summary>
	public static GameObject[] FindChildrenRecursively(this GameObject go, string n)
	{
		Regex r = new Regex(n);
		Transform transform = go.transform;

		List<GameObject> objs = new List<GameObject>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (r.IsMatch(child.name))
			{
				objs.Add(child.gameObject);
			}
			else
			{
				GameObject[] recursed = child.gameObject.FindChildrenRecursively(n);
				if (recursed != null)
				{
					objs.AddRange(recursed);
				}
			}
		}

		return objs.ToArray();
	}
	
	public static T AddComponentIfNotAttached<T>(this GameObject go) where T : Component
	{
		// An existing component of type T is returned as is; a new one is added only when
		// GetComponent finds none.
		T c = go.GetComponent<T>();
		if (c == null)
		{
			c = go.AddComponent<T>();
		}
		return c;
	}
}
