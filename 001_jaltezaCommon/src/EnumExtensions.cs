/*
 * Converts enum values to and from database strings via DatabaseValueAttribute, writing the member
 * name when no attribute exists.
 */
using System;
using System.Reflection;

namespace jalteza.Common
{
    internal static class EnumExtensions
    {
        public static string ToDatabaseValue(this Enum enumValue)
        {
            // Values without a same-named field, such as combined flags, also fall back to
            // ToString().
            return enumValue.GetType()
                    .GetField(enumValue.ToString())
                    ?.GetCustomAttribute<DatabaseValueAttribute>()?.Value ??
                   enumValue.ToString();
        }

        public static TEnum FromDatabaseValue<TEnum>(this string databaseValue) where TEnum : Enum
        {
            // Only attributed fields are matched, so plain member names are not parsed back.
            var fields = typeof(TEnum).GetFields();
            foreach (var field in fields)
            {
                var attribute = field.GetCustomAttribute<DatabaseValueAttribute>();
                if (attribute != null && attribute.Value == databaseValue)
                {
                    return (TEnum)field.GetValue(null);
                }
            }

            // No match yields default(TEnum), the underlying value 0.
            return default(TEnum);
        }
    }
}
