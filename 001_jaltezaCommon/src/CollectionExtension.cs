/*
 * Adds IsNullOrEmpty for read-only collections; the null test short-circuits, so Count is never
 * read on null.
 */
using System.Collections.Generic;

namespace jalteza.Common
{
    public static class CollectionExtension
    {
        public static bool IsNullOrEmpty<T>(this IReadOnlyCollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }
    }
}
