/*
 * Kinds of response message, stored as short; Event is zero, the default.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Response
{
    [ComVisible(true)]
    public enum MessageTypes : short
    {
        Event,
        Error,
        Hint
    }
}
