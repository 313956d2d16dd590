/*
 * Holds the outcome of a booking assignment search: whether it matched, which search method
 * matched, and the account, invoice, memo and payment condition found.
 */
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common
{
  [ComVisible(false)]
  public class BookingAssignmentSearchResult
  {
    public bool Found { get; set; }
    public BookingAssignmentSearchMethods MatchedSearch { get; set; }
    public string AccountId { get; set; }
    public string OpenInvoiceNumber { get; set; }
    public string OpenInvoiceAssignmentMemo { get; set; }
    public string PaymentCondition { get; set; }
  }
}
