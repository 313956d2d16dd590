using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Documents
{
    /// <summary>
    /// The department types of documents (4000 = sales document, 4100 = purchase document).
    /// </summary>
    internal static class DocumentType
    {
        /// <summary>
        /// A sales document.
        /// </summary>
        public const Erfassungsart SalesDocument = (Erfassungsart)4000;

        /// <summary>
        /// A purchase document.
        /// </summary>
        public const Erfassungsart PurchaseDocument = (Erfassungsart)4100;
    }
}
