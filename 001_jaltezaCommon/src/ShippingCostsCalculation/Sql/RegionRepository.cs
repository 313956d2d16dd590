/*
 * Looks up the shipping region for a country, either through an assignment whose postal code range
 * contains the given code or through one with no range at all. Both queries read only active
 * regions of the client taken from the client context. They join regions to their assignments by
 * id and client and return the region column of the first matching row. Empty input or no match
 * gives null, which lets the caller fall back to the next lookup.
 */
using System.Linq;
using jalteza.Common.DataAccess.Entities;

namespace jalteza.Common.ShippingCostsCalculation.Sql
{
    internal class RegionRepository : global::jalteza.Common.ShippingCostsCalculation.RegionRepository
    {
        private readonly IClientContext _clientContext;

        public RegionRepository(IClientContext clientContext)
        {
            _clientContext = clientContext;
        }
        public override string GetRegionByPostalCode(string countryCode, string postalCode)
        {
            #region Parameter prüfen

            // A missing country or postal code skips the query and returns null, so CreateRegion
            // falls back to the country-wide lookup.
            if (string.IsNullOrEmpty(countryCode))
            {
                return null;
            }

            if (string.IsNullOrEmpty(postalCode))
            {
                return null;
            }

            #endregion

            // The Gebiet column is aliased to Region so it maps onto the entity property read
            // below; the postal code must lie between the assignment's two bound columns, with
            // both bounds included.
            LBVersandgebiete result = _clientContext.DataContext.GetResultList<LBVersandgebiete>(
                @"SELECT TOP 1 LBVersandgebiete.Id, LBVersandgebiete.Gebiet AS Region, LBVersandgebiete.Mandant As ClientId, " +
                "LBVersandgebiete.Bezeichnung AS Description, LBVersandgebiete.Infotext, LBVersandgebiete.Memo, " +
                "LBVersandgebiete.Aktiv AS Active, LBVersandgebiete.CD " +
                @"FROM LBVersandgebiete INNER JOIN LBVersandgebieteZuordnung ON LBVersandgebieteZuordnung.GebietId=LBVersandgebiete.Id AND LBVersandgebieteZuordnung.Mandant=LBVersandgebiete.Mandant " +
                @"WHERE LBVersandgebiete.Mandant=@ClientId AND LBVersandgebiete.Aktiv=-1 AND LBVersandgebieteZuordnung.Land=@CountryCode AND @PostalCode BETWEEN LBVersandgebieteZuordnung.VonPLZ AND LBVersandgebieteZuordnung.BisPLZ",
                new {ClientId = _clientContext.ClientId, CountryCode = countryCode, PostalCode = postalCode})
                .FirstOrDefault();

            if (result == null)
            {
                return null;
            }

            return result.Region;
        }

        public override string GetRegionByWithoutPostalCode(string countryCode)
        {
            if (string.IsNullOrEmpty(countryCode))
            {
                return null;
            }

            // Only assignments whose two postal code bounds are both null count as covering the
            // whole country.
            LBVersandgebiete result = _clientContext.DataContext
                .GetResultList<LBVersandgebiete>(
                @"SELECT TOP 1 LBVersandgebiete.Id, LBVersandgebiete.Gebiet AS Region, LBVersandgebiete.Mandant As ClientId, " +
                "LBVersandgebiete.Bezeichnung AS Description, LBVersandgebiete.Infotext, LBVersandgebiete.Memo, " +
                "LBVersandgebiete.Aktiv AS Active, LBVersandgebiete.CD " +
                @"FROM LBVersandgebiete INNER JOIN LBVersandgebieteZuordnung ON LBVersandgebieteZuordnung.GebietId=LBVersandgebiete.Id AND LBVersandgebieteZuordnung.Mandant=LBVersandgebiete.Mandant " +
                @"WHERE LBVersandgebiete.Mandant=@ClientId AND LBVersandgebiete.Aktiv=-1 AND LBVersandgebieteZuordnung.Land=@CountryCode AND LBVersandgebieteZuordnung.VonPLZ IS NULL AND LBVersandgebieteZuordnung.BisPLZ IS NULL",
                new {ClientId = _clientContext.ClientId, CountryCode = countryCode})
                .FirstOrDefault();
            if (result == null)
            {
                return null;
            }

            return result.Region;
        }
    }
}
