/*
 * Gathers assorted helpers for COM callers: table field checks, texts by module, id and language,
 * the install path, module version records and a prepayment calculation flag.
 */
using jalteza.Common;
using jalteza.Common.Logging;
using jalteza.Common.Text;
using jalteza.OfficeLine.Common.Extensions;
using Sagede.OfficeLine.Interop90;
using System;
using System.Runtime.InteropServices;
using System.Transactions;
using System.Web;
using System.Xml.XPath;
using jalteza.OfficeLine.Common.Financial;
using jalteza.OfficeLine.Common.Helper;
using Microsoft.Practices.Unity;
using jalteza.OfficeLine.Common.Enterprise;
using System.Xml.Xsl;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("e6d8b7fa-7738-4699-aa2f-7c6186a1982c")]
    public interface IUtilities
    {
        /// <summary>
        /// DispId 0 makes Initialize the COM default member; it and GetString are the only members
        /// here that take a Mandant.
        /// </summary>
        [DispId(0)]
        void Initialize(Mandant mandant);

        [DispId(1)]
        bool TableFieldExists(String tablename, String columnname);

        [DispId(2)]
        string GetString(Mandant mandant, jalteza.Common.Modules modulId, int textId, string language, string defaultValue);

        [DispId(3)]
        string GetOfficeLinePath();

        [DispId(4)]
        void SetModuleVersion(jalteza.Common.Modules modul, string version);

        [DispId(5)]
        bool CalculatePrepayment();

        /// <summary>
        /// Unlike SetModuleVersion, this stores a date along with the version string.
        /// </summary>
        [DispId(6)]
        void SetModuleVersionAndDate(jalteza.Common.Modules modul, string version, DateTime versionDate);

        /// <summary>
        /// Reads back a DateTime rather than the version string, and takes a DateTime default
        /// supplied by the caller.
        /// </summary>
        [DispId(7)]
        DateTime GetModuleVersion(jalteza.Common.Modules modul, DateTime defaultValue);
    }    
}
