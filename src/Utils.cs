/*
 * Small helpers for the plugin: PickRandom draws one element of a list, each equally likely.
 */
namespace Ralmevan.CustomizableOST;

using System;
using System.Collections.Generic;

internal static class Utils
{
    private static readonly Random Random = new();

    public static T PickRandom<T>(IReadOnlyList<T> items)
    {
        return items[Random.Next(items.Count)];
    }
}
