/*
 * Adds two helpers: fetch-or-create a component, and shuffle a list in place using Unity's random
 * numbers.
 */
using System.Collections.Generic;
using UnityEngine;


// Extension Methods must be defined in a static class
public static class Extensions
{
	// First param is the type you're extending, prefixed with "this"
	public static T GetOrAddComponent<T>(this Component child) where T : Component
	{
		T result = child.GetComponent<T>();
		if (result == null)
		{
			result = child.gameObject.AddComponent<T>();
		}
		return result;
	}

	public static IList<E> Shuffle<E>(this IList<E> list)
	{
		var max = list.Count;

		while (max > 1)
		{
			max--;
			// Integer Random.Range excludes its upper bound, so max + 1 lets index max swap with
			// itself.
			var n = UnityEngine.Random.Range(0, max + 1);
			E val = list[n];
			list[n] = list[max];
			list[max] = val;
		}
		return list;
	}
}
