/*
 * Carries the outcome of one booking attempt: either success with a booking id, or failure with an
 * error pairing a source and a description. Success sets the flag and id, Fail clears them and
 * stores a new error, and the static Failure builds a result that already holds an error. The open
 * item search result is attached separately and is left untouched by Success and Fail.
 */
namespace jalteza.OfficeLine.Common.Financial
{
    public class AccountingError
    {
        internal AccountingError(AccountingErrorSource source, string description)
        {
            Source = source;
            Description = description;
        }

        public AccountingErrorSource Source { get; }

        public string Description { get; }
    }

    public class AccountingResult
    {
        internal AccountingResult()
        {
        }

        /// <summary>
        /// SuccessfulBooked keeps its default false here, so a result built with an error reads as
        /// not booked.
        /// </summary>
        internal AccountingResult(AccountingError error)
        {
            Error = error;
        }

        public bool SuccessfulBooked { get; private set; }

        public int? BookingId { get; private set; }

        public BookingAssignmentSearchResult OpenItemSearchResult { get; private set; }

        public AccountingError Error { get; private set; }

        internal void SetOpenItemSearchResult(BookingAssignmentSearchResult openItemSearchResult)
        {
            OpenItemSearchResult = openItemSearchResult;
        }

        internal void Success(int bookingId)
        {
            SuccessfulBooked = true;
            BookingId = bookingId;
        }

        /// <summary>
        /// Resets BookingId to null, so a result first marked successful and then failed does not
        /// keep a stale id.
        /// </summary>
        internal void Fail(AccountingErrorSource errorSource, string errorDescription)
        {
            SuccessfulBooked = false;
            BookingId = null;
            Error = new AccountingError(errorSource, errorDescription);
        }

        internal static AccountingResult Failure(AccountingErrorSource errorSource, string errorDescription)
        {
            return new AccountingResult(new AccountingError(errorSource, errorDescription));
        }
    }
}
