/*
 * Writes type and instance registrations into one Unity container. Type registrations use a
 * HierarchicalLifetimeManager, so each container that resolves them keeps its own single instance.
 * As a result, each per-request child container gets its own objects instead of sharing the
 * parent's. Instance registrations keep Unity's default lifetime for instances.
 */
namespace jalteza.Common.Composition
{
    #region

    using System;
    using System.Linq;
    using Microsoft.Practices.Unity;
    using System.Diagnostics.CodeAnalysis;

    #endregion

    internal class UnityRegistrar : IIocRegistrar
    {
        public UnityRegistrar(IUnityContainer unityContainer)
        {
            UnityContainer = unityContainer;
        }

        public IUnityContainer UnityContainer { get; }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public void RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            DebugRegistration(typeof(TFrom));
            // An empty injection-member array adds no injection rules, so Unity chooses the
            // constructor by its own rules.
            InjectionMember[] injectionMembers = { };
            UnityContainer.RegisterType<TFrom, TTo>(new HierarchicalLifetimeManager(), injectionMembers);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public void RegisterType(Type typeFrom, Type typeTo)
        {
            DebugRegistration(typeFrom);
            InjectionMember[] injectionMembers = { };
            UnityContainer.RegisterType(typeFrom, typeTo, new HierarchicalLifetimeManager(), injectionMembers);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public void RegisterTypeByConstructor<TFrom, TTo>(params Type[] constructorParameterTypes) where TTo : TFrom
        {
            DebugRegistration(typeof(TFrom));
            // An InjectionConstructor with the given parameter types selects the constructor with
            // exactly that signature. This is needed when the implementation has several
            // constructors or when Unity's own choice is unwanted.
            UnityContainer.RegisterType<TFrom, TTo>(new HierarchicalLifetimeManager(), new InjectionConstructor(constructorParameterTypes.Cast<object>().ToArray()));
        }

        public void RegisterInstance<TInterface, TImplementiation>(TImplementiation instance) where TImplementiation : class, TInterface
        {
            DebugRegistration(typeof(TInterface));
            // The instance is registered under the interface type, so resolving TInterface returns
            // this object.
            UnityContainer.RegisterInstance(typeof(TInterface), instance);
        }

        private static void DebugRegistration(Type type)
        {
        }
    }
}
