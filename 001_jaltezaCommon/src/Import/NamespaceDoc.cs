/*
 * Empty internal class declaring no members and holding no state.
 */
namespace jalteza.Common.Import
{
    internal class NamespaceDoc
    {
    }
}
