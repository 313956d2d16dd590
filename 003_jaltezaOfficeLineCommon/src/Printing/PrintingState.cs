/*
 * Orders a document's printing states from 0 to 7 as short values;
 * IDocumentPrintRecordRepository.GetRecords bounds its query by a minimum and a maximum of these.
 */
namespace jalteza.OfficeLine.Common.Printing
{
    internal enum PrintingState : short
    {
        Bearbeitung                         = 0,
        DruckenVorschau                     = 1,
        DruckenSofort                       = 2,
        DruckenStapel                       = 3,
        FreigabeVorschau                    = 4,
        FreigabeSofort                      = 5,
        Druckstapel                         = 6,
        Gedruckt                            = 7,
    }
}
