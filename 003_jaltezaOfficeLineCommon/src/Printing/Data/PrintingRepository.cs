/*
 * Reads the print configuration of documents: the print documents and report names of a document's
 * default printing process or of a given print process, the default process id, and the details
 * for printing one document with one report. Subclasses supply every query text. Each method picks
 * the Vk or Ek variant from its isVk flag, binds client and document or process ids, and runs the
 * command inside an OpenConnectionContainer on the shared connection. List results go through
 * ExecuteResultSetReader, and single-document details go through Map, which also resolves the
 * language and translates the report description.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using jalteza.Common.Data;
using jalteza.Common.Data.Extensions;
using jalteza.Common.DataAccess;
using jalteza.Common.Utilities;
using Sagede.OfficeLine.Engine;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    using System.Linq;

    /// <summary>
    /// This abstract class unifies code that is to a certain extent compatible
    /// for US and EU. If prints need to differ almost completely, derive
    /// directly from IPrintingRepository in separated subclasses.
    /// </summary>
    internal abstract class PrintingRepository : IPrintingRepository
    {
        /// <summary>
        /// The client context supplies the connection, client id, country and default language used
        /// by every query and mapping.
        /// </summary>
        private readonly IOfficeLineClientContext _clientContext;

        /// <summary>
        /// Used only by Map to translate report descriptions.
        /// </summary>
        private readonly IErpTranslationService _translationService;

        private readonly int _usePrintAddInFor;

        protected PrintingRepository(IOfficeLineClientContext clientContext, IErpTranslationService translationService)
        {
            this._clientContext = clientContext;
            this._translationService = translationService;
            this._usePrintAddInFor = this._clientContext.Client.PropertyManager.PropertiesAllUsers.GetInt32(40029, 3);
        }

        /// <summary>
        /// Gets a value indicating whether this instance may print using the Print Document
        /// add-in. Deprecated in version 2014.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance may print using the Print Document
        /// add-in; otherwise, <c>false</c>.
        /// </value>
        private bool IsClassicNetPrintingEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether instance may print using the Print Document
        /// add-in. Deprecated in version 2014.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance may print using the Print Document
        /// add-in; otherwise, <c>false</c>.
        /// </value>
        public bool IsExtendedPrintingEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns one PrintingDocument value per row of the default-process query. The list is
        /// empty, not null, when the document has none.
        /// </summary>
        public IList<string> GetDefaultPrintingProcessPrintDocuments(int documentId, bool isVk)
        {
            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            {
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    // No CommandType is set here, so the command keeps the DbCommand default of
                    // Text. The query text from the subclass must use the parameter names ClientID
                    // and DocumentID bound below.
                    command.CommandText = this.GetPrintDocumentsQuery(isVk);
                    command.AppendInt16Parameter("ClientID", this._clientContext.ClientId);
                    command.AppendInt32Parameter("DocumentID", documentId);

                    return ExecuteResultSetReader(command, reader => reader.GetString("PrintingDocument"));
                }
            }
        }

        protected string GetPrintDocumentsQuery(bool isVk) => isVk ? this.GetPrintVkDocumentsQuery() : this.GetPrintEkDocumentsQuery();

        /// <summary>
        /// Returns the first column of the first row. It returns null when the query yields no row
        /// (ExecuteScalar gives null) or a database NULL (DBNull.Value). Any other value must be a
        /// boxed int, because the cast throws InvalidCastException for other numeric types such as
        /// short.
        /// </summary>
        public int? GetDefaultPrintProcessId(int documentId, bool isVk)
        {
            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            {
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    command.CommandText = this.GetDefaultPrintProcessIdQuery(isVk);
                    command.AppendInt16Parameter("ClientID", this._clientContext.ClientId);
                    command.AppendInt32Parameter("DocumentID", documentId);

                    var result = command.ExecuteScalar();

                    return result != null && result != DBNull.Value ? new int?((int)result) : null;
                }
            }
        }

        protected string GetDefaultPrintProcessIdQuery(bool isVk) => isVk ? this.GetDefaultVkPrintProcessIdQuery() : this.GetDefaultEkPrintProcessIdQuery();

        /// <summary>
        /// Lists the print documents attached to one print process. Unlike the document-based
        /// lookups, no client id is bound, so the query text can only use PrintProcessId.
        /// </summary>
        public IList<string> GetPdfPrintProcessPrintDocuments(int printProcess)
        {
            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            {
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    command.CommandText = this.GetPrintDocumentsPerPdfPrintProcessQuery();
                    command.AppendInt32Parameter("PrintProcessId", printProcess);

                    return ExecuteResultSetReader(command, reader => reader.GetString("PrintingDocument"));
                }
            }
        }

        /// <summary>
        /// Same shape as the print-process lookup above, but collects the ReportName column.
        /// </summary>
        public IList<string> GetReportNamesForPrintProcess(int printProcess)
        {
            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            {
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    command.CommandText = this.GetReportNamesFromPrintProcessQuery();
                    command.AppendInt32Parameter("PrintProcessId", printProcess);

                    return ExecuteResultSetReader(command, reader => reader.GetString("ReportName"));
                }
            }
        }

        /// <summary>
        /// Loads the details for printing one document with one print document name, or returns
        /// null when no row matches. The classic-printing check is always true here, so the query
        /// always runs.
        /// </summary>
        public PrintingInfo GetPrintingInfo(int documentId, string printDocument, bool isVk)
        {
            if (!this.IsClassicNetPrintingEnabled)
            {
                return null;
            }

            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            {
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    command.CommandText = this.GetPrintingInfoQuery(isVk);
                    command.AppendInt16Parameter("ClientID", this._clientContext.ClientId);
                    command.AppendInt32Parameter("DocumentID", documentId);
                    command.AppendAnsiStringParameter("PrintDocument", 50, printDocument);

                    return this.Map(documentId, command);
                }
            }
        }

        protected string GetPrintingInfoQuery(bool isVk) => isVk ? this.GetPrintingVkInfoQuery() : this.GetPrintingEkInfoQuery();

        /// <summary>
        /// Variant of GetPrintingInfo that selects the row by report name instead of by print
        /// document. Both share Map, so the returned object is built the same way.
        /// </summary>
        public PrintingInfo GetPrintingInfoForReportName(int documentId, string reportName, bool isVk)
        {
            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            {
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    command.CommandText = this.GetPrintingInfoForReportNameQuery(isVk);
                    command.AppendInt16Parameter("ClientID", this._clientContext.ClientId);
                    command.AppendInt32Parameter("DocumentID", documentId);
                    command.AppendAnsiStringParameter("ReportName", 128, reportName);
                    return this.Map(documentId, command);
                }
            }
        }

        protected string GetPrintingInfoForReportNameQuery(bool isVk) => isVk ? this.GetPrintingInfoForVkReportNameQuery() : this.GetPrintingInfoForEkReportNameQuery();

        /// <summary>
        /// Reads at most one row, because CommandBehavior.SingleRow lets the provider stop after
        /// the first; extra matches are ignored rather than rejected. Client id, country and
        /// default language come from the client context, and the rest comes from the row.
        /// </summary>
        private PrintingInfo Map(int documentId, DbCommand command)
        {
            using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
            {
                if (!reader.Read())
                {
                    return null;
                }

                var printingInfo = new PrintingInfo(
                    this._clientContext.ClientId,
                    ((MandantBase)this._clientContext.Client).CountryId,
                    this._clientContext.PropertyManager.Plattform.DefaultLanguage,
                    documentId,
                    reader.GetString("USER_BelegjahrBelegnummer"),
                    reader.GetString("Belegkennzeichen"),
                    reader.GetNullableString("BezeichnungReport"),
                    reader.GetString("ReportName"),
                    reader.GetInt16("Erfassungsart"),
                    reader.GetNullableString("Sprache"));

                if (printingInfo.DocumentLanguage == null)
                {
                    // can happen when sales documents are printed, so print language is the one from the client
                    printingInfo.DocumentLanguage = printingInfo.ClientLanguage;
                }

                // Descriptions are translated for every language other than "D". For example,
                // document language "E" with description "Rechnung" calls the translation service
                // with ("E", "Rechnung") and stores its answer. The description passed may be null
                // when BezeichnungReport is null in the row.
                if (printingInfo.DocumentLanguage != "D")
                {
                    printingInfo.ReportDescription = this._translationService.GetTranslation(printingInfo.DocumentLanguage, printingInfo.ReportDescription);
                }

                return printingInfo;
            }
        }

        /// <summary>
        /// Runs the command expecting a single result set and projects every row through func in
        /// reader order. The reader is disposed before the list is returned, so func must not keep
        /// a reference to it.
        /// </summary>
        private static IList<TResult> ExecuteResultSetReader<TResult>(DbCommand command, Func<DbDataReader, TResult> func)
        {
            var result = new List<TResult>();

            using (var reader = command.ExecuteReader(CommandBehavior.SingleResult))
            {
                while (reader.Read())
                {
                    result.Add(func.Invoke(reader));
                }
            }

            return result;
        }

        /// <summary>
        /// The query hooks come in Vk/Ek pairs chosen by the isVk helpers above, plus two
        /// print-process queries that have no variant.
        /// </summary>
        protected abstract string GetPrintVkDocumentsQuery();

        protected abstract string GetPrintEkDocumentsQuery();

        protected abstract string GetDefaultVkPrintProcessIdQuery();

        protected abstract string GetDefaultEkPrintProcessIdQuery();

        protected abstract string GetPrintDocumentsPerPdfPrintProcessQuery();

        protected abstract string GetReportNamesFromPrintProcessQuery();

        protected abstract string GetPrintingVkInfoQuery();

        protected abstract string GetPrintingEkInfoQuery();

        protected abstract string GetPrintingInfoForVkReportNameQuery();

        protected abstract string GetPrintingInfoForEkReportNameQuery();
    }
}
