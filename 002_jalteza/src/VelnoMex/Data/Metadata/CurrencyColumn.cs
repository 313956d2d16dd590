/*
 * Describes a money column whose values are held as CLR decimal on the property side and sent to
 * the database with the Currency parameter type.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class CurrencyColumn : ColumnMetadata
	{
		public CurrencyColumn(string schemaName, string tableName, string columnName, string nativeDbType, byte precision, byte scale, bool isIdentity, bool isNullable, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, precision, scale, isIdentity, isNullable, defaultValue)
		{
		}

		public override Type ClrType => typeof(decimal);

		public override System.Data.DbType DbType => System.Data.DbType.Currency;
	}
}
