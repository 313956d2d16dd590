/*
 * Reads a display name for a license value from the attribute on its enum field.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using jalteza.Common.Licensing;

namespace jalteza.Common.Interop.License
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("90626FF1-C43E-4B46-835B-3CB02ADF5CE8")]
	public class LicenseDetailsProvider : ILicenseDetailsProvider
	{
		public string GetLicenseDisplayName(Licensing.License license)
		{
			// The field is looked up by the value's name. A value with no named member formats as
			// digits and finds no field, so null is returned. A field without the attribute also
			// gives null.
			var fi = license.GetType().GetField(license.ToString());

			if (fi == null)
			{
				return null;
			}

			var attributes = (LicenseDisplayNameAttribute)fi.GetCustomAttributes(typeof(LicenseDisplayNameAttribute), false).FirstOrDefault();

			return attributes?.DisplayName;
		}
	}
}
