/*
 * Exposes the shared database utilities in the SQL namespace, adds no members, and passes both
 * constructor arguments unchanged to the base class.
 */
using jalteza.Common.ExtensionMethods;


using jalteza.DataIssue.Resources;
using AppLogger = jalteza.Common.ApplicationLog;


namespace jalteza.Common.Data.Sql
{
    /// <summary>
    /// The base needs its full name because this class has the same simple name.
    /// </summary>
    internal class DatabaseUtilities : jalteza.Common.Data.DatabaseUtilities
    {
        public DatabaseUtilities(IClientContext clientContext,
            VelnoMex.Data.Contracts.IColumnMetadataRepository columnMetadataRepository) : base(clientContext, columnMetadataRepository)
        {
        }
    }
}
