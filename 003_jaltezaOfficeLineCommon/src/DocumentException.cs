using System;
using Sagede.OfficeLine.Wawi.BelegEngine;

namespace jalteza.OfficeLine.Common
{
    /// <summary>
    /// Thrown when an operation on an ERP document fails; the message holds the operation and the
    /// document's errors.
    /// </summary>
    [Serializable]
    public class DocumentException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentException"/> class.
        /// </summary>
        /// <param name="document">The document whose operation failed</param>
        /// <param name="operation">The name of the failed operation</param>
        public DocumentException(Beleg document, string operation)
            : base(operation + ": " + document?.Errors.GetDescriptionSummary())
        {
            Document = document;
            Operation = operation;
        }

        /// <summary>
        /// Gets the document whose operation failed.
        /// </summary>
        public Beleg Document { get; }

        /// <summary>
        /// Gets the name of the failed operation.
        /// </summary>
        public string Operation { get; }
    }
}
