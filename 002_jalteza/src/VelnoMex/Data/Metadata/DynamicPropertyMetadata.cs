/*
 * Property metadata for values that are kept in an object's dynamic-field dictionary rather than
 * in a real CLR property.
 */
using System;
using System.Collections.Generic;
using jalteza.Common.Data.Interfaces;
using jalteza.Common.Data.Metadata;

namespace VelnoMex.Data.Metadata
{
	public class DynamicPropertyMetadata : MappedPropertyMetadata
	{
		internal DynamicPropertyMetadata(string propertyName, Type propertyType, ColumnMetadata column)
			: base(propertyName, propertyType, column, false, false, false, null)
		{
		}

		/// <summary>
		/// Writes the value under PropertyName, adding the entry or replacing an existing one. An
		/// object that does not implement ISupportDynamicFields, or whose dictionary is null, is
		/// left unchanged and no error is raised.
		/// </summary>
		public override void SetValue(object instance, object value)
		{
			var dictionary = GetDynamicFields(instance);
			if(dictionary == null)
				return;
			dictionary[PropertyName] = value;
		}

		private static IDictionary<string, object> GetDynamicFields(object obj)
		{
			if (!(obj is ISupportDynamicFields supportsDynamicFieldsObj))
				return null;
			return supportsDynamicFieldsObj.DynamicFields;
		}
	}
}
