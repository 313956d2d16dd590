using System;
using System.Collections.Generic;
using System.Diagnostics;
using jalteza.OfficeLine.Common.DB;
using System.Data.SqlClient;
using jalteza.OfficeLine.Common.Properties;
using System.Transactions;
using Sagede.OfficeLine.Data.Entities.Main;
using Sagede.OfficeLine.Data.Main;
using jalteza.OfficeLine.Common.DBDefinitions;
using jalteza.Common;
using jalteza.Common.Mail;
using jalteza.Common.Enums;

namespace jalteza.OfficeLine.Common
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class PropertyManager : ClientPropertyManager, IDisposable
	{
		private const int	DefaultYear = 0;

		private Dictionary<ClientProperty, MandantenEigenschaft> _propertyMap;
		private readonly SortedList<short, SortedList<int, SortedList<MandantenEigenschaft, object>>> _clientProperties;


		public PropertyManager(IClientContext clientContext)
            : this(clientContext, clientContext.IocContainer.Resolve<IEmailProfileRepository>())
        {
        }

		public PropertyManager(IClientContext clientContext, IEmailProfileRepository emailProfileRepository)
			: base(clientContext, emailProfileRepository)
		{
			_propertyMap = null;
			_clientProperties = new SortedList<short, SortedList<int, SortedList<MandantenEigenschaft, object>>>();
		}

		/// <summary>
		/// Returns the cached value for the current client, year and setting, and loads it from the
		/// store on first use. The cache has three levels: client number, then year, then setting.
		/// ClientContext.ClientId is read on every call, so if the context switches to another
		/// client, that client gets its own branch and nothing is shared between them. Nothing here
		/// clears the cache, so a value stays fixed for the life of this instance even if the table
		/// row changes later.
		/// </summary>
		private object GetClientProperty(MandantenEigenschaft property, int year, object defaultValue)
		{
			// Creates the client level the first time this client is seen, so the indexers below
			// cannot throw KeyNotFoundException.
			if (!_clientProperties.ContainsKey(ClientContext.ClientId))
			{
				_clientProperties.Add(ClientContext.ClientId, new SortedList<int, SortedList<MandantenEigenschaft, object>>());
			}

			// Creates the year level on first use. Year-independent settings use DefaultYear (0),
			// so a lookup for year 0 and one for a real year are cached separately.
			if (!_clientProperties[ClientContext.ClientId].ContainsKey(year))
			{
				_clientProperties[ClientContext.ClientId].Add(year, new SortedList<MandantenEigenschaft, object>());
			}

			// Only a cache miss goes to the database. After that the stored object is returned as
			// is, without another query.
			if (!_clientProperties[ClientContext.ClientId][year].ContainsKey(property))
			{
				// A missing row makes the store return null, and then the caller's default is
				// cached instead. Whichever default comes first sticks: if the first caller passes
				// 5 and a later one passes 10, both get 5 until this instance is discarded. Note
				// the cached object is either a string from the store or a default of the caller's
				// type, so CastPropertyValue must handle both.
				object value = LoadPropertyValueFromDataStore((int)property, year) ?? defaultValue;
				_clientProperties[ClientContext.ClientId][year].Add(property, value);
			}

			return _clientProperties[ClientContext.ClientId][year][property];
		}

		/// <summary>
		/// Reads column Wert from the client settings table for one client, year and setting
		/// number. It is virtual so a subclass can supply values from somewhere else. A null result
		/// means no row exists and makes the caller fall back to its default. The filter is built
		/// from integers only, so no quoting is needed.
		/// </summary>
		protected internal virtual string LoadPropertyValueFromDataStore(int property, int year)
		{
			return ClientContext.DataContext.LookupString("Wert", nameof(KHKMandanten), string.Format("Mandant={0} AND Jahr={1} AND Eigenschaft={2}", ClientContext.ClientId, year, property));
		}

		/// <summary>
		/// Checks only for a row under DefaultYear (0); a row stored only under a specific year is
		/// not found. A null ClientContext or DataContext gives false instead of an exception.
		/// MapClientProperty runs first, so an unmapped ClientProperty still throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public override bool DoesPropertyExists(ClientProperty clientProperty)
        {
			var property = MapClientProperty(clientProperty);

			return ClientContext?.DataContext?.LookupExists("Wert", nameof(KHKMandanten), string.Format("Mandant={0} AND Jahr={1} AND Eigenschaft={2}", ClientContext.ClientId, DefaultYear, (int)property)) ?? false;
		}

		/// <summary>
		/// Shortcut for settings that do not depend on the year; always reads under DefaultYear
		/// (0).
		/// </summary>
		public T GetClientProperty<T>(MandantenEigenschaft property, T defaultValue)
		{
			return GetClientProperty(property, defaultValue, DefaultYear);
		}

		/// <summary>
		/// Maps the application-level key to the stored setting number and then reads it for
		/// DefaultYear. An unmapped key throws ArgumentOutOfRangeException instead of returning the
		/// default.
		/// </summary>
		public T GetClientProperty<T>(ClientProperty clientProperty, T defaultValue)
        {
			return GetClientProperty(MapClientProperty(clientProperty), defaultValue);
        }

		/// <summary>
		/// Looks up the value through the cache and converts it to T. A conversion failure is
		/// logged and the caller's default is returned, so a badly stored value never throws to the
		/// caller. The unconvertible value stays in the cache, so every later call fails the same
		/// way and logs again.
		/// </summary>
		public T GetClientProperty<T>(MandantenEigenschaft property, T defaultValue, int year)
		{
			object value = GetClientProperty(property, year, defaultValue);

			try
			{
				// The value is passed by ref, so whatever CastPropertyValue leaves in it is what
				// the error message below shows.
				return CastPropertyValue<T>(ref value);
			}
			catch (Exception ex)
			{
				// The log entry contains the setting's description, its number and the raw value,
				// so the faulty row can be found in the table.
				ClientContext.EventLog.LogError("GetClientProperty", string.Format(Resources.ClientPropertiesCastException, GetPropertyDescription(property, year), (int)property, value), ex);
				return defaultValue;
			}
		}

		/// <summary>
		/// Reads the display text (Bezeichnung) of a setting for the error message. Any exception
		/// is swallowed and null is returned, so a failing lookup cannot hide the conversion error
		/// being logged.
		/// </summary>
		private string GetPropertyDescription(MandantenEigenschaft property, int year)
		{
			try
			{
				return ClientContext.DataContext.LookupString("Bezeichnung", nameof(KHKMandanten), string.Format("Mandant={0} AND Jahr={1} AND Eigenschaft={2}", ClientContext.ClientId, year, (int)property));
			}
			catch
			{
				return null;
			}
		}

        /// <summary>
        /// Base-class hook; goes through the same mapping and DefaultYear lookup as the public
        /// ClientProperty overload.
        /// </summary>
        protected override T GetProperty<T>(ClientProperty clientProperty, T defaultValue)
        {
			return GetClientProperty(MapClientProperty(clientProperty), defaultValue);
        }

		/// <summary>
		/// Converts an application-level key to the stored setting number. The table is built once,
		/// on first use, and reused for every later lookup on this instance.
		/// </summary>
		private MandantenEigenschaft MapClientProperty(ClientProperty clientProperty)
        {
			// Lazy build: the table is filled only when it is still null, so each Map method runs
			// once per instance.
			if(_propertyMap == null)
            {
				_propertyMap = new Dictionary<ClientProperty, MandantenEigenschaft>();

				// Allgemein
				_propertyMap.Add(ClientProperty.LicenseHandlerEndpoint, MandantenEigenschaft.LicenseHandlerEndpoint);

				// Dictionary.Add throws ArgumentException on a duplicate key, so each
				// ClientProperty may be added by only one of these methods, and only once. The
				// same MandantenEigenschaft may appear as a value more than once.
				MapPlattformProperties();
				MapEbayProperties();
				MapWebshopProperties();
				MapAmazonProperties();
				MapPaymentProperties();
				MapMailmanagmentProperties();
				MapMotorsProperties();
				MapLogisticProperties();
				MapShopsystemBackOfficeProperties();
				MapEtikettendruckProperties();
				MapAllyouneedProperties();
				MapRakutenProperties();

				// The telesales notification keys point to the platform notification settings, so
				// both areas read the same stored value.
				MapTelesalesProperties();
				MapPrintingProperties();
			}

			// Any ClientProperty not added by one of the Map methods ends up here. Adding a new
			// key therefore needs a matching Add call, or every read of it throws.
			if(!_propertyMap.ContainsKey(clientProperty))
            {
				// The message is German for "no mapping to a MandantenEigenschaft" and is kept
				// that way for the log.
				throw new ArgumentOutOfRangeException(nameof(clientProperty), clientProperty, "Kein Mapping zu einer MandantenEigenschaft");
			}

			return _propertyMap[clientProperty];
		}

		/// <summary>
		/// General platform, payment-terms, picking, reminder, licence and e-mail rendering
		/// settings.
		/// </summary>
		private void MapPlattformProperties()
        {
			_propertyMap.Add(ClientProperty.MandantenName, MandantenEigenschaft.Mandantenname);
			_propertyMap.Add(ClientProperty.PlattformBenachrichtigung, MandantenEigenschaft.PlattformBenachrichtigung);
			_propertyMap.Add(ClientProperty.PlattformBenachrichtigungEmpfänger, MandantenEigenschaft.PlattformBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.PlattformStuecklistenAufloesen, MandantenEigenschaft.PlattformStuecklistenAufloesen);
			_propertyMap.Add(ClientProperty.PlattformTeilzahlungBetrag, MandantenEigenschaft.PlattformTeilzahlungBetrag);
			_propertyMap.Add(ClientProperty.PlattformMaxEmailsProBatch, MandantenEigenschaft.PlattformMaxEmailsProBatch);
			_propertyMap.Add(ClientProperty.PlattformEasyLogTagesabschlussImportverzeichnis, MandantenEigenschaft.PlattformEasyLogTagesabschlussImportverzeichnis);
			_propertyMap.Add(ClientProperty.PlattformEasyLogTagesabschlussArchivverzeichnis, MandantenEigenschaft.PlattformEasyLogTagesabschlussArchivverzeichnis);
			_propertyMap.Add(ClientProperty.PlattformMandantenSprache, MandantenEigenschaft.Mandantensprache);
			_propertyMap.Add(ClientProperty.AllgemeinKeineTeillieferungZahlungskonditionen, MandantenEigenschaft.AllgemeinKeineTeillieferungZahlungskonditionen);
			_propertyMap.Add(ClientProperty.AllgemeinVorauskasseZahlungskonditionen, MandantenEigenschaft.AllgemeinVorauskasseZahlungskonditionen);
			_propertyMap.Add(ClientProperty.AllgemeinAbholungZahlungskondition, MandantenEigenschaft.AllgemeinAbholungZahlungskondition);
			_propertyMap.Add(ClientProperty.PlattformMdePicklistenErstellen, MandantenEigenschaft.PlattformMdePicklistenErstellen);
			_propertyMap.Add(ClientProperty.PlattformMaximumEventLogLength, MandantenEigenschaft.PlattformMaximumEventLogLength);
			_propertyMap.Add(ClientProperty.FIBUVorauskasseDifferenzUnterzahlung, MandantenEigenschaft.FIBUVorauskasseDifferenzUnterzahlung);
			_propertyMap.Add(ClientProperty.FIBUVorauskasseDifferenzUeberzahlung, MandantenEigenschaft.FIBUVorauskasseDifferenzUeberzahlung);
			// The key name carries an extra suffix, but the stored setting is the plain
			// reorganisation storage-location setting.
			_propertyMap.Add(ClientProperty.PlattformMdeWiedereinlagerungslagerplatzFuerStornoBuchungen, MandantenEigenschaft.PlattformMdeWiedereinlagerungslagerplatz);
			_propertyMap.Add(ClientProperty.PlattformMdeStornoBelegarten, MandantenEigenschaft.PlattformMdeStornoBelegarten);
			_propertyMap.Add(ClientProperty.AllgemeinKommisionierbareBelegarten, MandantenEigenschaft.AllgemeinKommisionierbareBelegarten);
			_propertyMap.Add(ClientProperty.AllgemeinBelegartKommisionierung, MandantenEigenschaft.AllgemeinBelegartKommisionierung);
			_propertyMap.Add(ClientProperty.AllgemeinKommisionierungDruckprozess, MandantenEigenschaft.AllgemeinKommisionierungDruckprozess);
			_propertyMap.Add(ClientProperty.AllgemeinRechnungskreisBelegartKommisionierung, MandantenEigenschaft.AllgemeinRechnungskreisBelegartKommisionierung);
			_propertyMap.Add(ClientProperty.AllgemeinRechnungskreisKommissionierungDruckprozess, MandantenEigenschaft.AllgemeinRechnungskreisKommissionierungDruckprozess);
			_propertyMap.Add(ClientProperty.AllgemeinManuellAbschliessenEinblenden, MandantenEigenschaft.AllgemeinManuellAbschliessenEinblenden);
			_propertyMap.Add(ClientProperty.PlattformEmailRenderTextPositionsInDocumentOverview, MandantenEigenschaft.PlattformEmailRenderTextPositionsInDocumentOverview);
			_propertyMap.Add(ClientProperty.PlattformEmailRenderDimensionTextInDocumentOverview, MandantenEigenschaft.PlattformEmailRenderDimensionTextInDocumentOverview);
			_propertyMap.Add(ClientProperty.PlattformEmailRenderLongInDocumentOverview, MandantenEigenschaft.PlattformEmailRenderLongInDocumentOverview);
			_propertyMap.Add(ClientProperty.PlattformAPIPDFDruckprozess, MandantenEigenschaft.PlattformApiPdfDruckprozess);
			_propertyMap.Add(ClientProperty.PlattformApiMemoVorneEinfuegen, MandantenEigenschaft.PlattformApiMemoVorneEinfuegen);
			_propertyMap.Add(ClientProperty.PlattformApiAuftragsstornoBelegart, MandantenEigenschaft.PlattformApiAuftragsstornoBelegart);
			_propertyMap.Add(ClientProperty.AllgemeinTrackinglink, MandantenEigenschaft.AllgemeinTrackinglink);
			_propertyMap.Add(ClientProperty.AllgemeinVorauskasseDifferenzZuschlagsart, MandantenEigenschaft.AllgemeinVorauskasseDifferenzZuschlagsart);
			_propertyMap.Add(ClientProperty.AllgemeinUserLagerplatz, MandantenEigenschaft.AllgemeinUserLagerplatz);
			_propertyMap.Add(ClientProperty.PlattformMahnung1Tage, MandantenEigenschaft.PlattformMahnung1Tage);
			_propertyMap.Add(ClientProperty.PlattformMahnung2Tage, MandantenEigenschaft.PlattformMahnung2Tage);
			_propertyMap.Add(ClientProperty.PlattformMahnung3Tage, MandantenEigenschaft.PlattformMahnung3Tage);
			_propertyMap.Add(ClientProperty.PlattformAbschlussaktion, MandantenEigenschaft.PlattformAbschlussaktion);
			_propertyMap.Add(ClientProperty.PlattformAbschlussaktionZahlungskonditionen, MandantenEigenschaft.PlattformAbschlussaktionZahlungskonditionen);
			_propertyMap.Add(ClientProperty.PlattformAbschlussaktionTage, MandantenEigenschaft.PlattformAbschlussaktionTage);
			_propertyMap.Add(ClientProperty.PlattformAbschlussaktionEmpfaenger, MandantenEigenschaft.PlattformAbschlussaktionEmpfaenger);
			_propertyMap.Add(ClientProperty.PlattformEmailProfilEreignisanzeige, MandantenEigenschaft.PlattformEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.PlattformEmailProfilAbschlussaktion, MandantenEigenschaft.PlattformEmailProfilAbschlussaktion);
			_propertyMap.Add(ClientProperty.AllgemeinEKGrundlage, MandantenEigenschaft.AllgemeinEKGrundlage);
			_propertyMap.Add(ClientProperty.LicenseServerCustomerNumber, MandantenEigenschaft.LicenseServerCustomerNumber);
			_propertyMap.Add(ClientProperty.LicenseServerUserName, MandantenEigenschaft.LicenseServerUserName);
			_propertyMap.Add(ClientProperty.LicenseServerPassword, MandantenEigenschaft.LicenseServerPassword);
			_propertyMap.Add(ClientProperty.UseLegacyLicenseService, MandantenEigenschaft.UseLegacyLicenseService);
			_propertyMap.Add(ClientProperty.PlattformPdfInXInvoice, MandantenEigenschaft.PlattformPdfInXInvoice);
			_propertyMap.Add(ClientProperty.PlattformBookingAssignmentSearchForInvoiceDocumentDateLookBackDays, MandantenEigenschaft.PlattformBookingAssignmentSearchForInvoiceDocumentDateLookBackDays);
			_propertyMap.Add(ClientProperty.PlattformOpenInvoiceExcludedCustomerGroups, MandantenEigenschaft.PlattformOpenInvoiceExcludedCustomerGroups);
			// The analytics link keys 1 to 24 are stored in the numbered Bild…Link settings with
			// the same index, so the numbers must stay aligned when entries are added.
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics1Link, MandantenEigenschaft.Bild1Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics2Link, MandantenEigenschaft.Bild2Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics3Link, MandantenEigenschaft.Bild3Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics4Link, MandantenEigenschaft.Bild4Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics5Link, MandantenEigenschaft.Bild5Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics6Link, MandantenEigenschaft.Bild6Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics7Link, MandantenEigenschaft.Bild7Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics8Link, MandantenEigenschaft.Bild8Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics9Link, MandantenEigenschaft.Bild9Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics10Link, MandantenEigenschaft.Bild10Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics11Link, MandantenEigenschaft.Bild11Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics12Link, MandantenEigenschaft.Bild12Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics13Link, MandantenEigenschaft.Bild13Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics14Link, MandantenEigenschaft.Bild14Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics15Link, MandantenEigenschaft.Bild15Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics16Link, MandantenEigenschaft.Bild16Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics17Link, MandantenEigenschaft.Bild17Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics18Link, MandantenEigenschaft.Bild18Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics19Link, MandantenEigenschaft.Bild19Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics20Link, MandantenEigenschaft.Bild20Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics21Link, MandantenEigenschaft.Bild21Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics22Link, MandantenEigenschaft.Bild22Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics23Link, MandantenEigenschaft.Bild23Link);
			_propertyMap.Add(ClientProperty.PlattformGoogleAnalytics24Link, MandantenEigenschaft.Bild24Link);
		}

		/// <summary>
		/// eBay settings, plus the general system error mail settings and bill-of-material
		/// resolution for mail, which are also registered here.
		/// </summary>
		private void MapEbayProperties()
        {
			_propertyMap.Add(ClientProperty.eBayEmailProfilEreignisanzeige, MandantenEigenschaft.eBayEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.SystemMailbenachrichtigungBeiFehler, MandantenEigenschaft.SystemMailbenachrichtigungBeiFehler);
			_propertyMap.Add(ClientProperty.SystemMailbenachrichtigungMailadresse, MandantenEigenschaft.SystemMailbenachrichtigungMailadresse);
			_propertyMap.Add(ClientProperty.eBayEinstellmengeGroesserVerfuegbarkeit, MandantenEigenschaft.eBayEinstellmengeGroesserVerfuegbarkeit);
			_propertyMap.Add(ClientProperty.eBayAlwaysEuWithoutUStId, MandantenEigenschaft.eBayAlwaysEuWithoutUStId);
			_propertyMap.Add(ClientProperty.eBayAuftragVerkaeuferZusammenfassen, MandantenEigenschaft.eBayAuftragVerkaeuferZusammenfassen);
			_propertyMap.Add(ClientProperty.eBayFestpreisartikelProArtikel, MandantenEigenschaft.eBayFestpreisartikelProArtikel);
			_propertyMap.Add(ClientProperty.eBayFestpreisartikelProEbayArtikel, MandantenEigenschaft.eBayFestpreisartikelProEbayArtikel);
			_propertyMap.Add(ClientProperty.eBayZeitversatzMax, MandantenEigenschaft.eBayZeitversatzMax);
			_propertyMap.Add(ClientProperty.MailStuecklisteAufloesen, MandantenEigenschaft.MailStuecklisteAufloesen);
			_propertyMap.Add(ClientProperty.eBayEmailversandDurchPlattform, MandantenEigenschaft.eBayEmailversandDurchPlattform);
		}

		/// <summary>
		/// Web shop notification settings and the defaults applied when a shop registration is
		/// taken over as a customer.
		/// </summary>
		private void MapWebshopProperties()
        {
			_propertyMap.Add(ClientProperty.WebshopBenachrichtigung, MandantenEigenschaft.WebshopBenachrichtigung);
			_propertyMap.Add(ClientProperty.WebshopBenachrichtigungEmpfänger, MandantenEigenschaft.WebshopBenachrichtigungEmpfänger);
			// On the stored side these settings use an underscore in their names; the
			// application-side keys do not.
			_propertyMap.Add(ClientProperty.WebshopAktualisierungsmeldungAnzeigen, MandantenEigenschaft.WebshopAktualisierungsmeldung_Anzeigen);
			_propertyMap.Add(ClientProperty.WebshopRegistrierungsuebernahmeAdressgruppe, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Adressgruppe);
			_propertyMap.Add(ClientProperty.WebshopRegistrierungsuebernahmePreisliste, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Preisliste);
			_propertyMap.Add(ClientProperty.WebshopRegistrierungsuebernahmeRabattliste, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Rabattliste);
			_propertyMap.Add(ClientProperty.WebshopRegistrierungsuebernahmeZahlungskondition, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Zahlungskondition);
			_propertyMap.Add(ClientProperty.WebshopRegistrierungsuebernahmeVertreter, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Vertreter);
			_propertyMap.Add(ClientProperty.WebshopRegistrierungsuebernahmeKundengruppe, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Kundengruppe);
		}

		/// <summary>
		/// Amazon marketplace settings, including FBA document types, labels and period-lock
		/// booking options.
		/// </summary>
		private void MapAmazonProperties()
        {
			_propertyMap.Add(ClientProperty.AmazonEmailProfilEreignisanzeige, MandantenEigenschaft.AmazonEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.AmazonBenachrichtigung, MandantenEigenschaft.AmazonBenachrichtigung);
			_propertyMap.Add(ClientProperty.AmazonBenachrichtigungEmpfänger, MandantenEigenschaft.AmazonBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.AmazonStandardbenutzer, MandantenEigenschaft.AmazonStandardbenutzer);
			_propertyMap.Add(ClientProperty.AmazonVorgabenNurBeiNeuanlage, MandantenEigenschaft.AmazonVorgabenNurBeiNeuanlage);
			_propertyMap.Add(ClientProperty.AmazonRepricingMaxPerBatch, MandantenEigenschaft.AmazonRepricingMaxPerBatch);
			_propertyMap.Add(ClientProperty.AmazonOrderFulfillmentWithoutShippingDataAfter, MandantenEigenschaft.AmazonOrderFulfillmentWithoutShippingDataAfter);
			_propertyMap.Add(ClientProperty.AmazonOrderFulfillmentWithoutShippingDataShippers, MandantenEigenschaft.AmazonOrderFulfillmentWithoutShippingDataShippers);
			_propertyMap.Add(ClientProperty.AmazonTemplatesystemAktiv, MandantenEigenschaft.AmazonTemplatesystemAktiv);
			_propertyMap.Add(ClientProperty.AmazonZeitversatz, MandantenEigenschaft.AmazonZeitversatz);
			_propertyMap.Add(ClientProperty.AmazonCBAExcludedTransactions, MandantenEigenschaft.AmazonCBAExcludedTransactions);
			_propertyMap.Add(ClientProperty.AmazonVcsRechnungsdruckAbbrechen, MandantenEigenschaft.AmazonVcsRechnungsdruckAbbrechen);
			_propertyMap.Add(ClientProperty.AmazonVcsRechnungsEmailversandAbbrechen, MandantenEigenschaft.AmazonVcsRechnungsEmailversandAbbrechen);
			_propertyMap.Add(ClientProperty.AmazonReverseChargeCountries, MandantenEigenschaft.AmazonReverseChargeCountries);
			_propertyMap.Add(ClientProperty.AmazonArtikelAppDesigner, MandantenEigenschaft.AmazonArtikelAppDesigner);
			_propertyMap.Add(ClientProperty.AmazonBookToDifferentPeriodIfLocked, MandantenEigenschaft.AmazonBookToDifferentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.AmazonFbaAuftragsbestaetigungBelegart, MandantenEigenschaft.AmazonFbaAuftragsbestaetigungBelegart);
			_propertyMap.Add(ClientProperty.AmazonFbaLieferscheinBelegart, MandantenEigenschaft.AmazonFbaLieferscheinBelegart);
			_propertyMap.Add(ClientProperty.AmazonFbaRuecklieferscheinBelegart, MandantenEigenschaft.AmazonFbaRuecklieferscheinBelegart);
			_propertyMap.Add(ClientProperty.AmazonFbaWarenbuchungUeberTransferlager, MandantenEigenschaft.AmazonFbaWarenbuchungUeberTransferlager);
			_propertyMap.Add(ClientProperty.AmazonFbaRuecklieferscheinTransferlagerBelegart, MandantenEigenschaft.AmazonFbaRuecklieferscheinTransferlagerBelegart);
			_propertyMap.Add(ClientProperty.AmazonFbaLieferscheinTransferlagerBelegart, MandantenEigenschaft.AmazonFbaLieferscheinTransferlagerBelegart);
			_propertyMap.Add(ClientProperty.AmazonFbaPickliste, MandantenEigenschaft.AmazonFbaPickliste);
			_propertyMap.Add(ClientProperty.AmazonFbaArtikeletikett, MandantenEigenschaft.AmazonFbaArtikeletikett);
			_propertyMap.Add(ClientProperty.AmazonFbaKartonetikett, MandantenEigenschaft.AmazonFbaKartonetikett);
			_propertyMap.Add(ClientProperty.AmazonFbaPackzettel, MandantenEigenschaft.AmazonFbaPackzettel);
			_propertyMap.Add(ClientProperty.AmazonFbaStandardMengeProPaket, MandantenEigenschaft.AmazonFbaStandardMengeProPaket);
			_propertyMap.Add(ClientProperty.AmazonBookOnCurrentPeriodIfLocked, MandantenEigenschaft.AmazonBookOnCurrentPeriodIfLocked);
		}

		/// <summary>
		/// Payment service provider settings: notification, booking period handling, time offsets,
		/// excluded transaction types and refund rules.
		/// </summary>
		private void MapPaymentProperties()
        {
			_propertyMap.Add(ClientProperty.PspEmailProfilEreignisanzeige, MandantenEigenschaft.PspEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.PspBenachrichtigung, MandantenEigenschaft.PspBenachrichtigung);
			_propertyMap.Add(ClientProperty.PspBenachrichtigungEmpfänger, MandantenEigenschaft.PspBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.PspAmazonPaymentsBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspAmazonPaymentsBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.PspAmazonPaymentsExcludedTransactionTypes, MandantenEigenschaft.PspAmazonPaymentsExcludedTransactionTypes);
			_propertyMap.Add(ClientProperty.PspAmazonPaymentsBookingTimeShift, MandantenEigenschaft.PspAmazonPaymentsBookingTimeShift);
			_propertyMap.Add(ClientProperty.PspAmazonPaymentsBookingTimeShiftForNotAssignableTransactions, MandantenEigenschaft.PspAmazonPaymentsBookingTimeShiftForNotAssignableTransactions);
			_propertyMap.Add(ClientProperty.PspBankBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspBankBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.PspBankUnderpaymentTolerance, MandantenEigenschaft.PspBankUnderpaymentTolerance);
			_propertyMap.Add(ClientProperty.PspBankOverpaymentTolerance, MandantenEigenschaft.PspBankOverpaymentTolerance);
			_propertyMap.Add(ClientProperty.PspBankFindByNameParts, MandantenEigenschaft.PspBankFindByNameParts);
			_propertyMap.Add(ClientProperty.PspBankBookAssetReservations, MandantenEigenschaft.PspBankBookAssetReservations);
			_propertyMap.Add(ClientProperty.PspBankUseInvoiceTransfer, MandantenEigenschaft.PspBankUseInvoiceTransfer);
			_propertyMap.Add(ClientProperty.PspBankPaymentConditionsForTransfer, MandantenEigenschaft.PspBankPaymentConditionsForTransfer);
			_propertyMap.Add(ClientProperty.PspKlarnaBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspKlarnaBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.PspPayPalTimeOffsetBooking, MandantenEigenschaft.PspPayPalTimeOffsetBooking);
			_propertyMap.Add(ClientProperty.PspPayPalTimeOffsetAllBooking, MandantenEigenschaft.PspPayPalTimeOffsetAllBooking);
			_propertyMap.Add(ClientProperty.PspPayPalBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspPayPalBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.PspPayPalExcludedTransactionTypes, MandantenEigenschaft.PspPayPalExcludedTransactionTypes);
			_propertyMap.Add(ClientProperty.PspMoneybookersTimeOffsetBooking, MandantenEigenschaft.PspMoneybookersTimeOffsetBooking);
			_propertyMap.Add(ClientProperty.PspMoneybookersExcludedTransactionTypes, MandantenEigenschaft.PspMoneybookersExcludedTransactionTypes);
			_propertyMap.Add(ClientProperty.PspBillSafeZahlungskonditionen, MandantenEigenschaft.PspBillSafe_Zahlungskonditionen);
			_propertyMap.Add(ClientProperty.PspBillSafeBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspBillSafe_BookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.PspRefundUseInvoiceTransfer, MandantenEigenschaft.PspRefundUseInvoiceTransfer);
			_propertyMap.Add(ClientProperty.PspRefundStartDate, MandantenEigenschaft.PspRefundStartDate);
			_propertyMap.Add(ClientProperty.PspRefundOrderCancelDocumentTypes, MandantenEigenschaft.PspRefundOrderCancelDocumentTypes);
			_propertyMap.Add(ClientProperty.PspRefundExcludedDocumentTypes, MandantenEigenschaft.PspRefundExcludedDocumentTypes);
			_propertyMap.Add(ClientProperty.PspOpenInvoiceBalancingDocumentNumber, MandantenEigenschaft.PspOpenInvoiceBalancingDocumentNumber);
			// Shares storage with PlattformOpenInvoiceExcludedCustomerGroups, so the payment and
			// platform keys always return the same value.
			_propertyMap.Add(ClientProperty.PspOpenInvoiceExcludedCustomerGroups, MandantenEigenschaft.PlattformOpenInvoiceExcludedCustomerGroups);
			_propertyMap.Add(ClientProperty.PspPaydirektBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspPaydirektBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.PspPaydirektBookingTimeShift, MandantenEigenschaft.PspPaydirektBookingTimeShift);
			_propertyMap.Add(ClientProperty.PspPaydirektBookingTimeShiftForNotAssignableTransactions, MandantenEigenschaft.PspPaydirektBookingTimeShiftForNotAssignableTransactions);
			_propertyMap.Add(ClientProperty.PspEbayManagedPaymentsUsePayoutDateAsBookingDate, MandantenEigenschaft.PspEbayManagedPaymentsUsePayoutDateAsBookingDate);
			_propertyMap.Add(ClientProperty.PspEbayDelayedDays, MandantenEigenschaft.PspEbayDelayedDays);
			_propertyMap.Add(ClientProperty.PspKlarnaPaymentsUseFullPaymentReferenceForAccounting, MandantenEigenschaft.PspKlarnaPaymentsUseFullPaymentReferenceForAccounting);
			_propertyMap.Add(ClientProperty.PspPayPalCheckoutDelayedDays, MandantenEigenschaft.PspPayPalCheckoutDelayedDays);
		}

		/// <summary>
		/// The method name and the key names differ, but the keys added here are the MeinPaket
		/// notification settings.
		/// </summary>
		private void MapAllyouneedProperties()
        {
			_propertyMap.Add(ClientProperty.MeinPaketBenachrichtigung, MandantenEigenschaft.MeinPaketBenachrichtigung);
			_propertyMap.Add(ClientProperty.MeinPaketBenachrichtigungEmpfänger, MandantenEigenschaft.MeinPaketBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.MeinPaketEmailProfilEreignisanzeige, MandantenEigenschaft.MeinPaketEmailProfilEreignisanzeige);
		}

		private void MapRakutenProperties()
        {
			_propertyMap.Add(ClientProperty.RakutenEmailProfilEreignisanzeige, MandantenEigenschaft.RakutenEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.RakutenBenachrichtigung, MandantenEigenschaft.RakutenBenachrichtigung);
			_propertyMap.Add(ClientProperty.RakutenBenachrichtigungEmpfänger, MandantenEigenschaft.RakutenBenachrichtigungEmpfänger);
		}

		/// <summary>
		/// Telesales keys; the two notification keys share storage with the platform notification
		/// settings.
		/// </summary>
		private void MapTelesalesProperties()
        {
			_propertyMap.Add(ClientProperty.TelesalesBenachrichtigung, MandantenEigenschaft.PlattformBenachrichtigung);
			_propertyMap.Add(ClientProperty.TelesalesBenachrichtigungEmpfänger, MandantenEigenschaft.PlattformBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.TelesalesUseLeitcodeCheck, MandantenEigenschaft.TelesalesUseLeitcodeCheck);
			_propertyMap.Add(ClientProperty.TelesalesUseDuplicateCheck, MandantenEigenschaft.TelesalesUseDuplicateCheck);
		}

		/// <summary>
		/// Printing settings, currently only the fallback receiver address.
		/// </summary>
		private void MapPrintingProperties()
        {
			_propertyMap.Add(ClientProperty.PrintingBroadgunFallbackReceiverEmailAddress, MandantenEigenschaft.PrintingBroadgunFallbackReceiverEmailAddress);
		}

		/// <summary>
		/// Credentials for mail management; the values are returned as stored and are not
		/// transformed here.
		/// </summary>
		private void MapMailmanagmentProperties()
        {
			_propertyMap.Add(ClientProperty.MailmanagementUsername, MandantenEigenschaft.MailmanagementUsername);
			_propertyMap.Add(ClientProperty.MailmanagementPassword, MandantenEigenschaft.MailmanagementPassword);
        }

		/// <summary>
		/// Motors settings, including the TecDoc picture columns 1 to 24. As with the analytics
		/// links, each index maps to the setting with the same number.
		/// </summary>
		private void MapMotorsProperties()
        {
			_propertyMap.Add(ClientProperty.MotorsEmailProfilEreignisanzeige, MandantenEigenschaft.MotorsEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.MotorsMailBenachrichtigung, MandantenEigenschaft.MotorsMailBenachrichtigung);
			_propertyMap.Add(ClientProperty.MotorsMailBenachrichtigungEmpfaenger, MandantenEigenschaft.MotorsMailBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.MotorsTecDocProviderID, MandantenEigenschaft.MotorsTecDocProviderID);
			_propertyMap.Add(ClientProperty.MotorsVorlageGarantie, MandantenEigenschaft.MotorsVorlageGarantie);
			_propertyMap.Add(ClientProperty.MotorsTecDocPkwAktiv, MandantenEigenschaft.MotorsTecDocPkwAktiv);
			_propertyMap.Add(ClientProperty.MotorsTecDocKommerzielleFahrzeugeAktiv, MandantenEigenschaft.MotorsTecDocKommerzielleFahrzeugeAktiv);
			_propertyMap.Add(ClientProperty.MotorsTecDocTeilweiseKommerzielleFahrzeuge, MandantenEigenschaft.MotorsTecDocTeilweiseKommerzielleFahrzeuge);
			_propertyMap.Add(ClientProperty.MotorsTecDocPilotsystemNutzen, MandantenEigenschaft.MotorsTecDocPilotsystemNutzen);
			_propertyMap.Add(ClientProperty.MotorsTecDocPictureDownloadPath, MandantenEigenschaft.MotorsTecDocPictureDownloadPath);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture1Column, MandantenEigenschaft.MotorsTecDocPicture1Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture2Column, MandantenEigenschaft.MotorsTecDocPicture2Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture3Column, MandantenEigenschaft.MotorsTecDocPicture3Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture4Column, MandantenEigenschaft.MotorsTecDocPicture4Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture5Column, MandantenEigenschaft.MotorsTecDocPicture5Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture6Column, MandantenEigenschaft.MotorsTecDocPicture6Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture7Column, MandantenEigenschaft.MotorsTecDocPicture7Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture8Column, MandantenEigenschaft.MotorsTecDocPicture8Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture9Column, MandantenEigenschaft.MotorsTecDocPicture9Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture10Column, MandantenEigenschaft.MotorsTecDocPicture10Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture11Column, MandantenEigenschaft.MotorsTecDocPicture11Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture12Column, MandantenEigenschaft.MotorsTecDocPicture12Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture13Column, MandantenEigenschaft.MotorsTecDocPicture13Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture14Column, MandantenEigenschaft.MotorsTecDocPicture14Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture15Column, MandantenEigenschaft.MotorsTecDocPicture15Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture16Column, MandantenEigenschaft.MotorsTecDocPicture16Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture17Column, MandantenEigenschaft.MotorsTecDocPicture17Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture18Column, MandantenEigenschaft.MotorsTecDocPicture18Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture19Column, MandantenEigenschaft.MotorsTecDocPicture19Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture20Column, MandantenEigenschaft.MotorsTecDocPicture20Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture21Column, MandantenEigenschaft.MotorsTecDocPicture21Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture22Column, MandantenEigenschaft.MotorsTecDocPicture22Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture23Column, MandantenEigenschaft.MotorsTecDocPicture23Column);
			_propertyMap.Add(ClientProperty.MotorsTecDocPicture24Column, MandantenEigenschaft.MotorsTecDocPicture24Column);
			_propertyMap.Add(ClientProperty.MotorsDetectionByManufacturerNumber, MandantenEigenschaft.MotorsDetectionByManufacturerNumber);
		}

		/// <summary>
		/// Logistics settings for consignment, CarryPick WM6, parcelLab and returns.
		/// </summary>
		private void MapLogisticProperties()
        {
			_propertyMap.Add(ClientProperty.LogisticClientConsignmentMainItemHeaderField, MandantenEigenschaft.LogisticClientConsignmentMainItemHeaderField);
			_propertyMap.Add(ClientProperty.LogisticClientConsignmentAdditionalItemHeaderField, MandantenEigenschaft.LogisticClientConsignmentAdditionalItemHeaderField);
			_propertyMap.Add(ClientProperty.LogisticClientManualClosingBarcode, MandantenEigenschaft.LogisticClientManualClosingBarcode);
			_propertyMap.Add(ClientProperty.LogisticCarryPickInventoryBookingSessionName, MandantenEigenschaft.LogisticCarryPickInventoryBookingSessionName);
			_propertyMap.Add(ClientProperty.LogisticCarryPickInventoryBookingAddStockBookingType, MandantenEigenschaft.LogisticCarryPickInventoryBookingAddStockBookingType);
			_propertyMap.Add(ClientProperty.LogisticCarryPickInventoryBookingRemoveStockBookingType, MandantenEigenschaft.LogisticCarryPickInventoryBookingRemoveStockBookingType);
			_propertyMap.Add(ClientProperty.LogisticCarryPickInventoryBookingTransferStockBookingType, MandantenEigenschaft.LogisticCarryPickInventoryBookingTransferStockBookingType);
			_propertyMap.Add(ClientProperty.LogisticCarryPickWm6Endpoint, MandantenEigenschaft.LogisticCarryPickWm6Endpoint);
			_propertyMap.Add(ClientProperty.LogisticCarryPickWm6DefaultOrderTransportUnitType, MandantenEigenschaft.LogisticCarryPickWm6DefaultOrderTransportUnitType);
			_propertyMap.Add(ClientProperty.LogisticCarryPickWm6DefaultReplenishmentTransportUnitType, MandantenEigenschaft.LogisticCarryPickWm6DefaultReplenishmentTransportUnitType);
			_propertyMap.Add(ClientProperty.LogisticCarryPickWm6DefaultAsnType, MandantenEigenschaft.LogisticCarryPickWm6DefaultAsnType);
			_propertyMap.Add(ClientProperty.LogisticCarryPickWm6DefaultCustomer, MandantenEigenschaft.LogisticCarryPickWm6DefaultCustomer);
			_propertyMap.Add(ClientProperty.LogisticCarryPickWm6DefaultOrderType, MandantenEigenschaft.LogisticCarryPickWm6DefaultOrderType);
			_propertyMap.Add(ClientProperty.LogisticCarryPickWm6MutlipleUnitOfMeasureId, MandantenEigenschaft.LogisticCarryPickWm6MutlipleUnitOfMeasureId);
			_propertyMap.Add(ClientProperty.LogisticCarryPickWm6DefaultProductUnitOfMeasureTree, MandantenEigenschaft.LogisticCarryPickWm6DefaultProductUnitOfMeasureTree);
			_propertyMap.Add(ClientProperty.LogisticCarryPickWm6ScanValidationMode, MandantenEigenschaft.LogisticCarryPickWm6ScanValidationMode);
			_propertyMap.Add(ClientProperty.LogisticClientNewParcelBarcode, MandantenEigenschaft.LogisticClientNewParcelBarcode);
			_propertyMap.Add(ClientProperty.LogisticClientConsignmentUnloadDocuments, MandantenEigenschaft.LogisticClientConsignmentUnloadDocuments);
			_propertyMap.Add(ClientProperty.LogisticClientManualQuantityInputQuantity, MandantenEigenschaft.LogisticClientManualQuantityInputQuantity);
			_propertyMap.Add(ClientProperty.LogisticErrorLabelConfiguration, MandantenEigenschaft.LogisticErrorLabelConfiguration);
			_propertyMap.Add(ClientProperty.LogisticClientCancelDocumentBarcode, MandantenEigenschaft.LogisticClientCancelDocumentBarcode);
			_propertyMap.Add(ClientProperty.LogisticClientShippingBoxWeightAdjustmentValue, MandantenEigenschaft.LogisticClientShippingBoxWeightAdjustmentValue);
			_propertyMap.Add(ClientProperty.LogisticClientConsignmentOnlyConsignActiveDocument, MandantenEigenschaft.LogisticClientConsignmentOnlyConsignActiveDocument);
			_propertyMap.Add(ClientProperty.LogisticClientConsignmentClickableTiles, MandantenEigenschaft.LogisticClientConsignmentClickableTiles);
			_propertyMap.Add(ClientProperty.LogisticParcelLabUserName, MandantenEigenschaft.LogisticParcelLabUserName);
			_propertyMap.Add(ClientProperty.LogisticParcelLabToken, MandantenEigenschaft.LogisticParcelLabToken);
			_propertyMap.Add(ClientProperty.LogisticParcelLabProcessFrom, MandantenEigenschaft.LogisticParcelLabProcessFrom);
			_propertyMap.Add(ClientProperty.LogisticClientConsignmentConfirmMessageUnknownArticleNumberEntered, MandantenEigenschaft.LogisticClientConsignmentConfirmMessageUnknownArticleNumberEntered);
			_propertyMap.Add(ClientProperty.LogisticParcelLabArticleTransferEnabled, MandantenEigenschaft.LogisticParcelLabArticleTransferEnabled);
			_propertyMap.Add(ClientProperty.LogisticParcelLabArticleTableOrView, MandantenEigenschaft.LogisticParcelLabArticleTableOrView);
			_propertyMap.Add(ClientProperty.LogisticParcelLabDocumentFilter, MandantenEigenschaft.LogisticParcelLabDocumentFilter);
			_propertyMap.Add(ClientProperty.LogisticParcelLabOrderNumberColumn, MandantenEigenschaft.LogisticParcelLabOrderNumberColumn);
			_propertyMap.Add(ClientProperty.LogisticReturnApiUrl, MandantenEigenschaft.LogisticReturnApiUrl);
			_propertyMap.Add(ClientProperty.LogisticReturnApiUserName, MandantenEigenschaft.LogisticReturnApiUserName);
			_propertyMap.Add(ClientProperty.LogisticReturnApiPassword, MandantenEigenschaft.LogisticReturnApiPassword);
			_propertyMap.Add(ClientProperty.LogisticReturnDefaultReturnTypeId, MandantenEigenschaft.LogisticReturnDefaultReturnTypeId);
			_propertyMap.Add(ClientProperty.LogisticReturnDefaultReturnActionId, MandantenEigenschaft.LogisticReturnDefaultReturnActionId);
			_propertyMap.Add(ClientProperty.LogisticParcelLabRestrictedCustomerGroups, MandantenEigenschaft.LogisticParcelLabRestrictedCustomerGroups);
			_propertyMap.Add(ClientProperty.LogisticParcelLabCustomerGroupRestrictionType, MandantenEigenschaft.LogisticParcelLabCustomerGroupRestrictionType);
			_propertyMap.Add(ClientProperty.LogisticDeliveryCreationPreparationTimestamp, MandantenEigenschaft.LogisticDeliveryCreationPreparationTimestamp);
			_propertyMap.Add(ClientProperty.LogisticReturnIgnoreMissingCertificateBool, MandantenEigenschaft.LogisticReturnIgnoreMissingCertificateBool);
			_propertyMap.Add(ClientProperty.LogisticReturnManualQuantityInputQuantity, MandantenEigenschaft.LogisticReturnManualQuantityInputQuantity);
			_propertyMap.Add(ClientProperty.LogisticClientConsigmentShowWeightInformationBool, MandantenEigenschaft.LogisticClientConsigmentShowWeightInformationBool);
			_propertyMap.Add(ClientProperty.LogisticClientResetCarrierDCMDocumentFilter, MandantenEigenschaft.LogisticClientResetCarrierDCMDocumentFilter);
			_propertyMap.Add(ClientProperty.LogisticClientConsignmentFastScanMode, MandantenEigenschaft.LogisticClientConsignmentFastScanMode);
		}

		private void MapShopsystemBackOfficeProperties()
        {
			_propertyMap.Add(ClientProperty.ShopsystemBackOfficePasswordApiUrl, MandantenEigenschaft.ShopsystemBackOfficePasswordApiUrl);
			_propertyMap.Add(ClientProperty.ShopsystemBackOfficeUsername, MandantenEigenschaft.ShopsystemBackOfficeUsername);
			_propertyMap.Add(ClientProperty.ShopsystemBackOfficePassword, MandantenEigenschaft.ShopsystemBackOfficePassword);
		}

		private void MapEtikettendruckProperties()
        {
			_propertyMap.Add(ClientProperty.EtikettendruckPrintJobSize, MandantenEigenschaft.EtikettendruckPrintJobSize);
		}

		/// <summary>
		/// Public entry point of the dispose pattern. Dispose(bool) is empty here, so this releases
		/// nothing and leaves the cache in place. A subclass can override Dispose(bool) to add
		/// cleanup.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
    }
}
