using jalteza.Common.Data.Contracts;

namespace jalteza.Common.Data.Caching
{
    /// <summary>
    /// Creates caches.
    /// </summary>
    internal static class CacheFactory
    {
        /// <summary>
        /// An in-memory cache whose entries never expire.
        /// </summary>
        public static ICache<T> CreateInMemoryCache<T>() => new MemoryCache<T>(null);
    }
}
