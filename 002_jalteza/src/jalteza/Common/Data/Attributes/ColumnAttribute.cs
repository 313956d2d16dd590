using System;

namespace jalteza.Common.Data.Attributes
{
    /// <summary>
    /// Binds a property to a column of another name; without it the property name is the column
    /// name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        /// <summary>
        /// Initializes the attribute with the column name.
        /// </summary>
        public ColumnAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The column name.
        /// </summary>
        public string Name { get; }
    }
}
