/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace jalteza.Common.Soap.Extensions
{
    class NamespaceDoc
    {
        public NamespaceDoc() { }
    }
}
