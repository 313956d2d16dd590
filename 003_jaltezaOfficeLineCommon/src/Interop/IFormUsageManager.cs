/*
 * Lets COM callers report that a named form was used for a client, as a single call that returns
 * nothing.
 */
using jalteza.Common;
using jalteza.Common.Licensing;
using jalteza.Common.Logging;
using jalteza.LicenseServiceClient;
using jalteza.OfficeLine.Common.Objects;
using jalteza.OfficeLine.Common.Properties;
using Sagede.OfficeLine.Interop90;
using System;
using System.Runtime.InteropServices;

namespace jalteza.OfficeLine.Common.Interop
{
    [ComVisible(true)]
    [Guid("C992F286-E378-4FBC-866F-0DC48FD393FF")]
    public interface IFormUsageManager
    {
        [DispId(1)]
        void ReportFormUsage(Mandant client, string formName);
    }
}
