/*
 * Contract for a result that gathers Message entries; each Append method returns a Response so
 * calls can chain, and Success is read-only.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace jalteza.Common.Response
{
    [ComVisible(false)]
    public interface IResponse
    {
        Response AppendError(string message);
        Response AppendEvent(string message);
        Response AppendHint(string message);
        Response AppendMessage(Message message);

        string GetMessageSummary(string delimiter);
        List<Message> Messages{ get; set; }
        bool Success { get; }
    }
}
