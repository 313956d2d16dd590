// Stands in for the ERP SDK (Sagede.OfficeLine.Data.Entities*): entity tables of the client database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Sagede.OfficeLine.Data;
using Sagede.OfficeLine.Shared;

namespace Sagede.OfficeLine.Data.Entities
{
    public enum EntitySaveOptions
    {
        None = 0,

        /// <summary>Do not fill default values.</summary>
        IgnoreDefaultValues = 1,
    }

    public class SaveResult
    {
        internal SaveResult(Exception exception)
        {
            IsSucceeded = exception == null;
            ReasonForFailure = exception == null ? DataAccessReasonForFailure.None : DataAccessReasonForFailure.DatabaseError;
            ExceptionOccurred = exception;
        }

        public bool IsSucceeded { get; }
        public DataAccessReasonForFailure ReasonForFailure { get; }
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

        public string Name { get; }
        public object Value { get; set; }
    }

    /// <summary>The user-defined fields of an entity.</summary>
    public class UserDefinedFieldValueCollection : StandInCollection<UserDefinedFieldValue>
    {
        internal UserDefinedFieldValueCollection(string table, StandInConnection connection, Dictionary<string, object> row)
        {
            foreach (var column in connection.Columns(table).Where(c => c.StartsWith("USER_", StringComparison.OrdinalIgnoreCase)))
            {
                object value = null;
                row?.TryGetValue(column, out value);
                Items.Add(new UserDefinedFieldValue(column, value));
            }
        }

        internal void Write(string table, StandInConnection connection, string[] keys, object[] keyValues)
        {
            if (Items.Count > 0)
            {
                connection.Execute("UPDATE " + table + " SET " + string.Join(", ", Items.Select((f, i) => f.Name + " = @p" + i))
                    + " WHERE " + StandInConnection.KeyWhere(keys, Items.Count), Items.Select(f => f.Value).Concat(keyValues).ToArray());
            }
        }
    }
}

namespace Sagede.OfficeLine.Data.Entities.Main
{
    public enum Festkonten
    {
        Kostenstelle = 1,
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
            ArtikelVarianten = new ArtikelVariantenEntities(connection, mandant);
            Druckbelege = new DruckbelegeEntities(connection, mandant);
            DruckbelegeD = Druckbelege;
            DruckbelegeKennzeichen = new DruckbelegeKennzeichenEntities(connection, mandant);
            DruckprozesseDruckbelege = new DruckprozesseDruckbelegeEntities(connection, mandant);
            DruckprozesseDruckbelege2 = new DruckprozesseDruckbelege2Entities(connection, mandant);
        }

        public KontokorrentEntities Kontokorrent { get; }
        public AdressenEntities Adressen { get; }
        public ZahlungskonditionenEntities Zahlungskonditionen { get; }
        public ArtikelVariantenEntities ArtikelVarianten { get; }
        public DruckbelegeEntities Druckbelege { get; }

        /// <summary>Default print documents (the same table as <see cref="Druckbelege"/>).</summary>
        public DruckbelegeEntities DruckbelegeD { get; }

        public DruckbelegeKennzeichenEntities DruckbelegeKennzeichen { get; }
        public DruckprozesseDruckbelegeEntities DruckprozesseDruckbelege { get; }
        public DruckprozesseDruckbelege2Entities DruckprozesseDruckbelege2 { get; }
    }

    /// <summary>Base of the entity tables: reads, lists and creates the rows of one table by its key columns.</summary>
    public abstract class EntitySet<TItem>
        where TItem : EntityItem
    {
        private readonly StandInConnection _connection;
        private readonly string _table;
        private readonly string[] _keys;

        internal EntitySet(StandInConnection connection, short mandant, string table, params string[] keys)
        {
            _connection = connection;
            Mandant = mandant;
            _table = table;
            _keys = keys;
        }

        internal short Mandant { get; }

        internal TItem Get(params object[] keyValues) =>
            _connection.Rows("SELECT TOP 1 * FROM " + _table + " WHERE " + StandInConnection.KeyWhere(_keys), keyValues)
                .Select(row => Attach(StandInConnection.Fill<TItem>(row), row, false)).FirstOrDefault();

        internal IList<TItem> List(QueryParameterList parameters) =>
            _connection.Rows(parameters, _table).Select(row => Attach(StandInConnection.Fill<TItem>(row), row, false)).ToList();

        internal TItem New(TItem item) => Attach(item, null, true);

        private TItem Attach(TItem item, Dictionary<string, object> row, bool isNew)
        {
            item.Attach(_connection, _table, _keys, row, isNew);
            return item;
        }
    }

    /// <summary>Base of the entity tables that list rows by a query.</summary>
    public abstract class ListedEntitySet<TItem> : EntitySet<TItem>
        where TItem : EntityItem
    {
        internal ListedEntitySet(StandInConnection connection, short mandant, string table, params string[] keys)
            : base(connection, mandant, table, keys)
        {
        }

        /// <summary>Reads the rows matching the query.</summary>
        public IList<TItem> GetList(QueryParameterList parameters) => List(parameters);
    }

    /// <summary>Base of the entity rows: remembers the table, the key columns and whether the row is new.</summary>
    public abstract class EntityItem
    {
        private StandInConnection _connection;
        private string _table;
        private string[] _keys;
        private bool _isNew;
        private UserDefinedFieldValueCollection _fields;

        internal UserDefinedFieldValueCollection Fields() => _fields;

        internal void Attach(StandInConnection connection, string table, string[] keys, Dictionary<string, object> row, bool isNew)
        {
            _connection = connection;
            _table = table;
            _keys = keys;
            _isNew = isNew;
            _fields = new UserDefinedFieldValueCollection(table, connection, row);
        }

        internal void Write(string numberedProperty = null)
        {
            var property = numberedProperty == null ? null : GetType().GetProperty(numberedProperty);
            if (_isNew && property != null && Convert.ToInt32(property.GetValue(this), CultureInfo.InvariantCulture) == 0)
            {
                property.SetValue(this, _connection.NextId(_table, numberedProperty, (short)GetType().GetProperty("Mandant").GetValue(this)));
            }

            _connection.Save(_table, this, _keys, _isNew);
            _fields.Write(_table, _connection, _keys, StandInConnection.KeyValues(this, _keys));
            _isNew = false;
        }

        internal void Remove() => _connection.Delete(_table, this, _keys);
    }

    public class AdressenEntities : EntitySet<AdressenItem>
    {
        internal AdressenEntities(StandInConnection connection, short mandant)
            : base(connection, mandant, "KHKAdressen", "Adresse", "Mandant")
        {
        }

        /// <summary>Reads an address (null when missing).</summary>
        public AdressenItem GetItem(int adresse, short mandant) => Get(adresse, mandant);

        /// <summary>Creates a new (unsaved) address.</summary>
        public AdressenItem CreateItem() => New(new AdressenItem { Mandant = Mandant });
    }

    public class AdressenItem : EntityItem
    {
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
        public UserDefinedFieldValueCollection UserDefinedFields => Fields();

        /// <summary>Inserts (numbering a new address) or updates the address.</summary>
        public SaveResult TrySave(EntitySaveOptions options) => SaveResult.Run(() => Write(nameof(Adresse)));
    }

    public class KontokorrentEntities : EntitySet<KontokorrentItem>
    {
        internal KontokorrentEntities(StandInConnection connection, short mandant)
            : base(connection, mandant, "KHKKontokorrent", "Kto", "Mandant")
        {
        }

        /// <summary>Reads an account (null when missing).</summary>
        public KontokorrentItem GetItem(string kto, short mandant) => Get(kto, mandant);

        /// <summary>Creates a new (unsaved) account.</summary>
        public KontokorrentItem CreateItem() => New(new KontokorrentItem { Mandant = Mandant });
    }

    public class KontokorrentItem : EntityItem
    {
        internal KontokorrentItem()
        {
        }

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
        public UserDefinedFieldValueCollection UserDefinedFields => Fields();

        /// <summary>Inserts or updates the account.</summary>
        public SaveResult TrySave() => SaveResult.Run(() => Write());
    }

    public class ZahlungskonditionenEntities : EntitySet<ZahlungskonditionenItem>
    {
        internal ZahlungskonditionenEntities(StandInConnection connection, short mandant)
            : base(connection, mandant, "KHKZahlungskonditionen", "Zahlungskond")
        {
        }

        /// <summary>Reads a payment term (null when missing).</summary>
        public ZahlungskonditionenItem GetItem(string zahlungskond) => Get(zahlungskond);
    }

    public class ZahlungskonditionenItem : EntityItem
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

    public class ArtikelVariantenEntities : EntitySet<ArtikelVariantenItem>
    {
        internal ArtikelVariantenEntities(StandInConnection connection, short mandant)
            : base(connection, mandant, "KHKArtikelVarianten", "Artikelnummer", "Mandant", "AuspraegungID")
        {
        }

        /// <summary>Reads a variant (null when missing).</summary>
        public ArtikelVariantenItem GetItem(string artikelnummer, short mandant, int auspraegungId) => Get(artikelnummer, mandant, auspraegungId);
    }

    public class ArtikelVariantenItem : EntityItem
    {
        internal ArtikelVariantenItem()
        {
        }

        public decimal? UmrechnungsfaktorVPVK { get; set; }
        public decimal LetzterEKValue => LetzterEK ?? 0m;
        public decimal MittlererEKValue => MittlererEK ?? 0m;
        public decimal KalkulatorischerEKValue => KalkulatorischerEK ?? 0m;

        internal decimal? LetzterEK { get; set; }
        internal decimal? MittlererEK { get; set; }
        internal decimal? KalkulatorischerEK { get; set; }
    }

    public class DruckbelegeEntities : EntitySet<DruckbelegeItem>
    {
        internal DruckbelegeEntities(StandInConnection connection, short mandant)
            : base(connection, mandant, "KHKDruckbelege", "Druckbeleg", "Typ")
        {
        }

        /// <summary>Reads a print document (null when missing).</summary>
        public DruckbelegeItem GetItem(short druckbeleg, short erfassungsart) => Get(druckbeleg, erfassungsart);
    }

    public class DruckbelegeItem : EntityItem
    {
        internal DruckbelegeItem()
        {
        }

        public string Report { get; set; }
        public string Bezeichnung { get; set; }
        public string PartnerId { get; set; }
        public string LoesungId { get; set; }
    }

    public class DruckbelegeKennzeichenEntities : ListedEntitySet<DruckbelegeKennzeichenItem>
    {
        internal DruckbelegeKennzeichenEntities(StandInConnection connection, short mandant)
            : base(connection, mandant, "KHKDruckbelegeKennzeichen", "BelID", "Druckbeleg", "Mandant", "Typ", "Druckindex", "BerichtName")
        {
        }

        /// <summary>Reads one queue row (null when missing).</summary>
        public DruckbelegeKennzeichenItem GetItem(int belId, short druckbeleg, short mandant, short typ, short druckindex, string berichtName) =>
            Get(belId, druckbeleg, mandant, typ, druckindex, berichtName);

        /// <summary>Creates a new (unsaved) queue row.</summary>
        public DruckbelegeKennzeichenItem Create(int belId, short druckbeleg, short mandant, short typ, short druckindex, string berichtName) =>
            New(new DruckbelegeKennzeichenItem { BelID = belId, Druckbeleg = druckbeleg, Mandant = mandant, Typ = typ, Druckindex = druckindex, BerichtName = berichtName });
    }

    public class DruckbelegeKennzeichenItem : EntityItem
    {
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

        public short DruckkennzeichenValue => Druckkennzeichen ?? 0;

        public short? Exemplare { get; set; }

        public int ExemplareValue => Exemplare ?? 0;

        public string Mitarbeiter { get; set; }
        public bool Warten { get; set; }

        public void Delete() => Remove();

        /// <summary>Inserts or updates the row.</summary>
        public void Save() => Write();
    }

    public class DruckprozesseDruckbelegeEntities : ListedEntitySet<DruckprozesseDruckbelegeItem>
    {
        internal DruckprozesseDruckbelegeEntities(StandInConnection connection, short mandant)
            : base(connection, mandant, "KHKDruckprozesseDruckbelege")
        {
        }
    }

    /// <summary>A classic print process row.</summary>
    public class DruckprozesseDruckbelegeItem : EntityItem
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

    public class DruckprozesseDruckbelege2Entities : ListedEntitySet<DruckprozesseDruckbelege2Item>
    {
        internal DruckprozesseDruckbelege2Entities(StandInConnection connection, short mandant)
            : base(connection, mandant, "KHKDruckprozesseDruckbelege2")
        {
        }
    }

    /// <summary>An extended print process row.</summary>
    public class DruckprozesseDruckbelege2Item : EntityItem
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

    public class OpNebensatzItem
    {
        public bool IstZahlung { get; set; }
        public decimal ZahlungValue { get; set; }
    }
}
