using System;
using System.Linq;
using System.Reflection;

namespace jalteza.Common.Data.Extensions
{
    /// <summary>
    /// Attribute and nullable-type helpers for the metadata readers; inherited attributes count.
    /// </summary>
    internal static class ReflectionExtensions
    {
        /// <summary>
        /// The attribute of the type or property, or null; more than one throws.
        /// </summary>
        public static T GetAttribute<T>(this MemberInfo member) where T : Attribute
        {
            return member.GetCustomAttributes(typeof(T), true).Cast<T>().SingleOrDefault();
        }

        /// <summary>
        /// True when the property carries the attribute.
        /// </summary>
        public static bool HasAttribute<T>(this PropertyInfo propertyInfo) where T : Attribute
        {
            return propertyInfo.IsDefined(typeof(T), true);
        }

        /// <summary>
        /// True for <see cref="Nullable{T}"/>.
        /// </summary>
        public static bool IsNullable(this Type type) => Nullable.GetUnderlyingType(type) != null;

        /// <summary>
        /// The T of <see cref="Nullable{T}"/>, or the type itself.
        /// </summary>
        public static Type GetTypeOfNullable(this Type type) => Nullable.GetUnderlyingType(type) ?? type;
    }
}
