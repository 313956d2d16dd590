using System.Collections.Generic;
using System.Linq;

namespace jalteza.Common.Data.Converter
{
    public partial class EntityModelConverter<TModel, TEntity>
    {
        /// <summary>
        /// Maps every entity of the list to a model, in order; null gives an empty list.
        /// </summary>
        public List<TModel> GetModelList(List<TEntity> entities)
        {
            return entities?.Select(EntityToModel).ToList() ?? new List<TModel>();
        }
    }
}
