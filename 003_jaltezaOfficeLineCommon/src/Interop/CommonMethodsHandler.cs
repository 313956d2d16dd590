/*
 * COM-visible entry point that unwraps the Mandant and ParameterBag wrappers and rejects a missing
 * one with an ArgumentException whose message names the token, method and property. It then hands
 * the call to Common.CommonMethodsHandler inside a client context created with Modules.None.
 */
using System;
using System.Runtime.InteropServices;
using jalteza.Common;
using jalteza.Common.CommonMethod;
using Sagede.OfficeLine.Interop90;

namespace jalteza.OfficeLine.Common.Interop
{
    [Guid("901aed6e-672e-4e30-af9e-bdbda51267eb")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CommonMethodsHandler : ICommonMethodsHandler
    {
        public bool ExecuteCommonMethod(string token, string method, string property, Mandant mandant,
            ref ParameterBag parameterBag, ref string error)
        {
            // The null-conditional makes a null wrapper and a wrapper without a real object fail
            // the same way, with the same message.
            var realClient = mandant?.GetRealObject;
            if (realClient == null)
            {
                throw new ArgumentException(
                    CommonMethodsHandlerMessages.MandantMissing(token, method, property),
                    "mandant");
            }

            var realBag = parameterBag?.GetRealObject;
            if (realBag == null)
            {
                throw new ArgumentException(
                    CommonMethodsHandlerMessages.ParameterBagMissing(token, method, property),
                    "parameterBag");
            }

            // The context lives only for the inner call and is disposed as soon as it returns.
            using (var clientContext = new OfficeLineClientContext(realClient, Modules.None, nameof(CommonMethodsHandler)))
            {
                return Common.CommonMethodsHandler.ExecuteCommonMethod(token, method,
                    property, clientContext, ref realBag, ref error);
            }
        }
    }
}
