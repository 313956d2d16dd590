using System;

namespace jalteza.Common.Composition
{
    /// <summary>
    /// Registration side of the container, kept apart from resolution so modules can register types
    /// without resolving them.
    /// </summary>
    public interface IIocRegistrar
    {
        /// <summary>
        /// Registriert ein Objekt innerhalb des Containers.
        /// </summary>
        /// <typeparam name="TFrom">Typ des Objekts über das aufgelöst werden soll.</typeparam>
        /// <typeparam name="TTo">Zu erzeugendes Objekt bei auflösen.</typeparam>
        void RegisterType<TFrom, TTo>() where TTo : TFrom;

        /// <summary>
        ///   Registriert ein Objekt innerhalb des Containers.
        /// </summary>
        /// <param name="typeFrom"> System.Type des Objekts über das aufgelöst werden soll. </param>
        /// <param name="typeTo"> Typ des zu erzeugenden Objekts bei auflösen. </param>
        void RegisterType(Type typeFrom, Type typeTo);

        /// <summary>
        /// Registriert ein Objekt innerhalb des Containers mit Konstruktorsignatur. 
        /// </summary>
        /// <typeparam name="TFrom">Typ des Objekts über das aufgelöst werden soll.</typeparam>
        /// <typeparam name="TTo">Zu erzeugendes Objekt bei auflösen.</typeparam>
        /// <param name="constructorParameterTypes">Parametertypen des Konstruktors.</param>
        void RegisterTypeByConstructor<TFrom, TTo>(params Type[] constructorParameterTypes) where TTo : TFrom;

        /// <summary>
        /// Registers an existing object, so every resolve of TInterface returns that same instance
        /// and not a new one.
        /// </summary>
        void RegisterInstance<TInterface, TImplementiation>(TImplementiation instance)
            where TImplementiation : class, TInterface;
    }
}
