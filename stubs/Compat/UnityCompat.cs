// Shim over the served package Unity 5.11.10: lets the code written against the old
// Microsoft.Practices.Unity / ObjectBuilder2 API compile unchanged. Linked into every part.
global using IUnityContainer = Unity.IUnityContainer;
global using UnityContainer = Unity.UnityContainer;
global using InjectionMember = Unity.Injection.InjectionMember;
global using InjectionConstructor = Unity.Injection.InjectionConstructor;
global using InjectionConstructorAttribute = Unity.InjectionConstructorAttribute;
global using HierarchicalLifetimeManager = Unity.Lifetime.HierarchicalLifetimeManager;
global using ExternallyControlledLifetimeManager = Unity.Lifetime.ExternallyControlledLifetimeManager;
global using static Unity.UnityContainerExtensions;
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Unity
{
    /// <summary>Anchors the old namespace; its types come from the aliases above.</summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.Practices.ObjectBuilder2
{
    /// <summary>The one ObjectBuilder2 extension the code calls.</summary>
    internal static class EnumerableExtensions
    {
        /// <summary>Runs <paramref name="action"/> for each item.</summary>
        public static void ForEach<TItem>(this IEnumerable<TItem> sequence, Action<TItem> action)
        {
            foreach (var item in sequence)
            {
                action(item);
            }
        }
    }
}
