/*
 * Supplies the SQL Server text for inserting, updating and looking up shipment rows in
 * LBVLogVersanddaten, overriding members of the base ShippingInfoRepository. The @names in the
 * commands are the property names of the ShippingInfo entity, which maps the same columns.
 */
namespace jalteza.Common.Data.Shipping.Data.Sql
{
    using AutoMapper;

    internal class ShippingInfoRepository : Shipping.Data.ShippingInfoRepository
    {
        public ShippingInfoRepository(IClientContext clientContext, IMappingEngine mappingEngine)
            : base(clientContext, mappingEngine)
        {
        }

        /// <summary>
        /// Inserts one row, then SELECT SCOPE_IDENTITY() returns the identity value generated by
        /// this insert in the same scope. Neither AutoID nor the ID column is listed among the
        /// inserted columns.
        /// </summary>
        protected override string GetInsertCommand()
        {
            return "INSERT INTO LBVLogVersanddaten "
                   + "(Mandant, "
                   + "PaketID, "
                   + "BelID, "
                   + "Frachtfuehrer, "
                   + "Gewicht, "
                   + "Versandkosten, "
                   + "Nachnahmebetrag, "
                   + "Versanddatum, "
                   + "Versanduhrzeit, "
                   + "Empf_Adr_01, "
                   + "Empf_Adr_02, "
                   + "Empf_Adr_03, "
                   + "Empf_Strasse, "
                   + "Empf_HNR, "
                   + "Empf_Land, "
                   + "Empf_PLZ, "
                   + "Empf_Ort, "
                   + "Tagesabschluss, "
                   + "Memo, "
                   + "RetoureId) "
                   + "VALUES (@ClientId, "
                   + "@PackageIdentcode, "
                   + "@DocumentId, "
                   + "@Shipper, "
                   + "@Weight, "
                   + "@ShippingCosts, "
                   + "@CashOnDeliveryAmount, "
                   + "@ShippingDate, "
                   + "@ShippingTime, "
                   + "@AddressLine1, "
                   + "@AddressLine2, "
                   + "@AddressLine3, "
                   + "@Street, "
                   + "@HouseNumber, "
                   + "@Country, "
                   + "@PostalCode, "
                   + "@City, "
                   + "@DailyClosed, "
                   + "@Memo, "
                   + "@ReturnId); "
                   + "SELECT SCOPE_IDENTITY();";
        }

        protected override string GetUpdateCommand()
        {
            return "UPDATE LBVLogVersanddaten SET PaketID=@PackageIdentcode, "
                   + "BelID=@DocumentId, "
                   + "Frachtfuehrer=@Shipper, "
                   + "Gewicht=@Weight, "
                   + "Versandkosten=@ShippingCosts, "
                   + "Nachnahmebetrag=@CashOnDeliveryAmount, "
                   + "Versanddatum=@ShippingDate, "
                   + "Versanduhrzeit=@ShippingTime, "
                   + "Empf_Adr_01=@AddressLine1, "
                   + "Empf_Adr_02=@AddressLine2, "
                   + "Empf_Adr_03=@AddressLine3, "
                   + "Empf_Strasse=@Street, "
                   + "Empf_HNR=@HouseNumber, "
                   + "Empf_Land=@Country, "
                   + "Empf_PLZ=@PostalCode, "
                   + "Empf_Ort=@City, "
                   + "Tagesabschluss=@DailyClosed, "
                   + "Memo=@Memo, "
                   + "RetoureId=@ReturnId "
                   + "WHERE AutoID=@Id "
                   + "AND Mandant=@ClientId;";
        }

        /// <summary>
        /// The condition is built by concatenation, with quotes doubled first; for example, the
        /// code O'1 becomes PaketID='O''1'. This overload filters on the package code alone, across
        /// all clients.
        /// </summary>
        protected override int LookupAutoId(string packageIdentcode)
        {
            return ClientContext.DataContext.Lookup<int>("AutoID", "LBVLogVersanddaten", "PaketID='" + EscapeSqlString(packageIdentcode) + "'", int.MinValue);
        }

        /// <summary>
        /// Narrows the match to one client and one document. Both values are numeric, so they are
        /// concatenated without quotes.
        /// </summary>
        protected override int LookupAutoId(string packageIdentcode, short clientId, int documentId)
        {
            return ClientContext.DataContext.Lookup<int>("AutoID", "LBVLogVersanddaten", "PaketID='" + EscapeSqlString(packageIdentcode) + "' AND Mandant = " + clientId + " AND BelID = " + documentId, int.MinValue);
        }

        /// <summary>
        /// Doubling every single quote keeps the value inside its SQL string literal. A null value
        /// stays null, and the caller's concatenation then turns it into PaketID=''.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
