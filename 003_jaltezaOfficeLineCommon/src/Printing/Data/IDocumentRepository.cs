using jalteza.Common.Data.Extensions;
using DataReaderRow = jalteza.Common.DataAccess.Extensions.DataReaderRow;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    /// <summary>
    /// Reads document data and records print results, per document and department type.
    /// </summary>
    public interface IDocumentRepository
    {
        /// <summary>
        /// Returns null when no row matches the document and client.
        /// </summary>
        DataReaderRow GetDocumentInfo(int documentId, Erfassungsart departmentType);

        /// <summary>
        /// Also sets the booking state to PrintOut.
        /// </summary>
        void SetLastPrintingProcess(int documentId, Erfassungsart departmentType, int printingProcessId);

        /// <summary>
        /// Marks the document printed with today's date and the current user.
        /// </summary>
        void SetPrintedState(int documentId, Erfassungsart departmentType);

        /// <summary>
        /// Returns whether the given document is "Closing Invoice of an Accounting Document of Type Sales".
        /// </summary>
        /// <remarks>
        /// All other document types are always "False"
        /// They should be Documents of Type 101 and 102.
        /// </remarks>
        /// <param name="departmentType"></param>
        /// <param name="documentType"></param>
        /// <returns></returns>
        bool IsDocumentSalesClosingInvoice(Erfassungsart departmentType, string documentType);
    }
}
