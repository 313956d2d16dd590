/*
 * Describes one licensed product; a null expiry date counts as never expiring.
 */
using System;

namespace jalteza.Common.Licensing
{
	public class LicenseItem
	{
		public License License { get; set; }
		public int ProductCode { get; set; }
		public string ProductDescription { get; set; }
		public DateTime? ExpiryDate { get; set; }
		public int? Count { get; set; }
	}
}
