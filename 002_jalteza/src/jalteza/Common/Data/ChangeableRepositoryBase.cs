using System;
using System.Runtime.InteropServices;
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Models;

namespace jalteza.Common.Data
{
    /// <summary>
    /// Defines a repository base class extended by update, insert, updateOrInsert and Delete functionality.
    /// </summary>
    /// <typeparam name="TModel">The type of the model.</typeparam>
    /// <typeparam name="TEntity">The type of the stored entity.</typeparam>
    [ComVisible(false)]
    public abstract class ChangeableRepositoryBase<TModel, TEntity> : RepositoryBase<TModel, TEntity>, IChangeableRepository<TModel>
        where TModel : class, IModel
        where TEntity : class, IEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeableRepositoryBase{TModel, TEntity}"/> class.
        /// </summary>
        /// <param name="clientContext">The client context.</param>
        /// <param name="mappingEngine">The mapping engine.</param>
        protected ChangeableRepositoryBase(IClientContext clientContext, AutoMapper.IMappingEngine mappingEngine)
            : base(clientContext, mappingEngine)
        {
        }

        /// <summary>
        /// Inserts the model by the clientContext.
        /// </summary>
        /// <param name="model">the model to save.</param>
        public bool Insert(TModel model)
        {
            // The data context works on entities, so the model is converted first.
            var entity = EntityModelConverter.ModelToEntity(model);
            bool insert = ClientContext.DataContext.Insert(entity);
            // Copies values set during the write, such as generated keys, back into the caller's
            // model, but only when the converter supports it.
            TryUpdateModel(model, entity);
            return insert;
        }

        /// <summary>
        /// Updates this instance by the clientContext.
        /// </summary>
        public bool Update(TModel model)
        {
            var entity = EntityModelConverter.ModelToEntity(model);
            bool update = ClientContext.DataContext.Update(entity);
            // The model refresh runs after the write, so values set by the data context reach the
            // caller.
            TryUpdateModel(model, entity);
            return update;
        }

        /// <summary>
        /// Updates or Inserts this instance by the clientContext.
        /// </summary>
        public bool UpdateOrInsert(TModel model)
        {
            var entity = EntityModelConverter.ModelToEntity(model);
            bool updateOrInsert = ClientContext.DataContext.UpdateOrInsert(entity);
            TryUpdateModel(model, entity);
            return updateOrInsert;
        }

        /// <summary>
        /// Deletes this instance of the clientContext.
        /// </summary>
        public bool Delete(TModel model)
        {
            // Delete does not refresh the model, since there is nothing to copy back.
            var entity = EntityModelConverter.ModelToEntity(model);
            return ClientContext.DataContext.Delete(entity);
        }

        private void TryUpdateModel(TModel model, TEntity entity)
        {
            // Converters that do not implement IUpdateModelByEntity leave the model unchanged.
            if (EntityModelConverter is Converter.IUpdateModelByEntity<TModel, TEntity> updateModel)
                updateModel.UpdateModel(entity, model);
        }
    }
}
