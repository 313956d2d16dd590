/*
 * Reads an import definition and its column list for the current client and returns them as one
 * model mapped with AutoMapper. Both reads filter on the context's ClientId and the given
 * definition id; the header is loaded first, so a missing definition ends the call before any
 * columns are queried.
 */
using AutoMapper;
using jalteza.Common.Import.Data;
using jalteza.Common.Import.Exceptions;
using jalteza.Common.Import.Models;

namespace jalteza.OfficeLine.Common.Import.Data
{
    internal class ImportDefinitionRepository : IImportDefinitionRepository
    {
        protected readonly IOfficeLineClientContext ClientContext;
        protected readonly IMappingEngine MappingEngine;

        /// <summary>
        /// Resolves the mapping engine from the client context's container when none is passed in.
        /// </summary>
        public ImportDefinitionRepository(IOfficeLineClientContext clientContext)
            : this(clientContext, clientContext.IocContainer.Resolve<IMappingEngine>())
        {
        }

        public ImportDefinitionRepository(IOfficeLineClientContext clientContext, IMappingEngine mappingEngine)
        {
            ClientContext = clientContext;
            MappingEngine = mappingEngine;
        }

        public ImportDefinition GetDefinition(int definitionId)
        {
            var impDef = ClientContext.DataContext.GetResult<Entities.ImportDefinition>(p => p.ClientId == ClientContext.ClientId && p.DefinitionId == definitionId);

            if (impDef == null)
                throw new DefinitionNotFoundException(definitionId);

            var model = MappingEngine.Map<Entities.ImportDefinition, ImportDefinition>(impDef);

            // The mapped list replaces whatever the header mapping set for Columns; no sort order
            // is applied here.
            model.Columns =
                MappingEngine.Map
                    <System.Collections.Generic.List<Entities.ImportDefinitionColumn>,
                        System.Collections.Generic.List<jalteza.Common.Import.Models.ImportDefinitionColumn>>(
                        ClientContext.DataContext.GetResultList<Entities.ImportDefinitionColumn>(p => p.ClientId == ClientContext.ClientId && p.DefinitionId == definitionId));
            return model;
        }
    }
}
