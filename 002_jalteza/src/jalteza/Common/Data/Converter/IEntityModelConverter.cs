/*
 * Contract converting entities to models one at a time, as lists or as paged results, and
 * converting models back to entities.
 */
using jalteza.Common.Data.Interfaces;
using jalteza.Common.DataAccess;
using jalteza.Common.Models;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace jalteza.Common.Data.Converter
{
    [ComVisible(false)]
    public interface IEntityModelConverter<TModel, TEntity>
        where TModel : class, IModel
        where TEntity : class, IEntity
    {
        #region Methods

        TModel EntityToModel(TEntity entity);
        List<TModel> GetModelList(List<TEntity> entities);
        PagedResult<TModel> GetPagedModelResult(PagedResult<TEntity> pagedEntities);
        /// <summary>
        /// Accepts any IModel, not only TModel, so callers holding just the base interface can
        /// convert.
        /// </summary>
        TEntity ModelToEntity(IModel model);

        #endregion
    }
}
