/*
 * Exposes a log entry to COM clients by reading each value from a wrapped entry.
 */
using System;
using System.Runtime.InteropServices;
using jalteza.Common.Events;

namespace jalteza.Common.Interop
{
	[Guid("5D522E66-429C-450D-B29B-D5E80C7FB9B9")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class LogEntry : ILogEntry
	{
		private readonly jalteza.Common.Events.LogEntry _realObject;

		/// <summary>
		/// This constructor sets no wrapped entry. Only the other constructor supplies the entry
		/// that the properties read.
		/// </summary>
		public LogEntry()
		{
			
		}

		public LogEntry(jalteza.Common.Events.LogEntry realObject)
		{
			_realObject = realObject;
		}

		public EventLogSeverityType Type => _realObject.Type;

		public string Source => _realObject.Source;
		public string Reference => _realObject.Reference;
		public string Description => _realObject.Description;
		public string StackTrace => _realObject.StackTrace;
		public string ExceptionMessage => _realObject.ExceptionMessage;
		public DateTime Timestamp => _realObject.Timestamp;
	}
}
