/*
 * Imports one sales document inside a database transaction: the customer is imported first, then
 * the document is built through the base class, then the import rows are marked processed, and
 * only then is the transaction committed. After each step, any failure is stored in the shared
 * progress data's ErrorResult and the method returns at once without calling Commit. After the
 * transaction is left with a success result, the customer import row is marked processed and the
 * document may be transferred to accounting. The overridden base hooks set account group, price
 * mode, invoice address, shipping, line discounts, tax and user fields on the Office Line
 * document. A nested progress type records the state reached; it drives debug logging and the
 * choice of error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using VelnoMex.Data.Contracts;
using VelnoMex.Data.Metadata;
using jalteza.Common.Import.Data;
using jalteza.Common.Import.Models;
using jalteza.OfficeLine.Common.Data;
using jalteza.OfficeLine.Common.Documents;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Import
{
  internal class SalesDocumentImport : DocumentImport<SalesDocumentData, SalesDocumentImportResult, SalesDocumentLineImportResult, SalesDocumentLineData, SalesDocumentDiscount, SalesDocumentAddition, SalesDocumentAdditions>, ISalesDocumentImport
  {
    private const string SalesDocumentTable = "KHKVKBelege";
    private const string SalesDocumentPositionTable = "KHKVKBelegePositionen";

    private readonly IOfficeLineClientContext _clientContext;
    private readonly IAccountImport _accountImport;
    private readonly ITaxManager _taxManager;
    private readonly IImportAccountRepository _importAccountRepository;
    private readonly IImportSalesDocumentRepository _importSalesDocumentRepository;

    protected override Erfassungsart DepartmentType { get { return Erfassungsart.Verkauf; } }

    protected override string DocumentTable { get { return SalesDocumentTable; } }

    protected override string DocumentPositionTable { get { return SalesDocumentPositionTable; } }

    public SalesDocumentImport(IOfficeLineClientContext clientContext, IColumnMetadataRepository columnMetadataRepository, IAccountImport accountImport, ITaxManager taxManager, IImportAccountRepository importAccountRepository, IImportSalesDocumentRepository importSalesDocumentRepository, IAdditionRepository additionRepository)
      : base(clientContext, columnMetadataRepository, additionRepository)
    {
      _clientContext = clientContext;
      _accountImport = accountImport;
      _taxManager = taxManager;
      _importAccountRepository = importAccountRepository;
      _importSalesDocumentRepository = importSalesDocumentRepository;
      // UseTransaction is handed to TransactionHelper and is also read by DebugLogging and
      // GetErrorMessage to choose their wording, so all three agree that this import opens its own
      // transaction.
      UseTransaction = true;
    }

    public SalesDocumentImportResult Import(SalesDocumentData documentData)
    {
      // Set by the policy callback, the success path or the catch block; early returns hand back
      // progressData.ErrorResult directly instead.
      SalesDocumentImportResult importResult = null;
      var progressData = new SalesImportProgressData(documentData);
      DebugLogging(progressData);
      try
      {
        using (var transaction = new TransactionHelper(((GenericDevice)_clientContext.Client.MainDevice).GenericConnection, UseTransaction))
        {
          // Turns a missing or Success result into a rollback-failure error, even a success
          // already assigned before the helper is disposed, but keeps an earlier failure so its
          // more specific cause is not overwritten.
          transaction.TransactionLevelPolicyExceptionCallback = exception =>
          {
            if (importResult == null || importResult.ResultState == SalesDocumentImportResultState.Success)
            {
              importResult = CreateErrorResult(exception, string.Format(Properties.Resources.SalesDocumentImport_DocumentCreationRollbackFailed, progressData.DocumentId));
            }
          };
          // Only logs a hint with the operation and both transaction levels; it does not change
          // the result.
          transaction.UnexpectedTransactionLevelCallback = (operation, currentTransactionLevel, initialTransactionLevel) =>
          {
            _clientContext.EventLog.LogHint("SalesDocumentImport", $"Belegzeile {documentData.Id}, Operation: {operation}.", string.Format(Properties.Resources.TransactionHelper_UnexpectedTransactionLevelHint, currentTransactionLevel, initialTransactionLevel));
          };
          // Each state is set only after its step has finished, because GetErrorMessage compares
          // states with < to name the step that threw.
          progressData.State = SalesDocumentImportProgressState.TransactionInitialized;
          DebugLogging(progressData);
          ImportCustomer(progressData);
          // Checked after every step so that a rollback the helper has marked as pending becomes
          // an error even when the step itself reported none.
          HandleRollback(transaction);
          if (progressData.ErrorResult != null)
            return progressData.ErrorResult;
          progressData.State = SalesDocumentImportProgressState.CustomerProcessed;
          DebugLogging(progressData);
          // The base class builds and saves the document; the DocumentId, BusinessCaseId and Lines
          // it leaves on progressData are read by the later steps.
          CreateDocument(progressData);
          HandleRollback(transaction);
          if (progressData.ErrorResult != null)
            return progressData.ErrorResult;
          progressData.State = SalesDocumentImportProgressState.DocumentProcessed;
          DebugLogging(progressData);
          // Runs inside the transaction so the import-row markers are committed or dropped
          // together with the new document.
          MarkSalesDocumentAsProcessed(progressData);
          HandleRollback(transaction);
          if (progressData.ErrorResult != null)
            return progressData.ErrorResult;
          progressData.State = SalesDocumentImportProgressState.DocumentImportDataProcessed;
          DebugLogging(progressData);
          transaction.Commit();
          progressData.State = SalesDocumentImportProgressState.Committed;
          DebugLogging(progressData);
          // Built before the using block ends, so the policy callback can still replace it while
          // the helper is disposed.
          importResult = SalesDocumentImportResult.CreateSuccessResult(documentData, progressData.AddressId, progressData.AccountNumber, progressData.DocumentId, progressData.BusinessCaseId, progressData.Lines);
        }
        progressData.State = SalesDocumentImportProgressState.TransactionDisposed;
        DebugLogging(progressData);
      }
      catch (Exception e)
      {
        // GetErrorMessage reads the state reached at the moment of the exception to say which step
        // failed.
        importResult = CreateErrorResult(e, GetErrorMessage());
        progressData.State = SalesDocumentImportProgressState.Exception;
        DebugLogging(progressData);
      }
      finally
      {
        progressData.State = SalesDocumentImportProgressState.Finally;
        DebugLogging(progressData);
      }

      if (importResult.ResultState == SalesDocumentImportResultState.Success)
      {
        // Runs after the transaction, so a failure here cannot undo the committed document.
        MarkAccountAsProcessed(importResult);
        if (progressData.RequiresTransferToAccounting)
        {
          TransferToAccounting(progressData.DocumentId);
          progressData.State = SalesDocumentImportProgressState.TransferredToAccounting;
          DebugLogging(progressData);
        }
      }
      progressData.State = SalesDocumentImportProgressState.Completed;
      DebugLogging(progressData);
      return importResult;

      // Always reports GeneralError and carries whatever DocumentId and BusinessCaseId have been
      // assigned so far.
      SalesDocumentImportResult CreateErrorResult(Exception exception, string errorMessage)
      {
        return SalesDocumentImportResult.CreateFailureResult(SalesDocumentImportResultState.GeneralError, documentData, errorMessage, exception, progressData.DocumentId, progressData.BusinessCaseId);
      }

      // The first recorded error wins; a pending rollback is only reported if no step has already
      // failed.
      void HandleRollback(TransactionHelper transactionHelper)
      {
        if (progressData.ErrorResult != null)
          return;
        if (transactionHelper.PendingRollback)
          progressData.ErrorResult = CreateErrorResult(new TransactionAbortedException(), Properties.Resources.TransactionHelper_PendingRollbackDetected);
      }

      // Example: an exception inside CreateDocument leaves the state at CustomerProcessed, which
      // is not below CustomerProcessed but is below DocumentProcessed, so DocumentImportFailed is
      // added; because UseTransaction is true and the state is at least TransactionInitialized,
      // the rollback notice follows. From Committed onward no step message is added.
      string GetErrorMessage()
      {
        var messages = new List<string> { Properties.Resources.SalesDocumentImport_DocumentCreationFailed };
        if (progressData.State < SalesDocumentImportProgressState.TransactionInitialized)
          messages.Add(Properties.Resources.DocumentImport_TransactionInitializationFailed);
        else if (progressData.State < SalesDocumentImportProgressState.CustomerProcessed)
          messages.Add(Properties.Resources.DocumentImport_CustomerImportFailed);
        else if (progressData.State < SalesDocumentImportProgressState.DocumentProcessed)
          messages.Add(Properties.Resources.DocumentImport_DocumentImportFailed);
        else if (progressData.State < SalesDocumentImportProgressState.DocumentImportDataProcessed)
          messages.Add(Properties.Resources.DocumentImport_MarkImportDataFailed);
        else if (progressData.State < SalesDocumentImportProgressState.Committed)
          messages.Add(Properties.Resources.DocumentImport_CommitFailed);

        if (UseTransaction && progressData.State >= SalesDocumentImportProgressState.TransactionInitialized)
          messages.Add(Properties.Resources.DocumentImport_RollbackInitiated);
        return string.Join(" ", messages);
      }
    }

    /// <summary>
    /// Maps the current state to a resource text; TransactionInitialized and Committed use
    /// different texts depending on UseTransaction, and unlisted states fall back to the
    /// unknown-state text.
    /// </summary>
    private void DebugLogging(SalesImportProgressData progressData)
    {
      string stateMessage;
      switch (progressData.State)
      {
        case SalesDocumentImportProgressState.Initialized:
          stateMessage = Properties.Resources.DocumentImportState_InitializedDebugMessage;
          break;
        case SalesDocumentImportProgressState.TransactionInitialized:
          stateMessage = UseTransaction ? Properties.Resources.DocumentImportState_TransactionInitializedBeginDebugMessage : Properties.Resources.DocumentImportState_TransactionInitializedRecycleDebugMessage;
          break;
        case SalesDocumentImportProgressState.CustomerProcessed:
          stateMessage = Properties.Resources.DocumentImportState_CustomerProcessedDebugMessage;
          break;
        case SalesDocumentImportProgressState.DocumentProcessed:
          stateMessage = Properties.Resources.DocumentImportState_DocumentProcessedDebugMessage;
          break;
        case SalesDocumentImportProgressState.DocumentImportDataProcessed:
          stateMessage = Properties.Resources.DocumentImportState_ImportDataProcessedDebugMessage;
          break;
        case SalesDocumentImportProgressState.Committed:
          stateMessage = UseTransaction ? Properties.Resources.DocumentImportState_CommittedEndDebugMessage : Properties.Resources.DocumentImportState_CommittedLeaveDebugMessage;
          break;
        case SalesDocumentImportProgressState.TransactionDisposed:
          stateMessage = Properties.Resources.DocumentImportState_TransactionDisposedDebugMessage;
          break;
        case SalesDocumentImportProgressState.TransferredToAccounting:
          stateMessage = Properties.Resources.DocumentImportState_TransferredToAccountingDebugMessage;
          break;
        case SalesDocumentImportProgressState.Finally:
          stateMessage = Properties.Resources.DocumentImportState_FinallyDebugMessage;
          break;
        case SalesDocumentImportProgressState.Exception:
          stateMessage = Properties.Resources.DocumentImportState_ExceptionDebugMessage;
          break;
        case SalesDocumentImportProgressState.Completed:
          stateMessage = Properties.Resources.DocumentImportState_CompletedDebugMessage;
          break;
        default:
          stateMessage = Properties.Resources.DocumentImportState_Unknown;
          break;
      }
      DebugLogging(progressData.DocumentData, progressData.DocumentData.Id, stateMessage);
    }

    /// <summary>
    /// Logs the reference's runtime type name together with its id, so document and customer
    /// entries can be told apart.
    /// </summary>
    private void DebugLogging(object reference, int? referenceId, string stateMessage)
    {
      _clientContext.EventLog.LogDebug(nameof(SalesDocumentImport), $"{reference.GetType().Name}: {referenceId}", $"Status: {stateMessage}.");
    }

    protected override void SetAccount(ImportProgressData progressData, Beleg document)
    {
      base.SetAccount(progressData, document);
      SalesDocumentData documentData = progressData.DocumentData;

      // Setting KontoGruppe has to happen after SetAnyAccount
      document.Kontogruppe = documentData.CustomerGroup;

      // Setting HatBruttoPreise has to happen after SetAnyAccount
      document.HatBruttopreise = !documentData.HasNetPrice;
    }

    /// <summary>
    /// When there is no separate invoice recipient, or it is the order account itself, the A0
    /// address fields are copied into the A2 invoice fields; an explicit InvoiceRecipient then sets
    /// a differing invoice account.
    /// </summary>
    protected override void SetInvoiceAddress(Beleg document, SalesDocumentData documentData)
    {
      base.SetInvoiceAddress(document, documentData);

      if (document.VKRechnungsempfaenger == null || document.A0Konto == document.VKRechnungsempfaenger)
      {
        document.A2Anrede = document.A0Anrede;
        document.A2Name1 = document.A0Name1;
        document.A2Name2 = document.A0Name2;
        document.A2Zusatz = document.A0Zusatz;
        document.A2Strasse = document.A0Strasse;
        document.A2Postleitzahl = document.A0Postleitzahl;
        document.A2Ort = document.A0Ort;
        document.A2Land = document.A0Land;
      }

      if (documentData.InvoiceRecipient != null)
      {
        document.SetAbweichendesRechnungsKonto(documentData.InvoiceRecipient, false, false);
      }
    }

    /// <summary>
    /// ValidationError and CalculationError keep their own states; every other persistence result
    /// becomes GeneralError, and the document's error descriptions become the message.
    /// </summary>
    protected override void HandleImportError(PersistenceResult persistResult, ImportProgressData progressData, Beleg document)
    {
      SalesDocumentImportResultState state;
      switch (persistResult)
      {
        case PersistenceResult.ValidationError:
          state = SalesDocumentImportResultState.ValidationError;
          break;
        case PersistenceResult.CalculationError:
          state = SalesDocumentImportResultState.CalculationError;
          break;
        default:
          state = SalesDocumentImportResultState.GeneralError;
          break;
      }
      progressData.ErrorResult = SalesDocumentImportResult.CreateFailureResult(state, progressData.DocumentData, document.Errors.GetDescriptionSummary());
    }

    /// <summary>
    /// A failing before-save callback is reported as Cancelled rather than as an error.
    /// </summary>
    protected override void HandleBeforeSaveDocumentCallbackError(ImportProgressData progressData)
    {
      progressData.ErrorResult = SalesDocumentImportResult.CreateFailureResult(SalesDocumentImportResultState.Cancelled, progressData.DocumentData, Properties.Resources.DocumentImport_CancelledByExtension);
    }

    /// <summary>
    /// The calculator runs when neither Shipper nor ShippingType is given, or when
    /// UseStandardShippingCosts is set. Example: a Shipper is given, UseStandardShippingCosts is
    /// true, Additions is empty and the result has AdditionId 5: the carrier is left unchanged and
    /// only the shipping addition is added.
    /// </summary>
    protected override void SetShippingInformation(Beleg document, SalesDocumentData documentData)
    {
      base.SetShippingInformation(document, documentData);

      bool hasNoShipper = documentData.Shipper == null && documentData.ShippingType == null;
      if (!hasNoShipper && !documentData.UseStandardShippingCosts)
        return;

      var shippingCalculator = new ShippingCostsCalculation();
      var result = shippingCalculator.CalculateForDocument(_clientContext, document);

      if (hasNoShipper)
      {
        document.Versand = result.Carrier;
        document.Lieferbedingung = result.DeliveryCondition;
      }

      if (documentData.UseStandardShippingCosts && result.AdditionId > 0 && !documentData.Additions.Any())
      {
        // Nur dann den aus der Versandkostentabelle gefundenen Zuschlag dem Auftrag hinzufuegen, wenn nicht schon ueber Import Daten ein Zuschlag eingefuegt wurde.
        var standardShippingAddition = new SalesDocumentAddition(result.AdditionId, result.TotalForwardingCharges);
        // Adds to the caller's documentData, so the addition stays on that object after the
        // import.
        documentData.Additions.Add(standardShippingAddition);
      }
    }

    protected override SalesDocumentLineImportResult CreateLineImportResult(SalesDocumentLineData importedLine, int lineId, int businessCaseLineId)
    {
      return new SalesDocumentLineImportResult(importedLine, lineId, businessCaseLineId);
    }

    /// <summary>
    /// Only the two failure states stop the import; any other state counts as success, and a
    /// missing AddressId is stored as 0.
    /// </summary>
    private void ImportCustomer(SalesImportProgressData progressData)
    {
      AccountImportResult customerImportResult = _accountImport.ImportCustomer(progressData.DocumentData.Customer, false, false);
      switch (customerImportResult.ResultState)
      {
        case AccountImportResultState.AddressImportFailed:
          progressData.ErrorResult = SalesDocumentImportResult.CreateFailureResult(SalesDocumentImportResultState.AddressImportFailed, progressData.DocumentData, customerImportResult.ErrorMessage, customerImportResult.Exception);
          break;
        case AccountImportResultState.AccountImportFailed:
          progressData.ErrorResult = SalesDocumentImportResult.CreateFailureResult(SalesDocumentImportResultState.AccountImportFailed, progressData.DocumentData, customerImportResult.ErrorMessage, customerImportResult.Exception);
          break;
        default:
          progressData.AddressId = customerImportResult.AddressId.GetValueOrDefault();
          progressData.AccountNumber = customerImportResult.AccountNumber;
          break;
      }
    }

    protected override void ProcessSpecificDocumentLineData(Beleg document, BelegPosition position, SalesDocumentLineData lineData)
    {
      SetDiscountCapabilityAndResetAmount(position);
    }

    /// <summary>
    /// Every imported line is made discountable, and the discount percentage and amount taken from
    /// the import file are set to zero.
    /// </summary>
    private static void SetDiscountCapabilityAndResetAmount(BelegPosition position)
    {
      position.VKIstRabattfaehig = true;

      // Rabatt von der Import Datei stammend auf 0 setzten
      position.Rabatt = decimal.Zero;
      position.RabattBetrag = decimal.Zero;
    }

    protected override void SetSpecificUserFields(Beleg document)
    {
      // Always reset email status flags and other shop-related userfields of new sales document
      document.UserProperties["USER_MailAuftrag"].Value = 0;
      document.UserProperties["USER_MailKaufabwicklung"].Value = 0;
      document.UserProperties["USER_MailTeilzahlung"].Value = 0;
      document.UserProperties["USER_MailZahlungseingang"].Value = 0;
      document.UserProperties["USER_MailRechnung"].Value = 0;
      document.UserProperties["USER_MailVersand"].Value = 0;
      document.UserProperties["USER_MailRetoure"].Value = 0;
      document.UserProperties["USER_Kaufabwicklung"].Value = 0;
      document.UserProperties["USER_Bezahlt"].Value = 0;
      document.UserProperties["USER_Mahnstufe"].Value = 0;
    }

    /// <summary>
    /// Extends the base progress data with the state used for logging and error text, and with the
    /// customer's address id, which the success result needs.
    /// </summary>
    private class SalesImportProgressData : ImportProgressData
    {
      public SalesDocumentImportProgressState State { get; set; }

      public int AddressId { get; set; }

      public SalesImportProgressData(SalesDocumentData documentData) : base(documentData) { }
    }

    protected override void ProcessSpecificDocumentData(Beleg document, SalesDocumentData documentData)
    {
      // The tax setup depends on whether the sale came through a platform.
      _taxManager.SetTaxForDocument(document, documentData.IsPlatformSale, null, false);
    }

    /// <summary>
    /// Only import rows that have an Id are marked, each with the document, business case or line
    /// id created for it.
    /// </summary>
    private void MarkSalesDocumentAsProcessed(ImportProgressData progressData)
    {
      if (progressData.DocumentData.Id.HasValue)
        _importSalesDocumentRepository.SetDocumentProcessed(progressData.DocumentData.Id.Value, progressData.DocumentId, progressData.BusinessCaseId);

      foreach (SalesDocumentLineImportResult lineImportResult in progressData.Lines)
      {
        if (lineImportResult.ImportedLine.Id.HasValue)
          _importSalesDocumentRepository.SetLineDocumentLineId(lineImportResult.ImportedLine.Id.Value, lineImportResult.LineId);
      }
    }

    /// <summary>
    /// A SQL timeout (Number -2) is logged as a hint and swallowed, so Import still returns
    /// success; any other SqlException is rethrown and leaves Import even though the document has
    /// already been committed.
    /// </summary>
    private void MarkAccountAsProcessed(SalesDocumentImportResult successResult)
    {
      AccountData account = successResult.ImportedDocument.Customer;
      DebugLogging(account, account.Id, Properties.Resources.DocumentImportState_ImportDataProcessingInitializedDebugMessage);
      try
      {
        if (account.Id.HasValue)
          _importAccountRepository.SetProcessed(account.Id.Value, successResult.AddressId.GetValueOrDefault(), successResult.AccountNumber);
      }
      catch (System.Data.SqlClient.SqlException ex)
      {
        DebugLogging(account, account.Id, Properties.Resources.DocumentImportState_ExceptionDebugMessage);
        if (ex.Number == -2) // Timeout Error
        {
          _clientContext.EventLog.LogHint(nameof(MarkAccountAsProcessed), $"LBSysImportCustomer.Id {account.Id}", ex.Message);
        }
        else
        {
          throw;
        }
      }
      finally
      {
        DebugLogging(account, account.Id, Properties.Resources.DocumentImportState_ImportDataProcessedDebugMessage);
      }
    }
  }
}
