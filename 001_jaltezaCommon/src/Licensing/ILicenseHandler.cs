/*
 * Takes an endpoint for initialization and returns a list of license items.
 */
using System.Collections.Generic;
using jalteza.Common.Licensing;

namespace jalteza.Common.Licensing
{
    public interface ILicenseHandler
    {
        void Initialize(string endpoint);

        List<LicenseItem> GetLicenseItems();
    }
}
