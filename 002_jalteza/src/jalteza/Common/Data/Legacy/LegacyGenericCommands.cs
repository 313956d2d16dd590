/*
 * Extends the generic SQL commands with two fallbacks. Entities that implement
 * ISupportDynamicFields supply their own dynamic fields, and parameters that implement
 * IParameterTypeWrapper count as type wrappers. Every constructor dependency goes straight to the
 * base class.
 */
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Generic;
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Data.Sql;
using System.Collections.Generic;
namespace jalteza.Common.Data.Legacy
{
    internal class LegacyGenericCommands : SqlGenericCommands
    {
        public LegacyGenericCommands(IDbConnectionFactory dbConnectionFactory, ILogger logger,
            IEntityMetadataRepository entityMetadataRepository, VelnoMex.Data.Contracts.IColumnMetadataRepository columnMetadataRepository,
            IParameterInfoUtilities parameterInfoUtilities, ITanProvider tanProvider,
            IEntityMapper entityMapper, ExpressionParser expressionParser)
            : base(dbConnectionFactory, logger, entityMetadataRepository, columnMetadataRepository,
                parameterInfoUtilities, tanProvider, entityMapper, expressionParser)
        {
        }

        /// <summary>
        /// The entity's own DynamicFields is used only when the base returns null. A non-null base
        /// result, even an empty one, is returned as is. Null is returned when the base gives null
        /// and the entity does not implement ISupportDynamicFields.
        /// </summary>
        protected override IDictionary<string, object> GetDynamicFields(object entity)
        {
            var dynamicFields = base.GetDynamicFields(entity);

            if (dynamicFields == null) {
                if (!(entity is ISupportDynamicFields supportDynamicFields))
                    return null;

                dynamicFields = supportDynamicFields.DynamicFields;
            }

            return dynamicFields;
        }

        protected override bool IsParameterTypeWrapper(object parameterValue)
        {
            return base.IsParameterTypeWrapper(parameterValue) || parameterValue is IParameterTypeWrapper;
        }
    }
}
