/*
 * Supplies the SQL Server form of the shipping class query: the repository builds a query from the
 * client, class, currency and quantities. The query's three overrides each add to the same
 * CommandText, giving SELECT, then WHERE with its parameters, then ORDER BY. The SQL is only valid
 * when they run in that order.
 */
using System.Data.Common;
using jalteza.Common.DataAccess.Extensions;

namespace jalteza.Common.ShippingCostsCalculation.Sql
{
    /// <summary>
    /// Creates the shipping class queries for SQL Server.
    /// </summary>
    internal class ShippingClassRepository : global::jalteza.Common.ShippingCostsCalculation.ShippingClassRepository
    {
        public override global::jalteza.Common.ShippingCostsCalculation.ShippingClassQuery CreateQuery(DbConnection connection, short clientId, int shippingClassId,
                                                       string currencyCode, decimal quantity, decimal amount,
                                                       decimal weight)
        {
            return new ShippingClassQuery(connection, clientId, shippingClassId, currencyCode, quantity, amount, weight);
        }
    }

    /// <summary>
    /// Reads the rates of a shipping class (LBVersandklassenZuordnung) for the client and currency
    /// whose minimum quantity is reached; the highest minimum quantity comes first, so it wins for
    /// each payment condition, shipper and shipping type.
    /// </summary>
    internal class ShippingClassQuery : global::jalteza.Common.ShippingCostsCalculation.ShippingClassQuery
    {
        public ShippingClassQuery(DbConnection connection, short clientId, int shippingClassId,
            string currencyCode, decimal quantity, decimal amount, decimal weight)
            : base(connection, clientId, shippingClassId, currencyCode, quantity, amount, weight)
        {
        }

        protected override void InitSelectCommandText(DbCommand command)
        {
            // ISNULL turns a missing price, extra cost or surcharge id into 0, so readers always
            // get a number. READUNCOMMITTED reads without waiting for locks and may see rows that
            // are not yet committed.
            command.CommandText = "SELECT Zahlungskond, ISNULL(Preis, 0) AS Preis, ISNULL(Zusatzkosten, 0) AS Zusatzkosten, Versand, Lieferbedingung, ISNULL(ZuschlagID, 0) AS ZuschlagID, IstStandard " +
                "FROM LBVersandklassenZuordnung WITH(READUNCOMMITTED)";
        }

        protected override void AddStandardCondition(DbCommand command)
        {
            // A row whose WKz is NULL matches any currency. With rows for AbMenge 0, 10 and 50 and
            // a quantity of 20, the rows for 0 and 10 match.
            command.CommandText += " WHERE Mandant=@ClientId AND Versandklasse=@ShippingClassId AND (WKz IS NULL OR WKz=@CurrencyCode) AND AbMenge<=@Quantity";
            command.AppendInt16Parameter("ClientId", ClientId);
            // The class id is sent as text of up to 20 characters. Invariant formatting keeps it
            // to plain digits, so 1234 becomes "1234".
            command.AppendStringParameter("ShippingClassId", 20, ShippingClassId.ToString(System.Globalization.CultureInfo.InvariantCulture));
            command.AppendStringParameter("CurrencyCode", 3, CurrencyCode);
            command.AppendDecimalParameter("Quantity", Quantity);
        }

        protected override void AddOrderBy(DbCommand command)
        {
            command.CommandText += " ORDER BY AbMenge DESC";
        }
    }
}
