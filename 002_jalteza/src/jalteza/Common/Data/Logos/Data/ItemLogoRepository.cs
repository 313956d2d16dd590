/*
 * Loads the logos assigned to an item for the current client and keeps the most specific ones.
 * Rows are queried by client, item number and any given variation, country and language, each
 * together with its wildcard: variation 0, or "*" for country and language. Wildcard rows are then
 * dropped wherever a specific match exists. The rows are mapped to ItemLogo objects whose Logo
 * holds only an id, and AllocateLogoData swaps those for full logos with one ILogoRepository call.
 */
using AutoMapper;
using jalteza.Common.Data.Extensions;
using jalteza.Common.Data.Logos.Entities;
using jalteza.Common.Logos.Data;
using jalteza.Common.Logos.Model;
using jalteza.Common.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

// ReSharper disable once CheckNamespace
namespace jalteza.Common.Data.Logos.Data
{
    internal class ItemLogoRepository : IItemLogoRepository
    {
        private readonly IClientContext _clientContext;
        private readonly IMappingEngine _mappingEngine;
        private readonly ILogoRepository _logoRepository;

        /// <summary>
        /// Read from the context on every access, not cached.
        /// </summary>
        private int ClientId => _clientContext.ClientId;

        public ItemLogoRepository(IClientContext clientContext, IMappingEngine mappingEngine,
            ILogoRepository logoRepository)
        {
            _clientContext = clientContext;
            _mappingEngine = mappingEngine;
            _logoRepository = logoRepository;
        }

        public static void AddMapping(ModuleProfile moduleProfile)
        {
            // The mapped Logo carries only LogoId, so AllocateLogoData must run after mapping to
            // fill in the rest.
            moduleProfile.CreateMap<ItemLogoEntity, ItemLogo>()
                 .ForMember(itemLogo => itemLogo.Logo, opts => opts.MapFrom(src => new Logo {Id = src.LogoId}));
        }

        public IList<ItemLogo> GetItemLogos(string itemNumber, int? variationId, string countryCode,
            string languageCode)
        {
            // A null or empty item number returns an empty list without querying.
            if (String.IsNullOrEmpty(itemNumber))
            {
                return new List<ItemLogo>();
            }

            var itemLogoData = GetMatchingItemLogoData(itemNumber, variationId,
                countryCode, languageCode);

            var itemLogos = _mappingEngine.Map<List<ItemLogo>>(itemLogoData);

            AllocateLogoData(itemLogos);

            return itemLogos;
        }

        private List<ItemLogoEntity> GetMatchingItemLogoData(string itemNumber, int? variationId, string countryCode,
            string languageCode)
        {
            // A null variation, country or language leaves that dimension unfiltered. Otherwise In
            // receives the requested value together with its wildcard.
            Expression<Func<ItemLogoEntity, bool>> filter = (entity =>
                   entity.ClientId == ClientId &&
                   entity.ItemNumber == itemNumber &&
                   (variationId == null || entity.VariationId.In(variationId.Value, 0)) &&
                   (countryCode == null || entity.CountryCode.In(countryCode, "*")) &&
                   (languageCode == null || entity.LanguageCode.In(languageCode, "*")));

            var itemLogoEntities = _clientContext.DataContext.GetResultList(filter).ToList();

            // Each dimension is pruned on its own. Example: for variation 7 with rows of variation
            // 7 and 0, only the rows for 7 remain. With no row for 7, the rows for 0 stay as the
            // fallback. Asking for 0 or "*" skips pruning.
            if (variationId != null && variationId != 0 && itemLogoEntities.Exists(itemLogo => itemLogo.VariationId == variationId))
            {
                itemLogoEntities.RemoveAll(itemLogo => itemLogo.VariationId == 0);
            }

            if (countryCode != null && countryCode != "*" && itemLogoEntities.Exists(itemLogo => itemLogo.CountryCode == countryCode))
            {
                itemLogoEntities.RemoveAll(itemLogo => itemLogo.CountryCode == "*");
            }

            if (languageCode != null && languageCode != "*" && itemLogoEntities.Exists(itemLogo => itemLogo.LanguageCode == languageCode))
            {
                itemLogoEntities.RemoveAll(itemLogo => itemLogo.LanguageCode == "*");
            }

            return itemLogoEntities.OrderBy(logoEntity => logoEntity.Id).ToList();
        }

        private void AllocateLogoData(List<ItemLogo> itemLogos)
        {
            itemLogos.RemoveAll(itemLogo => itemLogo == null);

            // Distinct ids mean one lookup serves every item that shares a logo. An item whose
            // logo is not returned ends up with a null Logo.
            var logoIdList = itemLogos.Select(itemLogo => itemLogo.Logo.Id).Distinct().ToArray();

            var logos = _logoRepository.GetLogos(logoIdList);

            itemLogos.ForEach(itemLogo => itemLogo.Logo = logos.FirstOrDefault(logo => logo.Id == itemLogo.Logo.Id));
        }

        public ItemLogo GetItemLogo(int id)
        {
            Expression<Func<ItemLogoEntity, bool>> filter =
                (entity => entity.ClientId == ClientId && entity.Id == id);
            var itemLogoEntity = _clientContext.DataContext.GetResult(filter);

            var itemLogo = _mappingEngine.Map<ItemLogo>(itemLogoEntity);

            // If the mapped result is null, it is returned without a logo lookup.
            if (itemLogo == null)
            {
                return null;
            }

            AllocateLogoData(new List<ItemLogo> { itemLogo });

            return itemLogo;
        }
    }
}
