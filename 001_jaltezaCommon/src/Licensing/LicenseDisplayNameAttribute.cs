/*
 * Labels an enum field with a display name that is read by reflection.
 */
using System;

namespace jalteza.Common.Licensing
{
	[AttributeUsage(AttributeTargets.Field)]
	public class LicenseDisplayNameAttribute : Attribute
	{
		public LicenseDisplayNameAttribute(string displayName)
		{
			DisplayName = displayName;
		}

		public string DisplayName { get; }
	}
}
