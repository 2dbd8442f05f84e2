/*
 * Picks a uniformly random element; with an empty list, index 0 is out of range and the call
 * throws.
 */
using System.Collections.Generic;

public static class ListExtensions
{
    public static T SelectRandomElement<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
