/*
 * Stores data issues per client and module, keyed by an internal category and an
 * InternalReferenceKey made of ordered parts. Reads go through ClientContext.DataContext and are
 * mapped to the model by the map set up in AddMapping. Writes and deletes build raw DbCommands: a
 * dialect subclass supplies the SQL text for a given number of key parts, and this class binds the
 * shared parameter objects plus one indexed parameter per part. The serialized key string is the
 * lookup form throughout, and an Undefined severity is stored as null and read back from null or
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Linq;
using jalteza.Common.Data.Extensions;
using jalteza.Common.DataAccess;
using jalteza.Common.Events.Data;
using jalteza.Common.Events.Model;
using jalteza.Common.Mapping;
using jalteza.DataIssue.Resources;
using AutoMapper;
using Category = jalteza.DataIssue.Resources.Category;
using jalteza.Common.Data.Events.Extensions;
using jalteza.Common.Data.Properties;

namespace jalteza.Common.Data.Events
{
    internal abstract class DataIssueRepository :
        RepositoryBase<Common.Events.Model.DataIssue, DataIssueEntity>,
        IDataIssueRepository
    {
        /// <summary>
        /// Parameter descriptors shared between the SQL text the subclass builds from their SqlName
        /// and the values bound here with AddParameter. Renaming or resizing one affects both
        /// sides.
        /// </summary>
        protected readonly DatabaseParameter<short?> ClientIdParameter;
        protected readonly DatabaseParameter<int?> ModuleIdParameter;
        protected readonly DatabaseParameter<string> InternalCategoryParameter;
        protected readonly DatabaseParameter<string> InternalReferenceKeyParameter;
        protected readonly DatabaseParameter<string> CategoryParameter;
        protected readonly DatabaseParameter<string> ReferenceTypeParameter;
        protected readonly DatabaseParameter<string> ReferenceParameter;
        protected readonly DatabaseParameter<string> DescriptionParameter;
        protected readonly DatabaseParameter<string> SeverityParameter;
        protected readonly DatabaseParameter<DateTime?> NowParameter;

        /// <summary>
        /// Subclasses return dialect-specific text for a key with the given number of parts. That
        /// count decides how many indexed key-part parameters the text references, and it must
        /// equal the number bound by AddReferenceKeyPartParameters.
        /// </summary>
        protected abstract string GetUpdateOrInsertCommand(int internalReferencePartsCount);
        protected abstract string GetDeleteCommand(int internalReferencePartsCount);
        protected abstract string GetDeleteWithCategoryCommand(int internalReferencePartsCount);

        protected DataIssueRepository(
            IClientContext clientContext, 
            IMappingEngine mappingEngine, 
            string dialectParameterNamePrefix)
            : base(clientContext, mappingEngine)
        {
            // Each parameter is named after the matching DataIssueEntity property with the dialect
            // prefix in front. The factory receives 200 for the serialized key, 100 for most other
            // strings and 20 for Severity; Description is created without a length.
            ClientIdParameter = DatabaseParameterFactory.CreateInt16Parameter(nameof(DataIssueEntity.ClientId), dialectParameterNamePrefix);
            ModuleIdParameter = DatabaseParameterFactory.CreateInt32Parameter(nameof(DataIssueEntity.ModuleId), dialectParameterNamePrefix);
            InternalCategoryParameter = DatabaseParameterFactory.CreateStringParameter(nameof(DataIssueEntity.InternalCategory), dialectParameterNamePrefix, 100);
            InternalReferenceKeyParameter = DatabaseParameterFactory.CreateStringParameter(nameof(DataIssueEntity.InternalReferenceKey), dialectParameterNamePrefix, 200);
            CategoryParameter = DatabaseParameterFactory.CreateStringParameter(nameof(DataIssueEntity.Category), dialectParameterNamePrefix, 100);
            ReferenceTypeParameter = DatabaseParameterFactory.CreateStringParameter(nameof(DataIssueEntity.ReferenceType), dialectParameterNamePrefix, 100);
            ReferenceParameter = DatabaseParameterFactory.CreateStringParameter(nameof(DataIssueEntity.Reference), dialectParameterNamePrefix, 100);
            DescriptionParameter = DatabaseParameterFactory.CreateStringParameter(nameof(DataIssueEntity.Description), dialectParameterNamePrefix);
            SeverityParameter = DatabaseParameterFactory.CreateStringParameter(nameof(DataIssueEntity.Severity), dialectParameterNamePrefix, 20);
            // Now is not an entity property; the upsert text uses it for both CreationDate and
            // LastUpdateDate.
            NowParameter = DatabaseParameterFactory.CreateDateTimeParameter("Now", dialectParameterNamePrefix);
        }

        public static void AddMapping(ModuleProfile moduleProfile)
        {
            // Maps ModuleId to Module and parses the stored key text back into an
            // InternalReferenceKey. A null or empty Severity becomes Undefined, the inverse of how
            // UpdateOrInsert writes Undefined as null.
            moduleProfile.CreateMap<DataIssueEntity, Common.Events.Model.DataIssue>()
                .ForMember(d => d.Module, o => o.MapFrom(s => s.ModuleId))
                .ForMember(d => d.InternalReferenceKey, o => o.MapFrom(s => ParseInternalReferenceKey(s.InternalReferenceKey)))
                .ForMember(d => d.Severity, o => o.MapFrom(s => string.IsNullOrEmpty(s.Severity)
                    ? SeverityType.Undefined
                    : EnumExtensions.FromDatabaseValue<SeverityType>(s.Severity)));
        }

        private static Common.Events.Model.InternalReferenceKey ParseInternalReferenceKey(string serializedValue)
        {
            // A stored key that fails to parse yields null instead of throwing, so the row still
            // maps with its other fields.
            if (!Common.Events.Model.InternalReferenceKey.TryParse(serializedValue, out var internalReferenceKey))
            {
                return null;
            }

            return internalReferenceKey;
        }

        public Common.Events.Model.DataIssue GetIssue(Modules module, string internalCategory, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            // A missing category or key returns null without querying, since both are needed to
            // identify a single issue.
            if (internalCategory == null || internalReferenceKey == null)
            {
                return null;
            }

            // Filter values are client, module, category and the key serialized with ToString, the
            // same string UpdateOrInsert stores.
            var entity = ClientContext.DataContext.GetResult<DataIssueEntity>(new
            {
                ClientContext.ClientId,
                ModuleId = (int)module,
                internalCategory,
                internalReferenceKey = internalReferenceKey.ToString()
            });

            if (entity == null)
            {
                return null;
            }

            return MappingEngine.Map<DataIssueEntity, Common.Events.Model.DataIssue>(entity);
        }

        public Common.Events.Model.DataIssue GetIssue(Modules module, Category category, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            return GetIssue(module, category.ToString(), internalReferenceKey);
        }

        public IList<Common.Events.Model.DataIssue> GetAllIssues(Modules module, ICollection<string> internalCategories, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            // Null entries are dropped first, so a list holding only nulls counts as empty.
            internalCategories = internalCategories?.Where(c => c != null).ToList();

            // Null categories with a null key would match every issue of the module, and an empty
            // category list matches nothing, so both return an empty list without a query. Null
            // categories with a key return that key's issues in all categories.
            if ((internalCategories == null && internalReferenceKey == null) ||
                (internalCategories != null && internalCategories.Count == 0))
            {
                return new List<Common.Events.Model.DataIssue>();
            }

            var moduleId = (int)module;
            // A null filter sets its flag to true and turns its clause into a wildcard. For
            // example, categories ["A","B"] with a null key return the client's issues for the
            // module in categories A and B, whatever their key.
            bool allCategories = internalCategories == null;
            string serializedReferenceKey = internalReferenceKey?.ToString();
            bool allReferenceKeys = serializedReferenceKey == null;
            var entities = ClientContext.DataContext.GetResultList<DataIssueEntity>(e =>
                e.ClientId == ClientContext.ClientId && e.ModuleId == moduleId &&
                (allCategories || e.InternalCategory.In(internalCategories)) &&
                (allReferenceKeys || e.InternalReferenceKey == serializedReferenceKey));

            return MappingEngine.Map<List<DataIssueEntity>, List<Common.Events.Model.DataIssue>>(entities);
        }

        public IList<Common.Events.Model.DataIssue> GetAllIssues(Modules module, ICollection<Category> categories, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            // Categories are converted to their names; a null collection stays null and so means
            // all categories.
            return GetAllIssues(module, categories?.Select(c => c.ToString()).ToList(), internalReferenceKey);
        }

        public IList<Common.Events.Model.DataIssue> GetAllIssues(Modules module, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            // The cast selects the string-collection overload, where null means no category
            // filter.
            return GetAllIssues(module, (ICollection<string>)null, internalReferenceKey);
        }

        public void UpdateOrInsert(Common.Events.Model.DataIssue dataIssue)
        {
            using (new OpenConnectionContainer(ClientContext.DbConnection))
            using (var command = ClientContext.DbConnection.CreateCommand())
            {
                var now = ((SqlDateTime)DateTime.Now).Value; // Limit milliseconds precision to match database precision

                // The text depends on the key's part count because the insert branch writes one
                // part row per part.
                command.CommandText = GetUpdateOrInsertCommand(dataIssue.InternalReferenceKey.PartsCount);

                command.AddParameter(ClientIdParameter, dataIssue.ClientId);
                command.AddParameter(ModuleIdParameter, (int)dataIssue.Module);
                command.AddParameter(InternalCategoryParameter, dataIssue.InternalCategory);
                command.AddParameter(InternalReferenceKeyParameter, dataIssue.InternalReferenceKey.ToString());
                command.AddParameter(CategoryParameter, dataIssue.Category);
                command.AddParameter(ReferenceTypeParameter, dataIssue.ReferenceType);
                command.AddParameter(ReferenceParameter, dataIssue.Reference);
                command.AddParameter(DescriptionParameter, dataIssue.Description);
                // Undefined is written as null so that the read mapping turns it back into
                // Undefined.
                command.AddParameter(
                    SeverityParameter,
                    dataIssue.Severity != SeverityType.Undefined
                        ? dataIssue.Severity.ToDatabaseValue()
                        : null);
                command.AddParameter(NowParameter, now);
                // Adds one indexed value per key part, matching the indexed names in the command
                // text.
                AddReferenceKeyPartParameters(command, dataIssue.InternalReferenceKey);

                // Afterwards the model receives the timestamp that was written. LastUpdateDate
                // always takes it, and CreationDate takes it only while still default, because the
                // UPDATE branch leaves the stored creation date unchanged.
                command.ExecuteNonQuery();

                // Update dataIssue with actual values
                if (dataIssue.CreationDate == default(DateTime))
                {
                    dataIssue.CreationDate = now;
                }
                dataIssue.LastUpdateDate = now;
            }
        }

        public void Delete(Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            Delete(ClientContext.ClientId, ClientContext.ModuleId, internalReferenceKey);
        }

        public void Delete(short clientId, Modules module, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            // A key with zero parts would add no part joins and delete every issue of the client
            // and module, so it is rejected with ArgumentException before a connection is used.
            EnsureDeleteIsNotModuleWide(internalReferenceKey);

            using (new OpenConnectionContainer(ClientContext.DbConnection))
            using (var command = ClientContext.DbConnection.CreateCommand())
            {
                // A key with parts A and B deletes the issues that have part rows for both A and
                // B, across all internal categories.
                command.CommandText = GetDeleteCommand(internalReferenceKey.PartsCount);
                command.AddParameter(ClientIdParameter, clientId);
                command.AddParameter(ModuleIdParameter, (int)module);

                AddReferenceKeyPartParameters(command, internalReferenceKey);

                command.ExecuteNonQuery();
            }
        }

        private static void EnsureDeleteIsNotModuleWide(Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            if (internalReferenceKey.PartsCount == 0)
            {
                throw new ArgumentException(Resources.DataIssueRepositoryDeleteArgumentExceptionInternalReferenceKeyMessage, nameof(internalReferenceKey));
            }
        }

        public void Delete(string internalCategory, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            Delete(ClientContext.ClientId, ClientContext.ModuleId, internalCategory, internalReferenceKey);
        }

        public void Delete(short clientId, Modules module, string internalCategory, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            // Here the part count is not checked, so with zero parts the command removes every
            // issue of the client, module and internal category.
            using (new OpenConnectionContainer(ClientContext.DbConnection))
            using (var command = ClientContext.DbConnection.CreateCommand())
            {
                command.CommandText = GetDeleteWithCategoryCommand(internalReferenceKey.PartsCount);
                command.AddParameter(ClientIdParameter, clientId);
                command.AddParameter(ModuleIdParameter, (int)module);
                command.AddParameter(InternalCategoryParameter, internalCategory);

                AddReferenceKeyPartParameters(command, internalReferenceKey);

                command.ExecuteNonQuery();
            }
        }

        public void Delete(Category internalCategory, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            Delete(ClientContext.ClientId, ClientContext.ModuleId, internalCategory, internalReferenceKey);
        }

        public void Delete(short clientId, Modules module, Category internalCategory, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            Delete(clientId, module, internalCategory.ToString(), internalReferenceKey);
        }

        private void AddReferenceKeyPartParameters(DbCommand command, Common.Events.Model.InternalReferenceKey internalReferenceKey)
        {
            // Pairs each key part with its position, and part i is bound under the indexed name
            // that SqlNameWithIndex(i) writes into the SQL. For example, parts ["X","Y"] give
            // values for index 0 and 1.
            internalReferenceKey.Select((part, index) => new { part, index })
                .ToList().ForEach(p => InternalReferenceKeyParameter.AppendToCommandWithIndex(command, p.index, p.part));
        }
    }
}
