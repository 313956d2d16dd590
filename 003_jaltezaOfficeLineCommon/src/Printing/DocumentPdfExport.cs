/*
 * Renders a document's reports to PDF, plus an XML file when one is produced, and returns them as
 * in-memory streams through a report viewer view model. The public entry points choose which
 * reports to render. With extended printing enabled, they use the report names of a print process;
 * otherwise they use the print documents of the default or a given PDF print process. Every path
 * ends in the private ExportAsync. That method builds named parameters and points the standard
 * printer at a temporary PDF file. It then starts the print and polls until the job is printed,
 * fails, or passes 120 seconds, then copies the produced files into memory and deletes them.
 * Failures are returned inside the DocumentPdf rather than thrown, and the subclass's IsVk flag is
 * passed to every repository lookup.
 */
using System;
using System.Security;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Shared;
using Sagede.Shared.RealTimeData.Common;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Sagede.Core.Tools;
using jalteza.Common.Threading;
using jalteza.OfficeLine.Common.Printing.Data;

namespace jalteza.OfficeLine.Common.Printing
{
	abstract class DocumentPdfExport
	{
		/// <summary>
		/// ApplicationId and Language are passed to PrintReport; ApplicationId and ApplicationTitle
		/// also feed the application info lookup, and ServiceName becomes one segment of the
		/// reporting endpoint path.
		/// </summary>
		const string ApplicationId = "Abf";
		const string ApplicationTitle = "ol";
		const string ServiceName = "ControlCenterData";
		const string Language = "de";

		readonly IOfficeLineClientContext _clientContext;
		readonly IPrintingRepository _printingRepository;

		protected DocumentPdfExport(IOfficeLineClientContext clientContext, IPrintingRepository printingRepository)
		{
			_clientContext = clientContext;
			_printingRepository = printingRepository;
		}

		/// <summary>
		/// Forwarded to every repository call that resolves print processes, print documents or
		/// printing info, so one subclass instance only ever exports one side.
		/// </summary>
		protected abstract bool IsVk { get; }

		public IList<DocumentPdf> ExportPrintDocuments(int documentId)
		{
			// The flag is read again on every call, so classic and extended paths can switch
			// between calls without recreating this object.
			if(!_printingRepository.IsExtendedPrintingEnabled)
				return ExportPrintDocumentsClassicPrinting(documentId);

			return ExportPrintDocumentsExtendedPrinting(documentId);
		}

		IList<DocumentPdf> ExportPrintDocumentsExtendedPrinting(int documentId)
		{
			var printProcessId = _printingRepository.GetDefaultPrintProcessId(documentId, IsVk);

			// A document with no default print process yields an empty list, not an error.
			if(!printProcessId.HasValue)
				return new List<DocumentPdf>(0);

			return ExportPrintDocumentsExtendedPrinting(documentId, printProcessId.Value);
		}

		IList<DocumentPdf> ExportPrintDocumentsClassicPrinting(int documentId)
		{
			var printDocuments = _printingRepository.GetDefaultPrintingProcessPrintDocuments(documentId, IsVk);

			// ToList runs every export immediately, one after another, each waiting on its own
			// print before the next starts.
			return printDocuments.Select(pd => Export(documentId, pd)).ToList();
		}

		public IList<DocumentPdf> ExportPrintDocuments(int documentId, int? pdfPrintProcess)
		{
			// A null process id falls back to the document's default print process.
			if(!pdfPrintProcess.HasValue)
				return ExportPrintDocuments(documentId);
			
			if(!_printingRepository.IsExtendedPrintingEnabled)
				return ExportPrintDocumentsClassicPrinting(documentId, pdfPrintProcess.Value);

			return ExportPrintDocumentsExtendedPrinting(documentId, pdfPrintProcess.Value);
		}

		IList<DocumentPdf> ExportPrintDocumentsExtendedPrinting(int documentId, int printProcessId)
		{
			var reportNames = _printingRepository.GetReportNamesForPrintProcess(printProcessId);

			return reportNames.Select(reportName => ExportByReportName(documentId, reportName)).ToList();
		}

		IList<DocumentPdf> ExportPrintDocumentsClassicPrinting(int documentId, int pdfPrintProcess)

		{
			var printDocuments = _printingRepository.GetPdfPrintProcessPrintDocuments(pdfPrintProcess);

			return printDocuments.Select(pd => Export(documentId, pd)).ToList();
		}

		DocumentPdf ExportByReportName(int documentId, string reportName)
		{
			var printingInfo = _printingRepository.GetPrintingInfoForReportName(documentId, reportName, IsVk);

			// ExecuteSynchronous runs the first PrintReport call on the calling thread; .Result
			// then waits for the polling loop to finish.
			return ExportAsync(documentId, printingInfo, ExecuteSynchronous).Result;
		}

		public DocumentPdf Export(int documentId, string printDocument)
		{
			// Under extended printing the printDocument argument is treated as a report name.
			if(_printingRepository.IsExtendedPrintingEnabled)
				return ExportByReportName(documentId, printDocument);

			var printingInfo = _printingRepository.GetPrintingInfo(documentId, printDocument , IsVk);

			return ExportAsync(documentId, printingInfo, ExecuteSynchronous).Result;
		}

		public async Task<DocumentPdf> ExportAsync(int documentId, string printDocument)
		{
			if(_printingRepository.IsExtendedPrintingEnabled)
				return await ExportByReportNameAsync(documentId, printDocument);
			
			var printingInfo = _printingRepository.GetPrintingInfo(documentId, printDocument, IsVk);

			return await ExportAsync(documentId, printingInfo, ExecuteAsync);
		}

		public DocumentPdf Export(PrintingInfo printingInfo)
		{
			// The document id comes from the PrintingInfo itself rather than from a separate
			// argument.
			return ExportAsync(printingInfo.DocumentId, printingInfo, ExecuteSynchronous).Result;
		}

		public async Task<DocumentPdf> ExportByReportNameAsync(int documentId, string reportName)
		{
			var printingInfo = _printingRepository.GetPrintingInfoForReportName(documentId, reportName, IsVk);

			return await ExportAsync(documentId, printingInfo, ExecuteAsync);
		}

		/// <summary>
		/// executionTask decides where the initial PrintReport call runs (inline or as a new task).
		/// The result is always a DocumentPdf; its streams are null when no matching file appeared,
		/// and its exception holds the last error recorded.
		/// </summary>
		async Task<DocumentPdf> ExportAsync(int documentId, PrintingInfo printingInfo, Func<Action, Task> executionTask)
		{
			var namedParameters = CreateNamedParameters(printingInfo);
			// Declared outside the try blocks so the result can be built after any failure. The
			// OnError handler, the timeout and both catch blocks all write exception, and a later
			// write replaces an earlier one.
			Stream documentFileStream = null;
			Stream xmlFileStream = null;
			Exception exception = null;


			using(var viewModel = new ReportViewerViewModelAdapter())
			{
				try
				{
					var standardPrinterPath = RedirectOutputToTempPdf(namedParameters);
					string pdfFilePath = null;
					string xmlFilePath = null;

					// Found by reflection on the base type. If either this event or
					// SendEmailResult.OnSendEmail is missing, no handler is attached, and only the
					// temporary PDF path is used.
					var sendEmailEvent = viewModel.GetType().BaseType?.GetEvent("OnSendEmail");

					EventHandler<EventArgs<Exception>> onErrorHandler = (sender, eventArgs) => 
						exception = eventArgs.Value;
					viewModel.OnError += onErrorHandler;

					var emailResult = new SendEmailResult();
					var method = emailResult.GetType().GetMethod("OnSendEmail", BindingFlags.Instance | BindingFlags.Public);
					Delegate handler = null;

					
					if (method != null && sendEmailEvent != null)
					{
						// The handler is kept in a variable so the finally block can detach
						// exactly this delegate.
						handler = Delegate.CreateDelegate(sendEmailEvent.EventHandlerType, emailResult, method);
						sendEmailEvent.AddEventHandler(viewModel, handler);
					}

					try
					{
						viewModel.ReportName = printingInfo.Report;
						viewModel.ReportNamedParameters = namedParameters;
						viewModel.WaitForPrintCommand = true;

						var reportingEndpoint = GetReportingEndpoint();
						var userName = GetUserName();
						var password = GetPassword();

						using(NoSynchronizationContextScope.Enter())
						{
							// The first print call carries the endpoint, credentials and
							// parameters.
							await executionTask(() => viewModel.PrintReport(reportingEndpoint, userName, password, ApplicationId,
								printingInfo.Report, namedParameters, Language));

							Stopwatch sw = Stopwatch.StartNew();

							// Polls every 50 ms until HasErrors or Printed is set. After 120
							// seconds it records a TimeoutException and stops waiting, but still
							// tries to read whatever files exist.
							while(!viewModel.HasErrors && !viewModel.Printed)
							{
								if(sw.Elapsed.TotalSeconds > 120)
								{
									exception = new TimeoutException("ExportAsync timed out.");
									break;
								}
								// Whenever the view model reports ready and not printing, the
								// parameterless PrintReport is issued again.
								if(viewModel.ReadyForPrinting && !viewModel.Printing)
								{
									viewModel.PrintReport();
								}

								await Task.Delay(50);
							}
						}

						// Attachment names from the email event replace the temporary path. For
						// example, "x.pdf;x.xml" gives pdfFilePath x.pdf and xmlFilePath x.xml,
						// with the first match per extension winning.
						var outputFiles = string.IsNullOrEmpty(emailResult.AttachmentFilePath)
							? new[] { standardPrinterPath }
							: emailResult.AttachmentFilePath.Split(';');

						pdfFilePath = outputFiles.FirstOrDefault(path => IsFileType(path, ".pdf"));
						xmlFilePath = outputFiles.FirstOrDefault(path => IsFileType(path, ".xml"));

						if(pdfFilePath != null)
						{
							documentFileStream = FileToMemoryStream(pdfFilePath);
						}

						if(xmlFilePath != null)
						{
							xmlFileStream = FileToMemoryStream(xmlFilePath);
						}
					}
					catch(Exception ex)
					{
						exception = ex;
					}
					finally
					{
						// Files are deleted even after a failure, because their contents were
						// already copied into memory streams. Handlers are detached before the
						// using block disposes the view model.
						CleanUpFile(standardPrinterPath);
						CleanUpFile(pdfFilePath);
						CleanUpFile(xmlFilePath);
						viewModel.OnError -= onErrorHandler;
						if (handler != null)
						{
							sendEmailEvent.RemoveEventHandler(viewModel, handler);
						}
					}
				}
				catch(Exception ex)
				{
					exception = ex;
				}

				// The PDF and XML names share the caption with characters removed by FileNameApi;
				// the XML name is passed only when an XML stream exists.
				var documentFileName = FileNameApi.FileNameRemoveChars(printingInfo.ReportCaption);
				var fileName = $"{documentFileName}.pdf";
				var xmlFileName = $"{documentFileName}.xml";
				return new DocumentPdf(documentId, fileName, documentFileStream, xmlFileStream != null ? xmlFileName : null, xmlFileStream, exception);
			}
		}

		/// <summary>
		/// Used by the synchronous entry points: the action runs on the caller's thread and an
		/// already completed task is returned.
		/// </summary>
		private static Task ExecuteSynchronous(Action action) 
		{   
			action();
			return Task.CompletedTask;
		}

		/// <summary>
		/// Used by the async entry points: the action runs as a new task created by
		/// Task.Factory.StartNew.
		/// </summary>
		private static Task ExecuteAsync(Action action) => Task.Factory.StartNew(action);

		/// <summary>
		/// Joins the server info parts with "/". For example, Endpoint E, Application A and DataSet
		/// S give "E/A/ControlCenterData/S".
		/// </summary>
		string GetReportingEndpoint()
		{
			var parameters = new ParameterBag
			{
				StringValues =
				{
					["ApplicationId"] = ApplicationId,
					["ApplicationTitle"] = ApplicationTitle
				}
			};

			var serverContext = ApplicationContextProvider.GetApplicationInfoExt(_clientContext.Client, parameters, false).ServerInfo;

			return string.Join("/", serverContext.Endpoint, serverContext.Application, ServiceName, serverContext.DataSet);
		}

		string GetUserName()
		{
			// With integrated security an empty name is sent, together with an empty SecureString
			// from GetPassword.
			return !_clientContext.Client.Credential.UseIntegratedSecurity ? _clientContext.Client.Credential.Name : string.Empty;
		}

		SecureString GetPassword()
		{
			return !_clientContext.Client.Credential.UseIntegratedSecurity ? _clientContext.Client.Credential.Password : new SecureString();
		}

		/// <summary>
		/// The archive caption is the report caption plus " Export " plus a random token, so
		/// repeated exports of one report get distinct captions. The printer parameters start
		/// empty; $StandardPrinter is replaced later by RedirectOutputToTempPdf.
		/// </summary>
		NamedParameters CreateNamedParameters(PrintingInfo printingInfo)
		{
			var uniqueFileName = CreateUniqueAndValidFilename();
			var archivName = printingInfo.ReportCaption + " Export " + uniqueFileName;

			var namedParameters = new NamedParameters
			{
				CreateParameter("BelegHandle", printingInfo.DocumentId),
				CreateParameter("Erfassungsart", (int)printingInfo.DepartmentType),
				CreateParameter("Variante", printingInfo.Variation),
				CreateParameter("$Language", printingInfo.DocumentLanguage),
				CreateParameter("rpKopieText", printingInfo.IsCopy),
				CreateParameter("Infodruck", printingInfo.IsInfoPrint),
				CreateParameter("Archivdruck", printingInfo.IsArchivPrint),
				CreateParameter("AenderungsNr", printingInfo.ChangeNumber),
				CreateParameter("NoSelection", printingInfo.NoSelection),
				CreateParameter("rpConnId", printingInfo.ConnId),
				CreateParameter("rpCountry", printingInfo.ClientCountryId),
				CreateParameter("VKIstSchlussrechnungInErfassung", printingInfo.IsSalesClosingInvoice),
				CreateParameter("VESRMode", printingInfo.VesrMode),
				CreateParameter("$Caption", archivName),
				CreateParameter("$AccessCaption", archivName),
				CreateParameter("$StandardPrinter", string.Empty),
				CreateParameter("$PaperBin2Printer", string.Empty),
				CreateParameter("$PaperBin3Printer", string.Empty),
				CreateParameter("$Copies", 1),
				CreateParameter("SuppressNoDataMessage", -1),
				CreateParameter("SuppressAllMessages", -1)
			};

			// Only the extended printing path receives $AdvancedPrinterControlling.
			if(_printingRepository.IsExtendedPrintingEnabled)
				namedParameters.Add(CreateParameter("$AdvancedPrinterControlling", 1));

			return namedParameters;
		}

		/// <summary>
		/// String values are typed dtstrLL. The int and bool overloads below are typed
		/// dtstrInteger, with the value converted to text by ConversionHelper.
		/// </summary>
		static NamedParameter CreateParameter(string name, string value)
		{
			return new NamedParameter { Name = name, DataType = Sagede.Shared.RealTimeData.Common.Enumerations.DataTypeSimple.dtstrLL, Value = value };
		}

		static NamedParameter CreateParameter(string name, int value)
		{
			return new NamedParameter { Name = name, DataType = Sagede.Shared.RealTimeData.Common.Enumerations.DataTypeSimple.dtstrInteger, Value = ConversionHelper.ToString(value) };
		}

		static NamedParameter CreateParameter(string name, bool value)
		{
			return new NamedParameter { Name = name, DataType = Sagede.Shared.RealTimeData.Common.Enumerations.DataTypeSimple.dtstrInteger, Value = ConversionHelper.ToString(value) };
		}

		static string RedirectOutputToTempPdf(NamedParameters namedParameters)
		{
			// The random name with its dot removed, plus ".pdf", under the temp directory.
			var filePath = Path.Combine(Path.GetTempPath(), CreateUniqueAndValidFilename() + ".pdf");

			namedParameters.SetParameter("$StandardPrinter", new Uri(filePath).AbsoluteUri);

			return filePath;
		}

		/// <summary>
		/// Accepts null so the finally block can pass paths that were never set.
		/// </summary>
		static void CleanUpFile(string filePath)
		{
			if(filePath != null && File.Exists(filePath))
			{
				try
				{
					File.Delete(filePath);
				}
				catch
				{
					//Ignore failed attempts to clean up temporary files
				}
			}
		}

		static Stream FileToMemoryStream(string filePath)
		{
			// A missing or empty path yields null, which leaves the matching DocumentPdf stream
			// null.
			if(string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
				return null;

			var ms = new MemoryStream();
			// The file handle is closed before returning, so CleanUpFile can delete the file
			// afterwards.
			using(var file = File.OpenRead(filePath))
			{
				file.CopyTo(ms);
			}

			// Rewound so consumers read from the first byte.
			ms.Position = 0;

			return ms;
		}

		static string CreateUniqueAndValidFilename()
		{
			// For example, a random name "ab12cd34.efg" becomes "ab12cd34efg", which is safe to
			// use both as a file name and inside the archive caption.
			return Path.GetRandomFileName().Replace(".", "");
		}

		internal static bool IsFileType(string path, string extension)
		{
			// The path's extension is lowercased before comparing, so ".PDF" matches; the
			// extension argument must already be lowercase and include the dot.
			return Path.GetExtension(path).ToLower() == extension;
		}

		/// <summary>
		/// The target of the reflectively bound OnSendEmail handler; it keeps the attachment path
		/// string reported by the view model.
		/// </summary>
		sealed class SendEmailResult
		{
			public string AttachmentFilePath { get; private set; } = string.Empty;

			/// <summary>
			/// Both parameters are typed object, so CreateDelegate can bind this method to whatever
			/// event handler type the view model declares.
			/// </summary>
			public void OnSendEmail(object sender, object eventArgs)
			{
				// The property is read by name through reflection; if it is absent, or its value
				// is null, AttachmentFilePath stays empty.
				var prop = eventArgs.GetType().GetProperty("AttachementFileNames");
				if (prop != null)
				{
					AttachmentFilePath = prop.GetValue(eventArgs)?.ToString() ?? string.Empty;
				}
			}
		}
	}
}
