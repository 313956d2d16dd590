using System;

namespace jalteza.Common.DataAccess.Attributes
{
    /// <summary>
    /// The table a legacy entity class is mapped to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The column a property is mapped to; the name may come in brackets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The number range (spSysTan key) a property takes its new value from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TanAttribute : Attribute
    {
        public TanAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
