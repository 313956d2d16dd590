using System.Collections.Generic;
using System.Linq;

namespace jalteza.Common.Data.Metadata
{
    /// <summary>
    /// Filters for sequences of property metadata.
    /// </summary>
    public static class PropertyMetadataExtensions
    {
        /// <summary>
        /// The mapped key properties.
        /// </summary>
        public static IEnumerable<MappedPropertyMetadata> Keys<T>(this IEnumerable<T> properties) where T : PropertyMetadata
        {
            return properties.OfType<MappedPropertyMetadata>().Where(p => p.IsKey);
        }

        /// <summary>
        /// The properties without the computed ones.
        /// </summary>
        public static IEnumerable<MappedPropertyMetadata> ExcludeComputed(this IEnumerable<MappedPropertyMetadata> properties)
        {
            return properties.Where(p => !p.IsComputed);
        }

        /// <summary>
        /// The properties without the computed and the identity ones.
        /// </summary>
        public static IEnumerable<MappedPropertyMetadata> ExcludeComputedOrIdentity(this IEnumerable<MappedPropertyMetadata> properties)
        {
            return properties.Where(p => !p.IsComputed && !p.Column.IsIdentity);
        }
    }
}
