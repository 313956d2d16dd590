/*
 * Shared base for string columns: it fixes precision and scale at 0, maps values to string, and
 * keeps the maximum length and the legacy-text flag. Subclasses choose the database string type.
 */
using System;

namespace VelnoMex.Data.Metadata
{
	public abstract class TextColumn : ColumnMetadata
	{
		protected TextColumn(string schemaName, string tableName, string columnName, string nativeDbType, bool isIdentity, bool isNullable, bool isLegacyTextColumn, int maxLength, object defaultValue)
			: base(schemaName, tableName, columnName, nativeDbType, 0, 0, isIdentity, isNullable, defaultValue)
		{
			IsLegacyTextColumn = isLegacyTextColumn;
			MaxLength = maxLength;
		}

		public bool IsLegacyTextColumn { get; }

		public int MaxLength { get; }

		/// <summary>
		/// Returns string Type
		/// </summary>
		public override Type ClrType => typeof(string);
	}
}
