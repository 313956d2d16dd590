using System;

namespace jalteza.Common.DataAccess.Attributes
{
    /// <summary>
    /// Marks the decorated property as key attribute. Necessary for complex keys which are not accessible by reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks the decorated property as not mapped against database. Same as <see cref="NotMappedAttribute"/> of <see cref="DataAnnotations"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NotMappedAttribute : Attribute
    {
    }
}
