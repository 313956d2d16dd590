/*
 * Adapter handed to module initialisers. It forwards each registration unchanged to a
 * UnityRegistrar that wraps the given container, and it reports the data access implementation as
 * a name that is fixed at compile time.
 */
namespace jalteza.Common.Composition
{
    #region

    using System;
    using DataAccess;
    using Microsoft.Practices.Unity;

    #endregion

    internal class ModuleRegistrar : IModuleRegistrar
    {
        #region Fields

        private readonly IIocRegistrar _registrar;

        #endregion

        #region Constructors

        public ModuleRegistrar(IUnityContainer container)
        {
            _registrar = new UnityRegistrar(container);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the enum name of the constant below, so module code can pick implementations by
        /// namespace name without depending on the enum itself.
        /// </summary>
        public string DataAccessNamespace => Implementation.ToString();

        /// <summary>
        /// Fixed to the Sql member; every registrar reports the same namespace.
        /// </summary>
        private const Implementation Implementation = DataAccess.Implementation.Sql;

        #endregion

        #region Methods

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

        public void RegisterInstance<TInterface, TImplementiation>(TImplementiation instance) where TImplementiation : class, TInterface
        {
            // Type arguments are passed through so the instance is registered under TInterface
            // rather than under its concrete type.
            _registrar.RegisterInstance<TInterface, TImplementiation>(instance);
        }

        #endregion
    }
}
