/*
 * Loads and saves shipping info records, fetched singly by id or as a list per document id.
 */
using jalteza.Common.Shipping.Model;
using System.Collections.Generic;

namespace jalteza.Common.Shipping.Data
{
    public interface IShippingInfoRepository
    {
        ShippingInfo Get(int id);
        IList<ShippingInfo> GetByDocumentId(int documentId);
        void Save(ShippingInfo shippingInfo);
    }
}
