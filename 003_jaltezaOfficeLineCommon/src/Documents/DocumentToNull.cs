/*
 * Carries a document id together with a reason text, and has no behavior.
 */
namespace jalteza.OfficeLine.Common.Documents
{
    public class DocumentToNull
    {
        public int DocumentId { get; set; }
        public string Reason { get; set; }
    }
}
