/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace jalteza.Common.ShippingCostsCalculation
{
    class NamespaceDoc
    {
        public NamespaceDoc() { }
    }
}
