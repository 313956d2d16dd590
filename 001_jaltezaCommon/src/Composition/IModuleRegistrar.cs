/*
 * Extends IIocRegistrar with a data access namespace string; the four registration members repeat
 * the base signatures and so hide the inherited ones.
 */
using System;

namespace jalteza.Common.Composition
{
    public interface IModuleRegistrar : IIocRegistrar
    {
        void RegisterType<TFrom, TTo>() where TTo : TFrom;

        void RegisterType(Type typeFrom, Type typeTo);

        void RegisterTypeByConstructor<TFrom, TTo>(params Type[] constructorParameterTypes) where TTo : TFrom;

        void RegisterInstance<TInterface, TImplementiation>(TImplementiation instance)
            where TImplementiation : class, TInterface;

        string DataAccessNamespace { get; }
    }
}
