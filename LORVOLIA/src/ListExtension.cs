/*
 * Picks a uniformly random element and returns the type's default value for an empty collection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ListExtension
{
	public static T GetRandomEntry<T>(this IList<T> list)
	{
		return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static T GetRandomEntry<T>(this IEnumerable<T> e)
	{
		return e.ToArray().GetRandomEntry();
	}
}
