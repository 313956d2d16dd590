using System.Collections.Generic;
using System.Runtime.InteropServices;
using jalteza.Common.CommonMethod.Results;

namespace jalteza.Common.CommonMethod.Interfaces
{
    /// <summary>
    /// Allgemeines Result.
    /// </summary>
    public interface ICommonMethodResult
    {
        /// <summary>
        /// Übergabeparameter oder Rückgabe, kann beliebig sein.
        /// </summary>
        object Parameter { get; }

        /// <summary>
        /// Meldungstext.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gibt an ob ein Fehler vorliegt.
        /// </summary>
        bool HasError { get; }

        /// <summary>
        /// Prozessabbruch möglich?
        /// </summary>
        bool Cancelable { get; }

        /// <summary>
        /// Prozessabbruch.
        /// </summary>
        bool Cancel { get; }
    }

    /// <summary>
    /// Unlike ICommonMethodResult, this result carries named parameters and cannot cancel the
    /// process; it is hidden from COM.
    /// </summary>
    [ComVisible(false)]
    public interface IErpCommonMethodResult
    {
        /// <summary>
        /// Übergabeparameter/Rückgabeparameter
        /// </summary>
        Dictionary<string, object> Parameters { get; }

        /// <summary>
        /// Nachricht vom Aufruf
        /// </summary>
        string Message { get; }

        /// <summary>
        /// TRUE: Interne Ausnahme abgefangen, Message beinhaltet den Fehler
        /// </summary>
        bool HasError { get; }
    }
}
