/*
 * Builds SQL Server command text (SELECT, INSERT, UPDATE, DELETE, WHERE and paging clauses) for
 * entity types from metadata supplied by the base class's repositories. Most builders first call
 * GetValidatedEntityMetadata, which throws when a type has no metadata or has properties without
 * columns. They then render bracketed table and column names and emit parameter placeholders named
 * after property names. Values are never inlined. Condition text for single columns is shared
 * through CreateConditionString and GetConditionPart. A bulk flag switches parameter names to a
 * numbered form with a format placeholder.
 */
using VelnoMex.Data.Contracts;
using VelnoMex.Data.Metadata;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Exceptions;
using jalteza.Common.Data.Generic;
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Data.Metadata;
using jalteza.Common.Data.Properties;
using jalteza.Common.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace jalteza.Common.Data.Sql
{
   internal class SqlGenericCommands : GenericCommands
    {
        /// <summary>
        /// Used only by GetInsertCommand, to add the statement that produces the value for a column
        /// marked IsTanGenerated.
        /// </summary>
        private readonly ITanProvider _tanProvider;

        /// <summary>
        /// Turns a lambda predicate into SQL condition text for the expression overload of
        /// GetWhereClause.
        /// </summary>
        private readonly ExpressionParser _expressionParser;

        public SqlGenericCommands(IDbConnectionFactory dbConnectionFactory, ILogger logger, IEntityMetadataRepository entityMetadataRepository, IColumnMetadataRepository columnMetadataRepository, IParameterInfoUtilities parameterInfoUtilities, ITanProvider tanProvider, IEntityMapper entityMapper, ExpressionParser expressionParser)
            : base(dbConnectionFactory, logger, entityMetadataRepository, columnMetadataRepository, parameterInfoUtilities, entityMapper)
        {
            _tanProvider = tanProvider;
            _expressionParser = expressionParser;
        }

      

        #region Entity SQL methods

        /// <summary>
        /// Adds OFFSET/FETCH paging ordered by the key columns in ascending order. For PageNumber 3
        /// and PageSize 20 it yields "ORDER BY Id ASC OFFSET 40 ROWS FETCH NEXT 20 ROWS ONLY" on
        /// separate lines. A missing parameter or a non-positive size or page number means no
        /// paging at all.
        /// </summary>
        protected internal override string GetPagingClause(PagingParameter pagingParameter, Type entityType)
        {
            if (pagingParameter == null || pagingParameter.PageSize <= 0 || pagingParameter.PageNumber <= 0)
            {
                return string.Empty;
            }

            var keyFields = GetValidatedEntityMetadata(entityType).MappedProperties.Where(p => p.IsKey).ToList();
            // OFFSET/FETCH needs an ORDER BY, so an entity without key columns is returned unpaged
            // rather than with an arbitrary order.
            if (keyFields.Count == 0)
            {
                return string.Empty;
            }

            const string orderBy = "ORDER BY";
            
            // Key column names are used here without brackets, unlike the other builders. Each
            // item starts with a space, so two keys join as "ORDER BY Id ASC, Nr ASC".
            var keyFieldsList = keyFields.Select(keyField => " " + keyField.Column.ColumnName + " ASC");

            var clause = orderBy + string.Format("{0}\r\nOFFSET {1} ROWS\r\nFETCH NEXT {2} ROWS ONLY", string.Join(",", keyFieldsList), (pagingParameter.PageNumber - 1) * pagingParameter.PageSize, pagingParameter.PageSize);

            return clause;
        }

        /// <summary>
        /// Joins one condition per ParameterInfo with AND. An empty or null list gives an empty
        /// string, so callers can append the result unconditionally.
        /// </summary>
        protected internal override string GetWhereClause(List<ParameterInfo> parameterInfos)
        {
            if (parameterInfos == null || parameterInfos.Count == 0)
            {
                return string.Empty;
            }

            // Runs before any condition is built, because CreateConditionString dereferences
            // ColumnMetadata.
            CheckForNotMappedParameters(parameterInfos);
           
            // A null result from CreateConditionString, which an override may return, is dropped
            // from the AND chain. If every condition is dropped, no WHERE is emitted.
            var parameterInfoStrings = parameterInfos.Select(p => CreateConditionString(p, false, false)).Where(cs => cs != null);           
            
            var conditions = string.Join(" AND ", parameterInfoStrings);
            if (string.IsNullOrEmpty(conditions))
            {
                return string.Empty;
            }

            return "WHERE " + conditions;
        }

        /// <summary>
        /// Collects every parameter without column metadata and reports all their names in one
        /// exception, not just the first.
        /// </summary>
        private static void CheckForNotMappedParameters(List<ParameterInfo> parameterInfos)
        {
            var parameterInfosWithoutMetadata = parameterInfos.Where(p => p.ColumnMetadata == null).ToList();
            if (parameterInfosWithoutMetadata.Any())
            {
                throw new ArgumentException(
                    string.Format(
                        Resources.SqlGenericCommandsCheckForNotMappedParametersArgumentExceptionMessage,
                        string.Join(", ", parameterInfosWithoutMetadata.Select(p => p.Name))), "parameterInfos");
            }
        }

        protected internal override string GetWhereClause<T>(Expression<Func<T, bool>> expression)
        {
            // A missing predicate becomes an always-false condition, so the query returns no rows
            // instead of the whole table.
            if (expression == null)
            {
                return "WHERE 1=2";
            }

            try
            {
                return "WHERE " + _expressionParser.ParseExpression(expression);
            }
            catch (Exception e)
            {
                // Any parser failure is logged with the expression text and surfaces to callers
                // only as an ArgumentException naming the expression parameter.
                var exceptionMessage = string.Format(Resources.SqlGenericCommandsGetWhereClauseExceptionMessage, expression);
                Logger.LogError("SqlGenericCommands", "GetWhereClause", exceptionMessage, e);
                throw new ArgumentException(exceptionMessage, "expression");
            }
        }

        /// <summary>
        /// Returns only "DELETE [schema].[table] " with a trailing space so a WHERE clause can
        /// follow. Unlike the other builders, it reads metadata without validation.
        /// </summary>
        protected internal override string GetDirectDeleteCommand(Type entityType)
        {
            var entityMetadata = EntityMetadataRepository.GetEntityMetaInformation(entityType);
            var deleteCommand = "DELETE " + GetTableFullNameInBrackets(entityMetadata) + " ";

            return deleteCommand;
        }

        protected internal override string GetDirectUpdateCommand(Type entityType, object fieldsToUpdate)
        {
            var objFields = fieldsToUpdate.GetType().GetProperties();
            if (!objFields.Any())
            {
                throw new ArgumentException("fieldsToUpdate enthält keine zu aktualisierenden Spalten!");
            }
            var entityMetadata = GetValidatedEntityMetadata(entityType);
            var fieldsToUpdateList = objFields.Select(p => p.Name);
            var keyFields = entityMetadata.Properties.Keys().ToList(); // dies sind die Schlüssel, welche nicht im UPDATE aktualisiert werden!

            // Properties of fieldsToUpdate that match no mapped property are ignored without
            // error. Computed columns are removed because they cannot be assigned.
            var mappedPropertyMetadatas = entityMetadata.MappedProperties.Where(ep => fieldsToUpdateList.Contains(ep.PropertyName)).ToArray().ExcludeComputed();
            var propertiesForSetPart = mappedPropertyMetadatas.Except(keyFields).ToList(); // UPDATE MEINETABELLE SET <hier die Felder von fieldsToUpdate nach Except keyFields> WHERE <alle keyFields>
            // The check comes after keys and computed columns are removed, so an object holding
            // only keys is rejected too.
            if (!propertiesForSetPart.Any())
            {
                throw new ArgumentException("fieldsToUpdate enthält keine zu aktualisierenden Spalten die keine Schlüssel- oder keine Berechneten Spalten sind!");
            }

            var updateCommand = "UPDATE " + GetTableFullNameInBrackets(entityMetadata) + " SET " + GetUpdateCommandSetString(propertiesForSetPart, false) + " ";

            return updateCommand;
        }

        /// <summary>
        /// Each column is aliased to its property name, so result columns can be matched to entity
        /// properties by name.
        /// </summary>
        protected internal override string GetSelectCommand(Type entityType)
        {
            var entityMetadata = GetValidatedEntityMetadata(entityType);

            var propertyMetadataStrings = entityMetadata.MappedProperties
                .Select(p => CreateFieldName(p.Column) + " AS [" + p.PropertyName + "]");

            var sb = new StringBuilder();
            sb.Append("SELECT ");

            sb.Append(string.Join(",", propertyMetadataStrings));
            // The ReadUncommitted table hint reads without shared locks, so rows from uncommitted
            // transactions can appear in results.
            sb.Append(" FROM " + GetTableFullNameInBrackets(entityMetadata) + " WITH(ReadUncommitted)");


            return sb.ToString();
        }

        protected internal override string GetInsertCommand<TEntity>(TEntity entity)
        {
            var entityType = entity.GetType();
            var entityMetadata = GetValidatedEntityMetadata(entityType);
            var mappedProperties = entityMetadata.MappedProperties.ToList();

            // If an entity has both a TAN column and an identity column, the TAN branch wins and
            // the identity value is not returned.
            var tanProperty = mappedProperties.FirstOrDefault(p => p.IsTanGenerated);
            var identityProperty = mappedProperties.FirstOrDefault(p => p.Column.IsIdentity);

            // Dynamic fields, when present, decide which columns are written. Identity and
            // computed columns are never listed because the database supplies them.
            var propertyMetadatas = entityMetadata
                .StaticPropertiesOrSetDynamicFields(GetDynamicFields(entity))
                .ExcludeComputedOrIdentity()
                .ToList();

            var sqlCommand = new StringBuilder();
            if (tanProperty != null)
            {
                // The template keeps {0}, {1} and {2} for the table, column list and value list,
                // which string.Format fills at the end.
                sqlCommand
                    .AppendLine("DECLARE @NewId TABLE(Id INT NULL);")
                    .AppendLine(_tanProvider.CreateTanStatement(entityType, entityMetadata))
                    .AppendLine("INSERT INTO {0}({1})")
                    .AppendLine("VALUES ({2});")
                    .AppendLine("SELECT TOP 1 Id FROM @NewId;");
            }
            else if (identityProperty != null)
            {
                sqlCommand
                  .AppendLine("DECLARE @NewId TABLE(Id INT NULL);")
                  .AppendLine("INSERT INTO {0}({1})")
                  .AppendLine("OUTPUT INSERTED.[" + identityProperty.Column.ColumnName + "] INTO @NewId")
                  .AppendLine("VALUES ({2});")
                  .AppendLine("SELECT TOP 1 Id FROM @NewId;");
            }
            else
            {
                // Returns a NULL Id so callers get the same result shape as in the generated-key
                // cases.
                sqlCommand
                    .AppendLine("INSERT INTO {0}({1})")
                    .AppendLine("VALUES ({2});")
                    .AppendLine("SELECT CAST(NULL AS INT) AS Id;");
            }

            var columnNamesCommandString = new StringBuilder();
            var parameterNamesCommandString = new StringBuilder();
            foreach (var propertyMetadata in propertyMetadatas)
            {
                columnNamesCommandString.AppendFormat(",[{0}]", propertyMetadata.Column.ColumnName);
                // The TAN column takes its value from the table variable filled by the TAN
                // statement, not from a parameter. For columns Name and Tan, the value list is
                // "@Name,(SELECT TOP 1 Id FROM @NewId)".
                if (Equals(propertyMetadata, tanProperty))
                {
                    parameterNamesCommandString.Append(",(SELECT TOP 1 Id FROM @NewId)");
                }
                else
                {
                    parameterNamesCommandString.AppendFormat(",{0}", GetParameterName(propertyMetadata));
                }
            }
            // Every item is written with a leading comma, so the first character of each list is
            // removed once the lists are known to be non-empty.
            if (columnNamesCommandString.Length > 0)
            {
                columnNamesCommandString.Remove(0, 1); // Komma am Anfang entfernen
                parameterNamesCommandString.Remove(0, 1); // Komma am Anfang entfernen
            }

            return string.Format(sqlCommand.ToString(), GetTableFullNameInBrackets(entityMetadata), columnNamesCommandString, parameterNamesCommandString);
        }

        protected internal override string GetBulkUpdateCommand<TEntity>(TEntity entity)
        {
            var entityMetadata = GetValidatedEntityMetadata(entity.GetType());
            return GetUpdateCommand(entity, entityMetadata, entityMetadata.MappedProperties, true);
        }

        protected internal override string GetUpdateCommand<TEntity>(TEntity entity)
        {
            var entityMetadata = GetValidatedEntityMetadata(entity.GetType());
            return GetUpdateCommand(entity, entityMetadata, entityMetadata.MappedProperties, false);
        }

        /// <summary>
        /// Only the properties listed here that are also non-key, non-computed columns in the
        /// entity's static or dynamic set end up in SET.
        /// </summary>
        protected internal override string GetUpdateCommand<TEntity>(TEntity entity, List<MappedPropertyMetadata> propertiesToUpdate)
        {
            var entityMetadata = GetValidatedEntityMetadata(entity.GetType());
            return GetUpdateCommand(entity, entityMetadata, propertiesToUpdate, false);
        }

        /// <summary>
        /// Shared builder: SET holds the assignable columns, and WHERE matches every key column to
        /// its parameter.
        /// </summary>
        private string GetUpdateCommand<TEntity>(TEntity entity, EntityMetadata entityMetadata, IEnumerable<MappedPropertyMetadata> propertiesToUpdate, bool isBulk)
        {
            // Keys come from all Properties here but from MappedProperties in GetDeleteCommand.
            var keyFields = entityMetadata.Properties.Keys().ToList(); // dies sind die Schlüssel, welche nicht im UPDATE aktualisiert werden!

            var propertiesForSetPart = entityMetadata
                .StaticPropertiesOrSetDynamicFields(GetDynamicFields(entity))
                .ExcludeComputed()
                .Except(keyFields)
                .Intersect(propertiesToUpdate)
                .ToList();

            var sqlCommand = "UPDATE " + GetTableFullNameInBrackets(entityMetadata) + " SET " + GetUpdateCommandSetString(propertiesForSetPart, isBulk) + " WHERE " + GetConditionString(keyFields, isBulk);

            // Appends a check that not all new values equal the stored ones, so a row whose SET
            // columns already hold the new values is not counted as updated; a comparison with a
            // stored NULL counts as a change. Legacy text columns are cast
            // to (N)VARCHAR(MAX) for this check because the old TEXT/NTEXT types cannot be
            // compared with "=".
            if (EntityRequiresChangeCheckingUpdates(entityMetadata))
            {
                var parameterInfosForUpdate = ParameterInfoUtilities.GetParameterInfosForUpdate(entity, entityMetadata);
                // Parameters are matched to SET columns by column metadata, so the change check
                // covers exactly the assigned columns.
                var parameterInfosForPropertiesForSetPart = parameterInfosForUpdate.Where(parameter => propertiesForSetPart.Exists(prop => Equals(prop.Column, parameter.ColumnMetadata)));
                var conditionStringForChangeCheck = string.Join(" AND ", parameterInfosForPropertiesForSetPart.Select(p => CreateConditionString(p, isBulk, true)));
                sqlCommand += " AND (CASE WHEN " + conditionStringForChangeCheck + " THEN 1 ELSE 0 END)=0";
            }

            return sqlCommand;
        }

        /// <summary>
        /// Returns null for entities without dynamic field support, so the static property set is
        /// used.
        /// </summary>
        protected virtual IDictionary<string, object> GetDynamicFields(object entity)
        {
            var entityWithDynamicFields = entity as ISupportDynamicFields;
            return entityWithDynamicFields == null ? null : entityWithDynamicFields.DynamicFields;
        }

        private string GetUpdateCommandSetString(IEnumerable<MappedPropertyMetadata> properties, bool isBulk)
        {
            var setValues = properties.Select(p => "[" + p.Column.ColumnName + "]=" + GetParameterName(p, isBulk));
            
            return string.Join(",", setValues);
        }

        protected internal override string GetDeleteCommand(Type entityType)
        {
            var entityMetadata = GetValidatedEntityMetadata(entityType);
            var keyFields = entityMetadata.MappedProperties.Keys().ToList(); // dies sind die Schlüssel für das DELETE!

            return "DELETE " + GetTableFullNameInBrackets(entityMetadata) + " WHERE " + GetConditionString(keyFields, false);
        }

        /// <summary>
        /// Builds a condition for one column. A null value always becomes IS NULL, whatever the
        /// comparison operator, because "= NULL" never matches in SQL.
        /// </summary>
        protected virtual string CreateConditionString(ParameterInfo parameterInfo, bool useParameterNameNumbering, bool forChangeTracking)
        {
            var columnName = CreateFieldName(parameterInfo.ColumnMetadata);
            if (parameterInfo.Value == null)
            {
                return columnName + " IS NULL";
            }

            var textColumn = parameterInfo.ColumnMetadata as TextColumn;
            if (textColumn != null && textColumn.IsLegacyTextColumn)
            {
                // Ansi text columns are cast to VARCHAR(MAX) and all other legacy text columns to
                // NVARCHAR(MAX).
                var castType = parameterInfo.ColumnMetadata is AnsiTextColumn ? "VARCHAR(MAX)" : "NVARCHAR(MAX)";
                if (forChangeTracking)
                {
                    // The change check needs equality only, so the comparison operator is ignored
                    // here.
                    return "CAST(" + columnName + " AS " + castType + ")=" + GetParameterName(parameterInfo.Name, useParameterNameNumbering);
                }

                // Legacy text columns cannot be compared with "=", so they are cast for every
                // operator; an equal value then matches as it is, wildcards included.
                return "CAST(" + columnName + " AS " + castType + ")" + GetConditionPart(parameterInfo, useParameterNameNumbering);
            }

            return columnName + GetConditionPart(parameterInfo, useParameterNameNumbering);
        }

        private string GetConditionPart(ParameterInfo parameterInfo, bool useParameterNameNumbering)
        {
            var parameterName = GetParameterName(parameterInfo.Name, useParameterNameNumbering);

            string CreateSimpleCondition(string comparisonOperator) => comparisonOperator + parameterName;

            switch (parameterInfo.ComparisonOperator)
            {
                case ComparisonOperator.Equal:
                    return CreateSimpleCondition("=");
                case ComparisonOperator.NotEqual:
                    return CreateSimpleCondition("<>");
                case ComparisonOperator.LessThan:
                    return CreateSimpleCondition("<");
                case ComparisonOperator.LessThanOrEqualTo:
                    return CreateSimpleCondition("<=");
                case ComparisonOperator.GreaterThan:
                    return CreateSimpleCondition(">");
                case ComparisonOperator.GreaterThanOrEqualTo:
                    return CreateSimpleCondition(">=");
                case ComparisonOperator.Contains:
                    return " LIKE '%' + " + parameterName + " + '%'";
                case ComparisonOperator.DoesNotContain:
                    return " NOT LIKE '%' + " + parameterName + " + '%'";
                case ComparisonOperator.StartsWith:
                    return " LIKE " + parameterName + " + '%'";
                case ComparisonOperator.DoesNotStartWith:
                    return " NOT LIKE " + parameterName + " + '%'";
                case ComparisonOperator.EndsWith:
                    return " LIKE '%' + " + parameterName;
                case ComparisonOperator.DoesNotEndWith:
                    return " NOT LIKE '%' + " + parameterName;
                // An operator value not handled above fails at command build time, not in the
                // database.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Fully qualifies a column as [schema].[table].[column], or [table].[column] when there is
        /// no schema, such as "[dbo].[Orders].[Id]".
        /// </summary>
        protected static string CreateFieldName(ColumnMetadata columnMetadata)
        {
            var schema = string.IsNullOrEmpty(columnMetadata.SchemaName) ? string.Empty : "[" + columnMetadata.SchemaName + "].";
            return schema + "[" + columnMetadata.TableName + "].[" + columnMetadata.ColumnName + "]";
        }

        private string GetConditionString(IEnumerable<MappedPropertyMetadata> properties, bool isBulk)
        {
            // Each key column is compared with "=" to its parameter, and the conditions are joined
            // with AND.
            var conditionStrings = properties.Select(p => CreateFieldName(p.Column) + "=" + GetParameterName(p, isBulk));
            return string.Join(" AND ", conditionStrings);
        }
        
        protected override string GetParameterName(MappedPropertyMetadata propertyMetadata, bool useParameterNameNumbering = false)
        {
            return GetParameterName(propertyMetadata.PropertyName, useParameterNameNumbering);
        }

        private static string GetParameterName(string parameterName, bool useParameterNameNumbering)
        {
            var numberAppending = useParameterNameNumbering ? "_{0}" : string.Empty;

            return "@" + parameterName + numberAppending;
        }

        /// <summary>
        /// Fails early with a specific EntityException type when the type has no metadata or when
        /// some of its properties have no column.
        /// </summary>
        private EntityMetadata GetValidatedEntityMetadata(Type entityType)
        {
            var entityMetadata = EntityMetadataRepository.GetEntityMetaInformation(entityType);
            if (entityMetadata == null)
            {
                throw new EntityException(EntityException.EntityExceptionType.NoMetadata, string.Format("Keine Entity-Metadaten für Entity {0}! Table-Attribut vergessen?", entityType));
            }

            var notMappedProperties = entityMetadata.NoMetadataProperties.ToList();
            if (notMappedProperties.Any())
            {
                // If every property lacks a column, the table is treated as missing; with 5 of 5
                // properties unmapped, TableDoesNotExist is raised. Otherwise the missing column
                // names are listed.
                if (notMappedProperties.Count == entityMetadata.Properties.Count)
                {
                    throw new EntityException(EntityException.EntityExceptionType.TableDoesNotExist, string.Format("Tabelle {0} von Entity {1} existiert nicht.", entityMetadata.TableName, entityType));
                }
                else
                {
                    throw new EntityException(EntityException.EntityExceptionType.ColumnDoesNotExist, string.Format("Tabellenspalten von Entity {0} existieren nicht in Tabelle {1}: {2}", entityType, entityMetadata.TableName, string.Join(", ", notMappedProperties.Select(p => p.PropertyName))));
                }
            }

            return entityMetadata;
        }

        /// <summary>
        /// Brackets the schema and table separately, and omits the schema part when it is empty,
        /// giving "[dbo].[Orders]" or "[Orders]".
        /// </summary>
        protected static string GetTableFullNameInBrackets(EntityMetadata metadata)
        {
            return (string.IsNullOrEmpty(metadata.TableSchema) ? string.Empty : "[" + metadata.TableSchema + "].") + "[" + metadata.TableName + "]";
        }

        #endregion
    }
}
