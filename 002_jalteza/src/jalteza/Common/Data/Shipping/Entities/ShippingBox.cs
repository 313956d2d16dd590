/*
 * Maps one row of LBSysShippingBox: a box with its barcode, dimensions, default weight and tare
 * weight. ShippingBoxRepository reads these rows per client and converts them to the ShippingBox
 * model.
 */
namespace jalteza.Common.Data.Shipping.Entities
{
    using Common.Data.Attributes;
    using Common.Data.Interfaces;

    [Table("LBSysShippingBox")]
    internal class ShippingBox : IEntity
    {
        /// <summary>
        /// Id and ClientId together form the key.
        /// </summary>
        [Key]
        [Column("Id")]
        [Tan("LBSysShippingBox")]
        public int Id { get; set; }

        [Key]
        [Column("Mandant")]
        public short ClientId { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Barcode")]
        public string Barcode { get; set; }

        [Column("Length")]
        public decimal Length { get; set; }

        [Column("Width")]
        public decimal Width { get; set; }

        [Column("Height")]
        public decimal Height { get; set; }

        [Column("DefaultWeight")]
        public decimal DefaultWeight { get; set; }

        [Column("TareWeight")]
        public decimal TareWeight { get; set; }

        /// <summary>
        /// GetShippingBoxes returns only boxes whose Active flag is set, while a lookup by id
        /// ignores this flag.
        /// </summary>
        [Column("Aktiv")]
        public bool Active { get; set; }
    }
}
