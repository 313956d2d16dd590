using System;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    /// <summary>
    /// What a report needs to print one document: client, document, report and language.
    /// </summary>
    public class PrintingInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintingInfo"/> class.
        /// </summary>
        /// <param name="clientId">The client id</param>
        /// <param name="clientCountryId">The country id of the client</param>
        /// <param name="clientLanguage">The default language of the client</param>
        /// <param name="documentId">The document id</param>
        /// <param name="documentNumber">The document number (year and number)</param>
        /// <param name="printDocument">The document code (Belegkennzeichen)</param>
        /// <param name="reportDescription">The report description (may be null)</param>
        /// <param name="report">The report name</param>
        /// <param name="departmentType">The department type (Erfassungsart)</param>
        /// <param name="documentLanguage">The document language (may be null)</param>
        public PrintingInfo(short clientId, int clientCountryId, string clientLanguage, int documentId, string documentNumber, string printDocument,
            string reportDescription, string report, short departmentType, string documentLanguage)
        {
            ClientId = clientId;
            ClientCountryId = clientCountryId;
            ClientLanguage = clientLanguage;
            DocumentId = documentId;
            DocumentNumber = documentNumber;
            PrintDocument = printDocument;
            ReportDescription = reportDescription;
            Report = report;
            DepartmentType = departmentType;
            DocumentLanguage = documentLanguage;
        }

        /// <summary>Gets the client id.</summary>
        public short ClientId { get; }

        /// <summary>Gets the country id of the client.</summary>
        public int ClientCountryId { get; }

        /// <summary>Gets the default language of the client.</summary>
        public string ClientLanguage { get; }

        /// <summary>Gets the document id.</summary>
        public int DocumentId { get; }

        /// <summary>Gets the document number.</summary>
        public string DocumentNumber { get; }

        /// <summary>Gets the document code (Belegkennzeichen).</summary>
        public string PrintDocument { get; }

        /// <summary>Gets or sets the report description.</summary>
        public string ReportDescription { get; set; }

        /// <summary>Gets the report name.</summary>
        public string Report { get; }

        /// <summary>Gets the department type (Erfassungsart).</summary>
        public short DepartmentType { get; }

        /// <summary>Gets or sets the document language.</summary>
        public string DocumentLanguage { get; set; }

        /// <summary>Gets the caption of the printout: the report description and the document number.</summary>
        public string ReportCaption => string.IsNullOrEmpty(ReportDescription) ? DocumentNumber : ReportDescription + " " + DocumentNumber;

        /// <summary>Gets the report variation: the report name up to the first dot.</summary>
        public string Variation => Report == null || Report.IndexOf('.') < 0 ? Report ?? string.Empty : Report.Substring(0, Report.IndexOf('.'));

        /// <summary>Gets or sets whether a copy is printed.</summary>
        public bool IsCopy { get; set; }

        /// <summary>Gets or sets whether an info print is made.</summary>
        public bool IsInfoPrint { get; set; }

        /// <summary>Gets or sets whether an archive print is made.</summary>
        public bool IsArchivPrint { get; set; }

        /// <summary>Gets or sets the change number.</summary>
        public int ChangeNumber { get; set; }

        /// <summary>Gets or sets whether the report skips its selection.</summary>
        public bool NoSelection { get; set; }

        /// <summary>Gets or sets the connection id handed to the report.</summary>
        public int ConnId { get; set; }

        /// <summary>Gets or sets whether the document is a sales closing invoice.</summary>
        public bool IsSalesClosingInvoice { get; set; }

        /// <summary>Gets the VESR mode: the part of the variation before "ESR", or empty.</summary>
        public string VesrMode
        {
            get
            {
                var index = Variation.IndexOf("ESR", StringComparison.OrdinalIgnoreCase);
                return index < 0 ? string.Empty : Variation.Substring(0, index);
            }
        }
    }
}
