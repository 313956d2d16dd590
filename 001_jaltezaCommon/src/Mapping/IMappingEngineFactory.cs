/*
 * Internal factory that builds an AutoMapper mapping engine for one module profile.
 */
using AutoMapper;

namespace jalteza.Common.Mapping
{
    internal interface IMappingEngineFactory
    {
        IMappingEngine CreateMappingEngine(ModuleProfile moduleProfile);
    }

}
