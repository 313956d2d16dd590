/*
 * Imports one purchase document into the purchasing document tables. Import wraps the base class's
 * CreateDocument in a TransactionHelper. It then marks the source import rows as processed through
 * the repository, commits, and only afterwards may transfer the document to accounting. A
 * PurchaseImportProgressData instance carries the state shared by all steps: the progress state,
 * the created document and business case ids, the line results, and any error result set by the
 * overridden failure hooks. Each state change is written to the debug log. When an exception
 * occurs, the last state reached decides which error message parts are reported.
 */
using Sagede.OfficeLine.Wawi.BelegEngine.Interop;
using Sagede.Shared.ReportViewerControl.Types;
using jalteza.Common.Import.Extensions;
using jalteza.OfficeLine.Common.Documents;
using jalteza.Common.Import.Data;
using jalteza.Common.Import.Models;
using jalteza.OfficeLine.Common.Data;
using jalteza.OfficeLine.Common.Extensions;
using jalteza.OfficeLine.Common.Properties;
using Sagede.Core.Tools;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;
using Sagede.OfficeLine.Wawi.Tools.Extensions;
using Sagede.Shared.RealTimeData.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
namespace jalteza.OfficeLine.Common.Import
{
    /// <summary>
    /// Represents the import for purchase documents.
    /// </summary>
    internal class PurchaseDocumentImport : DocumentImport<PurchaseDocumentData, PurchaseDocumentImportResult, PurchaseDocumentLineImportResult, PurchaseDocumentLineData, PurchaseDocumentDiscount, PurchaseDocumentAddition, PurchaseDocumentAdditions>, IPurchaseDocumentImport, jalteza.Common.Import.Models.IPurchaseDocumentImport
    {
        /// <summary>
        /// Supplies the generic connection for the transaction and the event log for debug and hint
        /// entries.
        /// </summary>
        private readonly IOfficeLineClientContext _clientContext;
        private readonly IImportPurchaseDocumentRepository _importPurchaseDocumentRepository;

        protected override Erfassungsart DepartmentType
        {
            get { return Erfassungsart.Einkauf; }
        }

        protected override string DocumentTable
        {
            get { return "KHKEKBelege"; }
        }

        protected override string DocumentPositionTable
        {
            get { return "KHKEKBelegePositionen"; }
        }

        public PurchaseDocumentImport(IOfficeLineClientContext clientContext, VelnoMex.Data.Contracts.IColumnMetadataRepository columnMetadataRepository, IAdditionRepository additionRepository, IImportPurchaseDocumentRepository importPurchaseDocumentRepository)
            : base(clientContext, columnMetadataRepository, additionRepository)
        {
            _clientContext = clientContext;
            _importPurchaseDocumentRepository = importPurchaseDocumentRepository;

            // With a real transaction, the state log uses the begin and end messages instead of
            // the recycle and leave messages. A failure after transaction start also reports that
            // a rollback was initiated.
            UseTransaction = true;
        }

        /// <summary>
        /// Imports the specified purchase document.
        /// </summary>
        /// <param name="documentData">The document data.</param>
        /// <returns>The import results.</returns>
        public PurchaseDocumentImportResult Import(PurchaseDocumentData documentData)
        {
            // Stays null until the success result or a failure result is assigned. The rollback
            // policy callback below may still overwrite it while the transaction is being
            // disposed.
            PurchaseDocumentImportResult importResult = null;
            var progressData = new PurchaseImportProgressData(documentData);

            // Captures progressData, so a failure result carries whatever document and business
            // case ids have been reached so far.
            PurchaseDocumentImportResult CreateFailureResult(Exception exception, string errorMessage)
            {
                return PurchaseDocumentImportResult.CreateFailureResult(PurchaseDocumentImportResultState.GeneralFailure, documentData, errorMessage, exception, progressData.DocumentId, progressData.BusinessCaseId);
            }

            DebugLogging(progressData);

            try
            {
                using (var transaction = new TransactionHelper(_clientContext.Client.MainDevice.GenericConnection, UseTransaction))
                {
                    // Replaces the result only when none exists or it is a success, so an earlier,
                    // more specific failure is kept. For example, a success result built before
                    // disposal becomes a rollback failure if the policy exception fires during
                    // dispose.
                    transaction.TransactionLevelPolicyExceptionCallback = (exception) =>
                    {
                        if (importResult == null || importResult.ResultState == PurchaseDocumentImportResultState.Success)
                            importResult = CreateFailureResult(exception, string.Format(Resources.PurchaseDocumentImport_DocumentCreationRollbackFailed, progressData.DocumentId));
                    };

                    // Only logs a hint naming the operation and both transaction levels; the
                    // import result is not changed.
                    transaction.UnexpectedTransactionLevelCallback = (operation, currentTransactionLevel, initialTransactionLevel) =>
                    {
                        _clientContext.EventLog.LogHint(nameof(PurchaseDocumentImport), string.Format("Belegzeile {0}, Operation: {1}.", documentData.Id, operation), string.Format(Resources.TransactionHelper_UnexpectedTransactionLevelHint, currentTransactionLevel, initialTransactionLevel));
                    };

                    progressData.State = PurchaseDocumentImportProgressState.TransactionInitialized;
                    DebugLogging(progressData);
                    progressData.AccountNumber = progressData.DocumentData.AccountNumber;

                    // Builds and saves the document through the base class. Persistence and
                    // extension failures come back through progressData.ErrorResult, set by the
                    // hooks overridden below, rather than as exceptions.
                    CreateDocument(progressData);

                    // Keeps any existing error. Otherwise, a rollback already pending on the
                    // helper becomes a failure result, so later steps and the commit are not
                    // attempted on a doomed transaction.
                    void HandlePendingRollback(TransactionHelper transaction)
                    {
                        if (progressData.ErrorResult != null)
                            return;

                        if (transaction.PendingRollback)
                            progressData.ErrorResult = CreateFailureResult(new TransactionAbortedException(), Resources.TransactionHelper_PendingRollbackDetected);
                    }

                    HandlePendingRollback(transaction);

                    // Returning here leaves the using block without calling Commit.
                    if (progressData.ErrorResult != null)
                        return progressData.ErrorResult;

                    progressData.State = PurchaseDocumentImportProgressState.DocumentProcessed;
                    DebugLogging(progressData);

                    // Runs inside the same transaction as document creation, so the import rows
                    // are flagged only if the document is committed too.
                    MarkPurchaseDocumentAsProcessed(progressData);

                    HandlePendingRollback(transaction);

                    if (progressData.ErrorResult != null)
                        return progressData.ErrorResult;

                    progressData.State = PurchaseDocumentImportProgressState.DocumentImportDataProcessed;
                    DebugLogging(progressData);

                    transaction.Commit();

                    progressData.State = PurchaseDocumentImportProgressState.Committed;
                    DebugLogging(progressData);

                    // Built after the commit but still inside the using block, so the rollback
                    // policy callback can replace it during disposal.
                    importResult = PurchaseDocumentImportResult.CreateSuccessResult(progressData.DocumentData, progressData.DocumentId, progressData.BusinessCaseId, progressData.Lines);
                }

                progressData.State = PurchaseDocumentImportProgressState.TransactionDisposed;
                DebugLogging(progressData);
            }
            catch (Exception exception)
            {
                var errorMessage = new List<string> { Resources.PurchaseDocumentImport_DocumentCreationFailed };

                // The checks test the last state reached, in step order. For example, a throw
                // inside MarkPurchaseDocumentAsProcessed leaves State at DocumentProcessed. The
                // first two checks then fail and the third adds the mark-import-data message. At
                // Committed or later, no step message is added.
                if (progressData.State < PurchaseDocumentImportProgressState.TransactionInitialized)
                    errorMessage.Add(Resources.DocumentImport_TransactionInitializationFailed);
                else if (progressData.State < PurchaseDocumentImportProgressState.DocumentProcessed)
                    errorMessage.Add(Resources.DocumentImport_DocumentImportFailed);
                else if (progressData.State < PurchaseDocumentImportProgressState.DocumentImportDataProcessed)
                    errorMessage.Add(Resources.DocumentImport_MarkImportDataFailed);
                else if (progressData.State < PurchaseDocumentImportProgressState.Committed)
                    errorMessage.Add(Resources.DocumentImport_CommitFailed);

                // The rollback note is added only when a transaction is in use and was started
                // before the failure.
                if (UseTransaction && progressData.State >= PurchaseDocumentImportProgressState.TransactionInitialized)
                    errorMessage.Add(Resources.DocumentImport_RollbackInitiated);

                importResult = CreateFailureResult(exception, string.Join(" ", errorMessage));

                progressData.State = PurchaseDocumentImportProgressState.Exception;
                DebugLogging(progressData);
            }
            finally
            {
                progressData.State = PurchaseDocumentImportProgressState.Finally;
                DebugLogging(progressData);
            }

            //  Must be performed after the main import task/transaction has been completed, since the task will conflict with the opened connection callback otherwise.
            if (importResult.ResultState == PurchaseDocumentImportResultState.Success && progressData.RequiresTransferToAccounting)
            {
                // Runs only for successful imports that the base processing flagged as needing an
                // accounting transfer.
                TransferToAccounting(progressData.DocumentId);

                progressData.State = PurchaseDocumentImportProgressState.TransferredToAccounting;
                DebugLogging(progressData);
            }

            progressData.State = PurchaseDocumentImportProgressState.Completed;
            DebugLogging(progressData);

            return importResult;
        }

        /// <summary>
        /// Maps each progress state to its localized debug text. The transaction-related states
        /// pick their wording from UseTransaction, and unlisted states fall back to the unknown
        /// message.
        /// </summary>
        private void DebugLogging(PurchaseImportProgressData progressData)
        {
            string stateMessage;
            switch (progressData.State)
            {
                case PurchaseDocumentImportProgressState.Initialized: stateMessage = Resources.DocumentImportState_InitializedDebugMessage; break;
                case PurchaseDocumentImportProgressState.TransactionInitialized: stateMessage = UseTransaction ? Resources.DocumentImportState_TransactionInitializedBeginDebugMessage : Resources.DocumentImportState_TransactionInitializedRecycleDebugMessage; break;
                case PurchaseDocumentImportProgressState.SupplierProcessed: stateMessage = Resources.DocumentImportState_SupplierProcessedDebugMessage; break;
                case PurchaseDocumentImportProgressState.DocumentProcessed: stateMessage = Resources.DocumentImportState_DocumentProcessedDebugMessage; break;
                case PurchaseDocumentImportProgressState.DocumentImportDataProcessed: stateMessage = Resources.DocumentImportState_ImportDataProcessedDebugMessage; break;
                case PurchaseDocumentImportProgressState.Committed: stateMessage = UseTransaction ? Resources.DocumentImportState_CommittedEndDebugMessage : Resources.DocumentImportState_CommittedLeaveDebugMessage; break;
                case PurchaseDocumentImportProgressState.TransactionDisposed: stateMessage = Resources.DocumentImportState_TransactionDisposedDebugMessage; break;
                case PurchaseDocumentImportProgressState.TransferredToAccounting: stateMessage = Resources.DocumentImportState_TransferredToAccountingDebugMessage; break;
                case PurchaseDocumentImportProgressState.Finally: stateMessage = Resources.DocumentImportState_FinallyDebugMessage; break;
                case PurchaseDocumentImportProgressState.Exception: stateMessage = Resources.DocumentImportState_ExceptionDebugMessage; break;
                case PurchaseDocumentImportProgressState.Completed: stateMessage = Resources.DocumentImportState_CompletedDebugMessage; break;
                default: stateMessage = Resources.DocumentImportState_Unknown; break;
            }

            DebugLogging(progressData.DocumentData, progressData.DocumentData.Id, stateMessage);
        }

        /// <summary>
        /// Writes one debug entry whose reference text is the object's type name and id; a null id
        /// is formatted as empty.
        /// </summary>
        private void DebugLogging(object reference, int? referenceId, string stateMessage)
        {
            _clientContext.EventLog.LogDebug(nameof(PurchaseDocumentImport), string.Format("{0}: {1}", reference.GetType().Name, referenceId), string.Concat("Status: ", stateMessage, "."));
        }

        /// <summary>
        /// Left empty, so purchase documents receive no invoice address from the import data.
        /// </summary>
        protected override void SetInvoiceAddress(Beleg document, PurchaseDocumentData documentData)
        {
        }

        /// <summary>
        /// CalculationError and ValidationError map to their matching result states, and every
        /// other persistence result maps to GeneralFailure. The message is the summary of the
        /// document's error list.
        /// </summary>
        protected override void HandleImportError(PersistenceResult persistResult, ImportProgressData progressData, Beleg document)
        {
            var resultState = PurchaseDocumentImportResultState.GeneralFailure;
            switch (persistResult)
            {
                case PersistenceResult.CalculationError: resultState = PurchaseDocumentImportResultState.CalculationError; break;
                case PersistenceResult.ValidationError: resultState = PurchaseDocumentImportResultState.ValidationFailure; break;
            }

            progressData.ErrorResult = PurchaseDocumentImportResult.CreateFailureResult(resultState, progressData.DocumentData, document.Errors.GetDescriptionSummary());
        }

        /// <summary>
        /// A cancellation by an extension before saving becomes a CancelledByExtension failure with
        /// a fixed message.
        /// </summary>
        protected override void HandleBeforeSaveDocumentCallbackError(ImportProgressData progressData)
        {
            progressData.ErrorResult = PurchaseDocumentImportResult.CreateFailureResult(PurchaseDocumentImportResultState.CancelledByExtension, progressData.DocumentData, Resources.DocumentImport_CancelledByExtension);
        }

        protected override PurchaseDocumentLineImportResult CreateLineImportResult(PurchaseDocumentLineData importedLine, int lineId, int businessCaseLineId)
        {
            return new PurchaseDocumentLineImportResult(importedLine, lineId, businessCaseLineId);
        }

        /// <summary>
        /// Each position takes the line's delivery date and derives its delivery week from it using
        /// the DIN 1355 calendar week.
        /// </summary>
        protected override void ProcessSpecificDocumentLineData(Beleg document, BelegPosition position, PurchaseDocumentLineData lineData)
        {
            position.Liefertermin = lineData.DeliveryDate;
            position.Lieferwoche = CalendarWeekDIN1355.FromDate(lineData.DeliveryDate).ToInt32;
        }

        protected override void ProcessSpecificDocumentData(Beleg document, PurchaseDocumentData documentData)
        {
            // The header date wins. Without one, the latest line date is used. A null or empty
            // line list yields null, because Max over nullable dates returns null for an empty
            // sequence. In that case the document's own delivery date and week stay untouched.
            DateTime? importDeliveryDate = documentData.DeliveryDate ?? documentData.Lines?.Max((l) => (DateTime?)l.DeliveryDate);
            if (importDeliveryDate == null)
                return;

            document.Liefertermin = importDeliveryDate.Value;
            document.Lieferwoche = CalendarWeekDIN1355.FromDate(importDeliveryDate.Value).ToInt32;
        }

        /// <summary>
        /// The header row is flagged only when the import data has an id. Each imported line with
        /// an id gets the created document line id stored, and lines without an id are skipped.
        /// </summary>
        private void MarkPurchaseDocumentAsProcessed(ImportProgressData progressData)
        {
            if (progressData.DocumentData.Id.HasValue)
                _importPurchaseDocumentRepository.SetDocumentProcessed(progressData.DocumentData.Id.Value, progressData.DocumentId, progressData.BusinessCaseId);

            foreach (PurchaseDocumentLineImportResult lineResult in progressData.Lines)
            {
                if (lineResult.ImportedLine.Id.HasValue)
                    _importPurchaseDocumentRepository.SetLineDocumentLineId(lineResult.ImportedLine.Id.Value, lineResult.LineId);
            }
        }

        /// <summary>
        /// Represents the currently processed purchase document data.
        /// </summary>
        private class PurchaseImportProgressData : ImportProgressData
        {
            /// <summary>
            /// The catch block in Import compares states with less-than, so the enum's order must
            /// match the order of the import steps.
            /// </summary>
            public PurchaseDocumentImportProgressState State { get; set; }

            public PurchaseImportProgressData(PurchaseDocumentData documentData)
                : base(documentData)
            { }
        }
    }
}
