/*
 * Supplies the SQL text for the base DocumentRepository to read a document's header fields, update
 * its status and printing process, and set its printed status. Each command works on the table
 * that GetTableName returns for the department type and filters by client and BelID through named
 * parameters.
 */
using Sagede.Core.Tools;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing.Data.Sql
{
    internal class SqlDocumentRepository : DocumentRepository
    {
        public SqlDocumentRepository(IOfficeLineClientContext clientContext)
            : base(clientContext)
        {
        }

        protected override string GetDocumentInfoCommand(Erfassungsart departmentType)
        {
            return string.Format("SELECT SaveStatus, Sprache, Belegkennzeichen, Belegnummer, Belegjahr, Belegart FROM {0} WHERE Mandant=@ClientId AND BelID=@DocumentId", departmentType.GetTableName());
        }

        public override bool IsDocumentSalesClosingInvoice(Erfassungsart departmentType, string documentType)
        {
            // The lookup runs only for Verkauf because of the short-circuit; documentType is
            // quoted by SqlStrings.ToSqlString into a filter on KHKVKBelegarten that also requires
            // IstSammelbeleg=-1 and Projekt=3.
            return departmentType == Erfassungsart.Verkauf && ClientContext.DataContext.LookupExists("Kennzeichen", "KHKVKBelegarten", "Kennzeichen=" + SqlStrings.ToSqlString(documentType) + " AND IstSammelbeleg=-1 AND Projekt=3");
        }

        protected override string GetSetLastPrintingProcessCommand(Erfassungsart departmentType)
        {
            return string.Format(
                "UPDATE {0} SET [Status]=@DocumentState, Druckprozess=@PrintingProcessId WHERE BelID=@DocumentId AND Mandant=@ClientId",
                departmentType.GetTableName());
        }

        protected override string GetSetPrintedStateCommand(Erfassungsart departmentType)
        {
            return string.Format(
                "UPDATE {0} SET Status=@StateValue, StatusDatum=@StateDate, StatusBearbeiter=@StateProcessor WHERE BelID=@DocumentId AND Mandant=@ClientId",
                departmentType.GetTableName());
        }
    }
}
