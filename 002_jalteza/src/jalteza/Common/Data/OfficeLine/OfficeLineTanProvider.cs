using System;
using System.Linq;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Metadata;

namespace jalteza.Common.Data.OfficeLine
{
    /// <summary>
    /// Draws a new key from the ERP number range (stored procedure spSysTan) into the table
    /// variable @NewId that the insert command declares.
    /// </summary>
    internal class OfficeLineTanProvider : ITanProvider
    {
        /// <summary>
        /// The client is the entity's key property on the column "Mandant"; its insert parameter
        /// is passed as @Mandant.
        /// </summary>
        public string CreateTanStatement(Type entityType, EntityMetadata entityMetadata)
        {
            var tanProperty = entityMetadata.MappedProperties.First(p => p.IsTanGenerated);
            var clientProperty = entityMetadata.MappedProperties.FirstOrDefault(p =>
                string.Equals(p.Column.ColumnName, "Mandant", StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException($"Entity {entityType} hat keine Spalte \"Mandant\" für die TAN.");

            var tanKey = (tanProperty.TanKey ?? entityMetadata.TableName).Replace("'", "''");
            return "DECLARE @NewTan INT;" + Environment.NewLine +
                   $"EXEC spSysTan @Table = '{tanKey}', @Mandant = @{clientProperty.PropertyName}, @Increment = 1, @Tan = @NewTan OUTPUT;" + Environment.NewLine +
                   "INSERT INTO @NewId(Id) VALUES (@NewTan);";
        }
    }
}
