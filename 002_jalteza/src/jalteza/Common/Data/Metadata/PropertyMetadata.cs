/*
 * Describes one property by its name and type, and leaves writing a value onto an instance to
 * subclasses. Equality needs the same runtime subclass plus an equal name and type, so two
 * different subclasses that describe the same property are never equal. The hash XORs the name and
 * type hashes, which matches what Equals compares.
 */
namespace jalteza.Common.Data.Metadata
{
    using System;

    public abstract class PropertyMetadata : IEquatable<PropertyMetadata>
    {
        public abstract void SetValue(object instance, object value);

        protected PropertyMetadata(string propertyName, Type propertyType)
        {
            this.PropertyName = propertyName;
            this.PropertyType = propertyType;
        }

        public string PropertyName { get; }

        public Type PropertyType { get; }

        public bool Equals(PropertyMetadata other)
        {
            // The exact runtime type check runs first, so a null or a different subclass returns
            // false before any field is read.
            if (other == null || GetType() != other.GetType())
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static object.Equals compares names, so a null name on either side does not
            // throw.
            return Equals(this.PropertyName, other.PropertyName)
                && this.PropertyType == other.PropertyType;
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as PropertyMetadata);
        }

        public override int GetHashCode()
        {
            return this.PropertyName.GetHashCode() ^ this.PropertyType.GetHashCode();
        }
    }
}
