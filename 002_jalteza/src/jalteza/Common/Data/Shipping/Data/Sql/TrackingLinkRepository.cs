/*
 * Supplies the SQL Server query that the base TrackingLinkRepository runs to find the current
 * client's tracking link rows whose prefix begins the tracking number.
 */
namespace jalteza.Common.Data.Shipping.Data.Sql
{
    using Common.Data.Shipping.Entities;

    internal class TrackingLinkRepository : Shipping.Data.TrackingLinkRepository
    {
        public TrackingLinkRepository(IClientContext clientContext)
            : base(clientContext)
        {
        }

        protected override string GetSearchByPrefixCommand()
        {
            // A tracking number of 1Z99 matches both prefix 1Z and prefix 1Z9. Rows with Language
            // '-1' or CountryOfDelivery '*' match any input. With a null country, only '*' rows
            // match.
            return ClientContext.DataContext.GetSelectCommand<TrackingLinkConfiguration>()
                   + " WHERE [Mandant] = @ClientId "
                   + "  AND @TrackingNumber LIKE [TrackingNumberPrefix] + '%' "
                   + "  AND [Language] IN (@Language, '-1') "
                   + "  AND [CountryOfDelivery] IN (@CountryOfDelivery, '*')";
        }
    }
}
