// Stand-in for the maker's licence service client: it registers licence handlers that always
// refuse (no licence is ever active or valid).
using jalteza.Common.Composition;
using jalteza.Common.Licensing;

namespace jalteza.LicenseServiceClient
{
    /// <summary>
    /// Registers the refusing licence handlers for both licence backends.
    /// </summary>
    internal class ModuleInit : IModuleInit
    {
        /// <inheritdoc />
        public void InitializeComposition(IModuleRegistrar registrar)
        {
            registrar.RegisterType<ILegacyLicenseHandler, RefusingLicenseHandler>();
            registrar.RegisterType<IServerLicenseHandler, RefusingLicenseHandler>();
        }
    }
}
