using System;
using VelnoMex.Data.Metadata;

namespace jalteza.Common.Data.Metadata
{
    /// <summary>
    /// A property bound to a column of the table, either a CLR property or a dynamic field.
    /// </summary>
    public abstract class MappedPropertyMetadata : PropertyMetadata
    {
        /// <summary>
        /// Initializes the metadata with its column and flags.
        /// </summary>
        protected MappedPropertyMetadata(string propertyName, Type propertyType, ColumnMetadata column,
            bool isKey, bool isComputed, bool isTanGenerated, string tanKey)
            : base(propertyName, propertyType)
        {
            Column = column;
            IsKey = isKey;
            IsComputed = isComputed;
            IsTanGenerated = isTanGenerated;
            TanKey = tanKey;
        }

        /// <summary>The column the property is bound to.</summary>
        public ColumnMetadata Column { get; }

        /// <summary>True for a (part of the) primary key.</summary>
        public bool IsKey { get; }

        /// <summary>True for a column the database computes; it is never written.</summary>
        public bool IsComputed { get; }

        /// <summary>True when the key comes from the ERP number range on insert.</summary>
        public bool IsTanGenerated { get; }

        /// <summary>The number range key of a TAN-generated property, otherwise null.</summary>
        public string TanKey { get; }

        /// <summary>
        /// Reads the value of the CLR property of this name, or null when the instance has none
        /// (dynamic fields are read from the dynamic fields dictionary instead).
        /// </summary>
        public virtual object GetValue(object instance) => instance?.GetType().GetProperty(PropertyName)?.GetValue(instance);
    }
}
