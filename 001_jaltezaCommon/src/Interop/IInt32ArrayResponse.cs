/*
 * Reports to COM a success flag, messages, a summary of them built with a caller-chosen delimiter,
 * and an array of integer results.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("3FA0FE8B-E616-453F-A1B7-2BFC00FE0192")]
    public interface IInt32ArrayResponse
    {
        [DispId(1)]
        bool Success { get; }

        [DispId(2)]
        ArrayList Messages { get; }

        [DispId(3)]
        string GetMessageSummary(
            string delimiter);

        [DispId(4)]
        int[] Results { get; }
    }
}
