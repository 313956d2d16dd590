/*
 * Supplies the base PrinterSettingsRepository with the SQL that reads printers, paper trays,
 * margins and copies from USysPrinters for a report, client, user name and host name.
 */
namespace jalteza.OfficeLine.Common.Printing.Data.Sql
{
    internal class SqlPrinterSettingsRepository : PrinterSettingsRepository
    {
        public SqlPrinterSettingsRepository(IOfficeLineClientContext clientContext)
            : base(clientContext)
        {
        }

        protected override string GetSelectPrinterSettingsCommand()
        {
            return
                "SELECT Drucker, Papierschacht1, Drucker2, Papierschacht2, Drucker3, Papierschacht3, RandLinks, RandRechts, RandOben, RandUnten, Kopien FROM USysPrinters WHERE Bericht=@Report AND Mandant=@ClientId AND UserName=@UserName AND ComputerName=@HostName";
        }
    }
}
