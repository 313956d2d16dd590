/*
 * Sets up the common data module: it registers AutoMapper mappings and binds data-layer interfaces
 * to implementations through the module registrar. Several repositories are bound through
 * GetConcreteDataAccessType, which picks an implementation from a sub-namespace named by the
 * registrar's DataAccessNamespace. Mappings can be created in two ways, on the static Mapper or in
 * a ModuleProfile. The profile path also lets five more repositories add their own mappings.
 */
using AutoMapper;
using jalteza.Common.Composition;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Eco.Data;
using jalteza.Common.Data.Generic;
using jalteza.Common.Data.Integration;
using jalteza.Common.Data.Legacy;
using jalteza.Common.Data.Logos.Data;
using jalteza.Common.Data.Mail;
using jalteza.Common.Data.OfficeLine;
using jalteza.Common.Data.Shipping.Data;
using jalteza.Common.Data.Shipping.Entities;
using jalteza.Common.Data.Sql;
using jalteza.Common.Data.Statistics.Data;
using jalteza.Common.Data.Statistics.Entities;
using jalteza.Common.Data.Tasks;
using jalteza.Common.DataAccess;
using jalteza.Common.Eco.Data;
using jalteza.Common.Logos.Data;
using jalteza.Common.Mail;
using jalteza.Common.Mapping;
using jalteza.Common.Shipping.Data;
using jalteza.Common.Statistics.Data;
using jalteza.Common.Statistics.Model;
using jalteza.Common.Tasks;
using System;
using Data=jalteza.Common.Data;

using DataIssueRepository = jalteza.Common.Data.Events.DataIssueRepository;
using IDataIssueRepository = jalteza.Common.Events.Data.IDataIssueRepository;

namespace jalteza.Common.Data
{
    internal class ModuleInit : IModuleInit, IModuleMappingProfileInit
    {
        public void InitializeAutoMapper()
        {
            EmailProfileRepository.AddMapping(
                Mapper.CreateMap<EmailProfileDto, jalteza.Common.Mail.EmailProfile>());

            // The entity's AutoId becomes the model's Id; other members are matched by
            // AutoMapper's naming convention.
            Mapper.CreateMap<ShippingInfo, jalteza.Common.Shipping.Model.ShippingInfo>()
                .ForMember(m => m.Id, o => o.MapFrom(e => e.AutoId));

            ProcessStatisticsRepository.AddMapping(
                Mapper.CreateMap<ProcessStatisticsRow, ProcessStatisticsDto>());
        }

        public void InitializeComposition(IModuleRegistrar registrar)
        {
            registrar.RegisterType<ILogger, ClientContextLoggerWrapper>();
            registrar.RegisterType<IDbConnectionFactory, ClientContextConnectionFactory>();
            registrar.RegisterType<IParameterInfoUtilities, LegacyParameterInfoUtilities>();
            registrar.RegisterType<ITanProvider, OfficeLineTanProvider>();

            registrar.RegisterType<IGetDataTable, DataTableOperations>();
            registrar.RegisterType<VelnoMex.Data.Contracts.ITableMetadataRepository, SqlTableMetadataRepository>();
            registrar.RegisterType<VelnoMex.Data.Contracts.IColumnMetadataRepository, OfficeLineColumnMetadataProvider>();
            registrar.RegisterType<IEntityMetadataRepository, LegacyEntityMetadataRepository>();
            registrar.RegisterType<IEntityMapper, EntityMapper>();
            registrar.RegisterType<ExpressionParser, LegacyExpressionParser>();

            registrar.RegisterType<IGenericCommands, LegacyGenericCommands>();

            // When built through its [InjectionConstructor], DataContext receives the
            // IGenericCommands and IEntityMetadataRepository bound above.
            registrar.RegisterType<IDataContext, Data.DataContext>();
            // The implementation is chosen at run time from the configured data-access namespace
            // instead of being fixed here.
            registrar.RegisterType(typeof(IDatabaseUtilities), GetConcreteDataAccessType(typeof(Data.DatabaseUtilities), registrar.DataAccessNamespace));
            registrar.RegisterType(typeof(IPlatformEvents), GetConcreteDataAccessType(typeof(Data.PlatformEvents), registrar.DataAccessNamespace));

            registrar.RegisterType(typeof(IDataIssueRepository), GetConcreteDataAccessType(typeof(DataIssueRepository), registrar.DataAccessNamespace));
            registrar.RegisterType<jalteza.Common.Shipping.Data.IShippingBoxRepository, Data.Shipping.Data.ShippingBoxRepository>();
            registrar.RegisterType(typeof(jalteza.Common.Shipping.Data.IShippingInfoRepository), GetConcreteDataAccessType(typeof(Data.Shipping.Data.ShippingInfoRepository), registrar.DataAccessNamespace));
            registrar.RegisterType<IEmailProfileRepository, Data.Mail.EmailProfileRepository>();
            registrar.RegisterType(typeof(ITrackingLinkRepository), GetConcreteDataAccessType(typeof(Data.Shipping.Data.TrackingLinkRepository), registrar.DataAccessNamespace));
            registrar.RegisterType<IProcessStatisticsRepository, Data.Statistics.Data.ProcessStatisticsRepository>();
            registrar.RegisterType<IFormUsageStatisticsRepository, Data.Statistics.Data.FormUsageStatisticsRepository>();
            registrar.RegisterType<IEcoFeeRepository, Data.Eco.Data.EcoFeeRepository>();
            registrar.RegisterType<ILogoRepository, LogoRepository>();
            registrar.RegisterType<IItemLogoRepository, ItemLogoRepository>();
            registrar.RegisterType<IServiceTaskRepository, Data.Tasks.ServiceTaskRepository>();
        }

        /// <summary>
        /// Example: base type jalteza.Common.Data.DatabaseUtilities with DataAccessNamespace Sql
        /// gives jalteza.Common.Data.Sql.DatabaseUtilities. The name is not assembly-qualified, so
        /// Type.GetType searches only the calling assembly and the core library. The match ignores
        /// case, and a miss returns null instead of throwing.
        /// </summary>
        private static Type GetConcreteDataAccessType(Type baseType, string dataAccessNamespace)
        {
            return Type.GetType(baseType.Namespace + "." + dataAccessNamespace + "." + baseType.Name, false, true);
        }

        /// <summary>
        /// Creates the same three maps as InitializeAutoMapper, but in the given profile, then lets
        /// the remaining repositories add their own maps to that profile.
        /// </summary>
        public void InitializeModuleMappingProfile(ModuleProfile moduleProfile)
        {
            EmailProfileRepository.AddMapping(
                moduleProfile.CreateMap<EmailProfileDto, jalteza.Common.Mail.EmailProfile>());

            moduleProfile.CreateMap<ShippingInfo, jalteza.Common.Shipping.Model.ShippingInfo>()
                .ForMember(m => m.Id, o => o.MapFrom(e => e.AutoId));

            ProcessStatisticsRepository.AddMapping(
                moduleProfile.CreateMap<ProcessStatisticsRow, ProcessStatisticsDto>());

            EcoFeeRepository.AddMapping(moduleProfile);
            LogoRepository.AddMapping(moduleProfile);
			ItemLogoRepository.AddMapping(moduleProfile);
            ServiceTaskRepository.AddMapping(moduleProfile);
            DataIssueRepository.AddMapping(moduleProfile);
        }
    }
}
