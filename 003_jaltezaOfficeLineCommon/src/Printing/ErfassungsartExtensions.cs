/*
 * Maps an Erfassungsart to its sales or purchasing table name, formatted document number and
 * report prefix. Each method treats Verkauf as sales and every other value as purchasing.
 */
using Sagede.OfficeLine.Wawi.Tools;
using jalteza.OfficeLine.Common.Printing.Data;

namespace jalteza.OfficeLine.Common.Printing
{
	static class ErfassungsartExtensions
	{
		public static string GetTableName(this Erfassungsart departmentType)
		{
			if(departmentType != Erfassungsart.Verkauf)
				return "KHKEKBelege";

			return "KHKVKBelege";
		}

		public static string FormatDocumentNumber(this Erfassungsart departmentType, IOfficeLineClientContext clientContext, short documentYear, int documentNumber)
		{
			if(departmentType != Erfassungsart.Verkauf)
				return clientContext.Client.WawiMethods.FormatBelegnummerEK(documentYear, documentNumber);

			// The ref arguments are this method's own parameter copies, so the caller's year and
			// number are never changed.
			return clientContext.Client.WawiMethods.FormatBelegnummer(ref documentYear, ref documentNumber);
		}

		public static string GetReportPrefix(this Erfassungsart departmentType)
		{
			if(departmentType != Erfassungsart.Verkauf)
				return "rptEK";

			return "rptVK";
		}
	}
}
