/*
 * COM-visible entry point for reading client properties as a string, a bool or an int. Each call
 * opens its own client context from the unwrapped Interop90 client, resolves the engine
 * PropertyManager from that context's container, and returns the property value or the caller's
 * default. Both the context and the manager are disposed when the call returns, so no state is
 * kept between calls.
 */
using jalteza.Common;
using jalteza.OfficeLine.Common;
using System;
using System.Runtime.InteropServices;
using Mandant = Sagede.OfficeLine.Interop90.Mandant;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F21520FE-80CC-4DFF-84C2-4A0623B0741F")]
    public class PropertyManager : IPropertyManager
    {
        public string GetProperty(Mandant client, ClientProperty clientProperty, string defaultValue)
        {
            // The context is named after the calling method. Nested usings dispose the property
            // manager before the context it came from.
            using (var clientContext = new OfficeLineClientContext(client.GetRealObject, Modules.OfficeLine, "GetProperty"))
            using (var propertyManager = clientContext.IocContainer.Resolve<jalteza.OfficeLine.Common.PropertyManager>())
            {
                // The string default selects the string overload of GetClientProperty.
                return propertyManager.GetClientProperty(clientProperty, defaultValue);
            }
        }

        public bool GetBooleanProperty(Mandant client, ClientProperty clientProperty, bool defaultValue)
        {
            using (var clientContext = new OfficeLineClientContext(client.GetRealObject, Modules.OfficeLine, "GetBooleanProperty"))
            using (var propertyManager = clientContext.IocContainer.Resolve<jalteza.OfficeLine.Common.PropertyManager>())
            {
                // The bool default selects the boolean overload, so the stored value comes back as
                // bool.
                return propertyManager.GetClientProperty(clientProperty, defaultValue);
            }
        }

        public int GetInt32Property(Mandant client, ClientProperty clientProperty, int defaultValue)
        {
            using (var clientContext = new OfficeLineClientContext(client.GetRealObject, Modules.OfficeLine, "GetInt32Property"))
            using (var propertyManager = clientContext.IocContainer.Resolve<jalteza.OfficeLine.Common.PropertyManager>())
            {
                // The int default selects the Int32 overload.
                return propertyManager.GetClientProperty(clientProperty, defaultValue);
            }
        }
    }
}
