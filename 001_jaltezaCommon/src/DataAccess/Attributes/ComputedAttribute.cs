/*
 * Marker attribute without data, allowed only on properties.
 */
using System;

namespace jalteza.Common.DataAccess.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ComputedAttribute: Attribute
    {
        public ComputedAttribute()
        {
        }
    }
}
