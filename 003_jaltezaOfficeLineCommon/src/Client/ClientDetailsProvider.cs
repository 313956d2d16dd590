/*
 * Reads settings of the client held by the injected context: country code, local currency, input
 * tax, account number formats and order confirmation document types. Currency and tax share one
 * path: an optional booking date, defaulting to today, is mapped to a booking period, which
 * selects the local currency and then the tax code. Account formats are parsed from a client
 * property string of quoted key:=value pairs. Document types come from a filtered entity query,
 * with a fixed fallback code when nothing matches.
 */
using jalteza.Common;
using jalteza.OfficeLine.Common.Entities;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace jalteza.OfficeLine.Common.Client
{
    internal class ClientDetailsProvider : IClientDetailsProvider
    {
        private readonly IOfficeLineClientContext _clientContext;
        private const string DefaultDocumentType = "VVA";

        public ClientDetailsProvider(IOfficeLineClientContext clientContext)
        {
            _clientContext = clientContext;
        }

        private Mandant Client
        {
            get { return _clientContext.Client; }
        }

        public string GetClientCountryCode()
        {
            return Client.PropertyManager.PropertiesAllUsers.Laenderkennzeichen;
        }

        public bool ClientCountryIsInEu()
        {
            return true;
        }

        /// <summary>
        /// Read from the context's platform settings rather than from the client's own properties.
        /// </summary>
        public bool UseOssProcedure => _clientContext.PropertyManager.Plattform.UseOssProcedure;

        public AccountFormat GetClientAccountFormat(AccountTypes accountType)
        {
            string format;

            switch (accountType)
            {
                case AccountTypes.Debitor:
                    format = Client.PropertyManager.PropertiesAllUsers.FormatierungKunde;
                    break;
                case AccountTypes.Creditor:
                    format = Client.PropertyManager.PropertiesAllUsers.FormatierungLieferant;
                    break;
                default:
                    // Only the two declared account types are handled; any other value cast to the
                    // enum is rejected here.
                    throw new ArgumentOutOfRangeException("accountType", accountType, null);
            }

            var returnFormat = new AccountFormat();

            // Pairs are separated by a semicolon followed by a space. For example '"Mask":="###";
            // "Presets":="A;B"' yields the segments '"Mask":="###"' and '"Presets":="A;B"'.
            foreach (var keyValues in format.Split(new[] { "; " }, StringSplitOptions.None))
            {
                // A segment without ":=" yields a one-element array, so reading keyValue[1] below
                // throws IndexOutOfRangeException.
                var keyValue = keyValues.Split(new[] { ":=" }, StringSplitOptions.None);

                // All double quotes are stripped from key and value, so '"Mask"' matches the case
                // label Mask.
                var key = keyValue[0].Replace("\"", "");
                var value = keyValue[1].Replace("\"", "");

                // Unknown keys are ignored, and a key that is missing leaves its property null. If
                // a key repeats, the last occurrence wins.
                switch (key)
                {
                    case "Mask":
                        returnFormat.Mask = value;
                        break;
                    case "Presets":
                        // Presets split on a bare semicolon, which survives the "; " pair split
                        // above. In the example, "A;B" becomes ["A", "B"].
                        returnFormat.Presets = value.Split(';');
                        break;
                }
            }

            return returnFormat;
        }

        public string GetClientCurrency(DateTime? bookingDate = null)
        {
            // GetClientInputTax repeats this date to period to currency sequence before it looks
            // up the tax code.
            var bookingPeriod = GetBookingPeriod(bookingDate);
            var localCurrency = GetLocalCurrency(bookingPeriod);

            return localCurrency;
        }

        private int GetBookingPeriod(DateTime? bookingDate)
        {
            DateTime bookingDateValue;

            if (bookingDate.HasValue)
            {
                bookingDateValue = bookingDate.GetValueOrDefault();
            }
            else
            {
                bookingDateValue = DateTime.Today;
            }

            // The period is resolved with the date and that date's own year, so a date in another
            // year is looked up in that year.
            var bookingPeriod = Client.PeriodenManager.PeriodeCurrent(bookingDateValue, bookingDateValue.Year).Value;

            return bookingPeriod;
        }

        private string GetLocalCurrency(int bookingPeriod)
        {
            var localCurrency = Client.WaehrungsManager.GetEigenwaehrung(bookingPeriod).Wkz;
            return localCurrency;
        }

        public Umsatzsteuer GetClientInputTax(DateTime? bookingDate = null)
        {
            var clientCountryCode = GetClientCountryCode();
            var bookingPeriod = GetBookingPeriod(bookingDate);
            var localCurrency = GetLocalCurrency(bookingPeriod);

            // The VAT code is looked up by the client's country code and the booking period. That
            // code and the local currency then select the Umsatzsteuer object.
            var taxCode = Client.UmsatzsteuerManager.Umsatzsteuerklassen.GetSteuercode(UmsatzsteuerType.VAT, UmsatzsteuerMode.ArtikelLand, clientCountryCode, 1, bookingPeriod);
            var umsatzsteuer = Client.UmsatzsteuerManager.GetUmsatzsteuer(taxCode, localCurrency);

            return umsatzsteuer;
        }

        /// <summary>
        /// Gets the order confirmation document types from the document type table. If there are no types in the table, a default document type is returned ("VVA").
        /// </summary>
        /// <returns></returns>
        public List<string> GetOrderConfirmationDocumentTypes()
        {
            // The anonymous object supplies the filter values for the document type query.
            // Matching codes are sorted alphabetically so callers get a stable order.
            var documentTypes = _clientContext.DataContext
                .GetResultList<DocumentTypeEntity>(new
                {
                    IsActive = -1,
                    Direction = 1,
                    IsOffer = 0,
                    IsDeliveryNote = 0,
                    IsInvoice = 0,
                    IsOrderConfirmation = -1,
                    DocumentKind = 1
                })
                .Select(entity => entity.DocumentCode)
                .OrderBy(documentCode => documentCode)
                .ToList();

            if (documentTypes.IsNullOrEmpty())
            {
                // The default is added only when the query returned nothing, so it is then the
                // single entry.
                documentTypes.Add(DefaultDocumentType);
            }

            return documentTypes;
        }
    }
}
