/*
 * Abstract source of ShippingClassQuery objects; subclasses choose the concrete query and so its
 * SQL.
 */
using System.Data.Common;
using jalteza.Common.DataAccess;

namespace jalteza.Common.ShippingCostsCalculation
{
    internal abstract class ShippingClassRepository : Base<ShippingClassRepository>
    {
        public abstract ShippingClassQuery CreateQuery(DbConnection connection, short clientId, int shippingClassId,
                                                       string currencyCode, decimal quantity, decimal amount,
                                                       decimal weight);

        public static bool TryExecuteQuery(ShippingClassQuery query, out ShippingClassDetailCollection shippingClassData)
        {
            shippingClassData = query.Execute();
            // Success means at least one row, because Execute returns null when the reader has
            // none.
            return shippingClassData != null;
        }
    }
}
