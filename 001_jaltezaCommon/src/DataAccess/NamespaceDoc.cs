/*
 * An empty internal class with no members, placed in the DataAccess namespace.
 */
namespace jalteza.Common.DataAccess
{
    internal class NamespaceDoc { }
}
