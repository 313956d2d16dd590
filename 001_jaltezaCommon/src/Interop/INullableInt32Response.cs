/*
 * Reports to COM a success flag, messages, a delimiter-built summary and one integer result.
 * HasResult tells whether Result holds a value, because COM sees Result as a plain int that cannot
 * be null.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("D720423E-9DC1-4829-A26F-09680905A135")]
    public interface INullableInt32Response
    {
        [DispId(1)]
        bool Success { get; }

        [DispId(2)]
        ArrayList Messages { get; }

        [DispId(3)]
        string GetMessageSummary(
            string delimiter);

        [DispId(4)]
        int Result { get; }

        [DispId(5)]
        bool HasResult { get; }
    }
}
