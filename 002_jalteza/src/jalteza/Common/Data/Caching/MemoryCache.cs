using System;
using System.Collections.Concurrent;
using jalteza.Common.Data.Contracts;

namespace jalteza.Common.Data.Caching
{
    /// <summary>
    /// A thread-safe in-memory cache; an entry older than the expiration is created anew.
    /// </summary>
    internal class MemoryCache<T> : ICache<T>
    {
        private readonly TimeSpan? _expiration;
        private ConcurrentDictionary<string, Tuple<T, DateTime>> _entries = new ConcurrentDictionary<string, Tuple<T, DateTime>>();

        /// <summary>
        /// Initializes the cache; null means the entries never expire.
        /// </summary>
        public MemoryCache(TimeSpan? expiration)
        {
            _expiration = expiration;
        }

        /// <inheritdoc />
        public T GetOrAdd(string key, Func<string, T> valueFactory)
        {
            var entries = _entries ?? throw new ObjectDisposedException(nameof(MemoryCache<T>));
            if (entries.TryGetValue(key, out var entry) &&
                (_expiration == null || DateTime.UtcNow - entry.Item2 < _expiration.Value))
                return entry.Item1;

            // The factory runs outside any lock; when two threads miss at once the later value wins.
            entry = Tuple.Create(valueFactory(key), DateTime.UtcNow);
            entries[key] = entry;
            return entry.Item1;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _entries = null;
        }
    }
}
