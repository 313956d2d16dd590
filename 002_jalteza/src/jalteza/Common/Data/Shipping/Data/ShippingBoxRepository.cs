/*
 * Reads the current client's shipping box definitions and converts the entities to ShippingBox
 * models through the base class's EntityModelConverter.
 */
namespace jalteza.Common.Data.Shipping.Data
{
    using System.Collections.Generic;

    using AutoMapper;

    using Common.Shipping.Data;
    using Common.Shipping.Model;

    internal class ShippingBoxRepository : RepositoryBase<ShippingBox, Common.Data.Shipping.Entities.ShippingBox>, IShippingBoxRepository
    {
        public ShippingBoxRepository(IClientContext clientContext, IMappingEngine mappingEngine)
            : base(clientContext, mappingEngine)
        {
        }

        public IList<ShippingBox> GetShippingBoxes()
        {
            // Only active boxes of the current client are listed.
            var entities = ClientContext.DataContext.GetResultList<Common.Data.Shipping.Entities.ShippingBox>(sb => sb.ClientId == ClientContext.ClientId && sb.Active);
            return EntityModelConverter.GetModelList(entities);
        }

        public ShippingBox GetShippingBox(int id)
        {
            // This lookup by id ignores Active, so an inactive box can still be fetched directly.
            var entity = ClientContext.DataContext.GetResult<Common.Data.Shipping.Entities.ShippingBox>(sb => sb.ClientId == ClientContext.ClientId && sb.Id == id);
            return EntityModelConverter.EntityToModel(entity);
        }
    }
}
