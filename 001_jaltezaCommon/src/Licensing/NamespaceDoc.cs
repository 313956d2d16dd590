using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("jalteza.Common.License")]
[assembly: InternalsVisibleTo("jalteza.WinForm")]
[assembly: InternalsVisibleTo("jalteza.Common.Test")]

namespace jalteza.Common.Licensing
{
    /// <summary>
    /// Namespace documentation for this class library.
    /// Just write <doc> comments as usual.
    /// </doc>
    class NamespaceDoc { }
}
