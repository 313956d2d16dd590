/*
 * Abstract base for custom logic that runs against a context passed by reference.
 */
namespace jalteza.Common.CommonMethod
{
    public abstract class CommonMethodBase
    {
        public abstract void Execute(ref CommonMethodContext context);
    }
}
