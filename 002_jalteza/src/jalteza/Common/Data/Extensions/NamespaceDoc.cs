namespace jalteza.Common.Data.Extensions.DataReaderExtensions
{
    /// <summary>
    /// Holds no code; it gives the namespace a type so it exists in the assembly.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}

namespace jalteza.Common.Data.Extensions.DataSourceFactoryExtensions
{
    /// <summary>
    /// Holds no code; it gives the namespace a type so it exists in the assembly.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
