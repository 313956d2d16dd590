/*
 * Maps a database column to a CLR bool and converts a default value that is stored as text into a
 * bool.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class BooleanColumn : ColumnMetadata
	{
		public BooleanColumn(string schemaName, string tableName, string columnName, string nativeDbType, byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, precision, scale, isIdentity, isNullable, defaultValue)
		{
		}

		public override Type ClrType => typeof(bool);

		public override System.Data.DbType DbType => System.Data.DbType.Boolean;

		public override object GetDefaultValueAsPropertyValue()
		{
			// A text default is first parsed as "true" or "false", then as an integer, where any
			// nonzero value gives true: "0" gives false and "5" gives true. Any other default goes
			// to the base conversion.
			if (DefaultValue is string stringDefaultValue)
			{
				if (bool.TryParse(stringDefaultValue, out bool booleanDefaultValue))
					return booleanDefaultValue;
				if (int.TryParse(stringDefaultValue, out var intDefaultValue))
					return Convert.ToBoolean(intDefaultValue);
			}
			return base.GetDefaultValueAsPropertyValue();
		}
	}
}
