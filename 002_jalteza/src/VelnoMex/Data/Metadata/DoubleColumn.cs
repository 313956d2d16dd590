/*
 * Describes a floating-point column whose values are held as CLR double and sent to the database
 * with the Double parameter type.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class DoubleColumn : ColumnMetadata
	{
		public DoubleColumn(string schemaName, string tableName, string columnName, string nativeDbType, byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, precision, scale, isIdentity, isNullable, defaultValue)
		{
		}

		public override Type ClrType => typeof(double);

		public override System.Data.DbType DbType => System.Data.DbType.Double;
	}
}
