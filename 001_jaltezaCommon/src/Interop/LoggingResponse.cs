/*
 * Wraps log entries for COM clients and reports whether any entry is an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using jalteza.Common.Events;

namespace jalteza.Common.Interop
{
	[Guid("FE4522F9-25BF-401A-B330-0CED6809845A")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class LoggingResponse : ILoggingResponse
	{
		public LoggingResponse(IEnumerable<jalteza.Common.Events.LogEntry> logEntries)
		{
			LogEntries = logEntries.Select(e => new LogEntry(e)).ToArray();
		}

		/// <summary>
		/// This is true when no entry has Error severity, including when there are no entries at
		/// all.
		/// </summary>
		public bool Success => LogEntries.All(e => e.Type != EventLogSeverityType.Error);

		public LogEntry[] LogEntries { get; }
	}
}
