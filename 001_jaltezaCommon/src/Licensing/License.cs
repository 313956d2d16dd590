/*
 * Lists license values with explicit integers, each named member carrying its display text in a
 * LicenseDisplayName attribute. The enum is COM-visible, so COM callers exchange licenses as these
 * integers. The numbers are not contiguous. Four values are each shared by a current member and an
 * alias marked Obsolete with the error flag: any source reference to the alias fails to compile,
 * while reflection and parsing by name still work. ILicenseDetailsProvider takes a value of this
 * enum when producing a display name.
 */
using System;
using System.Runtime.InteropServices;

namespace jalteza.Common.Licensing
{
    /// <summary>
    /// COM sees only the integers, so changing any value here changes which license a number from a
    /// COM caller denotes.
    /// </summary>
    [ComVisible(true)]
    public enum License
    {
        /// <summary>
        /// Zero and the only member without a display name attribute, so default(License) and
        /// uninitialized fields yield None, which carries no attribute.
        /// </summary>
        None = 0,

        /// <summary>
        /// Every display text in this enum begins with the same prefix and a vertical bar, followed
        /// by the module wording.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Plattform")]
        Plattform = 1,

        [LicenseDisplayName("4SELLERS | für eBay")]
        Ebay = 2,

        [LicenseDisplayName("4SELLERS | Webshop")]
        Shop = 3,

        [LicenseDisplayName("4SELLERS | für Amazon")]
        Amazon = 4,

        [LicenseDisplayName("4SELLERS | Motors")]
        Motors = 5,

        [LicenseDisplayName("4SELLERS | Motors Webshop")]
        MotorsWebshop = 6,

        [LicenseDisplayName("4SELLERS | Sachmerkmale")]
        Sml = 7,

        [LicenseDisplayName("4SELLERS | für Amazon Repricing")]
        AmazonRepricing = 8,

        [LicenseDisplayName("4SELLERS | Return")]
        Return = 9,

        [LicenseDisplayName("4SELLERS | für Amazon Payments")]
        AmazonPayments = 10,

        [LicenseDisplayName("4SELLERS | für Amazon Multi Channel Fulfillment")]
        AmazonMCF = 11,

        /// <summary>
        /// Ends the unbroken run from 0 to 12; the first gap follows.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für PayPal")]
        Psp_PayPal = 12,

        /// <summary>
        /// Value 13 is skipped: (License)13 still compiles and casts, but Enum.IsDefined returns
        /// false for it and ToString gives the digits 13.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für BillSAFE")]
        Psp_BillSafe = 14,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für SFirm")]
        Psp_SFirm = 15,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für Klarna")]
        Psp_Klarna = 16,

        /// <summary>
        /// A separate value from Return at 9 despite the shared name stem.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Retourenprozesse")]
        Return_RMA = 17,

        /// <summary>
        /// Value 18 is skipped between the member above and this one.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Bildkonverter")]
        Bildkonverter = 19,

        [LicenseDisplayName("4SELLERS | Aufgabenlisten")]
        AufgabenCenter = 20,

        [LicenseDisplayName("4SELLERS | Webshop Mobil")]
        MobileShop = 21,

        [LicenseDisplayName("4SELLERS | Sachmerkmale V2")]
        SmlV2 = 22,

        [LicenseDisplayName("4SELLERS | Newsletter Mailmanagement")]
        Mailingwork = 23,

        /// <summary>
        /// Value 24 is skipped, so 23 is followed by 25.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Plattform für DHL EasyLog")]
        PlattformEasyLog = 25,

        /// <summary>
        /// Separate from Shop at 3 and ShopsystemBackOffice at 36; a check against License must
        /// name the exact member.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Shopsystem")]
        Shopsystem = 26,

        [LicenseDisplayName("4SELLERS | Shopsystem: Mehrsprachfähigkeit")]
        Shopsystem_MultipleLanguages = 27,

        [LicenseDisplayName("4SELLERS | Shopsystem: Mehrwährungsfähigkeit")]
        Shopsystem_MultipleCurrencies = 28,

        [LicenseDisplayName("4SELLERS | Shopsystem: OpenSync")]
        Shopsystem_OpenSync = 29,

        /// <summary>
        /// Value 30 is skipped; this is 31, after 29 above.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Shopsystem: API Zugriff")]
        Shopsystem_ApiAccess = 31,

        [LicenseDisplayName("4SELLERS | Shopsystem: SDK Zugriff")]
        Shopsystem_SdkAccess = 32,

        /// <summary>
        /// Shares 33 with the obsolete alias below, so Enum.ToString and Enum.GetName may return
        /// either name, and Enum.GetValues lists 33 twice. Both names carry the same display text,
        /// so text read for 33 is the same whichever name is picked.
        /// </summary>
        [LicenseDisplayName("4SELLERS | für Allyouneed")]
        Allyouneed = 33,

        /// <summary>
        /// Obsolete with the error flag, so any reference in code fails with compiler error CS0619,
        /// while Enum.Parse of this name still returns 33.
        /// </summary>
        [Obsolete("Due to renaming use Allyouneed instead.", true)]
        [LicenseDisplayName("4SELLERS | für Allyouneed")]
        MeinPaket = 33,

        [LicenseDisplayName("4SELLERS | Etikettendruck")]
        Etikettendruck = 34,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für Amazon Payments")]
        Psp_Amazon = 35,

        [LicenseDisplayName("4SELLERS | Shopsystem BackOffice")]
        ShopsystemBackOffice = 36,

        [LicenseDisplayName("4SELLERS | für Rakuten")]
        Rakuten = 37,

        /// <summary>
        /// Value 38 is skipped before this member.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Logistik Client")]
        Logistik_Client = 39,

        [LicenseDisplayName("4SELLERS | Logistik Kommissionierung")]
        Logistik_Kommissionierung = 40,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr Rückerstattungen")]
        PSP_Rueckerstattungen = 41,

        /// <summary>
        /// Value 42 is skipped before this member.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Connect Center")]
        Connect_Center = 43,

        [LicenseDisplayName("4SELLERS | Connect für eBay")]
        Connect_eBay = 44,

        [LicenseDisplayName("4SELLERS | Connect für Amazon")]
        Connect_Amazon = 45,

        [LicenseDisplayName("4SELLERS | Connect für Allyouneed")]
        Connect_Allyouneed = 46,

        [LicenseDisplayName("4SELLERS | Connect für Rakuten")]
        Connect_Rakuten = 47,

        [LicenseDisplayName("4SELLERS | Connect Exporte")]
        Connect_Exporte = 48,

        [LicenseDisplayName("4SELLERS | Connect Importe")]
        Connect_Importe = 49,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für paydirekt")]
        Psp_Paydirekt = 50,

        [LicenseDisplayName("4SELLERS | Aufgabenlisten für Internationale Rechnungsstellung")]
        AufgabenCenter_InternationaleRechnungsstellung = 51,

        [LicenseDisplayName("4SELLERS | für Amazon Business und VCS")]
        AmazonBusiness = 52,

        [LicenseDisplayName("4SELLERS | Logistik für Amazon Buy Shipping")]
        AmazonBuyShipping = 53,

        [LicenseDisplayName("4SELLERS | Logistik für DHL Versenden")]
        Logistik_DhlVersenden = 54,

        [LicenseDisplayName("4SELLERS | Logistik für DPD")]
        Logistik_Dpd = 55,

        [LicenseDisplayName("4SELLERS | Logistik für UPS")]
        Logistik_Ups = 56,

        [LicenseDisplayName("4SELLERS | Plugin für Otto")]
        Otto = 57,

        [LicenseDisplayName("4SELLERS | Plugin für kaufland.de")]
        Connect_RealDe = 58,

        [LicenseDisplayName("4SELLERS | Plugin für Cdiscount.com")]
        Connect_Cdiscount = 59,

        [LicenseDisplayName("4SELLERS | Plugin für IDEALO")]
        Connect_Idealo = 60,

        [LicenseDisplayName("4SELLERS | Plugin für Shopware")]
        Connect_Shopware = 61,

        [LicenseDisplayName("4SELLERS | Logistik für DHL Express")]
        Logistik_DhlExpress = 62,

        [LicenseDisplayName("4SELLERS | Plugin für ManoMano")]
        Connect_ManoMano = 63,

        [LicenseDisplayName("4SELLERS | Logistik für GLS")]
        Logistik_Gls = 64,

        [LicenseDisplayName("4SELLERS | Plugin für Magento")]
        Connect_Magento = 65,

        [LicenseDisplayName("4SELLERS | Plugin für Check24")]
        Connect_Check24 = 66,

        [LicenseDisplayName("4SELLERS | Logistik für Internetmarke")]
        Logistik_Internetmarke = 67,

        [LicenseDisplayName("4SELLERS | für Fulfillment by Amazon light")]
        AmazonFbaLight = 68,

        [LicenseDisplayName("4SELLERS | für Fulfillment by Amazon")]
        AmazonFba = 69,

        [LicenseDisplayName("4SELLERS | Logistik für Hermes")]
        Logistik_Hermes = 70,

        [LicenseDisplayName("4SELLERS | Versandnachrichten durch ParcelLab")]
        ParcelLab = 71,

        /// <summary>
        /// Value 72 is skipped before this member.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für eBay")]
        Psp_Ebay = 73,

        [LicenseDisplayName("4SELLERS | Logistik Sendungserfassung")]
        Logistik_Sendungserfassung = 74,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für Klarna Payments")]
        Psp_KlarnaPayments = 75,

        [LicenseDisplayName("4SELLERS | Plugin für tyre24")]
        Connect_tyre24 = 76,

        [LicenseDisplayName("4SELLERS | für Amazon Rechnungsupload")]
        Amazon_InvoiceUpload = 77,

        [LicenseDisplayName("4SELLERS | Logistik Versandserver")]
        Logistik_Versandserver = 78,

        [LicenseDisplayName("4SELLERS | Versandnachrichten durch ParcelLab First Mile Monitoring")]
        FirstMileMonitoring_ParcelLab = 79,

        [LicenseDisplayName("4SELLERS | Plugin für Shopware 6")]
        Connect_Shopware6 = 80,

        [LicenseDisplayName("4SELLERS | Plugin für Shopware 6 Mehrsprachenfähigkeit")]
        Connect_Shopware6Multilanguage = 81,

        [LicenseDisplayName("4SELLERS | Plugin für Lengow")]
        Lengow = 82,

        [LicenseDisplayName("4SELLERS | Währungskursimport")]
        CurrencyImport = 83,

        [LicenseDisplayName("4SELLERS | Shopsystem: Produkt-Konfigurator")]
        Shopsystem_ProductConfigurator = 84,

        [LicenseDisplayName("4SELLERS | Shopsystem: Erweiterter Frontend-Cache")]
        Shopsystem_ExtendedFrontendCache = 85,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für easyCredit")]
        Psp_easyCredit = 86,

        /// <summary>
        /// A separate value from the matching Psp-prefixed member just above: that one is 86, this
        /// one is 87.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Shopsystem: Zahlungsverkehr für easyCredit")]
        Shopsystem_PspEasyCredit = 87,

        [LicenseDisplayName("4SELLERS | Shopsystem: Versandnachrichten durch ParcelLab")]
        Shopsystem_ParcelLab = 88,

        [LicenseDisplayName("4SELLERS | MDE Picking")]
        MDE_Picking = 89,

        [LicenseDisplayName("4SELLERS | Apps KEK-Berechnung")]
        Apps_KEKCalculation = 90,

        [LicenseDisplayName("4SELLERS | Sage Support- und Administrations-Client")]
        SageSupportAndAdministrationClient = 91,

        [LicenseDisplayName("4SELLERS | eBay Produktkatalog für EOL-Versionen")]
        EBayProductCatalogForEolVersions = 92,

        [LicenseDisplayName("4SELLERS | MDE Kommissionierung Paperless")]
        MDE_KommissionierungPaperless = 93,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für Amazon Pay V2")]
        Psp_AmazonPayCheckoutV2 = 94,

        [LicenseDisplayName("4SELLERS | Shopsystem: Zahlungsverkehr für Amazon Pay V2")]
        Shopsystem_PspAmazonPayCheckoutV2 = 95,

        [LicenseDisplayName("4SELLERS | eBay Taxonomy für EOL-Versionen")]
        EBayTaxonomyForEolVersions = 96,

        [LicenseDisplayName("4SELLERS | Plugin für Mirakl")]
        Mirakl = 97,

        [LicenseDisplayName("4SELLERS | für Netstock")]
        Netstock = 98,

        [LicenseDisplayName("4SELLERS | Plugin für DeepL")]
        DeepL = 99,

        /// <summary>
        /// Starts an unbroken run from 100 to 106, directly after 99.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Client")]
        Global = 100,

        /// <summary>
        /// Shares 101 with the obsolete alias below and has identical display text; a loop over
        /// Enum.GetValues meets 101 twice.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Task-Service")]
        TaskService = 101,

        /// <summary>
        /// Referencing this name is a compile error, but parsing it by name at runtime still yields
        /// 101.
        /// </summary>
        [Obsolete("Due to renaming use TaskService instead.", true)]
        [LicenseDisplayName("4SELLERS | Task-Service")]
        AppServer = 101,

        [LicenseDisplayName("4SELLERS | Shopsystem: Version")]
        Shopsystem_Version = 102,

        [LicenseDisplayName("4SELLERS | Shopsystem: Search Appliance Enterprise")]
        Shopsystem_SearchApplianceEnterprise = 103,

        [LicenseDisplayName("4SELLERS | Shopsystem: Advanced Discounts")]
        Shopsystem_AdvancedDiscounts = 104,

        [LicenseDisplayName("4SELLERS | Shopsystem: B2B")]
        Shopsystem_B2B = 105,

        [LicenseDisplayName("4SELLERS | Shopsystem: Telesales")]
        Shopsystem_Telesales = 106,

        /// <summary>
        /// Values 107 to 109 are skipped, so 106 is followed by 110.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für PayPal Checkout")]
        Psp_PayPalCheckout = 110,

        [LicenseDisplayName("4SELLERS | Shopsystem: Zahlungsverkehr für PayPal Checkout")]
        Shopsystem_PspPayPalCheckout = 111,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für Stripe")]
        Psp_Stripe = 112,

        [LicenseDisplayName("4SELLERS | Shopsystem: Zahlungsverkehr für Stripe")]
        Shopsystem_PspStripe = 113,

        [LicenseDisplayName("4SELLERS | Apps Übersicht Verkaufsbelege")]
        Apps_OverviewSalesDocuments = 114,

        [LicenseDisplayName("4SELLERS | eBay Digitale Signatur für APIs für EOL-Versionen")]
        EBayDigitalSignaturesForAPIsForEolVersions = 115,

        /// <summary>
        /// Shares 116 with the obsolete alias below and has the same display text.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Mailmanagement ERP Datenintegration")]
        Connect_MailmanagementErpDataIntegration = 116,

        /// <summary>
        /// A compile error wherever it is referenced; parsing this name at runtime still gives 116.
        /// </summary>
        [Obsolete("Due to renaming use Connect_MailmanagementErpDataIntegration instead.", true)]
        [LicenseDisplayName("4SELLERS | Mailmanagement ERP Datenintegration")]
        Connect_NewsletterMailmanagement = 116,

        [LicenseDisplayName("4SELLERS | Apps OSS-Umsatzliste")]
        Apps_OssTurnoverList = 117,

        [LicenseDisplayName("4SELLERS | Logistik für DPD Web Connect")]
        Logistik_DpdWebConnect = 118,

        [LicenseDisplayName("4SELLERS | Connect Plugin SQL")]
        Connect_SQL = 119,

        [LicenseDisplayName("4SELLERS | Logistik Abweichende Absender")]
        Logistik_DeviatingSender = 120,

        [LicenseDisplayName("4SELLERS | Logistik Versandart und Lieferbedingung")]
        Logistik_DispatchTypeAndDeliveryCondition = 121,

        [LicenseDisplayName("4SELLERS | Logistik Fragen und Antworten")]
        Logistik_QuestionsAndAnswers = 122,

        [LicenseDisplayName("4SELLERS | Logistik Hinweise und Meldungen")]
        Logistik_HintsAndMessages = 123,

        [LicenseDisplayName("4SELLERS | Logistik Retoureneingang")]
        Logistik_IncomingReturns = 124,

        [LicenseDisplayName("4SELLERS | Elements Add-ons Folgebelege")]
        Elements_AddOns_SubsequentDocuments = 125,

        [LicenseDisplayName("4SELLERS | Logistik für VLOG-Webservice")]
        Logistik_VLogWebservice = 126,

        /// <summary>
        /// A separate value from PSP_Rueckerstattungen at 41. Both use an upper-case PSP prefix,
        /// unlike the Psp_ members, so a case-sensitive search by prefix must match that case.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Zahlungsverkehr Rückerstattungen für Marktplätze")]
        PSP_Rueckerstattungen_Marketplaces = 127,

        [LicenseDisplayName("4SELLERS | Shopsystem: KI-Funktionalitäten")]
        Shopsystem_AiFeatures = 128,

        [LicenseDisplayName("4SELLERS | eBay Umstellung auf Systemzeit und GPSR für EOL-Versionen")]
        EBaySystemtimeAndGpsrForEolVersions = 129,

        [LicenseDisplayName("4SELLERS | Plugin für OBI")]
        Obi = 130,

        [LicenseDisplayName("4SELLERS | Logistik Lieferung erstellen")]
        Logistik_LieferungErstellen = 131,

        /// <summary>
        /// Here the obsolete alias comes before the current member sharing 132, the reverse of the
        /// other three pairs; referencing it fails compilation.
        /// </summary>
        [Obsolete("Bitte ProcurosPurchase verwenden.", true)]
        [LicenseDisplayName("4SELLERS | für Procuros Einkauf")]
        Procuros = 132,

        /// <summary>
        /// Current name for 132, with the same display text as the alias above.
        /// </summary>
        [LicenseDisplayName("4SELLERS | für Procuros Einkauf")]
        ProcurosPurchase = 132,

        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für Mollie")]
        Psp_Mollie = 133,

        [LicenseDisplayName("4SELLERS | Shopsystem: Zahlungsverkehr für Mollie")]
        Shopsystem_PspMollie = 134,

        [LicenseDisplayName("4SELLERS | Connect für Shopware 6")]
        Shopware6 = 135,

        /// <summary>
        /// A separate value from Motors at 5 and MotorsWebshop at 6.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Shopsystem Motors")]
        Shopsystem_Motors = 136,

        [LicenseDisplayName("4SELLERS | für Procuros Verkauf")]
        ProcurosSales = 137,

        /// <summary>
        /// Highest value. A new member may take 139 or a skipped number. If it takes a skipped
        /// number, any integer already holding that number means the new member once cast to
        /// License.
        /// </summary>
        [LicenseDisplayName("4SELLERS | Zahlungsverkehr für Shopify Payments")]
        Psp_ShopifyPayments = 138
    }
}
