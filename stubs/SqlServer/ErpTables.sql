-- Stands in for Microsoft SQL Server: the ERP's own tables (KHK*, USys*) as T-SQL, only the tables
-- and columns the add-on's code uses. Run through the stand-in's T-SQL rewrite.
CREATE TABLE [dbo].[KHKAdressen] (Mandant SMALLINT NOT NULL, Adresse INT NOT NULL, Anrede VARCHAR(50) NULL, Ansprache VARCHAR(255) NULL, Matchcode VARCHAR(50) NULL,
  Name1 VARCHAR(50) NULL, Name2 VARCHAR(50) NULL, EMail VARCHAR(255) NULL, Homepage VARCHAR(255) NULL, Telefon VARCHAR(50) NULL, Gruppe VARCHAR(10) NULL, Sprache VARCHAR(10) NULL,
  LieferLand VARCHAR(6) NULL, LieferOrt VARCHAR(50) NULL, LieferPLZ VARCHAR(24) NULL, LieferStrasse VARCHAR(64) NULL, LieferZusatz VARCHAR(64) NULL,
  PostLand VARCHAR(6) NULL, PostOrt VARCHAR(50) NULL, PostPLZ VARCHAR(10) NULL, PostStrasse VARCHAR(50) NULL, PostZusatz VARCHAR(50) NULL,
  Erstkontakt DATETIME NULL, Mobilfunk VARCHAR(50) NULL, Telefax VARCHAR(50) NULL,
  CONSTRAINT PK_KHKAdressen PRIMARY KEY (Mandant, Adresse))
GO
CREATE TABLE [dbo].[KHKAnsprechpartner] (Mandant SMALLINT NOT NULL, Nummer INT NOT NULL, Anrede VARCHAR(50) NULL, EMail VARCHAR(255) NULL, PRIMARY KEY (Mandant, Nummer))
CREATE TABLE [dbo].[KHKAnsprechpartnerZuordnung] (Mandant SMALLINT NOT NULL, Adresse INT NOT NULL, Ansprechpartner INT NOT NULL, Typ SMALLINT NOT NULL)
CREATE TABLE [dbo].[KHKArtikel] (Mandant SMALLINT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, Matchcode VARCHAR(50) NULL, Bezeichnung1 VARCHAR(50) NULL, Variante VARCHAR(20) NULL,
  Steuerklasse SMALLINT NULL, PreiseinheitVK SMALLINT NOT NULL DEFAULT 1, UmrechnungsfaktorVPVK DECIMAL(18,6) NULL, USER_Versandklasse INT NULL,
  PRIMARY KEY (Mandant, Artikelnummer))
CREATE TABLE [dbo].[KHKArtikelBezeichnung] (Mandant SMALLINT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, Sprache VARCHAR(10) NOT NULL, Bezeichnung1 VARCHAR(50) NULL, Bezeichnung2 VARCHAR(50) NULL,
  PRIMARY KEY (Mandant, Artikelnummer, Sprache))
CREATE TABLE [dbo].[KHKArtikelVarianten] (Mandant SMALLINT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, AuspraegungID INT NOT NULL, Bezeichnung1 VARCHAR(50) NULL, UmrechnungsfaktorVPVK DECIMAL(18,6) NULL,
  LetzterEK MONEY NULL, MittlererEK MONEY NULL, KalkulatorischerEK MONEY NULL, USER_HerstellerAdressId INT NULL, USER_ImporteurAdressId INT NULL, USER_VerantwortlichePersonAdressId INT NULL, PRIMARY KEY (Mandant, Artikelnummer, AuspraegungID))
CREATE TABLE [dbo].[KHKBuchungserfassungSitzungen] (Mandant SMALLINT NOT NULL, Sitzung INT NOT NULL, Typ SMALLINT NOT NULL, Periode INT NULL, Benutzer VARCHAR(50) NULL,
  Bezeichnung VARCHAR(255) NULL, Buchungsdatum DATETIME NULL, Belegnummer INT NULL, Journal INT NULL, Dialog SMALLINT NULL, Datum DATETIME NULL, PRIMARY KEY (Mandant, Sitzung))
CREATE TABLE [dbo].[KHKBuchungsjournal] (Mandant SMALLINT NOT NULL, BuchungsID INT IDENTITY(1,1) NOT NULL, Journal INT NULL, Periode INT NULL, Buchungsdatum DATETIME NULL,
  Belegnummer VARCHAR(20) NULL, KtoArt CHAR(1) NOT NULL, Kto VARCHAR(20) NOT NULL, GegenKto VARCHAR(20) NULL, SollHaben CHAR(1) NOT NULL, Betrag MONEY NOT NULL DEFAULT 0, Buchungstext VARCHAR(255) NULL,
  Steuercode SMALLINT NULL, Steuerbetrag MONEY NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKBuchungsmatrix] (SollKto VARCHAR(1) NOT NULL, SollArt VARCHAR(1) NOT NULL, HabenKto VARCHAR(1) NOT NULL, HabenArt VARCHAR(1) NOT NULL, Steuervorschlag SMALLINT NULL)
CREATE TABLE [dbo].[KHKDruckbelege] (Druckbeleg INT NOT NULL PRIMARY KEY, Typ SMALLINT NULL, Bezeichnung VARCHAR(255) NULL, Report VARCHAR(255) NULL, PartnerId VARCHAR(50) NULL, LoesungId VARCHAR(50) NULL)
CREATE TABLE [dbo].[KHKDruckbelegeKennzeichen] (BelID INT NOT NULL, Druckbeleg SMALLINT NOT NULL, Mandant SMALLINT NOT NULL, Typ SMALLINT NOT NULL, Druckindex SMALLINT NOT NULL,
  BerichtName VARCHAR(255) NOT NULL, Datum DATETIME NULL, DruckbelegTAN INT NULL, Druckkennzeichen SMALLINT NULL, Exemplare SMALLINT NULL, Mitarbeiter VARCHAR(50) NULL,
  Warten SMALLINT NOT NULL DEFAULT 0, PRIMARY KEY (BelID, Druckbeleg, Mandant, Typ, Druckindex, BerichtName))
CREATE TABLE [dbo].[KHKDruckprozesse2] (TAN INT NOT NULL PRIMARY KEY, Mandant SMALLINT NOT NULL, Typ SMALLINT NULL)
CREATE TABLE [dbo].[KHKDruckprozesseBelegarten] (Druckprozess INT NOT NULL, Typ SMALLINT NULL, Belegkennzeichen VARCHAR(3) NOT NULL, Standard SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKDruckprozesseBelegarten2] (DruckprozessTAN INT NOT NULL, Belegkennzeichen VARCHAR(3) NOT NULL, IstStandard SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKDruckprozesseDruckbelege] (Druckprozess INT NOT NULL, Druckbeleg INT NOT NULL, Typ SMALLINT NULL, Druckindex SMALLINT NOT NULL DEFAULT 0,
  Warten SMALLINT NOT NULL DEFAULT 0, Exemplare SMALLINT NULL, Druckmodus SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKDruckprozesseDruckbelege2] (DruckprozessTAN INT NOT NULL, BerichtName VARCHAR(255) NULL, Druckindex INT NOT NULL DEFAULT 0,
  IstHauptbeleg SMALLINT NOT NULL DEFAULT 0, IstErstesExemplarEinOriginal SMALLINT NOT NULL DEFAULT 0, Warten SMALLINT NOT NULL DEFAULT 0,
  Exemplare SMALLINT NOT NULL DEFAULT 1, Druckmodus SMALLINT NOT NULL DEFAULT 0, TAN INT NULL)
CREATE TABLE [dbo].[KHKEKBelegarten] (Kennzeichen VARCHAR(3) NOT NULL PRIMARY KEY, Erfassungsart SMALLINT NULL, BezeichnungReport VARCHAR(255) NULL,
  MitFibuUebergabe SMALLINT NOT NULL DEFAULT 0, Gleichgewichtsstatistik SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKEKBelege] (Mandant SMALLINT NOT NULL, BelID INT NOT NULL, VorID INT NULL, Belegkennzeichen VARCHAR(3) NULL, Belegjahr SMALLINT NULL, Belegnummer INT NULL, Belegart VARCHAR(50) NULL,
  Belegdatum DATETIME NULL, Liefertermin DATETIME NULL, Sprache VARCHAR(10) NULL, SaveStatus INT NULL, Status SMALLINT NULL, StatusDatum DATETIME NULL, StatusBearbeiter VARCHAR(128) NULL, Druckprozess INT NULL,
  A0AdressNr INT NULL, Rechnungsempfaenger VARCHAR(20) NULL, Kundengruppe VARCHAR(10) NULL, Referenznummer VARCHAR(50) NULL, Wkz VARCHAR(3) NULL, Bruttobetrag MONEY NULL,
  Preiskennzeichen SMALLINT NULL, HandleReferenzbeleg INT NULL, HauptvorgangsMatchcode VARCHAR(50) NULL, Matchcode VARCHAR(50) NULL,
  A0Anrede VARCHAR(50) NULL, A0Name1 VARCHAR(50) NULL, A0Name2 VARCHAR(50) NULL, A0Zusatz VARCHAR(50) NULL, A0Strasse VARCHAR(50) NULL, A0Postleitzahl VARCHAR(10) NULL, A0Ort VARCHAR(50) NULL, A0Land VARCHAR(6) NULL, A0Konto VARCHAR(20) NULL,
  A0AnsprechpartnerHandle INT NULL, A1Anrede VARCHAR(50) NULL, A1Name1 VARCHAR(50) NULL, A1Name2 VARCHAR(50) NULL, A1Zusatz VARCHAR(50) NULL, A1Strasse VARCHAR(50) NULL, A1Postleitzahl VARCHAR(10) NULL, A1Ort VARCHAR(50) NULL, A1Land VARCHAR(6) NULL,
  A1AdressNummer INT NULL, A1AnsprechpartnerHandle INT NULL, A2Anrede VARCHAR(50) NULL, A2Name1 VARCHAR(50) NULL, A2Name2 VARCHAR(50) NULL, A2Zusatz VARCHAR(50) NULL, A2Strasse VARCHAR(50) NULL, A2Postleitzahl VARCHAR(10) NULL, A2Ort VARCHAR(50) NULL, A2Land VARCHAR(6) NULL,
  RechnungAnsprechpartnerHandle INT NULL, VKIstInteressent SMALLINT NULL, Bearbeiter VARCHAR(50) NULL, Besteuerung SMALLINT NULL, EULand VARCHAR(6) NULL, EUUmsatzsteuerId VARCHAR(20) NULL,
  BruttobetragEW MONEY NULL, FibuHandle INT NULL, VKFibuHandleWareneinsatz INT NULL, VKFibuHandleWarenbestand INT NULL, VKFibuHandleVerrechneteAnzahlung INT NULL,
  VKFibuHandleVerrechneteAnzahlungOhneLeistung INT NULL, Fremdwaehrungskurs FLOAT NULL, Kopftext NVARCHAR(MAX) NULL, KopftextHtml NVARCHAR(MAX) NULL, Fusstext NVARCHAR(MAX) NULL,
  FusstextHtml NVARCHAR(MAX) NULL, HatAbsolutrabatt1 SMALLINT NULL, Rabatt1 DECIMAL(9,4) NULL, Rabattbasis1 MONEY NULL, Rabattbetrag1 MONEY NULL, Rabatttext1 VARCHAR(50) NULL,
  HatAbsolutrabatt2 SMALLINT NULL, Rabatt2 DECIMAL(9,4) NULL, Rabattbasis2 MONEY NULL, Rabattbetrag2 MONEY NULL, Rabatttext2 VARCHAR(50) NULL,
  HatAbsolutrabatt3 SMALLINT NULL, Rabatt3 DECIMAL(9,4) NULL, Rabattbasis3 MONEY NULL, Rabattbetrag3 MONEY NULL, Rabatttext3 VARCHAR(50) NULL,
  Journal SMALLINT NULL, Lieferbedingung VARCHAR(10) NULL, Lieferwoche INT NULL, Memo NVARCHAR(MAX) NULL, Periode INT NULL, Steuerperiode INT NULL, Referenzzeichen VARCHAR(50) NULL,
  Versand VARCHAR(10) NULL, USER_BelegjahrBelegnummer VARCHAR(20) NULL, PRIMARY KEY (Mandant, BelID))
CREATE TABLE [dbo].[KHKEKBelegePositionen] (Mandant SMALLINT NOT NULL, BelID INT NOT NULL, BelPosID INT NOT NULL, VorPosID INT NULL, Position INT NOT NULL, Positionsnummer VARCHAR(20) NULL,
  Positionstyp SMALLINT NOT NULL DEFAULT 0, Artikelnummer VARCHAR(20) NULL, AuspraegungsHandle INT NOT NULL DEFAULT 0, Bezeichnung1 VARCHAR(50) NULL, Bezeichnung2 VARCHAR(50) NULL,
  Langtext NVARCHAR(MAX) NULL, Menge DECIMAL(18,4) NOT NULL DEFAULT 0, Mengeneinheit VARCHAR(10) NULL, Einzelpreis MONEY NOT NULL DEFAULT 0, Preiseinheit INT NOT NULL DEFAULT 1,
  Rabatt DECIMAL(9,4) NOT NULL DEFAULT 0, Gesamtpreis MONEY NOT NULL DEFAULT 0, Steuercode SMALLINT NOT NULL DEFAULT 0, Steuerklasse SMALLINT NOT NULL DEFAULT 0,
  Liefertermin DATETIME NULL, Lieferwoche INT NOT NULL DEFAULT 0, IstEinzelpreisManuell SMALLINT NOT NULL DEFAULT 0, Dimensionstext NVARCHAR(255) NULL,
  GesamtpreisIntern MONEY NULL, GesamtpreisInternBrutto MONEY NULL, GesamtpreisInternEW MONEY NULL, HatVarianten SMALLINT NULL, Mengenart SMALLINT NULL, RabattBetrag MONEY NULL,
  SteuercodeKennzeichen INT NULL, Stuecklistentyp SMALLINT NULL, UmrechnungsfaktorHandelME DECIMAL(18,6) NULL, VKGesamtgewicht DECIMAL(18,4) NULL, VKIstRabattfaehig SMALLINT NULL,
  VKMittlererEKPreis MONEY NULL, VKUmrechnungsfaktorVerpackungsME DECIMAL(18,6) NULL, PRIMARY KEY (Mandant, BelPosID))
CREATE TABLE [dbo].[KHKEKBelegeZKD] (Mandant SMALLINT NOT NULL, BelID INT NOT NULL, Zahlungskond VARCHAR(10) NULL, Betrag MONEY NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKEKBelegeZuschlaege] (Mandant SMALLINT NOT NULL, BelID INT NOT NULL, Handle INT NOT NULL, Zuschlagsart VARCHAR(20) NULL, Kontocode VARCHAR(20) NULL,
  Sachkonto VARCHAR(20) NULL, Zuschlagsbetrag MONEY NOT NULL DEFAULT 0, Steuercode SMALLINT NOT NULL DEFAULT 0, Steuerklasse SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKFestkonten] (Mandant SMALLINT NOT NULL, Festkonto SMALLINT NOT NULL, Kto VARCHAR(20) NULL, PRIMARY KEY (Mandant, Festkonto))
CREATE TABLE [dbo].[KHKGruppen] (Typ SMALLINT NOT NULL, Gruppe VARCHAR(10) NOT NULL, Mandant SMALLINT NOT NULL DEFAULT 0, Bezeichnung VARCHAR(255) NULL)
CREATE TABLE [dbo].[KHKKontokorrent] (Mandant SMALLINT NOT NULL, Kto VARCHAR(20) NOT NULL, KtoArt CHAR(1) NOT NULL, Adresse INT NULL, Gruppe VARCHAR(10) NULL, Besteuerung SMALLINT NULL,
  KtoTyp SMALLINT NULL, Sammelkto SMALLINT NULL, Matchcode VARCHAR(50) NULL, WKz VARCHAR(3) NULL, EULand VARCHAR(6) NULL, EUUStID VARCHAR(20) NULL, ERechnungTyp SMALLINT NULL,
  LeitwegID VARCHAR(50) NULL, RechnungTypCH SMALLINT NULL, Preiskennzeichen SMALLINT NULL, Preisliste INT NULL, Rabattliste INT NULL, Teillieferungen SMALLINT NULL, Vertreter VARCHAR(20) NULL,
  Zahlungskond VARCHAR(10) NULL, Inkassoart VARCHAR(10) NULL, Nettobedingung SMALLINT NULL, Skontobedingung1 SMALLINT NULL, Skontobedingung2 SMALLINT NULL, Skontoprozent1 DECIMAL(5,2) NULL,
  Skontoprozent2 DECIMAL(5,2) NULL, PRIMARY KEY (Mandant, Kto))
CREATE TABLE [dbo].[KHKLieferschwellen] (Mandant SMALLINT NOT NULL, Land VARCHAR(6) NOT NULL, Herkunftsland VARCHAR(6) NULL, Ueberschritten SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKMandanten] (Mandant SMALLINT NOT NULL, Jahr SMALLINT NOT NULL DEFAULT 0, Eigenschaft INT NOT NULL, Wert VARCHAR(255) NULL, Bezeichnung VARCHAR(255) NULL)
CREATE TABLE [dbo].[KHKOpHauptsatz] (Mandant SMALLINT NOT NULL, OpNr VARCHAR(20) NOT NULL, KtoKo VARCHAR(20) NOT NULL, KtoArt CHAR(1) NOT NULL, Wkz VARCHAR(3) NULL, Adresse INT NULL,
  Belegnummer VARCHAR(20) NULL, Journal INT NULL, OpDatum DATETIME NULL, Zahlungskond VARCHAR(10) NULL, IstAusgebucht SMALLINT NOT NULL DEFAULT 0,
  SRechnung MONEY NOT NULL DEFAULT 0, SZahlung MONEY NOT NULL DEFAULT 0, SSkonto MONEY NOT NULL DEFAULT 0, SAnzahlung MONEY NOT NULL DEFAULT 0, SProvision MONEY NOT NULL DEFAULT 0,
  IstAnzahlung SMALLINT NOT NULL DEFAULT 0, Faelligkeit DATETIME NULL, SkontoFaelligkeit1 DATETIME NULL, SkontoFaelligkeit2 DATETIME NULL, Inkassoart VARCHAR(10) NULL,
  Nettobedingung SMALLINT NULL, Skontobedingung1 SMALLINT NULL, Skontobedingung2 SMALLINT NULL, Skontoprozent1 DECIMAL(5,2) NULL, Skontoprozent2 DECIMAL(5,2) NULL,
  Steuercode SMALLINT NULL, Mahnstufe SMALLINT NULL)
CREATE TABLE [dbo].[KHKOpNebensatz] (Mandant SMALLINT NOT NULL, OpNr VARCHAR(20) NOT NULL, KtoKo VARCHAR(20) NOT NULL, IstZahlung SMALLINT NOT NULL DEFAULT 0, Zahlung MONEY NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKPerioden] (Mandant SMALLINT NOT NULL, Periode INT NOT NULL, Gesperrt SMALLINT NOT NULL DEFAULT 0, PRIMARY KEY (Mandant, Periode))
CREATE TABLE [dbo].[KHKPreislisten] (Mandant SMALLINT NOT NULL, ID INT NOT NULL, Bezeichnung VARCHAR(50) NULL, PRIMARY KEY (Mandant, ID))
CREATE TABLE [dbo].[KHKPreislistenArtikel] (Mandant SMALLINT NOT NULL, ListeID INT NOT NULL, Artikelnummer VARCHAR(20) NOT NULL, AuspraegungID INT NOT NULL DEFAULT 0,
  AbMenge DECIMAL(18,4) NOT NULL DEFAULT 0, Einzelpreis MONEY NULL)
CREATE TABLE [dbo].[KHKSachkonten] (Mandant SMALLINT NOT NULL, SaKto VARCHAR(20) NOT NULL, WKz VARCHAR(3) NULL, Aktiv SMALLINT NOT NULL DEFAULT -1,
  Steuercode SMALLINT NULL, Kostenstelle VARCHAR(20) NULL, Kostentraeger VARCHAR(20) NULL, TeilnahmeKostenrechnung SMALLINT NOT NULL DEFAULT 0, PRIMARY KEY (Mandant, SaKto))
CREATE TABLE [dbo].[KHKSteuerklassenLaender] (Land VARCHAR(6) NOT NULL, Steuerklasse SMALLINT NOT NULL, SteuercodeLieferung SMALLINT NULL, PRIMARY KEY (Land, Steuerklasse))
CREATE TABLE [dbo].[KHKSteuertabelle] (Steuercode SMALLINT NOT NULL PRIMARY KEY, Bezeichnung VARCHAR(50) NULL, Steuersatz DECIMAL(9,4) NULL, Steuerberechnung SMALLINT NULL,
  GueltigAb DATETIME NULL, AltBuchenAuf SMALLINT NULL, AltBuchenVariante SMALLINT NULL, ZM SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKTextbausteine] (Mandant SMALLINT NOT NULL, Klasse SMALLINT NOT NULL, Sprache VARCHAR(10) NULL, Textbaustein VARCHAR(50) NOT NULL, Text NVARCHAR(MAX) NULL)
CREATE TABLE [dbo].[KHKVarianten] (Mandant SMALLINT NOT NULL, Variante VARCHAR(20) NOT NULL, BezAuspraegung1 VARCHAR(50) NULL, BezAuspraegung2 VARCHAR(50) NULL, PRIMARY KEY (Mandant, Variante))
CREATE TABLE [dbo].[KHKVariantenAuspraegungen] (Mandant SMALLINT NOT NULL, AuspraegungID INT NOT NULL, Auspraegung1 VARCHAR(50) NULL, Auspraegung2 VARCHAR(50) NULL,
  Sortierung1 INT NULL, Sortierung2 INT NULL, PRIMARY KEY (Mandant, AuspraegungID))
CREATE TABLE [dbo].[KHKVariantenAuspraegungenTexte] (Mandant SMALLINT NOT NULL, AuspraegungID INT NOT NULL, Sprache VARCHAR(10) NOT NULL, Auspraegung1 VARCHAR(50) NULL, Auspraegung2 VARCHAR(50) NULL)
CREATE TABLE [dbo].[KHKVariantenTexte] (Mandant SMALLINT NOT NULL, Variante VARCHAR(20) NOT NULL, Sprache VARCHAR(10) NOT NULL, BezAuspraegung1 VARCHAR(50) NULL, BezAuspraegung2 VARCHAR(50) NULL)
CREATE TABLE [dbo].[KHKVKBelegarten] (Kennzeichen VARCHAR(3) NOT NULL PRIMARY KEY, Bezeichnung VARCHAR(50) NULL, Erfassungsart SMALLINT NULL, BezeichnungReport VARCHAR(255) NULL,
  MitFibuUebergabe SMALLINT NOT NULL DEFAULT 0, FibuUebergabeMode SMALLINT NOT NULL DEFAULT 0, Gleichgewichtsstatistik SMALLINT NOT NULL DEFAULT 0,
  IstSammelbeleg SMALLINT NOT NULL DEFAULT 0, Projekt SMALLINT NULL, Aktiv SMALLINT NOT NULL DEFAULT -1, Richtung SMALLINT NULL, IstAngebot SMALLINT NOT NULL DEFAULT 0,
  IstLieferschein SMALLINT NOT NULL DEFAULT 0, IstRechnung SMALLINT NOT NULL DEFAULT 0, IstAuftragsbestaetigung SMALLINT NOT NULL DEFAULT 0, Belegart SMALLINT NULL)
CREATE TABLE [dbo].[KHKVKBelege] (Mandant SMALLINT NOT NULL, BelID INT NOT NULL, VorID INT NULL, Belegkennzeichen VARCHAR(3) NULL, Belegjahr SMALLINT NULL, Belegnummer INT NULL, Belegart VARCHAR(50) NULL,
  Belegdatum DATETIME NULL, A0AdressNr INT NULL, Rechnungsempfaenger VARCHAR(20) NULL, Kundengruppe VARCHAR(10) NULL, Referenznummer VARCHAR(50) NULL, Wkz VARCHAR(3) NULL,
  Bruttobetrag MONEY NULL, Preiskennzeichen SMALLINT NULL, Sprache VARCHAR(10) NULL, SaveStatus INT NULL, Status SMALLINT NULL, StatusDatum DATETIME NULL,
  StatusBearbeiter VARCHAR(128) NULL, Druckprozess INT NULL, Liefertermin DATETIME NULL,
  HandleReferenzbeleg INT NULL, HauptvorgangsMatchcode VARCHAR(50) NULL, Matchcode VARCHAR(50) NULL,
  A0Anrede VARCHAR(50) NULL, A0Name1 VARCHAR(50) NULL, A0Name2 VARCHAR(50) NULL, A0Zusatz VARCHAR(50) NULL, A0Strasse VARCHAR(50) NULL, A0Postleitzahl VARCHAR(10) NULL, A0Ort VARCHAR(50) NULL, A0Land VARCHAR(6) NULL, A0Konto VARCHAR(20) NULL,
  A0AnsprechpartnerHandle INT NULL, A1Anrede VARCHAR(50) NULL, A1Name1 VARCHAR(50) NULL, A1Name2 VARCHAR(50) NULL, A1Zusatz VARCHAR(50) NULL, A1Strasse VARCHAR(50) NULL, A1Postleitzahl VARCHAR(10) NULL, A1Ort VARCHAR(50) NULL, A1Land VARCHAR(6) NULL,
  A1AdressNummer INT NULL, A1AnsprechpartnerHandle INT NULL, A2Anrede VARCHAR(50) NULL, A2Name1 VARCHAR(50) NULL, A2Name2 VARCHAR(50) NULL, A2Zusatz VARCHAR(50) NULL, A2Strasse VARCHAR(50) NULL, A2Postleitzahl VARCHAR(10) NULL, A2Ort VARCHAR(50) NULL, A2Land VARCHAR(6) NULL,
  RechnungAnsprechpartnerHandle INT NULL, VKIstInteressent SMALLINT NULL, Bearbeiter VARCHAR(50) NULL, Besteuerung SMALLINT NULL, EULand VARCHAR(6) NULL, EUUmsatzsteuerId VARCHAR(20) NULL,
  BruttobetragEW MONEY NULL, FibuHandle INT NULL, VKFibuHandleWareneinsatz INT NULL, VKFibuHandleWarenbestand INT NULL, VKFibuHandleVerrechneteAnzahlung INT NULL,
  VKFibuHandleVerrechneteAnzahlungOhneLeistung INT NULL, Fremdwaehrungskurs FLOAT NULL, Kopftext NVARCHAR(MAX) NULL, KopftextHtml NVARCHAR(MAX) NULL, Fusstext NVARCHAR(MAX) NULL,
  FusstextHtml NVARCHAR(MAX) NULL, HatAbsolutrabatt1 SMALLINT NULL, Rabatt1 DECIMAL(9,4) NULL, Rabattbasis1 MONEY NULL, Rabattbetrag1 MONEY NULL, Rabatttext1 VARCHAR(50) NULL,
  HatAbsolutrabatt2 SMALLINT NULL, Rabatt2 DECIMAL(9,4) NULL, Rabattbasis2 MONEY NULL, Rabattbetrag2 MONEY NULL, Rabatttext2 VARCHAR(50) NULL,
  HatAbsolutrabatt3 SMALLINT NULL, Rabatt3 DECIMAL(9,4) NULL, Rabattbasis3 MONEY NULL, Rabattbetrag3 MONEY NULL, Rabatttext3 VARCHAR(50) NULL,
  Journal SMALLINT NULL, Lieferbedingung VARCHAR(10) NULL, Lieferwoche INT NULL, Memo NVARCHAR(MAX) NULL, Periode INT NULL, Steuerperiode INT NULL, Referenzzeichen VARCHAR(50) NULL,
  Versand VARCHAR(10) NULL, USER_BelegjahrBelegnummer VARCHAR(20) NULL, USER_Bezahlt SMALLINT NULL, USER_Mahnstufe SMALLINT NULL,
  USER_ModulID INT NULL, USER_Zahlungsreferenz VARCHAR(50) NULL,
  USER_MailAuftrag SMALLINT NULL, USER_MailKaufabwicklung SMALLINT NULL, USER_MailTeilzahlung SMALLINT NULL, USER_MailZahlungseingang SMALLINT NULL,
  USER_MailRechnung SMALLINT NULL, USER_MailVersand SMALLINT NULL, USER_MailRetoure SMALLINT NULL, USER_Kaufabwicklung SMALLINT NULL, USER_Herkunftsland VARCHAR(6) NULL,
  USER_GrundText NVARCHAR(MAX) NULL, USER_Zahlungsinformation NVARCHAR(255) NULL, PRIMARY KEY (Mandant, BelID))
CREATE TABLE [dbo].[KHKVKBelegeVorgaenge] (Mandant SMALLINT NOT NULL, BelID INT NOT NULL, VorID INT NOT NULL)
CREATE TABLE [dbo].[KHKVKBelegePositionen] (Mandant SMALLINT NOT NULL, BelID INT NOT NULL, BelPosID INT NOT NULL, VorPosID INT NULL, Position INT NOT NULL, Positionsnummer VARCHAR(20) NULL,
  Positionstyp SMALLINT NOT NULL DEFAULT 0, Artikelnummer VARCHAR(20) NULL, AuspraegungsHandle INT NOT NULL DEFAULT 0, Bezeichnung1 VARCHAR(50) NULL, Bezeichnung2 VARCHAR(50) NULL,
  Langtext NVARCHAR(MAX) NULL, Menge DECIMAL(18,4) NOT NULL DEFAULT 0, Mengeneinheit VARCHAR(10) NULL, Einzelpreis MONEY NOT NULL DEFAULT 0, Preiseinheit INT NOT NULL DEFAULT 1,
  Rabatt DECIMAL(9,4) NOT NULL DEFAULT 0, Gesamtpreis MONEY NOT NULL DEFAULT 0, Steuercode SMALLINT NOT NULL DEFAULT 0, Steuerklasse SMALLINT NOT NULL DEFAULT 0,
  Liefertermin DATETIME NULL, Lieferwoche INT NOT NULL DEFAULT 0, IstEinzelpreisManuell SMALLINT NOT NULL DEFAULT 0, Dimensionstext NVARCHAR(255) NULL,
  GesamtpreisIntern MONEY NULL, GesamtpreisInternBrutto MONEY NULL, GesamtpreisInternEW MONEY NULL, HatVarianten SMALLINT NULL, Mengenart SMALLINT NULL, RabattBetrag MONEY NULL,
  SteuercodeKennzeichen INT NULL, Stuecklistentyp SMALLINT NULL, UmrechnungsfaktorHandelME DECIMAL(18,6) NULL, VKGesamtgewicht DECIMAL(18,4) NULL, VKIstRabattfaehig SMALLINT NULL,
  VKMittlererEKPreis MONEY NULL, VKUmrechnungsfaktorVerpackungsME DECIMAL(18,6) NULL, PRIMARY KEY (Mandant, BelPosID))
CREATE TABLE [dbo].[KHKVKBelegeZKD] (Mandant SMALLINT NOT NULL, BelID INT NOT NULL, Zahlungskond VARCHAR(10) NULL, Betrag MONEY NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKVKBelegeZuschlaege] (Mandant SMALLINT NOT NULL, BelID INT NOT NULL, Handle INT NOT NULL, Zuschlagsart VARCHAR(20) NULL, Kontocode VARCHAR(20) NULL,
  Sachkonto VARCHAR(20) NULL, Zuschlagsbetrag MONEY NOT NULL DEFAULT 0, Steuercode SMALLINT NOT NULL DEFAULT 0, Steuerklasse SMALLINT NOT NULL DEFAULT 0)
CREATE TABLE [dbo].[KHKVKVorgaenge] (Mandant SMALLINT NOT NULL, VorID INT NOT NULL, Matchcode VARCHAR(50) NULL, GGErfuellt SMALLINT NOT NULL DEFAULT 0, PRIMARY KEY (Mandant, VorID))
CREATE TABLE [dbo].[KHKWaehrungskurse] (Mandant SMALLINT NOT NULL, Wkz VARCHAR(3) NOT NULL, Periode INT NOT NULL, Kurs DECIMAL(18,6) NOT NULL DEFAULT 0,
  PRIMARY KEY (Mandant, Wkz, Periode))
CREATE TABLE [dbo].[KHKZahlungskonditionen] (Zahlungskond VARCHAR(10) NOT NULL, Mandant SMALLINT NOT NULL DEFAULT 0, Bezeichnung VARCHAR(255) NULL, Inkassoart VARCHAR(10) NULL,
  Nettobedingung SMALLINT NULL, Skontobedingung1 SMALLINT NULL, Skontobedingung2 SMALLINT NULL, Skontoprozent1 DECIMAL(5,2) NULL, Skontoprozent2 DECIMAL(5,2) NULL)
CREATE TABLE [dbo].[KHKZuschlagsarten] (Mandant SMALLINT NOT NULL, ZuschlagID INT NOT NULL, Artikelnummer VARCHAR(20) NULL, Bezeichnung VARCHAR(50) NULL,
  Zuschlagsart VARCHAR(20) NULL, Kontocode VARCHAR(20) NULL, Sachkonto VARCHAR(20) NULL, PRIMARY KEY (Mandant, ZuschlagID))
CREATE TABLE [dbo].[USysPrinters] (Mandant SMALLINT NOT NULL, Bericht VARCHAR(255) NOT NULL, UserName VARCHAR(50) NOT NULL, ComputerName VARCHAR(50) NOT NULL,
  Drucker VARCHAR(255) NULL, Papierschacht1 VARCHAR(50) NULL, Drucker2 VARCHAR(255) NULL, Papierschacht2 VARCHAR(50) NULL, Drucker3 VARCHAR(255) NULL,
  Papierschacht3 VARCHAR(50) NULL, RandLinks DECIMAL(18,4) NULL, RandRechts DECIMAL(18,4) NULL, RandOben DECIMAL(18,4) NULL, RandUnten DECIMAL(18,4) NULL, Kopien SMALLINT NULL)
CREATE TABLE [dbo].[USysUebersetzungen] (Sprache VARCHAR(10) NOT NULL, Text NVARCHAR(255) NOT NULL, Uebersetzung NVARCHAR(MAX) NULL, PRIMARY KEY (Sprache, Text))
CREATE TABLE [dbo].[USysTan] (Mandant SMALLINT NOT NULL, Tabelle VARCHAR(64) NOT NULL, Tan INT NOT NULL DEFAULT 0, PRIMARY KEY (Mandant, Tabelle))
GO
