/*
 * Describes a row-version column that is read as a byte array. It is never an identity column, has
 * no default, and is sent with DbType.Object.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class TimestampColumn : ColumnMetadata
	{
		public TimestampColumn(string schemaName, string tableName, string columnName, string nativeDbType, bool isNullable)
			: base(schemaName, tableName, columnName, nativeDbType, 0, 0, false, isNullable, null)
		{
		}
		public override Type ClrType => typeof(byte[]);

		public override System.Data.DbType DbType => System.Data.DbType.Object;
	}
}
