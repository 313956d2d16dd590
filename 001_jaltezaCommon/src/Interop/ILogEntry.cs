/*
 * Exposes a read-only log entry to COM: severity type, source, reference, description, exception
 * message, stack trace and timestamp.
 */
using jalteza.Common.Events;
using System;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("99B9E951-26F1-4F13-AE18-F639A889751A")]
    public interface ILogEntry
    {
        /// <summary>
        /// DispId 0 makes Type the default member for late-bound COM callers.
        /// </summary>
        [DispId(0)]
        EventLogSeverityType Type { get; }

        [DispId(1)]
        string Source { get; }

        [DispId(2)]
        string Reference { get; }

        [DispId(3)]
        string Description { get; }

        [DispId(4)]
        string StackTrace { get; }

        [DispId(5)]
        string ExceptionMessage { get; }

        [DispId(6)]
        DateTime Timestamp { get; }
    }
}
