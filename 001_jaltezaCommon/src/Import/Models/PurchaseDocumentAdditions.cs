/*
 * Concrete purchase addition list that DocumentData can create through its new() constraint.
 */
namespace jalteza.Common.Import.Models
{
    public class PurchaseDocumentAdditions : DocumentAdditions<PurchaseDocumentAddition>
    {
    }
}
