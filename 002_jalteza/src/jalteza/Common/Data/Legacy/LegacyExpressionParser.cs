/*
 * Changes how the SQL expression parser renders a bool compared against an entity property whose
 * column is an Int16Column.
 */
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Metadata;
using VelnoMex.Data.Metadata;
using jalteza.Common.Data.Sql;
namespace jalteza.Common.Data.Legacy
{
    internal class LegacyExpressionParser : SqlExpressionParser
    {
        public LegacyExpressionParser(IEntityMetadataRepository entityMetadataRepository)
            : base(entityMetadataRepository)
        {
        }

        /// <summary>
        /// For an Int16Column the literal "-1" is returned. Any other column type is rendered by
        /// the base parser.
        /// </summary>
        protected override string GetBoolValueForCompareWithEntity(bool value, MappedPropertyMetadata propertyMetadata)
        {
            if (propertyMetadata.Column is Int16Column)
            {
                return "-1";
            }

            return base.GetBoolValueForCompareWithEntity(value, propertyMetadata);
        }
    }
}
