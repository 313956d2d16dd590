/*
 * Builds Unity dependency-injection containers on three levels: one shared common container, one
 * cached child per module, and a fresh child per request that also holds the client context. The
 * common and module containers are filled by scanning assemblies under a path, first for
 * IIocSettings that supply per-module file patterns, then for IModuleInit and
 * IModuleMappingProfileInit in the matching files. Registrations go straight into the container,
 * while mapping actions are collected in a ModuleProfile from which a mapping engine is built and
 * registered. Patterns and containers are cached after first use, so later calls with a different
 * path reuse them.
 */
namespace jalteza.Common.Composition
{
    #region

    using AutoMapper;
    using Assembly;
    using Mapping;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Microsoft.Practices.Unity;
    using Microsoft.Practices.ObjectBuilder2;

    #endregion

    public static class IocFactory
    {
        #region Fields

        /// <summary>
        /// Lazily created root container shared by every module; it is created only while the
        /// ModuleContainers lock is held.
        /// </summary>
        private static IUnityContainer _commonContainer;

        private static readonly Dictionary<Modules, object> LockDictionary;

        /// <summary>
        /// Cached module containers; the dictionary also serves as the lock around their creation.
        /// </summary>
        private static readonly Dictionary<Modules, IUnityContainer> ModuleContainers;

        /// <summary>
        /// Per-module file patterns, loaded once from the first assembly path scanned and reused
        /// for all later paths.
        /// </summary>
        private static Dictionary<Modules, string[]> _modulePatterns;

        /// <summary>
        /// When set, replaces every client context's assembly path in
        /// GetIocContainer(IClientContext).
        /// </summary>
        public static string TestAssemblyPath { get; set; }

        #endregion

        #region Constructors

        static IocFactory()
        {
            ModuleContainers = new Dictionary<Modules, IUnityContainer>();
            LockDictionary = new Dictionary<Modules, object>();
            // Creates one lock object per distinct enum value, so only callers for the same module
            // wait on each other. Distinct removes repeated values that Enum.GetValues returns for
            // aliased members, which would otherwise make Add throw.
            Enum.GetValues(typeof(Modules)).Cast<Modules>().Distinct().ForEach(m => LockDictionary.Add(m, new object()));
        }

        #endregion

        #region Methods

        internal static IIocContainer GetIocContainer(IClientContext clientContext)
        {
            // The lock is per module; the common container and the pattern cache, shared by all
            // modules, are guarded in GetModuleContainer.
            lock (LockDictionary[clientContext.ModuleId])
            {
                return TestAssemblyPath == null ? GetIocContainer(clientContext, clientContext.AssemblyPath) : GetIocContainer(clientContext, TestAssemblyPath);
            }
        }

        internal static IIocContainer GetIocContainer(IClientContext clientContext, string assemblyPath)
        {
            IUnityContainer moduleContainer = GetModuleContainer(assemblyPath, clientContext.ModuleId);
            // Each request gets a new child, so instances registered on it below stay out of the
            // cached module container.
            IUnityContainer restrictedModuleContainer = moduleContainer.CreateChildContainer();

            // Clientkontext für nachfolgende Kontexte einzubinden
            foreach (Type type in clientContext.GetType().GetInterfaces().Where(t => typeof(IClientContext).IsAssignableFrom(t)))
            {
                // The context is registered under each of its interfaces that derive from
                // IClientContext, so a constructor asking for any of them receives this same
                // object. ExternallyControlledLifetimeManager leaves disposal of the context to
                // its owner.
                restrictedModuleContainer.RegisterInstance(type, clientContext, new ExternallyControlledLifetimeManager());
            }

            return new IocContainer(restrictedModuleContainer);
        }

        private static Dictionary<Modules, string[]> GetPatterns(string assemblyPath)
        {
            if (_modulePatterns == null)
            {
                IEnumerable<IIocSettings> settings = AssemblyHelper.GetInstances<Composition.IIocSettings>(assemblyPath, new List<string> { "jalteza.*.dll", "jalteza.*.exe", "Custom.*.dll", "Custom.*.exe" });
                // Settings are grouped by module, and the patterns of all settings for one module
                // are merged with duplicates removed.
                _modulePatterns = settings.GroupBy(s => s.Module).ToDictionary(g => g.Key, g => g.SelectMany(s => s.AssemblyPatterns).Distinct().ToArray());
            }

            return _modulePatterns;
        }

        private static IUnityContainer GetCommonContainer(string assemblyPath)
        {
            if (_commonContainer == null)
            {
                _commonContainer = new UnityContainer();
                // The common container is initialised as Modules.None, so it takes its patterns
                // from settings for that value and is the container where the MappingEngineFactory
                // gets registered.
                InitializeModule(_commonContainer, assemblyPath, Modules.None);
            }

            return _commonContainer;
        }

        private static IUnityContainer GetModuleContainer(string assemblyPath, Modules moduleId)
        {
            IUnityContainer container;

            lock (ModuleContainers)
            {
                if (!ModuleContainers.TryGetValue(moduleId, out container))
                {
                    // A module container is a child of the common one, so it resolves everything
                    // registered there, including the mapping engine factory, unless it overrides
                    // it.
                    container = GetCommonContainer(assemblyPath).CreateChildContainer();

                    InitializeModule(container, assemblyPath, moduleId);

                    ModuleContainers.Add(moduleId, container);
                }
            }

            return container;
        }

        private static void InitializeModule(IUnityContainer container, string assemblyPath, Modules module)
        {
            Dictionary<Modules, string[]> modulePatterns = GetPatterns(assemblyPath);

            ModuleProfile moduleProfile = new ModuleProfile(module);
            // A module without settings still gets a mapping engine, built from a profile to which
            // no actions were added.
            if (!modulePatterns.ContainsKey(module))
            {
                RegisterModuleProfile(container, module, moduleProfile);
                return;
            }

            foreach (string pattern in modulePatterns[module])
            {
                ModuleLoader.Initialize(container, assemblyPath, pattern, moduleProfile);
            }

            RegisterModuleProfile(container, module, moduleProfile);
        }

        internal static void RegisterModuleProfile(IUnityContainer container, Modules module, ModuleProfile moduleProfile)
        {
            IMappingEngineFactory mappingEngineFactory;

            // Only the common container creates the factory; module containers resolve it from
            // their parent. For this reason the common container is always initialised before any
            // module container.
            if (module == Modules.None)
            {
                mappingEngineFactory = new MappingEngineFactory(moduleProfile);
                container.RegisterInstance(mappingEngineFactory);
            }

            mappingEngineFactory = container.Resolve<IMappingEngineFactory>();
            IMappingEngine mappingEngine = mappingEngineFactory.CreateMappingEngine(moduleProfile);
            // The engine is registered per container, so a module container's engine takes
            // precedence over the common one when resolving through it.
            container.RegisterInstance(mappingEngine);
        }
        #endregion
    }

    internal static class ModuleLoader
    {
        #region Methods

        public static void Initialize(IUnityContainer container, string path, string pattern, ModuleProfile moduleProfile)
        {
            ModuleRegistrar registrar = new ModuleRegistrar(container);
            // Registrations from every IModuleInit found in files matching the pattern are applied
            // to this container right away through a ModuleRegistrar.
            foreach (IModuleInit instance in AssemblyHelper.GetInstances<IModuleInit>(path, new List<string> { pattern }))
            {
                instance.InitializeComposition(registrar);
            }

            foreach (IModuleMappingProfileInit instance in AssemblyHelper.GetInstances<IModuleMappingProfileInit>(path, new List<string> { pattern }))
            {
                // Mapping callbacks are only queued here. They take effect when
                // RegisterModuleProfile builds the engine, after all patterns of the module have
                // been processed.
                moduleProfile.AddProfileAction(instance.InitializeModuleMappingProfile);
            }
        }

        #endregion
    }
}
