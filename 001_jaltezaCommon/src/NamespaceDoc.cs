/*
 * Declares an empty internal class in jalteza.Common with no members.
 */
namespace jalteza.Common
{
    internal class NamespaceDoc
    {
    }
}
