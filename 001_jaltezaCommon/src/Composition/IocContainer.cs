using Microsoft.Practices.Unity;
using System;
using System.Linq;

namespace jalteza.Common.Composition
{
    /// <summary>
    /// IoC container class that implements IDisposable
    /// It encapsulates a Unity container
    /// </summary>
    internal class IocContainer :  IIocRegistrar,IIocContainer, IDisposable
    {
        private bool _disposedValue;
        private readonly IIocRegistrar _registrar;

        public IocContainer(IUnityContainer unityContainer)
        {
            UnityContainer = unityContainer;
            // The registrar writes into this same container, so its registrations are what Resolve
            // and the registration check see.
            _registrar = new UnityRegistrar(unityContainer);
        }

        public IUnityContainer UnityContainer { get; }
        public T Resolve<T>()
        {
            //unity throws exception if we try to resolve for a type that is not registered - this ensures that the type is registered and implements the default behavior of dynamically resolving the type
            EnsureTypeIsRegistered(typeof(T));
            return UnityContainer.Resolve<T>();
        }

        public T Resolve<T>(Type type)
        {
            // Throws InvalidCastException when the object resolved for type is not a T.
            return (T)Resolve(type);
        }

        public object Resolve(Type type)
        {
            // Registers before resolving so an unregistered concrete class has a mapping.
            EnsureTypeIsRegistered(type);
            return UnityContainer.Resolve(type);
        }

        /// <summary>
        /// Only concrete classes are registered to themselves. Interfaces and abstract classes are
        /// left to Unity, so resolving one that was never mapped still fails there. Any
        /// registration whose RegisteredType is this type counts, whether named or not.
        /// </summary>
        private void EnsureTypeIsRegistered(Type type)
        {
            //ignore interfaces and abstract classes
            if (type.IsClass && !type.IsAbstract)
            {
                //check if the type is registered
                if (!UnityContainer.Registrations.Any(r => r.RegisteredType == type))
                {
                    //type is not registered, register it
                    RegisterType(type, type);
                }
            }
        }

        /// <summary>
        /// Standard registrar delegation
        /// We can extend the registration functionality here if needed by implementing additional interfaces and regardless of the underlying IoC container 
        /// </summary>
        public void RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            _registrar.RegisterType<TFrom, TTo>();
        }

        public void RegisterType(Type typeFrom, Type typeTo)
        {
            _registrar.RegisterType(typeFrom, typeTo);
        }

        public void RegisterTypeByConstructor<TFrom, TTo>(params Type[] constructorParameterTypes) where TTo : TFrom
        {
            _registrar.RegisterTypeByConstructor<TFrom, TTo>(constructorParameterTypes);
        }

        public void RegisterInstance<TInterface, TImplementiation>(TImplementiation instance)
            where TImplementiation : class, TInterface
        {
            _registrar.RegisterInstance<TInterface, TImplementiation>(instance);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Only the first call disposes the wrapped Unity container; later calls do
                // nothing.
                UnityContainer.Dispose();
            }

            _disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
