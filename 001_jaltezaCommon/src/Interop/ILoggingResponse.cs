/*
 * Returns to COM a success flag and an array of log entries; as DispId 0, Success is the default
 * member.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("9082F6CE-A1F7-4D9E-8791-BBAD2B3CD550")]
    public interface ILoggingResponse
    {
        [DispId(0)]
        bool Success { get; }

        [DispId(1)]
        LogEntry[] LogEntries { get; }
    }
}
