/*
 * Plain mutable holder pairing an address id with an integer checksum.
 */
namespace jalteza.Common.GPSR.Models
{
    public class GpsrAddressInfo
    {
        public int AddressId { get; set; }
        public int Checksum { get; set; }
    }
}
