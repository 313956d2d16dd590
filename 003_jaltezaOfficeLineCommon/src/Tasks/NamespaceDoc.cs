namespace Tasks
{
    /// <summary>
    /// Empty holder class; it gives the namespace a type so it exists in the assembly and can carry
    /// its own documentation.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}

namespace Interop
{
    internal class NamespaceDoc
    {
    }
}

namespace Email
{
    internal class NamespaceDoc
    {
    }
}
