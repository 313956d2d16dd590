/*
 * Describes a date-only column that maps to a CLR DateTime and is sent to the database with the
 * Date parameter type.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class DateColumn : ColumnMetadata
	{
		public DateColumn(string schemaName, string tableName, string columnName, string nativeDbType, byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, precision, scale, isIdentity, isNullable, defaultValue)
		{
		}

		public override Type ClrType => typeof(DateTime);

		public override System.Data.DbType DbType => System.Data.DbType.Date;

		public override object GetDefaultValueAsPropertyValue()
		{
			// A default of "getdate" in any letter case gives today's date at midnight, not the
			// current time. The value is computed on each call; any other default goes to the base
			// conversion.
			if (StringComparer.InvariantCultureIgnoreCase.Equals(DefaultValue, "getdate"))
				return DateTime.Today;
			return base.GetDefaultValueAsPropertyValue();
		}
	}
}
