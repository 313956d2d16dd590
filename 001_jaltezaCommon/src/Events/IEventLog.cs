using System;
using System.Runtime.InteropServices;

namespace jalteza.Common.Events
{
    /// <summary>
    /// Logging facade with an error, hint, info and debug level; the overloads without a source use
    /// the Source property.
    /// </summary>
    [ComVisible(false)]
    public interface IEventLog
    {
        /// <summary>
        /// Default source for every overload that has no source parameter.
        /// </summary>
        string Source { get; set; } 

        /// <summary>
        ///   Adds an error event to the system log.
        /// </summary>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the error event.</param>
        /// <param name = "stackTrace">Additional information of the error event.</param>
        /// <param name = "exceptionMessage">Additional information of the error event.</param>
        void LogError(string reference, string description, string stackTrace, string exceptionMessage);

        /// <summary>
        ///   Adds an error event to the system log.
        /// </summary>
        /// <param name = "source">Application that created the error event.</param>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the error event.</param>
        /// <param name = "stackTrace">Additional information of the error event.</param>
        /// <param name = "exceptionMessage">Additional information of the error event.</param>
        void LogError(string source, string reference, string description, string stackTrace, string exceptionMessage);


        /// <summary>
        ///   Adds an error event to the system log.
        /// </summary>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the error event.</param>
        /// <param name = "exception">Exception information of the error event.</param>
        void LogError(string reference, string description, Exception exception);

        /// <summary>
        ///   Adds an error event to the system log.
        /// </summary>
        /// <param name = "source">Application that created the error event.</param>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the error event.</param>
        /// <param name = "exception">Exception information of the error event.</param>
        void LogError(string source, string reference, string description, Exception exception);

        /// <summary>
        ///   Adds an error event to the system log.
        /// </summary>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the error event.</param>
        void LogError(string reference, string description);
        
        /// <summary>
        ///   Adds an error event to the system log.
        /// </summary>
        /// <param name = "source">Application that created the error event.</param>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the error event.</param>
        void LogError(string source, string reference, string description);

        /// <summary>
        ///   Adds a hint event to the system log.
        /// </summary>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the error event.</param>
        void LogHint(string reference, string description);
        
        /// <summary>
        ///   Adds a hint event to the system log.
        /// </summary>
        /// <param name = "source">Application that created the hint event.</param>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the hint event.</param>
        void LogHint(string source, string reference, string description);

        /// <summary>
        ///   Adds an info event to the system log.
        /// </summary>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the info event.</param>
        void LogEvent(string reference, string description);
        
        /// <summary>
        ///   Adds an info event to the system log.
        /// </summary>
        /// <param name = "source">Application that created the info event.</param>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the info event.</param>
        void LogEvent(string source, string reference, string description);

        /// <summary>
        ///   Adds an debug event to the system log.
        /// </summary>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the info event.</param>
        void LogDebug(string reference, string description);

        /// <summary>
        ///   Adds an debug event to the system log.
        /// </summary>
        /// <param name = "source">Application that created the info event.</param>
        /// <param name = "reference">Reference to the module where the event appeard (in form of "ClassName.MethodName").</param>
        /// <param name = "description">Description of the info event.</param>
        void LogDebug(string source, string reference, string description);
        
    }
}
