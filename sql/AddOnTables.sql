-- The add-on's own tables (LB*), T-SQL for Microsoft SQL Server; only the columns the code uses
-- (docs/sql.md §5.1). The SQL Server stand-in (stubs/SqlServer) runs this script through its rewrite.
CREATE TABLE [dbo].[LBebayItems] (Mandant SMALLINT NOT NULL, ItemID VARCHAR(50) NOT NULL, SellerID INT NULL, Titel NVARCHAR(255) NULL, Artikelnummer VARCHAR(20) NULL, PRIMARY KEY (Mandant, ItemID))
CREATE TABLE [dbo].[LBebaySales] (Mandant SMALLINT NOT NULL, ItemID VARCHAR(50) NOT NULL, TransactionID VARCHAR(50) NOT NULL, SellerID INT NULL)
CREATE TABLE [dbo].[LBebaySellers] (Mandant SMALLINT NOT NULL, SellerID INT NOT NULL, VersandkostenZubehoer SMALLINT NULL, PRIMARY KEY (Mandant, SellerID))
CREATE TABLE [dbo].[LBebayVersandklassen] (Mandant SMALLINT NOT NULL, SellerID INT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, AuspraegungID INT NOT NULL, Versandklasse INT NULL)
CREATE TABLE [dbo].[LBSysArtikelEcoGebuehren] (Mandant SMALLINT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, AuspraegungId INT NOT NULL DEFAULT 0, Land VARCHAR(6) NOT NULL,
  Uid VARCHAR(50) NULL, UidTyp VARCHAR(50) NULL, Waehrung VARCHAR(3) NULL, EcoGebuehrNetto MONEY NULL, EcoGebuehrBrutto MONEY NULL)
CREATE TABLE [dbo].[LBSysArtikelLogos] (ID INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, AuspraegungId INT NOT NULL DEFAULT 0,
  Land VARCHAR(6) NULL, Sprache VARCHAR(10) NULL, LogoID INT NOT NULL)
CREATE TABLE [dbo].[LBSysArtikelOnlinebezeichnung] (Mandant SMALLINT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, AuspraegungId INT NOT NULL DEFAULT 0, Sprache VARCHAR(10) NOT NULL,
  Bezeichnung NVARCHAR(255) NULL, Kurzbeschreibung NVARCHAR(MAX) NULL, Langbeschreibung NVARCHAR(MAX) NULL)
CREATE TABLE [dbo].[LBSysArtikelVarianten] (Mandant SMALLINT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, AuspraegungID INT NOT NULL, UmrechnungsfaktorVPVK DECIMAL(18,6) NULL,
  PRIMARY KEY (Mandant, Artikelnummer, AuspraegungID))
CREATE TABLE [dbo].[LBSysBatches] (BatchID INT NOT NULL, Mandant SMALLINT NOT NULL, ModulID SMALLINT NULL, Prozessor VARCHAR(255) NULL, ProcessHost VARCHAR(255) NULL,
  Bezeichnung NVARCHAR(255) NULL, Command NVARCHAR(MAX) NULL, IntervallMin INT NULL, StartZeit DATETIME NULL, EndZeit DATETIME NULL, AssemblyName VARCHAR(255) NULL,
  TypeName VARCHAR(255) NULL, MethodType VARCHAR(50) NULL, MethodName VARCHAR(255) NULL, MethodArguments NVARCHAR(MAX) NULL, PRIMARY KEY (BatchID, Mandant))
CREATE TABLE [dbo].[LBSysCommonMethods] (Token VARCHAR(50) NOT NULL, Property VARCHAR(50) NOT NULL, Method VARCHAR(50) NOT NULL, [Index] INT NOT NULL DEFAULT 0, TypeName VARCHAR(255) NULL,
  MethodName VARCHAR(255) NULL, CD DATETIME NOT NULL DEFAULT (getdate()), AssemblyName VARCHAR(255) NULL, MethodType VARCHAR(50) NULL, Plattform VARCHAR(10) NULL)
CREATE TABLE [dbo].[LBSysDataIssues] (ClientId SMALLINT NOT NULL, ModuleId SMALLINT NOT NULL, InternalCategory NVARCHAR(100) NOT NULL, InternalReferenceKey NVARCHAR(255) NOT NULL,
  Category NVARCHAR(100) NULL, ReferenceType NVARCHAR(100) NULL, Reference NVARCHAR(255) NULL, Description NVARCHAR(MAX) NULL, CreationDate DATETIME NULL, LastUpdateDate DATETIME NULL,
  UpdateCount INT NOT NULL DEFAULT 0, Severity VARCHAR(20) NULL, PRIMARY KEY (ClientId, ModuleId, InternalCategory, InternalReferenceKey))
CREATE TABLE [dbo].[LBSysDataIssuesParts] (ClientId SMALLINT NOT NULL, ModuleId SMALLINT NOT NULL, InternalCategory NVARCHAR(100) NOT NULL, InternalReferenceKey NVARCHAR(255) NOT NULL, KeyPart NVARCHAR(255) NOT NULL,
  FOREIGN KEY (ClientId, ModuleId, InternalCategory, InternalReferenceKey) REFERENCES [dbo].[LBSysDataIssues] (ClientId, ModuleId, InternalCategory, InternalReferenceKey) ON DELETE CASCADE)
CREATE TABLE [dbo].[LBSysEinstellungen] (Id INT NOT NULL, Modul SMALLINT NOT NULL, Mandant SMALLINT NOT NULL, Bezeichnung NVARCHAR(255) NULL, Wert NVARCHAR(MAX) NULL, Datentyp INT NULL,
  PRIMARY KEY (Id, Modul, Mandant))
CREATE TABLE [dbo].[LBSysEmailProfile] (Id INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NOT NULL, Bezeichnung NVARCHAR(255) NULL, SmtpServer VARCHAR(255) NULL, SmtpPort INT NULL,
  SslAktiv SMALLINT NOT NULL DEFAULT 0, Authentifizierung SMALLINT NOT NULL DEFAULT 0, Benutzername NVARCHAR(255) NULL, Passwort NVARCHAR(255) NULL, Absenderadresse NVARCHAR(255) NULL,
  Anzeigename NVARCHAR(255) NULL, BccAdresse NVARCHAR(255) NULL)
CREATE TABLE [dbo].[LBSysEuSteuernummer] (Mandant SMALLINT NOT NULL, Herkunftsland VARCHAR(6) NOT NULL, UStID VARCHAR(20) NULL, Steuernummer VARCHAR(30) NULL,
  BesteuerungEUohneUStIDNachMandantenland SMALLINT NULL, BesteuerungEUUStID SMALLINT NULL, BesteuerungInlandB2C SMALLINT NULL, BesteuerungInlandB2B SMALLINT NULL,
  PRIMARY KEY (Mandant, Herkunftsland))
CREATE TABLE [dbo].[LBSysEvents] (ID INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NULL, Type SMALLINT NULL, Time DATETIME NULL, Modul VARCHAR(50) NULL, Source NVARCHAR(255) NULL,
  Reference NVARCHAR(255) NULL, Description NVARCHAR(MAX) NULL, StackTrace NVARCHAR(MAX) NULL, ExceptionMessage NVARCHAR(MAX) NULL, Namespace NVARCHAR(255) NULL, Version VARCHAR(50) NULL)
CREATE TABLE [dbo].[LBSysFormUsageStatistics] (Id INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NOT NULL, FormName NVARCHAR(255) NOT NULL, Date DATETIME NOT NULL, UserName NVARCHAR(100) NULL, Count INT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[LBSysImportCustomer] (Id INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NOT NULL, AccountGroup VARCHAR(10) NULL, AccountNumber VARCHAR(20) NULL, AccountNumberPreset VARCHAR(20) NULL,
  AddressGroup VARCHAR(10) NULL, AddressNumber INT NULL, City NVARCHAR(50) NULL, CountryCode VARCHAR(6) NULL, CurrencyCode VARCHAR(3) NULL, DiscountList INT NULL,
  EInvoiceBank NVARCHAR(50) NULL, EInvoiceCreditNote VARCHAR(1) NULL, EInvoiceCustomerId NVARCHAR(50) NULL, EInvoiceOutput SMALLINT NULL, EInvoiceRoutingId NVARCHAR(50) NULL, EInvoiceType SMALLINT NULL,
  EmailAddress NVARCHAR(255) NULL, EuTaxId VARCHAR(20) NULL, FaxNumber VARCHAR(50) NULL, HasNetPrice SMALLINT NULL, HouseNumber NVARCHAR(20) NULL, InvoiceTypeCH SMALLINT NULL,
  IsPartialShipmentAllowed SMALLINT NULL, Language VARCHAR(10) NULL, Matchcode NVARCHAR(50) NULL, Mobile VARCHAR(50) NULL, Name1 NVARCHAR(50) NULL, Name2 NVARCHAR(50) NULL,
  PaymentCondition VARCHAR(10) NULL, Phone VARCHAR(50) NULL, PostalAddition NVARCHAR(50) NULL, PostalCode VARCHAR(10) NULL, PriceList INT NULL, SalesRepresentative VARCHAR(20) NULL,
  Salutation NVARCHAR(50) NULL, Street NVARCHAR(50) NULL, SYS_AccountNumber VARCHAR(20) NULL, SYS_AddressNumber INT NULL, SYS_Processed SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[LBSysImportDefinitions] (DefinitionID INT NOT NULL, Mandant SMALLINT NOT NULL, ModuleID SMALLINT NULL, Description NVARCHAR(255) NULL, GroupName NVARCHAR(100) NULL,
  Delimiter VARCHAR(5) NULL, DecimalSeparator VARCHAR(1) NULL, ShortDatePattern VARCHAR(50) NULL, LongDatePattern VARCHAR(50) NULL, HasHeader SMALLINT NOT NULL DEFAULT 0,
  Offset INT NOT NULL DEFAULT 0, IsEditable SMALLINT NOT NULL DEFAULT 0, Encoding VARCHAR(50) NULL, PRIMARY KEY (DefinitionID, Mandant))
CREATE TABLE [dbo].[LBSysImportDefinitionsColumns] (DefinitionID INT NOT NULL, Mandant SMALLINT NOT NULL, Sort INT NOT NULL, PropertyName VARCHAR(100) NULL, Description NVARCHAR(255) NULL)
CREATE TABLE [dbo].[LBSysImportPurchaseDocument] (Id INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NULL, SupplierId INT NULL, CompanyCode SMALLINT NULL, CurrencyCode VARCHAR(3) NULL,
  DeliveryDate DATETIME NULL, DocumentDate DATETIME NULL, DocumentMatchcode NVARCHAR(50) NULL, DocumentType VARCHAR(3) NULL, ForeignCurrencyRate FLOAT NULL, Language VARCHAR(10) NULL,
  Memo NVARCHAR(MAX) NULL, PaymentCondition VARCHAR(10) NULL, ReferenceMark NVARCHAR(50) NULL, ReferenceNumber NVARCHAR(50) NULL, Shipper VARCHAR(10) NULL, ShippingCity NVARCHAR(50) NULL,
  ShippingCountryCode VARCHAR(6) NULL, ShippingHouseNumber NVARCHAR(20) NULL, ShippingName1 NVARCHAR(50) NULL, ShippingName2 NVARCHAR(50) NULL, ShippingPostalAddition NVARCHAR(50) NULL,
  ShippingPostalCode VARCHAR(10) NULL, ShippingSalutation NVARCHAR(50) NULL, ShippingStreet NVARCHAR(50) NULL, ShippingType VARCHAR(10) NULL, SYS_BusinessCaseId INT NULL,
  SYS_DocumentId INT NULL, SYS_Processed SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[LBSysImportPurchaseDocumentAddition] (OrderId INT NOT NULL, AdditionId INT NOT NULL, Amount MONEY NULL)
CREATE TABLE [dbo].[LBSysImportPurchaseDocumentDiscount] (OrderId INT NOT NULL, Description NVARCHAR(255) NULL, AmountOrPercentage DECIMAL(18,4) NULL, IsPercentaged SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[LBSysImportPurchaseDocumentLine] (Id INT IDENTITY(1,1) NOT NULL, OrderId INT NOT NULL, ItemNumber VARCHAR(20) NULL, VariationId INT NULL, LongDescription NVARCHAR(MAX) NULL,
  Quantity DECIMAL(18,4) NULL, UnitPrice MONEY NULL, DeliveryDate DATETIME NULL, SYS_LineId INT NULL)
CREATE TABLE [dbo].[LBSysImportSalesDocument] (Id INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NULL, CustomerId INT NULL, CustomerGroup VARCHAR(10) NULL, CompanyCode SMALLINT NULL,
  CurrencyCode VARCHAR(3) NULL, DocumentDate DATETIME NULL, DocumentMatchcode NVARCHAR(50) NULL, DocumentType VARCHAR(3) NULL, ForeignCurrencyRate FLOAT NULL,
  HasNetPrice SMALLINT NOT NULL DEFAULT 0, InvoiceRecipient VARCHAR(20) NULL, IsPlatformSale SMALLINT NOT NULL DEFAULT 0, Language VARCHAR(10) NULL, Memo NVARCHAR(MAX) NULL, PaymentCondition VARCHAR(10) NULL,
  ReferenceMark NVARCHAR(50) NULL, ReferenceNumber NVARCHAR(50) NULL, Shipper VARCHAR(10) NULL, ShippingCity NVARCHAR(50) NULL, ShippingCountryCode VARCHAR(6) NULL,
  ShippingHouseNumber NVARCHAR(20) NULL, ShippingName1 NVARCHAR(50) NULL, ShippingName2 NVARCHAR(50) NULL, ShippingPostalAddition NVARCHAR(50) NULL, ShippingPostalCode VARCHAR(10) NULL,
  ShippingSalutation NVARCHAR(50) NULL, ShippingStreet NVARCHAR(50) NULL, ShippingType VARCHAR(10) NULL, UseStandardShippingCosts SMALLINT NOT NULL DEFAULT 0, SYS_BusinessCaseId INT NULL,
  SYS_DocumentId INT NULL, SYS_Processed SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[LBSysImportSalesDocumentAddition] (OrderId INT NOT NULL, AdditionId INT NOT NULL, Amount MONEY NULL)
CREATE TABLE [dbo].[LBSysImportSalesDocumentDiscount] (OrderId INT NOT NULL, Description NVARCHAR(255) NULL, AmountOrPercentage DECIMAL(18,4) NULL, IsPercentaged SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[LBSysImportSalesDocumentLine] (Id INT IDENTITY(1,1) NOT NULL, OrderId INT NOT NULL, ItemNumber VARCHAR(20) NULL, VariationId INT NULL, LongDescription NVARCHAR(MAX) NULL,
  Quantity DECIMAL(18,4) NULL, UnitPrice MONEY NULL, SYS_LineId INT NULL)
CREATE TABLE [dbo].[LBSysImportSupplier] (Id INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NOT NULL, AccountNumber VARCHAR(20) NULL)
CREATE TABLE [dbo].[LBSysLastCreatedKtoSuffix] (Mandant SMALLINT NOT NULL, Preset VARCHAR(20) NOT NULL, KtoLength INT NOT NULL, Suffix BIGINT NOT NULL DEFAULT 0,
  PRIMARY KEY (Mandant, Preset, KtoLength))
CREATE TABLE [dbo].[LBSysLogos] (ID INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NOT NULL, Typ SMALLINT NULL, Bezeichnung NVARCHAR(255) NULL, Dateipfad NVARCHAR(MAX) NULL)
CREATE TABLE [dbo].[LBSysProcessStatistics] (Id INT IDENTITY(1,1) NOT NULL, Module NVARCHAR(100) NULL, Task NVARCHAR(255) NULL, Step NVARCHAR(255) NULL, [User] NVARCHAR(100) NULL,
  Key1 NVARCHAR(255) NULL, Key2 NVARCHAR(255) NULL, Key3 NVARCHAR(255) NULL, Key4 NVARCHAR(255) NULL, Key5 NVARCHAR(255) NULL, Key6 NVARCHAR(255) NULL,
  Total INT NULL, Success INT NULL, CD DATETIME NOT NULL DEFAULT (getdate()))
CREATE TABLE [dbo].[LBSysSetupEMailBeleguebersicht] (Mandant SMALLINT NOT NULL, Sprache VARCHAR(10) NOT NULL, ID INT NOT NULL, Bezeichnung NVARCHAR(255) NULL, PRIMARY KEY (Mandant, Sprache, ID))
CREATE TABLE [dbo].[LBSysShippingBox] (Id INT IDENTITY(1,1) NOT NULL, Mandant SMALLINT NOT NULL, Description NVARCHAR(255) NULL, Barcode VARCHAR(50) NULL, Length DECIMAL(18,2) NULL,
  Width DECIMAL(18,2) NULL, Height DECIMAL(18,2) NULL, DefaultWeight DECIMAL(18,3) NULL, TareWeight DECIMAL(18,3) NULL, Aktiv SMALLINT NOT NULL DEFAULT -1)
CREATE TABLE [dbo].[LBSysStock] (Mandant SMALLINT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, AuspraegungID INT NOT NULL DEFAULT 0, Verfuegbar DECIMAL(18,4) NULL, Bestand DECIMAL(18,4) NULL)
CREATE TABLE [dbo].[LBSysStrings] (Mandant SMALLINT NOT NULL, ModulId SMALLINT NOT NULL, TextId INT NOT NULL, Sprache VARCHAR(10) NOT NULL, Text NVARCHAR(MAX) NULL)
CREATE TABLE [dbo].[LBSysTrackingLinks] (Mandant SMALLINT NOT NULL, TrackingNumberPrefix VARCHAR(50) NOT NULL, Language VARCHAR(10) NOT NULL, CountryOfDelivery VARCHAR(6) NOT NULL,
  Description NVARCHAR(255) NULL, TrackingLink NVARCHAR(1000) NULL)
CREATE TABLE [dbo].[LBSysVersionen] (ID INT IDENTITY(1,1) NOT NULL, ModulID SMALLINT NOT NULL, Bezeichnung NVARCHAR(255) NULL, Version VARCHAR(50) NULL,
  CD DATETIME NOT NULL DEFAULT (getdate()), Hostname VARCHAR(255) NULL, Datum DATETIME NULL)
CREATE TABLE [dbo].[LBVersandgebiete] (Id INT NOT NULL, Mandant SMALLINT NOT NULL, Gebiet VARCHAR(20) NULL, Bezeichnung NVARCHAR(255) NULL, Infotext NVARCHAR(MAX) NULL, Memo NVARCHAR(MAX) NULL,
  Aktiv SMALLINT NOT NULL DEFAULT -1, CD DATETIME NOT NULL DEFAULT (getdate()), PRIMARY KEY (Id, Mandant))
CREATE TABLE [dbo].[LBVersandgebieteZuordnung] (GebietId INT NOT NULL, Mandant SMALLINT NOT NULL, Land VARCHAR(6) NOT NULL, VonPLZ VARCHAR(10) NULL, BisPLZ VARCHAR(10) NULL)
CREATE TABLE [dbo].[LBVersandklassen] (Mandant SMALLINT NOT NULL, Versandklasse VARCHAR(20) NOT NULL, Bezeichnung NVARCHAR(255) NULL, PRIMARY KEY (Mandant, Versandklasse))
CREATE TABLE [dbo].[LBVersandklassenZuordnung] (Mandant SMALLINT NOT NULL, Versandklasse VARCHAR(20) NOT NULL, Land NVARCHAR(16) NULL, Kundengruppe VARCHAR(10) NULL, Zahlungskond VARCHAR(10) NULL,
  Versand VARCHAR(10) NULL, Lieferbedingung VARCHAR(10) NULL, WKz VARCHAR(3) NULL, AbMenge DECIMAL(18,4) NOT NULL DEFAULT 0, Preis MONEY NULL, Zusatzkosten MONEY NULL, ZuschlagID INT NULL,
  IstStandard SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[LBVLogVersanddaten] (AutoID INT IDENTITY(1,1) NOT NULL, ID INT NULL, Mandant SMALLINT NOT NULL, PaketID VARCHAR(50) NULL, BelID INT NULL, Frachtfuehrer VARCHAR(50) NULL,
  Gewicht DECIMAL(18,3) NULL, Versandkosten MONEY NULL, Nachnahmebetrag MONEY NULL, Versanddatum DATETIME NULL, Versanduhrzeit DATETIME NULL, Empf_Adr_01 NVARCHAR(50) NULL,
  Empf_Adr_02 NVARCHAR(50) NULL, Empf_Adr_03 NVARCHAR(50) NULL, Empf_Strasse NVARCHAR(50) NULL, Empf_HNR NVARCHAR(20) NULL, Empf_Land VARCHAR(6) NULL, Empf_PLZ VARCHAR(10) NULL,
  Empf_Ort NVARCHAR(50) NULL, Tagesabschluss SMALLINT NOT NULL DEFAULT 0, Memo NVARCHAR(MAX) NULL, RetoureId VARCHAR(50) NULL)
GO
