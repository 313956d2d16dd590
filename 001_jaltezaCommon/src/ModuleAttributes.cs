/*
 * Defines two field attributes holding a module's display name and name, which Converter reads by
 * reflection, falling back when they are absent.
 */
using System;

namespace jalteza.Common
{
    [AttributeUsage(AttributeTargets.Field)]
    internal class ModuleDisplayNameAttribute: Attribute
    {
        public ModuleDisplayNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    internal class ModuleNameAttribute: Attribute
    {
        public ModuleNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
