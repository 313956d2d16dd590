/*
 * Describes a text column whose values are sent to the database as non-Unicode strings. Length and
 * legacy-text handling come from the base class.
 */
namespace VelnoMex.Data.Metadata
{
	public class AnsiTextColumn : TextColumn
	{
		public AnsiTextColumn(string schemaName, string tableName, string columnName, string nativeDbType,
			bool isIdentity, bool isNullable, bool isLegacyTextColumn, int maxLength, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, isIdentity, isNullable, isLegacyTextColumn, maxLength, defaultValue)
		{
		}

		public override System.Data.DbType DbType => System.Data.DbType.AnsiString;
	}
}
