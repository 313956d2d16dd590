/*
 * Write-side repository contract for one model type; insert, update, update-or-insert and delete
 * each take a model and return a bool.
 */
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Models;
using System.Runtime.InteropServices;

namespace jalteza.Common.Data.Interfaces
{
    [ComVisible(false)]
    public interface IChangeableRepository<TModel>
        where TModel : class, IModel
    {
        #region Methods

        bool Insert(TModel model);
        bool Update(TModel model);
        bool UpdateOrInsert(TModel model);
        bool Delete(TModel model);

        #endregion
    }
}
