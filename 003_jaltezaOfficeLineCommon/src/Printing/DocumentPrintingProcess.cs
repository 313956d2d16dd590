/*
 * Builds a DocumentPrintJob for a saved document from its print record items, and marks printed
 * items through the print record repository. CreatePrintJob first loads the document info and
 * rejects unsaved documents. It then sets the language and closing-invoice flag, translates the
 * document type when the language isn't "D", and formats the document number. For each record it
 * resolves a Report and builds a PrintDocument with a caption. The Report comes from the dotted
 * BerichtName under extended printing, otherwise from the Druckbelege tables. A printer found in
 * the printer settings repository replaces the PrintDocument's default printer.
 */
using System;
using System.Collections.Generic;
using Sagede.OfficeLine.Data.Devices.Main;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Wawi.Tools;
using jalteza.Common.Data.Extensions;
using jalteza.OfficeLine.Common.Printing.Data;

namespace jalteza.OfficeLine.Common.Printing
{
	class DocumentPrintingProcess
	{
		readonly IOfficeLineClientContext _clientContext;
		readonly IDocumentRepository _documentRepository;
		readonly IPrintingRepository _printingRepository;
		readonly IDocumentPrintRecordRepository _documentPrintRecordRepository;
		readonly IPrinterSettingsRepository _printerSettingsRepository;

		public DocumentPrintingProcess(
			IOfficeLineClientContext clientContext,
			IDocumentRepository documentRepository,
			IPrintingRepository printingRepository,
			IDocumentPrintRecordRepository documentPrintRecordRepository,
			IPrinterSettingsRepository printerSettingsRepository)
		{
			_clientContext = clientContext;
			_documentRepository = documentRepository;
			_printingRepository = printingRepository;
			_documentPrintRecordRepository = documentPrintRecordRepository;
			_printerSettingsRepository = printerSettingsRepository;
		}

		public DocumentPrintJob CreatePrintJob(int documentId, Erfassungsart departmentType, 
			IEnumerable<DruckbelegeKennzeichenItem> documentPrintRecords, string hostName)
		{
			var documentInfo = _documentRepository.GetDocumentInfo(documentId, departmentType);

			// Missing info, or a SaveStatus other than 2, returns null rather than an empty job,
			// so callers must check for null.
			if(documentInfo == null || documentInfo.GetNullableInt32("SaveStatus") != 2)
				return null;

			var printJob = new DocumentPrintJob(documentId, departmentType)
			{
				Language = documentInfo.GetNullableString("Sprache") ?? "D",
				IsSalesClosingInvoice = _documentRepository.IsDocumentSalesClosingInvoice(departmentType, documentInfo.GetString("Belegkennzeichen"))
			};

			var documentType = documentInfo.GetNullableString("Belegart");

			if(printJob.Language != "D")
				documentType = Translate(printJob.Language, documentType);

			// Year and number come from Belegjahr and Belegnummer and are formatted differently
			// for sales and purchasing.
			var documentNumber = departmentType.FormatDocumentNumber(_clientContext, 
				documentInfo.GetInt16("Belegjahr"), documentInfo.GetInt32("Belegnummer"));

			foreach(var printDocument in documentPrintRecords)
			{
				var document = CreatePrintDocument(printJob, printDocument, documentType, documentNumber);
				// Records whose report cannot be resolved are skipped silently, so a job can hold
				// fewer documents than there were records.
				if (document != null)
				{
					// Looked up by report variation, Belegkennzeichen and host name. A null result
					// keeps the default Printer created by the PrintDocument constructor.
					document.Printer = GetPrinterByOfficeLineSettings(document.Report.Variation, documentInfo.GetString("Belegkennzeichen"), hostName) ?? document.Printer;
					printJob.PrintDocuments.Add(document);
				}
			}

			return printJob;
		}

		PrintDocument CreatePrintDocument(DocumentPrintJob printJob, DruckbelegeKennzeichenItem documentPrintRecord, string documentType, string documentNumber)
		{
			var report = _printingRepository.IsExtendedPrintingEnabled
				? GetReportByExtendedPrinting(documentPrintRecord, printJob.DepartmentType)
				: GetReportByClassicPrinting(documentPrintRecord.Druckbeleg, printJob.DepartmentType);

			if(report == null)
			{
				return null;
			}

			var reportName = report.ReportDescription;

			if(printJob.Language != "D")
			{
				reportName = Translate(printJob.Language, reportName);
			}

			return new PrintDocument(documentPrintRecord.Druckbeleg, report)
			{
				DocumentCaption = documentType + " - " + reportName + " " + documentNumber,
				Copies = documentPrintRecord.ExemplareValue,
				IsBatchPrinting = documentPrintRecord.Druckkennzeichen == (short)PrintingState.Druckstapel,
				PrintingIndex = documentPrintRecord.Druckindex,
				ReportName = documentPrintRecord.BerichtName
			};
		}

		/// <summary>
		/// "X.Y.Z" becomes report X, an empty description, partner Y and solution Z. BerichtName
		/// needs at least three dot-separated parts, or indexing throws; any extra parts are
		/// ignored.
		/// </summary>
		static Report GetReportByExtendedPrinting(DruckbelegeKennzeichenItem documentPrintRecord, 
			Erfassungsart departmentType)
		{
			var reportDetails = documentPrintRecord.BerichtName.Split('.');
 
			return new Report(departmentType, reportDetails[0], string.Empty, reportDetails[1], reportDetails[2]);
		}

		/// <summary>
		/// First tries the client's own Druckbelege entry. If there is none, it uses DruckbelegeD
		/// for Germany or Austria; any other country returns null.
		/// </summary>
		Report GetReportByClassicPrinting(short printDocumentId, Erfassungsart departmentType)
		{
			var info = _clientContext.Client.MainDevice.Entities.Druckbelege.GetItem(printDocumentId, (short)departmentType);
			if(info != null)
				return new Report(departmentType,info.Report, info.Bezeichnung, info.PartnerId, info.LoesungId);

			if(_clientContext.Client.CountryId == (int)LandId.Deutschland)
			{
				var defaultInfo = _clientContext.Client.MainDevice.Entities.DruckbelegeD.GetItem(printDocumentId, (short)departmentType);
				if(defaultInfo != null)
					return new Report(departmentType, defaultInfo.Report, defaultInfo.Bezeichnung, defaultInfo.PartnerId, defaultInfo.LoesungId);
			}
			else if(_clientContext.Client.CountryId == (int)LandId.Österreich)
			{
				var defaultInfo = _clientContext.Client.MainDevice.Entities.DruckbelegeD.GetItem(printDocumentId, (short)departmentType);
				if(defaultInfo != null)
					return new Report(departmentType, defaultInfo.Report, defaultInfo.Bezeichnung, defaultInfo.PartnerId, defaultInfo.LoesungId);
			}
			return null;

		}

		Printer GetPrinterByOfficeLineSettings(string report, string documentType, string hostName)
		{
			return _printerSettingsRepository.GetPrinterSettings(report, documentType, hostName);
		}

		string Translate(string language, string text)
		{
			// Callers also check the language, so this check only matters for direct calls.
			if(language != "D")
				return _clientContext.Client.TranslationService.GetTranslation(language, text);

			return text;
		}

		internal void SetPrintDocumentStateAsPrinted(int documentId, Erfassungsart departmentType, short printDocumentId, short printingIndex, string reportName)
		{
			_documentPrintRecordRepository.SetStateAsPrinted(documentId, departmentType, printDocumentId, printingIndex, reportName);
		}
	}
}
