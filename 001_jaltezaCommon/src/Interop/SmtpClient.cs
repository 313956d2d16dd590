/*
 * Lets COM clients send mail through the library's SMTP client. Every recipient and attachment
 * list arrives as an ArrayList and is turned into a string array before the call. Overloads that
 * take the addresses first return the base status code. Overloads that take the sender first wrap
 * the base status in MailSendStatus. Each of these comes in plain-text, HTML and alternate-view
 * forms, with or without an encoding given by code page.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace jalteza.Common.Interop
{
	[Guid("AC718BCB-BF07-49A1-98C0-E4C36F78F1DD")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible")]
	public class SmtpClient : Mail.SmtpClient, ISmtpClient
	{
		/// <summary>
		/// Passes the settings straight to the base client. Call this before any Send.
		/// </summary>
		public void Initialize(string host, int port, bool enableSsl, string user, string password, bool useAuthentication)
		{
			base.Initialize(host, port, enableSsl, user, password, useAuthentication);
		}

		#region Nachrichten versenden

		/// <summary>
		/// None of these ArrayList overloads can take string arrays, so each call here goes to the
		/// base overload that takes string arrays.
		/// </summary>
		public Mail.MailSendStatusCode Send(ArrayList to, ArrayList cc, ArrayList bcc, string from, string displayName, ArrayList attachments, string body, string subject, bool isBodyHtml)
		{
			return Send(ArrayListToStringArray(to), ArrayListToStringArray(cc), ArrayListToStringArray(bcc), from, displayName, ArrayListToStringArray(attachments), body, subject, isBodyHtml);
		}

		public Mail.MailSendStatusCode Send(ArrayList to, ArrayList cc, ArrayList bcc, string from, string displayName, ArrayList attachments, string body, string subject, bool isBodyHtml, Mail.MailSendEncoding encoding)
		{
			// The enum value is passed as the code page; None (0) gives the system's default encoding.
			return Send(ArrayListToStringArray(to), ArrayListToStringArray(cc), ArrayListToStringArray(bcc), from, displayName, ArrayListToStringArray(attachments), body, subject, isBodyHtml, Encoding.GetEncoding((int)encoding));
		}

		/// <summary>
		/// Since the COM AlternateViews type derives from Mail.AlternateViews, the object is passed
		/// on unchanged.
		/// </summary>
		public Mail.MailSendStatusCode Send(ArrayList to, ArrayList cc, ArrayList bcc, string from, string displayName, ArrayList attachments, AlternateViews body, string subject)
		{
			return Send(ArrayListToStringArray(to), ArrayListToStringArray(cc), ArrayListToStringArray(bcc), from, displayName, ArrayListToStringArray(attachments), body, subject);
		}

		public Mail.MailSendStatusCode Send(ArrayList to, ArrayList cc, ArrayList bcc, string from, string displayName, ArrayList attachments, AlternateViews body, string subject, Mail.MailSendEncoding encoding)
		{
			// A value that is not a valid code page makes GetEncoding throw before anything is
			// sent.
			return Send(ArrayListToStringArray(to), ArrayListToStringArray(cc), ArrayListToStringArray(bcc), from, displayName, ArrayListToStringArray(attachments), body, subject, Encoding.GetEncoding((int)encoding));
		}

		/// <summary>
		/// The status returned by the base is copied into a COM-visible MailSendStatus.
		/// </summary>
		public MailSendStatus Send(string from, ArrayList to, ArrayList cc, ArrayList bcc, string displayName, ArrayList attachments, string body, string subject, bool isBodyHtml)
		{
			return new MailSendStatus(Send(from, ArrayListToStringArray(to), ArrayListToStringArray(cc), ArrayListToStringArray(bcc), displayName, ArrayListToStringArray(attachments), body, subject, isBodyHtml));
		}

		public MailSendStatus Send(string from, ArrayList to, ArrayList cc, ArrayList bcc, string displayName, ArrayList attachments, string body, string subject, bool isBodyHtml, Mail.MailSendEncoding encoding)
		{
			return new MailSendStatus(Send(from, ArrayListToStringArray(to), ArrayListToStringArray(cc), ArrayListToStringArray(bcc), displayName, ArrayListToStringArray(attachments), body, subject, isBodyHtml, Encoding.GetEncoding((int)encoding)));
		}

		public MailSendStatus Send(string from, ArrayList to, ArrayList cc, ArrayList bcc, string displayName, ArrayList attachments, AlternateViews body, string subject)
		{
			return new MailSendStatus(Send(from, ArrayListToStringArray(to), ArrayListToStringArray(cc), ArrayListToStringArray(bcc), displayName, ArrayListToStringArray(attachments), body, subject));
		}

		public MailSendStatus Send(string from, ArrayList to, ArrayList cc, ArrayList bcc, string displayName, ArrayList attachments, AlternateViews body, string subject, Mail.MailSendEncoding encoding)
		{
			return new MailSendStatus(Send(from, ArrayListToStringArray(to), ArrayListToStringArray(cc), ArrayListToStringArray(bcc), displayName, ArrayListToStringArray(attachments), body, subject, Encoding.GetEncoding((int)encoding)));
		}

		#endregion

		private static string[] ArrayListToStringArray(ArrayList arrList)
		{
			// A non-string element throws InvalidCastException, and a null list throws
			// ArgumentNullException. Null elements come through as null strings.
			return arrList.Cast<string>().ToArray();
		}
	}
}
