/*
 * Contract that lets a module register its types through a module registrar.
 */
namespace jalteza.Common.Composition
{
    public interface IModuleInit
    {
        void InitializeComposition(IModuleRegistrar registrar);
    }
}
