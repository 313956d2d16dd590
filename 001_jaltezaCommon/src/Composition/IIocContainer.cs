using System;

namespace jalteza.Common.Composition
{
    /// <summary>
    /// Resolution side of the container; disposing it also ends the lifetime of the instances it
    /// created.
    /// </summary>
    public interface IIocContainer : IDisposable
    {
        /// <summary>
        /// Erzeugt Instanz des Objekts und übergibt allen verlangten Abhängigkeiten entsprechende Instanzen.
        /// </summary>
        /// <returns>Instanz des Objekts.</returns>
        T Resolve<T>();

        /// <summary>
        /// Erzeugt Instanz des Objekts und übergibt allen verlangten Abhängigkeiten entsprechende Instanzen.
        /// </summary>
        /// <param name="type">Typ des anzufordernden Objekts.</param>
        /// <returns>Instanz des Objekts.</returns>
        T Resolve<T>(Type type);

        /// <summary>
        /// Non-generic form for callers that know the type only at run time; the result must be
        /// cast by the caller.
        /// </summary>
        object Resolve(Type type);
    }
}
