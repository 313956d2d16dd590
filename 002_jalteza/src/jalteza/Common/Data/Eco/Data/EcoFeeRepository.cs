/*
 * Reads eco fee rows for one item variation and country from the client's data context and maps
 * them to model objects through the mapping engine. AddMapping defines the entity-to-model map
 * that FindEcoFees relies on, including the conversion of the stored UidType text to the enum.
 */
using System.Collections.Generic;
using jalteza.Common.Data.Eco.Entities;
using jalteza.Common.Eco.Data;
using jalteza.Common.Eco.Models;
using jalteza.Common.Mapping;
using AutoMapper;
using System;
using EcoFee = jalteza.Common.Data.Eco.Entities.EcoFee;

namespace jalteza.Common.Data.Eco.Data
{
    using Models = jalteza.Common.Eco.Models;

    internal class EcoFeeRepository : IEcoFeeRepository
    {
        private readonly IClientContext _clientContext;
        private readonly IMappingEngine _mappingEngine;

        public static void AddMapping(ModuleProfile profile)
        {
            // Parsing ignores case, so "nationaltaxnumber" yields NationalTaxNumber. Null or
            // unrecognised text also falls back to NationalTaxNumber rather than failing the map.
            profile.CreateMap<EcoFee, Models.EcoFee>()
                .ForMember(d => d.UidType, o => o.MapFrom((s, d) =>
                    Enum.TryParse(s.UidType, true, out UidType uidType)
                    ? uidType
                    : UidType.NationalTaxNumber));
        }

        public EcoFeeRepository(IClientContext clientContext, IMappingEngine mappingEngine)
        {
            _clientContext = clientContext;
            _mappingEngine = mappingEngine;
        }

        public IReadOnlyList<Models.EcoFee> FindEcoFees(string itemNumber, int variationId, string country)
        {
            // Uid is not part of the filter, so one row per Uid can come back for the same item,
            // variation and country.
            var allEcoFees = _clientContext.DataContext.GetResultList<EcoFee>(
                fee => fee.ClientId == _clientContext.ClientId &&
                       fee.ItemNumber == itemNumber &&
                       fee.VariationId == variationId &&
                       fee.Country == country);

            return _mappingEngine.Map<List<EcoFee>, List<Models.EcoFee>>(allEcoFees);
        }
    }
}
