/*
 * Exposes to COM the text of a single message together with its message type.
 */
using jalteza.Common.Response;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("FFBF5F5B-CFAF-4FDB-9201-D77AC1BF1C7B")]
    public interface IMessage
    {
        [DispId(1)]
        string Text { get; }

        [DispId(2)]
        MessageTypes MessageType { get; }
    }
}
