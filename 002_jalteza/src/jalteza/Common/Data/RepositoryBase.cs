/*
 * Abstract base for repositories that pair a business model with a data entity. The constructor
 * stores the client context and mapping engine, then builds an EntityModelConverter over that same
 * engine for subclasses to use.
 */
using jalteza.Common.Data.Converter;
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Models;
using AutoMapper;
using System.Runtime.InteropServices;

namespace jalteza.Common.Data
{
    [ComVisible(false)]
    public abstract class RepositoryBase<TModel, TEntity>
        where TModel : class, IModel
        where TEntity : class, IEntity
    {
        public IClientContext ClientContext { get; set; }
        protected IEntityModelConverter<TModel, TEntity> EntityModelConverter { get; set; }
        protected IMappingEngine MappingEngine { get; set; }

        protected RepositoryBase(IClientContext clientContext, IMappingEngine mappingEngine)
        {
            ClientContext = clientContext;
            MappingEngine = mappingEngine;
            EntityModelConverter = new EntityModelConverter<TModel, TEntity>(MappingEngine);
        }
    }
}
