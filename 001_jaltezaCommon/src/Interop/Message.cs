/*
 * Exposes a response message's text and type to COM clients through a wrapped message.
 */
using System.Runtime.InteropServices;
using jalteza.Common.Response;

namespace jalteza.Common.Interop
{
	[Guid("29825A6B-2FA6-469F-8B7F-75DD9B32E6BD")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class Message : IMessage
    {
		private jalteza.Common.Response.Message realObject;

		/// <summary>
		/// Only the other constructor sets the wrapped message that the properties read.
		/// </summary>
		public Message()
		{
			
		}

		public Message(jalteza.Common.Response.Message message)
		{
			realObject = message;
		}

		public string Text => realObject.Text;

		public MessageTypes MessageType => realObject.MessageType;
	}
}
