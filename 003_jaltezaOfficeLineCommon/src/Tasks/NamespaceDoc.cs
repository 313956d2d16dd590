/*
 * Declares one empty, memberless internal class in each of three namespaces.
 */
namespace jalteza.OfficeLine.Common.Tasks
{
    internal class NamespaceDoc
    {
    }
}

namespace jalteza.OfficeLine.Common.Interop
{
    internal class NamespaceDoc
    {
    }
}

namespace jalteza.OfficeLine.Common.Email
{
    internal class NamespaceDoc
    {
    }
}
