/*
 * Holds one document's print job: its id, department type, language, print flags, and a
 * PrintDocument list that DocumentPrintingProcess.CreatePrintJob fills. The list starts empty, and
 * DocumentId and the list reference are fixed after construction.
 */
using System.Collections.Generic;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Printing
{
	public class DocumentPrintJob
	{
		public DocumentPrintJob(int documentId, Erfassungsart departmentType)
		{
			DocumentId = documentId;
			DepartmentType = departmentType;
			PrintDocuments = new List<PrintDocument>();
		}

		public int DocumentId { get; private set; }
		public Erfassungsart DepartmentType { get; set; }
		public string Language { get; set; }
		public bool IsInfoPrint { get; set; }
		public bool IsArchivPrint { get; set; }
		public int ChangeNumber { get; set; }
		public bool IsSalesClosingInvoice { get; set; }
		public IList<PrintDocument> PrintDocuments { get; private set; }
	}
}
