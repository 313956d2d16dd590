using System;

namespace jalteza.Common.Data.Attributes
{
    /// <summary>
    /// Marks a key whose value the ERP number range (spSysTan) generates on insert; Name is the
    /// number range key, usually the table name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TanAttribute : Attribute
    {
        /// <summary>
        /// Initializes the attribute with the number range key.
        /// </summary>
        public TanAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The number range key passed to spSysTan as @Table.
        /// </summary>
        public string Name { get; }
    }
}
