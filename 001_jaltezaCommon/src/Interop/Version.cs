/*
 * Formats product titles for COM clients by forwarding to the library's version formatter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using jalteza.Common.Versions;

namespace jalteza.Common.Interop
{
    [Guid("238063A4-8270-4855-B5F0-9AB613EFC0EC")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
    public class Version : IVersion
    {
	    #region Methoden

	    /// <summary>
	    /// Uses the two-argument FormatTitle, so no version date is passed.
	    /// </summary>
	    public string FormatTitleWithoutVersiondate(string title, string patchLevel)
	    {
		    return Versions.Version.FormatTitle(title, patchLevel);
		}

		public string FormatTitle(string title, string patchLevel, DateTime versionDate)
	    {
		    return Versions.Version.FormatTitle(title, patchLevel, versionDate);
		}

	    #endregion
	}
}
