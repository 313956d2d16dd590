using System.Collections.Generic;
using System.Linq;
using VelnoMex.Data.Metadata;

namespace jalteza.Common.Data.Metadata
{
    /// <summary>
    /// How an entity type maps to its table: the table and one entry per property (plus the
    /// dynamic fields).
    /// </summary>
    public class EntityMetadata
    {
        /// <summary>
        /// Initializes the metadata of a table and its properties.
        /// </summary>
        public EntityMetadata(TableMetadata table, List<PropertyMetadata> properties)
        {
            Table = table;
            Properties = properties;
        }

        /// <summary>The table.</summary>
        public TableMetadata Table { get; }

        /// <summary>All properties: mapped, dynamic, not mapped and without metadata.</summary>
        public IList<PropertyMetadata> Properties { get; }

        /// <summary>The table name.</summary>
        public string TableName => Table?.Name;

        /// <summary>The schema name, or null.</summary>
        public string TableSchema => Table?.Schema;

        /// <summary>True when change tracking is on for the table.</summary>
        public bool TableIsChangeTracked => Table != null && Table.IsChangeTracked;

        /// <summary>The properties bound to a column, fixed and dynamic.</summary>
        public IEnumerable<MappedPropertyMetadata> MappedProperties => Properties.OfType<MappedPropertyMetadata>();

        /// <summary>The dynamic fields.</summary>
        public IEnumerable<DynamicPropertyMetadata> DynamicProperties => Properties.OfType<DynamicPropertyMetadata>();

        /// <summary>The properties whose column is missing in the table.</summary>
        public IEnumerable<PropertyMetadata> NoMetadataProperties => Properties.OfType<NoMetadataPropertyMetadata>();

        /// <summary>
        /// The fixed mapped properties plus the dynamic ones named in <paramref name="dynamicFields"/>
        /// (null: fixed ones only).
        /// </summary>
        public IEnumerable<MappedPropertyMetadata> StaticPropertiesOrSetDynamicFields(IDictionary<string, object> dynamicFields)
        {
            return MappedProperties.Where(p => !(p is DynamicPropertyMetadata) ||
                                               (dynamicFields != null && dynamicFields.ContainsKey(p.PropertyName)));
        }
    }
}
