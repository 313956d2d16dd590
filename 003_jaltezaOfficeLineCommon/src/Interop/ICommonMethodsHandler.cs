/*
 * Lets COM callers run a method chosen by token, method and property strings; parameterBag and
 * error are passed by reference, so changes made to them reach the caller.
 */
using System;
using Sagede.OfficeLine.Interop90;
using System.Runtime.InteropServices;
using jalteza.Common.Logging;
using jalteza.OfficeLine.Common.Helper;
using Microsoft.Practices.Unity;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("c6e0f8f3-852d-4839-bd36-2f21c0f42b70")]
    public interface ICommonMethodsHandler
    {
        [DispId(1)]
        bool ExecuteCommonMethod(String token, String method, String property, Mandant mandant, ref ParameterBag parameterBag, ref string error);
    }
}
