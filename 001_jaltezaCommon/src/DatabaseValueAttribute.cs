/*
 * Field-only attribute holding the database string for an enum member; EnumExtensions reads it in
 * both directions.
 */
using System;

namespace jalteza.Common
{
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class DatabaseValueAttribute : Attribute
    {
        public DatabaseValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
