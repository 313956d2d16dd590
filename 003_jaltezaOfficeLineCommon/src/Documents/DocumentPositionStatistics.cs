/*
 * Ties the shared statistics type to a document-engine position and takes the position id from the
 * position's handle, giving 0 when no position is set.
 */
using jalteza.Common.Documents;
using Sagede.OfficeLine.Wawi.BelegEngine;

namespace jalteza.OfficeLine.Common.Documents
{
    public class DocumentPositionStatistics : global::jalteza.Common.Documents.DocumentPositionStatistics
    {
        public override int DocumentPositionId
        {
            get
            {
                return DocumentPosition?.Handle ?? 0;
            }
        }

        public BelegPosition DocumentPosition { get; set; }
    }
}
