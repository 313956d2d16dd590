/*
 * COM-visible description of one LogoType: its enum value, its name and a localized display name
 * taken from the public resources.
 */
using jalteza.Common.Logos.Model;
using jalteza.Common.Properties;
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("6C49C42B-35C2-4536-BE7F-4E6D92418B22")]
    public class LogoTypeDescription : ILogoTypeDescription
    {
        /// <summary>
        /// Needed for COM creation. Because the properties are get-only, an instance built this way
        /// keeps default values.
        /// </summary>
        public LogoTypeDescription()
        {
        }

        internal LogoTypeDescription(LogoType logoType)
        {
            LogoType = logoType;
            Name = logoType.ToString();
            // The enum name doubles as the resource key. ResourceManager.GetString returns null
            // when no resource has that key.
            DisplayName = PublicResources.ResourceManager.GetString(Name);
        }

        public LogoType LogoType { get; }

        public string Name { get; }

        public string DisplayName { get; }
    }
}
