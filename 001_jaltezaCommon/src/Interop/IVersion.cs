/*
 * Formats a title string for COM callers from a title and patch level, either without or with a
 * version date.
 */
using System;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("21EBA5A8-83C6-4A72-9B86-83171022EBF7")]
    public interface IVersion
    {
        [DispId(1)]
        string FormatTitleWithoutVersiondate(
            string title,
            string patchLevel);

        [DispId(2)]
        string FormatTitle(
            string title,
            string patchLevel,
            DateTime versionDate);
    }
}
