/*
 * Generic write-side repository for IModel classes; each of its four write operations returns a
 * bool.
 */
using System.Runtime.InteropServices;
using jalteza.Common.Models;

namespace jalteza.Common.DataAccess.Interfaces
{
	[ComVisible(false)]
	public interface IChangeableRepository<TModel>
		where TModel : class, IModel
	{
		bool Insert(TModel model);
		bool Update(TModel model);
		bool UpdateOrInsert(TModel model);
		bool Delete(TModel model);
	}
}
