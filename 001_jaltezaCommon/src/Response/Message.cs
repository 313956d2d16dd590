/*
 * A response message made of text plus a type. The parameterless constructor leaves Text null and
 * MessageType at its default.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Response
{
    [ComVisible(false)]
    public class Message
    {
        public Message() { }

        public Message(string text, MessageTypes messageType)
        {
            Text = text;
            MessageType = messageType;
        }

        public string Text { get; set; }
        public MessageTypes MessageType { get; set; }
    }
}
