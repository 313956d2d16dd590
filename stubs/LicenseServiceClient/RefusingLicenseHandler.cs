// Stand-in for the maker's licence service client: this handler knows no licence, so every
// licence check refuses.
using System.Collections.Generic;
using jalteza.Common.Licensing;

namespace jalteza.LicenseServiceClient
{
    /// <summary>
    /// A licence handler for the legacy service and the licence server that reports no licence.
    /// </summary>
    internal class RefusingLicenseHandler : ILegacyLicenseHandler, IServerLicenseHandler
    {
        /// <summary>
        /// Accepts the endpoint; nothing is contacted.
        /// </summary>
        public void Initialize(string endpoint)
        {
        }

        /// <summary>
        /// Accepts the credentials; nothing is contacted.
        /// </summary>
        public void Initialize(string customerNumber, string userName, string password)
        {
        }

        /// <summary>
        /// Returns no licence items: no licence is active or valid.
        /// </summary>
        public List<LicenseItem> GetLicenseItems()
        {
            return new List<LicenseItem>();
        }
    }
}
