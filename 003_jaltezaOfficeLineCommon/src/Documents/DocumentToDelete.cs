/*
 * Pairs a document ID with its Erfassungsart; only this assembly can set the type.
 */
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Documents
{
    internal class DocumentToDelete
    {
        public int DocumentId { get; set; }

        public Erfassungsart DocumentType { get; internal set; }
    }
}
