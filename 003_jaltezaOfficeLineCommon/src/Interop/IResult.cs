/*
 * A COM-visible outcome: a success flag and an error message, both settable.
 */
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("640a657b-9e43-483f-abc4-941c3ac46e5c")]
    public interface IResult
    {
        [DispId(1)]
        bool Success { get; set; }

        [DispId(2)]
        string ErrorMessage { get; set; }

    }
}
