/*
 * Copies user-defined columns from a data reader row into a UserFields collection, for any import
 * loader that derives from it.
 */
using System;
using System.Data.Common;
using jalteza.Common.Import.Models;

namespace jalteza.OfficeLine.Common.Import.Data
{
    internal class ImportRepository
    {
        protected static void MapUserFields(DbDataReader reader, UserFields userFields)
        {
            // Scans every column. A column named user_Color matches case-insensitively and is
            // stored under that exact name, with DBNull.Value for database nulls.
            for (var n = 0; n < reader.FieldCount; n++)
            {
                var key = reader.GetName(n);

                if (key.StartsWith("USER_", StringComparison.InvariantCultureIgnoreCase))
                {
                    userFields[key] = reader.GetValue(n);
                }
            }
        }
    }
}
