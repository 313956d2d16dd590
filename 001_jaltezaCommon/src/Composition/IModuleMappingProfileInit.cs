/*
 * Contract that lets a module add its mappings to a module mapping profile.
 */
using jalteza.Common.Mapping;

namespace jalteza.Common.Composition
{
    public interface IModuleMappingProfileInit
    {
        void InitializeModuleMappingProfile(ModuleProfile moduleProfile);
    }
}
