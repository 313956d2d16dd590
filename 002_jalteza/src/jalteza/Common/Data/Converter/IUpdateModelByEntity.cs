/*
 * Contract that copies entity state onto an existing model; contravariant parameters let an
 * implementation for base types serve derived types.
 */
using System;
using System.Runtime.InteropServices;

using jalteza.Common.Data.Interfaces;
using jalteza.Common.Models;

namespace jalteza.Common.Data.Converter
{
    [ComVisible(false)]
    public interface IUpdateModelByEntity<in TModel, in TEntity>
        where TModel : class, IModel
        where TEntity : class, IEntity {
        #region Methods

        void UpdateModel(TEntity source, TModel model);

        #endregion
    }
}
