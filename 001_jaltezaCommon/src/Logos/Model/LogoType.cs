/*
 * Lists the COM-visible logo kinds; Unknown is zero and the default.
 */
using System.Runtime.InteropServices;

namespace jalteza.Common.Logos.Model
{
    [ComVisible(true)]
    public enum LogoType
    {
        Unknown,
        Triman
    }
}
