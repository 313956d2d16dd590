/*
 * Holds one data issue for COM clients as plain settable properties. It also exposes a typed
 * category read from a string property.
 */
using System;
using System.Runtime.InteropServices;
using jalteza.DataIssue.Resources;

namespace jalteza.Common.Interop.Events
{
	[ComVisible(true)]
	[Guid("90818D8F-A3FE-4ACC-AEFA-18341BBA4773")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DataIssue : IDataIssue
	{
		public short ClientId { get; set; }
		public Modules Module { get; set; }

		public Category InternalCategory
		{
			get
			{
				// The match ignores case. A null or unknown name falls back to the enum's default
				// value, and a numeric string is accepted as is.
				if (!Enum.TryParse(InternalCategoryString, true, out Category value))
				{
					return default(Category);
				}

				return value;
			}
		}
		public string InternalCategoryString { get; set; }
		public string InternalReferenceKey { get; set; }
		public string Category { get; set; }
		public string ReferenceType { get; set; }
		public string Reference { get; set; }
		public string Description { get; set; }
		public DateTime CreationDate { get; set; }
		public DateTime LastUpdateDate { get; set; }
		public int UpdateCount { get; set; }
		public string Severity { get; set; }
	}
}
