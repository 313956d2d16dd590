namespace jalteza.OfficeLine.Common
{
	/// <summary>
	/// Defines the mandant property enumeration
	/// </summary>
	public enum MandantenEigenschaft
	{
		/// <summary>
		/// The Mandant details
		/// </summary>
		None = 0,

		/// <summary>
		/// The mandant name
		/// </summary>
		Mandantenname = 1,

		/// <summary>
		/// The mandant language
		/// </summary>
		Mandantensprache = 22,

		/// <summary>
		/// The sfirm smart matching whitin/without
		/// Differenzen innerhalb/ausserhalb von Toleranz
		/// </summary>
		SfirmErkennungDifferenzUnterzahlung = 367151000,

		/// <summary>
		/// The sfirm smart matching over/under
		/// Differenzen überzahlung/unterzahlung
		/// </summary>
		SfirmErkennungDifferenzÜberzahlung = 367151001,

		/// <summary>
		/// The mail smtp absender
		/// </summary>
		MailSmtpAbsender = 367161004,

		/// <summary>
		/// Each member value is the numeric key of a stored client setting. Renaming a member is
		/// harmless, but changing a value points it at a different setting. Members are grouped by
		/// topic, not by value, so the next free number cannot be read from the position in the
		/// file.
		/// </summary>
		MaileBayArtikellinkAnzeigen = 367161007,

		/// <summary>
		/// The mail stueckliste aufloesen
		/// </summary>
		MailStuecklisteAufloesen = 367161008,

		MaileBayMemberMessageVerwenden = 367161009,

		/// <summary>
		/// The eBay new-customer defaults occupy the consecutive keys 367161010 to 367161015.
		/// </summary>
		eBayNeukundenAdressgruppe = 367161010,

		eBayNeukundenKundengruppe = 367161011,

		eBayNeukundenPreisliste = 367161012,

		eBayNeukundenRabattliste = 367161013,

		eBayNeukundenZahlungskondition = 367161014,

		eBayNeukundenVertreter = 367161015,

		/// <summary>
		/// The eBay order limits occupy 367161020 to 367161024.
		/// </summary>
		eBayAuftragPositionenMax = 367161020,

		eBayAuftragTageMax = 367161021,

		eBayAuftragBetragMax = 367161022,

		eBayAuftragVerkaeuferZusammenfassen = 367161023,

		eBayAuftragZubehoerVersandkostenpflichtig = 367161024,

		/// <summary>
		/// Dunning levels 1 to 3 use the consecutive keys 367161030, 367161031 and 367161032.
		/// </summary>
		AllgemeinMahnstufe1Tage = 367161030,

		AllgemeinMahnstufe2Tage = 367161031,

		AllgemeinMahnstufe3Tage = 367161032,

		eBayKonfliktTage = 367161033,

		eBayKonfliktGrund = 367161034,

		eBayKonfliktErlaeuterung = 367161035,

		eBayKonflikteAktiv = 367161036,

		eBayAuftraegeBeendenTage = 367161037,

		eBayBewertungssystem = 367161040,

		eBayBewertungTage = 367161041,

		eBayStandardverkaeufer = 367161050,

		/// <summary>
		/// This key and the next one sit above 367161051, which follows them in the file, because
		/// values here are not in ascending order.
		/// </summary>
		eBayOrderIdIgnorieren = 367161088,

		eBayEmailversandDurchPlattform = 367161089,

		/// <summary>
		/// 367161051 lies inside the eBay block, between 367161050 and 367161052, although it is a
		/// FIBU setting.
		/// </summary>
		FIBUGrenzeUnterzahlungUeberzahlung = 367161051,

		eBayEinstellmengeGroesserVerfuegbarkeit = 367161052,

		eBayKaufabwicklungslink = 367161053,

		eBayZeitversatzMax = 367161054,

		MailMaximaleAnzahlMails = 367161055,

		eBayFestpreisartikelProArtikel = 367161056,

		eBayFestpreisartikelProEbayArtikel = 367161058,

		SystemMailbenachrichtigungBeiFehler = 367161060,

		SystemMailbenachrichtigungMailadresse = 367161061,

		/// <summary>
		/// 367161016 directly follows the eBay new-customer block, away from where it appears in
		/// the file.
		/// </summary>
		eBayAlwaysEuWithoutUStId = 367161016,

		/// <summary>
		/// The letter of authority for eBay mails
		/// </summary>
		eBayEmailProfilEreignisanzeige = 367161091,

		/// <summary>
		/// This key comes from the 3671625xx range, far from the other eBay keys in the 3671610xx
		/// range.
		/// </summary>
		eBayNachzueglerTage = 367162503,

		AllgemeinBelegartLieferung = 367161100,

		AllgemeinTrackinglink = 367161101,

		AllgemeinVorauskasseZahlungskonditionen = 367161102,

		AllgemeinAbholungZahlungskondition = 367161103,

		/// <summary>
		/// 367161154 is placed among the 3671611xx general keys, but its value is well above its
		/// neighbours.
		/// </summary>
		AllgemeinKeineTeillieferungZahlungskonditionen = 367161154,

		AllgemeinBankverbindungAbfragen = 367161104,

		AllgemeinBelegartKommisionierung = 367161105,

		AllgemeinKommisionierungDruckprozess = 367161106,

		AllgemeinVerfuegbarkeitsmeldung = 367161107,

		/// <summary>
		/// Diff for unter pay
		/// </summary>
		FIBUVorauskasseDifferenzUnterzahlung = 367161108,

		/// <summary>
		/// Diff for over pay
		/// </summary>
		FIBUVorauskasseDifferenzUeberzahlung = 367161109,

		RuecksendungAnrede = 367161110,

		RuecksendungName = 367161111,

		RuecksendungStrasse = 367161113,

		RuecksendungHausnummer = 367161114,

		RuecksendungPostleitzahl = 367161115,

		RuecksendungOrt = 367161116,

		AllgemeinVorauskasseDifferenzZuschlagsart = 367161117,

		AllgemeinUserLagerplatz = 367161118,

		AllgemeinOnlinebezeichnung1 = 367161120,

		AllgemeinOnlinebezeichnung2 = 367161121,

		AllgemeinLaengeOnlinebezeichnung4 = 367161143,

		AllgemeinVersandberechnung = 367161150,

		/// <summary>
		/// This key and the next have their values in reverse order relative to the file (367161159
		/// before 367161158).
		/// </summary>
		AllgemeinRechnungskreisBelegartKommisionierung = 367161159,

		AllgemeinRechnungskreisKommissionierungDruckprozess = 367161158,

		/// <summary>
		/// The default payment condition for refunds in LB Channel
		/// </summary>
		AllgemeinRueckueberweisungZahlungskondition = 367161160,

		/// <summary>
		/// Invoice threshold for manually closing a positional discount/fee
		/// </summary>
		AllgemeinManuellAbschliessenEinblenden = 367161161,

		/// <summary>
		/// Comma separated string, German text name of document types that can be commissioned
		/// </summary>
		AllgemeinKommisionierbareBelegarten = 367161162,

		/// <summary>
		/// This value, 367161200, is also used by PlattformUseOssProcecure. Both names therefore
		/// read and write the same stored setting. Converting 367161200 back to a name can yield
		/// either member.
		/// </summary>
		AllgemeinEKGrundlage = 367161200,

		/// <summary>
		/// The email to enable or disable platform information emails
		/// </summary>
		PlattformBenachrichtigung = 367161406,

		/// <summary>
		/// Email of the receiver for error messages
		/// </summary>
		PlattformBenachrichtigungEmpfänger = 367161407,

		/// <summary>
		/// 367161256 is shared with WebshopStuecklistenAufloesen, so both names address one
		/// setting.
		/// </summary>
		PlattformStuecklistenAufloesen = 367161256,

		/// <summary>
		/// Partial payment amount
		/// </summary>
		PlattformTeilzahlungBetrag = 367161420,

		/// <summary>
		/// Number of emails to send per batch
		/// </summary>
		PlattformMaxEmailsProBatch = 367161422,

		/// <summary>
		/// The path of the daily closing import directory
		/// </summary>
		PlattformEasyLogTagesabschlussImportverzeichnis = 367161459,

		/// <summary>
		/// The path of the daily closing archive directory
		/// </summary>
		PlattformEasyLogTagesabschlussArchivverzeichnis = 367161460,

		/// <summary>
		/// Maximum length of the event log in months
		/// </summary>
		PlattformMaximumEventLogLength = 367161461,

		/// <summary>
		/// Render the text position in the document overview.
		/// </summary>
		PlattformEmailRenderTextPositionsInDocumentOverview = 367161467,

		/// <summary>
		/// Render the long text (memo) in the document overview.
		/// </summary>
		PlattformEmailRenderLongInDocumentOverview = 367161474,

		/// <summary>
		/// Render the memo in the document overview.
		/// </summary>
		PlattformEmailRenderDimensionTextInDocumentOverview = 367161475,

		/// <summary>
		/// These picklist and storage keys are interleaved with the document-overview keys
		/// (367161459 to 367161475), so check all of them before picking a new value.
		/// </summary>
		PlattformMdePicklistenErstellen = 367161462,

		PlattformMdeWiedereinlagerungslagerplatz = 367161465,

		PlattformMdeStornoBelegarten = 367161466,

		/// <summary>
		/// Platform dunning keys 367161410 to 367161412 are separate from the general dunning keys
		/// 367161030 to 367161032.
		/// </summary>
		PlattformMahnung1Tage = 367161410,

		PlattformMahnung2Tage = 367161411,

		PlattformMahnung3Tage = 367161412,

		PlattformAbschlussaktion = 367161468,

		PlattformAbschlussaktionZahlungskonditionen = 367161469,

		PlattformAbschlussaktionTage = 367161470,

		PlattformAbschlussaktionEmpfaenger = 367161471,

		/// <summary>
		/// The letter of authority to enable or disable platform messages
		/// </summary>
		PlattformEmailProfilEreignisanzeige = 367161472,

		/// <summary>
		/// The letter of authority to enable or disable the close-off action emails
		/// </summary>
		PlattformEmailProfilAbschlussaktion = 367161473,

		/// <summary>
		/// Same value as AllgemeinEKGrundlage (367161200). A change to either member moves both
		/// meanings.
		/// </summary>
		PlattformUseOssProcecure = 367161200,

		/// <summary>
		/// 367161146 lies in the general 3671611xx range, not the platform one.
		/// </summary>
		PlattformPdfInXInvoice = 367161146,

		PlattformApiPdfDruckprozess = 367162153,

		PlattformApiMemoVorneEinfuegen = 367162154,

		PlattformApiAuftragsstornoBelegart = 367162155,

		/// <summary>
		/// The license server settings are spread out: this endpoint is 367161457, while the
		/// customer number, user name and password are 367162148 to 367162150.
		/// </summary>
		LicenseHandlerEndpoint = 367161457,

		/// <summary>
		/// Image links 1 to 6 use 367161429 to 367161434.
		/// </summary>
		Bild1Link = 367161429,

		Bild2Link = 367161430,

		Bild3Link = 367161431,

		Bild4Link = 367161432,

		Bild5Link = 367161433,

		Bild6Link = 367161434,

		/// <summary>
		/// Image links 7 to 12 use a different range, 367161194 to 367161199.
		/// </summary>
		Bild7Link = 367161194,

		Bild8Link = 367161195,

		Bild9Link = 367161196,

		Bild10Link = 367161197,

		Bild11Link = 367161198,

		Bild12Link = 367161199,

		/// <summary>
		/// Image links 13 to 24 continue at 367161476 to 367161487, right after the
		/// document-overview keys.
		/// </summary>
		Bild13Link = 367161476,

		Bild14Link = 367161477,

		Bild15Link = 367161478,

		Bild16Link = 367161479,

		Bild17Link = 367161480,

		Bild18Link = 367161481,

		Bild19Link = 367161482,

		Bild20Link = 367161483,

		Bild21Link = 367161484,

		Bild22Link = 367161485,

		Bild23Link = 367161486,

		Bild24Link = 367161487,

		/// <summary>
		/// Defines the customer number on the license server
		/// </summary>
		LicenseServerCustomerNumber = 367162148,

		/// <summary>
		/// Defines the username of the license server
		/// </summary>
		LicenseServerUserName = 367162149,

		/// <summary>
		/// Defines the password of the license server
		/// </summary>
		LicenseServerPassword = 367162150,

		/// <summary>
		/// Indicates whether the license handler endpoint or the license service should be used
		/// </summary>
		UseLegacyLicenseService = 367162151,

		/// <summary>
		/// Defines the look back days for booking assignment search for invoices with a document date
		/// </summary>
		PlattformBookingAssignmentSearchForInvoiceDocumentDateLookBackDays = 367162152,

		/// <summary>
		/// Defines platform restricted customer groups for the open invoices view
		/// </summary>
		PlattformOpenInvoiceExcludedCustomerGroups = 367161299,

		WebshopBenachrichtigung = 367161250,

		WebshopBenachrichtigungEmpfänger = 367161251,

		WebshopSachmerkmalstemplateVerwenden = 367161254,

		/// <summary>
		/// Same value as PlattformStuecklistenAufloesen (367161256). The web shop and platform
		/// switches cannot be set independently.
		/// </summary>
		WebshopStuecklistenAufloesen = 367161256,

		WebshopGutscheinuebernahme = 367161257,

		WebshopGutscheinartikel = 367161258,

		WebshopRabattartikel = 367161259,

		/// <summary>
		/// This member and the following ones use names with underscores and umlauts, which are
		/// valid C# identifiers. Code or COM callers refer to them by these exact names.
		/// </summary>
		WebshopStücklistenelemente_auflösen = 367161752,

		WebshopDiscountText = 367161754,

		WebshopAmazonPayments_VerzoegerteAnlage = 367161755,

		WebshopRegistrierungsuebernahme_Kundengruppe = 367161756,

		WebshopRegistrierungsuebernahme_Preisliste = 367161757,

		WebshopRegistrierungsuebernahme_Rabattliste = 367161758,

		WebshopRegistrierungsuebernahme_Zahlungskondition = 367161759,

		WebshopRegistrierungsuebernahme_Vertreter = 367161760,

		WebshopRegistrierungsuebernahme_Adressgruppe = 367161761,

		WebshopAktualisierungsmeldung_Anzeigen = 367161762,

		/// <summary>
		/// The email to enable or disable Motor emails
		/// </summary>
		MotorsMailBenachrichtigung = 367161707,

		/// <summary>
		/// The email to enable or disable Motor emails
		/// </summary>
		MotorsMailBenachrichtigungEmpfänger = 367161708,

		MotorsTecDocProviderID = 367161711,

		MotorsVorlageGarantie = 367161712,

		MotorsTecDocPkwAktiv = 367161715,

		MotorsTecDocKommerzielleFahrzeugeAktiv = 367161716,

		MotorsTecDocTeilweiseKommerzielleFahrzeuge = 367161717,

		MotorsTecDocPilotsystemNutzen = 367161718,

		MotorsDetectionByManufacturerNumber = 367161719,

		/// <summary>
		/// Picture columns 1 to 12 map to 367161720 to 367161731, one key per column in order.
		/// </summary>
		MotorsTecDocPicture1Column = 367161720,

		MotorsTecDocPicture2Column = 367161721,

		MotorsTecDocPicture3Column = 367161722,

		MotorsTecDocPicture4Column = 367161723,

		MotorsTecDocPicture5Column = 367161724,

		MotorsTecDocPicture6Column = 367161725,

		MotorsTecDocPicture7Column = 367161726,

		MotorsTecDocPicture8Column = 367161727,

		MotorsTecDocPicture9Column = 367161728,

		MotorsTecDocPicture10Column = 367161729,

		MotorsTecDocPicture11Column = 367161730,

		MotorsTecDocPicture12Column = 367161731,

		MotorsTecDocPictureDownloadPath = 367161732,

		/// <summary>
		/// The letter of authority to enable or disable article email notification
		/// </summary>
		MotorsEmailProfilEreignisanzeige = 367161733,

		/// <summary>
		/// Picture columns 14 to 24 start at 367161734, after the picture download path and the
		/// email profile key.
		/// </summary>
		MotorsTecDocPicture14Column = 367161734,

		MotorsTecDocPicture15Column = 367161735,

		MotorsTecDocPicture16Column = 367161736,

		MotorsTecDocPicture17Column = 367161737,

		MotorsTecDocPicture18Column = 367161738,

		MotorsTecDocPicture19Column = 367161739,

		MotorsTecDocPicture20Column = 367161740,

		MotorsTecDocPicture21Column = 367161741,

		MotorsTecDocPicture22Column = 367161742,

		MotorsTecDocPicture23Column = 367161743,

		MotorsTecDocPicture24Column = 367161744,

		/// <summary>
		/// Picture column 13 was placed last with 367161745, so it does not sit between columns 12
		/// and 14 in value.
		/// </summary>
		MotorsTecDocPicture13Column = 367161745,

		AmazonBenachrichtigung = 367161230,

		AmazonBenachrichtigungEmpfänger = 367161231,

		AmazonStandardbenutzer = 367161243,

		AmazonVorgabenNurBeiNeuanlage = 367161248,

		/// <summary>
		/// The Amazon customer defaults use 367161210 to 367161220, below the Amazon notification
		/// keys 367161230 and 367161231.
		/// </summary>
		AmazonAdressgruppe = 367161210,

		AmazonKundengruppe = 367161211,

		AmazonPreisliste = 367161212,

		AmazonRabattliste = 367161213,

		AmazonKundenZahlungskondition = 367161214,

		AmazonVertreter = 367161215,

		AmazonPresetKundenanlage = 367161216,

		AmazonBuchungskreis = 367161217,

		AmazonAuftragZahlungskondition = 367161218,

		AmazonAuftragZahlungskonditionExpress = 367161219,

		AmazonZuschlagsart = 367161220,

		AmazonZeitversatz = 367161232,

		AmazonRepricingMaxPerBatch = 367161233,

		AmazonCBAExcludedTransactions = 367161222,

		AmazonOrderFulfillmentWithoutShippingDataAfter = 367161241,

		AmazonOrderFulfillmentWithoutShippingDataShippers = 367161242,

		/// <summary>
		/// Marked obsolete with error set to false. Using it produces only a compiler warning, and
		/// stored values under this key can still be read.
		/// </summary>
		[System.Obsolete("Ersetzt durch AmazonBookToDifferentPeriodIfLocked (Flags-Enum).", false)]
		AmazonBookOnCurrentPeriodIfLocked = 367161247,

		/// <summary>
		/// The FBA keys stay defined so that code which still references them compiles with a
		/// warning. Their values remain reserved so no new setting reuses them.
		/// </summary>
		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaAuftragsbestaetigungBelegart = 367161234,

		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaLieferscheinBelegart = 367161235,

		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaRuecklieferscheinBelegart = 367161236,

		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaWarenbuchungUeberTransferlager = 367161237,

		/// <summary>
		/// These two FBA keys, 367161208 and 367161209, sit just below the Amazon customer defaults
		/// that start at 367161210.
		/// </summary>
		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaRuecklieferscheinTransferlagerBelegart = 367161208,

		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaLieferscheinTransferlagerBelegart = 367161209,

		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaPickliste = 367162455,

		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaArtikeletikett = 367162452,

		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaKartonetikett = 367162454,

		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaPackzettel = 367162453,

		[System.Obsolete("FBA-Belieferung wird nicht mehr unterstützt.", false)]
		AmazonFbaStandardMengeProPaket = 367162458,

		AmazonTemplatesystemAktiv = 367161249,

		/// <summary>
		/// The letter of authority to enable or disable amazon emails
		/// </summary>
		AmazonEmailProfilEreignisanzeige = 367161229,

		AmazonVcsRechnungsdruckAbbrechen = 367162450,

		AmazonVcsRechnungsEmailversandAbbrechen = 367162451,

		AmazonReverseChargeCountries = 367162456,

		AmazonArtikelAppDesigner = 367162457,

		/// <summary>
		/// This key replaces AmazonBookOnCurrentPeriodIfLocked, as its obsolete message states.
		/// </summary>
		AmazonBookToDifferentPeriodIfLocked = 367162459,

		/// <summary>
		/// The letter of authority to enable or disable acount payment emails
		/// </summary>
		PspEmailProfilEreignisanzeige = 367161298,

		PspBenachrichtigung = 367161270,

		PspBenachrichtigungEmpfänger = 367161271,

		PspAmazonPaymentsBookingTimeShift = 367161275,

		PspAmazonPaymentsBookOnCurrentPeriodIfLocked = 367161276,

		PspAmazonPaymentsBookingTimeShiftForNotAssignableTransactions = 367161277,

		PspAmazonPaymentsExcludedTransactionTypes = 367161278,

		PspPayPalTimeOffsetBooking = 367161260,

		/// <summary>
		/// Same value as PspPayPalTimeOffsetAllBooking, the setting that the property manager
		/// reads for the time offset of transactions that cannot be assigned.
		/// </summary>
		PspPayPalTimeOffsetBookingForNotAssignableTransactions = 367161274,

		PspPayPalExcludedTransactionTypes = 367161262,

		PspPayPalBookOnCurrentPeriodIfLocked = 367161272,

		PspPayPalTimeOffsetAllBooking = 367161274,

		/// <summary>
		/// Kept with a warning-only obsolete mark. Its value 367161261 sits between the PayPal keys
		/// and stays reserved.
		/// </summary>
		[System.Obsolete("Skrill wird nicht mehr unterstützt.", false)]
		PspMoneybookersTimeOffsetBooking = 367161261,

		[System.Obsolete("Skrill wird nicht mehr unterstützt.", false)]
		PspMoneybookersExcludedTransactionTypes = 367161286,

		PspBillSafe_Zahlungskonditionen = 367161273,

		PspBillSafe_BookOnCurrentPeriodIfLocked = 367161293,

		PspBankUnderpaymentTolerance = 367161279,

		PspBankOverpaymentTolerance = 367161280,

		PspBankFindByNameParts = 367161281,

		PspBankBookAssetReservations = 367161282,

		PspBankBookOnCurrentPeriodIfLocked = 367161283,

		PspBankUseInvoiceTransfer = 367161284,

		PspBankPaymentConditionsForTransfer = 367161285,

		PspKlarnaBookOnCurrentPeriodIfLocked = 367161287,

		PspRefundUseInvoiceTransfer = 367161288,

		PspRefundStartDate = 367161289,

		PspRefundOrderCancelDocumentTypes = 367162501,

		PspRefundExcludedDocumentTypes = 367162502,

		PspOpenInvoiceBalancingDocumentNumber = 367161292,

		/// <summary>
		/// Same value, 367161299, as PlattformOpenInvoiceExcludedCustomerGroups. Old callers of
		/// this name keep working against the same stored setting while getting a compiler warning.
		/// </summary>
		[System.Obsolete("Verschoben nach PlattformOpenInvoiceExcludedCustomerGroups.", false)]
		PspOpenInvoiceExcludedCustomergroups = 367161299,

		PspPaydirektBookingTimeShift = 367161295,

		PspPaydirektBookingTimeShiftForNotAssignableTransactions = 367161296,

		PspPaydirektBookOnCurrentPeriodIfLocked = 367161297,

		/// <summary>
		/// The eBay and Klarna payment keys continue in the 3671625xx range that
		/// eBayNachzueglerTage also uses (367162503).
		/// </summary>
		PspEbayManagedPaymentsUsePayoutDateAsBookingDate = 367162500,

		/// <summary>
		/// The number of dates that orders will be delayed
		/// </summary>
		PspEbayDelayedDays = 367162504,

		PspKlarnaPaymentsUseFullPaymentReferenceForAccounting = 367162505,

		/// <summary>
		/// The number of dates that orders will be delayed
		/// </summary>
		PspPayPalCheckoutDelayedDays = 367162506,

		MailmanagementUsername = 367161840,

		MailmanagementPassword = 367161841,

		/// <summary>
		/// The maximum allowed size of a label batch-job
		/// </summary>
		EtikettendruckPrintJobSize = 367161892,

		MeinPaketBenachrichtigung = 367162006,

		MeinPaketBenachrichtigungEmpfänger = 367162007,

		/// <summary>
		/// The letter of authority to enable or disable the MeinPaket.de emails
		/// </summary>
		MeinPaketEmailProfilEreignisanzeige = 367162009,

		RakutenBenachrichtigung = 367162106,

		RakutenBenachrichtigungEmpfänger = 367162107,

		RakutenEmailProfilEreignisanzeige = 367162108,

		/// <summary>
		/// The telesales keys start a separate block at 367162200.
		/// </summary>
		TelesalesUseLeitcodeCheck = 367162200,
		TelesalesUseDuplicateCheck = 367162201,

		/// <summary>
		/// An email address for the config print service which serves
		/// as fallback if the the request did not state a custom receiver email-address
		/// </summary>
		PrintingBroadgunFallbackReceiverEmailAddress = 367152000,

		/// <summary>
		/// The name of the consignment header field
		/// </summary>
		LogisticClientConsignmentMainItemHeaderField = 367153000,

		/// <summary>
		/// The name of the secondary consignment header field
		/// </summary>
		LogisticClientConsignmentAdditionalItemHeaderField = 367153001,

		/// <summary>
		/// The carry and pick inventory booking session name
		/// </summary>
		LogisticCarryPickInventoryBookingSessionName = 367153002,

		/// <summary>
		/// The carry and pick inventory booking type for adding stock
		/// </summary>
		LogisticCarryPickInventoryBookingAddStockBookingType = 367153003,

		/// <summary>
		/// The carry and pick inventory booking type for removing stock
		/// </summary>
		LogisticCarryPickInventoryBookingRemoveStockBookingType = 367153004,

		/// <summary>
		/// The carry and pick inventory booking type for transfering stock
		/// </summary>
		LogisticCarryPickInventoryBookingTransferStockBookingType = 367153005,

		/// <summary>
		/// The carry and pick WM6 endpoint
		/// </summary>
		LogisticCarryPickWm6Endpoint = 367153006,

		/// <summary>
		/// The default order transport unit type
		/// </summary>
		LogisticCarryPickWm6DefaultOrderTransportUnitType = 367153007,

		/// <summary>
		/// The default replenishment transport unit type
		/// </summary>
		LogisticCarryPickWm6DefaultReplenishmentTransportUnitType = 367153008,

		/// <summary>
		/// The default asn type
		/// </summary>
		LogisticCarryPickWm6DefaultAsnType = 367153009,

		/// <summary>
		/// The default customer
		/// </summary>
		LogisticCarryPickWm6DefaultCustomer = 367153010,

		/// <summary>
		/// The default order type
		/// </summary>
		LogisticCarryPickWm6DefaultOrderType = 367153011,

		/// <summary>
		/// The WM6 unit of measure identifier for support of multiple units of measure for items
		/// </summary>
		LogisticCarryPickWm6MutlipleUnitOfMeasureId = 367153012,

		/// <summary>
		/// The unit of measure tree used for LB articles
		/// </summary>
		LogisticCarryPickWm6DefaultProductUnitOfMeasureTree = 367153013,

		/// <summary>
		/// The barcode scan validation mode (Strict = 0, Article = 1, Serial = 2)
		/// </summary>
		LogisticCarryPickWm6ScanValidationMode = 367153014,

		/// <summary>
		/// The barcode of the manual closing action (if empty, close is disabled)
		/// </summary>
		LogisticClientManualClosingBarcode = 367153015,

		/// <summary>
		/// The barcode of the new package action (if empty, new parcel is disabled)
		/// </summary>
		LogisticClientNewParcelBarcode = 367153022,

		/// <summary>
		/// If the consignment documents should be unloaded
		/// </summary>
		LogisticClientConsignmentUnloadDocuments = 367153025,

		/// <summary>
		/// The logistic keys form a dense block from 367153000 upward. Values 367153016 to
		/// 367153021 and 367153023 to 367153024 are not assigned here.
		/// </summary>
		LogisticClientManualQuantityInputQuantity = 367153026,

		/// <summary>
		/// The error logic label configuration, defines either a quantity or a 'free text' scenario.
		/// </summary>
		LogisticErrorLabelConfiguration = 367153027,

		/// <summary>
		/// The barcode of the closing document action (if empty, cancel is disabled)
		/// </summary>
		LogisticClientCancelDocumentBarcode = 367153028,

		/// <summary>
		/// The box weight that is added conditionally to the consignment items weight
		/// </summary>
		LogisticClientShippingBoxWeightAdjustmentValue = 367153029,

		/// <summary>
		/// If true, scanning a barcode only consigns the active document (item)
		/// </summary>
		LogisticClientConsignmentOnlyConsignActiveDocument = 367153030,

		/// <summary>
		/// If true, the tiles become clickable
		/// </summary>
		LogisticClientConsignmentClickableTiles = 367153031,

		/// <summary>
		/// The jalteza username for integrating with ParcelLab's API.
		/// </summary>
		LogisticParcelLabUserName = 367153032,

		/// <summary>
		/// The jalteza API token for authorization with ParcelLab's API.
		/// </summary>
		LogisticParcelLabToken = 367153033,

		/// <summary>
		/// Try to determine whether an outgoing product update should be sent to ParcelLab or whether it should be queued and processed later. This behavior is determined based on records that have last been recently changed. A recently added article will not be sent immediately if this setting is turned on.
		/// </summary>
		LogisticParcelLabProcessFrom = 367153034,

		/// <summary>
		/// If the clients display a confirmation of a scanned barcode which is not part of the consignment
		/// </summary>
		LogisticClientConsignmentConfirmMessageUnknownArticleNumberEntered = 367153035,

		/// <summary>
		/// Defines whether article data should be transferred to ParcelLab or not
		/// </summary>
		LogisticParcelLabArticleTransferEnabled = 367153036,

		/// <summary>
		/// Defines whether article data should be retrieved from the ParcelLab table or view
		/// </summary>
		LogisticParcelLabArticleTableOrView = 367153037,

		/// <summary>
		/// The document filter to be used when retrieving data from ParcelLab table
		/// </summary>
		LogisticParcelLabDocumentFilter = 367153038,

		/// <summary>
		/// The column containing the order id or order number when querying ParcelLab table
		/// </summary>
		LogisticParcelLabOrderNumberColumn = 367153039,

		/// <summary>
		/// Sets the URL to the LB Return API.
		/// </summary>
		LogisticReturnApiUrl = 367153040,

		/// <summary>
		/// The LB Return API username.
		/// </summary>
		LogisticReturnApiUserName = 367153041,

		/// <summary>
		/// The LB Return API password.
		/// </summary>
		LogisticReturnApiPassword = 367153042,

		/// <summary>
		/// Default ID for the creation of a return in the Return API. Referring to the Typ[ID].
		/// </summary>
		LogisticReturnDefaultReturnTypeId = 367153043,

		/// <summary>
		/// Default ID for the creation of a return in the Return API. Referring to the Aktion[ID].
		/// </summary>
		LogisticReturnDefaultReturnActionId = 367153044,

		/// <summary>
		/// In the PraelLab document filter, customers of the defined customer groups will be excluded/included depending on the 'LogisticParcelLabCustomerGroupRestrictionType'
		/// </summary>
		LogisticParcelLabRestrictedCustomerGroups = 367153045,

		/// <summary>
		/// In the PraelLab document filter, if an empty value is passed in 'LogisticParcelLabRestrictedCustomerGroups' the restriction will be either an exclude or an include by default
		/// </summary>
		LogisticParcelLabCustomerGroupRestrictionType = 367153046,

		/// <summary>
		/// Int which describes the time in days meant for the preparation of a delivery
		/// </summary>
		LogisticDeliveryCreationPreparationTimestamp = 367153047,

		/// <summary>
		/// The bool whether customers can send their return certificate with their parcel (and don't need to neccessarily state the certificates number while creating the return)
		/// </summary>
		LogisticReturnIgnoreMissingCertificateBool = 367153048,

		/// <summary>
		/// The manual quantity input function for return processing (if empty, input is disabled)
		/// </summary>
		LogisticReturnManualQuantityInputQuantity = 367153049,

		/// <summary>
		/// Toggles the consignment screen weight information
		/// </summary>
		LogisticClientConsigmentShowWeightInformationBool = 367153050,

		/// <summary>
		/// If true, consignment tile also resets the DCM documents
		/// </summary>
		LogisticClientResetCarrierDCMDocumentFilter = 367153051,

		/// <summary>
		/// If true, the consignment screen has no document association and simply collects the series of scanned articles
		/// </summary>
		LogisticClientConsignmentFastScanMode = 367153052,

		/// <summary>
		/// Holds the URL of the web service used by the Backoffice tool of the Shop plugin to create passwords
		/// </summary>
		ShopsystemBackOfficePasswordApiUrl = 367162400,

		/// <summary>
		/// Holds the username of the web service used by the Backoffice tool of the Shop plugin to create passwords
		/// </summary>
		ShopsystemBackOfficeUsername = 367162401,

		/// <summary>
		/// Holds the password of the web service used by the Backoffice tool of the Shop plugin to create passwords
		/// </summary>
		ShopsystemBackOfficePassword = 367162402,
	}
}
