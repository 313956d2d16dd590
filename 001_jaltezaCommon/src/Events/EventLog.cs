using System;
using System.Data.Common;
using System.Diagnostics;
using System.Text;
using System.Xml;
using jalteza.Common.DataAccess;
using jalteza.Common.Mail;
using jalteza.Common.Properties;

namespace jalteza.Common.Events
{
    /// <summary>
    /// This class implements an event log, which writes its entries into the
    /// EventLog table of the database.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class EventLog : EventLogBase
    {
        /// <summary>
        /// A named constant, defining the application name of the event.
        /// </summary>
        const string ApplicationName = "4SELLERS";

        /// <summary>
        /// A protected field, containing the database connection.
        /// </summary>
        protected readonly DbConnection DbConnection;

        /// <summary>
        /// A protected field, containing the B-Konfigurations client id.
        /// </summary>
        protected readonly short ClientId;

        /// <summary>
        /// May be null, as DataAccessClientContext passes it; SendEmailNotification then sends
        /// nothing.
        /// </summary>
        private readonly Settings _mailSettings;
        private readonly IClientContext _clientContext;
        /// <summary>
        /// Receives both the logged entries and the error notices about incomplete mail settings.
        /// </summary>
        private readonly IPlatformEvents _platformEvents;

        /// <summary>
        /// Sets up a new instance of the EventLog class that sends no notification mails.
        /// </summary>
        /// <param name="clientContext">Das <see cref="IClientContext"/> Objekt, welches die Verbindungsinformationen enthält.</param>
        public EventLog(IClientContext clientContext) : this(clientContext, (Settings)null)
        {
        }

        /// <summary>
        /// Sets up a new instance of the EventLog class.
        /// </summary>
        /// <param name="clientContext">Das <see cref="IClientContext"/> Objekt, welches die Verbindungsinformationen enthält.</param>
        /// <param name="mailSettings">The instance of Settings containing the mail transport information.</param>
        public EventLog(IClientContext clientContext, Settings mailSettings) : this(clientContext, mailSettings, clientContext.IocContainer.Resolve<IPlatformEvents>())
        {
        }

        /// <summary>
        /// Sets up a new instance of the EventLog class.
        /// </summary>
        /// <param name="clientContext">Das <see cref="IClientContext"/> Objekt, welches die Verbindungsinformationen enthält.</param>
        /// <param name="mailSettings">The instance of Settings containing the mail transport information.</param>
        /// <param name="platformEvents">A platform events implementation.</param>
        public EventLog(IClientContext clientContext, Settings mailSettings, IPlatformEvents platformEvents)
            : base(clientContext)
        {
            // Kept here as well, because the field in the base class is private and this class
            // needs ModuleId.
            _clientContext = clientContext;
            _mailSettings = mailSettings;
            _platformEvents = platformEvents;
            // ClientId and DbConnection are copied once; later changes on the context are not
            // reflected.
            ClientId = _clientContext.ClientId;
            DbConnection = _clientContext.DbConnection;
        }

        /// <summary>
        /// Writes a message to the application log eventlog, containing general 4SELLERS informations.
        /// Non delivery sets eventtype warning.
        /// </summary>
        /// <param name="message">he message string.</param>
        public static void WriteToEventLog(string message)
        {
            WriteToEventLog(ApplicationName, message);
        }

        /// <summary>
        /// Writes a message to the application log eventlog, containing general 4SELLERS informations by a specified eventtype.
        /// </summary>
        /// <param name="message">he message string.</param>
        /// <param name="type">The eventtype.</param>
        public static void WriteToEventLog(string message, EventLogEntryType type)
        {
            WriteToEventLog(ApplicationName, message, type);
        }

        /// <summary>
        /// Writes a message and the applicationname to the application log eventlog.
        /// </summary>
        /// <param name="applicationName">The applicatioName string.</param>
        /// <param name="message">he message string.</param>
        public static void WriteToEventLog(string applicationName, string message)
        {
            WriteToEventLog(applicationName, message, EventLogEntryType.Information);
        }

        /// <summary>
        /// Writes a message to the application log eventlog with a specified eventtype.
        /// </summary>
        /// <param name="applicationName">The application name.</param>
        /// <param name="message">he message string.</param>
        /// <param name="type">The eventtype.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("jalteza.Usage", "LB0001:NoEmptyCatchBlockRule", Justification = "EventLog does not need it")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "EventLog does not need it")]
        public static void WriteToEventLog(string applicationName, string message, EventLogEntryType type)
        {
            // Any failure, such as lacking the permission to register the event source, is
            // swallowed, so writing to the Windows event log never throws to the caller.
            try
            {
                // Adds the frames of the code that called the WriteToEventLog overload chain.
                var stackTrace = GetStackTrace();
                // GetStackTrace never returns null, so the two line breaks are always appended,
                // even when no caller frames remain.
                if (stackTrace != null)
                {
                    message += "\n\n" + stackTrace;
                }

                // applicationName is used as the event source name.
                System.Diagnostics.EventLog.WriteEntry(applicationName, message, type);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes an exception to the application log eventlog.
        /// </summary>
        /// <param name="ex">Exception to be logged.</param>
        public static void WriteToEventLog(Exception ex)
        {
            WriteToEventLog(ApplicationName, ex, EventLogEntryType.Error);
        }

        /// <summary>
        /// Writes an exception and the applicationname to the application log eventlog.
        /// </summary>
        /// <param name="applicationName">The applicationName.</param>
        /// <param name="ex">The exception.</param>
        public static void WriteToEventLog(string applicationName, Exception ex)
        {
            WriteToEventLog(applicationName, ex, EventLogEntryType.Error);
        }

        /// <summary>
        /// Writes an exception to the application log eventlog with a specified eventtype.
        /// </summary>
        /// <param name="applicationName">The application name.</param>
        /// <param name="ex">he exception.</param>
        /// <param name="type">The eventtype.</param>
        public static void WriteToEventLog(string applicationName, Exception ex, EventLogEntryType type)
        {
            // A null exception is written as an empty message. Only the message of the first inner
            // exception is added; deeper inner exceptions and the exception's own stack trace are
            // not.
            var message = string.Empty;
            if (ex != null)
            {
                message = ex.Message;
                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    message += Environment.NewLine + ex.InnerException.Message;
                }
            }

            WriteToEventLog(applicationName, message, type);
        }

        /// <summary>
        /// Writes an xml document to the application log eventlog.
        /// </summary>
        /// <param name="xml">The xml document containing informations.</param>
        public static void WriteToEventLog(XmlDocument xml)
        {
            WriteToEventLog(ApplicationName, xml);
        }

        /// <summary>
        /// Writes an xml document and the applicationname to the application log eventlog.
        /// </summary>
        /// <param name="applicationName">The applicatioName string.</param>
        /// <param name="xml">HThe xml document containing informations.</param>
        public static void WriteToEventLog(string applicationName, XmlDocument xml)
        {
            WriteToEventLog(applicationName, xml, EventLogEntryType.Information);
        }

        /// <summary>
        /// Writes an xml document to the application log eventlog with a specified eventtype.
        /// </summary>
        /// <param name="applicationName">The application name.</param>
        /// <param name="xml">HThe xml document containing informations.</param>
        /// <param name="type">The eventtype.</param>
        public static void WriteToEventLog(string applicationName, XmlDocument xml, EventLogEntryType type)
        {
            // A null document is written as an empty message.
            var message = string.Empty;
            if (xml != null)
            {
                if (xml.InnerXml != null)
                {
                    message = xml.InnerXml;
                }
            }

            WriteToEventLog(applicationName, message, type);
        }

        /// <summary>
        /// Get the stacktrace of the current program position.
        /// </summary>
        /// <returns>Actual stacktrace.</returns>
        private static string GetStackTrace()
        {
            // Captured inside this method. The frames up to the first WriteToEventLog frame are
            // discarded below.
            var wholeStackTrace = new StackTrace();
            var stackTraceString = wholeStackTrace.ToString();
            // Splitting on both '\r' and '\n' leaves empty pieces between them; the Trim check
            // below drops them.
            var stackParts = stackTraceString.Split('\r', '\n');

            var writeFrameFound = false;
            var programStackTrace = string.Empty;
            if (stackParts.Length > 0)
            {
                foreach (var traceLine in stackParts)
                {
                    // The match is textual on "EventLog.WriteToEventLog", so renaming the class or
                    // the methods changes what gets filtered. Further WriteToEventLog frames from
                    // the overload chain are also skipped. For example, the frames GetStackTrace,
                    // WriteToEventLog(3 args), WriteToEventLog(2 args), Caller.Run give "\n   at
                    // Caller.Run...".
                    if (writeFrameFound)
                    {
                        if (traceLine.Trim().Length > 0 && !traceLine.Contains("EventLog.WriteToEventLog"))
                        {
                            programStackTrace += ("\n" + traceLine);
                        }
                    }
                    else
                    {
                        if (traceLine.Contains("EventLog.WriteToEventLog"))
                        {
                            writeFrameFound = true;
                        }
                    }
                }
            }

            return programStackTrace;
        }

        /// <summary>
        /// Protected method that writes an entry.
        /// </summary>
        /// <param name="type">The event type.</param>
        /// <param name="source">The source, e.g. which application has issued the entry.</param>
        /// <param name="reference">The reference, such as a B-Konfiguration number.</param>
        /// <param name="description">The detailed description of the event.</param>
        /// <param name="ex">The exception.</param>
        protected virtual void WriteEvent(EventLogSeverityType type, string source, string reference, string description, Exception ex)
        {
            // Here the full ToString text becomes the stack trace and Message becomes the
            // exception message. LogError in the base class passes StackTrace and ToString
            // instead.
            string stackTrace = null;
            string exceptionMessage = null;
            if (ex != null)
            {
                stackTrace = ex.ToString();
                exceptionMessage = ex.Message;
            }

            WriteEvent(type, source, reference, description, stackTrace, exceptionMessage);
        }

        /// <summary>
        /// Protected method that writes an entry.
        /// </summary>
        /// <param name="type">The event type.</param>
        /// <param name="source">The source, e.g. which application has issued the entry.</param>
        /// <param name="reference">The reference, such as a B-Konfiguration number.</param>
        /// <param name="description">The detailed description of the event.</param>
        /// <param name="stackTrace">The stacktrace of the entry.</param>
        /// <param name="exceptionMessage">The exception message of the entry.</param>
        protected void WriteEvent(EventLogSeverityType type, string source, string reference, string description, string stackTrace, string exceptionMessage)
        {
            // Repeats the verbose gate of the base class, because this path calls
            // AddEntry(LogEntry) directly.
            if (type == EventLogSeverityType.Verbose &&
                !GetVerboseLoggingEnabled())
            {
                return;
            }
            var entry = new LogEntry(type, source, reference, description, stackTrace, exceptionMessage);
            AddEntry(entry);
        }

        /// <summary>
        /// Implemention of the base AddEntry method.
        /// </summary>
        protected override void AddEntry(LogEntry entry)
        {
            // The entry is persisted before mailing, so it is stored even when sending the mail
            // fails.
            PersistInDatabase(entry);

            // Versand als allgemeine Mail, falls notwendig
            SendEmailNotification(entry.Type, entry.Source, entry.Reference, entry.Description, _clientContext.ModuleId,
                                  _mailSettings);
        }

        private void PersistInDatabase(LogEntry entry)
        {
            // The module comes from the context, not from the entry.
            _platformEvents.WriteEvent(entry.Type, entry.Source, entry.Reference, entry.Description, _clientContext.ModuleId, entry.StackTrace, entry.ExceptionMessage);
        }

        private void SendEmailNotification(EventLogSeverityType entryType, string source, string reference, string description, Modules module, Settings mailSettings)
        {
            // Without mail settings, notification is disabled.
            if (mailSettings == null)
            {
                return;
            }
            // Verbose entries are never mailed, whatever MailSeverityCode says.
            if (entryType == EventLogSeverityType.Verbose)
            {
                return;
            }
            // HintAndError depends on the numeric values of EventLogSeverityType: every severity
            // above zero qualifies.
            if (mailSettings.MailSeverityCode == EventLogMailSeverityCode.AllEvents ||
                  (mailSettings.MailSeverityCode == EventLogMailSeverityCode.HintAndError && (int)entryType > 0) ||
                  (mailSettings.MailSeverityCode == EventLogMailSeverityCode.OnlyError && entryType == EventLogSeverityType.Error))
            {
                // Missing settings are reported straight through _platformEvents, not through
                // AddEntry, so the notice cannot start another mail attempt.
                if (string.IsNullOrEmpty(mailSettings.SmtpSenderAddress))
                {
                    _platformEvents.WriteEvent(EventLogSeverityType.Error, source, reference, Resources.SendMailSenderUndefined, module);
                    return;
                }
                if (string.IsNullOrEmpty(mailSettings.RecipientAddress))
                {
                    _platformEvents.WriteEvent(EventLogSeverityType.Error, source, reference, Resources.SendMailRecipientUndefined, module);
                    return;
                }
                if (string.IsNullOrEmpty(mailSettings.SmtpServer))
                {
                    _platformEvents.WriteEvent(EventLogSeverityType.Error, source, reference, Resources.SendMailServerUndefined, module);
                    return;
                }
                string subject = GetSubject(entryType, reference, source);
                // A new client is created and disposed for every mailed entry.
                using (var client = new SmtpClient(mailSettings.SmtpServer, mailSettings.Port, mailSettings.EnbableSsl, mailSettings.SmtpUser, mailSettings.SmtpPassword, mailSettings.SmtpAuthentification))
                {
                    // This empty array serves as the CC list and the other list argument. It is
                    // also the BCC list when no BCC address is set.
                    string[] noEntries = new string[0];
                    // Addresses are separated by ';' without trimming, so a space after a
                    // separator stays part of the next address.
                    string[] bccAddresses = mailSettings.SmtpBCCAddress == null ? noEntries : mailSettings.SmtpBCCAddress.Split(';');
                    // The display name falls back to the sender address. The mail body is the
                    // description only; the stack trace and exception message are not sent.
                    client.Send(mailSettings.RecipientAddress.Split(';'), noEntries, bccAddresses, mailSettings.SmtpSenderAddress,
                                mailSettings.SenderDisplayName ?? mailSettings.SmtpSenderAddress, noEntries, description,
                                subject, false, Encoding.UTF8);
                }
            }
        }

        /// <summary>
        /// Returns the email subject.
        /// </summary>
        /// <param name="type">The event type.</param>
        /// <param name="reference">The reference, such as a B-Konfiguration number.</param>
        /// <param name="source">The source, e.g. which application has issued the entry.</param>
        /// <returns>The subject as string</returns>
        protected virtual string GetSubject(EventLogSeverityType type, string reference, string source)
        {
            string subject;
            // Every type other than Event and Error, Hint included, gets the "Hinweis: " prefix.
            switch (type)
            {
                case EventLogSeverityType.Event:
                    subject = "Ereignis: ";
                    break;
                case EventLogSeverityType.Error:
                    subject = "Fehler: ";
                    break;
                default:
                    subject = "Hinweis: ";
                    break;
            }
            // For example, Error with source "Import" and reference "4711" gives "Fehler: Import
            // 4711". A null source or reference adds nothing but the space stays.
            subject += source + " " + reference;
            return subject;
        }
    }
}
