using System;
using System.Collections.Generic;
using System.Linq;

namespace jalteza.Common
{
    /// <summary>
    /// Extension methods for <see cref="IEnumerable{T}"/>.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Groups the elements of a sequence (given the sequence is ordered by the group key).
        /// </summary>
        /// <typeparam name="TKey">The type of the key returned by <paramref name="keySelector"/></typeparam>
        /// <typeparam name="TElement">The type of the elements in the source sequence.</typeparam>
        /// <typeparam name="TResult">The type of the result element.</typeparam>
        /// <param name="source">The source sequence.</param>
        /// <param name="keySelector">The key selector function.</param>
        /// <param name="resultSelector">The result selector function.</param>
        /// <returns>The sequence of <typeparamref name="TResult"/> elements created by <paramref name="resultSelector"/>.</returns>
        /// <exception cref="ArgumentNullException">One or more arguments are <c>null</c>.</exception>
        public static IEnumerable<TResult> GroupUntilKeyChanges<TKey, TElement, TResult>(
            this IEnumerable<TElement> source,
            Func<TElement, TKey> keySelector,
            Func<TKey, IEnumerable<TElement>, TResult> resultSelector)
        {
            // Only adjacent equal keys are grouped: keys A,A,B,A give three groups. An unsorted
            // source splits groups.
            var lastKey = default(TKey);
            var elementBuffer = new List<TElement>();
            foreach (var element in source)
            {
                var currentKey = keySelector(element);
                if (!Equals(lastKey, currentKey) && elementBuffer.Count > 0)
                {
                    // If the key has changed, return a result from all previously buffered elements
                    yield return resultSelector(lastKey, elementBuffer);
                    // Start a new element buffer for next key
                    elementBuffer = new List<TElement>();
                }

                // Prepare this iteration by adding to element buffer and setting last key variable automatically
                elementBuffer.Add(element);
                lastKey = currentKey;
            }

            // Finish up by returning all elements left in the buffer
            if (elementBuffer.Count > 0)
            {
                yield return resultSelector(lastKey, elementBuffer);
            }
        }

        /// <summary>
        /// Groups by position: 5 items with chunk size 2 give sizes 2, 2, 1. A size of zero throws
        /// DivideByZeroException.
        /// </summary>
        public static List<List<T>> Chunk<T>(this IEnumerable<T> source, int chunksize)
        {
            return source.Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / chunksize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }
    }
}
