/*
 * Describes a 64-bit integer column whose values are held as CLR long and sent to the database
 * with the Int64 parameter type.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class Int64Column : ColumnMetadata
	{
		public Int64Column(string schemaName, string tableName, string columnName, string nativeDbType, byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, precision, scale, isIdentity, isNullable, defaultValue)
		{
		}

		public override Type ClrType => typeof(long);

		public override System.Data.DbType DbType => System.Data.DbType.Int64;
	}
}
