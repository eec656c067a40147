/*
 * Adds a ForEach extension to arrays that calls the action on each element in index order.
 */
using System;

namespace Talneto.BaselineZ.Geology.Core
{
    /// <summary>
    /// Helpers for arrays.
    /// </summary>
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this T[] array, Action<T> action)
        {
            foreach (var element in array)
            {
                action(element);
            }
        }
    }
}
