/*
 * Gives COM callers the outcome of sending mail as a status code plus an error description.
 */
using jalteza.Common.Mail;
using System.Runtime.InteropServices;

namespace jalteza.Common.Interop
{
    [ComVisible(true)]
    [Guid("A88DC433-AA69-4960-AAE7-EB3D961048CF")]
    public interface IMailSendStatus
    {
        [DispId(1)]
        MailSendStatusCode Code { get; }

        [DispId(2)]
        string ErrorDescription { get; }
    }
}
