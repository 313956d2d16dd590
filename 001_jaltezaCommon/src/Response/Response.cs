/*
 * Collects Messages for an operation result. Success is true whenever no message has type Error,
 * so hints and events never make a response fail. The Append methods add to the list and return
 * the same instance, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace jalteza.Common.Response
{
    [ComVisible(false)]
    public class Response : IResponse
    {
        public List<Message> Messages { get; set; }

        public Response()
        {
            Messages = new List<Message>();
        }

        public Response(Message message)
        {
            Messages = new List<Message>();
            Messages.Add(message);
        }

        /// <summary>
        /// Every string becomes an Error message, so any non-empty list makes Success false.
        /// </summary>
        public Response(List<string> messages)
        {
            Messages = new List<Message>((from m in messages select new Message(m, MessageTypes.Error)));
        }

        public bool Success
        {
            // An empty message list counts as success.
            get { return (from m in Messages where m.MessageType.Equals(MessageTypes.Error) select m).Count() == 0; }
        }

        public Response AppendMessage(Message message)
        {
            Messages.Add(message);
            return this;
        }

        public Response AppendError(string message)
        {
            Messages.Add(new Message(message, MessageTypes.Error));
            return this;
        }

        public Response AppendHint(string message)
        {
            Messages.Add(new Message(message, MessageTypes.Hint));
            return this;
        }

        public Response AppendEvent(string message)
        {
            Messages.Add(new Message(message, MessageTypes.Event));
            return this;
        }

        /// <summary>
        /// Messages "A" and "B" with delimiter "; " give "A; B".
        /// </summary>
        public string GetMessageSummary(string delimiter)
        {
            return string.Join(delimiter, Messages.Select(m => m.Text).ToArray());
        }
    }
}
