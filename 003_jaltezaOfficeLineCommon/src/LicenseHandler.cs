namespace jalteza.OfficeLine.Common
{
	using System;
	using System.Linq;
	using jalteza.Common;
	using jalteza.Common.Interop.License;
	using jalteza.Common.Licensing;
	using Sagede.OfficeLine.Engine;

	/// <summary>
	/// Licence operations for the ERP: they ask the licence handlers of the add-on (through the
	/// client context) and never pass a licence by themselves.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public static class LicenseHandler
	{
		#region Private Fields

		private static readonly object SyncRoot = new object();

		/// <summary>
		/// The context of the client last asked for its licence information; released by <see cref="ReleaseClient"/>.
		/// </summary>
		private static OfficeLineClientContext _clientContext;

		#endregion Private Fields

		#region Public Methods

		/// <summary>
		/// Checks whether the licence is active for the client.
		/// </summary>
		/// <param name="client">The ERP client</param>
		/// <param name="moduleId">The calling <see cref="Modules"/></param>
		/// <param name="license">The <see cref="License"/></param>
		/// <param name="isBatchJob">True for a job without user interface</param>
		/// <returns>A <see cref="Result"/>; not successful with a message when the licence is not active or the check failed</returns>
		public static Result CheckLicense(Mandant client, Modules moduleId, License license, bool isBatchJob)
		{
			try
			{
				using (var clientContext = new OfficeLineClientContext(client, moduleId, nameof(LicenseHandler)))
				{
					if (clientContext.CheckLicense(license, isBatchJob))
					{
						return new Result { Success = true };
					}
				}

				return new Result { Success = false, ErrorMessage = $"Die Lizenz {GetDisplayName(license)} ist nicht aktiv." };
			}
			catch (Exception ex)
			{
				// A check that cannot be made counts as not licensed.
				return new Result { Success = false, ErrorMessage = $"Die Lizenz {GetDisplayName(license)} konnte nicht geprüft werden: {ex.Message}" };
			}
		}

		/// <summary>
		/// Lists the licences of the client, one a line, with their expiry dates.
		/// </summary>
		/// <param name="client">The ERP client</param>
		/// <returns>The licence information</returns>
		public static string GetLicenseInformation(Mandant client)
		{
			lock (SyncRoot)
			{
				try
				{
					var licenses = GetClientContext(client).GetAllLicenses();
					if (licenses == null || licenses.Count == 0)
					{
						return "Es ist keine Lizenz aktiv.";
					}

					return string.Join(Environment.NewLine, licenses.Select(item =>
						GetDisplayName(item.License) + (item.ExpiryDate == null ? string.Empty : " (" + item.ExpiryDate.Value.ToShortDateString() + ")")));
				}
				catch (Exception ex)
				{
					return "Die Lizenzen konnten nicht gelesen werden: " + ex.Message;
				}
			}
		}

		/// <summary>
		/// Reads the licences of the client anew and returns the licence information.
		/// </summary>
		/// <param name="client">The ERP client</param>
		/// <returns>The licence information</returns>
		public static string UpdateLicense(Mandant client)
		{
			ReleaseClient();
			return GetLicenseInformation(client);
		}

		/// <summary>
		/// Releases the client held for the licence information.
		/// </summary>
		public static void ReleaseClient()
		{
			lock (SyncRoot)
			{
				_clientContext?.Dispose();
				_clientContext = null;
			}
		}

		#endregion Public Methods

		#region Private Methods

		private static OfficeLineClientContext GetClientContext(Mandant client)
		{
			if (_clientContext == null || !ReferenceEquals(_clientContext.Client, client))
			{
				_clientContext?.Dispose();
				_clientContext = new OfficeLineClientContext(client, Modules.None, nameof(LicenseHandler));
			}

			return _clientContext;
		}

		private static string GetDisplayName(License license)
		{
			return new LicenseDetailsProvider().GetLicenseDisplayName(license) ?? license.ToString();
		}

		#endregion Private Methods
	}
}
