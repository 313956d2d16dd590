/*
 * Counts one use of a named form for a client. A short-lived client context is opened for the
 * call, and the form usage statistics repository is resolved from its container and told to
 * increase that form's counter.
 */
using System.Runtime.InteropServices;
using jalteza.Common;
using jalteza.Common.Statistics.Data;
using Mandant = Sagede.OfficeLine.Interop90.Mandant;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("6D818BDE-7B58-464B-9D3A-FC36C7CF13DF")]
    public class FormUsageManager : IFormUsageManager
    {
        public void ReportFormUsage(Mandant client, string formName)
        {
            // The using block disposes the context as soon as the increment returns.
            using (var clientContext = new OfficeLineClientContext(client.GetRealObject, Modules.OfficeLine, "ReportFormUsage"))
            {
                clientContext.IocContainer.Resolve<IFormUsageStatisticsRepository>().Increase(formName);
            }
        }
    }
}
