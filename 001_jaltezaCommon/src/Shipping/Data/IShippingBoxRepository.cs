/*
 * Read access to shipping boxes, either the full list or one by id.
 */
using jalteza.Common.Shipping.Model;
using System.Collections.Generic;

namespace jalteza.Common.Shipping.Data
{
    public interface IShippingBoxRepository
    {
        IList<ShippingBox> GetShippingBoxes();

        ShippingBox GetShippingBox(int id);
    }
}
