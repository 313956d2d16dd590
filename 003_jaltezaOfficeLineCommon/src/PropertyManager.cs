/*
 * Resolves client (Mandant) settings to typed values and caches them for the life of the instance.
 * A caller either passes a MandantenEigenschaft id directly or passes a ClientProperty, which
 * MapClientProperty translates through a table it builds on first use. The id, the year (usually
 * DefaultYear) and the current ClientContext.ClientId select a Wert value from KHKMandanten. That
 * value is cached in _clientProperties and converted to T by CastPropertyValue. When the value
 * cannot be converted, the error is logged and the caller's default is returned. The cache is
 * filled lazily, one entry per client, year and property, and no shown member ever removes or
 * refreshes an entry.
 */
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
	/// <summary>
	/// Hidden from COM. The class extends ClientPropertyManager by supplying the GetProperty
	/// override and the existence check that resolve ClientProperty keys against KHKMandanten. The
	/// empty Dispose pattern lets derived classes release resources of their own.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class PropertyManager : ClientPropertyManager, IDisposable
	{
		/// <summary>
		/// Year key used by every read except the explicit-year overload of
		/// GetClientProperty&lt;T&gt;, and by DoesPropertyExists. Those reads always filter on
		/// Jahr=0 and cache under year 0.
		/// </summary>
		private const int	DefaultYear = 0;

		/// <summary>
		/// ClientProperty to MandantenEigenschaft table. It stays null until the first
		/// MapClientProperty call fills it, and after that it is reused by every later call.
		/// Several keys may point at the same MandantenEigenschaft, and such keys then share one
		/// stored value.
		/// </summary>
		private Dictionary<ClientProperty, MandantenEigenschaft> _propertyMap;
		/// <summary>
		/// Three-level cache: client id, then year, then property id, then the raw object that was
		/// loaded or defaulted. SortedList keeps each level ordered by key. Only
		/// GetClientProperty(MandantenEigenschaft, int, object) writes to it.
		/// </summary>
		private readonly SortedList<short, SortedList<int, SortedList<MandantenEigenschaft, object>>> _clientProperties;


		/// <summary>
		/// Convenience overload. It resolves the e-mail profile repository from the context's IoC
		/// container. clientContext is dereferenced in the initializer, so it must not be null
		/// here.
		/// </summary>
		public PropertyManager(IClientContext clientContext)
            : this(clientContext, clientContext.IocContainer.Resolve<IEmailProfileRepository>())
        {
        }

		/// <summary>
		/// Both constructors end here. The base class receives the context and the repository, and
		/// this class starts with an empty cache and no mapping table.
		/// </summary>
		public PropertyManager(IClientContext clientContext, IEmailProfileRepository emailProfileRepository)
			: base(clientContext, emailProfileRepository)
		{
			// Left null on purpose, because MapClientProperty uses null as the signal to build the
			// table on its first call.
			_propertyMap = null;
			// Created once and readonly, so entries from every client id the context reports
			// during the instance's life accumulate in the same structure.
			_clientProperties = new SortedList<short, SortedList<int, SortedList<MandantenEigenschaft, object>>>();
		}

		/// <summary>
		/// Cache-through reader for the raw stored value. It creates any missing client and year
		/// levels. On a cache miss it asks the data store once and stores the result, or
		/// defaultValue when the store returns null. The returned object is the cached one, not
		/// necessarily the defaultValue of the current call. Example: a first call for property P
		/// with default 10 and no row caches a boxed 10. A later call for P with default 20 then
		/// gets back that 10.
		/// </summary>
		private object GetClientProperty(MandantenEigenschaft property, int year, object defaultValue)
		{
			// ClientContext.ClientId is read again at every step, so entries land under whichever
			// client id is current at call time. Values of different clients therefore never
			// overwrite each other.
			if (!_clientProperties.ContainsKey(ClientContext.ClientId))
			{
				_clientProperties.Add(ClientContext.ClientId, new SortedList<int, SortedList<MandantenEigenschaft, object>>());
			}

			// Creates the per-year level on demand. Year 0 (DefaultYear) and explicit years are
			// cached independently even for the same property.
			if (!_clientProperties[ClientContext.ClientId].ContainsKey(year))
			{
				_clientProperties[ClientContext.ClientId].Add(year, new SortedList<MandantenEigenschaft, object>());
			}

			// Only a miss reaches the database. After the first read, every later call for the
			// same client, year and property is served from memory, including calls where the
			// stored value was null and the default was cached instead.
			if (!_clientProperties[ClientContext.ClientId][year].ContainsKey(property))
			{
				// A null result from the lookup is replaced by the first caller's default. That
				// default is what gets cached, so the first caller's choice persists for the whole
				// instance.
				object value = LoadPropertyValueFromDataStore((int)property, year) ?? defaultValue;
				// Add runs only after the ContainsKey check above, so the same property is never
				// added twice within a year.
				_clientProperties[ClientContext.ClientId][year].Add(property, value);
			}

			// Returns the cached object without conversion. Typing is left to CastPropertyValue in
			// the generic overload.
			return _clientProperties[ClientContext.ClientId][year][property];
		}

		/// <summary>
		/// Virtual data-store hook. A derived class can override it to supply values from another
		/// source without changing the caching or casting logic. It receives the numeric
		/// MandantenEigenschaft id and the year, and a null return means the caller's default is
		/// used.
		/// </summary>
		protected internal virtual string LoadPropertyValueFromDataStore(int property, int year)
		{
			// The filter is built only from integers (client id, year, property id), so it
			// contains numbers and no free text. It selects the Wert column of the matching
			// KHKMandanten row.
			return ClientContext.DataContext.LookupString("Wert", nameof(KHKMandanten), string.Format("Mandant={0} AND Jahr={1} AND Eigenschaft={2}", ClientContext.ClientId, year, property));
		}

		/// <summary>
		/// Reports whether a row exists for the property under DefaultYear. It neither uses nor
		/// fills the cache, so every call queries the database.
		/// </summary>
		public override bool DoesPropertyExists(ClientProperty clientProperty)
        {
			// Mapping comes first, so an unmapped ClientProperty throws
			// ArgumentOutOfRangeException before any null check on the context is reached.
			var property = MapClientProperty(clientProperty);

			// The null-conditional chain returns false when ClientContext or its DataContext is
			// null, instead of throwing. Only year 0 is checked, so a row stored under another
			// year does not count.
			return ClientContext?.DataContext?.LookupExists("Wert", nameof(KHKMandanten), string.Format("Mandant={0} AND Jahr={1} AND Eigenschaft={2}", ClientContext.ClientId, DefaultYear, (int)property)) ?? false;
		}

		/// <summary>
		/// Reads under DefaultYear. Because of the cache, the first default passed for a property
		/// wins on later calls for the same client.
		/// </summary>
		public T GetClientProperty<T>(MandantenEigenschaft property, T defaultValue)
		{
			return GetClientProperty(property, defaultValue, DefaultYear);
		}

		/// <summary>
		/// Shortcut without a caller default: reads under DefaultYear (0) and falls back to
		/// default(T) when no row exists.
		/// </summary>
		public T GetClientProperty<T>(MandantenEigenschaft property)
		{
			return GetClientProperty(property, default(T));
		}

		/// <summary>
		/// Entry point for ClientProperty keys. The key is translated through the mapping table,
		/// and an unmapped key throws ArgumentOutOfRangeException from MapClientProperty. The value
		/// is then read under DefaultYear.
		/// </summary>
		public T GetClientProperty<T>(ClientProperty clientProperty, T defaultValue)
        {
			return GetClientProperty(MapClientProperty(clientProperty), defaultValue);
        }

		/// <summary>
		/// Typed read for a given year. The raw value comes from the cache, or from the data store
		/// on a miss, and is converted by CastPropertyValue. Any exception during conversion is
		/// logged and answered with this call's defaultValue. The cache keeps the raw object, so
		/// the same failure and log entry repeat on every later call for that property.
		/// </summary>
		public T GetClientProperty<T>(MandantenEigenschaft property, T defaultValue, int year)
		{
			// The default is boxed into object here. This matters because the cache stores that
			// boxed value when no row exists, and a later call with a different T then receives an
			// object of the first call's type.
			object value = GetClientProperty(property, year, defaultValue);

			try
			{
				// The value is passed by ref to CastPropertyValue. Reassigning the local cannot
				// alter the cache slot, which still holds the original object.
				return CastPropertyValue<T>(ref value);
			}
			catch (Exception ex)
			{
				// The log entry carries the property's Bezeichnung (null if that lookup fails),
				// its numeric id and the raw value that could not be converted. string.Format
				// renders a null argument as an empty string, so a missing description does not
				// stop the message.
				ClientContext.EventLog.LogError("GetClientProperty", string.Format(Resources.ClientPropertiesCastException, GetPropertyDescription(property, year), (int)property, value), ex);
				// Returns this call's default, not the cached value, so a caller can still get a
				// usable result while the stored setting is unreadable as T.
				return defaultValue;
			}
		}

		/// <summary>
		/// Fetches the Bezeichnung of the same row that holds the value. It is used only to make
		/// the cast-failure log readable.
		/// </summary>
		private string GetPropertyDescription(MandantenEigenschaft property, int year)
		{
			// The lookup uses the same client, year and property filter as the value read, so the
			// description always belongs to the row whose value failed to convert.
			try
			{
				return ClientContext.DataContext.LookupString("Bezeichnung", nameof(KHKMandanten), string.Format("Mandant={0} AND Jahr={1} AND Eigenschaft={2}", ClientContext.ClientId, year, (int)property));
			}
			catch
			{
				// Every exception is swallowed and replaced by null. A failing description lookup
				// therefore cannot turn the logging path in GetClientProperty<T> into a second
				// exception.
				return null;
			}
		}

        /// <summary>
        /// Base-class hook for ClientProperty reads. It behaves like the public ClientProperty
        /// overload: map the key, then read under DefaultYear through the cache.
        /// </summary>
        protected override T GetProperty<T>(ClientProperty clientProperty, T defaultValue)
        {
			// An unmapped key surfaces here as ArgumentOutOfRangeException from MapClientProperty.
			// It is not turned into defaultValue.
			return GetClientProperty(MapClientProperty(clientProperty), defaultValue);
        }

		/// <summary>
		/// Translates a ClientProperty into the MandantenEigenschaft id stored in KHKMandanten. The
		/// table is built once and then only read. Many ClientProperty keys may share one
		/// MandantenEigenschaft, but each ClientProperty must appear only once overall.
		/// </summary>
		private MandantenEigenschaft MapClientProperty(ClientProperty clientProperty)
        {
			// Lazy build. Only the first call pays for filling the dictionary, and every later
			// call is a plain lookup.
			if(_propertyMap == null)
            {
				// The field is assigned before filling, and every Map* helper below writes
				// straight into it. Dictionary.Add throws ArgumentException on a duplicate key, so
				// adding a ClientProperty that already appears in any helper breaks the build.
				_propertyMap = new Dictionary<ClientProperty, MandantenEigenschaft>();

				// Allgemein
				_propertyMap.Add(ClientProperty.LicenseHandlerEndpoint, MandantenEigenschaft.LicenseHandlerEndpoint);

				// The helpers are grouped by module. Their order does not affect lookups, because
				// each only adds distinct keys to the same dictionary.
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

				// These two helpers run as part of the same build. Telesales reuses the Plattform
				// notification entries, so it shares stored values with them.
				MapTelesalesProperties();
				MapPrintingProperties();
			}

			// A ClientProperty that no helper adds is rejected here. Every key a caller uses must
			// be registered in one of the Map* methods.
			if(!_propertyMap.ContainsKey(clientProperty))
            {
				// The exception carries the parameter name and the offending value, so the log
				// shows which ClientProperty lacked a mapping.
				throw new ArgumentOutOfRangeException(nameof(clientProperty), clientProperty, "Kein Mapping zu einer MandantenEigenschaft");
			}

			// Lookup after the guard above. The indexer cannot throw KeyNotFoundException here.
			return _propertyMap[clientProperty];
		}

		/// <summary>
		/// Registers the general platform keys. Several of them point at Allgemein* or FIBU* ids
		/// rather than Plattform* ids, and the license-server and image-link keys are grouped here
		/// too.
		/// </summary>
		private void MapPlattformProperties()
        {
			_propertyMap.Add(ClientProperty.ModulePlattformClientName, MandantenEigenschaft.Mandantenname);
			_propertyMap.Add(ClientProperty.ModulePlattformNotificationCode, MandantenEigenschaft.PlattformBenachrichtigung);
			_propertyMap.Add(ClientProperty.ModulePlattformNotificationRecipient, MandantenEigenschaft.PlattformBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.ModulePlattformDecomposePartsListsOnEmails, MandantenEigenschaft.PlattformStuecklistenAufloesen);
			_propertyMap.Add(ClientProperty.ModulePlattformPartialPaymentAmount, MandantenEigenschaft.PlattformTeilzahlungBetrag);
			_propertyMap.Add(ClientProperty.ModulePlattformMaxEmailsPerBatch, MandantenEigenschaft.PlattformMaxEmailsProBatch);
			_propertyMap.Add(ClientProperty.ModulePlattformEasyLogDailyClosingImportPath, MandantenEigenschaft.PlattformEasyLogTagesabschlussImportverzeichnis);
			_propertyMap.Add(ClientProperty.ModulePlattformEasyLogDailyClosingArchivePath, MandantenEigenschaft.PlattformEasyLogTagesabschlussArchivverzeichnis);
			_propertyMap.Add(ClientProperty.ModulePlattformDefaultLanguage, MandantenEigenschaft.Mandantensprache);
			_propertyMap.Add(ClientProperty.ModulePlattformNoPartialShipmentPaymentCondition, MandantenEigenschaft.AllgemeinKeineTeillieferungZahlungskonditionen);
			_propertyMap.Add(ClientProperty.ModulePlattformPrepaidPaymentConditions, MandantenEigenschaft.AllgemeinVorauskasseZahlungskonditionen);
			_propertyMap.Add(ClientProperty.ModulePlattformPickupPaymentConditions, MandantenEigenschaft.AllgemeinAbholungZahlungskondition);
			_propertyMap.Add(ClientProperty.ModulePlattformMdePicklistenErstellen, MandantenEigenschaft.PlattformMdePicklistenErstellen);
			_propertyMap.Add(ClientProperty.MaximumEventLogLength, MandantenEigenschaft.PlattformMaximumEventLogLength);
			_propertyMap.Add(ClientProperty.ModulePlattformFiBuPrepaymentDifferenceUnderpayment, MandantenEigenschaft.FIBUVorauskasseDifferenzUnterzahlung);
			_propertyMap.Add(ClientProperty.ModulePlattformFiBuPrepaymentDifferenceOverpayment, MandantenEigenschaft.FIBUVorauskasseDifferenzUeberzahlung);
			_propertyMap.Add(ClientProperty.ModulePlattformMdeRestorageStockBinId, MandantenEigenschaft.PlattformMdeWiedereinlagerungslagerplatz);
			_propertyMap.Add(ClientProperty.ModulePlattformMdeCancelationDocumentTypes, MandantenEigenschaft.PlattformMdeStornoBelegarten);
			_propertyMap.Add(ClientProperty.ModulePlattformConsignableDocumentTypes, MandantenEigenschaft.AllgemeinKommisionierbareBelegarten);
			_propertyMap.Add(ClientProperty.ModulePlattformConsignmentFollowupDocumentType, MandantenEigenschaft.AllgemeinBelegartKommisionierung);
			_propertyMap.Add(ClientProperty.ModulePlattformConsignmentPrintingProcess, MandantenEigenschaft.AllgemeinKommisionierungDruckprozess);
			_propertyMap.Add(ClientProperty.ModulePlattformConsignmentInvoiceCircleFollowupDocumentType, MandantenEigenschaft.AllgemeinRechnungskreisBelegartKommisionierung);
			_propertyMap.Add(ClientProperty.ModulePlattformConsignmentInvoiceCirclePrintingProcess, MandantenEigenschaft.AllgemeinRechnungskreisKommissionierungDruckprozess);
			_propertyMap.Add(ClientProperty.ModulePlattformConsignmentManualClosingAllowed, MandantenEigenschaft.AllgemeinManuellAbschliessenEinblenden);
			_propertyMap.Add(ClientProperty.ModulePlattformEmailRenderTextPositionsInDocumentOverview, MandantenEigenschaft.PlattformEmailRenderTextPositionsInDocumentOverview);
			_propertyMap.Add(ClientProperty.ModulePlattformEmailRenderDimensionTextInDocumentOverview, MandantenEigenschaft.PlattformEmailRenderDimensionTextInDocumentOverview);
			_propertyMap.Add(ClientProperty.ModulePlattformEmailRenderLongTextInDocumentOverview, MandantenEigenschaft.PlattformEmailRenderLongInDocumentOverview);
			_propertyMap.Add(ClientProperty.ModulePlattformApiPdfDruckprozess, MandantenEigenschaft.PlattformApiPdfDruckprozess);
			_propertyMap.Add(ClientProperty.ModulePlattformApiMemoVorneEinfuegen, MandantenEigenschaft.PlattformApiMemoVorneEinfuegen);
			_propertyMap.Add(ClientProperty.ModulePlattformApiAuftragsstornoBelegart, MandantenEigenschaft.PlattformApiAuftragsstornoBelegart);
			_propertyMap.Add(ClientProperty.ModulePlattformTrackinglink, MandantenEigenschaft.AllgemeinTrackinglink);
			_propertyMap.Add(ClientProperty.ModulePlattformPaymentDifferenceAdditionId, MandantenEigenschaft.AllgemeinVorauskasseDifferenzZuschlagsart);
			_propertyMap.Add(ClientProperty.ModulePlatformCustomStockBinField, MandantenEigenschaft.AllgemeinUserLagerplatz);
			_propertyMap.Add(ClientProperty.ModulePlattformReminder1Days, MandantenEigenschaft.PlattformMahnung1Tage);
			_propertyMap.Add(ClientProperty.ModulePlattformReminder2Days, MandantenEigenschaft.PlattformMahnung2Tage);
			_propertyMap.Add(ClientProperty.ModulePlattformReminder3Days, MandantenEigenschaft.PlattformMahnung3Tage);
			_propertyMap.Add(ClientProperty.ModulePlattformUnpayedOrderClosingAction, MandantenEigenschaft.PlattformAbschlussaktion);
			_propertyMap.Add(ClientProperty.ModulePlattformUnpayedOrderClosingActionPaymentConditions, MandantenEigenschaft.PlattformAbschlussaktionZahlungskonditionen);
			_propertyMap.Add(ClientProperty.ModulePlattformUnpayedOrderClosingActionDays, MandantenEigenschaft.PlattformAbschlussaktionTage);
			_propertyMap.Add(ClientProperty.ModulePlattformUnpayedOrderClosingActionReceiver, MandantenEigenschaft.PlattformAbschlussaktionEmpfaenger);
			_propertyMap.Add(ClientProperty.ModulePlattformEmailProfileEventLog, MandantenEigenschaft.PlattformEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.ModulePlattformEmailProfileClosingAction, MandantenEigenschaft.PlattformEmailProfilAbschlussaktion);
			// The key name and the target id differ in wording. What is read is always the
			// MandantenEigenschaft on the right side.
			_propertyMap.Add(ClientProperty.ModulePlatformUseOssProcedure, MandantenEigenschaft.AllgemeinEKGrundlage);
			_propertyMap.Add(ClientProperty.ModulePlattformLicenseServerCustomerNumber, MandantenEigenschaft.LicenseServerCustomerNumber);
			_propertyMap.Add(ClientProperty.ModulePlattformLicenseServerUserName, MandantenEigenschaft.LicenseServerUserName);
			_propertyMap.Add(ClientProperty.ModulePlattformLicenseServerPassword, MandantenEigenschaft.LicenseServerPassword);
			_propertyMap.Add(ClientProperty.ModulePlattformUseLegacyLicenseService, MandantenEigenschaft.UseLegacyLicenseService);
			_propertyMap.Add(ClientProperty.ModulePlattformPdfInXInvoice, MandantenEigenschaft.PlattformPdfInXInvoice);
			_propertyMap.Add(ClientProperty.ModulePlattformBookingAssignmentSearchForInvoiceDocumentDateLookBackDays, MandantenEigenschaft.PlattformBookingAssignmentSearchForInvoiceDocumentDateLookBackDays);
			_propertyMap.Add(ClientProperty.ModulePlattformOpenInvoiceExcludedCustomerGroups, MandantenEigenschaft.PlattformOpenInvoiceExcludedCustomerGroups);
			// Twenty-four consecutive image-link keys, each paired one-to-one with the
			// MandantenEigenschaft of the same number.
			_propertyMap.Add(ClientProperty.ModulePlattformBild1Link, MandantenEigenschaft.Bild1Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild2Link, MandantenEigenschaft.Bild2Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild3Link, MandantenEigenschaft.Bild3Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild4Link, MandantenEigenschaft.Bild4Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild5Link, MandantenEigenschaft.Bild5Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild6Link, MandantenEigenschaft.Bild6Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild7Link, MandantenEigenschaft.Bild7Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild8Link, MandantenEigenschaft.Bild8Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild9Link, MandantenEigenschaft.Bild9Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild10Link, MandantenEigenschaft.Bild10Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild11Link, MandantenEigenschaft.Bild11Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild12Link, MandantenEigenschaft.Bild12Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild13Link, MandantenEigenschaft.Bild13Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild14Link, MandantenEigenschaft.Bild14Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild15Link, MandantenEigenschaft.Bild15Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild16Link, MandantenEigenschaft.Bild16Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild17Link, MandantenEigenschaft.Bild17Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild18Link, MandantenEigenschaft.Bild18Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild19Link, MandantenEigenschaft.Bild19Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild20Link, MandantenEigenschaft.Bild20Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild21Link, MandantenEigenschaft.Bild21Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild22Link, MandantenEigenschaft.Bild22Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild23Link, MandantenEigenschaft.Bild23Link);
			_propertyMap.Add(ClientProperty.ModulePlattformBild24Link, MandantenEigenschaft.Bild24Link);
		}

		/// <summary>
		/// Registers eBay keys. The notification code and recipient map to System* and
		/// MailStueckliste* ids rather than eBay-prefixed ids, so they read whatever those rows
		/// hold.
		/// </summary>
		private void MapEbayProperties()
        {
			_propertyMap.Add(ClientProperty.ModuleEbayEmailProfileEventLog, MandantenEigenschaft.eBayEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.ModuleEbayNotificationCode, MandantenEigenschaft.SystemMailbenachrichtigungBeiFehler);
			_propertyMap.Add(ClientProperty.ModuleEbayNotificationRecipient, MandantenEigenschaft.SystemMailbenachrichtigungMailadresse);
			_propertyMap.Add(ClientProperty.ModuleEbayEinstellmengeGroesserVerfuegbarkeit, MandantenEigenschaft.eBayEinstellmengeGroesserVerfuegbarkeit);
			_propertyMap.Add(ClientProperty.ModuleEbayAlwaysEuWithoutUStId, MandantenEigenschaft.eBayAlwaysEuWithoutUStId);
			_propertyMap.Add(ClientProperty.ModuleEbayEBayAuftragVerkaeuferZusammenfassen, MandantenEigenschaft.eBayAuftragVerkaeuferZusammenfassen);
			_propertyMap.Add(ClientProperty.ModuleEbayFestpreisartikelProArtikel, MandantenEigenschaft.eBayFestpreisartikelProArtikel);
			_propertyMap.Add(ClientProperty.ModuleEbayFestpreisartikelProEbayArtikel, MandantenEigenschaft.eBayFestpreisartikelProEbayArtikel);
			_propertyMap.Add(ClientProperty.ModuleEbayZeitversatzMax, MandantenEigenschaft.eBayZeitversatzMax);
			_propertyMap.Add(ClientProperty.ModuleEbayDecomposePartsListsOnEmails, MandantenEigenschaft.MailStuecklisteAufloesen);
			_propertyMap.Add(ClientProperty.ModuleEbayEmailByPlatform, MandantenEigenschaft.eBayEmailversandDurchPlattform);
		}

		/// <summary>
		/// Registers webshop notification keys and the registration-takeover defaults, one per
		/// target MandantenEigenschaft.
		/// </summary>
		private void MapWebshopProperties()
        {
			_propertyMap.Add(ClientProperty.ModuleWebshopNotificationCode, MandantenEigenschaft.WebshopBenachrichtigung);
			_propertyMap.Add(ClientProperty.ModuleWebshopNotificationRecipient, MandantenEigenschaft.WebshopBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.ModuleWebshopAktualisierungsmeldungAnzeigen, MandantenEigenschaft.WebshopAktualisierungsmeldung_Anzeigen);
			_propertyMap.Add(ClientProperty.ModuleWebshopRegistrierungsuebernahmeAdressgruppe, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Adressgruppe);
			_propertyMap.Add(ClientProperty.ModuleWebshopRegistrierungsuebernahmePreisliste, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Preisliste);
			_propertyMap.Add(ClientProperty.ModuleWebshopRegistrierungsuebernahmeRabattliste, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Rabattliste);
			_propertyMap.Add(ClientProperty.ModuleWebshopRegistrierungsuebernahmeZahlungskondition, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Zahlungskondition);
			_propertyMap.Add(ClientProperty.ModuleWebshopRegistrierungsuebernahmeVertreter, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Vertreter);
			_propertyMap.Add(ClientProperty.ModuleWebshopRegistrierungsuebernahmeKundengruppe, MandantenEigenschaft.WebshopRegistrierungsuebernahme_Kundengruppe);
		}

		/// <summary>
		/// Registers Amazon keys, including the FBA inbound document types, labels and carton
		/// quantities. Every target here is Amazon-prefixed.
		/// </summary>
		private void MapAmazonProperties()
        {
			_propertyMap.Add(ClientProperty.ModuleAmazonEmailProfileEventLog, MandantenEigenschaft.AmazonEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.ModuleAmazonNotificationCode, MandantenEigenschaft.AmazonBenachrichtigung);
			_propertyMap.Add(ClientProperty.ModuleAmazonNotificationRecipient, MandantenEigenschaft.AmazonBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.ModuleAmazonDefaultSeller, MandantenEigenschaft.AmazonStandardbenutzer);
			_propertyMap.Add(ClientProperty.ModuleAmazonItemPresettingsOnlyForNewItem, MandantenEigenschaft.AmazonVorgabenNurBeiNeuanlage);
			_propertyMap.Add(ClientProperty.ModuleAmazonItemsPerRepricingBatch, MandantenEigenschaft.AmazonRepricingMaxPerBatch);
			_propertyMap.Add(ClientProperty.ModuleAmazonOrderFulfillmentWithoutShippingDataAfter, MandantenEigenschaft.AmazonOrderFulfillmentWithoutShippingDataAfter);
			_propertyMap.Add(ClientProperty.ModuleAmazonOrderFulfillmentWithoutShippingDataShippers, MandantenEigenschaft.AmazonOrderFulfillmentWithoutShippingDataShippers);
			_propertyMap.Add(ClientProperty.ModuleAmazonTemplatesActive, MandantenEigenschaft.AmazonTemplatesystemAktiv);
			_propertyMap.Add(ClientProperty.ModuleAmazonBookingTimeshiftInHours, MandantenEigenschaft.AmazonZeitversatz);
			_propertyMap.Add(ClientProperty.ModuleAmazonPaymentsExcludedTransactions, MandantenEigenschaft.AmazonCBAExcludedTransactions);
			_propertyMap.Add(ClientProperty.ModuleAmazonCancelVcsInvoicePrinting, MandantenEigenschaft.AmazonVcsRechnungsdruckAbbrechen);
			_propertyMap.Add(ClientProperty.ModuleAmazonCancelVcsInvoiceEmails, MandantenEigenschaft.AmazonVcsRechnungsEmailversandAbbrechen);
			_propertyMap.Add(ClientProperty.ModuleAmazonReverseChargeCountries, MandantenEigenschaft.AmazonReverseChargeCountries);
			_propertyMap.Add(ClientProperty.ModuleAmazonUseItemAppDesignerUi, MandantenEigenschaft.AmazonArtikelAppDesigner);
			_propertyMap.Add(ClientProperty.ModuleAmazonBookToDifferentPeriodIfLocked, MandantenEigenschaft.AmazonBookToDifferentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundOrderDocumentType, MandantenEigenschaft.AmazonFbaAuftragsbestaetigungBelegart);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundDeliveryNoteDocumentType, MandantenEigenschaft.AmazonFbaLieferscheinBelegart);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundReverseDeliveryNoteDocumentType, MandantenEigenschaft.AmazonFbaRuecklieferscheinBelegart);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaUseInboundTransferBinLocation, MandantenEigenschaft.AmazonFbaWarenbuchungUeberTransferlager);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundReverseDeliveryNoteTransferBinDocumentType, MandantenEigenschaft.AmazonFbaRuecklieferscheinTransferlagerBelegart);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundDeliveryNoteTransferBinDocumentType, MandantenEigenschaft.AmazonFbaLieferscheinTransferlagerBelegart);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundPicklist, MandantenEigenschaft.AmazonFbaPickliste);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundItemLabel, MandantenEigenschaft.AmazonFbaArtikeletikett);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundCartonLabel, MandantenEigenschaft.AmazonFbaKartonetikett);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundPackagingList, MandantenEigenschaft.AmazonFbaPackzettel);
			_propertyMap.Add(ClientProperty.ModuleAmazonFbaInboundDefaultPartialQuantityPerCarton, MandantenEigenschaft.AmazonFbaStandardMengeProPaket);
			_propertyMap.Add(ClientProperty.ModuleAmazonBookOnCurrentPeriodIfLocked, MandantenEigenschaft.AmazonBookOnCurrentPeriodIfLocked);
		}

		/// <summary>
		/// Registers payment-provider keys for the Amazon Payments, bank, Klarna, PayPal, Skrill,
		/// BillSafe, Paydirekt, eBay and refund settings. At least one key here targets a Plattform
		/// id shared with another module.
		/// </summary>
		private void MapPaymentProperties()
        {
			_propertyMap.Add(ClientProperty.ModulePspEmailProfileEventLog, MandantenEigenschaft.PspEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.ModulePspNotificationCode, MandantenEigenschaft.PspBenachrichtigung);
			_propertyMap.Add(ClientProperty.ModulePspNotificationRecipient, MandantenEigenschaft.PspBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.ModulePspAmazonPaymentsBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspAmazonPaymentsBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.ModulePspAmazonPaymentsExcludedTransactionTypes, MandantenEigenschaft.PspAmazonPaymentsExcludedTransactionTypes);
			_propertyMap.Add(ClientProperty.ModulePspAmazonPaymentsBookingTimeShift, MandantenEigenschaft.PspAmazonPaymentsBookingTimeShift);
			_propertyMap.Add(ClientProperty.ModulePspAmazonPaymentsBookingTimeShiftForNotAssignableTransactions, MandantenEigenschaft.PspAmazonPaymentsBookingTimeShiftForNotAssignableTransactions);
			_propertyMap.Add(ClientProperty.ModulePspBankBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspBankBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.ModulePspBankUnderpaymentTolerance, MandantenEigenschaft.PspBankUnderpaymentTolerance);
			_propertyMap.Add(ClientProperty.ModulePspBankOverpaymentTolerance, MandantenEigenschaft.PspBankOverpaymentTolerance);
			_propertyMap.Add(ClientProperty.ModulePspBankFindByNameParts, MandantenEigenschaft.PspBankFindByNameParts);
			_propertyMap.Add(ClientProperty.ModulePspBankBookAssetReservations, MandantenEigenschaft.PspBankBookAssetReservations);
			_propertyMap.Add(ClientProperty.ModulePspBankUseInvoiceTransfer, MandantenEigenschaft.PspBankUseInvoiceTransfer);
			_propertyMap.Add(ClientProperty.ModulePspBankPaymentConditionsForTransfer, MandantenEigenschaft.PspBankPaymentConditionsForTransfer);
			_propertyMap.Add(ClientProperty.ModulePspKlarnaBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspKlarnaBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.ModulePspPayPalBookingTimeShift, MandantenEigenschaft.PspPayPalTimeOffsetBooking);
			_propertyMap.Add(ClientProperty.ModulePspPayPalBookingTimeShiftForNotAssignableTransactions, MandantenEigenschaft.PspPayPalTimeOffsetAllBooking);
			_propertyMap.Add(ClientProperty.ModulePspPayPalBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspPayPalBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.ModulePspPayPalExcludedTransactionTypes, MandantenEigenschaft.PspPayPalExcludedTransactionTypes);
			// The Skrill keys read the Moneybookers-named ids, so the stored rows live under those
			// ids.
			_propertyMap.Add(ClientProperty.ModulePspSkrillBookingTimeShift, MandantenEigenschaft.PspMoneybookersTimeOffsetBooking);
			_propertyMap.Add(ClientProperty.ModulePspSkrillExcludedTransactionTypes, MandantenEigenschaft.PspMoneybookersExcludedTransactionTypes);
			_propertyMap.Add(ClientProperty.ModulePspBillSafePaymentconditions, MandantenEigenschaft.PspBillSafe_Zahlungskonditionen);
			_propertyMap.Add(ClientProperty.ModulePspBillSafeBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspBillSafe_BookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.ModulePspRefundUseInvoiceTransfer, MandantenEigenschaft.PspRefundUseInvoiceTransfer);
			_propertyMap.Add(ClientProperty.ModulePspRefundStartDate, MandantenEigenschaft.PspRefundStartDate);
			_propertyMap.Add(ClientProperty.ModulePspRefundOrderCancelDocumentTypes, MandantenEigenschaft.PspRefundOrderCancelDocumentTypes);
			_propertyMap.Add(ClientProperty.ModulePspRefundExcludedDocumentTypes, MandantenEigenschaft.PspRefundExcludedDocumentTypes);
			_propertyMap.Add(ClientProperty.ModulePspOpenInvoiceBalancingDocumentNumber, MandantenEigenschaft.PspOpenInvoiceBalancingDocumentNumber);
			// Targets the same id as ModulePlattformOpenInvoiceExcludedCustomerGroups. Both keys
			// read one row and share one cache entry.
			_propertyMap.Add(ClientProperty.ModulePspOpenInvoiceExcludedCustomergroups, MandantenEigenschaft.PlattformOpenInvoiceExcludedCustomerGroups);
			_propertyMap.Add(ClientProperty.ModulePspPaydirektBookOnCurrentPeriodIfLocked, MandantenEigenschaft.PspPaydirektBookOnCurrentPeriodIfLocked);
			_propertyMap.Add(ClientProperty.ModulePspPaydirektBookingTimeShift, MandantenEigenschaft.PspPaydirektBookingTimeShift);
			_propertyMap.Add(ClientProperty.ModulePspPaydirektBookingTimeShiftForNotAssignableTransactions, MandantenEigenschaft.PspPaydirektBookingTimeShiftForNotAssignableTransactions);
			_propertyMap.Add(ClientProperty.ModulePspEbayManagedPaymentsUsePayoutDateAsBookingDate, MandantenEigenschaft.PspEbayManagedPaymentsUsePayoutDateAsBookingDate);
			_propertyMap.Add(ClientProperty.ModulePspEbayDelayedDays, MandantenEigenschaft.PspEbayDelayedDays);
			_propertyMap.Add(ClientProperty.ModulePspKlarnaPaymentsUseFullPaymentReferenceForAccounting, MandantenEigenschaft.PspKlarnaPaymentsUseFullPaymentReferenceForAccounting);
			_propertyMap.Add(ClientProperty.ModulePspPayPalCheckoutDelayedDays, MandantenEigenschaft.PspPayPalCheckoutDelayedDays);
		}

		/// <summary>
		/// Registers the three notification and e-mail-profile keys that target MeinPaket-named
		/// ids.
		/// </summary>
		private void MapAllyouneedProperties()
        {
			_propertyMap.Add(ClientProperty.ModuleMeinPaketNotificationCode, MandantenEigenschaft.MeinPaketBenachrichtigung);
			_propertyMap.Add(ClientProperty.ModuleMeinPaketNotificationRecipient, MandantenEigenschaft.MeinPaketBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.ModuleMeinPaketEmailProfileEventLog, MandantenEigenschaft.MeinPaketEmailProfilEreignisanzeige);
		}

		/// <summary>
		/// Registers the Rakuten notification and e-mail-profile keys.
		/// </summary>
		private void MapRakutenProperties()
        {
			_propertyMap.Add(ClientProperty.ModuleRakutenEmailProfileEventLog, MandantenEigenschaft.RakutenEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.ModuleRakutenNotificationCode, MandantenEigenschaft.RakutenBenachrichtigung);
			_propertyMap.Add(ClientProperty.ModuleRakutenNotificationRecipient, MandantenEigenschaft.RakutenBenachrichtigungEmpfänger);
		}

		/// <summary>
		/// Registers telesales keys. Notification code and recipient are not separate settings:
		/// they map to the Plattform ids.
		/// </summary>
		private void MapTelesalesProperties()
        {
			// Shares PlattformBenachrichtigung with ModulePlattformNotificationCode, so changing
			// one setting changes what both module keys return.
			_propertyMap.Add(ClientProperty.ModuleTelesalesNotificationCode, MandantenEigenschaft.PlattformBenachrichtigung);
			_propertyMap.Add(ClientProperty.ModuleTelesalesNotificationRecipient, MandantenEigenschaft.PlattformBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.ModuleTelesalesUseLeitcodeCheck, MandantenEigenschaft.TelesalesUseLeitcodeCheck);
			_propertyMap.Add(ClientProperty.ModuleTelesalesUseDuplicateCheck, MandantenEigenschaft.TelesalesUseDuplicateCheck);
		}

		/// <summary>
		/// Single printing key. It must stay unique like every other ClientProperty in the table.
		/// </summary>
		private void MapPrintingProperties()
        {
			_propertyMap.Add(ClientProperty.ModulePrintingBroadgunFallbackReceiverEmailAddress, MandantenEigenschaft.PrintingBroadgunFallbackReceiverEmailAddress);
		}

		/// <summary>
		/// Registers the mail-management credentials as two separate ids.
		/// </summary>
		private void MapMailmanagmentProperties()
        {
			_propertyMap.Add(ClientProperty.ModuleMailmanagementUsername, MandantenEigenschaft.MailmanagementUsername);
			_propertyMap.Add(ClientProperty.ModuleMailmanagementPassword, MandantenEigenschaft.MailmanagementPassword);
        }

		/// <summary>
		/// Registers Motors keys: notification settings, TecDoc options and the detection switch.
		/// </summary>
		private void MapMotorsProperties()
        {
			_propertyMap.Add(ClientProperty.ModuleMotorsEmailProfileEventLog, MandantenEigenschaft.MotorsEmailProfilEreignisanzeige);
			_propertyMap.Add(ClientProperty.ModuleMotorsMailNotificationCode, MandantenEigenschaft.MotorsMailBenachrichtigung);
			_propertyMap.Add(ClientProperty.ModuleMotorsMailNotificationRecipient, MandantenEigenschaft.MotorsMailBenachrichtigungEmpfänger);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocProviderId, MandantenEigenschaft.MotorsTecDocProviderID);
			_propertyMap.Add(ClientProperty.ModuleMotorsGuaranteeDefault, MandantenEigenschaft.MotorsVorlageGarantie);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPassengerCarActive, MandantenEigenschaft.MotorsTecDocPkwAktiv);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocCommercialCarActive, MandantenEigenschaft.MotorsTecDocKommerzielleFahrzeugeAktiv);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPartialCommercialCarActive, MandantenEigenschaft.MotorsTecDocTeilweiseKommerzielleFahrzeuge);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPilotSystemActive, MandantenEigenschaft.MotorsTecDocPilotsystemNutzen);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPictureDownloadPath, MandantenEigenschaft.MotorsTecDocPictureDownloadPath);
			// Twenty-four TecDoc picture-column keys, each mapped to the MandantenEigenschaft with
			// the same number.
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture1Column, MandantenEigenschaft.MotorsTecDocPicture1Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture2Column, MandantenEigenschaft.MotorsTecDocPicture2Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture3Column, MandantenEigenschaft.MotorsTecDocPicture3Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture4Column, MandantenEigenschaft.MotorsTecDocPicture4Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture5Column, MandantenEigenschaft.MotorsTecDocPicture5Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture6Column, MandantenEigenschaft.MotorsTecDocPicture6Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture7Column, MandantenEigenschaft.MotorsTecDocPicture7Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture8Column, MandantenEigenschaft.MotorsTecDocPicture8Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture9Column, MandantenEigenschaft.MotorsTecDocPicture9Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture10Column, MandantenEigenschaft.MotorsTecDocPicture10Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture11Column, MandantenEigenschaft.MotorsTecDocPicture11Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture12Column, MandantenEigenschaft.MotorsTecDocPicture12Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture13Column, MandantenEigenschaft.MotorsTecDocPicture13Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture14Column, MandantenEigenschaft.MotorsTecDocPicture14Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture15Column, MandantenEigenschaft.MotorsTecDocPicture15Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture16Column, MandantenEigenschaft.MotorsTecDocPicture16Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture17Column, MandantenEigenschaft.MotorsTecDocPicture17Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture18Column, MandantenEigenschaft.MotorsTecDocPicture18Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture19Column, MandantenEigenschaft.MotorsTecDocPicture19Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture20Column, MandantenEigenschaft.MotorsTecDocPicture20Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture21Column, MandantenEigenschaft.MotorsTecDocPicture21Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture22Column, MandantenEigenschaft.MotorsTecDocPicture22Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture23Column, MandantenEigenschaft.MotorsTecDocPicture23Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsTecDocPicture24Column, MandantenEigenschaft.MotorsTecDocPicture24Column);
			_propertyMap.Add(ClientProperty.ModuleMotorsDetectionByManufacturerNumber, MandantenEigenschaft.MotorsDetectionByManufacturerNumber);
		}

		/// <summary>
		/// Registers logistics keys for consignment barcodes and tiles, the CarryPick WM6 settings,
		/// the parcelLab settings, the return API and the delivery-creation timestamp. Some
		/// ClientProperty names start with ModulLogistic or ModuleLogstic; they are still ordinary
		/// keys and are matched exactly.
		/// </summary>
		private void MapLogisticProperties()
        {
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentMainItemHeaderField, MandantenEigenschaft.LogisticClientConsignmentMainItemHeaderField);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentAdditionalItemHeaderField, MandantenEigenschaft.LogisticClientConsignmentAdditionalItemHeaderField);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentManualClosingBarcode, MandantenEigenschaft.LogisticClientManualClosingBarcode);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickInventoryBookingSessionName, MandantenEigenschaft.LogisticCarryPickInventoryBookingSessionName);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickInventoryBookingAddStockBookingType, MandantenEigenschaft.LogisticCarryPickInventoryBookingAddStockBookingType);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickInventoryBookingRemoveStockBookingType, MandantenEigenschaft.LogisticCarryPickInventoryBookingRemoveStockBookingType);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickInventoryBookingTransferStockBookingType, MandantenEigenschaft.LogisticCarryPickInventoryBookingTransferStockBookingType);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickWm6Endpoint, MandantenEigenschaft.LogisticCarryPickWm6Endpoint);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickWm6DefaultOrderTransportUnitType, MandantenEigenschaft.LogisticCarryPickWm6DefaultOrderTransportUnitType);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickWm6DefaultReplenishmentTransportUnitType, MandantenEigenschaft.LogisticCarryPickWm6DefaultReplenishmentTransportUnitType);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickWm6DefaultAsnType, MandantenEigenschaft.LogisticCarryPickWm6DefaultAsnType);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickWm6DefaultCustomer, MandantenEigenschaft.LogisticCarryPickWm6DefaultCustomer);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickWm6DefaultOrderType, MandantenEigenschaft.LogisticCarryPickWm6DefaultOrderType);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickWm6MutlipleUnitOfMeasureId, MandantenEigenschaft.LogisticCarryPickWm6MutlipleUnitOfMeasureId);
			_propertyMap.Add(ClientProperty.ModulLogisticCarryPickWm6DefaultProductUnitOfMeasureTree, MandantenEigenschaft.LogisticCarryPickWm6DefaultProductUnitOfMeasureTree);
			// Here a ClientProperty spelled ModuleLogstic maps to a LogisticCarryPickWm6 id, so
			// the key name and the target name differ.
			_propertyMap.Add(ClientProperty.ModuleLogsticCarryPickScanValidationMode, MandantenEigenschaft.LogisticCarryPickWm6ScanValidationMode);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentNewParcelBarcode, MandantenEigenschaft.LogisticClientNewParcelBarcode);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentUnloadDocuments, MandantenEigenschaft.LogisticClientConsignmentUnloadDocuments);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientManualQuantityInputQuantity, MandantenEigenschaft.LogisticClientManualQuantityInputQuantity);
			_propertyMap.Add(ClientProperty.ModuleLogisticErrorLabelConfiguration, MandantenEigenschaft.LogisticErrorLabelConfiguration);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentCancelDocumentBarcode, MandantenEigenschaft.LogisticClientCancelDocumentBarcode);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientShippingBoxWeightAdjustmentValue, MandantenEigenschaft.LogisticClientShippingBoxWeightAdjustmentValue);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentOnlyConsignActiveDocument, MandantenEigenschaft.LogisticClientConsignmentOnlyConsignActiveDocument);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentClickableTiles, MandantenEigenschaft.LogisticClientConsignmentClickableTiles);
			_propertyMap.Add(ClientProperty.ModuleLogisticParcelLabUserName, MandantenEigenschaft.LogisticParcelLabUserName);
			_propertyMap.Add(ClientProperty.ModuleLogisticParcelLabToken, MandantenEigenschaft.LogisticParcelLabToken);
			_propertyMap.Add(ClientProperty.ModuleLogisticParcelLabProcessFrom, MandantenEigenschaft.LogisticParcelLabProcessFrom);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentConfirmMessageUnknownArticleNumberEntered, MandantenEigenschaft.LogisticClientConsignmentConfirmMessageUnknownArticleNumberEntered);
			_propertyMap.Add(ClientProperty.ModuleLogisticParcelLabArticleTransferEnabled, MandantenEigenschaft.LogisticParcelLabArticleTransferEnabled);
			_propertyMap.Add(ClientProperty.ModuleLogisticParcelLabArticleTableOrView, MandantenEigenschaft.LogisticParcelLabArticleTableOrView);
			_propertyMap.Add(ClientProperty.ModuleLogisticParcelLabDocumentFilter, MandantenEigenschaft.LogisticParcelLabDocumentFilter);
			_propertyMap.Add(ClientProperty.ModuleLogisticParcelLabOrderNumberColumn, MandantenEigenschaft.LogisticParcelLabOrderNumberColumn);
			_propertyMap.Add(ClientProperty.ModuleLogisticReturnApiUrl, MandantenEigenschaft.LogisticReturnApiUrl);
			_propertyMap.Add(ClientProperty.ModuleLogisticReturnApiUserName, MandantenEigenschaft.LogisticReturnApiUserName);
			_propertyMap.Add(ClientProperty.ModuleLogisticReturnApiPassword, MandantenEigenschaft.LogisticReturnApiPassword);
			_propertyMap.Add(ClientProperty.ModuleLogisticReturnDefaultReturnTypeId, MandantenEigenschaft.LogisticReturnDefaultReturnTypeId);
			_propertyMap.Add(ClientProperty.ModuleLogisticReturnDefaultReturnActionId, MandantenEigenschaft.LogisticReturnDefaultReturnActionId);
			_propertyMap.Add(ClientProperty.ModuleLogisticParcelLabRestrictedCustomerGroups, MandantenEigenschaft.LogisticParcelLabRestrictedCustomerGroups);
			_propertyMap.Add(ClientProperty.ModuleLogisticParcelLabCustomerGroupRestrictionType, MandantenEigenschaft.LogisticParcelLabCustomerGroupRestrictionType);
			_propertyMap.Add(ClientProperty.ModuleLogisticDeliveryCreationPreparationTimestamp, MandantenEigenschaft.LogisticDeliveryCreationPreparationTimestamp);
			_propertyMap.Add(ClientProperty.ModuleLogisticReturnIgnoreMissingCertificateBool, MandantenEigenschaft.LogisticReturnIgnoreMissingCertificateBool);
			_propertyMap.Add(ClientProperty.ModuleLogisticReturnManualQuantityInputQuantity, MandantenEigenschaft.LogisticReturnManualQuantityInputQuantity);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsigmentShowWeightInformationBool, MandantenEigenschaft.LogisticClientConsigmentShowWeightInformationBool);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientResetCarrierDCMDocumentFilter, MandantenEigenschaft.LogisticClientResetCarrierDCMDocumentFilter);
			_propertyMap.Add(ClientProperty.ModuleLogisticClientConsignmentFastScanMode, MandantenEigenschaft.LogisticClientConsignmentFastScanMode);
		}

		/// <summary>
		/// Registers the shop-system back-office API address and credentials.
		/// </summary>
		private void MapShopsystemBackOfficeProperties()
        {
			// The key for the API URL targets the id named ShopsystemBackOfficePasswordApiUrl. The
			// right side is what gets read.
			_propertyMap.Add(ClientProperty.ModuleShopsystemBackOfficeApiUrl, MandantenEigenschaft.ShopsystemBackOfficePasswordApiUrl);
			_propertyMap.Add(ClientProperty.ModuleShopsystemBackOfficeUsername, MandantenEigenschaft.ShopsystemBackOfficeUsername);
			_propertyMap.Add(ClientProperty.ModuleShopsystemBackOfficePassword, MandantenEigenschaft.ShopsystemBackOfficePassword);
		}

		/// <summary>
		/// Single label-printing key for the print job size.
		/// </summary>
		private void MapEtikettendruckProperties()
        {
			_propertyMap.Add(ClientProperty.ModuleEtikettendruckPrintJobSize, MandantenEigenschaft.EtikettendruckPrintJobSize);
		}

		/// <summary>
		/// Public IDisposable entry. It forwards to the virtual overload, so a subclass's cleanup
		/// runs when a caller disposes the manager.
		/// </summary>
		public void Dispose()
		{
			// Passes true to mark an explicit Dispose call, following the standard dispose
			// pattern.
			Dispose(true);
		}

		/// <summary>
		/// Empty here. Disposing does not clear the value cache or the mapping table, so derived
		/// classes that own resources release them by overriding this method.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}
    }
}
