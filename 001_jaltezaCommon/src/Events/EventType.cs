using System;
using Microsoft.VisualBasic.ApplicationServices;

namespace jalteza.Common.Events
{
    /// <summary>
    /// Eventtype definition for all emerging events. This class is inherited by
    /// all exceptions and event-capable classes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class EventType
    {
        #region fields
        /// <summary>
        /// The assembly name of the executing program.
        /// </summary>
        private string _assemblyName;
        /// <summary>
        /// The name of the executing product.
        /// </summary>
        private string _productName;
        /// <summary>
        /// The version of the assembly.
        /// </summary>
        private Version _version;
        /// <summary>
        /// The name of the class, in which the event occurred.
        /// </summary>
        private string _className;
        /// <summary>
        /// The name of the function or property, in which the event occurred.
        /// </summary>
        private string _functionName;
        /// <summary>
        /// The error code of the event, as the layer exception concept does.
        /// </summary>
        private ErrorCodes _errorCode;
        /// <summary>
        /// Short description of the event.
        /// </summary>
        private string _errorDescription;
        /// <summary>
        /// More detailled description, which can provide e.g. an xml string.
        /// </summary>
        private string _dump;
        /// <summary>
        /// The event severity code, as the layer exception concept does.
        /// </summary>
        private EventSeverityCodes _severityCode;
        /// <summary>
        /// Target of the event. Where will the event be delivered to?
        /// </summary>
        private EventLogTargets _eventLogTarget;
        #endregion

        /// <summary>
        /// Default contructor of a EventType instance.
        /// </summary>
        public EventType()
        {
        }

        // Mittels VB.NET
        /// <summary>
        /// Member function to manage the common do's and do not's done
        /// most often in error handling.
        /// </summary>
        /// <param name="assemblyInfo">The assembly info container, which will be used to retrieve the real name of the assembly and its version.</param>
        public EventType(AssemblyInfo assemblyInfo)
            : this(assemblyInfo, EventSeverityCodes.None, null, null, ErrorCodes.None, null, null, EventLogTargets.None)
        {
        }

        /// <inheritdoc cref="EventType(AssemblyInfo)"/>
        /// <param name="severity">The severity code of the event as the layer exception concept does.</param>
        public EventType(AssemblyInfo assemblyInfo, EventSeverityCodes severity)
            : this(assemblyInfo, severity, null, null, ErrorCodes.None, null, null, EventLogTargets.None)
        {
        }

        /// <inheritdoc cref="EventType(AssemblyInfo)"/>
        /// <param name="severity">The severity code of the event as the layer exception concept does.</param>
        /// <param name="classNameValue">The name of the class, in which the event occurred.</param>
        /// <param name="functionNameValue">The name of the function or property, in which the event occurred.</param>
        /// <param name="errorCodeValue">The error code of the event, as the layer exception concept does.</param>
        public EventType(AssemblyInfo assemblyInfo, EventSeverityCodes severity, string classNameValue, string functionNameValue, ErrorCodes errorCodeValue)
            : this(assemblyInfo, severity, classNameValue, functionNameValue, errorCodeValue, null, null, EventLogTargets.None)
        {
        }

        /// <inheritdoc cref="EventType(AssemblyInfo)"/>
        /// <param name="severity">The severity code of the event as the layer exception concept does.</param>
        /// <param name="classNameValue">The name of the class, in which the event occurred.</param>
        /// <param name="functionNameValue">The name of the function or property, in which the event occurred.</param>
        /// <param name="errorCodeValue">The error code of the event, as the layer exception concept does.</param>
        /// <param name="errorDescriptionValue">Short description of the event.</param>
        public EventType(AssemblyInfo assemblyInfo, EventSeverityCodes severity, string classNameValue, string functionNameValue, ErrorCodes errorCodeValue, string errorDescriptionValue)
            : this(assemblyInfo, severity, classNameValue, functionNameValue, errorCodeValue, errorDescriptionValue, null, EventLogTargets.None)
        {
        }

        /// <inheritdoc cref="EventType(AssemblyInfo)"/>
        /// <param name="severity">The severity code of the event as the layer exception concept does.</param>
        /// <param name="classNameValue">The name of the class, in which the event occurred.</param>
        /// <param name="functionNameValue">The name of the function or property, in which the event occurred.</param>
        /// <param name="errorCodeValue">The error code of the event, as the layer exception concept does.</param>
        /// <param name="errorDescriptionValue">Short description of the event.</param>
        /// <param name="dumpValue">More detailled description, which can provide e.g. an xml string.</param>
        public EventType(AssemblyInfo assemblyInfo, EventSeverityCodes severity, string classNameValue, string functionNameValue, ErrorCodes errorCodeValue, string errorDescriptionValue, string dumpValue)
            : this(assemblyInfo.AssemblyName, assemblyInfo.ProductName, assemblyInfo.Version, severity, classNameValue, functionNameValue, errorCodeValue, errorDescriptionValue, dumpValue, EventLogTargets.None)
        {
        }

        /// <inheritdoc cref="EventType(AssemblyInfo)"/>
        /// <param name="severity">The severity code of the event as the layer exception concept does.</param>
        /// <param name="classNameValue">The name of the class, in which the event occurred.</param>
        /// <param name="functionNameValue">The name of the function or property, in which the event occurred.</param>
        /// <param name="errorCodeValue">The error code of the event, as the layer exception concept does.</param>
        /// <param name="errorDescriptionValue">Short description of the event.</param>
        /// <param name="dumpValue">More detailled description, which can provide e.g. an xml string.</param>
        /// <param name="target">Target of the event. Where will the event be delivered to?</param>
        public EventType(AssemblyInfo assemblyInfo, EventSeverityCodes severity, string classNameValue, string functionNameValue, ErrorCodes errorCodeValue, string errorDescriptionValue, string dumpValue, EventLogTargets target)
            : this(assemblyInfo.AssemblyName, assemblyInfo.ProductName, assemblyInfo.Version, severity, classNameValue, functionNameValue, errorCodeValue, errorDescriptionValue, dumpValue, target)
        {
        }

        /// <inheritdoc cref="EventType(AssemblyInfo)"/>
        /// <param name="assemblyNameValue">The assembly name of the executing program.</param>
        /// <param name="productNameValue">The name of the executing product.</param>
        /// <param name="versionValue">The version of the assembly.</param>
        /// <param name="severity">The severity code of the event as the layer exception concept does.</param>
        /// <param name="classNameValue">The name of the class, in which the event occurred.</param>
        /// <param name="functionNameValue">The name of the function or property, in which the event occurred.</param>
        /// <param name="errorCodeValue">The error code of the event, as the layer exception concept does.</param>
        /// <param name="errorDescriptionValue">Short description of the event.</param>
        /// <param name="dumpValue">More detailled description, which can provide e.g. an xml string.</param>
        public EventType(string assemblyNameValue, string productNameValue, Version versionValue, EventSeverityCodes severity, string classNameValue, string functionNameValue, ErrorCodes errorCodeValue, string errorDescriptionValue, string dumpValue)
            : this(assemblyNameValue, productNameValue, versionValue, severity, classNameValue, functionNameValue, errorCodeValue, errorDescriptionValue, dumpValue, EventLogTargets.None)
        {
        }

        /// <inheritdoc cref="EventType(AssemblyInfo)"/>
        /// <param name="assemblyNameValue">The assembly name of the executing program.</param>
        /// <param name="productNameValue">The name of the executing product.</param>
        /// <param name="versionValue">The version of the assembly.</param>
        /// <param name="severity">The severity code of the event as the layer exception concept does.</param>
        /// <param name="classNameValue">The name of the class, in which the event occurred.</param>
        /// <param name="functionNameValue">The name of the function or property, in which the event occurred.</param>
        /// <param name="errorCodeValue">The error code of the event, as the layer exception concept does.</param>
        /// <param name="errorDescriptionValue">Short description of the event.</param>
        /// <param name="dumpValue">More detailled description, which can provide e.g. an xml string.</param>
        /// <param name="target">Target of the event. Where will the event be delivered to?</param>
        public EventType(string assemblyNameValue, string productNameValue, Version versionValue, EventSeverityCodes severity, string classNameValue, string functionNameValue, ErrorCodes errorCodeValue, string errorDescriptionValue, string dumpValue, EventLogTargets target)
        {
            // Every other constructor ends here. The AssemblyInfo overloads read members of
            // assemblyInfo before this body runs, so they need a non-null AssemblyInfo. Values are
            // assigned through the setters without validation.
            AssemblyName = assemblyNameValue;
            ProductName = productNameValue;
            // Unlike the string properties, Version has no fallback and may stay null.
            Version = versionValue;
            SeverityCode = severity;
            ClassName = classNameValue;
            FunctionName = functionNameValue;
            ErrorCode = errorCodeValue;
            ErrorDescription = errorDescriptionValue;
            Dump = dumpValue;
            // Only the widest AssemblyInfo overload and the widest string overload pass a target;
            // every other constructor passes EventLogTargets.None.
            EventLogTarget = target;
        }

        #region public properties
        /// <summary>
        /// The assembly name of the executing program.
        /// </summary>
        public string AssemblyName
        {
            // The getter writes the field, so reading the property is not free of side effects.
            get
            {
                // A null is replaced by an empty string on first read, so this getter never
                // returns null.
                if (_assemblyName == null) { _assemblyName = ""; }
                return _assemblyName;
            }
            set
            {
                // Accepts null; the next read turns it into an empty string.
                _assemblyName = value;
            }
        }

        /// <summary>
        /// The name of the executing product.
        /// </summary>
        public string ProductName
        {
            get
            {
                // Same null-to-empty rule as AssemblyName.
                if (_productName == null) { _productName = ""; }
                return _productName;
            }
            set
            {
                _productName = value;
            }
        }

        /// <summary>
        /// The version of the assembly.
        /// </summary>
        public Version Version
        {
            // Returned as stored, possibly null.
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// The name of the class, in which the event occurred.
        /// </summary>
        public string ClassName
        {
            get
            {
                // Same null-to-empty rule as AssemblyName.
                if (_className == null) { _className = ""; }
                return _className;
            }
            set
            {
                _className = value;
            }
        }

        /// <summary>
        /// The name of the function or property, in which the event occurred.
        /// </summary>
        public string FunctionName
        {
            get
            {
                // Same null-to-empty rule as AssemblyName.
                if (_functionName == null) { _functionName = ""; }
                return _functionName;
            }
            set
            {
                _functionName = value;
            }
        }

        /// <summary>
        /// The error code of the event, as the layer exception concept does.
        /// </summary>
        public ErrorCodes ErrorCode
        {
            // With the parameterless constructor this holds the enum's zero value, not a value
            // passed by a caller.
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        /// <summary>
        /// Short description of the event.
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                // Same null-to-empty rule as AssemblyName.
                if (_errorDescription == null) { _errorDescription = ""; }
                return _errorDescription;
            }
            set
            {
                _errorDescription = value;
            }
        }

        /// <summary>
        /// More detailled description, which can provide e.g. an xml string.
        /// </summary>
        public string Dump
        {
            get
            {
                // Same null-to-empty rule; the value can be large, for example a whole XML string.
                if (_dump == null) { _dump = ""; }
                return _dump;
            }
            set
            {
                _dump = value;
            }
        }

        /// <summary>
        /// The event severity code, as the layer exception concept does.
        /// </summary>
        public EventSeverityCodes SeverityCode
        {
            // With the parameterless constructor this holds the enum's zero value.
            get { return _severityCode; }
            set { _severityCode = value; }
        }

        /// <summary>
        /// Target of the event. Where will the event be delivered to?
        /// </summary>
        public EventLogTargets EventLogTarget
        {
            // With the parameterless constructor this holds the enum's zero value.
            get { return _eventLogTarget; }
            set { _eventLogTarget = value; }
        }
        #endregion
    }
}
