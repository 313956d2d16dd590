namespace jalteza.Common.Licensing
{
    /// <summary>
    /// Legacy variant of the licence handler, initialised with the licence service's endpoint.
    /// </summary>
    public interface ILegacyLicenseHandler : ILicenseHandler
    {
    }
}
