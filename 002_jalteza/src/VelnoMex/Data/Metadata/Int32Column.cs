/*
 * Describes a 32-bit integer column whose values are held as CLR int and sent to the database with
 * the Int32 parameter type.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class Int32Column : ColumnMetadata
	{
		public Int32Column(string schemaName, string tableName, string columnName, string nativeDbType, byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, precision, scale, isIdentity, isNullable, defaultValue)
		{
		}

		public override Type ClrType => typeof(int);

		public override System.Data.DbType DbType => System.Data.DbType.Int32;
	}
}
