using jalteza.Common.Base;
using jalteza.DataIssue.Resources;
using System;
using System.Runtime.InteropServices;

namespace jalteza.Common
{
    /// <summary>
    /// Aufzählung aller Module
    /// </summary>
    [ComVisible(true)]
    public enum Modules
    {
        /// <summary>
        /// Fiktive Modul Kundenanpassung
        /// </summary>
        [ModuleName("Custom")]
        [ModuleDisplayName(@"Kundenanpassung")]
        [ConnectMethodPrefix("Custom")]
        Custom = -1,

        /// <summary>
        /// Kein Lizenzmodul
        /// </summary>
        None = 0,

        /// <summary>
        /// Modul Shared
        /// </summary>
        [ModuleName("Shared")]
        [ConnectMethodPrefix("Shared")]
        Shared = 0,

        /// <summary>
        /// Das Basismodul der Plattform
        /// </summary>
        [ModuleName("Plattform")]
        [ModuleDisplayName(@"SOLVIZO | Plattform Warenwirtschaft")]
        [ConnectMethodPrefix("Basis")]
        LBAbfBasis = 1,

        /// <summary>
        /// SOLVIZO | E-Commerce - Connector ebay
        /// </summary>
        [ModuleName("eBay")]
        [ModuleDisplayName(@"SOLVIZO | für eBay")]
        [ConnectMethodPrefix("Ebay")]
        LBAbfEbay = 2,

        /// <summary>
        /// Webshop Auftragsübernahme
        /// </summary>
        [ModuleName("Webshop")]
        [ModuleDisplayName(@"SOLVIZO | Webshop")]
        [ConnectMethodPrefix("Shop")]
        LBAbfShop = 3,

        /// <summary>
        /// SOLVIZO | Amazon - Connector
        /// </summary>
        [ModuleName("Amazon")]
        [ModuleDisplayName(@"SOLVIZO | für Amazon")]
        [ConnectMethodPrefix("Amazon")]
        LBAbfAmazon = 4,

        /// <summary>
        /// SOLVIZO | E-Commerce - Connector - Autobörsen
        /// </summary>
        [ModuleName("Motors")]
        [ModuleDisplayName(@"SOLVIZO | Motors")]
        [ConnectMethodPrefix("Motors")]
        LBAbfMotors = 5,

        /// <summary>
        /// Value 6 sits between the connector modules but belongs to the accounting platform; its
        /// ModuleName "Plattform Rewe" differs from the "Plattform" name of the base module at 1.
        /// </summary>
        [ModuleName("Plattform Rewe")]
        [ModuleDisplayName(@"SOLVIZO | Plattform Rechnungswesen")]
        [ConnectMethodPrefix("ReweBasis")]
        LBReweBasis = 6,

        /// <summary>
        /// Sachmerkmalsleiste
        /// </summary>
        [ModuleName("Sachmerkmale")]
        [ModuleDisplayName(@"SOLVIZO | Sachmerkmale")]
        [ConnectMethodPrefix("Sml")]
        LBAbfSml = 7,

        /// <summary>
        /// Zahlungsverkehr
        /// </summary>
        [ModuleName("Zahlungsverkehr")]
        [ModuleDisplayName(@"SOLVIZO | Zahlungsverkehr")]
        [ConnectMethodPrefix("Psp")]
        LBAbfPsp = 8,

        /// <summary>
        /// Retouren
        /// </summary>
        [ModuleName("Return")]
        [ModuleDisplayName(@"SOLVIZO | Return")]
        [ConnectMethodPrefix("Return")]
        LBAbfReturn = 9,


        /// <summary>
        /// Export
        /// </summary>
        [ModuleName("Export")]
        [ModuleDisplayName(@"SOLVIZO | Export")]
        [ConnectMethodPrefix("Export")]
        LBAbfExport = 10,

        /// <summary>
        /// Bildkonverter
        /// </summary>
        [ModuleName("Bildkonverter")]
        [ModuleDisplayName(@"SOLVIZO | Bildkonverter")]
        [ConnectMethodPrefix("Bildkonverter")]
        Bildkonverter = 11,

        /// <summary>
        /// Hintergrund-Dienst
        /// </summary>
        [ModuleName("Task-Service")]
        [ModuleDisplayName(@"SOLVIZO | Task-Service")]
        [ConnectMethodPrefix("TaskService")]
        TaskService = 12,

        /// <summary>
        /// eBay 360° Aufgabenlisten
        /// </summary>
        [ModuleName("Aufgabenlisten")]
        [ModuleDisplayName(@"SOLVIZO | Aufgabenlisten")]
        [ConnectMethodPrefix("AufgabenCenter")]
        AufgabenCenter = 13,

        /// <summary>
        /// SOLVIZO | Mailingwork
        /// </summary>
        [ModuleName("Mailmanagement")]
        [ModuleDisplayName(@"SOLVIZO | Mailmanagement")]
        [ConnectMethodPrefix("Mailingwork")]
        Mailingwork = 14,

        /// <summary>
        /// Sachmerkmalsleiste V2
        /// </summary>
        [ModuleName("Sachmerkmale")]
        [ModuleDisplayName(@"SOLVIZO | Sachmerkmale")]
        [ConnectMethodPrefix("Sml")]
        LBAbfSmlV2 = 15,

        /// <summary>
        /// Lizenzdienst
        /// </summary>
        [ModuleName("Lizenzdienst")]
        [ModuleDisplayName(@"SOLVIZO | Lizenzdienst")]
        [ConnectMethodPrefix("Lizenzdienst")]
        Lizenzdienst = 16,

        /// <summary>
        /// Etikettendruck
        /// </summary>
        [ModuleName("Etikettendruck")]
        [ModuleDisplayName(@"SOLVIZO | Etikettendruck")]
        [ConnectMethodPrefix("Etikettendruck")]
        LBAbfEtikettendruck = 17,

        /// <summary>
        /// Greyhound-Dienst
        /// </summary>
        [ModuleName("Greyhound-Service")]
        [ModuleDisplayName(@"SOLVIZO | Greyhound-Service")]
        [ConnectMethodPrefix("GreyhoundService")]
        GreyhoundService = 18,

        /// <summary>
        /// Aktualisierungs-Dienst
        /// </summary>
        [ModuleName("Update-Service")]
        [ModuleDisplayName(@"SOLVIZO | Update-Service")]
        [ConnectMethodPrefix("UpdateService")]
        UpdateService = 19,

        /// <summary>
        /// ApplicationServer
        /// </summary>
        [ModuleName("Applicationserver")]
        [ModuleDisplayName(@"SOLVIZO | Applicationserver")]
        [ConnectMethodPrefix("ApplicationServer")]
        ApplicationServer = 20,

        /// <summary>
        /// Allyouneed
        /// </summary>
        [ModuleName("Allyouneed")]
        [ModuleDisplayName(@"SOLVIZO | für Allyouneed")]
        [ConnectMethodPrefix("Allyouneed")]
        LBAbfMeinPaket = 21,

        /// <summary>
        /// Shopsystem Backoffice (OL)
        /// </summary>
        [ModuleName("Shopsystem Backoffice (OL)")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem Backoffice (OL)")]
        [ConnectMethodPrefix("ShopsystemBackOffice")]
        LBAbfShopsystemBackOffice = 23,

        /// <summary>
        /// Amazon-Uploadclient
        /// </summary>
        [ModuleName("Amazon-Uploadclient")]
        [ModuleDisplayName(@"SOLVIZO | Amazon-Uploadclient")]
        [ConnectMethodPrefix("AmazonUploadClient")]
        AmazonUploadClient = 24,

        /// <summary>
        /// Rakuten
        /// </summary>
        [ModuleName("Rakuten")]
        [ModuleDisplayName(@"SOLVIZO | für Rakuten")]
        [ConnectMethodPrefix("Rakuten")]
        LBAbfRakuten = 25,

        /// <summary>
        /// Connect
        /// </summary>
        [ModuleName("Connect")]
        [ModuleDisplayName(@"SOLVIZO | Connect")]
        [ConnectMethodPrefix("Connect")]
        LBAbfTemplates = 27,

        /// <summary>
        /// LogistikClient
        /// </summary>
        [ModuleName("Logistik-Client")]
        [ModuleDisplayName(@"SOLVIZO | Logistik-Client")]
        [ConnectMethodPrefix("LogistikClient")]
        LBLogistikClient = 28,

        /// <summary>
        /// Logistik
        /// </summary>
        [ModuleName("Logistik")]
        [ModuleDisplayName(@"SOLVIZO | Logistik")]
        [ConnectMethodPrefix("Logistik")]
        LBAbfLogistik = 29,

        /// <summary>
        /// Printing
        /// </summary>
        [ModuleName("Printing")]
        LBAbfPrinting = 30,


        /// <summary>
        /// Shopsystem Applikationsserver
        /// </summary>
        [ModuleName("Shopsystem Applikationsserver")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem OL-Integration")]
        [ConnectMethodPrefix("Shopsystem")]
        LBShopsystem = 31,

        /// <summary>
        /// CarryPick
        /// </summary>
        [ModuleName("CarryPick")]
        [ModuleDisplayName(@"SOLVIZO | CarryPick")]
        [ConnectMethodPrefix("CarryPick")]
        LBLogistikCarryPick = 32,

        /// <summary>
        /// Task-Service Monitor
        /// </summary>
        [ModuleName("Task-Service Monitor")]
        [ModuleDisplayName(@"SOLVIZO | Task-Service Monitor")]
        [ConnectMethodPrefix("TaskServiceMonitor")]
        TaskServiceMonitor = 33,

        /// <summary>
        /// Real eBusiness
        /// </summary>
        [ModuleName("Real")]
        [ModuleDisplayName(@"SOLVIZO | für Real")]
        [ConnectMethodPrefix("Real")]
        Real = 34,

        /// <summary>
        /// Elements
        /// </summary>
        [ModuleName("Elements ApplicationServer")]
        [ModuleDisplayName(@"SOLVIZO | Elements Applikationsserver")]
        ElementsErp = 35,

        /// <summary>
        /// Shopsystem API
        /// </summary>
        [ModuleName("Shopsystem API")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem API")]
        LBShopsystemApi = 36,

        /// <summary>
        /// Shopsystem Backoffice
        /// </summary>
        [ModuleName("Shopsystem Backoffice")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem Backoffice")]
        LBShopsystemBackoffice = 37,

        /// <summary>
        /// Shopsystem Lucene
        /// </summary>
        [ModuleName("Shopsystem Lucene")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem Lucene")]
        LBShopsystemLucene = 38,

        /// <summary>
        /// Shopsystem ActivityService
        /// </summary>
        [ModuleName("Shopsystem ActivityService")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem ActivityService")]
        LBShopsystemActivityService = 39,

        /// <summary>
        /// Shopsystem CommunicationService
        /// </summary>
        [ModuleName("Shopsystem CommunicationService")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem CommunicationService")]
        LBShopsystemCommunicationService = 40,

        /// <summary>
        /// Shopsystem ErpCommunicationService
        /// </summary>
        [ModuleName("Shopsystem ErpCommunicationService")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem ErpCommunicationService")]
        LBShopsystemErpCommunicationService = 41,

        /// <summary>
        /// Shopsystem OfficeLineCommunicactionService
        /// </summary>
        [ModuleName("Shopsystem OfficeLineCommunicactionService")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem OLCommunicactionService")]
        LBShopsystemOfficeLineCommunicactionService = 42,

        /// <summary>
        /// Shopsystem OrderService
        /// </summary>
        [ModuleName("ShopsystemOrderService")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem OrderService")]
        LBShopsystemOrderService = 43,

        /// <summary>
        /// Shopsystem Shopsystem
        /// </summary>
        [ModuleName("Shopsystem")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem")]
        LBShopsystemWeb = 44,

        /// <summary>
        /// Elements
        /// </summary>
        [ModuleName("Elements")]
        [ModuleDisplayName(@"SOLVIZO | Elements")]
        Elements = 45,

        /// <summary>
        /// Shopsystem ShopsystemInstallation
        /// </summary>
        [ModuleName("ShopsystemInstallation")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem Installation")]
        LBShopsystemInstallation = 46,

        /// <summary>
        /// Shopsystem OfficeLineInstallation
        /// </summary>
        [ModuleName("Shopsystem OfficeLineInstallation")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem OLInstallation")]
        LBShopsystemOfficeLineInstallation = 47,

        /// <summary>
        /// Shopsystem Backoffice (OL)
        /// </summary>
        [ModuleName("Shopsystem Backoffice (OL-Legacy)")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem Backoffice (OL-Legacy)")]
        [ConnectMethodPrefix("ShopsystemBackOffice")]
        LBAbfShopsystemBackOfficeLegacy = 48,

        /// <summary>
        /// Shopsystem Applikationsserver
        /// </summary>
        [ModuleName("Shopsystem Applikationsserver (Legacy)")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem OL-Integration (Legacy)")]
        [ConnectMethodPrefix("Shopsystem")]
        LBShopsystemLegacy = 49,

        /// <summary>
        /// Shopsytem Administration-Service
        /// </summary>
        [ModuleName("Shopsystem AdministrationService")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem AdministrationService")]
        LBShopsystemAdministrationService = 50,

        /// <summary>
        /// Toolbox Connect kaufland.de
        /// </summary>
        [ModuleName("Toolbox Plugin für kaufland.de")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für kaufland.de")]
        LBToolboxConnectPlugins_RealDe = 52,

        /// <summary>
        /// Toolbox Connect cdiscount
        /// </summary>
        [ModuleName("Toolbox Plugin für Cdiscount.com")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für Cdiscount.com")]
        LBToolboxConnectPlugins_Cdiscount = 53,

        /// <summary>
        /// Toolbox Connect idealo
        /// </summary>
        [ModuleName("Toolbox Plugin für IDEALO")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für IDEALO")]
        LBToolboxConnectPlugins_Idealo = 54,

        /// <summary>
        /// Toolbox Connect ManoMano
        /// </summary>
        [ModuleName("Toolbox Plugin für ManoMano")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für ManoMano")]
        LBToolboxConnectPlugins_ManoMano = 55,

        /// <summary>
        /// Toolbox Connect Check24
        /// </summary>
        [ModuleName("Toolbox Plugin für Check24")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für Check24")]
        LBToolboxConnectPlugins_Check24 = 56,

        /// <summary>
        /// Toolbox Connect tyre24
        /// </summary>
        [ModuleName("Toolbox Plugin für tyre24")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für tyre24")]
        LBToolboxConnectPlugins_tyre24 = 57,

        /// <summary>
        /// ParcelLab
        /// </summary>
        [ModuleName("ParcelLab")]
        [ModuleDisplayName(@"SOLVIZO | Versandnachrichten durch ParcelLab")]
        LBAbfParcelLab = 58,

        /// <summary>
        /// Lengow
        /// </summary>
        [ModuleName("Lengow")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für Lengow")]
        LBAbfLengow = 59,

        /// <summary>
        /// Shopsystem Toolbox-Monitoring
        /// </summary>
        [ModuleName("Shopsystem Toolbox-Monitoring")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem Toolbox-Monitoring")]
        LBShopsystemCustomMonitoring = 60,

        /// <summary>
        /// Toolbox Waehrungskursimport
        /// </summary>
        [ModuleName("Toolbox Währungskursimport")]
        [ModuleDisplayName(@"SOLVIZO | Währungskursimport")]
        LBToolboxCurrencyImport = 61,

        /// <summary>
        /// Toolbox EasyCredit
        /// </summary>
        [ModuleName("Toolbox Zahlungsverkehr für easyCredit")]
        [ModuleDisplayName(@"SOLVIZO | Zahlungsverkehr für easyCredit")]
        LBToolboxEasyCredit = 62,

        /// <summary>
        /// Shopsystem Toolbox-EasyCredit
        /// </summary>
        [ModuleName("Shopsystem Toolbox Zahlungsverkehr für easyCredit")]
        [ModuleDisplayName(@"SOLVIZO | Shopsystem Zahlungsverkehr für easyCredit")]
        LBShopsystemEasyCredit = 63,

        /// <summary>
        /// Return API
        /// </summary>
        [ModuleName("Return API")]
        [ModuleDisplayName(@"SOLVIZO | Return API")]
        ReturnApi = 64,

        /// <summary>
        /// Toolbox MDE Picking
        /// </summary>
        [ModuleName("Toolbox MDE Picking")]
        [ModuleDisplayName(@"SOLVIZO | MDE Picking")]
        LBToolboxMDEPicking = 65,

        /// <summary>
        /// Toolbox Apps
        /// </summary>
        [ModuleName("Toolbox Apps")]
        [ModuleDisplayName(@"SOLVIZO | Apps")]
        LBToolboxApps = 66,

        /// <summary>
        /// Toolbox MDE Kommissionierung Paperless
        /// </summary>
        [ModuleName("Toolbox MDE Kommissionierung Paperless")]
        [ModuleDisplayName(@"SOLVIZO | MDE Kommissionierung Paperless")]
        LBToolboxMDEKommissionierungPaperless = 67,

        /// <summary>
        /// Mirakl
        /// </summary>
        [ModuleName("Mirakl")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für Mirakl")]
        LBAbfMirakl = 68,

        /// <summary>
        /// Netstock
        /// </summary>
        [ModuleName("Netstock")]
        [ModuleDisplayName(@"SOLVIZO | für Netstock")]
        LBAbfNetstock = 69,

        /// <summary>
        /// Otto
        /// </summary>
        [ModuleName("Otto")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für Otto")]
        LBAbfOtto = 70,

        /// <summary>
        /// DeepL
        /// </summary>
        [ModuleName("DeepL")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für DeepL")]
        LBAbfDeepL = 71,

        /// <summary>
        /// Toolbox Mailmanagement ERP Datenintegration
        /// </summary>
        [ModuleName("Toolbox Mailmanagement ERP Datenintegration")]
        [ModuleDisplayName(@"SOLVIZO | Mailmanagement ERP Datenintegration")]
        LBToolboxConnectPlugins_MailmanagementErpDataIntegration = 72,

        /// <summary>
        /// Toolbox Mailmanagement ERP Datenintegration
        /// </summary>
        [ModuleName("Toolbox Mailmanagement ERP Datenintegration")]
        [ModuleDisplayName(@"SOLVIZO | Mailmanagement ERP Datenintegration")]
        [Obsolete("Due to renaming use LBToolboxConnectPlugins_MailmanagementErpDataIntegration instead.", true)]
        LBToolboxConnectPlugins_NewsletterMailmanagement = 72, // for backwards compatibility

        /// <summary>
        /// Toolbox Connect Plugin SQL
        /// </summary>
        [ModuleName("Toolbox Connect Plugin SQL")]
        [ModuleDisplayName(@"SOLVIZO | Connect Plugin SQL")]
        LBToolboxConnectPlugins_SQL = 73,

        /// <summary>
        /// Toolbox Logistik Plugin
        /// </summary>
        [ModuleName("Toolbox Logistik Plugin")]
        [ModuleDisplayName(@"SOLVIZO | Logistik Plugin")]
        LBToolboxLogistikPlugin = 74,

        /// <summary>
        /// Toolbox Elements Add-ons
        /// </summary>
        [ModuleName("Toolbox Elements Add-ons")]
        [ModuleDisplayName(@"SOLVIZO | Elements Add-ons")]
        LBToolboxElementsAddOns = 75,

        /// <summary>
        /// Toolbox Logistik fuer VLOG-Webservice
        /// </summary>
        [ModuleName("Toolbox Logistik für VLOG-Webservice")]
        [ModuleDisplayName(@"SOLVIZO | Logistik für VLOG-Webservice")]
        LBToolboxLogistikVLogWebservice = 76,

        /// <summary>
        /// Toolbox Rueckerstattungen für Marktplaetze
        /// </summary>
        [ModuleName("Toolbox Zahlungsverkehr Rückerstattungen für Marktplätze")]
        [ModuleDisplayName(@"SOLVIZO | Zahlungsverkehr Rückerstattungen für Marktplätze")]
        LBToolboxPspRefundForMarketplaces = 77,

        /// <summary>
        /// Toolbox OBI.de
        /// </summary>
        [ModuleName("OBI")]
        [ModuleDisplayName(@"SOLVIZO | Plugin für OBI")]
        LBAbfObi = 350,

        /// <summary>
        /// Toolbox Connect Procuros
        /// </summary>
        [ModuleName("Procuros")]
        [ModuleDisplayName(@"SOLVIZO | für Procuros")]
        LBAbfProcuros = 352,

        /// <summary>
        /// Connect Shopware 6
        /// </summary>
        [ModuleName("Shopware")]
        [ModuleDisplayName(@"SOLVIZO | Connect für Shopware 6")]
        LBAbfShopware6 = 370,

        /// <summary>
        /// ConnectProcurosSales
        /// </summary>
        [ModuleName("ProcurosSales")]
        [ModuleDisplayName(@"SOLVIZO | für Procuros Verkauf")]
        [Obsolete("Das Modul wurde zusammengeführt mit LBAbfProcuros.", true)]
        LBAbfProcurosSales = 374,

        /// <summary>
        /// Der gemeinsame Teil aller Module (wie None). Same attributes, so the name lookups give the same result.
        /// </summary>
        Common = None,

        /// <summary>
        /// Die gemeinsame ERP-Schicht (wie None). Same attributes, so the name lookups give the same result.
        /// </summary>
        OfficeLine = None,

        /// <summary>
        /// Wie Custom. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Custom")]
        [ModuleDisplayName(@"Kundenanpassung")]
        [ConnectMethodPrefix("Custom")]
        CUSTOM = Custom,

        /// <summary>
        /// Wie LBAbfEbay. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("eBay")]
        [ModuleDisplayName(@"SOLVIZO | für eBay")]
        [ConnectMethodPrefix("Ebay")]
        EBay = LBAbfEbay,

        /// <summary>
        /// Wie LBAbfEbay. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("eBay")]
        [ModuleDisplayName(@"SOLVIZO | für eBay")]
        [ConnectMethodPrefix("Ebay")]
        EBAY = LBAbfEbay,

        /// <summary>
        /// Wie LBAbfAmazon. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Amazon")]
        [ModuleDisplayName(@"SOLVIZO | für Amazon")]
        [ConnectMethodPrefix("Amazon")]
        AMAZON = LBAbfAmazon,

        /// <summary>
        /// Wie LBAbfPsp. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Zahlungsverkehr")]
        [ModuleDisplayName(@"SOLVIZO | Zahlungsverkehr")]
        [ConnectMethodPrefix("Psp")]
        PSP = LBAbfPsp,

        /// <summary>
        /// Wie LBAbfMeinPaket. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Allyouneed")]
        [ModuleDisplayName(@"SOLVIZO | für Allyouneed")]
        [ConnectMethodPrefix("Allyouneed")]
        MEINPAKET = LBAbfMeinPaket,

        /// <summary>
        /// Wie LBAbfBasis. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Plattform")]
        [ModuleDisplayName(@"SOLVIZO | Plattform Warenwirtschaft")]
        [ConnectMethodPrefix("Basis")]
        BASE = LBAbfBasis,

        /// <summary>
        /// Wie LBAbfReturn. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Return")]
        [ModuleDisplayName(@"SOLVIZO | Return")]
        [ConnectMethodPrefix("Return")]
        RETOURE = LBAbfReturn,

        /// <summary>
        /// Wie LBToolboxConnectPlugins_MailmanagementErpDataIntegration. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Toolbox Mailmanagement ERP Datenintegration")]
        [ModuleDisplayName(@"SOLVIZO | Mailmanagement ERP Datenintegration")]
        MAILMANAGEMENT = LBToolboxConnectPlugins_MailmanagementErpDataIntegration,

        /// <summary>
        /// Wie LBAbfSml. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Sachmerkmale")]
        [ModuleDisplayName(@"SOLVIZO | Sachmerkmale")]
        [ConnectMethodPrefix("Sml")]
        SML = LBAbfSml,

        /// <summary>
        /// Wie LBAbfMotors. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Motors")]
        [ModuleDisplayName(@"SOLVIZO | Motors")]
        [ConnectMethodPrefix("Motors")]
        MOTORS = LBAbfMotors,

        /// <summary>
        /// Wie LBAbfEtikettendruck. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Etikettendruck")]
        [ModuleDisplayName(@"SOLVIZO | Etikettendruck")]
        [ConnectMethodPrefix("Etikettendruck")]
        ETIKETTENDRUCK = LBAbfEtikettendruck,

        /// <summary>
        /// Wie LBAbfShop. Same attributes, so the name lookups give the same result.
        /// </summary>
        [ModuleName("Webshop")]
        [ModuleDisplayName(@"SOLVIZO | Webshop")]
        [ConnectMethodPrefix("Shop")]
        SHOP = LBAbfShop,
    }

    /// <summary>
    /// Aktion beim Schließen unbezahlter Aufträge
    /// </summary>
    [Flags]
    public enum UnpayedOrderClosingAction
    {
        /// <summary>
        /// No flag set, so unpaid orders are neither closed nor reported by mail.
        /// </summary>
        NoAction = 0,

        /// <summary>
        /// Bit 1 closes the order; it combines with EmailToUser as a bitwise OR.
        /// </summary>
        CloseOrder = 1,

        /// <summary>
        /// Bit 2 sends a mail to the user; it can be set without CloseOrder.
        /// </summary>
        EmailToUser = 2,

        /// <summary>
        /// Equals CloseOrder | EmailToUser (1 | 2 = 3), so a test with HasFlag for either single
        /// action is also true for this value.
        /// </summary>
        CloseOrderAndEmailToUser = 3,
    }
}
