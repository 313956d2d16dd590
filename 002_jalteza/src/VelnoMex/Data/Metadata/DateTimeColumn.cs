/*
 * Describes a date-and-time column that maps to a CLR DateTime and is sent to the database with
 * the DateTime parameter type.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class DateTimeColumn : ColumnMetadata
	{
		public DateTimeColumn(string schemaName, string tableName, string columnName, string nativeDbType, byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, precision, scale, isIdentity, isNullable, defaultValue)
		{
		}

		public override Type ClrType => typeof(DateTime);

		public override System.Data.DbType DbType => System.Data.DbType.DateTime;

		public override object GetDefaultValueAsPropertyValue()
		{
			// A default of "getdate" in any letter case gives the current local date and time. It
			// is read at the moment of the call, so two calls can differ; any other default goes
			// to the base conversion.
			if (StringComparer.InvariantCultureIgnoreCase.Equals(DefaultValue, "getdate"))
				return DateTime.Now;
			return base.GetDefaultValueAsPropertyValue();
		}
	}
}
