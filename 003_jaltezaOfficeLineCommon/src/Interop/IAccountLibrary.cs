/*
 * Exposes account creation to COM callers under a fixed GUID, with DispIds 1 to 3 as the member
 * numbers late-bound callers use, so changing either breaks those callers.
 */
using jalteza.Common.Logging;
using jalteza.OfficeLine.Common.Helper;
using Sagede.OfficeLine.Interop90;
using System;
using System.Runtime.InteropServices;
using jalteza.Common.Interop.Handles;
using jalteza.OfficeLine.Common.Extensions;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("758a9b9d-7225-419a-ba65-5939e609672f")]
    public interface IAccountLibrary
    {
        [DispId(1)]
        void Initialize(Mandant mandant);

        [DispId(2)]
        string CreateDefaultAccount(int addressId, AccountTypes accountType, string presetAutomaticCustomerCreation);

        /// <summary>
        /// Typed as the engine Mandant, not the Interop90 Mandant that Initialize takes.
        /// </summary>
        [DispId(3)]
        Sagede.OfficeLine.Engine.Mandant Mandant { get; set; }

    }    
}
