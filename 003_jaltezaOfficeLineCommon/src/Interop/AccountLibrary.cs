using System;
using System.Runtime.InteropServices;
using jalteza.Common;
using Sagede.OfficeLine.Interop90;

namespace jalteza.OfficeLine.Common.Interop
{
    /// <summary>
    /// COM entry point; Initialize must be called before CreateDefaultAccount, otherwise Mandant is
    /// null.
    /// </summary>
    [Guid("aa4bc9a0-b843-457a-aa06-e49cc53887a6")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class AccountLibrary : IAccountLibrary
    {
        public AccountLibrary()
        {
        }

        public Sagede.OfficeLine.Engine.Mandant Mandant { get; set; }

        /// <summary>
        ///     Initializes the AccountLibrary class with the client object.
        /// </summary>
        /// <param name="mandant">reference to the Mandant object</param>
        public void Initialize(Mandant mandant)
        {
            if (mandant == null)
            {
                throw new ArgumentNullException("mandant");
            }

            // Stores the underlying engine client, not the COM wrapper, because the client context
            // is built from the engine object.
            Mandant = mandant.GetRealObject;
        }

        /// <summary>
        ///     Creates a default account after the provided specifications.
        /// </summary>
        /// <param name="addressId">
        ///     The address Id to which the account should be linked.
        /// </param>
        /// <param name="accountType">
        ///     The Type of the account to be created (Debitor or Kreditor).
        /// </param>
        /// <param name="presetAutomaticCustomerCreation">
        ///     Preset for the automatic account creation.
        /// </param>
        /// <returns>
        ///     The number of the created account, or null.
        /// </returns>
        public string CreateDefaultAccount(int addressId, AccountTypes accountType,
            string presetAutomaticCustomerCreation)
        {
            // The name passed is that of the Initialize parameter, since this state comes from
            // that earlier call.
            if (Mandant == null)
            {
                throw new ArgumentNullException("mandant");
            }

            // A fresh context is created and disposed on every call, so no connection is held
            // between COM calls.
            using (var clientContext = new OfficeLineClientContext(Mandant))
            {
                using (var accountLibrary = new Common.AccountLibrary(clientContext))
                {
                    // Returns null when no account was created instead of throwing.
                    return accountLibrary.CreateDefaultAccount(
                              addressId,
                              accountType,
                              presetAutomaticCustomerCreation)?.Kto;
                }
            }
        }
    }
}
