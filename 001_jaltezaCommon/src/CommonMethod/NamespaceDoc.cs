using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("jalteza.WinForm")]
[assembly: InternalsVisibleTo("jalteza.Common.CommonMethod.Test")]

namespace jalteza.Common.CommonMethod
{
	/// <summary>
	/// Namespace documentation for this class library.
	/// Just write <doc> comments as usual.
	/// </doc>
	class NamespaceDoc { }
}
