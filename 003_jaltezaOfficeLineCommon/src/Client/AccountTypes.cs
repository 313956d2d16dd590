namespace jalteza.OfficeLine.Common.Client
{
    /// <summary>
    /// Types for different accounts
    /// </summary>
    public enum AccountTypes
    {
        /// <summary>
        /// Debitor account
        /// </summary>
        Debitor,

        /// <summary>
        /// Creditor account
        /// </summary>
        Creditor
    }
}
