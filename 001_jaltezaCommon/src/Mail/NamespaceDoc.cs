/*
 * Empty class with no members, visible only inside its assembly.
 */
namespace jalteza.Common.Mail
{
    class NamespaceDoc { }
}
