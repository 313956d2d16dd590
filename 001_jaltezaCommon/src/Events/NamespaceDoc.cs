/*
 * An empty internal class with no members, placed in the Events namespace.
 */
namespace jalteza.Common.Events
{
    internal class NamespaceDoc { }
}
