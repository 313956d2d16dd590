/*
 * Adapts parameter building in two ways: dynamic fields fall back to ISupportDynamicFields, and
 * bool values for Int16Column properties become numbers before the base builds the parameter.
 */
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Generic;
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Data.Metadata;
using jalteza.Common.DataAccess;
using VelnoMex.Data.Metadata;
using System.Collections.Generic;

namespace jalteza.Common.Data.Legacy
{
    internal class LegacyParameterInfoUtilities : ParameterInfoUtilities
    {
        protected override IDictionary<string, object> GetDynamicFields(object parameterValues)
        {
            var dynamicFields = base.GetDynamicFields(parameterValues);

            // The fallback triggers when the base result is empty, so the base must return a
            // non-null dictionary. If the entity has no fields of its own, the empty base result
            // is kept.
            if (dynamicFields.Count == 0)
            {
                dynamicFields = (parameterValues as ISupportDynamicFields)?.DynamicFields ?? dynamicFields;
            }

            return dynamicFields;
        }

        protected override ParameterInfo CreateParameterInfo(MappedPropertyMetadata propertyMetadata, string parameterName, (object value, ComparisonOperator ComparisonOperator) parameterValue)
        {
            // Example: true becomes -1 and false becomes 0. The tuple is a copy, so only the value
            // handed to the base changes.
            if (propertyMetadata.Column is Int16Column && parameterValue.value is bool value)
            {
                parameterValue.value = value ? -1 : 0;
            }

            return base.CreateParameterInfo(propertyMetadata, parameterName, parameterValue);
        }
    }
}
