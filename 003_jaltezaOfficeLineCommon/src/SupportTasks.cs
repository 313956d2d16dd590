/*
 * Runs two maintenance jobs for a client: zeroing documents and deleting documents. Each job is
 * driven by a database view that lists the document IDs to handle. Before working, each job reads
 * a client setting used as a lock and proceeds only when it holds "0". A missing setting is
 * created as "-1", and the finally block writes "-1" back after every run, so the setting must be
 * set to "0" again before each new run. A missing view is created with a condition that matches no
 * rows, and work is delegated to DocumentLibrary resolved from the context's container.
 */
using System.Collections.Generic;
using System.Linq;
using jalteza.Common;
using jalteza.Common.Configuration;
using jalteza.OfficeLine.Common.Documents;
using Sagede.OfficeLine.Engine;

namespace jalteza.OfficeLine.Common
{
  public class SupportTasks
  {
    /// <summary>
    /// Returns true when the lock is set, when nothing was listed, or after the documents were
    /// handed on. Returns false only when an exception was caught and logged.
    /// </summary>
    public bool NullDocuments(Mandant mandant)
    {
      using (var clientContext = new OfficeLineClientContext(mandant, Modules.EBay, "Belege Nullen"))
      {
        var settingsManager = new SettingsManager(clientContext);
        try
        {
          var nullDocumentsLock = settingsManager.GetClientSetting(SettingId.NullDocumentsLock, Modules.EBay);
          if (nullDocumentsLock == null)
          {
            // Re-reading after the write returns the stored value, which is not "0", so a first
            // run on a client stops at the lock check.
            settingsManager.SetClientSetting(SettingId.NullDocumentsLock, Modules.EBay, "-1");
            nullDocumentsLock = settingsManager.GetClientSetting(SettingId.NullDocumentsLock, Modules.EBay);
          }

          if (nullDocumentsLock != "0")
          {
            clientContext.EventLog.LogHint(nameof(NullDocuments), "Null Documents Sperre ist gesetzt in den LBSysEinstellungen. Keine Belege genullt.");
            return true;
          }

          var createDocumentsToNullViewSql = @"IF 0 = (
        SELECT COUNT(0)
        FROM INFORMATION_SCHEMA.VIEWS
        WHERE TABLE_NAME = 'vwLBDocumentsToNull'
        )
BEGIN
    EXEC (
            'CREATE VIEW [dbo].[vwLBDocumentsToNull]
		AS
		SELECT KHKVKBelege.BelID AS DocumentId
			,KHKVKBelege.Mandant
			,''Der Grund des Nullens'' AS Reason
		FROM KHKVKBelege
		WHERE 1 = 2'
            )
END";
          
          clientContext.DataContext.ExecuteNonQuery(createDocumentsToNullViewSql, new { });

          // DocumentLibrary.NullDocuments is called even for an empty list. The log reports the
          // count of IDs it returns as successes, out of the number requested.
          var documentIdsToNull = clientContext.DataContext.GetResultList<DocumentToNull>("SELECT * FROM vwLBDocumentsToNull WHERE Mandant=@ClientId", new {ClientId = mandant.Id});

          var nulledDocumentIds = clientContext.IocContainer.Resolve<DocumentLibrary>().NullDocuments(documentIdsToNull);

          if (documentIdsToNull.Any())
          {
            clientContext.EventLog.LogEvent(nameof(NullDocuments), $"{nulledDocumentIds.Count} von {documentIdsToNull.Count()} BelIds wurden erfolgreich genullt: {string.Join(",", nulledDocumentIds)}");
          }
          else
          {
            clientContext.EventLog.LogEvent(nameof(NullDocuments), "Keine Belege in der vwLBDocumentsToNull. Keine Belege genullt");
          }

          return true;
        }
        catch (System.Exception e)
        {
          clientContext.EventLog.LogError(nameof(SupportTasks), "Unbehandelte Ausnahme", e);
          return false;
        }
        finally
        {
          // Runs on every exit path, including the early return at the lock check and after
          // exceptions. It also runs before the using block disposes the context.
          settingsManager.SetClientSetting(SettingId.NullDocumentsLock, Modules.EBay, "-1");
        }
      }
    }
    
    /// <summary>
    /// Opens a client context for this run and hands it to the overload below, which holds the
    /// logic.
    /// </summary>
    public bool DeleteDocuments(Mandant mandant)
    {
      using (var clientContext = new OfficeLineClientContext(mandant, Modules.EBay, "Belege löschen"))
      {
        return DeleteDocuments(clientContext);
      }
    }

    /// <summary>
    /// Uses the same lock and view handling as NullDocuments, with two differences. An empty view
    /// returns before any deletion is attempted. Rows are split by DocumentType, so purchase
    /// documents are deleted and logged before sales documents.
    /// </summary>
    internal bool DeleteDocuments(IOfficeLineClientContext clientContext)
    {
      var settingsManager = new SettingsManager(clientContext);
      try
      {
        var deleteDocumentsLock = settingsManager.GetClientSetting(SettingId.DeleteDocumentsLock, Modules.EBay);
        if (deleteDocumentsLock == null)
        {
          settingsManager.SetClientSetting(SettingId.DeleteDocumentsLock, Modules.EBay, "-1");
          deleteDocumentsLock = settingsManager.GetClientSetting(SettingId.DeleteDocumentsLock, Modules.EBay);
        }

        if (deleteDocumentsLock != "0")
        {
          clientContext.EventLog.LogDebug(nameof(DeleteDocuments), "Delete Documents Sperre ist in den LBSysEinstellungen gesetzt. Keine Belege gelöscht.");
          return true;
        }

        var createDocumentsToDeleteViewSql = @"IF 0 = (
    SELECT COUNT(0)
    FROM INFORMATION_SCHEMA.VIEWS
    WHERE TABLE_NAME = 'vwLBDocumentsToDelete'
    )
BEGIN
EXEC (
        'CREATE VIEW [dbo].[vwLBDocumentsToDelete]
	AS
    -- DocumentType: 4000 = Verkaufsbeleg, 4100 = Einkaufsbeleg
    SELECT BelID AS DocumentId
			    ,Mandant
                ,4100 DocumentType
    FROM KHKEKBelege (READUNCOMMITTED)
    WHERE 1 = 2
    UNION
    SELECT BelID AS DocumentId
			    ,Mandant
                ,4000 DocumentType
    FROM KHKVKBelege (READUNCOMMITTED)
    WHERE 1 = 2		
'
        )
END";
        clientContext.DataContext.ExecuteNonQuery(createDocumentsToDeleteViewSql, new { });
        var allDocumentIdsToDelete = clientContext.DataContext.GetResultList<DocumentToDelete>("SELECT * FROM vwLBDocumentsToDelete WHERE Mandant=@ClientId", new {ClientId = clientContext.ClientId});

        if (!allDocumentIdsToDelete.Any())
        {
          clientContext.EventLog.LogEvent(nameof(DeleteDocuments), "Keine Belege in der vwLBDocumentsToDelete. Keine Belege gelöscht");
          return true;
        }

        // Rows whose DocumentType matches neither PurchaseDocument nor SalesDocument fall into
        // neither batch and are not deleted.
        var purchaseDocumentIdsToDelete = allDocumentIdsToDelete.Where(d => d.DocumentType == DocumentType.PurchaseDocument).ToList();
        if (purchaseDocumentIdsToDelete.Any())
        {
          var deletedPurchaseDocuments = DeleteDocuments(clientContext, purchaseDocumentIdsToDelete);
          clientContext.EventLog.LogEvent(nameof(DeleteDocuments), $"{deletedPurchaseDocuments.Count} von {purchaseDocumentIdsToDelete.Count} EK-Belegen wurden erfolgreich gelöscht: {string.Join(",", deletedPurchaseDocuments)}");
        }

        var salesDocumentIdsToDelete = allDocumentIdsToDelete.Where(d => d.DocumentType == DocumentType.SalesDocument).ToList();
        if (salesDocumentIdsToDelete.Any())
        {
          var deletedSalesDocuments = DeleteDocuments(clientContext, salesDocumentIdsToDelete);
          clientContext.EventLog.LogEvent(nameof(DeleteDocuments), $"{deletedSalesDocuments.Count} von {salesDocumentIdsToDelete.Count} VK-Belegen wurden erfolgreich gelöscht: {string.Join(",", deletedSalesDocuments)}");
        }

        return true;
      }
      catch (System.Exception e)
      {
        clientContext.EventLog.LogError(nameof(SupportTasks), "Unbehandelte Ausnahme", e);
        return false;
      }
      finally
      {
        settingsManager.SetClientSetting(SettingId.DeleteDocumentsLock, Modules.EBay, "-1");
      }
    }

    /// <summary>
    /// Virtual, so a derived class can replace the deletion of one batch. It returns the IDs that
    /// the library reports as deleted, and the caller logs them against the batch size.
    /// </summary>
    internal virtual List<int> DeleteDocuments(IOfficeLineClientContext clientContext, IEnumerable<DocumentToDelete> documentsToDelete)
    {
      return clientContext.IocContainer.Resolve<DocumentLibrary>().DeleteDocuments(documentsToDelete);
    }


  }
}
