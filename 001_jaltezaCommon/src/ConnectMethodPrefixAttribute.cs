/*
 * Defines a field-only attribute that stores a prefix string, set once through the constructor and
 * read-only afterwards.
 */
using System;

namespace jalteza.Common
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ConnectMethodPrefixAttribute : Attribute
    {
        public ConnectMethodPrefixAttribute(string prefix)
        {
            Prefix = prefix;
        }

        public string Prefix { get; }
    }
}
