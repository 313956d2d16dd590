/*
 * A boolean column that the database stores as a 16-bit integer, with values converted in both
 * directions between short and bool.
 */
using System;
using VelnoMex.Data.Metadata;

namespace VelnoMex.Data.OfficeLine.Metadata
{
    public class KhkBooleanColumn : BooleanColumn
    {
        public KhkBooleanColumn(string schemaName, string tableName, string columnName, string nativeDbType,
            byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
            : base(schemaName, tableName, columnName, nativeDbType, precision, scale, isIdentity, isNullable,
                defaultValue)
        {
        }

        public override System.Data.DbType DbType => System.Data.DbType.Int16;

        public override object DbValueToPropertyValue(object dbValue)
        {
            // A short from the database reads as true for any nonzero value, so -1 and 1 both
            // become true. Values of other types go to the base conversion.
            if (dbValue is short numericDbValue)
                return numericDbValue != 0;
            return base.DbValueToPropertyValue(dbValue);
        }

        public override object PropertyValueToDbValue(object propertyValue)
        {
            if (propertyValue is bool booleanPropertyValue)
                return booleanPropertyValue ? (object) -1 : 0;
            return base.PropertyValueToDbValue(propertyValue);
        }
    }
}
