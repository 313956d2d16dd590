/*
 * Describes a 16-bit integer column whose values are held as CLR short and sent to the database
 * with the Int16 parameter type.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class Int16Column : ColumnMetadata
	{
		public Int16Column(string schemaName, string tableName, string columnName, string nativeDbType, byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, precision, scale, isIdentity, isNullable, defaultValue)
		{
		}

		public override Type ClrType => typeof(short);

		public override System.Data.DbType DbType => System.Data.DbType.Int16;
	}
}
