namespace jalteza.Common.Data.Logging
{
    /// <summary>
    /// Holds no code; it gives the namespace a type so it exists in the assembly.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
