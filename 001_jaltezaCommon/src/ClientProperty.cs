using System;
using System.Runtime.InteropServices;

namespace jalteza.Common
{
    /// <summary>
    /// Enthält Properties pro Mandant
    /// Such/-Ersetzungshilfe in Visual Studio:
    /// ^ *([^ ]+) = (\d*),$
    /// ClientProperty.$1 = $2,
    /// </summary>
    [ComVisible(true)]
    public enum ClientProperty
    {
        /// <summary>
        /// Null
        /// </summary>
        None = 0,

        #region Client

        /// <summary>
        /// Endpoint für Logic Service
        /// </summary>
        LicenseHandlerEndpoint = 1,

        #endregion Client


        #region Modul Plattform
        /// <summary>
        /// darf nicht geändert werden (Agenda im Log)
        /// </summary>
        ModulePlattformNotificationCode = 10007,
        /// <summary>
        /// darf nicht geändert werden (Agenda im Log)
        /// </summary>
        ModulePlattformNotificationRecipient = 10008,
        /// <summary>
        /// Setting keys stored per tenant. The numeric values are the persisted identifiers, so
        /// existing numbers must never be changed or reused. Each module owns its own number range.
        /// </summary>
        ModulePlattformDecomposePartsListsOnEmails = 10009,
        ModulePlattformMaxEmailsPerBatch = 10010,
        ModulePlattformEasyLogDailyClosingImportPath = 10011,
        ModulePlattformEasyLogDailyClosingArchivePath = 10012,
        ModulePlattformNoPartialShipmentPaymentCondition = 10013,
        ModulePlattformDefaultLanguage = 10014,
        ModulePlattformPrepaidPaymentConditions = 10015,
        ModulePlattformPickupPaymentConditions = 10016,

        ModulePlattformPartialPaymentAmount = 10017,
        ModulePlattformBild1Link = 10018,
        ModulePlattformBild2Link = 10019,
        ModulePlattformBild3Link = 10020,
        ModulePlattformBild4Link = 10021,
        ModulePlattformBild5Link = 10022,
        ModulePlattformBild6Link = 10023,
        ModulePlattformBild7Link = 10024,
        ModulePlattformBild8Link = 10025,
        ModulePlattformBild9Link = 10026,
        ModulePlattformBild10Link = 10027,
        ModulePlattformBild11Link = 10028,
        ModulePlattformBild12Link = 10029,
        ModulePlattformMdePicklistenErstellen = 10030,
        MaximumEventLogLength = 10031,
        ModulePlattformFiBuPrepaymentDifferenceUnderpayment = 10032,
        ModulePlattformFiBuPrepaymentDifferenceOverpayment = 10033,
        ModulePlattformConsignableDocumentTypes = 10034,
        ModulePlattformConsignmentFollowupDocumentType = 10035,
        ModulePlattformConsignmentPrintingProcess = 10036,
        /// <summary>
        /// Belegart der Folgebelege
        /// </summary>
        ModulePlattformConsignmentInvoiceCircleFollowupDocumentType = 10037,
        ModulePlattformConsignmentInvoiceCirclePrintingProcess = 10038,
        ModulePlattformConsignmentManualClosingAllowed = 10039,
        /// <summary>
        /// Values 10040 and 10041 are not defined here, so they must not be given to new keys
        /// without checking the stored data.
        /// </summary>
        ModulePlattformMdeRestorageStockBinId = 10042,
        /// <summary>
        /// Folgebelegtypen, mit denen ein Auftrag storniert werden kann (neben Storno)
        /// </summary>
        ModulePlattformMdeCancelationDocumentTypes = 10043,
        /// <summary>
        /// ob Textpositionen in der Darstellung berücksichtigt werden sollen (aktivieren)
        /// </summary>
        ModulePlattformEmailRenderTextPositionsInDocumentOverview = 10044,
        /// <summary>
        /// Anzahl Tage, nach denen die Info in Mail1 gesendet werden soll
        /// </summary>
        ModulePlattformReminder1Days = 10045,
        /// <summary>
        /// Anzahl Tage, nach denen die Info in Mail2 gesendet werden soll
        /// </summary>
        ModulePlattformReminder2Days = 10046,
        /// <summary>
        /// Anzahl Tage, nach denen die Info in Mail3 gesendet werden soll
        /// </summary>
        ModulePlattformReminder3Days = 10047,
        ModulePlattformUnpayedOrderClosingAction = 10048,
        ModulePlattformUnpayedOrderClosingActionPaymentConditions = 10049,
        ModulePlattformUnpayedOrderClosingActionDays = 10050,
        ModulePlattformUnpayedOrderClosingActionReceiver = 10051,
        ModulePlattformEmailProfileEventLog = 10052,
        ModulePlattformEmailProfileClosingAction = 10053,
        ModulePlattformClientName = 10054,
        /// <summary>
        /// render dimensions (length, etc.) in emails - no html on mails: 0 - empty
        /// </summary>
        ModulePlattformEmailRenderDimensionTextInDocumentOverview = 10055,
        /// <summary>
        /// render long texts in emails - no html on mails: 0 - empty
        /// </summary>
        ModulePlattformEmailRenderLongTextInDocumentOverview = 10056,
        ModulePlattformTrackinglink = 10057,

        ModulePlattformPaymentDifferenceAdditionId = 10058,


        /// <summary>
        /// These continue the picture link series at 10059 after unrelated keys, so Bild13 is not
        /// Bild12 + 1 in value.
        /// </summary>
        ModulePlattformBild13Link = 10059,
        ModulePlattformBild14Link = 10060,
        ModulePlattformBild15Link = 10061,
        ModulePlattformBild16Link = 10062,
        ModulePlattformBild17Link = 10063,
        ModulePlattformBild18Link = 10064,
        ModulePlattformBild19Link = 10065,
        ModulePlattformBild20Link = 10066,
        ModulePlattformBild21Link = 10067,
        ModulePlattformBild22Link = 10068,
        ModulePlattformBild23Link = 10069,
        ModulePlattformBild24Link = 10070,


        /// <summary>
        /// This name spells Platform with one t, unlike its neighbours. Code that searches by name
        /// prefix will miss it.
        /// </summary>
        ModulePlatformCustomStockBinField = 10071,

        ModulePlatformUseOssProcedure = 10072,

        ModulePlattformLicenseServerCustomerNumber = 10073,
        ModulePlattformLicenseServerUserName = 10074,
        ModulePlattformLicenseServerPassword = 10075,
        ModulePlattformUseLegacyLicenseService = 10076,

        /// <summary>
        /// 0 = use XInvoice
        /// 1 = use "normal" Pdf
        /// </summary>
        ModulePlattformPdfInXInvoice = 10077,

        ModulePlattformBookingAssignmentSearchForInvoiceDocumentDateLookBackDays = 10078,

        /// <summary>
        /// Value 10080 is skipped between this key and the next.
        /// </summary>
        ModulePlattformApiPdfDruckprozess = 10079,

        /// <summary>
        /// Defaultwert ist true
        /// </summary>
        ModulePlattformApiMemoVorneEinfuegen = 10081,

        ModulePlattformApiAuftragsstornoBelegart = 10082,

        /// <summary>
        /// Kundengruppen, die bei der Erstellung der offenen Posten nicht berücksichtigt werden sollen.
        /// </summary>
        ModulePlattformOpenInvoiceExcludedCustomerGroups = 10083,
        #endregion Modul Plattform


        #region Modul Ebay
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleEbayNotificationCode = 20007,
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleEbayNotificationRecipient = 20008,
        ModuleEbayEinstellmengeGroesserVerfuegbarkeit = 20009,
        /// <summary>
        /// OBSOLETE. kann aus der Datenbank entfernt werden.
        /// </summary>
        ModuleEbayAlwaysEuWithoutUStId = 20010,
        ModuleEbayEBayAuftragVerkaeuferZusammenfassen = 20011,
        ModuleEbayFestpreisartikelProArtikel = 20012,
        /// <summary>
        /// Die Zeitverschiebung darf maximal so viele Minuten betragen ...
        /// </summary>
        ModuleEbayZeitversatzMax = 20013,

        ModuleEbayEmailProfileEventLog = 20014,

        ModuleEbayDecomposePartsListsOnEmails = 20015,

        ModuleEbayEmailByPlatform = 20016,

        ModuleEbayFestpreisartikelProEbayArtikel = 20017,
        #endregion Modul Ebay


        #region ModuleWebshop

        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleWebshopNotificationCode = 30007,
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleWebshopNotificationRecipient = 30008,
        ModuleWebshopAktualisierungsmeldungAnzeigen = 30009,
        ModuleWebshopRegistrierungsuebernahmeKundengruppe = 30010,
        ModuleWebshopRegistrierungsuebernahmePreisliste = 30011,
        ModuleWebshopRegistrierungsuebernahmeRabattliste = 30012,
        ModuleWebshopRegistrierungsuebernahmeZahlungskondition = 30013,
        ModuleWebshopRegistrierungsuebernahmeVertreter = 30014,
        ModuleWebshopRegistrierungsuebernahmeAdressgruppe = 30015,
        #endregion ModuleWebshop

        #region ModuleAmazon
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleAmazonNotificationCode = 40007,
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleAmazonNotificationRecipient = 40008,
        ModuleAmazonItemsPerRepricingBatch = 40020,
        ModuleAmazonOrderFulfillmentWithoutShippingDataAfter = 40021,
        ModuleAmazonOrderFulfillmentWithoutShippingDataShippers = 40022,
        /// <summary>
        /// Kept only so that stored rows keep a name; new code should use
        /// ModuleAmazonBookToDifferentPeriodIfLocked.
        /// </summary>
        [Obsolete("Ersetzt durch ModuleAmazonBookToDifferentPeriodIfLocked (Flags-Enum).")]
        // Obsolet, kann aus der Datenbank entfernt werden.
        ModuleAmazonBookOnCurrentPeriodIfLocked = 40029,
        ModuleAmazonTemplatesActive = 40030,
        ModuleAmazonEmailProfileEventLog = 40032,
        /// <summary>
        /// Obsolete keys keep their numbers so that existing rows still map to a name; removing
        /// them would leave those values unnamed.
        /// </summary>
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundOrderDocumentType = 40033,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundDeliveryNoteDocumentType = 40034,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundReverseDeliveryNoteDocumentType = 40035,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaUseInboundTransferBinLocation = 40036,
        ModuleAmazonBookingTimeshiftInHours = 40037,
        ModuleAmazonPaymentsExcludedTransactions = 40038,
        ModuleAmazonCancelVcsInvoicePrinting = 40039,
        ModuleAmazonCancelVcsInvoiceEmails = 40040,

        ModuleAmazonReverseChargeCountries = 40041,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundReverseDeliveryNoteTransferBinDocumentType = 40042,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundDeliveryNoteTransferBinDocumentType = 40043,
        ModuleAmazonDefaultSeller = 40044,
        ModuleAmazonItemPresettingsOnlyForNewItem = 40045,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundPicklist = 40046,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundItemLabel = 40047,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundCartonLabel = 40048,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundPackagingList = 40049,
        ModuleAmazonUseItemAppDesignerUi = 40050,
        [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
        ModuleAmazonFbaInboundDefaultPartialQuantityPerCarton = 40051,
        /// <summary>
        /// Replaces 40029 under a new number instead of reusing it, so old and new values cannot be
        /// confused.
        /// </summary>
        ModuleAmazonBookToDifferentPeriodIfLocked = 40052,
        #endregion ModuleAmazon

        #region ModuleMailmanagement
        ModuleMailmanagementUsername = 50000,
        ModuleMailmanagementPassword = 50001,
        #endregion ModuleMailmanagement

        #region ModuleMeinPaket

        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleMeinPaketNotificationCode = 52007,
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleMeinPaketNotificationRecipient = 52008,

        ModuleMeinPaketEmailProfileEventLog = 52009,
        #endregion ModuleMeinPaket

        #region ModuleRakuten

        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleRakutenNotificationCode = 54007,
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleRakutenNotificationRecipient = 54008,

        ModuleRakutenEmailProfileEventLog = 54009,
        #endregion ModuleRakuten

        #region ModuleTelesales
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleTelesalesNotificationCode = 55007,
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleTelesalesNotificationRecipient = 55008,
        ModuleTelesalesUseLeitcodeCheck = 55009,
        ModuleTelesalesUseDuplicateCheck = 55010,
        #endregion ModuleTelesales

        #region ModulePrinting

        /// <summary>
        /// Defined before ModuleMotors, so the ranges are not listed in numeric order; check the
        /// whole enum for collisions before adding a value.
        /// </summary>
        ModulePrintingBroadgunFallbackReceiverEmailAddress = 56000,

        #endregion ModulePrinting

        #region ModuleMotors

        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleMotorsMailNotificationCode = 53007,
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModuleMotorsMailNotificationRecipient = 53008,

        ModuleMotorsTecDocProviderId = 53009,
        ModuleMotorsTecDocPassengerCarActive = 53010,
        ModuleMotorsTecDocCommercialCarActive = 53011,
        ModuleMotorsTecDocPartialCommercialCarActive = 53012,
        ModuleMotorsTecDocPilotSystemActive = 53013,
        ModuleMotorsGuaranteeDefault = 53014,
        ModuleMotorsTecDocPictureDownloadPath = 53015,
        ModuleMotorsTecDocPicture1Column = 53016,
        ModuleMotorsTecDocPicture2Column = 53017,
        ModuleMotorsTecDocPicture3Column = 53018,
        ModuleMotorsTecDocPicture4Column = 53019,
        ModuleMotorsTecDocPicture5Column = 53020,
        ModuleMotorsTecDocPicture6Column = 53021,
        ModuleMotorsTecDocPicture7Column = 53022,
        ModuleMotorsTecDocPicture8Column = 53023,
        ModuleMotorsTecDocPicture9Column = 53024,
        ModuleMotorsTecDocPicture10Column = 53025,
        ModuleMotorsTecDocPicture11Column = 53026,
        ModuleMotorsTecDocPicture12Column = 53027,
        /// <summary>
        /// 0 - Direkt zugriff
        /// 1 - Über TecDoc
        /// </summary>
        ModuleMotorsDetectionByManufacturerNumber = 53028,
        ModuleMotorsEmailProfileEventLog = 53029,

        /// <summary>
        /// These continue the picture column series at 53030 after the event log key, so Picture13
        /// is not Picture12 + 1 in value.
        /// </summary>
        ModuleMotorsTecDocPicture13Column = 53030,
        ModuleMotorsTecDocPicture14Column = 53031,
        ModuleMotorsTecDocPicture15Column = 53032,
        ModuleMotorsTecDocPicture16Column = 53033,
        ModuleMotorsTecDocPicture17Column = 53034,
        ModuleMotorsTecDocPicture18Column = 53035,
        ModuleMotorsTecDocPicture19Column = 53036,
        ModuleMotorsTecDocPicture20Column = 53037,
        ModuleMotorsTecDocPicture21Column = 53038,
        ModuleMotorsTecDocPicture22Column = 53039,
        ModuleMotorsTecDocPicture23Column = 53040,
        ModuleMotorsTecDocPicture24Column = 53041,

		#endregion

        #region LogisticClient

		ModuleLogisticClientConsignmentMainItemHeaderField = 57000,
		ModuleLogisticClientConsignmentAdditionalItemHeaderField = 57001,

        /// <summary>
        /// Some keys in this range use the prefix Modul or Logstic; these names are persisted as
        /// they are, so they are kept as spelled.
        /// </summary>
        ModulLogisticCarryPickInventoryBookingSessionName = 57002,
        ModulLogisticCarryPickInventoryBookingAddStockBookingType = 57003,
        ModulLogisticCarryPickInventoryBookingRemoveStockBookingType = 57004,
        ModulLogisticCarryPickInventoryBookingTransferStockBookingType = 57005,

        ModulLogisticCarryPickWm6Endpoint = 57006,
        ModulLogisticCarryPickWm6DefaultOrderTransportUnitType = 57007,
        ModulLogisticCarryPickWm6DefaultReplenishmentTransportUnitType = 57008,
        ModulLogisticCarryPickWm6DefaultAsnType = 57009,
        ModulLogisticCarryPickWm6DefaultCustomer = 57010,
        ModulLogisticCarryPickWm6DefaultOrderType = 57011,
        ModulLogisticCarryPickWm6MutlipleUnitOfMeasureId = 57012,
        ModulLogisticCarryPickWm6DefaultProductUnitOfMeasureTree = 57013,
        ModuleLogsticCarryPickScanValidationMode = 57014,

        ModuleLogisticClientConsignmentManualClosingBarcode = 57015,
        /// <summary>
        /// Values 57016 to 57021 and 57023 to 57024 are unused in this range.
        /// </summary>
        ModuleLogisticClientConsignmentNewParcelBarcode = 57022,
        ModuleLogisticClientConsignmentUnloadDocuments = 57025,
        ModuleLogisticClientManualQuantityInputQuantity = 57026,
        ModuleLogisticErrorLabelConfiguration = 57027,
        ModuleLogisticClientConsignmentCancelDocumentBarcode = 57028,
        ModuleLogisticClientShippingBoxWeightAdjustmentValue = 57029,
        ModuleLogisticClientConsignmentOnlyConsignActiveDocument = 57030,
        ModuleLogisticClientConsignmentClickableTiles = 57031,
        ModuleLogisticParcelLabUserName = 57032,
        ModuleLogisticParcelLabToken = 57033,
        ModuleLogisticParcelLabProcessFrom = 57034,
        ModuleLogisticClientConsignmentConfirmMessageUnknownArticleNumberEntered = 57035,
        ModuleLogisticParcelLabArticleTransferEnabled = 57036,
        ModuleLogisticParcelLabArticleTableOrView = 57037,
        ModuleLogisticParcelLabDocumentFilter = 57038,
        ModuleLogisticParcelLabOrderNumberColumn = 57039,
        ModuleLogisticReturnApiUrl = 57040,
        ModuleLogisticReturnApiUserName = 57041,
        ModuleLogisticReturnApiPassword = 57042,
        ModuleLogisticReturnDefaultReturnTypeId = 57043,
        ModuleLogisticReturnDefaultReturnActionId = 57044,
        ModuleLogisticParcelLabRestrictedCustomerGroups = 57045,
        ModuleLogisticParcelLabCustomerGroupRestrictionType = 57046,
        ModuleLogisticDeliveryCreationPreparationTimestamp = 57047,
        /// <summary>
        /// Suffixes such as Bool and Timestamp mark the expected type of the stored value, since
        /// the key itself carries no type.
        /// </summary>
        ModuleLogisticReturnIgnoreMissingCertificateBool = 57048,
        ModuleLogisticReturnManualQuantityInputQuantity = 57049,
        ModuleLogisticClientConsigmentShowWeightInformationBool = 57050,
        ModuleLogisticClientResetCarrierDCMDocumentFilter = 57051,
        ModuleLogisticClientConsignmentFastScanMode = 57052,

        #endregion LogisticClient

        #region ModuleShopsystem
        ModuleShopsystemBackOfficeApiUrl = 58000,
        ModuleShopsystemBackOfficeUsername = 58001,
        ModuleShopsystemBackOfficePassword = 58002,

        #endregion ModuleShopsystem

        #region ModuleEtikettendruck
        ModuleEtikettendruckPrintJobSize = 59000,
        #endregion ModuleEtikettendruck

        #region ModulePSP (PayPal)

        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModulePspNotificationCode = 80007,
        /// <summary>
        /// darf nicht verändert werden (Agenda im Log)
        /// </summary>
        ModulePspNotificationRecipient = 80008,
        ModulePspAmazonPaymentsBookingTimeShiftForNotAssignableTransactions = 80009,
        ModulePspAmazonPaymentsBookOnCurrentPeriodIfLocked = 80010,
        ModulePspAmazonPaymentsBookingTimeShift = 80011,
        ModulePspAmazonPaymentsExcludedTransactionTypes = 80012,
        ModulePspBankBookOnCurrentPeriodIfLocked = 80013,
        ModulePspBankUnderpaymentTolerance = 80014,
        ModulePspBankOverpaymentTolerance = 80015,
        ModulePspBankFindByNameParts = 80016,
        ModulePspBankBookAssetReservations = 80017,
        ModulePspPayPalBookingTimeShiftForNotAssignableTransactions = 80018,
        ModulePspPayPalBookingTimeShift = 80019,
        ModulePspPayPalBookOnCurrentPeriodIfLocked = 80020,
        /// <summary>
        /// Kept as obsolete so that stored values still resolve to a name.
        /// </summary>
        [Obsolete("Skrill wird nicht mehr unterstützt.")]
        ModulePspSkrillBookingTimeShift = 80021,
        [Obsolete("Skrill wird nicht mehr unterstützt.")]
        ModulePspSkrillExcludedTransactionTypes = 80022,
        ModulePspBillSafePaymentconditions = 80023,
        ModulePspBankUseInvoiceTransfer = 80024,
        ModulePspBankPaymentConditionsForTransfer = 80025,
        ModulePspKlarnaBookOnCurrentPeriodIfLocked = 80026,
        ModulePspPayPalExcludedTransactionTypes = 80027,
        ModulePspRefundUseInvoiceTransfer = 80028,
        ModulePspRefundStartDate = 80029,
        ModulePspBillSafeBookOnCurrentPeriodIfLocked = 80030,
        ModulePspPaydirektBookingTimeShiftForNotAssignableTransactions = 80031,
        ModulePspPaydirektBookOnCurrentPeriodIfLocked = 80032,
        ModulePspPaydirektBookingTimeShift = 80033,
        ModulePspEmailProfileEventLog = 80034,
        /// <summary>
        /// Dieses Property kann ich unter "Verwaltung -> Einstellungen -> PSP -> PSP
        /// -> Offene Posten -> Offene Posten-Erstellung auf Show" einstellen. 
        /// </summary>
        ModulePspOpenInvoiceBalancingDocumentNumber = 80035,

        /// <summary>
        /// Dieses Property kann ich unter "Verwaltung -> Einstellungen -> PSP -> PSP
        /// -> Offene Posten -> Offene Posten-Erstellung auf Show_Excluded_CustomerGroups" einstellen. 
        /// </summary>
        [Obsolete("Verschoben nach ModulePlattformOpenInvoiceExcludedCustomerGroups.")]
        ModulePspOpenInvoiceExcludedCustomergroups = 80036,

        /// <summary>
        /// Wenn Haken gesetzt wird, wird das AuszahlungsDatum als Buchungsdatum verwendet.
        /// </summary>
        ModulePspEbayManagedPaymentsUsePayoutDateAsBookingDate = 80037,

        /// <summary>
        /// Dieses Property kann ich unter "Verwaltung -> Einstellungen -> PSP -> PSP"
        /// einstellen. 
        /// Defautwert ist 0:
        /// Ist 0 (oder nicht definiert), wird die Buchung beim Eingehen der Zahlung ausgeführt.
        /// Ist 1, wird die Buchung beim Anlegen des Stornobeleges ausgeführt.
        /// </summary>
        ModulePspRefundOrderCancelDocumentTypes = 80038,

        /// <summary>
        /// Dieses Property kann ich unter "Verwaltung -> Einstellungen -> PSP -> PSP"
        /// einstellen. 
        /// Alle DocumentTypes in kommaseparierter Liste.
        /// </summary>
        ModulePspRefundExcludedDocumentTypes = 80039,

        /// <summary>
        /// Dieses Property kann ich unter "Verwaltung -> Einstellungen -> PSP -> PSP"
        /// einstellen. 
        /// Default-Wert ist 3.
        /// </summary>
        ModulePspEbayDelayedDays = 80040,

        /// <summary>
        /// Default-Wert ist false.
        /// </summary>
        ModulePspKlarnaPaymentsUseFullPaymentReferenceForAccounting = 80041,

        /// <summary>
        /// Default-Wert ist 0.
        /// </summary>
        ModulePspPayPalCheckoutDelayedDays = 80042,
        #endregion ModulePSP (PayPal)
    }
}
