/*
 * Fetches the logos for an item number, with optional variation id, country and language code that
 * all default to null, or one item logo by id.
 */
using System.Collections.Generic;
using jalteza.Common.Logos.Model;

namespace jalteza.Common.Logos.Data
{
    public interface IItemLogoRepository
    {
        IList<ItemLogo> GetItemLogos(
            string itemNumber,
            int? variationId = null,
            string countryCode = null,
            string languageCode = null);

        ItemLogo GetItemLogo(int id);
    }
}
