namespace jalteza.OfficeLine.Common.Data
{
    /// <summary>
    /// The data of an addition (surcharge) that a document addition is built from.
    /// </summary>
    public class AdditionInfo
    {
        /// <summary>
        /// Gets or sets the addition id.
        /// </summary>
        public int AdditionId { get; set; }

        /// <summary>
        /// Gets or sets the addition type.
        /// </summary>
        public string AdditionType { get; set; }

        /// <summary>
        /// Gets or sets the proceeds code.
        /// </summary>
        public string ProceedsCode { get; set; }

        /// <summary>
        /// Gets or sets the impersonal account.
        /// </summary>
        public string ImpersonalAccount { get; set; }
    }
}
