/*
 * Reads logo rows for the current client and maps them to Logo objects. GetLogos and GetLogo both
 * filter by client id and the given ids through GetLogoEntities. The mapping registered by
 * AddMapping turns the stored integer type into a LogoType.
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
namespace jalteza.Common.Data.Logos.Data
{
    internal class LogoRepository : ILogoRepository
    {
        private readonly IClientContext _clientContext;
        private readonly IMappingEngine _mappingEngine;

        private int ClientId => _clientContext.ClientId;

        public LogoRepository(IClientContext clientContext, IMappingEngine mappingEngine)
        {
            _clientContext = clientContext;
            _mappingEngine = mappingEngine;
        }

        public static void AddMapping(ModuleProfile moduleProfile)
        {
            // A stored Type that is not defined in LogoType maps to LogoType.Unknown, never to an
            // undefined enum value.
            moduleProfile.CreateMap<LogoEntity, Logo>()
                .ForMember(logo => logo.Type,
                    opts => opts.MapFrom(src => Enum.IsDefined(typeof (LogoType), src.Type) ? (LogoType) src.Type : LogoType.Unknown));
        }

        public ICollection<Logo> GetLogos(params int[] ids)
        {
            // A null or empty id array returns an empty list without touching the database.
            if (ids == null || ids.Length == 0)
            {
                return new List<Logo>();
            }

            var logoEntities = GetLogoEntities(ids);

            return _mappingEngine.Map<List<Logo>>(logoEntities);
        }

        public Logo GetLogo(int id)
        {
            // When no row matches, FirstOrDefault yields null, and that null is what the mapper
            // receives.
            var logoEntity = GetLogoEntities(id).FirstOrDefault();

            return _mappingEngine.Map<Logo>(logoEntity);
        }

        private List<LogoEntity> GetLogoEntities(params int[] ids)
        {
            Expression<Func<LogoEntity, bool>> filter = logo => logo.ClientId == ClientId && logo.Id.In(ids);
            var logoEntities = _clientContext.DataContext.GetResultList(filter);

            return logoEntities.ToList();
        }
    }
}
