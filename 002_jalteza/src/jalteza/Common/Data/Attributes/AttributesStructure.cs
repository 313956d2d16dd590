/*
 * Attributes that carry mapping hints for entity classes and properties. Only TableAttribute and
 * DynamicFieldsFilterAttribute hold data; the others are empty markers whose effect lies in the
 * code that reads them.
 */
using System;

namespace jalteza.Common.Data.Attributes
{
    /// <summary>
    /// Without an AttributeUsage of its own, this attribute takes the default and can be applied to
    /// any target.
    /// </summary>
    public class DynamicFieldsFilterAttribute : Attribute
    {
        public DynamicFieldsFilterAttribute(string columnNamePattern)
        {
            ColumnNamePattern = columnNamePattern;
        }

        public string ColumnNamePattern { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ComputedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NotMappedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; }

        public string Schema { get; set; }
    }
}
