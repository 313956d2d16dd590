// Stands in for the ERP SDK (Sagede.OfficeLine.Engine): the client object and its managers, on the stand-in database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Security;
using Sagede.Core.MultiUser;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Data.Devices.Main;
using Sagede.OfficeLine.Rewe.Buchungsautomat;
using Sagede.OfficeLine.Shared;
using E = Sagede.OfficeLine.Rewe.Buchungsautomat.Transaktion.BuchungsEigenschaften;
using M = Sagede.OfficeLine.Rewe.Buchungsautomat.Transaktion.BuchungsMimik;

namespace Sagede.OfficeLine.Engine
{
    /// <summary>Base of the client object.</summary>
    public class MandantBase
    {
        public short Id { get; protected set; }

        /// <summary>Country id of the client (see <c>LandId</c>).</summary>
        public int CountryId { get; protected set; }
    }

    /// <summary>The client (Mandant): id, user, and the stand-in database connection with its devices and managers.</summary>
    public class Mandant : MandantBase
    {
        private readonly StandInConnection _connection;

        /// <summary>Creates the client on an open (or openable) stand-in database connection.</summary>
        /// <param name="id">Client id (column <c>Mandant</c> of the ERP tables).</param>
        /// <param name="user">User name.</param>
        /// <param name="connection">The client database.</param>
        /// <param name="datasetName">Data set name (defaults to the connection's database).</param>
        public Mandant(short id, string user, DbConnection connection, string datasetName = null)
        {
            Id = id;
            _connection = new StandInConnection(connection);
            Connection = connection;
            Benutzer = new Benutzer(user);
            Credential = new Credential(user);
            DatasetName = datasetName ?? connection.Database;
            MainDevice = new MainDevice(_connection, id);
            GlobalDevice = new GenericDevice(_connection);
            MultiUserServiceMain = new MultiUserService(user);
            PropertyManager = new MandantPropertyManager(_connection, id);
            ApplicationStateInfo = new ApplicationStateInfo();
            WaehrungsManager = new WaehrungsManager(this);
            UmsatzsteuerManager = new UmsatzsteuerManager(_connection);
            PeriodenManager = new PeriodenManager(_connection, id);
            KontenManager = new KontenManager(_connection, id);
            FestkontenManager = new FestkontenManager(_connection, id);
            TranslationService = new TranslationService(MainDevice, GlobalDevice, MultiUserServiceMain);
            WawiMethods = new WawiMethods(MainDevice, id, PropertyManager);
            CountryId = CountryOf(PropertyManager.PropertiesAllUsers.Laenderkennzeichen);
        }

        /// <summary>The stand-in database connection of the client (what the add-on's client context uses).</summary>
        public DbConnection Connection { get; }

        internal StandInConnection Db => _connection;

        public MainDevice MainDevice { get; }

        /// <summary>Global database device (same database here).</summary>
        public GenericDevice GlobalDevice { get; }

        public MultiUserService MultiUserServiceMain { get; }

        public MandantPropertyManager PropertyManager { get; }

        public WaehrungsManager WaehrungsManager { get; }

        public UmsatzsteuerManager UmsatzsteuerManager { get; }

        public PeriodenManager PeriodenManager { get; }

        public KontenManager KontenManager { get; }

        public FestkontenManager FestkontenManager { get; }

        /// <summary>Errors of the last failed operation.</summary>
        public ApplicationStateInfo ApplicationStateInfo { get; }

        public Benutzer Benutzer { get; }

        public Credential Credential { get; }

        public string DatasetName { get; }

        public TranslationService TranslationService { get; }

        public WawiMethods WawiMethods { get; }

        private static int CountryOf(string code)
        {
            switch ((code ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "A":
                case "AT":
                    return (int)LandId.Österreich;
                case "CH":
                    return (int)LandId.Schweiz;
                default:
                    return (int)LandId.Deutschland;
            }
        }
    }

    public class Benutzer
    {
        internal Benutzer(string name) => Name = name;

        public string Name { get; }
    }

    /// <summary>Login data of the user.</summary>
    public class Credential
    {
        internal Credential(string name)
        {
            Name = name;
            Password = new SecureString();
            Password.MakeReadOnly();
        }

        public bool UseIntegratedSecurity { get; } = true;

        public string Name { get; }

        public SecureString Password { get; }
    }

    /// <summary>Error state of the client.</summary>
    public class ApplicationStateInfo
    {
        public ErrorCollection Errors { get; } = new ErrorCollection();

        public string GetDescriptionSummary() => Errors.GetDescriptionSummary();
    }

    /// <summary>Client settings (table KHKMandanten: Eigenschaft id → Wert).</summary>
    public class MandantPropertyManager
    {
        internal MandantPropertyManager(StandInConnection connection, short mandant) => PropertiesAllUsers = new MandantProperties(connection, mandant);

        /// <summary>Settings valid for all users.</summary>
        public MandantProperties PropertiesAllUsers { get; }
    }

    /// <summary>Client settings read from KHKMandanten (Mandant, Eigenschaft, Wert; Jahr 0); see the ids below.</summary>
    public class MandantProperties
    {
        // The client language has the id the add-on uses (Mandantensprache); the others are the
        // stand-in's own, clear of the add-on's ids (1, 22 and 367151000 on).
        internal const int IdLaenderkennzeichen = 101;
        internal const int IdEigenwaehrung = 102;
        internal const int IdFormatierungKunde = 103;
        internal const int IdFormatierungLieferant = 104;
        internal const int IdKulanzMaxTage = 105;
        internal const int IdKulanzMaxProzent = 106;
        internal const int IdKulanzMaxBetrag = 107;
        internal const int IdRechnungsuebergabe = 108;
        internal const int IdSprache = 22;
        internal const int IdBelegerfassungAltNeu = 110;
        internal const int IdPresetKundenanlage = 111;
        private readonly StandInConnection _connection;
        private readonly short _mandant;

        internal MandantProperties(StandInConnection connection, short mandant)
        {
            _connection = connection;
            _mandant = mandant;
        }

        /// <summary>Country code of the client (default "D").</summary>
        public string Laenderkennzeichen => Get(IdLaenderkennzeichen, "D");

        /// <summary>Number format of customer accounts.</summary>
        public string FormatierungKunde => Get(IdFormatierungKunde, "\"Mask\":=\"99999\"; \"Presets\":=\"D\"");

        /// <summary>Number format of supplier accounts.</summary>
        public string FormatierungLieferant => Get(IdFormatierungLieferant, "\"Mask\":=\"99999\"; \"Presets\":=\"K\"");

        /// <summary>Tolerated days for cash discount.</summary>
        public int KulanzMaxTageBeiSkontoabzug => GetInt32(IdKulanzMaxTage, 0);

        /// <summary>Tolerated percent for cash discount.</summary>
        public decimal KulanzMaxProzenzsatzBeiSkontoabzug => decimal.Parse(Get(IdKulanzMaxProzent, "0"), CultureInfo.InvariantCulture);

        /// <summary>Tolerated amount for cash discount.</summary>
        public decimal KulanzMaxBetragBeiSkontoabzug => decimal.Parse(Get(IdKulanzMaxBetrag, "0"), CultureInfo.InvariantCulture);

        /// <summary>Accounting hand-over mode of invoices.</summary>
        public short SchnittstelleRechnungswesenRechnungsuebergabe => (short)GetInt32(IdRechnungsuebergabe, 0);

        /// <summary>Language of the client.</summary>
        public string Sprache => Get(IdSprache, "D");

        public short BelegerfassungAltNeu => (short)GetInt32(IdBelegerfassungAltNeu, 0);

        /// <summary>Preset for new customers.</summary>
        public string AuftragsbearbeitungPresetKundenanlage => Get(IdPresetKundenanlage, string.Empty);

        internal string Eigenwaehrung => Get(IdEigenwaehrung, "EUR");

        /// <summary>Reads an integer setting by id.</summary>
        public int GetInt32(int id, int defaultValue) =>
            int.TryParse(Get(id, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        private string Get(int id, string defaultValue) =>
            _connection.Value(defaultValue, "SELECT TOP 1 Wert FROM KHKMandanten WHERE Mandant = @p0 AND Eigenschaft = @p1 ORDER BY Jahr DESC", _mandant, id);
    }

    /// <summary>Accounting periods: one per calendar month, value <c>year * 1000 + month</c>; locked periods from KHKPerioden (Mandant, Periode, Gesperrt).</summary>
    public class PeriodenManager
    {
        internal PeriodenManager(StandInConnection connection, short mandant) => Perioden = new PeriodenCollection(connection, mandant);

        public PeriodenCollection Perioden { get; }

        /// <summary>The period of a date (the year argument is ignored: calendar years).</summary>
        public PeriodenWert PeriodeCurrent(DateTime datum, int jahr) => Perioden.Date2Periode(datum);
    }

    public class PeriodenCollection
    {
        private readonly StandInConnection _connection;
        private readonly short _mandant;

        internal PeriodenCollection(StandInConnection connection, short mandant)
        {
            _connection = connection;
            _mandant = mandant;
        }

        /// <summary>True for every valid date.</summary>
        public bool PeriodeExist(DateTime datum) => datum.Year > 1900 && datum.Year < 9999;

        /// <summary>The period of a date; <see cref="PeriodenWert.Empty"/> when none.</summary>
        public PeriodenWert Date2Periode(DateTime datum) =>
            PeriodeExist(datum) ? new PeriodenWert { Jahr = (short)datum.Year, Value = datum.Year * 1000 + datum.Month } : PeriodenWert.Empty;

        /// <summary>True when the period is locked (row in KHKPerioden with Gesperrt &lt;&gt; 0) or empty.</summary>
        public bool IsPeriodeLocked(PeriodenWert periode) =>
            periode == PeriodenWert.Empty || _connection.Value(0, "SELECT TOP 1 Gesperrt FROM KHKPerioden WHERE Mandant = @p0 AND Periode = @p1", _mandant, periode.Value) != 0;
    }

    /// <summary>Currencies: own currency from the client settings, rates from KHKWaehrungskurse (Mandant, Wkz, Periode, Kurs = units per own-currency unit).</summary>
    public class WaehrungsManager
    {
        private readonly Mandant _mandant;

        internal WaehrungsManager(Mandant mandant) => _mandant = mandant;

        internal string Eigen => _mandant.PropertyManager.PropertiesAllUsers.Eigenwaehrung;

        /// <summary>A currency; throws <see cref="WaehrungNotFoundException"/> for an unknown code.</summary>
        public Waehrung GetWaehrung(string wkz)
        {
            if (IsEigenwaehrung(wkz, 0) || _mandant.Db.Value(0, "SELECT COUNT(*) FROM KHKWaehrungskurse WHERE Mandant = @p0 AND Wkz = @p1", _mandant.Id, wkz) > 0)
            {
                return new Waehrung(_mandant, wkz.ToUpperInvariant());
            }

            throw new WaehrungNotFoundException(wkz);
        }

        /// <summary>The own currency.</summary>
        public Waehrung GetEigenwaehrung(int periode) => new Waehrung(_mandant, Eigen);

        /// <summary>True for a currency other than the own one.</summary>
        public bool IsFremdwaehrung(string wkz) => !IsEigenwaehrung(wkz, 0);

        /// <summary>True for a currency other than the own one.</summary>
        public bool IsFremdwaehrung(string wkz, int periode) => !IsEigenwaehrung(wkz, periode);

        /// <summary>True for the own currency (or no currency).</summary>
        public bool IsEigenwaehrung(string wkz, int periode) => string.IsNullOrWhiteSpace(wkz) || string.Equals(wkz.Trim(), Eigen, StringComparison.OrdinalIgnoreCase);

        /// <summary>Converts an amount in a currency with a rate into the own currency (rounded to cents).</summary>
        public decimal ConvertToEigenwaehrung(decimal betrag, Waehrung waehrung, double kurs, int periode) =>
            IsEigenwaehrung(waehrung?.Wkz, periode) || kurs == 0d ? betrag : Math.Round(betrag / (decimal)kurs, 2, MidpointRounding.AwayFromZero);
    }

    public enum WaehrungskursTyp
    {
        Wechselkurs = 0,
        Buchhaltung = 1,
    }

    public class Waehrung
    {
        private readonly Mandant _mandant;

        internal Waehrung(Mandant mandant, string wkz)
        {
            _mandant = mandant;
            Wkz = wkz;
        }

        public string Wkz { get; }

        /// <summary>Rounds to cents.</summary>
        public decimal RoundCash(decimal betrag) => Math.Round(betrag, 2, MidpointRounding.AwayFromZero);

        /// <summary>The rate of the period (1 for the own currency); throws <see cref="OfficeLineException"/> when missing.</summary>
        public double GetRate(short mandant, int periode) => GetRate(mandant, periode, WaehrungskursTyp.Wechselkurs);

        /// <summary>The rate of the period (1 for the own currency); throws <see cref="OfficeLineException"/> when missing.</summary>
        public double GetRate(short mandant, int periode, WaehrungskursTyp typ)
        {
            if (_mandant.WaehrungsManager.IsEigenwaehrung(Wkz, periode))
            {
                return 1d;
            }

            var rate = _mandant.Db.Value(0d, "SELECT TOP 1 Kurs FROM KHKWaehrungskurse WHERE Mandant = @p0 AND Wkz = @p1 AND Periode <= @p2 ORDER BY Periode DESC", mandant, Wkz, periode);
            if (rate == 0d)
            {
                throw new OfficeLineException($"No rate for currency {Wkz} in period {periode}.");
            }

            return rate;
        }

        /// <summary>The factor from this currency to the own currency (the inverse of the stored rate).</summary>
        public double UmrechnungskursZurEigenwaehrung(short mandant, int periode, WaehrungskursTyp typ) => 1d / GetRate(mandant, periode, typ);
    }

    /// <summary>Thrown for an unknown currency.</summary>
    public class WaehrungNotFoundException : OfficeLineException
    {
        internal WaehrungNotFoundException(string wkz)
            : base($"Currency '{wkz}' not found.")
        {
        }
    }

    public enum UmsatzsteuerType
    {
        VAT = 0,
        Ausgabesteuer = 1,
        Eingabesteuer = 2,
    }

    public enum UmsatzsteuerMode
    {
        /// <summary>By article and country.</summary>
        ArtikelLand = 0,
    }

    /// <summary>Taxes (KHKSteuertabelle: Steuercode, Steuersatz, Steuerberechnung).</summary>
    public class UmsatzsteuerManager
    {
        private readonly StandInConnection _connection;

        internal UmsatzsteuerManager(StandInConnection connection)
        {
            _connection = connection;
            Umsatzsteuerklassen = new Umsatzsteuerklassen(connection);
        }

        public Umsatzsteuerklassen Umsatzsteuerklassen { get; }

        /// <summary>The tax of a tax code.</summary>
        public Umsatzsteuer GetUmsatzsteuer(short steuercode, string wkz) => GetUmsatzsteuer(steuercode, wkz, false);

        /// <summary>The tax of a tax code.</summary>
        public Umsatzsteuer GetUmsatzsteuer(short steuercode, string wkz, bool flag) =>
            new Umsatzsteuer(_connection.Value(0m, "SELECT Steuersatz FROM KHKSteuertabelle WHERE Steuercode = @p0", steuercode));
    }

    /// <summary>Tax classes: KHKSteuerklassenLaender (Land, Steuerklasse, SteuercodeLieferung; Land "*" is the client country); without a row the class is the code.</summary>
    public class Umsatzsteuerklassen
    {
        private readonly StandInConnection _connection;

        internal Umsatzsteuerklassen(StandInConnection connection) => _connection = connection;

        /// <summary>The tax code of a tax class for a country.</summary>
        public short GetSteuercode(UmsatzsteuerType typ, UmsatzsteuerMode mode, string land, short steuerklasse, int periode) =>
            _connection.Value(steuerklasse, "SELECT TOP 1 SteuercodeLieferung FROM KHKSteuerklassenLaender WHERE Land IN (@p0, '*') AND Steuerklasse = @p1 ORDER BY CASE WHEN Land = '*' THEN 1 ELSE 0 END", land, steuerklasse);
    }

    public class Umsatzsteuer
    {
        public const short STEUERART_STEUER = 1;

        private readonly decimal _satz;

        internal Umsatzsteuer(decimal satz) => _satz = satz;

        /// <summary>Tax contained in a gross amount.</summary>
        public decimal GetSteuerBrutto(decimal betrag, int periode) => Math.Round(betrag * _satz / (100m + _satz), 2, MidpointRounding.AwayFromZero);

        /// <summary>Tax on a net amount.</summary>
        public decimal GetSteuerNetto(decimal betrag, int periode) => Math.Round(betrag * _satz / 100m, 2, MidpointRounding.AwayFromZero);

        /// <summary>The rate in percent.</summary>
        public decimal GetSteuersatz(int periode) => _satz;
    }

    public enum KontoType : short
    {
        Sachkonto = 0,
        Debitor = 1,
        Kreditor = 2,
    }

    public class Konto
    {
        internal Konto()
        {
        }

        public string Kontonummer { get; set; }
        public short Typ { get; set; }
        public string Art { get; set; }
        public short Besteuerung { get; set; }
        public int Adresse { get; set; }
        public string Kostenstelle { get; set; }
        public string Kostentraeger { get; set; }
        public string Land { get; set; }
        public short Steuercode { get; set; }
        public bool TeilnahmeKostenrechnung { get; set; }
    }

    /// <summary>Accounts: KHKKontokorrent (customers/suppliers) and KHKSachkonten (ledger, with tax code and cost accounting).</summary>
    public class KontenManager
    {
        private readonly StandInConnection _connection;
        private readonly short _mandant;

        internal KontenManager(StandInConnection connection, short mandant)
        {
            _connection = connection;
            _mandant = mandant;
        }

        /// <summary>An account (null when unknown).</summary>
        public Konto GetKonto(string kontonummer, short kontoTyp)
        {
            var rows = _connection.Rows("SELECT KtoArt, Adresse, Besteuerung FROM KHKKontokorrent WHERE Mandant = @p0 AND Kto = @p1", _mandant, kontonummer);
            if (rows.Count > 0)
            {
                var art = Convert.ToString(rows[0]["KtoArt"], CultureInfo.InvariantCulture);
                var konto = new Konto
                {
                    Kontonummer = kontonummer,
                    Art = art,
                    Typ = (short)(art == "K" ? AccountType.Creditor : AccountType.Debitor),
                    Adresse = Convert.ToInt32(rows[0]["Adresse"] ?? 0, CultureInfo.InvariantCulture),
                    Besteuerung = Convert.ToInt16(rows[0]["Besteuerung"] ?? 0, CultureInfo.InvariantCulture),
                };
                konto.Land = konto.Adresse == 0 ? null : _connection.Value<string>(null, "SELECT LieferLand FROM KHKAdressen WHERE Mandant = @p0 AND Adresse = @p1", _mandant, konto.Adresse);
                return konto;
            }

            var ledger = _connection.Rows("SELECT Steuercode, Kostenstelle, Kostentraeger, TeilnahmeKostenrechnung FROM KHKSachkonten WHERE Mandant = @p0 AND SaKto = @p1", _mandant, kontonummer).FirstOrDefault();
            return ledger == null ? null : new Konto
            {
                Kontonummer = kontonummer,
                Art = "S",
                Typ = kontoTyp,
                Steuercode = Convert.ToInt16(ledger["Steuercode"] ?? 0, CultureInfo.InvariantCulture),
                Kostenstelle = ledger["Kostenstelle"] as string,
                Kostentraeger = ledger["Kostentraeger"] as string,
                TeilnahmeKostenrechnung = Convert.ToInt32(ledger["TeilnahmeKostenrechnung"] ?? 0, CultureInfo.InvariantCulture) != 0,
            };
        }
    }

    /// <summary>Fixed accounts: KHKFestkonten (Mandant, Festkonto, Kto).</summary>
    public class FestkontenManager
    {
        private readonly StandInConnection _connection;
        private readonly short _mandant;

        internal FestkontenManager(StandInConnection connection, short mandant)
        {
            _connection = connection;
            _mandant = mandant;
        }

        /// <summary>The fixed account (empty number when not set).</summary>
        public Konto GetFestkonto(short festkonto, int periode) => new Konto
        {
            Kontonummer = _connection.Value(string.Empty, "SELECT TOP 1 Kto FROM KHKFestkonten WHERE Mandant = @p0 AND Festkonto = @p1", _mandant, festkonto),
            Art = "S",
        };
    }

    /// <summary>Booking transaction: one <see cref="Buchung"/>, posted to KHKBuchungsjournal (and open items to KHKOpHauptsatz).</summary>
    public class Transaktion
    {
        private readonly Mandant _mandant;
        public Transaktion(Mandant mandant) => _mandant = mandant;

        public Buchung Buchung { get; private set; }
        public void AddNew() => Buchung = new Buchung();

        /// <summary>Posts the booking; 0 on failure (errors in <c>Mandant.ApplicationStateInfo</c>), else the journal id.</summary>
        public int Update(bool flag) => Buchung == null ? 0 : Buchung.Post(_mandant);

        /// <summary>Booking properties (bit indexes of <c>Buchung.Attribut</c>).</summary>
        public static class BuchungsEigenschaften
        {
            public const E OPDaten = E.OPDaten;

            public const E GeneriertenSteuercode = E.GeneriertenSteuercode;

            public const E RueckgaengigeRundung = E.RueckgaengigeRundung;

            public const E AutomatischeSkontoberechnung = E.AutomatischeSkontoberechnung;

            public const E KostenInformationen = E.KostenInformationen;

            public const E EingabeHaben = E.EingabeHaben;

            public const E EingabeSoll = E.EingabeSoll;
        }

        /// <summary>Booking behaviour (bit indexes of <c>Buchung.Attribut</c>).</summary>
        public static class BuchungsMimik
        {
            public const M IstUStBuchungsposition = M.IstUStBuchungsposition;

            public const M IstHabenSteuerposition = M.IstHabenSteuerposition;

            public const M IstSollSteuerposition = M.IstSollSteuerposition;

            public const M IstUStEinBuchungsposition = M.IstUStEinBuchungsposition;

            public const M IstVorsteuerBuchungsposition = M.IstVorsteuerBuchungsposition;
        }
    }

    public class QueryTranslationEventArgs : EventArgs
    {
        internal QueryTranslationEventArgs()
        {
        }

        public bool IgnoreEmptyTranslation { get; set; }
    }

    /// <summary>Translation service: the texts' translations per language in USysUebersetzungen (Sprache, Text, Uebersetzung) of the global database.</summary>
    public class TranslationService
    {
        private readonly StandInConnection _connection;

        public TranslationService(GenericDevice mainDevice, GenericDevice globalDevice, MultiUserService multiUserService) => _connection = globalDevice.Connection;

        /// <summary>Raised before a text is translated.</summary>
        public event EventHandler<QueryTranslationEventArgs> QueryTranslation;

        /// <summary>Translates a text into a language; the text itself when no translation is stored (or an empty one that is to be ignored).</summary>
        public string GetTranslation(string language, string text)
        {
            var args = new QueryTranslationEventArgs();
            QueryTranslation?.Invoke(this, args);
            var translation = _connection.Value<string>(null, "SELECT Uebersetzung FROM USysUebersetzungen WHERE Sprache = @p0 AND Text = @p1", language, text);
            return translation == null || (translation.Length == 0 && args.IgnoreEmptyTranslation) ? text : translation;
        }
    }

    public enum UserDefinedFieldType
    {
        Text = 0,
        Zahl = 1,
        Datum = 2,
    }

    /// <summary>A user-defined (USER_*) field of a document or position.</summary>
    public class UserDefinedField
    {
        internal UserDefinedField(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }

        public UserDefinedFieldType Typ => Value is decimal || Value is int || Value is short || Value is double ? UserDefinedFieldType.Zahl
            : Value is DateTime ? UserDefinedFieldType.Datum : UserDefinedFieldType.Text;
    }

    /// <summary>The user-defined fields of a document or position.</summary>
    public class UserDefinedFieldCollection : StandInCollection<UserDefinedField>
    {
        internal UserDefinedFieldCollection(IEnumerable<string> names) => Items.AddRange(names.Select(name => new UserDefinedField(name, null)));

        /// <summary>True when the field exists.</summary>
        public bool Contains(string name) => Items.Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>The field by name (added when missing).</summary>
        public UserDefinedField this[string name] =>
            Items.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) ?? Append(new UserDefinedField(name, null));
    }

    /// <summary>Text kinds of article variants.</summary>
    public enum ArtikelVariantenTextType
    {
        /// <summary>For the document overview.</summary>
        Beleguebersicht = 0,
        MitKostentraegern = 1,
    }

    /// <summary>Merchandise helpers (document numbers, variant texts).</summary>
    public class WawiMethods
    {
        private readonly MainDevice _device;
        private readonly short _mandant;
        public WawiMethods(MainDevice mainDevice, short mandant, MandantPropertyManager propertyManager)
        {
            _device = mainDevice;
            _mandant = mandant;
        }

        /// <summary>The variant text (Auspraegung1/2 of KHKVariantenAuspraegungen[Texte]).</summary>
        public string GetArtikelVariantenText(int auspraegungsHandle, ArtikelVariantenTextType textType, string artikelnummer, string sprache)
        {
            var rows = _device.Connection.Rows("SELECT Auspraegung1, Auspraegung2 FROM KHKVariantenAuspraegungenTexte WHERE Mandant = @p0 AND AuspraegungID = @p1 AND Sprache = @p2", _mandant, auspraegungsHandle, sprache ?? string.Empty);
            if (rows.Count == 0)
            {
                rows = _device.Connection.Rows("SELECT Auspraegung1, Auspraegung2 FROM KHKVariantenAuspraegungen WHERE Mandant = @p0 AND AuspraegungID = @p1", _mandant, auspraegungsHandle);
            }

            return rows.Count == 0 ? string.Empty : string.Join(" / ", new[] { rows[0]["Auspraegung1"], rows[0]["Auspraegung2"] }.Where(v => v != null && v.ToString().Length > 0));
        }

        /// <summary>Formats a sales document number (year-number).</summary>
        public string FormatBelegnummer(ref short belegjahr, ref int belegnummer) => Format(belegjahr, belegnummer);

        /// <summary>Formats a purchase document number (year-number).</summary>
        public string FormatBelegnummerEK(short belegjahr, int belegnummer) => Format(belegjahr, belegnummer);

        internal static string Format(short belegjahr, int belegnummer) =>
            belegjahr == 0 ? belegnummer.ToString(CultureInfo.InvariantCulture) : string.Format(CultureInfo.InvariantCulture, "{0}-{1:000000}", belegjahr, belegnummer);
    }
}

namespace Sagede.OfficeLine.Engine.Client
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_EngineClient
    {
    }
}

namespace Sagede.OfficeLine.Engine.Libraries.Main
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_LibrariesMain
    {
    }
}
