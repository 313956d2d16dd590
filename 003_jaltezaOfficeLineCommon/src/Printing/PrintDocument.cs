/*
 * Describes one printable document and its printer setup. A PrintDocument pairs a print record id
 * with a Report and starts with NoSelection true and a default Printer. DocumentPrintingProcess
 * then fills in the caption, copies, index and report name, and may replace the Printer. Printer
 * holds printer names and paper bins for the first, following and last pages, all empty by
 * default, with Copies 1 and Margin null until set.
 */
namespace jalteza.OfficeLine.Common.Printing
{
	public class Margin
	{
		public Margin(decimal left, decimal right, decimal top, decimal bottom)
		{
			Left = left;
			Right = right;
			Top = top;
			Bottom = bottom;
		}

		public decimal Left { get; set; }
		public decimal Right { get; set; }
		public decimal Top { get; set; }
		public decimal Bottom { get; set; }
	}

	public class PrintDocument
	{
		public PrintDocument(short id, Report report)
		{
			Id = id;
			Report = report;
			Printer = new Printer();
			NoSelection = true;
		}

		public short Id { get; set; }
		public short? PrintingIndex { get; set; }
		public string ReportName { get; set; }
		public string DocumentCaption { get; set; }
		public Report Report { get; }
		public Printer Printer { get; set; }
		public bool NoSelection { get; set; }
		/// <summary>
		/// Taken from the print record and kept separately from Printer.Copies.
		/// </summary>
		public int Copies { get; set; }

		/// <summary>
		/// Set from the record's Druckstapel flag by DocumentPrintingProcess.
		/// </summary>
		internal bool IsBatchPrinting { get; set; }
	}

	public class Printer
	{
		public Printer()
		{
			FirstPagePrinterName = string.Empty;
			FirstPagePaperBin = string.Empty;
			FollowingPagesPrinterName = string.Empty;
			FollowingPagesPaperBin = string.Empty;
			LastPagePrinterName = string.Empty;
			LastPagePaperBin = string.Empty;
			Copies = 1;
		}

		public string FirstPagePrinterName { get; set; }
		public string FirstPagePaperBin { get; set; }
		public string FollowingPagesPrinterName { get; set; }
		public string FollowingPagesPaperBin { get; set; }
		public string LastPagePrinterName { get; set; }
		public string LastPagePaperBin { get; set; }
		public Margin Margin { get; set; }
		public int Copies { get; set; }
	}
}
