/*
 * Supplies IIocSettings for Modules.None with four assembly file names as patterns. Each read of
 * AssemblyPatterns builds a new array, so changes made by one caller affect no other.
 */
using jalteza.Common.Composition;

namespace jalteza.Common
{
    internal class IocSettings : IIocSettings
    {
        public Modules Module => Modules.None;

        public string[] AssemblyPatterns => new[]
                                                    {
                                                        "jalteza.Common.dll",
                                                        "jalteza.Common.Data.dll",
                                                        "jalteza.OfficeLine.Common.dll",
                                                        "jalteza.LicenseServiceClient.dll"
                                                    };
    }
}
