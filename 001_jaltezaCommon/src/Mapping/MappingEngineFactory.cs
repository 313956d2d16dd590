using AutoMapper;

namespace jalteza.Common.Mapping
{
    /// <summary>
    /// Builds a module's mapping engine from the common profile and the module's profile.
    /// </summary>
    internal class MappingEngineFactory : IMappingEngineFactory
    {
        private readonly ModuleProfile _commonProfile;

        public MappingEngineFactory(ModuleProfile commonProfile)
        {
            _commonProfile = commonProfile;
        }

        public IMappingEngine CreateMappingEngine(ModuleProfile moduleProfile)
        {
            _commonProfile.ApplyActions();
            moduleProfile.ApplyActions();

            var configuration = new MapperConfiguration(cfg =>
            {
                // Maps for pairs that no profile names are made on the fly, as the old DynamicMap did.
                cfg.CreateMissingTypeMaps = true;
                cfg.ValidateInlineMaps = false;
                cfg.AddProfile(_commonProfile);
                if (!ReferenceEquals(moduleProfile, _commonProfile))
                {
                    cfg.AddProfile(moduleProfile);
                }
            });

            return new MappingEngineAdapter(configuration.CreateMapper());
        }
    }
}
