/*
 * Builds a culture for parsing imported values from the import definition's decimal separator and
 * date patterns. All other settings come from the current culture.
 */
using System;
using System.Globalization;
using jalteza.Common.Import.Models;

namespace jalteza.Common.Import
{
	class ImportFormatProvider : IFormatProvider
	{
		private readonly CultureInfo _importCulture;

		public ImportFormatProvider(ImportDefinition definition)
		{
			// The group separator is "," only when the decimal separator is "."; any other decimal
			// separator gets ".". For example, a decimal separator of "," lets "1.234,5" read as
			// 1234.5.
			var groupSeparator = (definition.DecimalSeparator == ".") ? "," : ".";

			_importCulture = new CultureInfo(CultureInfo.CurrentCulture.Name)
			{
				NumberFormat =
				{
					CurrencyDecimalSeparator = definition.DecimalSeparator,
					NumberDecimalSeparator = definition.DecimalSeparator,
					PercentDecimalSeparator = definition.DecimalSeparator,
					CurrencyGroupSeparator = groupSeparator,
					NumberGroupSeparator = groupSeparator,
					PercentGroupSeparator = groupSeparator
				},
				DateTimeFormat =
				{
					ShortDatePattern = definition.ShortDatePattern,
					LongDatePattern = definition.LongDatePattern,
				}
			};
		}

		public object GetFormat(Type formatType)
		{
			return _importCulture.GetFormat(formatType);
		}
	}
}
