/*
 * Internal entity for one row of LBVersandgebiete. The key pairs Id with ClientId, so the same Id
 * can appear under different clients.
 */
using jalteza.Common.DataAccess.Attributes;
using jalteza.Common.DataAccess.Interfaces;
using System;

namespace jalteza.Common.DataAccess.Entities
{
    [Table("LBVersandgebiete")]
    internal class LBVersandgebiete : IEntity
    {
        [Key]
        [Column("Id")]
        public int Id { get; set; }

        /// <summary>
        /// The Column attribute maps Region to the Gebiet column, because the two names differ.
        /// </summary>
        [Column("Gebiet")]
        public string Region { get; set; }

        [Key]
        [Column("Mandant")]
        public short ClientId { get; set; }

        [Column("Bezeichnung")]
        public string Description { get; set; }

        [Column("Infotext")]
        public string Infotext { get; set; }

        [Column("Memo")]
        public string Memo { get; set; }

        /// <summary>
        /// Active maps the Aktiv column as a bool that cannot be null.
        /// </summary>
        [Column("Aktiv")]
        public bool Active { get; set; }

        [Column("CD")]
        public DateTime CD { get; set; }
    }
}
