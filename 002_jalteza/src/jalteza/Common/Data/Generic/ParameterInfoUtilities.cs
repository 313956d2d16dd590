/*
 * Turns parameter values of several shapes into lists of ParameterInfo for the generic commands.
 * GetValueList flattens any input into name, value and comparison triples, and GetValues folds
 * them into a case-insensitive dictionary. The delete, entity, insert and update methods walk the
 * entity metadata and call CreateParameterInfo once per chosen property, so the metadata, not the
 * input, decides which parameters exist. GetParameterInfos works the other way round: it walks the
 * input and looks up a property for each name. Subclasses can replace GetDynamicFields and
 * CreateParameterInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using jalteza.Common.Data.Contracts;
using jalteza.Common.Data.Metadata;
using jalteza.Common.DataAccess;
using ParameterInfo = jalteza.Common.Data.Metadata.ParameterInfo;

namespace jalteza.Common.Data.Generic
{
    /// <summary>
    /// Builds command parameters from parameter values: a dictionary, a list of
    /// <see cref="QueryParameter"/>s, or any object (an anonymous object or an entity) whose
    /// public properties and dynamic fields are the values. Parameters are named after the
    /// entity property, as the generic commands expect.
    /// </summary>
    internal abstract class ParameterInfoUtilities : IParameterInfoUtilities
    {
        /// <summary>
        /// Reflection over an object skips this property, and GetDynamicFields reads it instead.
        /// </summary>
        private const string DynamicFieldsPropertyName = "DynamicFields";

        /// <inheritdoc />
        public List<ParameterInfo> ConvertToParameterInfos(object parameterValues)
        {
            // A list of ParameterInfo is returned as the same instance; any other input goes
            // through GetValues, so repeated names keep only the last value and no column is
            // attached.
            if (parameterValues is List<ParameterInfo> parameterInfos)
                return parameterInfos;
            return GetValues(parameterValues).Select(v => new ParameterInfo(v.Key, v.Value.value, null, v.Value.comparisonOperator)).ToList();
        }

        /// <summary>
        /// Values without a mapped property of the entity type get no column (and are refused in
        /// a WHERE clause).
        /// </summary>
        public List<ParameterInfo> GetParameterInfos<TParameterValues>(IEntityMetadataRepository entityMetadataRepository,
            Type entityType, TParameterValues parameterValues)
        {
            var mappedProperties = entityMetadataRepository.GetEntityMetaInformation(entityType)?.MappedProperties.ToList()
                                   ?? new List<MappedPropertyMetadata>();
            var result = new List<ParameterInfo>();
            foreach (var value in GetValueList(parameterValues))
            {
                // Matching tries the property name first and then the column name, both ignoring
                // case, so a key spelled like the column still finds its property.
                var property = mappedProperties.FirstOrDefault(p => string.Equals(p.PropertyName, value.Key, StringComparison.OrdinalIgnoreCase))
                               ?? mappedProperties.FirstOrDefault(p => string.Equals(p.Column.ColumnName, value.Key, StringComparison.OrdinalIgnoreCase));
                // The same property filtered twice (e.g. a range) needs two parameter names.
                var name = value.Key;
                // The check is case-sensitive and the suffix is the current count: two "Date"
                // filters become "Date" and "Date_1", but "date" and "Date" keep their names.
                if (result.Any(p => p.Name == name))
                    name += "_" + result.Count;
                // A value with no matching property still becomes a parameter, with a null column.
                result.Add(property != null
                    ? CreateParameterInfo(property, name, value.Value)
                    : new ParameterInfo(name, value.Value.value, null, value.Value.comparisonOperator));
            }
            return result;
        }

        /// <inheritdoc />
        public List<ParameterInfo> GetParameterInfosForDelete<T>(T parameterValues, EntityMetadata entityMetadata)
        {
            // Only key properties get a parameter; a key absent from the values gets null with
            // EqualTo.
            return CreateParameterInfos(GetValues(parameterValues), entityMetadata.MappedProperties.Keys());
        }

        /// <inheritdoc />
        public List<ParameterInfo> GetParameterInfosForEntity<T>(T parameterValues, EntityMetadata entityMetadata)
        {
            // Every fixed mapped property gets a parameter, plus the dynamic fields the values
            // carry; properties with no value get null.
            return CreateParameterInfos(GetValues(parameterValues), entityMetadata.StaticPropertiesOrSetDynamicFields(GetDynamicFields(parameterValues)));
        }

        /// <inheritdoc />
        public List<ParameterInfo> GetParameterInfosForInsert<T>(T parameterValues, EntityMetadata entityMetadata)
        {
            // Computed, identity and TAN-generated columns are left out because their values don't
            // come from the caller.
            return CreateParameterInfos(GetValues(parameterValues), entityMetadata
                .StaticPropertiesOrSetDynamicFields(GetDynamicFields(parameterValues))
                .ExcludeComputedOrIdentity()
                .Where(p => !p.IsTanGenerated));
        }

        /// <summary>
        /// The values to set and the keys; only properties the parameter values carry.
        /// </summary>
        public List<ParameterInfo> GetParameterInfosForUpdate<T>(T parameterValues, EntityMetadata entityMetadata)
        {
            var values = GetValues(parameterValues);
            // Key properties are kept even when computed, while other properties are kept only
            // when the values name them. The ignore-case dictionary makes "name" match a property
            // called "Name".
            return CreateParameterInfos(values, entityMetadata
                .StaticPropertiesOrSetDynamicFields(GetDynamicFields(parameterValues))
                .Where(p => (p.IsKey || !p.IsComputed) && values.ContainsKey(p.PropertyName)));
        }

        /// <summary>
        /// The metadata narrowed to the keys and <paramref name="propertiesToUpdate"/>.
        /// </summary>
        public EntityMetadata CreateEntityMetadataForFieldsOnlyUpdate<T>(T entity, EntityMetadata entityMetadata,
            MappedPropertyMetadata[] propertiesToUpdate)
        {
            // The key properties come first, followed by propertiesToUpdate, over the same table,
            // so a command built from this metadata sees no other columns.
            return new EntityMetadata(entityMetadata.Table,
                entityMetadata.Properties.Keys().Union(propertiesToUpdate).Cast<PropertyMetadata>().ToList());
        }

        /// <summary>
        /// The dynamic fields carried by the parameter values: a public property "DynamicFields"
        /// holding a dictionary; never null.
        /// </summary>
        protected virtual IDictionary<string, object> GetDynamicFields(object parameterValues)
        {
            // A DynamicFields property holding anything other than an IDictionary<string, object>
            // also yields the empty dictionary.
            return parameterValues?.GetType().GetProperty(DynamicFieldsPropertyName)?.GetValue(parameterValues) as IDictionary<string, object>
                   ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The parameter of one mapped property; the value is converted for the column when the
        /// command is built.
        /// </summary>
        protected virtual ParameterInfo CreateParameterInfo(MappedPropertyMetadata propertyMetadata, string parameterName,
            (object value, ComparisonOperator ComparisonOperator) parameterValue)
        {
            return new ParameterInfo(parameterName, parameterValue.value, propertyMetadata.Column, parameterValue.ComparisonOperator);
        }

        /// <summary>
        /// The parameters follow the order of the properties and are named after PropertyName; a
        /// property with no value gets (null, EqualTo).
        /// </summary>
        private List<ParameterInfo> CreateParameterInfos(Dictionary<string, (object value, ComparisonOperator comparisonOperator)> values,
            IEnumerable<MappedPropertyMetadata> properties)
        {
            return properties.Select(p => CreateParameterInfo(p, p.PropertyName,
                    values.TryGetValue(p.PropertyName, out var value) ? value : (null, ComparisonOperator.EqualTo)))
                .ToList();
        }

        private Dictionary<string, (object value, ComparisonOperator comparisonOperator)> GetValues(object parameterValues)
        {
            // Later entries overwrite earlier ones ignoring case: "Id" = 1 followed by "ID" = 2
            // leaves one entry with value 2.
            var values = new Dictionary<string, (object, ComparisonOperator)>(StringComparer.OrdinalIgnoreCase);
            foreach (var value in GetValueList(parameterValues))
                values[value.Key] = value.Value;
            return values;
        }

        private IEnumerable<KeyValuePair<string, (object value, ComparisonOperator comparisonOperator)>> GetValueList(object parameterValues)
        {
            // Dictionaries and plain objects carry no operator, so their entries compare with
            // EqualTo.
            KeyValuePair<string, (object, ComparisonOperator)> Equal(string name, object value) =>
                new KeyValuePair<string, (object, ComparisonOperator)>(name, (value, ComparisonOperator.EqualTo));

            // Case order matters: a sequence of QueryParameter or ParameterInfo is caught before
            // the dictionary cases, and IDictionary<string, object> is caught before the
            // non-generic IDictionary. Null gives no values.
            switch (parameterValues)
            {
                case null:
                    return Enumerable.Empty<KeyValuePair<string, (object, ComparisonOperator)>>();
                case IEnumerable<QueryParameter> queryParameters:
                    // ToList enumerates the input once, so later reads don't re-run a lazy
                    // sequence.
                    return queryParameters.Select(q => new KeyValuePair<string, (object, ComparisonOperator)>(q.Name, (q.Value, q.ComparisonOperator))).ToList();
                case IEnumerable<ParameterInfo> parameterInfos:
                    return parameterInfos.Select(p => new KeyValuePair<string, (object, ComparisonOperator)>(p.Name, (p.Value, p.ComparisonOperator))).ToList();
                case IDictionary<string, object> dictionary:
                    return dictionary.Select(e => Equal(e.Key, e.Value)).ToList();
                case IDictionary dictionary:
                    // Keys of a non-generic dictionary become names through ToString.
                    return dictionary.Keys.Cast<object>().Select(k => Equal(k.ToString(), dictionary[k])).ToList();
                default:
                    // Readable, non-indexed public properties come first and the dynamic fields
                    // after them. A dynamic field with a property's name therefore wins in
                    // GetValues and gets a "_" suffix in GetParameterInfos.
                    return parameterValues.GetType().GetProperties()
                        .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.Name != DynamicFieldsPropertyName)
                        .Select(p => Equal(p.Name, p.GetValue(parameterValues)))
                        .Concat(GetDynamicFields(parameterValues).Select(e => Equal(e.Key, e.Value)))
                        .ToList();
            }
        }
    }
}
