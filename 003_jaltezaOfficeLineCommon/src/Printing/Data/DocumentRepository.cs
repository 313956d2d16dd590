/*
 * Reads and updates one document's print-related state in the database, with subclasses supplying
 * the SQL text for each department type. Each public method follows the same path. It wraps the
 * client context's shared connection in an OpenConnectionContainer, creates a command, takes the
 * text from an abstract hook, binds named parameters and executes. The subclasses' SQL must use
 * the exact parameter names bound here, because only those names link the text to the values.
 */
using System.Data;
using System.Data.Common;
using System.Linq;
using jalteza.Common.Data.Extensions;
using DataReaderRow = jalteza.Common.DataAccess.Extensions.DataReaderRow;
using jalteza.Common.DataAccess;
using Sagede.OfficeLine.Wawi.Tools;


namespace jalteza.OfficeLine.Common.Printing.Data
{
    /// <summary>
    /// Shared base for the per-department document queries. Instances hold no state beyond the
    /// client context, so every call builds and runs its own command.
    /// </summary>
    internal abstract class DocumentRepository : IDocumentRepository
    {
        protected readonly IOfficeLineClientContext ClientContext;

        protected DocumentRepository(IOfficeLineClientContext clientContext)
        {
            this.ClientContext = clientContext;
        }

        /// <summary>
        /// Returns the first row of the info query, or the default of DataReaderRow when the
        /// document does not exist for this client. Any further rows are ignored.
        /// </summary>
        public DataReaderRow GetDocumentInfo(int documentId, Erfassungsart departmentType)
        {
            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (var command = this.ClientContext.DbConnection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = this.GetDocumentInfoCommand(departmentType);
                    command.AppendInt16Parameter("ClientId", this.ClientContext.ClientId);
                    command.AppendInt32Parameter("DocumentId", documentId);

                    return command.ExecuteReader().AsEnumerable().FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Marks the document with the print-out booking status and stores which printing process
        /// produced it. The affected-row count from ExecuteNonQuery is discarded, so the caller
        /// cannot tell whether any row matched the document id.
        /// </summary>
        public void SetLastPrintingProcess(int documentId, Erfassungsart departmentType, int printingProcessId)
        {
            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (var command = this.ClientContext.DbConnection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = this.GetSetLastPrintingProcessCommand(departmentType);
                    command.AppendInt16Parameter("DocumentState", (short)CAS_Belege_Buchungsstatus.PrintOut);
                    command.AppendInt32Parameter("PrintingProcessId", printingProcessId);
                    command.AppendInt32Parameter("DocumentId", documentId);
                    command.AppendInt16Parameter("ClientId", this.ClientContext.ClientId);

                    command.ExecuteNonQuery();
                }
            }
        }

        public void SetPrintedState(int documentId, Erfassungsart departmentType)
        {
            using (new OpenConnectionContainer(this.ClientContext.DbConnection))
            {
                using (var command = this.ClientContext.DbConnection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = this.GetSetPrintedStateCommand(departmentType);
                    command.AppendInt16Parameter("StateValue", (short)CAS_Belege_Status.Printed);
                    // Only the date part is stored, because DateTime.Today has its time set to
                    // midnight. Two prints on the same day therefore record the same value.
                    command.AppendDateParameter("StateDate", System.DateTime.Today);
                    command.AppendStringParameter("StateProcessor", 128, this.ClientContext.Client.Benutzer.Name);
                    command.AppendInt32Parameter("DocumentId", documentId);
                    command.AppendInt16Parameter("ClientId", this.ClientContext.ClientId);

                    command.ExecuteNonQuery();
                }
            }
        }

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
        public abstract bool IsDocumentSalesClosingInvoice(Erfassungsart departmentType, string documentType);

        /// <summary>
        /// Each hook receives the department type, so one subclass can return different SQL for
        /// different department types from the same public method.
        /// </summary>
        protected abstract string GetDocumentInfoCommand(Erfassungsart departmentType);
        protected abstract string GetSetLastPrintingProcessCommand(Erfassungsart departmentType);
        protected abstract string GetSetPrintedStateCommand(Erfassungsart departmentType);
    }
}
