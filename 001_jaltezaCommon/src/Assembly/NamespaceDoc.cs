namespace jalteza.Common.Assembly
{
    /// <summary>
    /// The <see cref="jalteza.Common.Assembly"/> namespace exposes helpers that create instances from assemblies by reflection.
    /// </summary>
    internal class NamespaceDoc
    { }
}
