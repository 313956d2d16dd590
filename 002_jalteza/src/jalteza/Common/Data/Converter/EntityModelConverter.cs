using jalteza.Common.Data.Interfaces;
using jalteza.Common.DataAccess;
using jalteza.Common.Models;
using AutoMapper;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace jalteza.Common.Data.Converter
{
    /// <summary>
    /// Defines methods for converting between business models and data entities, and converting
    /// data entities to models.
    /// </summary>
    /// <typeparam name="TModel">
    /// The type of the business model.
    /// </typeparam>
    /// <typeparam name="TEntity">
    /// The type of the data entity. The data entity is always related to the business model 
    /// and must be inherited from <see cref="IEntity"/>.
    /// </typeparam>
    [ComVisible(false)]
    public partial class EntityModelConverter<TModel, TEntity> : IEntityModelConverter<TModel, TEntity>, IUpdateModelByEntity<TModel, TEntity>
        where TModel : class, IModel
        where TEntity : class, IEntity
    {
        private readonly IMappingEngine _mappingEngine;

        /// <summary>
        /// Initializes an instance of the converter.
        /// </summary>
        /// <param name="mappingEngine">The mapping engine to use.</param>
        public EntityModelConverter(IMappingEngine mappingEngine)
        {
            _mappingEngine = mappingEngine;
        }

        /// <summary>
        /// Gets a generic input <paramref name="entity"/> and maps it to an instance of <see cref="TModel"/>.
        /// </summary>
        /// <param name="entity">A data entity to be mapped to <see cref="TModel"/>.</param>
        /// <returns>A <see cref="TModel"/> representation of the <paramref name="entity"/>.</returns>
        public TModel EntityToModel(TEntity entity)
        {
            // DynamicMap maps by the given types at runtime, with no map needing to be registered
            // in advance.
            return _mappingEngine.DynamicMap<TEntity, TModel>(entity);
        }

        /// <summary>
        /// Gets a paged list of business model <see cref="TModel"/> given a list of data entities
        /// of type <see cref="TEntity"/>.
        /// </summary>
        /// <param name="pagedEntities">List of <see cref="TEntity"/> to be mapped to <see cref="IPagedModel"/>.</param>
        /// <returns>Paged list of business models <see cref="IPagedModel"/>.</returns>
        public PagedResult<TModel> GetPagedModelResult(PagedResult<TEntity> pagedEntities)
        {
            // Keeps the source page number and page size; only the items are converted.
            return new PagedResult<TModel>(GetModelList(pagedEntities.Result),
                new PagingParameter(pagedEntities.CurrentPageNumber, pagedEntities.CurrentPageSize));
        }

        public TEntity ModelToEntity(IModel model)
        {
            // The cast throws InvalidCastException if the model is not a TModel.
            return _mappingEngine.DynamicMap<TModel, TEntity>((TModel)model);
        }

        public void UpdateModel(TEntity source, TModel model)
        {
            // Copies the entity's values onto the existing model instance in place, keeping its
            // identity.
            _mappingEngine.DynamicMap(source, model);
        }

    }
}
