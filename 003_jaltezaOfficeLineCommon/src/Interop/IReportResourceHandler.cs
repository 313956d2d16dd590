/*
 * Extracts a report resource by name for COM callers and reports the outcome as a bool.
 */
using jalteza.Common.Logging;
using Sagede.OfficeLine.Interop90;
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("DC7918B0-7E98-4DFC-BF68-79180B72B8FC")]
    public interface IReportResourceHandler
    {
        [DispId(1)]
        bool ExtractResource(string reportName);
    }
}
