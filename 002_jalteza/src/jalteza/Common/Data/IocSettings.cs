/*
 * Tells the composition layer that this module's types are found through the assembly pattern
 * jalteza.Common.Data.dll and that they belong to the Common module.
 */
using jalteza.Common.Composition;

namespace jalteza.Common.Data
{
    internal class IocSettings : IIocSettings
    {
        public string[] AssemblyPatterns
        {
            get
            {
                return new string[]
                  { 
                      "jalteza.Common.Data.dll"
                  };
            }
        }

        public Modules Module { get { return Modules.Common; } }
    }
}
