/*
 * Supplies the SQL Server query texts that the PrintingRepository base class asks for through
 * protected overrides, with one variant for sales (KHKVK…) and one for purchasing (KHKEK…)
 * documents. Each VK/EK pair differs only in its table names. The queries take named parameters
 * (@ClientId, @DocumentID, @PrintDocument, @PrintProcessId, @ReportName), so the caller must bind
 * whichever names a given query uses. Every table is read with a ReadUncommitted hint, so rows
 * from uncommitted transactions can appear in the results.
 */
using jalteza.Common.Exceptions;
using Sagede.OfficeLine.Engine.Client;
using jalteza.OfficeLine.Common.Printing.Client;

namespace jalteza.OfficeLine.Common.Printing.Data.Sql
{
    internal class SqlPrintingRepository : PrintingRepository
    {
        /// <summary>
        /// Holds no state of its own; the client context and translation service are handed
        /// straight to the base constructor.
        /// </summary>
        public SqlPrintingRepository(IOfficeLineClientContext clientContext, jalteza.Common.Utilities.IErpTranslationService translationService) : base(clientContext, translationService) { }

        /// <summary>
        /// Lists the print document names for one sales document. The joins go from the document to
        /// its document type, then to that type's print process assignments (matched on
        /// Belegkennzeichen and on Typ against Erfassungsart), then to the process's print
        /// documents. Only the assignment flagged Standard = 1 is used. Print documents with a NULL
        /// PartnerId or LoesungId are left out, which keeps this list in line with the names
        /// GetPrintingVkInfoQuery can resolve. Results are sorted by Druckbeleg.
        /// </summary>
        protected override string GetPrintVkDocumentsQuery()
        {
            return @"SELECT KHKDruckbelege.Bezeichnung AS PrintingDocument FROM KHKVKBelege WITH(ReadUncommitted)
INNER JOIN KHKVKBelegarten WITH(ReadUncommitted) ON KHKVKBelegarten.Kennzeichen = KHKVKBelege.Belegkennzeichen
INNER JOIN KHKDruckprozesseBelegarten (ReadUncommitted) ON KHKDruckprozesseBelegarten.Belegkennzeichen = KHKVKBelegarten.Kennzeichen AND KHKDruckprozesseBelegarten.Typ = KHKVKBelegarten.Erfassungsart
INNER JOIN KHKDruckprozesseDruckbelege (ReadUncommitted) ON KHKDruckprozesseDruckbelege.Typ = KHKDruckprozesseBelegarten.Typ AND KHKDruckprozesseDruckbelege.Druckprozess = KHKDruckprozesseBelegarten.Druckprozess
INNER JOIN KHKDruckbelege WITH(ReadUncommitted) ON KHKDruckbelege.Typ = KHKDruckprozesseDruckbelege.Typ AND KHKDruckbelege.Druckbeleg = KHKDruckprozesseDruckbelege.Druckbeleg
WHERE KHKVKBelege.Mandant = @ClientId AND KHKVKBelege.BelID = @DocumentID AND KHKDruckprozesseBelegarten.Standard = 1 AND KHKDruckbelege.PartnerId IS NOT NULL AND KHKDruckbelege.LoesungId IS NOT NULL
ORDER BY KHKDruckbelege.Druckbeleg";
        }

        /// <summary>
        /// Same query as the sales version, run against the purchasing document and document type
        /// tables.
        /// </summary>
        protected override string GetPrintEkDocumentsQuery()
        {
            return @"SELECT KHKDruckbelege.Bezeichnung AS PrintingDocument FROM KHKEKBelege WITH(ReadUncommitted)
INNER JOIN KHKEKBelegarten WITH(ReadUncommitted) ON KHKEKBelegarten.Kennzeichen = KHKEKBelege.Belegkennzeichen
INNER JOIN KHKDruckprozesseBelegarten (ReadUncommitted) ON KHKDruckprozesseBelegarten.Belegkennzeichen = KHKEKBelegarten.Kennzeichen AND KHKDruckprozesseBelegarten.Typ = KHKEKBelegarten.Erfassungsart
INNER JOIN KHKDruckprozesseDruckbelege (ReadUncommitted) ON KHKDruckprozesseDruckbelege.Typ = KHKDruckprozesseBelegarten.Typ AND KHKDruckprozesseDruckbelege.Druckprozess = KHKDruckprozesseBelegarten.Druckprozess
INNER JOIN KHKDruckbelege WITH(ReadUncommitted) ON KHKDruckbelege.Typ = KHKDruckprozesseDruckbelege.Typ AND KHKDruckbelege.Druckbeleg = KHKDruckprozesseDruckbelege.Druckbeleg
WHERE KHKEKBelege.Mandant = @ClientId AND KHKEKBelege.BelID = @DocumentID AND KHKDruckprozesseBelegarten.Standard = 1 AND KHKDruckbelege.PartnerId IS NOT NULL AND KHKDruckbelege.LoesungId IS NOT NULL
ORDER BY KHKDruckbelege.Druckbeleg";
        }

        protected override string GetDefaultVkPrintProcessIdQuery()
        {
            return @"SELECT KHKDruckprozesseBelegarten2.DruckprozessTAN AS PrintProcessId FROM KHKVKBelege WITH(ReadUncommitted)
INNER JOIN KHKVKBelegarten WITH(ReadUncommitted) ON KHKVKBelegarten.Kennzeichen = KHKVKBelege.Belegkennzeichen
INNER JOIN KHKDruckprozesseBelegarten2 WITH(ReadUncommitted) ON KHKDruckprozesseBelegarten2.Belegkennzeichen = KHKVKBelege.Belegkennzeichen
INNER JOIN KHKDruckprozesse2 WITH(ReadUncommitted) ON KHKDruckprozesse2.TAN = KHKDruckprozesseBelegarten2.DruckprozessTAN AND KHKDruckprozesse2.Mandant IN (0, @ClientId) AND KHKDruckprozesse2.Typ = KHKVKBelegarten.Erfassungsart
WHERE KHKVKBelege.Mandant = @ClientId AND KHKVKBelege.BelID = @DocumentID AND KHKDruckprozesseBelegarten2.IstStandard <> 0";
        }

        /// <summary>
        /// Purchasing counterpart of the default print process lookup, built from KHKEKBelege and
        /// KHKEKBelegarten.
        /// </summary>
        protected override string GetDefaultEkPrintProcessIdQuery()
        {
            return @"SELECT KHKDruckprozesseBelegarten2.DruckprozessTAN AS PrintProcessId FROM KHKEKBelege WITH(ReadUncommitted)
INNER JOIN KHKEKBelegarten WITH(ReadUncommitted) ON KHKEKBelegarten.Kennzeichen = KHKEKBelege.Belegkennzeichen
INNER JOIN KHKDruckprozesseBelegarten2 WITH(ReadUncommitted) ON KHKDruckprozesseBelegarten2.Belegkennzeichen = KHKEKBelege.Belegkennzeichen
INNER JOIN KHKDruckprozesse2 WITH(ReadUncommitted) ON KHKDruckprozesse2.TAN = KHKDruckprozesseBelegarten2.DruckprozessTAN AND KHKDruckprozesse2.Mandant IN (0, @ClientId) AND KHKDruckprozesse2.Typ = KHKEKBelegarten.Erfassungsart
WHERE KHKEKBelege.Mandant = @ClientId AND KHKEKBelege.BelID = @DocumentID AND KHKDruckprozesseBelegarten2.IstStandard <> 0";
        }

        protected override string GetPrintDocumentsPerPdfPrintProcessQuery()
        {
            return @" SELECT KHKDruckbelege.Bezeichnung AS PrintingDocument
 FROM KHKDruckprozesseDruckbelege (READUNCOMMITTED)
INNER JOIN KHKDruckbelege WITH(ReadUncommitted) ON KHKDruckbelege.Typ = KHKDruckprozesseDruckbelege.Typ AND KHKDruckbelege.Druckbeleg = KHKDruckprozesseDruckbelege.Druckbeleg
WHERE KHKDruckprozesseDruckbelege.Druckprozess = @PrintProcessId";
        }

        /// <summary>
        /// Returns report names for a process identified by DruckprozessTAN. Only rows where
        /// IstHauptbeleg and IstErstesExemplarEinOriginal both equal -1 are kept, and they come
        /// back in Druckindex order.
        /// </summary>
        protected override string GetReportNamesFromPrintProcessQuery()
        {
            return @"SELECT KHKDruckprozesseDruckbelege2.BerichtName AS ReportName FROM KHKDruckprozesseDruckbelege2 WITH(ReadUncommitted)
WHERE KHKDruckprozesseDruckbelege2.DruckprozessTAN = @PrintProcessId AND KHKDruckprozesseDruckbelege2.IstHauptbeleg = -1 AND KHKDruckprozesseDruckbelege2.IstErstesExemplarEinOriginal = -1 ORDER BY KHKDruckprozesseDruckbelege2.Druckindex";
        }

        protected override string GetPrintingVkInfoQuery()
        {
            return @"SELECT KHKVKBelegarten.Kennzeichen AS Belegkennzeichen,KHKVKBelegarten.Erfassungsart,KHKVKBelegarten.BezeichnungReport,'rptVK' + KHKDruckbelege.Report + '.' + KHKDruckbelege.PartnerId + '.' + KHKDruckbelege.LoesungId AS ReportName,KHKVKBelege.USER_BelegjahrBelegnummer,KHKVKBelege.Sprache FROM KHKVKBelege WITH(ReadUncommitted)
INNER JOIN KHKVKBelegarten WITH(ReadUncommitted) ON KHKVKBelegarten.Kennzeichen = KHKVKBelege.Belegkennzeichen
INNER JOIN KHKDruckbelege WITH(ReadUncommitted) ON KHKDruckbelege.Typ = KHKVKBelegarten.Erfassungsart
WHERE KHKVKBelege.Mandant = @ClientId AND KHKVKBelege.BelID = @DocumentID AND KHKDruckbelege.Bezeichnung = @PrintDocument AND KHKDruckbelege.PartnerId IS NOT NULL AND KHKDruckbelege.LoesungId IS NOT NULL";
        }

        /// <summary>
        /// Purchasing version of the report-info query; it produces names with the 'rptEK' prefix
        /// instead.
        /// </summary>
        protected override string GetPrintingEkInfoQuery()
        {
            return @"SELECT KHKEKBelegarten.Kennzeichen AS Belegkennzeichen,KHKEKBelegarten.Erfassungsart,KHKEKBelegarten.BezeichnungReport,'rptEK' + KHKDruckbelege.Report + '.' + KHKDruckbelege.PartnerId + '.' + KHKDruckbelege.LoesungId AS ReportName,KHKEKBelege.USER_BelegjahrBelegnummer,KHKEKBelege.Sprache FROM KHKEKBelege WITH(ReadUncommitted)
INNER JOIN KHKEKBelegarten WITH(ReadUncommitted) ON KHKEKBelegarten.Kennzeichen = KHKEKBelege.Belegkennzeichen
INNER JOIN KHKDruckbelege WITH(ReadUncommitted) ON KHKDruckbelege.Typ = KHKEKBelegarten.Erfassungsart
WHERE KHKEKBelege.Mandant = @ClientId AND KHKEKBelege.BelID = @DocumentID AND KHKDruckbelege.Bezeichnung = @PrintDocument AND KHKDruckbelege.PartnerId IS NOT NULL AND KHKDruckbelege.LoesungId IS NOT NULL";
        }

        protected override string GetPrintingInfoForVkReportNameQuery()
        {
            return @"SELECT KHKVKBelegarten.Kennzeichen AS Belegkennzeichen 
,KHKVKBelegarten.Erfassungsart 
,KHKVKBelegarten.BezeichnungReport 
,@ReportName AS ReportName 
,KHKVKBelege.USER_BelegjahrBelegnummer 
,KHKVKBelege.Sprache 
FROM KHKVKBelege WITH(ReadUncommitted) 
INNER JOIN KHKVKBelegarten WITH(ReadUncommitted) ON KHKVKBelegarten.Kennzeichen = KHKVKBelege.Belegkennzeichen 
WHERE KHKVKBelege.Mandant = @ClientId AND KHKVKBelege.BelID = @DocumentID";
        }

        protected override string GetPrintingInfoForEkReportNameQuery()
        {
            return @"SELECT KHKEKBelegarten.Kennzeichen AS Belegkennzeichen 
,KHKEKBelegarten.Erfassungsart 
,KHKEKBelegarten.BezeichnungReport 
,@ReportName AS ReportName 
,KHKEKBelege.USER_BelegjahrBelegnummer 
,KHKEKBelege.Sprache 
FROM KHKEKBelege WITH(ReadUncommitted) 
INNER JOIN KHKEKBelegarten WITH(ReadUncommitted) ON KHKEKBelegarten.Kennzeichen = KHKEKBelege.Belegkennzeichen 
WHERE KHKEKBelege.Mandant = @ClientId AND KHKEKBelege.BelID = @DocumentID";
        }
    }
}
