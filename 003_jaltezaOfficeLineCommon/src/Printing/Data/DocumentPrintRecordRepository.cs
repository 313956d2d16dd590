/*
 * Maintains the per-document print records in the DruckbelegeKennzeichen entity: it rebuilds them
 * from a printing process, reads them back in print order, releases waiting ones and marks single
 * records as printed. CreateNewDocumentPrintRecords first deletes every record of the document,
 * client and department type. It then copies the process entries from DruckprozesseDruckbelege2
 * when extended printing is on, and from DruckprozesseDruckbelege otherwise. Queries on the
 * records are scoped to the context's client id, and each changed item is saved with its own Save
 * call.
 */
using System;
using System.Collections.Generic;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    internal class DocumentPrintRecordRepository : IDocumentPrintRecordRepository
    {
        private readonly IOfficeLineClientContext _clientContext;
        private readonly IPrintingRepository _printingRepository;

        public DocumentPrintRecordRepository(IOfficeLineClientContext clientContext,
                                             IPrintingRepository printingRepository)
        {
            _clientContext = clientContext;
            _printingRepository = printingRepository;
        }

        /// <summary>
        /// Returns the document's records whose Druckkennzeichen lies between the two states' short
        /// values, for this client and type, ordered by Druckindex, the order the release logic
        /// relies on.
        /// </summary>
        public IList<DruckbelegeKennzeichenItem> GetRecords(int documentId, Erfassungsart departmentType,
                                                            PrintingState minPrintingState,
                                                            PrintingState maxPrintingState)
        {
            QueryParameterList qpl = new QueryParameterList();

            qpl.AddClauseParameter("BelID", documentId);
            qpl.AddClauseParameter(new ClauseParameter("Druckkennzeichen", (short)minPrintingState,
                (short)maxPrintingState));
            qpl.AddClauseParameter("Mandant", _clientContext.ClientId);
            qpl.AddClauseParameter("Typ", (short)departmentType);
            qpl.AddOrderByParameter("Druckindex");

            return _clientContext.Client.MainDevice.Entities.DruckbelegeKennzeichen.GetList(qpl);
        }

        /// <summary>
        /// Takes the records with states from Bearbeitung to FreigabeSofort and releases them in
        /// print order. The first is always released, then each next one until a record with Warten
        /// set, which stays unreleased and stops the loop. Example: flags true, false, true, false
        /// release records 0 and 1 and leave 2 and 3.
        /// </summary>
        public void ReleaseDocumentsToNextWaiting(int documentId, Erfassungsart departmentType)
        {
            IList<DruckbelegeKennzeichenItem> belege = GetRecords(documentId, departmentType,
                                                                  PrintingState.Bearbeitung,
                                                                  PrintingState.FreigabeSofort);
            if (belege.Count == 0)
                return;

            // Datenbankeintrag freigeben
            belege[0].Druckkennzeichen = (short)(((PrintingState)belege[0].DruckkennzeichenValue).GetReleasedState());
            belege[0].Save();

            // Weitere Belege freigeben, solange "nicht warten" markiert ist
            for (int b = 1; b < belege.Count; b++)
            {
                if (belege[b].Warten)
                    break;

                belege[b].Druckkennzeichen = (short)(((PrintingState)belege[b].DruckkennzeichenValue).GetReleasedState());
                belege[b].Save();
            }
        }

        public void SetStateAsPrinted(int documentId, Erfassungsart departmentType, short id, short printingIndex,
                                      string reportName)
        {
            // The item is found by its full key of document, record id, client, type, print index
            // and report name, the parts used when the records are created.
            DruckbelegeKennzeichenItem belegToSetStateFor =
                _clientContext.Client.MainDevice.Entities.DruckbelegeKennzeichen.GetItem(documentId, id,
                    _clientContext.ClientId, (short)departmentType, printingIndex, reportName);

            belegToSetStateFor.Druckkennzeichen = (short)PrintingState.Gedruckt;
            belegToSetStateFor.Datum = DateTime.Today;
            belegToSetStateFor.Mitarbeiter = _clientContext.Client.Benutzer.Name;
            belegToSetStateFor.Save();
        }

        public void CreateNewDocumentPrintRecords(int documentId, Erfassungsart departmentType, int printingProcessId,
                                                  int copyFactor)
        {
            CleanUpOldDocumentPrintRecords(documentId, departmentType);

            if (_printingRepository.IsExtendedPrintingEnabled)
            {
                CreateDocumentPrintRecordsByExtendedPrinting(documentId, departmentType, printingProcessId, copyFactor);
            }
            else
            {
                CreateDocumentPrintRecordsByClassicPrinting(documentId, departmentType, printingProcessId, copyFactor);
            }
        }

        private void CleanUpOldDocumentPrintRecords(int documentId, Erfassungsart departmentType)
        {
            QueryParameterList qpl = new QueryParameterList();

            qpl.AddClauseParameter("BelID", documentId);
            qpl.AddClauseParameter("Mandant", _clientContext.ClientId);
            qpl.AddClauseParameter("Typ", (short)departmentType);

            foreach (DruckbelegeKennzeichenItem item in _clientContext.Client.MainDevice.Entities.DruckbelegeKennzeichen.GetList(qpl))
            {
                item.Delete();
            }
        }

        private void CreateDocumentPrintRecordsByExtendedPrinting(int documentId, Erfassungsart departmentType, int printingProcessId, int copyFactor)
        {
            QueryParameterList qpl = new QueryParameterList();

            qpl.AddClauseParameter("DruckprozessTAN", printingProcessId);
            qpl.AddOrderByParameter("Druckindex", OrderByParameterType.Ascending);

            foreach (DruckprozesseDruckbelege2Item pa in _clientContext.Client.MainDevice.Entities.DruckprozesseDruckbelege2.GetList(qpl))
            {
                // Extended records use id 0 and the entry's report name; Exemplare times
                // copyFactor, e.g. 2 copies and factor 3 give 6, is narrowed by a plain short
                // cast, which keeps only the low 16 bits of an out-of-range product in an
                // unchecked context.
                DruckbelegeKennzeichenItem dk = _clientContext.Client.MainDevice.Entities.DruckbelegeKennzeichen.Create(documentId, 0, _clientContext.ClientId, (short)departmentType, pa.Druckindex, pa.BerichtName);
                dk.Warten = pa.Warten;
                dk.Exemplare = (short)(pa.Exemplare * copyFactor);
                dk.Druckkennzeichen = pa.Druckmodus;
                dk.DruckbelegTAN = pa.TAN;
                dk.Datum = DateTime.Today;
                dk.Mitarbeiter = _clientContext.Client.Benutzer.Name;
                dk.Save();
            }
        }

        private void CreateDocumentPrintRecordsByClassicPrinting(int documentId, Erfassungsart departmentType, int printingProcessId, int copyFactor)
        {
            QueryParameterList qpl = new QueryParameterList();

            qpl.AddClauseParameter("Druckprozess", printingProcessId);
            qpl.AddClauseParameter("Typ", (short)departmentType);
            qpl.AddOrderByParameter("Druckindex");

            foreach (
                DruckprozesseDruckbelegeItem pa in
                    _clientContext.Client.MainDevice.Entities.DruckprozesseDruckbelege.GetList(qpl))
            {

                // Druckindex is read through reflection and unboxed as short, so the property must
                // exist and hold a short at run time.
                short dx = (short)pa.GetType().GetProperty("Druckindex").GetValue(pa);
                // Classic records take the entry's Druckbeleg and Typ as key parts and use "*" as
                // the report name.
                DruckbelegeKennzeichenItem dk =
                    _clientContext.Client.MainDevice.Entities.DruckbelegeKennzeichen.Create(documentId,
                                                                                            (short)pa.Druckbeleg,
                                                                                            _clientContext.ClientId,
                                                                                            pa.Typ, dx, "*");

                dk.Warten = pa.Warten;
                // A missing copy count counts as 1, so with copyFactor 3 it gives 3;
                // Convert.ToInt16 throws an OverflowException when the product is outside the
                // short range.
                dk.Exemplare = Convert.ToInt16(pa.Exemplare.GetValueOrDefault(1) * copyFactor);
                dk.Druckkennzeichen = pa.Druckmodus;
                dk.Datum = DateTime.Today;
                dk.Mitarbeiter = _clientContext.Client.Benutzer.Name;
                dk.Save();
            }
        }
    }
}
