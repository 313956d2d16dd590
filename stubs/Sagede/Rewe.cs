// Stands in for the ERP SDK (Sagede.OfficeLine.Rewe.Buchungsautomat*): bookings and offsets on the stand-in database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sagede.OfficeLine.Engine;
using Sagede.OfficeLine.Shared;

namespace Sagede.OfficeLine.Rewe.Buchungsautomat.Transaktion
{
    /// <summary>Booking properties (bit indexes of <c>Buchung.Attribut</c>).</summary>
    public enum BuchungsEigenschaften
    {
        OPDaten = 0,
        GeneriertenSteuercode = 1,
        RueckgaengigeRundung = 2,
        AutomatischeSkontoberechnung = 3,
        KostenInformationen = 4,
        EingabeHaben = 5,
        EingabeSoll = 6,
    }

    /// <summary>Booking behaviour (bit indexes of <c>Buchung.Attribut</c>).</summary>
    public enum BuchungsMimik
    {
        IstUStBuchungsposition = 10,
        IstHabenSteuerposition = 11,
        IstSollSteuerposition = 12,
        IstUStEinBuchungsposition = 13,
        IstVorsteuerBuchungsposition = 14,
    }
}

namespace Sagede.OfficeLine.Rewe.Buchungsautomat
{
    /// <summary>A booking of a <see cref="Sagede.OfficeLine.Engine.Transaktion"/>.</summary>
    public class Buchung
    {
        internal Buchung()
        {
        }

        public enum EintragsStatus : short
        {
            unbestaetigt = 0,
            manuellBestaetigt = 1,
        }

        public int Attribut { get; set; }
        public int AdressHandle { get; set; }
        public string BelegNummer { get; set; }
        public DateTime BelegDatum { get; set; }
        public decimal BuchungsBetrag { get; set; }
        public decimal BuchungsBetragEW { get; set; }
        public DateTime BuchungsDatum { get; set; }
        public string BuchungsMemo { get; set; }
        public string BuchungsText { get; set; }
        public short Journal { get; set; }
        public Konto KontoHaben { get; set; }
        public Konto KontoSoll { get; set; }

        /// <summary>Cost bookings of the credit side.</summary>
        public KostenbuchungCollection KostenBuchungenHaben { get; } = new KostenbuchungCollection();

        /// <summary>Cost bookings of the debit side.</summary>
        public KostenbuchungCollection KostenBuchungenSoll { get; } = new KostenbuchungCollection();

        /// <summary>Open items created by the booking.</summary>
        public OPPositionCollection OPPositionen { get; } = new OPPositionCollection();

        public int Periode { get; set; }
        public int SitzungsHandle { get; set; }
        public short Status { get; set; }
        public string SteuerArt { get; set; }
        public short SteuerBerechnung { get; set; }
        public decimal SteuerBetrag { get; set; }
        public short SteuerCode { get; set; }
        public decimal SteuerSatz { get; set; }
        public string Wkz { get; set; }

        internal int Post(Mandant mandant)
        {
            var errors = mandant.ApplicationStateInfo.Errors;
            errors.Clear();
            if (KontoSoll == null || KontoHaben == null)
            {
                errors.Add("Debit and credit account are required.");
            }

            var period = new Sagede.OfficeLine.Shared.PeriodenWert { Value = Periode, Jahr = (short)(Periode / 1000) };
            if (Periode == 0 || mandant.PeriodenManager.Perioden.IsPeriodeLocked(period))
            {
                errors.Add($"Period {Periode} is locked or missing.");
            }

            if (errors.Count > 0)
            {
                return 0;
            }

            var db = mandant.Db;
            var amount = BuchungsBetragEW != 0m ? BuchungsBetragEW : BuchungsBetrag;
            var id = 0;
            return db.InTransaction(errors, () =>
            {
                // The tax part goes with the side that the booking marks as its tax position (credit unless debit is marked).
                var taxDebit = (Attribut & (1 << (int)Transaktion.BuchungsMimik.IstSollSteuerposition)) != 0;
                const string insert = "INSERT INTO KHKBuchungsjournal (Mandant, Journal, Periode, Buchungsdatum, Belegnummer, KtoArt, Kto, GegenKto, SollHaben, Betrag, Buchungstext, Steuercode, Steuerbetrag) "
                    + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)";
                db.Execute(insert, mandant.Id, (int)Journal, Periode, BuchungsDatum, BelegNummer, Art(KontoSoll), KontoSoll.Kontonummer, KontoHaben.Kontonummer, "S", amount, BuchungsText, SteuerCode, taxDebit ? SteuerBetrag : 0m);
                db.Execute(insert, mandant.Id, (int)Journal, Periode, BuchungsDatum, BelegNummer, Art(KontoHaben), KontoHaben.Kontonummer, KontoSoll.Kontonummer, "H", amount, BuchungsText, SteuerCode, taxDebit ? 0m : SteuerBetrag);
                id = Convert.ToInt32(db.Scalar("SELECT MAX(BuchungsID) FROM KHKBuchungsjournal WHERE Mandant = @p0", mandant.Id), CultureInfo.InvariantCulture);
                foreach (var op in OPPositionen)
                {
                    // A position on an existing open item is a payment on it (with its discount);
                    // any other position opens a new item with the payment (the bookings post payments)
                    // on its payment side, keeping its down-payment flag.
                    if (op.KontokorrentNummer != null && op.PostToOpenItem(db, mandant.Id) > 0)
                    {
                        db.Execute("INSERT INTO KHKOpNebensatz (Mandant, OpNr, KtoKo, IstZahlung, Zahlung) VALUES (@p0, @p1, @p2, -1, @p3)",
                            mandant.Id, op.OPNummer, op.KontokorrentNummer, op.Betrag);
                        continue;
                    }

                    var isDebtor = op.KontoTyp != (short)AccountType.Creditor;
                    db.Execute("INSERT INTO KHKOpHauptsatz (Mandant, OpNr, KtoKo, KtoArt, Wkz, Adresse, Belegnummer, Journal, OpDatum, Zahlungskond, SZahlung, IstAnzahlung) "
                        + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                        mandant.Id, op.OPNummer ?? BelegNummer, op.KontokorrentNummer, isDebtor ? "D" : "K", Wkz, AdressHandle, BelegNummer, (int)Journal,
                        op.OPDatum == default(DateTime) ? BelegDatum : op.OPDatum, op.Zahlungskondition.Schluessel, op.Betrag != 0m ? op.Betrag : BuchungsBetrag, (short)(op.IstAnzahlung ? -1 : 0));
                }

                return true;
            }) ? id : 0;
        }

        private static string Art(Konto konto) => string.IsNullOrEmpty(konto.Art) ? "S" : konto.Art.Substring(0, 1);
    }

    public class Kostenbuchung
    {
        internal Kostenbuchung()
        {
        }

        public decimal Betrag { get; set; }
        public string KostenstellenNummer { get; set; }
        public string KostentraegerNummer { get; set; }
    }

    public class KostenbuchungCollection : StandInCollection<Kostenbuchung>
    {
        internal KostenbuchungCollection()
        {
        }

        /// <summary>Adds and returns a new cost booking.</summary>
        public Kostenbuchung Add() => Append(new Kostenbuchung());
    }

    /// <summary>Payment term of an open item.</summary>
    public class Zahlungskondition
    {
        internal Zahlungskondition()
        {
        }

        public string Schluessel { get; set; }
        public string Inkassoart { get; set; }
        public short Nettobedingung { get; set; }
        public short Skontobedingung1 { get; set; }
        public short Skontobedingung2 { get; set; }
        public decimal Skontoprozent1 { get; set; }
        public decimal Skontoprozent2 { get; set; }
    }

    public class OPPosition
    {
        internal OPPosition()
        {
        }

        public decimal Betrag { get; set; }
        public decimal SkontoBetrag { get; set; }
        public string OPNummer { get; set; }
        public bool IstAnzahlung { get; set; }
        public DateTime OPDatum { get; set; }
        public DateTime Faelligkeit { get; set; }
        public DateTime SkontoFaelligkeit1 { get; set; }
        public DateTime SkontoFaelligkeit2 { get; set; }
        public short KontoTyp { get; set; }

        public Zahlungskondition Zahlungskondition { get; } = new Zahlungskondition();

        public string KontokorrentNummer { get; set; }
        public short SteuerCode { get; set; }
        public short Mahnstufe { get; set; }
        public string Memo { get; set; }

        /// <summary>
        /// Adds the amount and discount to the open item (of any account when none is set) and
        /// settles it once its open balance is zero (to the cent); the number of items found.
        /// </summary>
        internal int PostToOpenItem(Sagede.OfficeLine.Data.StandInConnection db, short mandant)
        {
            var found = db.Execute(
                "UPDATE KHKOpHauptsatz SET SZahlung = SZahlung + @p0, SSkonto = SSkonto + @p1 WHERE Mandant = @p2 AND OpNr = @p3 AND (@p4 IS NULL OR KtoKo = @p4)",
                Betrag, SkontoBetrag, mandant, OPNummer, KontokorrentNummer);
            db.Execute(
                "UPDATE KHKOpHauptsatz SET IstAusgebucht = -1 WHERE Mandant = @p0 AND OpNr = @p1 AND (@p2 IS NULL OR KtoKo = @p2) AND ROUND(SRechnung - SZahlung - SSkonto, 2) = 0",
                mandant, OPNummer, KontokorrentNummer);
            return found;
        }
    }

    public class OPPositionCollection : StandInCollection<OPPosition>
    {
        internal OPPositionCollection()
        {
        }

        /// <summary>Adds and returns a new position.</summary>
        public OPPosition Add() => Append(new OPPosition());
    }

    public static class OpFaelligkeit
    {
        /// <summary>The date plus the days.</summary>
        public static DateTime CalcFaelligkeit(DateTime datum, short tage) => datum.Date.AddDays(tage);
    }

    /// <summary>Offsets (clearing) of open items: adds payments and discounts to KHKOpHauptsatz.</summary>
    public class Verrechnung
    {
        private readonly Mandant _mandant;
        public Verrechnung(Mandant mandant) => _mandant = mandant;

        public DateTime BelegDatum { get; set; }
        public string BelegNummer { get; set; }
        public DateTime BuchungsDatum { get; set; }
        public string BuchungsMemo { get; set; }
        public OPPositionCollection OPPositionen { get; private set; } = new OPPositionCollection();

        /// <summary>Starts a new offset.</summary>
        public void AddNew() => OPPositionen = new OPPositionCollection();

        /// <summary>Offsets the positions against each other; false on failure (errors in <c>Mandant.ApplicationStateInfo</c>).</summary>
        public bool Update(int adresse, int periode, short journal, bool flag)
        {
            var errors = _mandant.ApplicationStateInfo.Errors;
            errors.Clear();
            var positions = OPPositionen.ToList();
            if (positions.Count == 0)
            {
                errors.Add("No open items to offset.");
                return false;
            }

            return _mandant.Db.InTransaction(errors, () =>
            {
                foreach (var op in positions)
                {
                    if (op.PostToOpenItem(_mandant.Db, _mandant.Id) == 0)
                    {
                        errors.Add($"Open item '{op.OPNummer}' not found.");
                    }
                }

                return errors.Count == 0;
            });
        }
    }
}
