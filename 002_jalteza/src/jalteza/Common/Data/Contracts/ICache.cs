/*
 * Cache contract that returns the value under a key, creating it with the factory when absent;
 * disposable.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace jalteza.Common.Data.Contracts
{
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    internal interface ICache<TValue> : IDisposable
    {
        TValue GetOrAdd(string key, Func<string, TValue> valueFactory);
    }
}
