/*
 * Exposes the mail library's alternate views to COM clients under a fixed class id.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
	[Guid("8D2EB907-DCC2-42CB-8FFE-A81403775F0A")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible")]
	public class AlternateViews : Mail.AlternateViews, IAlternateViews
	{
		#region Methoden

		/// <summary>
		/// This forwards to the base Add so COM callers can reach it through IAlternateViews.
		/// </summary>
		public void Add(string content, string mimeType)
		{
			base.Add(content, mimeType);
		}

		#endregion
	}
}
