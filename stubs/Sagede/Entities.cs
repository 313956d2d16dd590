// Stands in for the ERP SDK (Sagede.OfficeLine.Data.Entities*): entity tables of the client database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Sagede.OfficeLine.Data;

namespace Sagede.OfficeLine.Data.Entities
{
    /// <summary>Save options.</summary>
    public enum EntitySaveOptions
    {
        /// <summary>Default.</summary>
        None = 0,

        /// <summary>Do not fill default values.</summary>
        IgnoreDefaultValues = 1,
    }

    /// <summary>Result of <c>TrySave</c>.</summary>
    public class SaveResult
    {
        internal SaveResult(Exception exception)
        {
            IsSucceeded = exception == null;
            ReasonForFailure = exception == null ? DataAccessReasonForFailure.None : DataAccessReasonForFailure.DatabaseError;
            ExceptionOccurred = exception;
        }

        /// <summary>True when saved.</summary>
        public bool IsSucceeded { get; }

        /// <summary>Why the save failed.</summary>
        public DataAccessReasonForFailure ReasonForFailure { get; }

        /// <summary>The exception of a failed save.</summary>
        public Exception ExceptionOccurred { get; }

        internal static SaveResult Run(Action save)
        {
            try
            {
                save();
                return new SaveResult(null);
            }
            catch (DbException ex)
            {
                return new SaveResult(ex);
            }
        }
    }

    /// <summary>A user-defined (USER_*) field value of an entity.</summary>
    public class UserDefinedFieldValue
    {
        internal UserDefinedFieldValue(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>The column name.</summary>
        public string Name { get; }
        public object Value { get; set; }
    }

    /// <summary>The user-defined fields of an entity.</summary>
    public class UserDefinedFieldValueCollection : IEnumerable<UserDefinedFieldValue>
    {
        private readonly List<UserDefinedFieldValue> _items = new List<UserDefinedFieldValue>();

        internal UserDefinedFieldValueCollection(string table, StandInConnection connection, Dictionary<string, object> row)
        {
            foreach (var column in connection.Columns(table).Where(c => c.StartsWith("USER_", StringComparison.OrdinalIgnoreCase)))
            {
                object value = null;
                row?.TryGetValue(column, out value);
                _items.Add(new UserDefinedFieldValue(column, value));
            }
        }

        /// <summary>Enumerates the fields.</summary>
        public IEnumerator<UserDefinedFieldValue> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Write(string table, StandInConnection connection, string[] keys, object[] keyValues)
        {
            var fields = _items.ToList();
            if (fields.Count == 0)
            {
                return;
            }

            var args = fields.Select(f => f.Value).Concat(keyValues).ToArray();
            connection.Execute("UPDATE " + table + " SET " + string.Join(", ", fields.Select((f, i) => f.Name + " = @p" + i))
                + " WHERE " + string.Join(" AND ", keys.Select((k, i) => k + " = @p" + (fields.Count + i))), args);
        }
    }
}

namespace Sagede.OfficeLine.Data.Entities.Main
{
    /// <summary>Fixed account kinds.</summary>
    public enum Festkonten
    {
        /// <summary>Cost centre.</summary>
        Kostenstelle = 1,

        /// <summary>Cost unit.</summary>
        Kostentraeger = 2,
    }

    /// <summary>The entity tables of the client.</summary>
    public class MainEntities
    {
        internal MainEntities(StandInConnection connection, short mandant)
        {
            Kontokorrent = new KontokorrentEntities(connection, mandant);
            Adressen = new AdressenEntities(connection, mandant);
            Zahlungskonditionen = new ZahlungskonditionenEntities(connection, mandant);
            ArtikelVarianten = new ArtikelVariantenEntities(connection);
            Druckbelege = new DruckbelegeEntities(connection);
            DruckbelegeD = Druckbelege;
            DruckbelegeKennzeichen = new DruckbelegeKennzeichenEntities(connection);
            DruckprozesseDruckbelege = new DruckprozesseDruckbelegeEntities(connection);
            DruckprozesseDruckbelege2 = new DruckprozesseDruckbelege2Entities(connection);
        }

        /// <summary>Accounts (KHKKontokorrent).</summary>
        public KontokorrentEntities Kontokorrent { get; }

        /// <summary>Addresses (KHKAdressen).</summary>
        public AdressenEntities Adressen { get; }

        /// <summary>Payment terms (KHKZahlungskonditionen).</summary>
        public ZahlungskonditionenEntities Zahlungskonditionen { get; }

        /// <summary>Article variants (KHKArtikelVarianten).</summary>
        public ArtikelVariantenEntities ArtikelVarianten { get; }

        /// <summary>Print documents (KHKDruckbelege).</summary>
        public DruckbelegeEntities Druckbelege { get; }

        /// <summary>Default print documents (KHKDruckbelege).</summary>
        public DruckbelegeEntities DruckbelegeD { get; }

        /// <summary>Print queue (KHKDruckbelegeKennzeichen).</summary>
        public DruckbelegeKennzeichenEntities DruckbelegeKennzeichen { get; }

        /// <summary>Classic print processes (KHKDruckprozesseDruckbelege).</summary>
        public DruckprozesseDruckbelegeEntities DruckprozesseDruckbelege { get; }

        /// <summary>Extended print processes (KHKDruckprozesseDruckbelege2).</summary>
        public DruckprozesseDruckbelege2Entities DruckprozesseDruckbelege2 { get; }
    }

    /// <summary>Addresses (KHKAdressen).</summary>
    public class AdressenEntities
    {
        internal const string Table = "KHKAdressen";
        private static readonly string[] _keys = { "Mandant", "Adresse" };
        private readonly StandInConnection _connection;
        private readonly short _mandant;

        internal AdressenEntities(StandInConnection connection, short mandant)
        {
            _connection = connection;
            _mandant = mandant;
        }

        /// <summary>Reads an address (null when missing).</summary>
        public AdressenItem GetItem(int adresse, short mandant)
        {
            var rows = _connection.Rows("SELECT * FROM KHKAdressen WHERE Adresse = @p0 AND Mandant = @p1", adresse, mandant);
            if (rows.Count == 0)
            {
                return null;
            }

            var item = StandInConnection.Fill<AdressenItem>(rows[0]);
            item.Attach(_connection, rows[0], false);
            return item;
        }

        /// <summary>Creates a new (unsaved) address.</summary>
        public AdressenItem CreateItem()
        {
            var item = new AdressenItem { Mandant = _mandant };
            item.Attach(_connection, null, true);
            return item;
        }

        internal static string[] Keys => _keys;
    }

    /// <summary>An address row.</summary>
    public class AdressenItem
    {
        private StandInConnection _connection;
        private bool _isNew;

        internal AdressenItem()
        {
        }

        public int Adresse { get; set; }
        public short Mandant { get; set; }
        public DateTime Erstkontakt { get; set; }
        public string Anrede { get; set; }
        public string EMail { get; set; }
        public string Gruppe { get; set; }
        public string LieferLand { get; set; }
        public string LieferOrt { get; set; }
        public string LieferPLZ { get; set; }
        public string LieferStrasse { get; set; }
        public string LieferZusatz { get; set; }
        public string Matchcode { get; set; }
        public string Mobilfunk { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
        public string Sprache { get; set; }
        public string Telefax { get; set; }
        public string Telefon { get; set; }
        public UserDefinedFieldValueCollection UserDefinedFields { get; private set; }

        internal void Attach(StandInConnection connection, Dictionary<string, object> row, bool isNew)
        {
            _connection = connection;
            _isNew = isNew;
            UserDefinedFields = new UserDefinedFieldValueCollection(AdressenEntities.Table, connection, row);
        }

        /// <summary>Inserts or updates the address.</summary>
        public SaveResult TrySave(EntitySaveOptions options) => SaveResult.Run(() =>
        {
            if (_isNew && Adresse == 0)
            {
                Adresse = _connection.NextId(AdressenEntities.Table, "Adresse", Mandant);
            }

            _connection.Save(AdressenEntities.Table, this, AdressenEntities.Keys, _isNew);
            UserDefinedFields.Write(AdressenEntities.Table, _connection, AdressenEntities.Keys, new object[] { Mandant, Adresse });
            _isNew = false;
        });
    }

    /// <summary>Accounts (KHKKontokorrent).</summary>
    public class KontokorrentEntities
    {
        internal const string Table = "KHKKontokorrent";
        private readonly StandInConnection _connection;
        private readonly short _mandant;

        internal KontokorrentEntities(StandInConnection connection, short mandant)
        {
            _connection = connection;
            _mandant = mandant;
        }

        /// <summary>Reads an account (null when missing).</summary>
        public KontokorrentItem GetItem(string kto, short mandant)
        {
            var rows = _connection.Rows("SELECT * FROM KHKKontokorrent WHERE Kto = @p0 AND Mandant = @p1", kto, mandant);
            if (rows.Count == 0)
            {
                return null;
            }

            var item = StandInConnection.Fill<KontokorrentItem>(rows[0]);
            item.Attach(_connection, rows[0], false);
            return item;
        }

        /// <summary>Creates a new (unsaved) account.</summary>
        public KontokorrentItem CreateItem()
        {
            var item = new KontokorrentItem { Mandant = _mandant };
            item.Attach(_connection, null, true);
            return item;
        }
    }

    /// <summary>An account row.</summary>
    public class KontokorrentItem
    {
        private static readonly string[] _keys = { "Mandant", "Kto" };
        private StandInConnection _connection;
        private bool _isNew;

        internal KontokorrentItem()
        {
        }

        /// <summary>Address number (non-null).</summary>
        public int AdresseValue { get => Adresse; set => Adresse = value; }

        public short Mandant { get; set; }
        public string Kto { get; set; }
        public string KtoArt { get; set; }
        public int Adresse { get; set; }
        public short KtoTyp { get; set; }
        public short Sammelkto { get; set; }
        public string Matchcode { get; set; }
        public string WKz { get; set; }
        public short Besteuerung { get; set; }
        public string EULand { get; set; }
        public string EUUStID { get; set; }
        public short? ERechnungTyp { get; set; }
        public string LeitwegID { get; set; }
        public short? RechnungTypCH { get; set; }
        public string Gruppe { get; set; }
        public bool Preiskennzeichen { get; set; }
        public int Preisliste { get; set; }
        public int Rabattliste { get; set; }
        public short Teillieferungen { get; set; }
        public string Vertreter { get; set; }
        public string Zahlungskond { get; set; }
        public string Inkassoart { get; set; }
        public short Nettobedingung { get; set; }
        public short Skontobedingung1 { get; set; }
        public short Skontobedingung2 { get; set; }
        public decimal? Skontoprozent1 { get; set; }
        public decimal? Skontoprozent2 { get; set; }
        public UserDefinedFieldValueCollection UserDefinedFields { get; private set; }

        internal void Attach(StandInConnection connection, Dictionary<string, object> row, bool isNew)
        {
            _connection = connection;
            _isNew = isNew;
            UserDefinedFields = new UserDefinedFieldValueCollection(KontokorrentEntities.Table, connection, row);
        }

        /// <summary>Inserts or updates the account.</summary>
        public SaveResult TrySave() => SaveResult.Run(() =>
        {
            _connection.Save(KontokorrentEntities.Table, this, _keys, _isNew);
            UserDefinedFields.Write(KontokorrentEntities.Table, _connection, _keys, new object[] { Mandant, Kto });
            _isNew = false;
        });
    }

    /// <summary>Payment terms (KHKZahlungskonditionen).</summary>
    public class ZahlungskonditionenEntities
    {
        private readonly StandInConnection _connection;
        private readonly short _mandant;

        internal ZahlungskonditionenEntities(StandInConnection connection, short mandant)
        {
            _connection = connection;
            _mandant = mandant;
        }

        /// <summary>Reads a payment term (null when missing).</summary>
        public ZahlungskonditionenItem GetItem(string zahlungskond) =>
            _connection.LoadOne<ZahlungskonditionenItem>("KHKZahlungskonditionen", new[] { "Zahlungskond" }, new object[] { zahlungskond });
    }

    /// <summary>A payment term row.</summary>
    public class ZahlungskonditionenItem
    {
        internal ZahlungskonditionenItem()
        {
        }

        public string Zahlungskond { get; set; }
        public string Inkassoart { get; set; }
        public short Nettobedingung { get; set; }
        public short Skontobedingung1 { get; set; }
        public short Skontobedingung2 { get; set; }
        public decimal? Skontoprozent1 { get; set; }
        public decimal? Skontoprozent2 { get; set; }
    }

    /// <summary>Article variants (KHKArtikelVarianten).</summary>
    public class ArtikelVariantenEntities
    {
        private readonly StandInConnection _connection;

        internal ArtikelVariantenEntities(StandInConnection connection) => _connection = connection;

        /// <summary>Reads a variant (null when missing).</summary>
        public ArtikelVariantenItem GetItem(string artikelnummer, short mandant, int auspraegungId) =>
            _connection.LoadOne<ArtikelVariantenItem>("KHKArtikelVarianten", new[] { "Artikelnummer", "Mandant", "AuspraegungID" }, new object[] { artikelnummer, mandant, auspraegungId });
    }

    /// <summary>An article variant row.</summary>
    public class ArtikelVariantenItem
    {
        internal ArtikelVariantenItem()
        {
        }

        public decimal? UmrechnungsfaktorVPVK { get; set; }
        public decimal LetzterEKValue { get; set; }
        public decimal MittlererEKValue { get; set; }
        public decimal KalkulatorischerEKValue { get; set; }
    }

    /// <summary>Print documents (KHKDruckbelege).</summary>
    public class DruckbelegeEntities
    {
        private readonly StandInConnection _connection;

        internal DruckbelegeEntities(StandInConnection connection) => _connection = connection;

        /// <summary>Reads a print document (null when missing).</summary>
        public DruckbelegeItem GetItem(short druckbeleg, short erfassungsart) =>
            _connection.LoadOne<DruckbelegeItem>("KHKDruckbelege", new[] { "Druckbeleg", "Typ" }, new object[] { druckbeleg, erfassungsart });
    }

    /// <summary>A print document row.</summary>
    public class DruckbelegeItem
    {
        internal DruckbelegeItem()
        {
        }

        public string Report { get; set; }
        public string Bezeichnung { get; set; }
        public string PartnerId { get; set; }
        public string LoesungId { get; set; }
    }

    /// <summary>Print queue (KHKDruckbelegeKennzeichen; created by the stand-in when missing).</summary>
    public class DruckbelegeKennzeichenEntities
    {
        internal const string Table = "KHKDruckbelegeKennzeichen";
        internal static readonly string[] Keys = { "BelID", "Druckbeleg", "Mandant", "Typ", "Druckindex", "BerichtName" };
        private readonly StandInConnection _connection;

        internal DruckbelegeKennzeichenEntities(StandInConnection connection) => _connection = connection;

        private void Ensure() => _connection.Ensure(Table, "BelID INT NOT NULL, Druckbeleg SMALLINT NOT NULL, Mandant SMALLINT NOT NULL, Typ SMALLINT NOT NULL, "
            + "Druckindex SMALLINT NOT NULL, BerichtName VARCHAR(255) NOT NULL, Datum DATETIME NULL, DruckbelegTAN INT NULL, Druckkennzeichen SMALLINT NULL, "
            + "Exemplare SMALLINT NULL, Mitarbeiter VARCHAR(50) NULL, Warten SMALLINT NOT NULL DEFAULT 0");

        /// <summary>Reads the queue rows matching the query.</summary>
        public IList<DruckbelegeKennzeichenItem> GetList(QueryParameterList parameters)
        {
            Ensure();
            var items = _connection.Load<DruckbelegeKennzeichenItem>(Table, parameters);
            items.ForEach(i => i.Attach(_connection, false));
            return items;
        }

        /// <summary>Reads one queue row (null when missing).</summary>
        public DruckbelegeKennzeichenItem GetItem(int belId, short druckbeleg, short mandant, short typ, short druckindex, string berichtName)
        {
            Ensure();
            var item = _connection.LoadOne<DruckbelegeKennzeichenItem>(Table, Keys, new object[] { belId, druckbeleg, mandant, typ, druckindex, berichtName });
            item?.Attach(_connection, false);
            return item;
        }

        /// <summary>Creates a new (unsaved) queue row.</summary>
        public DruckbelegeKennzeichenItem Create(int belId, short druckbeleg, short mandant, short typ, short druckindex, string berichtName)
        {
            Ensure();
            var item = new DruckbelegeKennzeichenItem { BelID = belId, Druckbeleg = druckbeleg, Mandant = mandant, Typ = typ, Druckindex = druckindex, BerichtName = berichtName };
            item.Attach(_connection, true);
            return item;
        }
    }

    /// <summary>A print queue row.</summary>
    public class DruckbelegeKennzeichenItem
    {
        private StandInConnection _connection;
        private bool _isNew;

        internal DruckbelegeKennzeichenItem()
        {
        }

        internal int BelID { get; set; }

        internal short Mandant { get; set; }

        internal short Typ { get; set; }
        public string BerichtName { get; set; }
        public DateTime? Datum { get; set; }
        public short Druckbeleg { get; set; }
        public int? DruckbelegTAN { get; set; }
        public short? Druckindex { get; set; }
        public short? Druckkennzeichen { get; set; }

        /// <summary>Print state (non-null).</summary>
        public short DruckkennzeichenValue => Druckkennzeichen ?? 0;

        public short? Exemplare { get; set; }

        /// <summary>Copies (non-null).</summary>
        public int ExemplareValue => Exemplare ?? 0;

        public string Mitarbeiter { get; set; }
        public bool Warten { get; set; }

        internal void Attach(StandInConnection connection, bool isNew)
        {
            _connection = connection;
            _isNew = isNew;
        }

        /// <summary>Deletes the row.</summary>
        public void Delete() => _connection.Execute(
            "DELETE FROM KHKDruckbelegeKennzeichen WHERE BelID = @p0 AND Druckbeleg = @p1 AND Mandant = @p2 AND Typ = @p3 AND Druckindex = @p4 AND BerichtName = @p5",
            BelID, Druckbeleg, Mandant, Typ, Druckindex ?? 0, BerichtName);

        /// <summary>Inserts or updates the row.</summary>
        public void Save()
        {
            var args = new object[] { Datum, DruckbelegTAN, Druckkennzeichen, Exemplare, Mitarbeiter, (short)(Warten ? -1 : 0), BelID, Druckbeleg, Mandant, Typ, Druckindex ?? 0, BerichtName };
            if (_isNew)
            {
                _connection.Execute("INSERT INTO KHKDruckbelegeKennzeichen (Datum, DruckbelegTAN, Druckkennzeichen, Exemplare, Mitarbeiter, Warten, BelID, Druckbeleg, Mandant, Typ, Druckindex, BerichtName) "
                    + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)", args);
                _isNew = false;
                return;
            }

            _connection.Execute("UPDATE KHKDruckbelegeKennzeichen SET Datum = @p0, DruckbelegTAN = @p1, Druckkennzeichen = @p2, Exemplare = @p3, Mitarbeiter = @p4, Warten = @p5 "
                + "WHERE BelID = @p6 AND Druckbeleg = @p7 AND Mandant = @p8 AND Typ = @p9 AND Druckindex = @p10 AND BerichtName = @p11", args);
        }
    }

    /// <summary>Classic print processes (KHKDruckprozesseDruckbelege).</summary>
    public class DruckprozesseDruckbelegeEntities
    {
        private readonly StandInConnection _connection;

        internal DruckprozesseDruckbelegeEntities(StandInConnection connection) => _connection = connection;

        /// <summary>Reads the rows matching the query.</summary>
        public IList<DruckprozesseDruckbelegeItem> GetList(QueryParameterList parameters) =>
            _connection.Load<DruckprozesseDruckbelegeItem>("KHKDruckprozesseDruckbelege", parameters);
    }

    /// <summary>A classic print process row.</summary>
    public class DruckprozesseDruckbelegeItem
    {
        internal DruckprozesseDruckbelegeItem()
        {
        }

        public short Druckbeleg { get; set; }
        public short Typ { get; set; }

        /// <summary>Print index (read by reflection as a boxed short).</summary>
        public short Druckindex { get; set; }
        public bool Warten { get; set; }
        public short? Exemplare { get; set; }
        public short Druckmodus { get; set; }
    }

    /// <summary>Extended print processes (KHKDruckprozesseDruckbelege2).</summary>
    public class DruckprozesseDruckbelege2Entities
    {
        private readonly StandInConnection _connection;

        internal DruckprozesseDruckbelege2Entities(StandInConnection connection) => _connection = connection;

        /// <summary>Reads the rows matching the query.</summary>
        public IList<DruckprozesseDruckbelege2Item> GetList(QueryParameterList parameters) =>
            _connection.Load<DruckprozesseDruckbelege2Item>("KHKDruckprozesseDruckbelege2", parameters);
    }

    /// <summary>An extended print process row.</summary>
    public class DruckprozesseDruckbelege2Item
    {
        internal DruckprozesseDruckbelege2Item()
        {
        }

        public short Druckindex { get; set; }
        public string BerichtName { get; set; }
        public bool Warten { get; set; }
        public short Exemplare { get; set; } = 1;

        public short Druckmodus { get; set; }
        public int? TAN { get; set; }
    }

    /// <summary>An open item (KHKOpHauptsatz).</summary>
    public class OpHauptsatzItem
    {
        public string OpNr { get; set; }
        public string KtoKo { get; set; }
        public bool IstAnzahlung { get; set; }
        public DateTime OpDatumValue { get; set; }
        public DateTime FaelligkeitValue { get; set; }
        public DateTime? SkontoFaelligkeit1 { get; set; }
        public DateTime? SkontoFaelligkeit2 { get; set; }
        public DateTime SkontoFaelligkeit1Value { get; set; }
        public DateTime SkontoFaelligkeit2Value { get; set; }
        public string ZahlungskondValue { get; set; }
        public string InkassoartValue { get; set; }
        public short NettobedingungValue { get; set; }
        public short Skontobedingung1Value { get; set; }
        public short Skontobedingung2Value { get; set; }
        public decimal? Skontoprozent1 { get; set; }
        public decimal? Skontoprozent2 { get; set; }
        public decimal Skontoprozent1Value { get; set; }
        public decimal Skontoprozent2Value { get; set; }
        public short? Steuercode { get; set; }
        public short? Mahnstufe { get; set; }
        public decimal? SRechnung { get; set; }
        public decimal SRechnungValue { get; set; }
        public decimal SZahlungValue { get; set; }
        public decimal SSkontoValue { get; set; }
        public List<OpNebensatzItem> RelatedOpNebensatz { get; set; } = new List<OpNebensatzItem>();
    }

    /// <summary>An open item sub-row.</summary>
    public class OpNebensatzItem
    {
        public bool IstZahlung { get; set; }
        public decimal ZahlungValue { get; set; }
    }
}
