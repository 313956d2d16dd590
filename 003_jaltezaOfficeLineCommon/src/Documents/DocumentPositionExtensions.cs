/*
 * Extension methods on document positions that set a manual unit price, bring a packaging-unit
 * position's packaging factor and mean cost price into line with the item variation table, append
 * long text, and build per-position statistics. The statistics take per-unit gross and net figures
 * from the position totals. Purchase prices (last, mean, imputed) are read from the item
 * variation, or for a set they are summed over its parts list, recursing into nested sets. Every
 * price is then scaled by the position's quantity factor. Throughout, a stored zero factor or rate
 * is treated as "not set" through GetValueOrDefault.
 */
using jalteza.Common;
using Sagede.Core.Tools;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;
using System;
using System.Linq;


namespace jalteza.OfficeLine.Common.Documents
{
    public static class DocumentPositionExtensions
    {

        /// <summary>
        /// Stores the platform's price as a price for one unit and flags it as manual.
        /// </summary>
        public static void SetUnitPriceFromSalesPlatform(this BelegPosition documentPosition, decimal unitPrice) {

            documentPosition.Preiseinheit = 1;
            documentPosition.Einzelpreis = unitPrice;
            documentPosition.IstEinzelpreisManuell = true;
        }

        public static void RefreshMeanCostPriceAndPackagingUnitFactor(this BelegPosition position, IOfficeLineClientContext clientContext)
        {
            // Only packaging-unit positions with a real variation handle (non-zero) are adjusted;
            // all others stay untouched.
            if (position.Mengenart != ArtikelMengenart.MitVerpackungseinheiten || position.AuspraegungsHandle == 0) return;
            // Reads the sales packaging factor stored for this client, item number and variation.
            var itemVariationPackagingUnitFactor = clientContext.DataContext.LookupDecimal(
                fieldName: nameof(ArtikelVariantenItem.UmrechnungsfaktorVPVK),
                tableName: "LBSysArtikelVarianten",
                condition: $"Mandant={clientContext.ClientId}"
                    + $" AND Artikelnummer={position.Artikelnummer.ToSqlString()}"
                    + $" AND AuspraegungId={position.AuspraegungsHandle}"
            );
            // there are cases where the packaging unit factor has not been set properly
            if ((itemVariationPackagingUnitFactor == decimal.Zero) || (position.VKUmrechnungsfaktorVerpackungsME == itemVariationPackagingUnitFactor)) return;
            // This must run before the factor is overwritten, because it divides by the old factor
            // and multiplies by the new one: a mean cost price of 10 with an old factor of 6 and a
            // new factor of 12 becomes 10 / 6 * 12 = 20. An old factor of 0 counts as 1, so the
            // result is 10 * 12 = 120.
            position.VKMittlererEKPreis = position.VKMittlererEKPreis / GetValueOrDefault(position.VKUmrechnungsfaktorVerpackungsME, decimal.One) * itemVariationPackagingUnitFactor;
            position.VKUmrechnungsfaktorVerpackungsME = itemVariationPackagingUnitFactor;
            // Called only after the new factor is stored, so the refresh works with it.
            position.RefreshBasismenge(setErfasstenFaktorDazu: true, preiseinheit: 0);
        }

        public static void AppendLongDescription(this BelegPosition position, string longDescription)
        {
            // A newline goes in only when text already exists, so an empty long text gets no
            // leading blank line.
            if (!string.IsNullOrEmpty(position.Langtext))
            {
                position.Langtext += Environment.NewLine;
            }
            position.Langtext += longDescription;
        }

        public static DocumentPositionStatistics GetDocumentPositionStatistics(this BelegPosition position, Mandant client, decimal foreignCurrencyRate)
        {
            decimal conversionGross = default;
            decimal conversionNet = default;
            // With a zero quantity both conversions stay zero rather than dividing by zero.
            if (position.Menge != decimal.Zero)
            {
                // Only the gross figure is multiplied by the foreign currency rate, where a rate
                // of 0 counts as 1. A gross total of 119 for a quantity of 2 at rate 0 gives 59.5.
                conversionGross = position.GesamtpreisInternBrutto * GetValueOrDefault(foreignCurrencyRate, decimal.One) / position.Menge;
                conversionNet = position.GesamtpreisInternEW / position.Menge;
            }
            // The same factor scales all three purchase prices, which presumably turns
            // per-base-unit prices into per-entered-unit prices.
            var quantityFactor = GetQuantityFactor(position);
            var purchasePrices = GetPurchasePrices(client, position);
            return new DocumentPositionStatistics
            {
                DocumentPosition = position,
                ConversionGross = conversionGross,
                ConversionNet = conversionNet,
                LastCostPrice = purchasePrices.Item1 * quantityFactor,
                MeanCostPrice = purchasePrices.Item2 * quantityFactor,
                ImputedCostPrice = purchasePrices.Item3 * quantityFactor,
            };
        }

        private static decimal GetQuantityFactor(BelegPosition position)
        {
            decimal quantityFactor = decimal.One;
            // The trade-unit factor applies to both trade-unit and packaging-unit positions, and
            // the packaging factor applies only to packaging-unit positions. A trade factor of 2
            // and a packaging factor of 6 give 12. Zeros count as 1, so a position with both
            // factors at zero gets 1.
            if (position.Mengenart == ArtikelMengenart.MitHandelsmengeneinheiten || position.Mengenart == ArtikelMengenart.MitVerpackungseinheiten)
            {
                quantityFactor *= GetValueOrDefault(position.UmrechnungsfaktorHandelME, decimal.One);
            }
            if (position.Mengenart == ArtikelMengenart.MitVerpackungseinheiten)
            {
                quantityFactor *= GetValueOrDefault(position.VKUmrechnungsfaktorVerpackungsME, decimal.One);
            }
            return quantityFactor;
        }

        /// <summary>
        /// Zero is read as "missing", so a genuine zero can never pass through this method.
        /// </summary>
        internal static decimal GetValueOrDefault(decimal value, decimal defaultValue) 
        {
            if (value == decimal.Zero) 
            {
                return defaultValue;
            }
            return value;
        }

        private static Tuple<decimal, decimal, decimal> GetPurchasePrices(Mandant client, BelegPosition position)
        {
            // Any position that is not a set is priced from its own item variation.
            if (position.Stuecklistentyp != Stuecklistentyp.Set)
            {
                return GetPurchasePrices(client, position.Artikelnummer, position.AuspraegungsHandle);
            }
            return GetPurchasePrices(client, position.Stueckliste);
        }

        private static Tuple<decimal, decimal, decimal> GetPurchasePrices(Mandant client, string itemNumber, int variationId)
        {
            // The tuple order is last, mean, imputed, which is the order
            // GetDocumentPositionStatistics reads as Item1 to Item3.
            var item = client.MainDevice.Entities.ArtikelVarianten.GetItem(itemNumber, client.Id, variationId);
            return Tuple.Create(item.LetzterEKValue, item.MittlererEKValue, item.KalkulatorischerEKValue);
        }

        private static Tuple<decimal, decimal, decimal> GetPurchasePrices(Mandant client, BelegStuecklisteCollection partsList)
        {
            // Starts from zero, so an empty parts list yields zero for all three prices.
            return partsList.Aggregate(
                Tuple.Create(decimal.Zero, decimal.Zero, decimal.Zero),
                (result, element) =>
                {
                    // A nested set recurses into its own parts list, and any other element is
                    // priced from its item variation.
                    var prices = element.Stuecklistentyp == Stuecklistentyp.Set
                        ? GetPurchasePrices(client, element.Stuecklisten)
                        : GetPurchasePrices(client, element.Artikelnummer, element.AuspraegungsHandle);
                    // Each component's prices are scaled by its quantity factor within the set and
                    // then added to the running total.
                    prices = prices.Multiply(element.MengeFaktor);
                    return result.Add(prices);
                }
            );
        }
    }
}
