using System.Reflection;

namespace jalteza.Common.Data.Metadata
{
    /// <summary>
    /// A property whose column is not in the database catalogue; commands refuse such entities.
    /// </summary>
    public class NoMetadataPropertyMetadata : PropertyMetadata
    {
        private readonly PropertyInfo _propertyInfo;

        /// <summary>
        /// Initializes the metadata for the CLR property.
        /// </summary>
        public NoMetadataPropertyMetadata(PropertyInfo propertyInfo)
            : base(propertyInfo.Name, propertyInfo.PropertyType)
        {
            _propertyInfo = propertyInfo;
        }

        /// <inheritdoc />
        public override void SetValue(object instance, object value) => _propertyInfo.SetValue(instance, value);
    }
}
