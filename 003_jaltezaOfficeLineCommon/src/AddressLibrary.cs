/*
 * Loads, creates and saves address records for the current client. Save failures are turned into a
 * message and exception pair by TryUpdateAddress, and UpdateAddress logs that pair and returns
 * false.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Data.Entities;
using Sagede.OfficeLine.Data.Entities.Main;

namespace jalteza.OfficeLine.Common
{
    [ComVisible(false)]
    public class AddressLibrary : IDisposable
    {
        private readonly IOfficeLineClientContext _clientContext;

        private const string EventlogSource = "AddressLibrary";

        [InjectionConstructor]
        public AddressLibrary(IOfficeLineClientContext clientContext)
        {
            if (clientContext == null)
                throw new ArgumentNullException(nameof(clientContext));

            _clientContext = clientContext;
        }

        #region AddressHolder

        public AdressenItem GetAddress(int addressId)
        {
            // Uses the client's Id, where creation uses ClientId from the context.
            return _clientContext.Client.MainDevice.Entities.Adressen.GetItem(addressId, _clientContext.Client.Id);
        }

        public bool UpdateAddress(AdressenItem address)
        {
            var error = TryUpdateAddress(address);
            if (error == null)
            {
                return true;
            }

            _clientContext.EventLog.LogError(EventlogSource, nameof(UpdateAddress), error.Item1, error.Item2);
            return false;
        }

        /// <summary>
        /// Returns null on success, otherwise a message with the failure reason name, plus the
        /// exception text when present, and the exception. The inner exception is preferred over
        /// the outer one.
        /// </summary>
        protected internal virtual Tuple<string, Exception> TryUpdateAddress(AdressenItem address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            // Saves with default values ignored.
            var result = address.TrySave(EntitySaveOptions.IgnoreDefaultValues);

            if (result.IsSucceeded)
                return null;

            var reasonForFailure = Enum.GetName(typeof(DataAccessReasonForFailure), result.ReasonForFailure);
            var exception = result.ExceptionOccurred?.InnerException ?? result.ExceptionOccurred;

            return Tuple.Create(string.Format(Properties.Resources.AddressLibrarySafeAddressError, reasonForFailure + (exception == null ? string.Empty : "\r\n" + exception.Message)), exception);
        }

        /// <summary>
        /// Returns an unsaved item assigned to the current client with first contact set to the
        /// current local time; it must be saved through UpdateAddress.
        /// </summary>
        public AdressenItem CreateDefaultAddress()
        {
            var address = _clientContext.Client.MainDevice.Entities.Adressen.CreateItem();

            address.Mandant = _clientContext.ClientId;
            address.Erstkontakt = DateTime.Now;

            return address;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Nothing is held that needs release; the overridable Dispose(bool) is empty here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
