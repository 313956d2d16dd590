/*
 * Copies a mail send status into a COM-visible type so clients can read it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
	[Guid("7171470D-1485-4E7C-B158-30A069622847")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible")]
	public class MailSendStatus : Mail.MailSendStatus, IMailSendStatus
	{
		public MailSendStatus()
		{
			
		}
		public MailSendStatus(Mail.MailSendStatus source)
		{
			base.Code = source.Code;
			base.ErrorDescription = source.ErrorDescription;
		}

		/// <summary>
		/// The `new` properties hide the base members with getters only, so code typed as this
		/// class cannot set them.
		/// </summary>
		public new Mail.MailSendStatusCode Code => base.Code;

		public new string ErrorDescription => base.ErrorDescription;
	}
}
