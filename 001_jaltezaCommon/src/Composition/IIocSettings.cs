/*
 * Settings contract that pairs a module with an array of assembly name patterns.
 */
namespace jalteza.Common.Composition
{
    public interface IIocSettings
    {
        Modules Module { get; }
        string[] AssemblyPatterns { get;}
    }
}
