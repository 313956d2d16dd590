/*
 * Looks up the printer, paper bins, copy count and page margins configured for a report and
 * document type. An entry for the current user and host is preferred, with a wildcard entry as the
 * fallback. A subclass supplies the SELECT text. The lookup binds report key, client, user and
 * host as named parameters and maps the first returned row into a Printer.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using jalteza.Common;
using jalteza.Common.Data.Extensions;
using jalteza.Common.DataAccess;

namespace jalteza.OfficeLine.Common.Printing.Data
{
    internal abstract class PrinterSettingsRepository : IPrinterSettingsRepository
    {
        /// <summary>
        /// A report with this name is keyed by the fixed attribute below instead of by the document
        /// type.
        /// </summary>
        private const string BillOfParcelsReport = "Colli";

        private const string BillOfParcelsAttribute = "COL";

        private readonly IOfficeLineClientContext _clientContext;

        protected PrinterSettingsRepository(IOfficeLineClientContext clientContext)
        {
            this._clientContext = clientContext;
        }

        public Printer GetPrinterSettings(string report, string documentType, string hostName)
        {
            // Builds the lookup key as report name, underscore, then either COL or the document
            // type. For example, report "colli" with any document type becomes "colli_COL", while
            // "Invoice" with type "A1" becomes "Invoice_A1". A null report throws here before any
            // database work.
            report = $"{report}_{(report.Equals(BillOfParcelsReport, StringComparison.OrdinalIgnoreCase) ? BillOfParcelsAttribute : documentType)}";

            using (new OpenConnectionContainer(this._clientContext.DbConnection))
            {
                using (var command = this._clientContext.DbConnection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = this.GetSelectPrinterSettingsCommand();
                    command.AppendStringParameter("Report", 50, report);
                    command.AppendInt16Parameter("ClientId", this._clientContext.ClientId);
                    command.AppendStringParameter("UserName", 128, this._clientContext.UserName);
                    command.AppendStringParameter("HostName", 128, hostName);

                    var row = command.ExecuteReader().AsEnumerable().FirstOrDefault();
                    // When there is no user- and host-specific entry, the same command is rerun
                    // with both set to "*". Null is returned only if that also finds nothing.
                    if (row == null)
                    {
                        command.SetParameterValue("UserName", "*");
                        command.SetParameterValue("HostName", "*");

                        row = command.ExecuteReader().AsEnumerable().FirstOrDefault();
                        if (row == null)
                        {
                            return null;
                        }
                    }

                    var printer = new Printer
                    {
                        FirstPagePrinterName = row.GetNullableString("Drucker") ?? string.Empty,
                        FirstPagePaperBin = row.GetNullableString("Papierschacht1") ?? string.Empty,
                        FollowingPagesPrinterName = row.GetNullableString("Drucker2") ?? string.Empty,
                        FollowingPagesPaperBin = row.GetNullableString("Papierschacht2") ?? string.Empty,
                        LastPagePrinterName = row.GetNullableString("Drucker3") ?? string.Empty,
                        LastPagePaperBin = row.GetNullableString("Papierschacht3") ?? string.Empty,
                        Copies = row.GetInt16("Kopien")
                    };

                    // A Margin is set only when at least one margin column has a value, and
                    // missing sides become zero. For example, RandLinks 5 with the rest null gives
                    // Margin(5, 0, 0, 0).
                    if (!row.IsDBNull("RandLinks") ||
                        !row.IsDBNull("RandRechts") ||
                        !row.IsDBNull("RandOben") ||
                        !row.IsDBNull("RandUnten"))
                    {
                        printer.Margin = new Margin(
                            row.GetNullableDecimal("RandLinks").GetValueOrDefault(),
                            row.GetNullableDecimal("RandRechts").GetValueOrDefault(),
                            row.GetNullableDecimal("RandOben").GetValueOrDefault(),
                            row.GetNullableDecimal("RandUnten").GetValueOrDefault());
                    }

                    return printer;
                }
            }
        }

        protected abstract string GetSelectPrinterSettingsCommand();
    }
}
