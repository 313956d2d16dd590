using System;
using System.IO;

namespace jalteza.OfficeLine.Common.Printing
{
    /// <summary>
    /// The PDF (and optional XML file) exported for a document, or the error of the export.
    /// </summary>
    public class DocumentPdf : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentPdf"/> class.
        /// </summary>
        /// <param name="documentId">The document id</param>
        /// <param name="fileName">The PDF file name</param>
        /// <param name="documentFileStream">The PDF content (may be null on error)</param>
        /// <param name="xmlFileName">The XML file name (null without XML)</param>
        /// <param name="xmlFileStream">The XML content (null without XML)</param>
        /// <param name="exception">The error of the export, if any</param>
        public DocumentPdf(int documentId, string fileName, Stream documentFileStream, string xmlFileName, Stream xmlFileStream, Exception exception)
        {
            DocumentId = documentId;
            FileName = fileName;
            DocumentFileStream = documentFileStream;
            XmlFileName = xmlFileName;
            XmlFileStream = xmlFileStream;
            Exception = exception;
        }

        /// <summary>
        /// Gets the document id.
        /// </summary>
        public int DocumentId { get; }

        /// <summary>
        /// Gets the PDF file name.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Gets the PDF content.
        /// </summary>
        public Stream DocumentFileStream { get; }

        /// <summary>
        /// Gets the XML file name.
        /// </summary>
        public string XmlFileName { get; }

        /// <summary>
        /// Gets the XML content.
        /// </summary>
        public Stream XmlFileStream { get; }

        /// <summary>
        /// Gets the error of the export.
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// Gets whether the export failed.
        /// </summary>
        public bool HasError => Exception != null;

        /// <inheritdoc />
        public void Dispose()
        {
            DocumentFileStream?.Dispose();
            XmlFileStream?.Dispose();
        }
    }
}
