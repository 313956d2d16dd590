/*
 * Registers IAddressParser as AddressParser, and registers RegionRepository against a concrete
 * type looked up by name in the registrar's data-access subnamespace. The AutoMapper and
 * mapping-profile hooks do nothing.
 */
using jalteza.Common.Address;
using jalteza.Common.Composition;
using jalteza.Common.Mapping;
using jalteza.Common.ShippingCostsCalculation;
using System;

namespace jalteza.Common
{
    internal class ModuleInit: IModuleInit, IModuleMappingProfileInit
    {
        public void InitializeAutoMapper()
        {
        }

        public void InitializeComposition(IModuleRegistrar registrar)
        {
            registrar.RegisterType(typeof(RegionRepository), GetConcreteDataAccessType(typeof(RegionRepository), registrar.DataAccessNamespace));

            registrar.RegisterType(typeof(IAddressParser), typeof(AddressParser));
        }

        private static Type GetConcreteDataAccessType(Type baseType, string dataAccessNamespace)
        {
            // This builds the base namespace plus the data-access namespace plus the type name.
            // The lookup ignores case and returns null instead of throwing when no type is found.
            return Type.GetType(baseType.Namespace + "." + dataAccessNamespace + "." + baseType.Name, false, true);
        }

        public void InitializeModuleMappingProfile(ModuleProfile moduleProfile)
        {
        }
    }
}
