/*
 * Adds license queries to a client context. Each query picks a license handler, either the legacy
 * service or the license server, from platform settings, then reads license items from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;

namespace jalteza.Common.Licensing
{
	public static class ClientContextExtensions
	{
		private static ILicenseHandler GetLicenseHandler(IClientContext clientContext)
		{
			string licenseServerCustomerNumber = clientContext.PropertyManager.Plattform.LicenseServerCustomerNumber;
			string licenseServerUserName = clientContext.PropertyManager.Plattform.LicenseServerUserName;
			string licenseServerPassword = clientContext.PropertyManager.Plattform.LicenseServerPassword;

            // The legacy handler is used when the flag is set or when any one of the three server
            // credentials is null, empty or whitespace.
            if (clientContext.PropertyManager.Plattform.UseLegacyLicenseService 
                || string.IsNullOrWhiteSpace(licenseServerCustomerNumber) 
                || string.IsNullOrWhiteSpace(licenseServerUserName) 
                || string.IsNullOrWhiteSpace(licenseServerPassword))
            {
                var legacyLicenseHandler = clientContext.IocContainer.Resolve<ILegacyLicenseHandler>();
                legacyLicenseHandler.Initialize(clientContext.PropertyManager.LicenseServicePath);
                return legacyLicenseHandler;
            }
            else
            {
                var serverLicenseHandler = clientContext.IocContainer.Resolve<IServerLicenseHandler>();
                serverLicenseHandler.Initialize(licenseServerCustomerNumber, licenseServerUserName, licenseServerPassword);
                return serverLicenseHandler;
            }

        }

        /// <summary>
        /// A handler is resolved and initialized on every call, and its items are not cached.
        /// </summary>
        public static List<LicenseItem> GetAllLicenses(this IClientContext clientContext)
        {
            return GetLicenseHandler(clientContext).GetLicenseItems();
        }

        public static bool IsLicenseActive(this IClientContext clientContext, License license)
        {
            // A license counts as active when a matching item has no expiry or expires after the
            // current local time. An expiry equal to the current moment counts as expired.
            var licenseItem = clientContext.GetAllLicenses().FirstOrDefault(li => li.License == license && (li.ExpiryDate == null || li.ExpiryDate > DateTime.Now));

            return licenseItem != null;
        }
    }
}
