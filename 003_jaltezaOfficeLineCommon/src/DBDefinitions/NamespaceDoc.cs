// PropertyManager.cs imports these two namespaces; each gets a type so that it exists in the
// assembly. The table name KHKMandanten used there (nameof) comes from the SDK namespace
// Sagede.OfficeLine.Data.Main, which PropertyManager.cs imports as well; a second class of that
// name here would make nameof(KHKMandanten) ambiguous (CS0104).
namespace jalteza.OfficeLine.Common.DBDefinitions
{
    /// <summary>
    /// Holds no code; it only makes the namespace exist in the assembly.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}

namespace jalteza.OfficeLine.Common.DB
{
    /// <summary>
    /// Holds no code; it only makes the namespace exist in the assembly.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
