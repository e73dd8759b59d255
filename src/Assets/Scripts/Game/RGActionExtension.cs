/*
 * Null-safe delegate calls and list helpers; Shuffle uses UnityEngine.Random, so the seed decides
 * its order.
 */
using System;
using System.Collections.Generic;

public static class RGActionExtension
{
    public static void Call(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void Call<T>(this Action<T> action, T value)
    {
        if (action != null)
        {
            action(value);
        }
    }

    // In place, Fisher-Yates.
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // Int Range excludes its max, so j runs 0..i and an item may stay put; lists under two
            // items are untouched.
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    public static void AddMany<T>(this List<T> list, IEnumerable<T> items)
    {
        list.AddRange(items);
    }
}
