/*
 * Extension methods that read or take out a random element of a list, using Unity's random
 * generator; an empty list makes the index lookup throw.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    public static T PickRandom<T>(this IReadOnlyList<T> list) {
        var idx = UnityEngine.Random.Range(0, list.Count);
        return list[idx];
    }

    /// <summary>
    /// Removes the chosen element, so the list shrinks by one on each call.
    /// </summary>
    public static T PopRandom<T>(this IList<T> list) {
        var idx = UnityEngine.Random.Range(0, list.Count);
        var res = list[idx];
        list.RemoveAt(idx);
        return res;
    }
}
