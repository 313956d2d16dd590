/*
 * Defines the basic COM response: a success flag, a list of messages, and a summary of them built
 * with a caller-supplied delimiter.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("4FE7CDD4-9984-4082-822F-8D0D83B99FD8")]
    public interface IResponse
    {
        [DispId(1)]
        bool Success { get; }

        [DispId(2)]
        ArrayList Messages { get; }

        [DispId(3)]
        string GetMessageSummary(
            string delimiter);
    }
}
