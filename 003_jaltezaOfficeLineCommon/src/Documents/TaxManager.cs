/*
 * Works out a document's taxation type, EU country, EU tax id and, where needed, a tax code for
 * each tax class from the delivery country, the origin country, the client country and the
 * customer's VAT data. Every public entry point builds a CustomerTaxDetails, either loaded by
 * account number or built from a customer object. Each one then ends in the internal
 * CalculateTaxation, which runs its steps in a fixed order. It tries an override configured for
 * the origin country first. If none applies, it picks a regular taxation type, then the country
 * whose tax applies, then adjusts both when VAT numbers are missing or invalid, and returns either
 * a standard result or a result with its own tax code map. SetTaxForDocument writes that result
 * back onto the document and sets tax codes on the items and surcharges.
 */
using jalteza.Common;
using jalteza.OfficeLine.Common.Client;
using jalteza.OfficeLine.Common.Data;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.BelegEngine.Interop;
using System;
using System.Collections.Generic;
using System.Linq;

namespace jalteza.OfficeLine.Common.Documents
{
    /// <summary>
    /// A taxmanager for use in Buchungsautomat and BelegStart.
    /// </summary>
    internal class TaxManager : ITaxManager
    {
        /// <summary>
        /// Passed to the tax class repository in place of the client's own country code when tax
        /// classes are looked up.
        /// </summary>
        private const string TaxCodeClientCountry = "*";
        /// <summary>
        /// A booking date before this constant disables the OSS procedure even when the client has
        /// it enabled.
        /// </summary>
        private static readonly DateTime OssStartDate = new DateTime(2021, 7, 1);

        /// <summary>
        /// Origin countries for which an inner-country delivery to a customer with a VAT number is
        /// taxed as EU with VAT number; Contains relies on Country equality.
        /// </summary>
        private static readonly Country[] CountriesWithReverseCharge = new Country[]
        {
            new Country("BE"), new Country("FR"), new Country("IT"), new Country("NL"),
            new Country("ES"), new Country("SE"), new Country("PT"), new Country("SK")
        };

        private readonly IClientDetailsProvider _clientDetailsProvider;
        private readonly IDeliveryThresholdRepository _deliveryThresholdRepository;
        private readonly ICustomerRepository _customerRepository;
        private readonly ITaxClassRepository _taxClassRepository;

        public TaxManager(
            IClientDetailsProvider clientDetailsProvider,
            IDeliveryThresholdRepository deliveryThresholdRepository,
            ICustomerRepository customerRepository,
            ITaxClassRepository taxClassRepository)
        {
            _clientDetailsProvider = clientDetailsProvider;
            _deliveryThresholdRepository = deliveryThresholdRepository;
            _customerRepository = customerRepository;
            _taxClassRepository = taxClassRepository;
        }

        /// <summary>
        /// Uses the document's date as the booking date and takes the origin country from the user
        /// property "USER_Herkunftsland". A value that is not a string becomes null, and null falls
        /// back to the client country. A null alwaysEuWithoutUStId counts as false.
        /// </summary>
        public Beleg SetTaxForDocument(Beleg document, bool isSoldOverPlatform, bool? usesGrossPrices = null, bool? alwaysEuWithoutUStId = false)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // Without a delivery country nothing is calculated and the document comes back
            // unchanged.
            if (string.IsNullOrEmpty(document.A1Land))
            {
                return document;
            }

            // The customer is loaded by the document's account number, which throws if no account
            // is found.
            TaxiationCalculation taxiationCalculation = CalculateTaxation(
                deliveryCountry: document.A1Land,
                deliveryPostalCode: document.A1Postleitzahl,
                customerNumber: document.A0Konto,
                isSoldOverPlatform: isSoldOverPlatform,
                alwaysEuWithoutUStId: alwaysEuWithoutUStId ?? false,
                countryOfOrigin: document.UserProperties["USER_Herkunftsland"].Value as string,
                customerVatNumberIsInvalid: false,
                bookingDate: document.Belegdatum);

            document.Besteuerung = taxiationCalculation.Taxiation;
            document.EULand = taxiationCalculation.EuCountry;
            document.EUUmsatzsteuerId = taxiationCalculation.EuTaxId;

            // The gross-price flag is changed only for EU-with-VAT-number taxation; there a null
            // usesGrossPrices sets net prices.
            if (document.Besteuerung == (short)TaxationType.EuWithVatNumber)
            {
                document.HatBruttopreise = usesGrossPrices ?? false;
            }

            // A calculation that needs manual codes overwrites the code of each item and
            // surcharge. Otherwise the document derives its codes from the taxation type and EU
            // country that were just set.
            if (taxiationCalculation.HasToSetManualTaxCodes)
            {
                ApplyManualTaxCodes(document, taxiationCalculation);
            }
            else
            {
                document.RefreshSteuercode(document.Besteuerung, document.EULand);
            }

            return document;
        }

        /// <summary>
        /// Calculates taxiation for a new document.
        /// </summary>
        /// <param name="deliveryCountry">Code of the country where the delivery is going.</param>
        /// <param name="deliveryPostalCode"> in case of a Surcharge the Postal code is needed to calculate the Taxation</param>
        /// <param name="customerNumber">Number of the debtor.</param>
        /// <param name="alwaysEuWithoutUStId">
        /// Boolean whether the taxation for european deliveries should default to export.</param>
        /// <param name="countryOfOrigin">Code of the country where the merchandise is stored (default = client country).</param>
        /// <param name="isSoldOverPlatform">Boolean indicating if the deliveries
        /// are processed over a platform (used for UK taxation).</param>
        public TaxiationCalculation CalculateTaxation(string deliveryCountry, string deliveryPostalCode, string customerNumber, bool isSoldOverPlatform, bool? alwaysEuWithoutUStId, string countryOfOrigin = null)
        {
            // Uses today as the booking date and treats the customer's VAT number as valid.
            return CalculateTaxation(
                deliveryCountry: deliveryCountry,
                deliveryPostalCode: deliveryPostalCode,
                customerNumber: customerNumber,
                isSoldOverPlatform: isSoldOverPlatform,
                alwaysEuWithoutUStId: alwaysEuWithoutUStId ?? false,
                countryOfOrigin: countryOfOrigin,
                customerVatNumberIsInvalid: false,
                bookingDate: DateTime.Today);
        }

        /// <summary>
        /// Calculates taxiation for a new document.
        /// </summary>
        /// <param name="deliveryCountry">Code of the country where the delivery is going.</param>
        /// <param name="deliveryPostalCode"> in case of a Surcharge the Postal code is needed to calculate the Taxation</param>
        /// <param name="customer">The debtor.</param>
        /// <param name="alwaysEuWithoutUStId">
        /// Optional boolean whether the taxation for european deliveries should default to export.</param>
        /// <param name="countryOfOrigin">Code of the country where the merchandise is stored (default = client country).
        /// Default is the client country of the OfficeLine-System.</param>
        /// <param name="isSoldOverPlatform">Boolean indicating if the deliveries
        /// are processed over a platform (used for UK taxation).</param>
        public TaxiationCalculation CalculateTaxation(string deliveryCountry, string deliveryPostalCode, KontokorrentItem customer, bool isSoldOverPlatform, bool? alwaysEuWithoutUStId, string countryOfOrigin = null)
        {
           // Builds the details from the given customer object without a repository lookup and
           // without a null check. The invalid flag is not set here.
           CustomerTaxDetails customerTaxDetails = CreateCustomerTaxDetails(customer, deliveryCountry, deliveryPostalCode);

            return CalculateTaxation(
                countryOfOrigin: countryOfOrigin,
                deliveryCountry: deliveryCountry,
                deliveryPostalCode: deliveryPostalCode,
                customer: customerTaxDetails,
                isSoldOverPlatform: isSoldOverPlatform,
                alwaysEuWithoutVatNumber: alwaysEuWithoutUStId ?? false,
                bookingDate: DateTime.Today);
        }

        /// <summary>
        /// Union already removes duplicates, so Distinct is redundant here. Every missing class is
        /// collected and the method throws before any code is written, so the document is never
        /// left half updated. Example: item classes {1,2}, surcharge classes {2,3} and map keys
        /// {1,2} give missing [3] and an exception.
        /// </summary>
        private static void ApplyManualTaxCodes(Beleg document, TaxiationCalculation calculation)
        {
            List<short> missingTaxClassCodes = document.Positionen.Select(p => p.Steuerklasse)
                .Union(document.Zuschlaege.Select(z => z.Steuerklasse))
                .Distinct().Except(calculation.TaxCodeOfTaxClass.Keys).ToList();

            if (missingTaxClassCodes.Any())
            {
                throw new Exception($"Kein hinterlegter Steuercode für Steuerklasse(n) {string.Join(", ", missingTaxClassCodes)} " +
                    $"in Beleg {document.BelegnummerFormatiert}.");
            }

            // SteuercodeKennzeichen 1 is set on each item and each surcharge whose code is written
            // here.
            foreach (BelegPosition belegPosition in document.Positionen)
            {
                belegPosition.Steuercode = calculation.TaxCodeOfTaxClass[belegPosition.Steuerklasse];
                belegPosition.SteuercodeKennzeichen = 1;
            }

            foreach (BelegZuschlag belegSurcharge in document.Zuschlaege)
            {
                belegSurcharge.Steuercode = calculation.TaxCodeOfTaxClass[belegSurcharge.Steuerklasse];
                belegSurcharge.SteuercodeKennzeichen = 1;
            }
        }

        /// <summary>
        /// Shared by the document and account-number entry points. It adds the customer lookup and
        /// the VAT-invalid flag before the core calculation.
        /// </summary>
        private TaxiationCalculation CalculateTaxation(
           string deliveryCountry,
           string deliveryPostalCode,
           string customerNumber,
           bool isSoldOverPlatform,
           bool alwaysEuWithoutUStId,
           string countryOfOrigin,
           bool customerVatNumberIsInvalid,
           DateTime bookingDate)

        {
            CustomerTaxDetails customer = CreateCustomerTaxDetails(customerNumber, deliveryCountry, deliveryPostalCode);

            // An unknown account number stops the calculation, because later steps read the
            // customer's tax id and EU country.
            if (customer == null)
            {
                throw new Exception("Kontokorrent für Kto " + customerNumber + " nicht gefunden. Problem bei der Kunden-Anlage?");
            }

            customer.EuTaxIdIsInvalid = customerVatNumberIsInvalid;

            return CalculateTaxation(
                countryOfOrigin: countryOfOrigin,
                deliveryCountry: deliveryCountry,
                deliveryPostalCode: deliveryPostalCode,
                customer: customer,
                isSoldOverPlatform: isSoldOverPlatform,
                alwaysEuWithoutVatNumber: alwaysEuWithoutUStId,
                bookingDate: bookingDate);
        }

        /// <summary>
        /// The order is fixed: the custom override, then the regular type, then the export short
        /// cut, which has no tax country. After that come the tax country, the VAT-number
        /// corrections and the choice between a standard and a customized result. OSS applies only
        /// when the booking date is on or after the OSS start date and the client enables it.
        /// </summary>
        internal TaxiationCalculation CalculateTaxation(string countryOfOrigin, string deliveryCountry, string deliveryPostalCode, CustomerTaxDetails customer, bool isSoldOverPlatform, bool alwaysEuWithoutVatNumber, DateTime bookingDate)
        {
            string clientCountryCode = _clientDetailsProvider.GetClientCountryCode();
            countryOfOrigin = countryOfOrigin ?? clientCountryCode;
            bool useOssProcedure = bookingDate >= OssStartDate && _clientDetailsProvider.UseOssProcedure;

            var input = new TaxationCalculationInput(
                new Country(clientCountryCode),
                new Country(countryOfOrigin),
                new Country(deliveryCountry, deliveryPostalCode),
                customer,
                isSoldOverPlatform,
                useOssProcedure,
                alwaysEuWithoutVatNumber);

            // An origin-country override wins over all regular rules, including the UK and export
            // rules.
            if (TryUseCustomTaxation(input, out TaxiationCalculation taxation))
            {
                return taxation;
            }

            TaxationType taxationType = DetermineRegularTaxationType(input);

            if (taxationType == TaxationType.Export)
            {
                return CreateExportResult();
            }

            string taxCountry = DetermineTaxCountry(input, taxationType);

            HandleMissingVatNumbers(input, ref taxationType, ref taxCountry);

            // Example: client DE, origin AT, type EuWithoutVatNumber and tax country "FR" fail all
            // three standard conditions, so tax codes are fetched for FR.
            if (!CanUseErpStandardForTaxation(input.ClientCountry, input.CountryOfOrigin, taxationType, taxCountry))
            {
                return CreateCustomizedTaxationResult(input, taxCountry, taxationType, bookingDate);
            }

            return CreateErpStandardTaxationResult(input, taxationType);
        }

        /// <summary>
        /// HasNetPrice is the negation of the customer's price flag. The tax id is normalized for
        /// the delivery country before it is used.
        /// </summary>
        private CustomerTaxDetails CreateCustomerTaxDetails(KontokorrentItem customer, string deliveryCountry, string postalCode)
        {
            var customerTaxDetails = new CustomerTaxDetails
            {
                CustomerNumber = customer.Kto,
                EuCountryCode = customer.EULand,
                EuTaxId = customer.EUUStID,
                HasNetPrice = !customer.Preiskennzeichen,
                Taxiation = customer.Besteuerung
            };

            NormalizeTaxId(customerTaxDetails, deliveryCountry, postalCode);

            return customerTaxDetails;
        }

        /// <summary>
        /// A null from the repository is returned unchanged, so callers must check it; the private
        /// CalculateTaxation throws in that case.
        /// </summary>
        private CustomerTaxDetails CreateCustomerTaxDetails(string customerNumber, string deliveryCountry, string postalCode)
        {
            CustomerTaxDetails customerTaxDetails = _customerRepository.GetTaxDetails(customerNumber);

            if (customerTaxDetails != null)
            {
                NormalizeTaxId(customerTaxDetails, deliveryCountry, postalCode);
            }

            return customerTaxDetails;
        }

        /// <summary>
        /// The tax-id for a delivery-country has to be put into the EuTaxId-field in the Kontokorrent-object
        /// before any of the functions in this class are called. This method prepends the two-letter country code
        /// of the Tax-Id with the countrycode of the delivery country, if it doesn't have it.
        /// </summary>
        internal void NormalizeTaxId(CustomerTaxDetails customerTaxDetail, string deliveryCountryCode, string postalCode)
        {
            if (string.IsNullOrEmpty(customerTaxDetail.EuTaxId))
            {
                return;
            }

            var deliveryCountry = new Country(deliveryCountryCode, postalCode);

            // This prefix test ignores case, whereas the later comparison with the client country
            // code is case-sensitive.
            if (customerTaxDetail.EuTaxId.StartsWith(deliveryCountry.TaxationCountryCode, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // Example: delivery FR with tax id "12345678901" has prefix "12", which is not
            // letters, so the id becomes "FR12345678901". An id that starts with an EU foreign
            // code or with the client code is left unchanged.
            var twoLetters = customerTaxDetail.EuTaxId.Left(2);
            var clientCountryCode = _clientDetailsProvider.GetClientCountryCode();

            bool isCountryCodeInTaxId = twoLetters.Length == 2
                && twoLetters.All(char.IsLetter)
                && (
                    twoLetters == clientCountryCode ||
                    _deliveryThresholdRepository.IsEuForeignCountryCode(twoLetters)
                );

            if (isCountryCodeInTaxId)
            {
                return;
            }

            customerTaxDetail.EuTaxId = deliveryCountry.TaxationCountryCode + customerTaxDetail.EuTaxId;
        }

        /// <summary>
        /// A sale counts as B2B only when the customer has a VAT number that is not flagged
        /// invalid. The home-country rule is tried before the inter-EU rule, and each sets result
        /// to null before it can return false.
        /// </summary>
        internal bool TryUseCustomTaxation(TaxationCalculationInput input, out TaxiationCalculation result)
        {
            result = null;
            CustomTaxation customTaxation = _deliveryThresholdRepository.GetCustomTaxation(input.CountryOfOrigin.TaxationCountryCode);

            if (customTaxation == null)
            {
                return false;
            }

            bool isB2BSale = IsEuVatNumberValid(input.Customer, input.ClientCountry, input.DeliveryCountry);

            return TryUseCustomHomeCountryTaxation(input, customTaxation, isB2BSale, out result) ||
                TryUseCustomInterEuTaxation(input, customTaxation, isB2BSale, out result);
        }

        /// <summary>
        /// Applies only when goods ship from a foreign origin and are delivered within that origin
        /// country. If the matching column for B2B or B2C is empty, the method returns false and
        /// the inter-EU rule is tried next.
        /// </summary>
        private static bool TryUseCustomHomeCountryTaxation(TaxationCalculationInput input, CustomTaxation customTaxation, bool isB2BSale, out TaxiationCalculation result)
        {
            result = null;

            if (input.CountryOfOrigin == input.ClientCountry || input.CountryOfOrigin != input.DeliveryCountry)
            {
                return false;
            }

            if (isB2BSale)
            {
                if (!customTaxation.HomeCountryB2BTaxation.HasValue)
                {
                    return false;
                }

                // The B2B result carries the customer's tax id but no EU country.
                result = new TaxiationCalculation
                {
                    Taxiation = customTaxation.HomeCountryB2BTaxation.Value,
                    EuTaxId = input.Customer.EuTaxId
                };
            }
            else
            {
                if (!customTaxation.HomeCountryB2CTaxation.HasValue)
                {
                    return false;
                }

                result = new TaxiationCalculation
                {
                    Taxiation = customTaxation.HomeCountryB2CTaxation.Value
                };
            }

            return true;
        }

        /// <summary>
        /// Applies when the origin differs from the client country, the delivery is not
        /// inner-country, and both origin and delivery country are in the EU.
        /// </summary>
        private bool TryUseCustomInterEuTaxation(TaxationCalculationInput input, CustomTaxation customTaxation, bool isB2BSale, out TaxiationCalculation result)
        {
            result = null;

            if (input.CountryOfOrigin == input.ClientCountry || input.IsInnerCountryDelivery)
            {
                return false;
            }

            if (!IsCountryInEu(input.CountryOfOrigin, input.ClientCountry) ||
                !IsCountryInEu(input.DeliveryCountry, input.ClientCountry))
            {
                return false;
            }

            if (isB2BSale)
            {
                if (!customTaxation.EuB2BTaxation.HasValue)
                {
                    return false;
                }

                result = new TaxiationCalculation()
                {
                    Taxiation = customTaxation.EuB2BTaxation.Value,
                    EuCountry = input.Customer.EuCountryCode,
                    EuTaxId = input.Customer.EuTaxId,
                };
            }
            else
            {
                // For B2C this override covers only deliveries into the client's own country;
                // other B2C cases fall back to the regular rules.
                if (input.DeliveryCountry != input.ClientCountry || !customTaxation.EuB2CHomeCountryTaxation.HasValue)
                {
                    return false;
                }

                result = new TaxiationCalculation()
                {
                    Taxiation = customTaxation.EuB2CHomeCountryTaxation.Value,
                    EuCountry = input.DeliveryCountry.TaxationCountryCode,
                };
            }

            return true;
        }

        /// <summary>
        /// The rule order matters. UK deliveries are handled first. The reverse-charge case is
        /// itself an inner-country delivery, so it must be tested before the inner-country rule,
        /// which would otherwise return HomeCountry. Validity of the VAT number is not checked
        /// here; HandleInvalidCustomerVatNumber does that later.
        /// </summary>
        internal TaxationType DetermineRegularTaxationType(TaxationCalculationInput input)
        {
            // UK logic (special case)
            if (input.DeliveryCountry == Country.UkWithoutNorthIreland
                || (input.DeliveryCountry == Country.NorthIreland && input.IsSoldOverPlatform))
            {
                return DetermineUkTaxationType(input);
            }

            // Rule (a) of "Reverse-Charge Verfahren (“Abnehmerverfahren”)" from oli help topic "Steuern bei Lieferung in die EU"
            if (IsReverseChargeSpecialCase(input))
            {
                return TaxationType.EuWithVatNumber;
            }

            if (input.IsInnerCountryDelivery)
            {
                return TaxationType.HomeCountry;
            }

            if (!IsCountryInEu(input.CountryOfOrigin, input.ClientCountry) ||
                !IsCountryInEu(input.DeliveryCountry, input.ClientCountry))
            {
                return TaxationType.Export;
            }

            // The flag forces EU taxation without VAT number even for customers who have one.
            if (input.AlwaysEuWithoutVatNumber)
            {
                return TaxationType.EuWithoutVatNumber;
            }

            if (CustomerHasEuVatNumber(input.Customer, input.ClientCountry, input.DeliveryCountry))
            {
                return TaxationType.EuWithVatNumber;
            }

            return TaxationType.EuWithoutVatNumber;
        }

        /// <summary>
        /// For platform sales only a UK origin together with any customer tax id gives home
        /// taxation. Without a platform this point is reached only for deliveries to the UK without
        /// Northern Ireland, and home taxation depends only on a UK origin.
        /// </summary>
        private static TaxationType DetermineUkTaxationType(TaxationCalculationInput input)
        {
            if (input.IsSoldOverPlatform)
            {
                // taxation depends on VAT-Id (regardless of destination)
                if (input.CountryOfOrigin == Country.UkWithoutNorthIreland &&
                    !string.IsNullOrEmpty(input.Customer.EuTaxId))
                {
                    return TaxationType.HomeCountry;
                }

                return TaxationType.Export;
            }

            // taxation depends on destination
            if (input.CountryOfOrigin == Country.UkWithoutNorthIreland)
            {
                return TaxationType.HomeCountry;
            }

            return TaxationType.Export;
        }

        /// <summary>
        /// All four conditions must hold, e.g. an origin of FR that is not the client country, an
        /// inner-country delivery and a customer VAT number.
        /// </summary>
        private static bool IsReverseChargeSpecialCase(TaxationCalculationInput input)
        {
            return
                input.CountryOfOrigin != input.ClientCountry &&
                input.IsInnerCountryDelivery &&
                CountriesWithReverseCharge.Contains(input.CountryOfOrigin) &&
                CustomerHasEuVatNumber(input.Customer, input.ClientCountry, input.DeliveryCountry);
        }

        /// <summary>
        /// The client's own country counts as EU without asking the repository; any other country
        /// is checked by its taxation code.
        /// </summary>
        private bool IsCountryInEu(Country country, Country clientCountry)
        {
            return country == clientCountry ||
                _deliveryThresholdRepository.IsEuForeignCountryCode(country.TaxationCountryCode);
        }

        /// <summary>
        /// A tax id is always needed. The EU country code is needed only when the delivery does not
        /// go to the client country. The invalid flag is ignored here; IsEuVatNumberValid adds it.
        /// </summary>
        private static bool CustomerHasEuVatNumber(CustomerTaxDetails customer, Country clientCountry, Country deliveryCountry)
        {
            return !string.IsNullOrEmpty(customer.EuTaxId) &&
                (clientCountry == deliveryCountry || !string.IsNullOrEmpty(customer.EuCountryCode));
        }

        private static bool IsEuVatNumberValid(CustomerTaxDetails customer, Country clientCountry, Country deliveryCountry)
        {
            return !customer.EuTaxIdIsInvalid &&  CustomerHasEuVatNumber(customer, clientCountry, deliveryCountry);
        }

        /// <summary>
        /// For both EU types the delivery-threshold record of the delivery and origin pair decides
        /// the tax country. An exceeded threshold gives the record's delivery country; otherwise,
        /// or with no record, the origin country is used. Export yields null.
        /// </summary>
        internal string DetermineTaxCountry(TaxationCalculationInput input, TaxationType taxationType)
        {
            switch (taxationType)
            {
                case TaxationType.HomeCountry:
                    return input.CountryOfOrigin.TaxationCountryCode;

                case TaxationType.EuWithVatNumber:
                case TaxationType.EuWithoutVatNumber:
                    EuDeliveryThreshold threshold = _deliveryThresholdRepository.GetEuDeliveryThreshold(
                        input.DeliveryCountry.TaxationCountryCode,
                        input.CountryOfOrigin.TaxationCountryCode);
                    if (threshold != null)
                    {
                        return threshold.ThresholdExceeded ?
                            threshold.DeliveryCountry :
                            input.CountryOfOrigin.TaxationCountryCode;
                    }
                    return input.CountryOfOrigin.TaxationCountryCode;

                case TaxationType.Export:
                default:
                    return null;
            }
        }

        /// <summary>
        /// The order matters. An invalid VAT number first turns EuWithVatNumber into HomeCountry at
        /// the origin, and the origin check that runs last can then move the tax country to the
        /// client country.
        /// </summary>
        private void HandleMissingVatNumbers(TaxationCalculationInput input, ref TaxationType taxationType, ref string taxCountry)
        {
            HandleInvalidCustomerVatNumber(input, ref taxationType, ref taxCountry);
            HandleNoVatNumberForDeliveryCountry(input, ref taxationType, ref taxCountry);
            HandleNoVatNumberForCountryOfOrigin(input, ref taxationType, ref taxCountry);
        }

        private static void HandleInvalidCustomerVatNumber(TaxationCalculationInput input, ref TaxationType taxationType, ref string taxCountry)
        {
            if (taxationType != TaxationType.EuWithVatNumber)
            {
                return;
            }

            if (IsEuVatNumberValid(input.Customer, input.ClientCountry, input.DeliveryCountry))
            {
                return;
            }

            taxationType = TaxationType.HomeCountry;
            taxCountry = input.CountryOfOrigin.TaxationCountryCode;
        }

        /// <summary>
        /// Runs only for EU without VAT number, without OSS and when the tax country is the
        /// delivery country. If the client has no VAT number there, the type falls back to home
        /// taxation at the origin.
        /// </summary>
        private void HandleNoVatNumberForDeliveryCountry(TaxationCalculationInput input, ref TaxationType taxationType, ref string taxCountry)
        {
            if (taxationType != TaxationType.EuWithoutVatNumber || input.UseOssProcedure)
            {
                return;
            }

            if (taxCountry != input.DeliveryCountry.TaxationCountryCode)
            {
                return;
            }

            if (DoesVatNumberForCountryExist(input.ClientCountry, taxCountry))
            {
                return;
            }

            taxationType = TaxationType.HomeCountry;
            taxCountry = input.CountryOfOrigin.TaxationCountryCode;
        }

        /// <summary>
        /// Example: client DE, origin PL with no PL tax id, type HomeCountry and tax country "PL".
        /// The tax country becomes the client's code and the type stays HomeCountry, so the
        /// standard result is used. EuWithVatNumber keeps its type.
        /// </summary>
        private void HandleNoVatNumberForCountryOfOrigin(TaxationCalculationInput input, ref TaxationType taxationType, ref string taxCountry)
        {
            if (taxCountry != input.CountryOfOrigin.TaxationCountryCode || input.UseOssProcedure)
            {
                return;
            }

            if (DoesVatNumberForCountryExist(input.ClientCountry, taxCountry))
            {
                return;
            }

            if (taxationType == TaxationType.EuWithoutVatNumber)
            {
                taxationType = TaxationType.HomeCountry;
            }

            taxCountry = input.ClientCountry.TaxationCountryCode;
        }

        /// <summary>
        /// The client's own country always counts as having a VAT number; other countries need a
        /// non-empty tax id in the repository.
        /// </summary>
        private bool DoesVatNumberForCountryExist(Country clientCountry, string taxCountry)
        {
            if (taxCountry == clientCountry.TaxationCountryCode)
            {
                return true;
            }

            return !string.IsNullOrEmpty(_deliveryThresholdRepository.GetEuTaxId(taxCountry));
        }

        /// <summary>
        /// True for EU with VAT number, for any type when goods ship from the client country, and
        /// for home taxation in the client country.
        /// </summary>
        internal static bool CanUseErpStandardForTaxation(Country clientCountry, Country countryOfOrigin, TaxationType taxationType, string taxCountry)
        {
            return taxationType == TaxationType.EuWithVatNumber ||
                countryOfOrigin == clientCountry ||
                (taxationType == TaxationType.HomeCountry && taxCountry == clientCountry.TaxationCountryCode);
        }

        /// <summary>
        /// This result carries no tax code map, so the document derives its codes itself.
        /// HomeCountry keeps the customer's tax id, EuWithVatNumber keeps the tax id and EU
        /// country, and EuWithoutVatNumber takes the delivery country as EU country.
        /// </summary>
        private static TaxiationCalculation CreateErpStandardTaxationResult(TaxationCalculationInput input, TaxationType taxationType)
        {
            var result = new TaxiationCalculation
            {
                Taxiation = (short)taxationType
            };

            switch (taxationType)
            {
                case TaxationType.HomeCountry:
                    result.EuTaxId = input.Customer.EuTaxId;
                    break;

                case TaxationType.EuWithVatNumber:
                    result.EuTaxId = input.Customer.EuTaxId;
                    result.EuCountry = input.Customer.EuCountryCode;
                    break;

                case TaxationType.EuWithoutVatNumber:
                    result.EuCountry = input.DeliveryCountry.TaxationCountryCode;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Carries a class-to-code map for the tax country. EuWithoutVatNumber sets an EU country
        /// only when the delivery is not to the client country.
        /// </summary>
        internal TaxiationCalculation CreateCustomizedTaxationResult(TaxationCalculationInput input, string taxCountry, TaxationType taxationType, DateTime bookingDate)
        {
            var result = new TaxiationCalculation
            {
                Taxiation = (short)taxationType,
                TaxCodeOfTaxClass = GetTaxCodesForCountry(input, taxCountry, bookingDate)
            };

            switch (taxationType)
            {
                case TaxationType.EuWithVatNumber:
                case TaxationType.HomeCountry:
                    result.EuTaxId = input.Customer.EuTaxId;
                    break;

                case TaxationType.EuWithoutVatNumber:
                    if (input.DeliveryCountry != input.ClientCountry)
                    {
                        result.EuCountry = input.DeliveryCountry.TaxationCountryCode;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// The client's own country is looked up under the "*" key. ToDictionary throws if two
        /// classes share a ClassId. Each class's delivery code is resolved to the code valid on the
        /// booking date.
        /// </summary>
        private Dictionary<short, short> GetTaxCodesForCountry(TaxationCalculationInput input, string taxCountry, DateTime bookingDate)
        {
            if (taxCountry == input.ClientCountry.TaxationCountryCode)
            {
                taxCountry = TaxCodeClientCountry;
            }

            return _taxClassRepository.GetTaxClasses(taxCountry).ToDictionary(
                sk => sk.ClassId,
                sk => GetValidTaxCode(sk.DeliveryTaxCode, bookingDate));
        }

        /// <summary>
        /// Follows the OldBookingCode chain while a code has OldBookingVariation 2 and is not yet
        /// valid on the booking date (ValidSince &gt; bookingDate), so a code that only starts
        /// later is replaced by its predecessor. The loop stops at a code that is missing or has
        /// another variation, or that is already valid. A null code at any point yields 0. A cycle
        /// in the chain keeps the loop running.
        /// </summary>
        internal short GetValidTaxCode(short? code, DateTime bookingDate)
        {
            bool taxCodeFound = false;

            while (!taxCodeFound)
            {
                if (!code.HasValue)
                {
                    return 0;
                }

                var taxCode = _taxClassRepository.GetTaxCode(code.Value);

                // A code the repository does not know, or one with a variation other than 2, is
                // returned as it is.
                if (taxCode == null || taxCode.OldBookingVariation != 2)
                {
                    taxCodeFound = true;
                    continue;
                }

                // A null ValidSince makes this comparison false, so such a code counts as already
                // valid.
                if (taxCode.ValidSince > bookingDate)
                {
                    code = taxCode.OldBookingCode;
                    continue;
                }

                // A code that is already valid still gives way to its predecessor when the
                // predecessor is marked for reuse by the booking date.
                if (ShouldOldCodeBeReused(taxCode, bookingDate))
                {
                    code = taxCode.OldBookingCode.Value;
                    taxCodeFound = true;
                    continue;
                }

                taxCodeFound = true;
            }

            return code.Value;
        }

        /// <summary>
        /// With no predecessor there is nothing to reuse. A null reuse date makes the comparison
        /// false, so the predecessor is not reused.
        /// </summary>
        private bool ShouldOldCodeBeReused(TaxCode taxCode, DateTime bookingDate)
        {
            if (taxCode.OldBookingCode == null)
            {
                return false;
            }

            var oldBookingTaxCode = _taxClassRepository.GetTaxCode(taxCode.OldBookingCode.Value);

            return oldBookingTaxCode.ReuseThisCode && oldBookingTaxCode.ReuseThisCodeSince <= bookingDate;
        }

        /// <summary>
        /// The export result has no EU country, no tax id and no tax code map.
        /// </summary>
        private static TaxiationCalculation CreateExportResult()
        {
            return new TaxiationCalculation
            {
                Taxiation = (short)TaxationType.Export
            };
        }

        [Obsolete("Use the overload isSoldOverPlatform")]
        public Beleg SetTax(Beleg document, bool? useGrossPrices = null, bool? alwaysEuWithoutUStId = false)
        {
            // Forwards as a non-platform sale.
            return SetTaxForDocument(document, isSoldOverPlatform: false, usesGrossPrices: useGrossPrices, alwaysEuWithoutUStId: alwaysEuWithoutUStId);
        }

        /// <summary>
        /// Differs from SetTaxForDocument in three ways: the customer's VAT number is flagged
        /// invalid, the always-EU option is off, and the gross-price flag is always set.
        /// </summary>
        [Obsolete("Usecase is Obsolete")]
        public Beleg SetTaxForInvalidCustomVatNumber(Beleg document, bool isSoldOverPlatform)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (string.IsNullOrEmpty(document.A1Land))
            {
                return document;
            }

            TaxiationCalculation taxiationCalculation = CalculateTaxation(
                deliveryCountry: document.A1Land,
                deliveryPostalCode: document.A1Postleitzahl,
                customerNumber: document.A0Konto,
                isSoldOverPlatform: isSoldOverPlatform,
                alwaysEuWithoutUStId: false,
                countryOfOrigin: document.UserProperties["USER_Herkunftsland"].Value as string,
                customerVatNumberIsInvalid: true,
                bookingDate: document.Belegdatum);

            document.Besteuerung = taxiationCalculation.Taxiation;
            document.EULand = taxiationCalculation.EuCountry;
            document.EUUmsatzsteuerId = taxiationCalculation.EuTaxId;
            // Net prices only for EU with VAT number; every other taxation gets gross prices.
            document.HatBruttopreise = !(document.Besteuerung == (short)TaxationType.EuWithVatNumber);

            if (taxiationCalculation.HasToSetManualTaxCodes)
            {
                ApplyManualTaxCodes(document, taxiationCalculation);
            }
            else
            {
                document.RefreshSteuercode(document.Besteuerung, document.EULand);
            }

            return document;
        }

        [Obsolete("Usecase is Obsolete")]
        public Beleg SetTaxForInvalidCustomVatNumber(Beleg document)
        {
            // Treats the sale as not made over a platform.
            return SetTaxForInvalidCustomVatNumber(document, false);
        }

        [Obsolete("Use the overload with postalCode and isSoldOverPlatform")]
        public TaxiationCalculation CalculateTaxiation(string deliveryCountry, string customerNumber, bool? alwaysEuWithoutUStId = false, string countryOfOrigin = null)
        {
            // Runs without a postal code, as a non-platform sale, with today as the booking date.
            return CalculateTaxation(
                deliveryCountry: deliveryCountry,
                deliveryPostalCode: null,
                customerNumber: customerNumber,
                isSoldOverPlatform: false,
                alwaysEuWithoutUStId: alwaysEuWithoutUStId ?? false,
                countryOfOrigin: countryOfOrigin,
                customerVatNumberIsInvalid: false,
                bookingDate: DateTime.Today);
        }

        [Obsolete("Use the overload with postalCode and isSoldOverPlatform")]
        public TaxiationCalculation CalculateTaxiation(string deliveryCountry, KontokorrentItem customer, bool? alwaysEuWithoutUStId = false, string countryOfOrigin = null)
        {
            // Forwards to the customer-object overload without a postal code and as a non-platform
            // sale.
            return CalculateTaxation(deliveryCountry, null, customer, false, alwaysEuWithoutUStId, countryOfOrigin);
        }
    }
}
