/*
 * Initialization vector lengths held as their plain numeric values, with the CA1027 flags-enum
 * analysis warning suppressed.
 */
using System.Diagnostics.CodeAnalysis;

namespace jalteza.Common.Cryptography
{
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
    public enum RijndaelInitialationVectorLength
    {
        None = 0,
        Int16 = 16,
        Int32 = 32,
        Int64 = 64
    }
}
