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
        BookOnLastOpenPeriod = 2,

        /// <summary>
        /// Same as <see cref="Inactive"/>.
        /// </summary>
        No = Inactive,

        /// <summary>
        /// Same as <see cref="BookOnCurrentPeriod"/>.
        /// </summary>
        Current = BookOnCurrentPeriod,

        /// <summary>
        /// Same as <see cref="BookOnCurrentPeriod"/>.
        /// </summary>
        ToCurrent = BookOnCurrentPeriod,

        /// <summary>
        /// Same as <see cref="BookOnLastOpenPeriod"/>.
        /// </summary>
        NextOpenPeriod = BookOnLastOpenPeriod,

        /// <summary>
        /// Same as <see cref="BookOnLastOpenPeriod"/>.
        /// </summary>
        ToLastOpen = BookOnLastOpenPeriod
    }
}
