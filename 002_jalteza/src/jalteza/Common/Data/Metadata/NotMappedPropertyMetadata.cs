using System.Reflection;

namespace jalteza.Common.Data.Metadata
{
    /// <summary>
    /// A property marked [NotMapped], or any property of a type without metadata; it is never
    /// written, but still filled from a reader column of its name.
    /// </summary>
    public class NotMappedPropertyMetadata : PropertyMetadata
    {
        private readonly PropertyInfo _propertyInfo;

        /// <summary>
        /// Initializes the metadata for the CLR property.
        /// </summary>
        public NotMappedPropertyMetadata(PropertyInfo propertyInfo)
            : base(propertyInfo.Name, propertyInfo.PropertyType)
        {
            _propertyInfo = propertyInfo;
        }

        /// <inheritdoc />
        public override void SetValue(object instance, object value) => _propertyInfo.SetValue(instance, value);
    }
}
