/*
 * Lists validation outcomes: None, the zero default, and Success only.
 */
namespace jalteza.Common.Licensing
{
    public enum LicenseValidationStatus
    {
        None,
        Success
    }
}
