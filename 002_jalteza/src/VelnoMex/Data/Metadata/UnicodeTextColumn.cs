/*
 * Describes a text column whose values are sent to the database as Unicode strings. The base class
 * keeps the maximum length and the legacy-text flag.
 */
using System.Data.Common;

namespace VelnoMex.Data.Metadata
{
	public class UnicodeTextColumn : TextColumn
	{
		public UnicodeTextColumn(string schemaName, string tableName, string columnName, string nativeDbType,
			bool isIdentity, bool isNullable, bool isLegacyTextColumn, int maxLength, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, isIdentity, isNullable, isLegacyTextColumn, maxLength, defaultValue)
		{
		}
		public override System.Data.DbType DbType => System.Data.DbType.String;
	}
}
