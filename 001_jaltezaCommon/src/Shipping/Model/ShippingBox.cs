/*
 * Holds one client's shipping box as a plain model for the repositories: barcode, three measures,
 * a default and a tare weight, and an active flag. It has no logic of its own.
 */
using jalteza.Common.Models;

namespace jalteza.Common.Shipping.Model
{
    /// <summary>
    /// A shipping box with its measures and weights.
    /// </summary>
    public class ShippingBox : IModel
    {
        public int Id { get; set; }

        public short ClientId { get; set; }

        public string Description { get; set; }

        public string Barcode { get; set; }

        public decimal Length { get; set; }

        public decimal Width { get; set; }

        public decimal Height { get; set; }

        public decimal DefaultWeight { get; set; }

        public decimal TareWeight { get; set; }

        public bool Active { get; set; }
    }
}
