/*
 * Resolves a tracking link template for a tracking number. It takes the query text from the
 * subclass, runs it for the current client, and picks the most specific matching configuration. If
 * none matches, it falls back to the platform tracking link from the property manager. Subclasses
 * supply only the SQL text through GetSearchByPrefixCommand.
 */
namespace jalteza.Common.Data.Shipping.Data
{
    using System.Linq;

    using Common.Data.Shipping.Entities;
    using Common.Shipping.Data;
    using Common.Shipping.Model;

    internal abstract class TrackingLinkRepository : ITrackingLinkRepository
    {
        protected TrackingLinkRepository(IClientContext clientContext)
        {
            this.ClientContext = clientContext;
        }

        protected IClientContext ClientContext { get; }

        public TrackingLinkTemplate Search(string trackingNumber, string language)
        {
            return this.Search(trackingNumber, language, countryOfDelivery: null);
        }

        /// <summary>
        /// A matching configuration takes precedence over the platform link. When there is neither
        /// a match nor a non-empty platform link, the method returns null.
        /// </summary>
        public TrackingLinkTemplate Search(string trackingNumber, string language, string countryOfDelivery)
        {
            var configuration = this.SearchByPrefix(trackingNumber, language, countryOfDelivery);

            if (configuration != null)
            {
                return new TrackingLinkTemplate(configuration.Description, configuration.TrackingLink);
            }

            var trackingLink = this.ClientContext.PropertyManager.Plattform.TrackingLink;

            // When the fallback comes from the platform setting, the template has no description.
            if (!string.IsNullOrEmpty(trackingLink))
            {
                return new TrackingLinkTemplate(description: null, trackingLink: trackingLink);
            }

            return null;
        }

        protected abstract string GetSearchByPrefixCommand();

        private TrackingLinkConfiguration SearchByPrefix(string trackingNumber, string language, string countryOfDelivery)
        {
            string command = this.GetSearchByPrefixCommand();

            // The longest prefix wins; for 1Z99, prefix 1Z9 beats 1Z. Ties are then broken by
            // language and by country, both in descending ordinal order. Because '-' and '*' sort
            // below digits and letters, a specific value such as DE is ranked ahead of '-1' or
            // '*'.
            return this.ClientContext.DataContext
                       .GetResultList<TrackingLinkConfiguration>(command, new { this.ClientContext.ClientId, TrackingNumber = trackingNumber, language, countryOfDelivery })
                       .OrderByDescending(c => c.TrackingNumberPrefix.Length)
                       .ThenByDescending(c => c.Language, System.StringComparer.Ordinal)
                       .ThenByDescending(c => c.CountryOfDelivery, System.StringComparer.Ordinal)
                       .FirstOrDefault();
        }
    }
}
