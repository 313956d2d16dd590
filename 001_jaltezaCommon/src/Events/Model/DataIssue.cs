using System;
using jalteza.Common.Models;
using jalteza.DataIssue.Resources;

namespace jalteza.Common.Events.Model
{
    /// <summary>
    /// A datenmanagement issue
    /// </summary>
    public class DataIssue : IModel
    {
        /// <summary>
        /// Backing field, so that the setter can reject null. It stays null for instances made by
        /// the internal parameterless constructor until it is set.
        /// </summary>
        private string _category;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataIssue"/>.
        /// </summary>
        internal DataIssue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataIssue"/>.
        /// </summary>
        /// <param name="clientId">Der Mandant, der das Datenmanagement ausgelöst hat</param>
        /// <param name="module">Das Modul, das das Datenmanagement ausgelöst hat</param>
        /// <param name="internalCategory">Ein Kategoriename</param>
        /// <param name="internalReferenceKey">Der Referenzschlüssel, der dieses Datenmanagement eindeutig identifiziert</param>
        /// <param name="category">Der Kategoriename</param>
        public DataIssue(short clientId, Modules module, string internalCategory, InternalReferenceKey internalReferenceKey, string category)
        {
            ClientId = clientId;
            Module = module;
            // Any string is accepted here. The enum overload passes the enum member name, and its
            // display name becomes Category.
            InternalCategory = internalCategory;
            // A null key throws before Category is assigned.
            InternalReferenceKey = internalReferenceKey ?? throw new ArgumentNullException("internalReferenceKey");
            // Goes through the setter, so a null category throws ArgumentNullException named
            // "Category".
            Category = category;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataIssue"/>.
        /// </summary>
        /// <param name="clientId">Der Mandant, der das Datenmanagement ausgelöst hat</param>
        /// <param name="module">Das Modul, das das Datenmanagement ausgelöst hat</param>
        /// <param name="internalCategory">Eine der vom Datenmanagement definierte Kategorien</param>
        /// <param name="internalReferenceKey">Der Referenzschlüssel, der dieses Datenmanagement eindeutig identifiziert</param>
        public DataIssue(short clientId, Modules module, Category internalCategory, InternalReferenceKey internalReferenceKey)
            : this(clientId, module, internalCategory.ToString(), internalReferenceKey, internalCategory.GetDisplayName())
        {
        }

        /// <summary>
        /// Der Mandant, der das Datenmanagement ausgelöst hat
        /// </summary>
        public short ClientId { get; internal set; }

        /// <summary>
        /// Das Modul, das das Datenmanagement ausgelöst hat
        /// </summary>
        public Modules Module { get; internal set; }

        /// <summary>
        /// Der Name der internen Kategorie
        /// </summary>
        public string InternalCategory { get; internal set; }

        /// <summary>
        /// Der Referenzschlüssel, der dieses Datenmanagement eindeutig identifiziert
        /// </summary>
        public InternalReferenceKey InternalReferenceKey { get; internal set; }

        /// <summary>
        /// Der Name einer definierten Kategorie
        /// </summary>
        public string Category { get { return _category; } internal set { _category = value ?? throw new ArgumentNullException("Category"); } }

        /// <summary>
        /// Der Referenztyp
        /// </summary>
        public string ReferenceType { get; set; }

        /// <summary>
        /// Die laufende Referenznummer
        /// </summary>
        public string Reference { get; set; }

        /// <summary>
        /// Ein Beschreibungstext
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Das Datum, an dem das Datenmanagement erstellt wurde
        /// </summary>
        public DateTime CreationDate { get; internal set; }

        /// <summary>
        /// Das Datum der letzen Änderung
        /// </summary>
        public DateTime LastUpdateDate { get; internal set; }

        /// <summary>
        /// Die Anzahl der Änderunge
        /// </summary>
        public int UpdateCount { get; internal set; }

        /// <summary>
        /// Der Schweregrad
        /// </summary>
        public SeverityType Severity { get; set; }
    }
}
