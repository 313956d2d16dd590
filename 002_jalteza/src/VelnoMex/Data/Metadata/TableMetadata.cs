/*
 * Holds a table's schema, name and two flags (whether it has a timestamp column and whether it is
 * change tracked). All four are fixed at construction.
 */
namespace VelnoMex.Data.Metadata
{
	public class TableMetadata
	{
		internal TableMetadata(string schema, string name, bool hasTimestampColumn, bool isChangeTracked)
		{
			Name = name;
			HasTimestampColumn = hasTimestampColumn;
			Schema = schema;
			IsChangeTracked = isChangeTracked;
		}

		public string Schema { get; }

		public string Name { get; }

		public bool HasTimestampColumn { get; }

		public bool IsChangeTracked { get; }
	}
}
