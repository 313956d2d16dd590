using System.Reflection;
using VelnoMex.Data.Metadata;

namespace jalteza.Common.Data.Metadata
{
    /// <summary>
    /// A mapped property that is a real CLR property of the entity.
    /// </summary>
    public class FixedPropertyMetadata : MappedPropertyMetadata
    {
        private readonly PropertyInfo _propertyInfo;

        /// <summary>
        /// Initializes the metadata for the CLR property and its column.
        /// </summary>
        public FixedPropertyMetadata(PropertyInfo propertyInfo, ColumnMetadata column, bool isKey, bool isComputed,
            bool isTanGenerated, string tanKey)
            : base(propertyInfo.Name, propertyInfo.PropertyType, column, isKey, isComputed, isTanGenerated, tanKey)
        {
            _propertyInfo = propertyInfo;
        }

        /// <inheritdoc />
        public override void SetValue(object instance, object value) => _propertyInfo.SetValue(instance, value);

        /// <inheritdoc />
        public override object GetValue(object instance) => _propertyInfo.GetValue(instance);
    }
}
