/*
 * Reads the addresses linked to an article variant for the GPSR models: importer, manufacturer and
 * responsible person each use a different address-id column on KHKArtikelVarianten. GetAddressInfo
 * joins that column to KHKAdressen and returns the address id with a SQL Server checksum over its
 * name, contact and postal fields. GetChecksumFromAddress computes the same checksum for a given
 * address id, so the two values can be compared only while both column lists stay identical.
 */
using System.Data.SqlTypes;
using jalteza.Common.GPSR.Data;
using jalteza.Common.GPSR.Models;

namespace jalteza.OfficeLine.Common.GPSR.Data
{
    internal class GpsrAddressRepository : IGpsrAddressRepository
    {
        private readonly IOfficeLineClientContext _clientContext;

        public GpsrAddressRepository(IOfficeLineClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        public GpsrAddressInfo GetImporterAddress(string articleNumber, int variantId)
        {
            return GetAddressInfo(articleNumber, variantId, "USER_ImporteurAdressId");
        }

        public GpsrAddressInfo GetManufacturerAddress(string articleNumber, int variantId)
        {
            return GetAddressInfo(articleNumber, variantId, "USER_HerstellerAdressId");
        }

        public GpsrAddressInfo GetResponsiblePersonAddress(string articleNumber, int variantId)
        {
            return GetAddressInfo(articleNumber, variantId, "USER_VerantwortlichePersonAdressId");
        }

        private GpsrAddressInfo GetAddressInfo(string articleNumber, int variantId, string fieldName)
        {
            // fieldName is concatenated into the SQL, so it must stay one of the fixed column
            // names passed by the three public methods. The inner join returns no row when the
            // variant has no linked address.
            var statement = @"
SELECT 
    KHKArtikelVarianten." + fieldName + @" AS AddressId, 
    checksum(
        Anrede, 
        Name1, 
        Name2,
        LieferZusatz,
        LieferStrasse,
        LieferLand,
        LieferPLZ,
        LieferOrt,
        PostZusatz,
        PostStrasse,
        PostLand,
        PostPLZ,
        PostOrt,
        Telefon,
        EMail,
        Homepage,
        Sprache,
        Gruppe
    ) AS Checksum 
FROM KHKArtikelVarianten
INNER JOIN KHKAdressen
    ON KHKArtikelVarianten.Mandant = KHKAdressen.Mandant
    AND KHKArtikelVarianten." + fieldName + @" = KHKAdressen.Adresse
WHERE KHKArtikelVarianten.Artikelnummer = @Artikelnummer
    AND KHKArtikelVarianten.AuspraegungID = @AuspraegungID
    AND KHKArtikelVarianten.Mandant = @Mandant
";

            // Article number, variant id and client are bound as parameters; only the column name
            // is spliced into the text.
            return _clientContext.DataContext.GetResult<GpsrAddressInfo>(
                statement,
                new { Artikelnummer = articleNumber, AuspraegungID = variantId, Mandant = _clientContext.ClientId });
        }

        public int GetChecksumFromAddress(int addressId)
        {
            // The column list must match the one in GetAddressInfo field for field and in the same
            // order, because CHECKSUM depends on both, or the two checksums stop being comparable.
            return _clientContext.DataContext.LookupInt32(
                @"
checksum(
    Anrede, 
    Name1, 
    Name2,
    LieferZusatz,
    LieferStrasse,
    LieferLand,
    LieferPLZ,
    LieferOrt,
    PostZusatz,
    PostStrasse,
    PostLand,
    PostPLZ,
    PostOrt,
    Telefon,
    EMail,
    Homepage,
    Sprache,
    Gruppe
) AS Checksum ", "KHKAdressen",
                $"Adresse = {addressId} AND Mandant = {_clientContext.ClientId}");
        }
    }
}
