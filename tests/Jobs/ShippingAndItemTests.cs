/*
 * Checks the shipping and item repositories and the shipping-cost calculation against tables
 * seeded with raw SQL, all for client 123. Each test writes its rows with Exec, then resolves a
 * repository from the fixture's container or constructs the calculation over its context, and
 * compares the results with the seeded values. Flags are written as -1 for true and 0 for false.
 * Several seeds include rows meant not to match, such as another client, an inactive record,
 * another currency or a generic country, so the assertions also show what is filtered out.
 */
using System;
using System.Linq;
using jalteza.Common.Eco.Data;
using jalteza.Common.Eco.Models;
using jalteza.Common.Logos.Data;
using jalteza.Common.Shipping.Data;
using jalteza.Common.Shipping.Model;
using jalteza.Common.ShippingCostsCalculation;
using Xunit;

namespace jalteza.Tests.Jobs
{
    /// <summary>J37, J39–J43: shipping regions, parcel records, tracking links, boxes, eco fees and logos.</summary>
    public class ShippingAndItemTests
    {
        [Fact]
        public void J37_ShippingCosts_CalculatesRegionRateAndRefusesRequestWithoutCurrency()
        {
            using (var f = new JobFixture())
            {
                // Region 1 is limited to a postal-code range, while region 2 covers the whole
                // country with NULL bounds.
                f.Exec("INSERT INTO LBVersandgebiete (Id, Mandant, Gebiet, Aktiv) VALUES (1, @m, 'ISLANDS', -1), (2, @m, 'DE-ALL', -1)", "@m", JobFixture.Client);
                f.Exec("INSERT INTO LBVersandgebieteZuordnung (GebietId, Mandant, Land, VonPLZ, BisPLZ) VALUES (1, @m, 'DE', '18500', '18599'), (2, @m, 'DE', NULL, NULL)", "@m", JobFixture.Client);
                var regions = f.Resolve<RegionRepository>();
                // 18565 lies within 18500 to 18599, giving ISLANDS; 50667 lies outside, and the
                // postal-code lookup returns null instead of falling back to DE-ALL.
                Assert.Equal("ISLANDS", regions.GetRegionByPostalCode("DE", "18565"));
                Assert.Null(regions.GetRegionByPostalCode("DE", "50667"));
                // With no postal code given, only the region without bounds is found.
                Assert.Equal("DE-ALL", regions.GetRegionByWithoutPostalCode("DE"));
                // Rates of class 10 for the region (written '*' + region) in EUR: the row of the
                // highest minimum quantity reached wins.
                f.Exec("INSERT INTO LBVersandklassenZuordnung (Mandant, Versandklasse, Land, WKz, AbMenge, Preis, Zusatzkosten, ZuschlagID, IstStandard) " +
                       "VALUES (@m, '10', '*ISLANDS', 'EUR', 0, 4.90, 1.00, 7, -1), (@m, '10', '*ISLANDS', 'EUR', 5, 0, 0, 8, -1), (@m, '10', '*ISLANDS', 'USD', 0, 9, 9, 9, -1)", "@m", JobFixture.Client);
                var calculation = new ShippingCostsCalculation(f.Context);
                var request = new CalculationRequest { ClientId = JobFixture.Client, CurrencyCode = "EUR", ShippingCountryCode = "DE", ShippingPostalCode = "18565" };
                // A request with no items yields no rows.
                Assert.Empty(calculation.Calculate(request).Rows);
                request.Items.Add(new CalculationRequestItem { ShippingClass = 10, Quantity = 3, UnitPrice = 5m });
                // Quantity 3 does not reach AbMenge 5, so the row with surcharge 7 applies, and
                // the USD row is excluded by currency.
                var row = Assert.Single(calculation.Calculate(request).Rows);
                Assert.Equal(6.90m, row.ShippingCosts);   // first item 4.90, two more at 1.00
                Assert.Equal(7, row.AdditionId);
                // Without a shipping country, the customer group's rate for no region still beats the generic rate.
                f.Exec("INSERT INTO LBVersandklassenZuordnung (Mandant, Versandklasse, Land, Kundengruppe, WKz, AbMenge, Preis, Zusatzkosten, ZuschlagID, IstStandard) " +
                       "VALUES (@m, '20', NULL, 'G1', 'EUR', 0, 3.00, 0, 21, -1), (@m, '20', NULL, NULL, 'EUR', 0, 8.00, 0, 22, -1)", "@m", JobFixture.Client);
                // The request has no shipping country, and the two class 20 rows differ only in
                // customer group, price and surcharge id.
                var groupRequest = new CalculationRequest { ClientId = JobFixture.Client, CurrencyCode = "EUR", CustomerGroup = "G1", IgnorePaymentCondition = true, SearchForShippingRegionInFirstLevelSearch = false };
                groupRequest.Items.Add(new CalculationRequestItem { ShippingClass = 20, Quantity = 1, UnitPrice = 5m });
                // Surcharge 21 is the G1 row at 3.00, chosen over the generic row 22.
                Assert.Equal(21, Assert.Single(calculation.Calculate(groupRequest).Rows).AdditionId);
                // A request without currency is refused before any query.
                Assert.Throws<ArgumentNullException>(() => calculation.Calculate(new CalculationRequest { ClientId = JobFixture.Client }));
            }
        }

        [Fact]
        public void J39_ShippingInfo_SaveInsertsThenUpdatesByParcel()
        {
            using (var f = new JobFixture())
            {
                // The existing row for another parcel takes Id 1, so the first save below is
                // expected to get 2.
                f.Exec("INSERT INTO LBVLogVersanddaten (Mandant, PaketID, BelID) VALUES (@m, 'OLD', 1)", "@m", JobFixture.Client);
                var repo = f.Resolve<IShippingInfoRepository>();
                var info = new ShippingInfo { ClientId = JobFixture.Client, PackageIdentcode = "PKG-1", DocumentId = 7, Shipper = "DHL", Weight = 1.5m, Country = "DE", DailyClosed = true };
                // Save writes the new Id back into the object passed in.
                repo.Save(info);
                Assert.Equal(2, info.Id);
                var again = new ShippingInfo { ClientId = JobFixture.Client, PackageIdentcode = "PKG-1", DocumentId = 7, Shipper = "UPS", ReturnId = "RT-77" };
                // Same client and parcel code, so Save updates the existing record instead of
                // inserting and keeps its Id.
                repo.Save(again);
                Assert.Equal(info.Id, again.Id);
                // Single also shows that the second save added no row for document 7.
                var saved = repo.GetByDocumentId(7).Single();
                Assert.Equal(("UPS", info.Id), (saved.Shipper, saved.Id));
                Assert.Equal("RT-77", saved.ReturnId);
                Assert.Equal("PKG-1", repo.Get(info.Id).PackageIdentcode);
            }
        }

        [Fact]
        public void J40_TrackingLinks_MatchPrefixLanguageAndCountry()
        {
            using (var f = new JobFixture())
            {
                f.Exec("INSERT INTO LBSysTrackingLinks (Mandant, TrackingNumberPrefix, Language, CountryOfDelivery, Description, TrackingLink) VALUES " +
                       "(@m, '1Z', 'DE', '*', 'UPS', 'https://ups.example/{0}?zip={1}'), (@m, '1Z', 'EN', '*', 'UPS en', 'https://ups.example/en/{0}')", "@m", JobFixture.Client);
                // Prefix 1Z matches 1Z999 and language DE picks the first row; its country '*'
                // matches a delivery to AT.
                var template = f.Resolve<ITrackingLinkRepository>().Search("1Z999", "DE", "AT");
                Assert.Equal("UPS", template.Description);
                // The template's {0} takes the parcel code and {1} the postal code.
                Assert.Equal("https://ups.example/1Z999?zip=1010", template.GetShippingTrackingUrl(new ShippingInfo { PackageIdentcode = "1Z999", PostalCode = "1010" }));
            }
        }

        [Fact]
        public void J41_ShippingBoxes_ListsActiveBoxesOfClient()
        {
            using (var f = new JobFixture())
            {
                // Of the three boxes only the active one of client 123 is listed; client 99's
                // active box is excluded.
                f.Exec("INSERT INTO LBSysShippingBox (Mandant, Description, Barcode, Length, TareWeight, Aktiv) VALUES (@m, 'S', 'B-S', 30, 0.2, -1), (@m, 'Old', 'B-O', 10, 0.1, 0), (99, 'Other', 'B-X', 5, 0, -1)", "@m", JobFixture.Client);
                var repo = f.Resolve<IShippingBoxRepository>();
                var box = repo.GetShippingBoxes().Single();
                Assert.Equal("B-S", box.Barcode);
                Assert.Equal(30m, box.Length);
                Assert.True(box.Active);
                // Fetching by Id 2 is expected to return the inactive box.
                Assert.Equal("Old", repo.GetShippingBox(2).Description);
            }
        }

        [Fact]
        public void J42_EcoFees_ForItemVariantAndCountry()
        {
            using (var f = new JobFixture())
            {
                f.Exec("INSERT INTO LBSysArtikelEcoGebuehren (Mandant, Artikelnummer, AuspraegungId, Land, Uid, UidTyp, Waehrung, EcoGebuehrNetto, EcoGebuehrBrutto) VALUES " +
                       "(@m, 'A1', 0, 'FR', 'FR-123', 'NationalTaxNumber', 'EUR', 0.50, 0.60), (@m, 'A1', 0, 'DE', 'x', NULL, 'EUR', 1, 1)", "@m", JobFixture.Client);
                // Only the FR row matches, and its UidTyp text is read back as the UidType enum.
                var fee = f.Resolve<IEcoFeeRepository>().FindEcoFees("A1", 0, "FR").Single();
                Assert.Equal("FR-123", fee.Uid);
                Assert.Equal(UidType.NationalTaxNumber, fee.UidType);
                Assert.Equal(0.50m, fee.NetFee);
                Assert.Equal(0.60m, fee.GrossFee);
            }
        }

        [Fact]
        public void J43_ItemLogos_PreferSpecificCountryAndCarryLogo()
        {
            using (var f = new JobFixture())
            {
                f.Exec("INSERT INTO LBSysLogos (Mandant, Typ, Bezeichnung, Dateipfad) VALUES (@m, 1, 'CE', 'ce.png'), (@m, 1, 'FR', 'fr.png')", "@m", JobFixture.Client);
                // The '*' row assigns logo 1 generically, and the FR row points at logo 2.
                f.Exec("INSERT INTO LBSysArtikelLogos (Mandant, Artikelnummer, AuspraegungId, Land, Sprache, LogoID) VALUES (@m, 'A1', 0, '*', '*', 1), (@m, 'A1', 0, 'FR', '*', 2)", "@m", JobFixture.Client);
                // For FR the country-specific row replaces the generic one, leaving a single logo.
                var logos = f.Resolve<IItemLogoRepository>().GetItemLogos("A1", 0, "FR", "fr");
                Assert.Equal("fr.png", logos.Single().Logo.FilePath);
                // For DE only the generic row matches, giving the CE logo.
                Assert.Equal("ce.png", f.Resolve<IItemLogoRepository>().GetItemLogos("A1", 0, "DE", "de").Single().Logo.FilePath);
                // ILogoRepository reads the logo table directly by its ID.
                Assert.Equal("CE", f.Resolve<ILogoRepository>().GetLogo(1).Description);
            }
        }
    }
}
