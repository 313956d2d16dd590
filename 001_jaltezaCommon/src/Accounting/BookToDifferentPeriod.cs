using System;

namespace jalteza.Common.Accounting
{
    /// <summary>
    /// Marked as flags, but BookOnCurrentPeriod and BookOnLastOpenPeriod exclude each other in
    /// meaning; combining them gives 3, which has no named member.
    /// </summary>
    [Flags]
    public enum BookToDifferentPeriod
    {
        /// <summary>
        /// Zero means booking into a different period is switched off.
        /// </summary>
        Inactive = 0,

        /// <summary>
        /// Buchung im aktuellem Zeitraum
        /// </summary>
        BookOnCurrentPeriod = 1,

        /// <summary>
        /// Buchung im letzten offenen Zeitraum
        /// </summary>
        BookOnLastOpenPeriod = 2
    }
}
