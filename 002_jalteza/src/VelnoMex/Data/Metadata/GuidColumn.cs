/*
 * Describes a column of unique identifiers that maps to CLR Guid, with precision and scale always
 * passed to the base as 0.
 */
using System;
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class GuidColumn : ColumnMetadata
	{
		public GuidColumn(string schemaName, string tableName, string columnName, string nativeDbType, bool isIdentity, bool isNullable, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, 0, 0, isIdentity, isNullable, defaultValue)
		{
		}

		public override Type ClrType => typeof(Guid);

		public override System.Data.DbType DbType => System.Data.DbType.Guid;
	}
}
