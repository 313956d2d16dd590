using jalteza.Common;
using jalteza.Common.DataAccess;
using jalteza.Common.Versions;
using jalteza.OfficeLine.Common;
using Sagede.Core.Tools;
using Sagede.OfficeLine.Data;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Environment = System.Environment;
using Mandant = Sagede.OfficeLine.Engine.Mandant;
using Result = jalteza.OfficeLine.Common.Result;

namespace jalteza.OfficeLine.Common.Interop
{
    /// <summary>
    /// Represents a util class.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("b4a7efc6-71b7-4224-b627-0b88b80a01c3")]
    public class Utilities : IUtilities
    {
        /// <summary>
        /// Set by Initialize; every method that uses it fails until Initialize has run.
        /// </summary>
        private Mandant _client;

        /// <summary>
        /// Initializes this util class. Use if you cannot intialize it with the constructor.
        /// </summary>
        /// <param name="mandant"></param>
        public void Initialize(Sagede.OfficeLine.Interop90.Mandant mandant)
        {
            if (mandant == null)
            {
                throw new ArgumentNullException("mandant");
            }

            // Keeps only the unwrapped engine client, not the interop object.
            _client = mandant.GetRealObject;
        }

        /// <summary>
        /// Determines if a field with the specified name exists in the specified table.
        /// </summary>
        /// <param name="tablename">The tablename.</param>
        /// <param name="columnname">The columnname.</param>
        public bool TableFieldExists(string tablename, string columnname)
        {
            using (var clientContext = new OfficeLineClientContext(_client, Modules.OfficeLine, "Utilities"))
            {
                return clientContext.IocContainer.Resolve<IDatabaseUtilities>().TableFieldExists(tablename, columnname);
            }
        }

        /// <summary>
        /// Gets a string from the localization tables (LBSysLogos). Currently only four alphanumeric characters are supported as a textId.
        /// </summary>
        public string GetString(Sagede.OfficeLine.Interop90.Mandant mandant, Modules modulId, int textId, string language, string defaultValue)
        {
            // Unlike the other members, this one opens its context on the passed mandant and
            // module, not on the stored client.
            using (var clientContext = new OfficeLineClientContext(mandant.GetRealObject, modulId, null))
            {
                return jalteza.OfficeLine.Common.Utilities.GetString(clientContext, modulId, textId, language, defaultValue);
            }
        }

        /// <summary>
        /// Reads the main directory of the installed OfficeLine version from the registry.
        /// </summary>
        public string GetOfficeLinePath()
        {
            return jalteza.OfficeLine.Common.Utilities.GetOfficeLinePath();
        }

        /// <summary>
        /// Sets the version string of the specified module. The version date is set to an empty value.
        /// </summary>
        /// <param name="modul">The modul.</param>
        /// <param name="version">The version.</param>
        public void SetModuleVersion(Modules modul, string version)
        {
            // A null date is stored, so the Datum column ends up empty for this module and host.
            SetModuleVersionAndDate(modul, version, null);
        }

        /// <summary>
        /// Sets the version string and the version date of the specified module.
        /// </summary>
        /// <param name="modul">The modul.</param>
        /// <param name="version">The version.</param>
        /// <param name="versionDate">The version date.</param>
        public void SetModuleVersionAndDate(Modules modul, string version, DateTime versionDate)
        {
            // The cast picks the private nullable overload instead of calling this method again.
            SetModuleVersionAndDate(modul, version, (DateTime?)versionDate);
        }

        /// <summary>
        /// One row per module, "Addin" label and host name; it is inserted when missing and updated
        /// otherwise.
        /// </summary>
        [SuppressMessage("jalteza.Usage", "LB0001:NoEmptyCatchBlockRule")]
        private void SetModuleVersionAndDate(Modules modul, string version, DateTime? versionDate)
        {
            try
            {
                // A result of -1 means no row exists yet for this module and host.
                var id = _client.MainDevice.Lookup.GetInt32("ID", "LBSysVersionen", //where condition
                    string.Format("ModulID={0}", (int)modul) +
                    " AND Bezeichnung=" + SqlStrings.ToSqlString("Addin") +
                    " AND Hostname=" + SqlStrings.ToSqlString(GetMachineName()), -1);

                var command = _client.MainDevice.ConnectionAdoNet.CreateSqlStringCommand();
                if (id == -1)
                {
                    command.CommandText = "INSERT INTO LBSysVersionen(ModulID, Bezeichnung, Version, Hostname, Datum)VALUES (@ModulID, @Bezeichnung, @Version, @Hostname, @Datum)";
                    // The module is stored as short, so enum values must fit into Int16.
                    command.AppendInParameter("ModulID", typeof(short), Convert.ToInt16(modul));
                    command.AppendInParameter("Bezeichnung", typeof(string), 250, "Addin");
                    command.AppendInParameter("Hostname", typeof(string), 250, GetMachineName());
                }
                else
                {
                    // The update also resets CD to the current database time; module, label and
                    // host stay as they are.
                    command.CommandText = "UPDATE LBSysVersionen SET Version=@Version, CD=GETDATE(), Datum=@Datum WHERE ID=@Id";
                    command.AppendInParameter("Id", typeof(int), id);
                }

                // Version and Datum are added in both branches, so the insert and update texts
                // must both keep these parameter names.
                command.AppendInParameter("Version", typeof(string), 20, version);
                command.AppendInParameter("Datum", typeof(DateTime), versionDate);
                // Every failure, including a failed connection or a too long version, is
                // swallowed, so callers cannot tell whether the row was written.
                command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                //Intentionally left blank...error handling to much effort for what it is worth
            }
        }

        /// <summary>
        /// Virtual so the host name used for the lookup and the insert can be replaced.
        /// </summary>
        public virtual string GetMachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Calculates the prepayment of a document.
        /// </summary>
        public bool CalculatePrepayment()
        {
            using (var clientContext = new OfficeLineClientContext(_client, Modules.OfficeLine, "Utilities"))
            {
                var documentLibrary = clientContext.IocContainer.Resolve<jalteza.OfficeLine.Common.DocumentLibrary>();
                var result = documentLibrary.CalculatePrepayment();

                // Every status other than Success gives false.
                return result == CommandExecutionStatus.Success;
            }
        }

        /// <summary>
        /// Returns the current version date stored in the LBSysVersion table for the host.
        /// </summary>
        /// <param name="modul">The modul.</param>
        /// <param name="defaultValue">The default value.</param>
        public DateTime GetModuleVersion(Modules modul, DateTime defaultValue)
        {
            using (var clientContext = new OfficeLineClientContext(_client, Modules.OfficeLine, "Utilities"))
            {
                // Falls back to the default when no date is stored for the module on this host.
                return jalteza.Common.Versions.Version.GetModuleVersionDateForCurrentHost(clientContext, modul) ?? defaultValue;
            }
        }
    }
}
