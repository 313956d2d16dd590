// Stands in for the ERP SDK (Sagede.OfficeLine.Wawi*): documents (Beleg) on the ERP document tables of the stand-in database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Shared;
using Sagede.OfficeLine.Wawi.Tools;

namespace Sagede.OfficeLine.Wawi
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_Wawi
    {
    }
}

namespace Sagede.OfficeLine.Wawi.Tools
{
    /// <summary>Document families (value of the Typ/Erfassungsart columns).</summary>
    public enum Erfassungsart : short
    {
        SelectionAll = -1,
        Verkauf = 0,
        Einkauf = 1,
        Angebot = 2,
        Ausgangsrechnung = 3,
        VkFibu = 4,
        EkFibu = 5,
    }

    /// <summary>Position kinds; the code names one kind by several names (articles, texts), which share one value.</summary>
    public enum Positionstyp
    {
        DefaultPosition = 0,
        Artikel = DefaultPosition,
        Artikelposition = DefaultPosition,
        HandelsWare = DefaultPosition,
        NichtBestandsgefuehrteHandelsWare = 4,
        Text = 5,
        Textposition = Text,
        Zubehoer = 7,
    }

    public enum Stuecklistentyp
    {
        Normalartikel = 0,

        /// <summary>No bill of materials.</summary>
        KeineStuecklistenverarbeitung = 1,
        Komponente = 2,
        Set = 3,
    }

    public enum ArtikelMengenart
    {
        Verpackungsmengeneinheit = 0,
        MitHandelsmengeneinheiten = 1,
        MitVerpackungseinheiten = 2,
    }

    public enum Ansprechpartnerzuordnung
    {
        Standard = 0,
        Rechnung = 1,
        Lieferung = 2,
    }

    public enum CAS_Belege_Buchungsstatus : short
    {
        None = 0,
        PrintOut = 1,
    }

    public enum CAS_Belege_Status : short
    {
        None = 0,
        Printed = 1,
    }

    /// <summary>A document kind (KHKVKBelegarten / KHKEKBelegarten).</summary>
    public class Belegart
    {
        internal Belegart()
        {
        }

        public bool FibuUebergabe { get; set; }
        public string Kennzeichen { get; set; }
        public short GleichgewichtsStatistik { get; set; }
        public bool Lagerbuchung { get; set; }
    }

    public static class VorgangHelper
    {
        /// <summary>The match code of a sales process (empty when unknown).</summary>
        public static string GetVKVorgangsMatchcode(Sagede.OfficeLine.Engine.Mandant mandant, int vorgangsHandle) =>
            mandant.Db.Value(string.Empty, "SELECT Matchcode FROM KHKVKVorgaenge WHERE Mandant = @p0 AND VorID = @p1", mandant.Id, vorgangsHandle);
    }
}

namespace Sagede.OfficeLine.Wawi.Tools.Extensions
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_ToolsExtensions
    {
    }
}

namespace Sagede.OfficeLine.Wawi.BelegEngine.Interop
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_BelegEngineInterop
    {
    }
}

namespace Sagede.OfficeLine.Wawi.BelegBasic
{
    using Sagede.OfficeLine.Wawi.BelegEngine;

    public static class BelegFunctions
    {
        /// <summary>The contact role of a document kind.</summary>
        public static Ansprechpartnerzuordnung AnsprechpartnerTyp(Sagede.OfficeLine.Engine.Mandant mandant, Erfassungsart erfassungsart, string belegkennzeichen) =>
            Ansprechpartnerzuordnung.Standard;

        /// <summary>Deletes the accounting entries of a document (journal lines and open items with its number).</summary>
        public static bool DeleteReweBeleg(Sagede.OfficeLine.Engine.Mandant mandant, Erfassungsart erfassungsart, int belegHandle, int fibuHandle, int h1, int h2, int h3, int h4, int h5, bool flag)
        {
            var number = mandant.Db.Value(0, "SELECT Belegnummer FROM " + Beleg.HeaderTable(erfassungsart) + " WHERE Mandant = @p0 AND BelID = @p1", mandant.Id, belegHandle);
            if (number == 0)
            {
                return false;
            }

            mandant.Db.Execute("DELETE FROM KHKBuchungsjournal WHERE Mandant = @p0 AND Belegnummer = @p1", mandant.Id, number);
            mandant.Db.Execute("DELETE FROM KHKOpHauptsatz WHERE Mandant = @p0 AND Belegnummer = @p1", mandant.Id, number);
            return true;
        }
    }
}

namespace Sagede.OfficeLine.Wawi.BelegEngine
{
    /// <summary>A sales or purchase document: header in KHKVKBelege/KHKEKBelege, positions, surcharges and payment terms in KHK{VK,EK}BelegePositionen/Zuschlaege/ZKD.</summary>
    public class Beleg : IDisposable
    {
        /// <summary>Properties saved under other columns (or derived on load), not under their own names.</summary>
        private static readonly string[] _headerSkip =
        {
            nameof(Handle), nameof(Positionen), nameof(Erfassungsart), nameof(Kennzeichen), nameof(VKA0AdressNummer), nameof(VKRechnungsempfaenger),
            nameof(BelegnummerFormatiert), nameof(Kontogruppe), nameof(HatBruttopreise), nameof(VorgangsHandle), nameof(BelegPosition.VorgangspositionsHandleNew),
        };
        private readonly Sagede.OfficeLine.Engine.Mandant _mandant;
        private short _belegjahr;
        private int _belegnummer;

        /// <summary>Creates an empty document of a family.</summary>
        public Beleg(Sagede.OfficeLine.Engine.Mandant mandant, Erfassungsart erfassungsart)
        {
            _mandant = mandant;
            Erfassungsart = erfassungsart;
            Reset();
        }

        internal Sagede.OfficeLine.Engine.Mandant Mandant => _mandant;

        internal bool IstEinkauf => HeaderTable(Erfassungsart) == "KHKEKBelege";

        internal static string HeaderTable(Erfassungsart art) => art == Erfassungsart.Einkauf || art == Erfassungsart.EkFibu || (short)art == 4100 ? "KHKEKBelege" : "KHKVKBelege";

        internal string Header => HeaderTable(Erfassungsart);

        public Erfassungsart Erfassungsart { get; set; }
        public int Handle { get; set; }
        public int VorgangsHandle { get; set; }
        public int HandleReferenzbeleg { get; set; }
        public string HauptvorgangsMatchcode { get; set; }
        public string Matchcode { get; set; }
        public string A0Anrede { get; set; }
        public string A0Name1 { get; set; }
        public string A0Name2 { get; set; }
        public string A0Zusatz { get; set; }
        public string A0Strasse { get; set; }
        public string A0Postleitzahl { get; set; }
        public string A0Ort { get; set; }
        public string A0Land { get; set; }
        public string A0Konto { get; set; }
        public int? A0AnsprechpartnerHandle { get; set; }
        public string A1Anrede { get; set; }
        public string A1Name1 { get; set; }
        public string A1Name2 { get; set; }
        public string A1Zusatz { get; set; }
        public string A1Strasse { get; set; }
        public string A1Postleitzahl { get; set; }
        public string A1Ort { get; set; }
        public string A1Land { get; set; }
        public int A1AdressNummer { get; set; }
        public int? A1AnsprechpartnerHandle { get; set; }
        public string A2Anrede { get; set; }
        public string A2Name1 { get; set; }
        public string A2Name2 { get; set; }
        public string A2Zusatz { get; set; }
        public string A2Strasse { get; set; }
        public string A2Postleitzahl { get; set; }
        public string A2Ort { get; set; }
        public string A2Land { get; set; }
        public int VKA0AdressNummer { get; set; }
        public int? RechnungAnsprechpartnerHandle { get; set; }
        public string VKRechnungsempfaenger { get; set; }
        public bool VKIstInteressent { get; set; }
        public string Bearbeiter { get; set; }
        public Belegart Belegart { get; set; }
        public DateTime Belegdatum { get; set; }
        public string BelegnummerFormatiert { get; set; }
        public short Besteuerung { get; set; }
        public string EULand { get; set; }
        public string EUUmsatzsteuerId { get; set; }
        public decimal Bruttobetrag { get; set; }
        public decimal BruttobetragEW { get; set; }
        public ErrorCollection Errors { get; } = new ErrorCollection();
        public int FibuHandle { get; set; }
        public int VKFibuHandleWareneinsatz { get; set; }
        public int VKFibuHandleWarenbestand { get; set; }
        public int VKFibuHandleVerrechneteAnzahlung { get; set; }
        public int VKFibuHandleVerrechneteAnzahlungOhneLeistung { get; set; }
        public double Fremdwaehrungskurs { get; set; } = 1d;
        public string Fusstext { get; set; }
        public string FusstextHtml { get; set; }
        public string Kopftext { get; set; }
        public string KopftextHtml { get; set; }
        public bool HatAbsolutrabatt1 { get; set; }
        public bool HatAbsolutrabatt2 { get; set; }
        public bool HatAbsolutrabatt3 { get; set; }
        public decimal Rabatt1 { get; set; }
        public decimal Rabatt2 { get; set; }
        public decimal Rabatt3 { get; set; }
        public decimal Rabattbasis1 { get; set; }
        public decimal Rabattbasis2 { get; set; }
        public decimal Rabattbasis3 { get; set; }
        public decimal Rabattbetrag1 { get; set; }
        public decimal Rabattbetrag2 { get; set; }
        public decimal Rabattbetrag3 { get; set; }
        public string Rabatttext1 { get; set; }
        public string Rabatttext2 { get; set; }
        public string Rabatttext3 { get; set; }
        public bool HatBruttopreise { get; set; }
        public short Journal { get; set; }
        public string Kennzeichen { get; set; }
        public string Kontogruppe { get; set; }
        public string Lieferbedingung { get; set; }
        public DateTime Liefertermin { get; set; }
        public int Lieferwoche { get; set; }
        public string Memo { get; set; }
        public int Periode { get; set; }
        public int Steuerperiode { get; set; }
        public BelegPositionCollection Positionen { get; private set; }
        public string Referenznummer { get; set; }
        public string Referenzzeichen { get; set; }
        public string Sprache { get; set; }
        public BelegStaffelrabattCollection Staffelrabatte { get; private set; }
        public BelegSteuerCollection Steuern { get; private set; }
        public UserDefinedFieldCollection UserProperties { get; private set; }
        public string Versand { get; set; }
        public string Wkz { get; set; }
        public BelegZkdCollection ZKDs { get; private set; }
        public BelegZuschlagCollection Zuschlaege { get; private set; }

        private void Reset()
        {
            Positionen = new BelegPositionCollection();
            Zuschlaege = new BelegZuschlagCollection();
            ZKDs = new BelegZkdCollection();
            Steuern = new BelegSteuerCollection();
            Staffelrabatte = new BelegStaffelrabattCollection();
            UserProperties = new UserDefinedFieldCollection(_mandant.Db.Columns(Header).Where(c => c.StartsWith("USER_", StringComparison.OrdinalIgnoreCase)));
            Belegart = new Belegart();
            Errors.Clear();
        }

        /// <summary>Appends the positions of another document.</summary>
        public bool AddBelegPositionen(int belegHandle, bool mitVorgangspositionsReferenzen)
        {
            foreach (var position in LoadPositions(belegHandle))
            {
                position.Handle = 0;
                Positionen.Add(position);
            }

            return true;
        }

        /// <summary>Prices the positions, computes taxes and totals.</summary>
        public bool Calculate(bool mitPositionen)
        {
            if (mitPositionen)
            {
                foreach (var position in Positionen)
                {
                    position.Calculate();
                }
            }

            RefreshMehrwertsteuer(true);
            return true;
        }

        public void Delete()
        {
            foreach (var table in new[] { Header, Header + "Positionen", Header + "Zuschlaege", Header + "ZKD" }.Concat(IstEinkauf ? Array.Empty<string>() : new[] { "KHKVKBelegeVorgaenge" }))
            {
                DeleteRows(table);
            }
        }

        private void DeleteRows(string table) => _mandant.Db.Execute("DELETE FROM " + table + " WHERE Mandant = @p0 AND BelID = @p1", _mandant.Id, Handle);

        /// <summary>Starts a new document of a kind.</summary>
        public void Initialize(string belegkennzeichen, DateTime belegdatum, short belegjahr)
        {
            Reset();
            Handle = 0;
            Kennzeichen = belegkennzeichen;
            Belegdatum = belegdatum;
            _belegjahr = belegjahr;
            var period = _mandant.PeriodenManager.Perioden.Date2Periode(belegdatum);
            Periode = period.Value;
            Steuerperiode = period.Value;
            Wkz = _mandant.WaehrungsManager.GetEigenwaehrung(Periode).Wkz;
            Sprache = _mandant.PropertyManager.PropertiesAllUsers.Sprache;
            Bearbeiter = _mandant.Benutzer.Name;
            var kind = _mandant.Db.Rows("SELECT MitFibuUebergabe, Gleichgewichtsstatistik FROM " + (IstEinkauf ? "KHKEKBelegarten" : "KHKVKBelegarten") + " WHERE Kennzeichen = @p0", belegkennzeichen).FirstOrDefault();
            Belegart = new Belegart
            {
                Kennzeichen = belegkennzeichen,
                FibuUebergabe = Convert.ToInt32(kind?["MitFibuUebergabe"] ?? 0, CultureInfo.InvariantCulture) != 0,
                GleichgewichtsStatistik = Convert.ToInt16(kind?["Gleichgewichtsstatistik"] ?? 0, CultureInfo.InvariantCulture),
            };
        }

        /// <summary>Loads a document; false when missing.</summary>
        public bool Load(int handle)
        {
            var rows = _mandant.Db.Rows("SELECT * FROM " + Header + " WHERE Mandant = @p0 AND BelID = @p1", _mandant.Id, handle);
            if (rows.Count == 0)
            {
                return false;
            }

            Reset();
            var row = rows[0];
            StandInConnection.Assign(this, row, Simple(GetType()));

            Handle = handle;
            Kennzeichen = row.TryGetValue("Belegkennzeichen", out var kz) ? kz as string : Kennzeichen;
            _belegjahr = Convert.ToInt16(row.TryGetValue("Belegjahr", out var jahr) ? jahr ?? 0 : 0, CultureInfo.InvariantCulture);
            _belegnummer = Convert.ToInt32(row.TryGetValue("Belegnummer", out var nummer) ? nummer ?? 0 : 0, CultureInfo.InvariantCulture);
            VKA0AdressNummer = Convert.ToInt32(row.TryGetValue("A0AdressNr", out var adr) ? adr ?? 0 : 0, CultureInfo.InvariantCulture);
            VorgangsHandle = Convert.ToInt32(row["VorID"] ?? 0, CultureInfo.InvariantCulture);
            VKRechnungsempfaenger = row.TryGetValue("Rechnungsempfaenger", out var re) ? re as string : null;
            Kontogruppe = row.TryGetValue("Kundengruppe", out var gruppe) ? gruppe as string : null;
            HatBruttopreise = row.TryGetValue("Preiskennzeichen", out var brutto) && Convert.ToInt16(brutto ?? 0, CultureInfo.InvariantCulture) != 0;
            Belegart = new Belegart { Kennzeichen = Kennzeichen };
            BelegnummerFormatiert = WawiMethods.Format(_belegjahr, _belegnummer);
            foreach (var field in UserProperties)
            {
                row.TryGetValue(field.Name, out var value);
                field.Value = value;
            }

            foreach (var position in LoadPositions(handle))
            {
                Positionen.Add(position);
            }

            var zuschlaege = Zuschlaege;
            BelegManager.FillZuschlagsCollection(_mandant, this, handle, false, 0, ref zuschlaege);
            Zuschlaege = zuschlaege;
            var zkds = ZKDs;
            BelegManager.FillZkdCollection(_mandant, Erfassungsart, handle, false, 0, ref zkds);
            ZKDs = zkds;
            RefreshMehrwertsteuer(false);
            return true;
        }

        private List<BelegPosition> LoadPositions(int handle)
        {
            var properties = Simple(typeof(BelegPosition)).ToList();
            return _mandant.Db.Rows("SELECT * FROM " + Header + "Positionen WHERE Mandant = @p0 AND BelID = @p1 ORDER BY Position", _mandant.Id, handle)
                .Select(r =>
                {
                    var position = StandInConnection.Assign(new BelegPosition(this), r, properties);
                    position.Handle = Convert.ToInt32(r["BelPosID"], CultureInfo.InvariantCulture);
                    position.VorgangspositionsHandleNew = Convert.ToInt32(r["VorPosID"] ?? 0, CultureInfo.InvariantCulture);
                    return position;
                }).ToList();
        }

        /// <summary>Reads the standard texts (none in the stand-in).</summary>
        public void ReadStandardTexte(bool flag)
        {
        }

        /// <summary>Recomputes taxes and totals.</summary>
        public void RefreshMehrwertsteuer(bool flag)
        {
            Steuern = new BelegSteuerCollection();
            var bases = Positionen.Select(p => new { p.Steuercode, Betrag = p.Gesamtpreis - p.RabattBetrag })
                .Concat(Zuschlaege.Select(z => new { z.Steuercode, Betrag = z.Zuschlagsbetrag }))
                .GroupBy(x => x.Steuercode);
            decimal net = 0m, tax = 0m;
            foreach (var group in bases)
            {
                var basis = group.Sum(x => x.Betrag);
                var ust = _mandant.UmsatzsteuerManager.GetUmsatzsteuer(group.Key, Wkz);
                var steuer = HatBruttopreise ? ust.GetSteuerBrutto(basis, Steuerperiode) : ust.GetSteuerNetto(basis, Steuerperiode);
                Steuern.Items.Add(new BelegSteuer { Steuercode = group.Key, Basisbetrag = basis, Steuerbetrag = steuer });
                net += HatBruttopreise ? basis - steuer : basis;
                tax += steuer;
            }

            Bruttobetrag = net + tax;
            BruttobetragEW = Fremdwaehrungskurs == 0d ? Bruttobetrag : Math.Round(Bruttobetrag / (decimal)Fremdwaehrungskurs, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>Sets taxation and EU country.</summary>
        public void RefreshSteuercode(short besteuerung, string euLand)
        {
            Besteuerung = besteuerung;
            EULand = euLand;
        }

        /// <summary>Numbers the positions 1..n.</summary>
        public void Renumber()
        {
            var i = 0;
            foreach (var position in Positionen)
            {
                position.Positionsnummer = (++i).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Hands the document over to accounting (marks it with a booking handle).</summary>
        public void ReweUebergabe(DateTime datum)
        {
            if (FibuHandle == 0)
            {
                FibuHandle = Handle;
            }
        }

        /// <summary>Saves the document; false with <see cref="Errors"/> on failure.</summary>
        public bool Save(bool abbruchBeiWarnung)
        {
            if (!Validate())
            {
                return false;
            }

            var db = _mandant.Db;
            return db.InTransaction(Errors, () =>
            {
                var isNew = Handle == 0;
                if (isNew)
                {
                    Handle = db.NextId(Header, "BelID", _mandant.Id);
                    _belegnummer = Convert.ToInt32(db.Scalar("SELECT ISNULL(MAX(Belegnummer), 0) + 1 FROM " + Header + " WHERE Mandant = @p0 AND Belegkennzeichen = @p1 AND Belegjahr = @p2", _mandant.Id, Kennzeichen, _belegjahr), CultureInfo.InvariantCulture);
                    BelegnummerFormatiert = WawiMethods.Format(_belegjahr, _belegnummer);
                    if (VorgangsHandle == 0)
                    {
                        VorgangsHandle = db.NextTan(IstEinkauf ? "KHKEKVorgaenge" : "KHKVKVorgaenge", _mandant.Id);
                        if (!IstEinkauf)
                        {
                            db.Execute("INSERT INTO KHKVKVorgaenge (Mandant, VorID, Matchcode, GGErfuellt) VALUES (@p0, @p1, @p2, 0)", _mandant.Id, VorgangsHandle, Matchcode);
                        }
                    }

                    if (!IstEinkauf)
                    {
                        db.Execute("INSERT INTO KHKVKBelegeVorgaenge (Mandant, BelID, VorID) VALUES (@p0, @p1, @p2)", _mandant.Id, Handle, VorgangsHandle);
                    }
                }

                var values = Simple(GetType()).ToDictionary(p => p.Name, p => p.GetValue(this), StringComparer.OrdinalIgnoreCase);
                values["Mandant"] = _mandant.Id;
                values["BelID"] = Handle;
                values["Belegkennzeichen"] = Kennzeichen;
                values["Belegjahr"] = _belegjahr;
                values["Belegnummer"] = _belegnummer;
                values["Belegart"] = Belegart?.Kennzeichen;
                values["A0AdressNr"] = VKA0AdressNummer;
                values["VorID"] = VorgangsHandle;
                values["Rechnungsempfaenger"] = VKRechnungsempfaenger;
                values["Kundengruppe"] = Kontogruppe;
                values["Preiskennzeichen"] = (short)(HatBruttopreise ? -1 : 0);
                foreach (var field in UserProperties)
                {
                    values[field.Name] = field.Value;
                }

                Write(Header, values, isNew);
                DeleteRows(Header + "Positionen");
                var index = 0;
                var properties = Simple(typeof(BelegPosition)).ToList();
                foreach (var position in Positionen)
                {
                    position.Handle = position.Handle == 0 ? db.NextId(Header + "Positionen", "BelPosID", _mandant.Id) : position.Handle;
                    position.VorgangspositionsHandleNew = position.VorgangspositionsHandleNew == 0 ? db.NextTan(IstEinkauf ? "KHKEKVorgaengePositionen" : "KHKVKVorgaengePositionen", _mandant.Id) : position.VorgangspositionsHandleNew;
                    var pv = properties.ToDictionary(p => p.Name, p => p.GetValue(position), StringComparer.OrdinalIgnoreCase);
                    pv["Mandant"] = _mandant.Id;
                    pv["BelID"] = Handle;
                    pv["BelPosID"] = position.Handle;
                    pv["VorPosID"] = position.VorgangspositionsHandleNew;
                    pv["Position"] = ++index;
                    Write(Header + "Positionen", pv, true);
                }

                DeleteRows(Header + "Zuschlaege");
                foreach (var zuschlag in Zuschlaege)
                {
                    db.Execute("INSERT INTO " + Header + "Zuschlaege (Mandant, BelID, Handle, Zuschlagsart, Kontocode, Sachkonto, Zuschlagsbetrag, Steuercode, Steuerklasse) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                        _mandant.Id, Handle, zuschlag.Handle, zuschlag.Zuschlagsart, zuschlag.Kontocode, zuschlag.Sachkonto, zuschlag.Zuschlagsbetrag, zuschlag.Steuercode, zuschlag.Steuerklasse);
                }

                DeleteRows(Header + "ZKD");
                foreach (var zkd in ZKDs.Items)
                {
                    db.Execute("INSERT INTO " + Header + "ZKD (Mandant, BelID, Zahlungskond, Betrag) VALUES (@p0, @p1, @p2, @p3)", _mandant.Id, Handle, zkd.Zkd, Bruttobetrag);
                }

                return true;
            });
        }

        private void Write(string table, Dictionary<string, object> values, bool insert) => _mandant.Db.Save(table, values, new[] { "Mandant", "BelID" }, insert);

        /// <summary>The scalar properties; <paramref name="saved"/> leaves out those saved under other names.</summary>
        internal static IEnumerable<PropertyInfo> Simple(Type type, bool saved = true) => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanWrite && p.SetMethod.IsPublic && p.GetIndexParameters().Length == 0 && !(saved && _headerSkip.Contains(p.Name))
                && (p.PropertyType.IsPrimitive || p.PropertyType.IsEnum || p.PropertyType == typeof(string) || p.PropertyType == typeof(decimal) || p.PropertyType == typeof(DateTime)
                    || (Nullable.GetUnderlyingType(p.PropertyType) is Type t && (t.IsPrimitive || t == typeof(decimal) || t == typeof(DateTime)))));

        /// <summary>Sets a different invoice account.</summary>
        public void SetAbweichendesRechnungsKonto(string konto, bool b1, bool b2) => VKRechnungsempfaenger = konto;

        /// <summary>Sets the account (also as invoice recipient until a different one is set) and takes over its address.</summary>
        public void SetKonto(string konto, bool flag)
        {
            A0Konto = konto;
            VKRechnungsempfaenger = konto;
            var account = _mandant.Db.Rows("SELECT Adresse, Gruppe, Besteuerung FROM KHKKontokorrent WHERE Mandant = @p0 AND Kto = @p1", _mandant.Id, konto).FirstOrDefault();
            if (account == null)
            {
                return;
            }

            VKA0AdressNummer = Convert.ToInt32(account["Adresse"] ?? 0, CultureInfo.InvariantCulture);
            Kontogruppe = account["Gruppe"] as string;
            Besteuerung = Convert.ToInt16(account["Besteuerung"] ?? 0, CultureInfo.InvariantCulture);
            var address = _mandant.Db.Rows("SELECT * FROM KHKAdressen WHERE Mandant = @p0 AND Adresse = @p1", _mandant.Id, VKA0AdressNummer).FirstOrDefault();
            if (address != null)
            {
                A0Anrede = address["Anrede"] as string;
                A0Name1 = address["Name1"] as string;
                A0Name2 = address["Name2"] as string;
                A0Strasse = address["LieferStrasse"] as string;
                A0Zusatz = address["LieferZusatz"] as string;
                A0Postleitzahl = address["LieferPLZ"] as string;
                A0Ort = address["LieferOrt"] as string;
                A0Land = address["LieferLand"] as string;
                Sprache = (address["Sprache"] as string) ?? Sprache;
            }
        }

        public void SetVorgangsHandle(int vorgangsHandle) => VorgangsHandle = vorgangsHandle;

        /// <summary>Sets the payment term.</summary>
        public void SetZkd(string zahlungskondition)
        {
            ZKDs = new BelegZkdCollection();
            ZKDs.Items.Add(new BelegZkd { Zkd = zahlungskondition, Faelligkeit = Belegdatum });
        }

        /// <summary>Creates a follow-up document from another one: header only; positions, surcharges and payment terms are added by the caller.</summary>
        public bool Transform(int quellBelegHandle, string belegkennzeichen, DateTime belegdatum, short belegjahr, bool b1, bool b2)
        {
            if (!Load(quellBelegHandle))
            {
                Errors.Add($"Document {quellBelegHandle} not found.");
                return false;
            }

            var userValues = UserProperties.ToDictionary(f => f.Name, f => f.Value);
            Initialize(belegkennzeichen, belegdatum, belegjahr);
            HandleReferenzbeleg = quellBelegHandle;
            foreach (var pair in userValues)
            {
                UserProperties[pair.Key].Value = pair.Value;
            }

            return true;
        }

        /// <summary>Checks the document; errors go to <see cref="Errors"/>.</summary>
        public bool Validate()
        {
            Errors.Clear();
            if (string.IsNullOrEmpty(Kennzeichen))
            {
                Errors.Add("The document kind is missing (Initialize).");
            }

            return Errors.Count == 0;
        }

        public void Dispose()
        {
        }
    }

    public static class BelegManager
    {
        /// <summary>Reads the payment terms of a document into the given collection.</summary>
        public static bool FillZkdCollection(Sagede.OfficeLine.Engine.Mandant mandant, Erfassungsart erfassungsart, int belegHandle, bool flag, int n, ref BelegZkdCollection zkds)
        {
            var header = Beleg.HeaderTable(erfassungsart);
            zkds = zkds ?? new BelegZkdCollection();
            var datum = mandant.Db.Value(DateTime.Today, "SELECT Belegdatum FROM " + header + " WHERE Mandant = @p0 AND BelID = @p1", mandant.Id, belegHandle);
            foreach (var row in mandant.Db.Rows("SELECT Zahlungskond FROM " + header + "ZKD WHERE Mandant = @p0 AND BelID = @p1", mandant.Id, belegHandle))
            {
                zkds.Items.Add(new BelegZkd { Zkd = row["Zahlungskond"] as string, Faelligkeit = datum });
            }

            return true;
        }

        /// <summary>Reads the surcharges of a document into the given collection.</summary>
        public static bool FillZuschlagsCollection(Sagede.OfficeLine.Engine.Mandant mandant, Beleg beleg, int belegHandle, bool flag, int n, ref BelegZuschlagCollection zuschlaege)
        {
            zuschlaege = zuschlaege ?? new BelegZuschlagCollection();
            foreach (var row in mandant.Db.Rows("SELECT * FROM " + beleg.Header + "Zuschlaege WHERE Mandant = @p0 AND BelID = @p1", mandant.Id, belegHandle))
            {
                zuschlaege.Add(StandInZuschlag(beleg, row));
            }

            return true;
        }

        private static BelegZuschlag StandInZuschlag(Beleg beleg, Dictionary<string, object> row)
        {
            var zuschlag = StandInConnection.Assign(new BelegZuschlag(beleg), row, Beleg.Simple(typeof(BelegZuschlag), false));

            zuschlag.ZuschlagsbetragIntern = zuschlag.Zuschlagsbetrag;
            return zuschlag;
        }
    }

    /// <summary>Placeholder replacement in document texts: <c>[PropertyName]</c> becomes the document's value.</summary>
    public static class BelegTexte
    {
        /// <summary>Replaces the placeholders.</summary>
        public static string ErsetzePlatzhalter(Sagede.OfficeLine.Engine.Mandant mandant, string text, Beleg beleg, string s1, string s2, string s3)
        {
            if (string.IsNullOrEmpty(text) || beleg == null)
            {
                return text;
            }

            foreach (var property in Beleg.Simple(typeof(Beleg), false))
            {
                text = text.Replace("[" + property.Name + "]", Convert.ToString(property.GetValue(beleg), CultureInfo.CurrentCulture));
            }

            return text;
        }
    }

    public class BelegPosition
    {
        private readonly Beleg _beleg;

        /// <summary>Creates a position of a document.</summary>
        public BelegPosition(Beleg beleg)
        {
            _beleg = beleg;
            UserProperties = new UserDefinedFieldCollection(Enumerable.Empty<string>());
        }

        public string Artikelnummer { get; set; }
        public int AuspraegungsHandle { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Dimensionstext { get; set; }
        public decimal Einzelpreis { get; set; }
        public decimal Gesamtpreis { get; set; }
        public decimal GesamtpreisIntern { get; set; }
        public decimal GesamtpreisInternBrutto { get; set; }
        public decimal GesamtpreisInternEW { get; set; }
        public int Handle { get; set; }
        public bool HatVarianten { get; set; }
        public bool IstEinzelpreisManuell { get; set; }
        public string Langtext { get; set; }
        public DateTime Liefertermin { get; set; }
        public int Lieferwoche { get; set; }
        public decimal Menge { get; set; }
        public ArtikelMengenart Mengenart { get; set; }
        public string Mengeneinheit { get; set; }
        public string Positionsnummer { get; set; }
        public Positionstyp Positionstyp { get; set; }
        public int Preiseinheit { get; set; } = 1;
        public decimal Rabatt { get; set; }
        public decimal RabattBetrag { get; set; }
        public short Steuercode { get; set; }
        public int SteuercodeKennzeichen { get; set; }
        public short Steuerklasse { get; set; }
        public BelegStuecklisteCollection Stueckliste { get; } = new BelegStuecklisteCollection();
        public Stuecklistentyp Stuecklistentyp { get; set; }
        public decimal UmrechnungsfaktorHandelME { get; set; } = 1m;
        public UserDefinedFieldCollection UserProperties { get; }
        public decimal VKGesamtgewicht { get; set; }
        public bool VKIstRabattfaehig { get; set; } = true;
        public decimal VKMittlererEKPreis { get; set; }
        public decimal VKUmrechnungsfaktorVerpackungsME { get; set; } = 1m;
        public int VorgangspositionsHandleNew { get; set; }
        public VorgangspositionsReferenzCollection VorgangspositionsReferenzen { get; } = new VorgangspositionsReferenzCollection();

        /// <summary>
        /// Prices the position: quantity × unit price ÷ price unit is <see cref="Gesamtpreis"/> (before the line discount),
        /// the line discount is <see cref="RabattBetrag"/>, the internal amounts are net of it.
        /// </summary>
        public void Calculate()
        {
            Gesamtpreis = Math.Round(Menge * Einzelpreis / (Preiseinheit <= 0 ? 1 : Preiseinheit), 2, MidpointRounding.AwayFromZero);
            RabattBetrag = Math.Round(Gesamtpreis * Rabatt / 100m, 2, MidpointRounding.AwayFromZero);
            GesamtpreisIntern = Gesamtpreis - RabattBetrag;
            GesamtpreisInternEW = _beleg.Fremdwaehrungskurs == 0d ? GesamtpreisIntern : Math.Round(GesamtpreisIntern / (decimal)_beleg.Fremdwaehrungskurs, 2, MidpointRounding.AwayFromZero);
            var satz = _beleg.Mandant.UmsatzsteuerManager.GetUmsatzsteuer(Steuercode, _beleg.Wkz).GetSteuersatz(_beleg.Steuerperiode);
            GesamtpreisInternBrutto = _beleg.HatBruttopreise ? GesamtpreisIntern : Math.Round(GesamtpreisIntern * (100m + satz) / 100m, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>Starts the position as a type.</summary>
        public void Initialize(Positionstyp positionstyp)
        {
            Positionstyp = positionstyp;
            Liefertermin = _beleg.Liefertermin;
        }

        /// <summary>Recomputes the base quantity (no unit conversions in the stand-in).</summary>
        public void RefreshBasismenge(bool setErfasstenFaktorDazu, int preiseinheit = 0)
        {
            if (preiseinheit > 0)
            {
                Preiseinheit = preiseinheit;
            }
        }

        /// <summary>Sets the article and takes over its master data (KHKArtikel, KHKArtikelBezeichnung).</summary>
        public void SetArtikel(string artikelnummer, int auspraegungsHandle)
        {
            var mandant = _beleg.Mandant;
            Artikelnummer = artikelnummer;
            AuspraegungsHandle = auspraegungsHandle;
            HatVarianten = auspraegungsHandle != 0;
            var article = mandant.Db.Rows("SELECT * FROM KHKArtikel WHERE Mandant = @p0 AND Artikelnummer = @p1", mandant.Id, artikelnummer).FirstOrDefault();
            if (article == null)
            {
                return;
            }

            Bezeichnung1 = mandant.Db.Value(article["Bezeichnung1"] as string, "SELECT Bezeichnung1 FROM KHKArtikelBezeichnung WHERE Mandant = @p0 AND Artikelnummer = @p1 AND Sprache = @p2", mandant.Id, artikelnummer, _beleg.Sprache ?? string.Empty);
            Steuerklasse = Convert.ToInt16(article["Steuerklasse"] ?? 1, CultureInfo.InvariantCulture);
            Preiseinheit = Convert.ToInt32(article.TryGetValue("PreiseinheitVK", out var pe) ? pe ?? 1 : 1, CultureInfo.InvariantCulture);
            VKUmrechnungsfaktorVerpackungsME = Convert.ToDecimal(article.TryGetValue("UmrechnungsfaktorVPVK", out var f) ? f ?? 1m : 1m, CultureInfo.InvariantCulture);
            var land = mandant.PropertyManager.PropertiesAllUsers.Laenderkennzeichen;
            Steuercode = mandant.UmsatzsteuerManager.Umsatzsteuerklassen.GetSteuercode(UmsatzsteuerType.VAT, UmsatzsteuerMode.ArtikelLand, land, Steuerklasse, _beleg.Steuerperiode);
        }
    }

    public class BelegPositionCollection : StandInCollection<BelegPosition>
    {
        internal BelegPositionCollection()
        {
        }

        public void Add(BelegPosition position) => Items.Add(position);
    }

    public class BelegStaffelrabatt
    {
        internal BelegStaffelrabatt()
        {
        }

        public decimal RabattProzent { get; set; }
        public string Rabattart { get; set; }
        public decimal Rabattbasis { get; set; }
        public decimal Rabattwert { get; set; }
    }

    /// <summary>Scaled discounts of a document.</summary>
    public class BelegStaffelrabattCollection : StandInCollection<BelegStaffelrabatt>
    {
        internal BelegStaffelrabattCollection()
        {
        }

        public int Count => Items.Count;
    }

    /// <summary>A tax line of a document.</summary>
    public class BelegSteuer
    {
        internal BelegSteuer()
        {
        }

        public decimal Basisbetrag { get; set; }
        public decimal Steuerbetrag { get; set; }
        public short Steuercode { get; set; }
    }

    /// <summary>Tax lines of a document.</summary>
    public class BelegSteuerCollection : StandInCollection<BelegSteuer>
    {
        internal BelegSteuerCollection()
        {
        }

        public int Count => Items.Count;
    }

    public class BelegStueckliste
    {
        internal BelegStueckliste()
        {
        }

        public string Artikelnummer { get; set; }
        public int AuspraegungsHandle { get; set; }
        public string Bezeichnung1 { get; set; }
        public decimal MengeBasis { get; set; }
        public string MengeneinheitBasis { get; set; }
        public decimal MengeFaktor { get; set; }
        public decimal MittlererEKPreis { get; set; }

        public BelegStuecklisteCollection Stuecklisten { get; } = new BelegStuecklisteCollection();

        public Stuecklistentyp Stuecklistentyp { get; set; }
    }

    public class BelegStuecklisteCollection : StandInCollection<BelegStueckliste>
    {
        internal BelegStuecklisteCollection()
        {
        }
    }

    /// <summary>A payment term of a document.</summary>
    public class BelegZkd
    {
        internal BelegZkd()
        {
        }

        public string Zkd { get; set; }
        public DateTime Faelligkeit { get; set; }
    }

    /// <summary>Payment terms of a document.</summary>
    public class BelegZkdCollection
    {
        internal readonly List<BelegZkd> Items = new List<BelegZkd>();

        internal BelegZkdCollection()
        {
        }

        public int Count => Items.Count;

        public BelegZkd this[int index] => Items[index];
    }

    /// <summary>A surcharge of a document.</summary>
    public class BelegZuschlag
    {
        private readonly Beleg _beleg;

        /// <summary>Creates a surcharge of a document.</summary>
        public BelegZuschlag(Beleg beleg) => _beleg = beleg;

        public int Handle { get; set; }
        public string Kontocode { get; set; }
        public short OriginalSteuercode { get; set; }
        public string Sachkonto { get; set; }
        public int SteuerPeriode { get; set; }
        public decimal Steuerbetrag { get; set; }
        public short Steuercode { get; set; }
        public int SteuercodeKennzeichen { get; set; }
        public short Steuerklasse { get; set; }
        public string Zuschlagsart { get; set; }
        public decimal Zuschlagsbetrag { get; set; }
        public decimal ZuschlagsbetragIntern { get; set; }

        /// <summary>Recomputes tax code and tax of the surcharge.</summary>
        public void Refresh(ref bool berechneMwst)
        {
            var mandant = _beleg.Mandant;
            if (Steuercode == 0 && Steuerklasse != 0)
            {
                Steuercode = mandant.UmsatzsteuerManager.Umsatzsteuerklassen.GetSteuercode(UmsatzsteuerType.VAT, UmsatzsteuerMode.ArtikelLand, mandant.PropertyManager.PropertiesAllUsers.Laenderkennzeichen, Steuerklasse, SteuerPeriode);
            }

            OriginalSteuercode = Steuercode;
            ZuschlagsbetragIntern = Zuschlagsbetrag;
            if (berechneMwst)
            {
                var ust = mandant.UmsatzsteuerManager.GetUmsatzsteuer(Steuercode, _beleg.Wkz);
                Steuerbetrag = _beleg.HatBruttopreise ? ust.GetSteuerBrutto(Zuschlagsbetrag, SteuerPeriode) : ust.GetSteuerNetto(Zuschlagsbetrag, SteuerPeriode);
            }
        }
    }

    public class BelegZuschlagCollection : StandInCollection<BelegZuschlag>
    {
        internal BelegZuschlagCollection()
        {
        }

        public int Count => Items.Count;

        public void Add(BelegZuschlag zuschlag) => Items.Add(zuschlag);
    }

    /// <summary>Process position references of a position.</summary>
    public class VorgangspositionsReferenzCollection
    {
        internal VorgangspositionsReferenzCollection()
        {
        }

        public void Clear()
        {
        }
    }
}
