/*
 * Reads manufacturer, importer and responsible-person GPSR addresses by article number and
 * variant, and gets a checksum for an integer address value.
 */
using jalteza.Common.GPSR.Models;

namespace jalteza.Common.GPSR.Data
{
    /// <summary>
    /// Repository for reading GPSR addresses of articles.
    /// </summary>
    public interface IGpsrAddressRepository
    {
        GpsrAddressInfo GetManufacturerAddress(string articleNumber, int variantId);

        GpsrAddressInfo GetImporterAddress(string articleNumber, int variantId);

        GpsrAddressInfo GetResponsiblePersonAddress(string articleNumber, int variantId);

        int GetChecksumFromAddress(int address);
    }
}
