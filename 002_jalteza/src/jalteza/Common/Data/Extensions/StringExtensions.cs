/*
 * Wraps strings and decimals as typed parameter descriptions. The string helpers choose AnsiString
 * or Unicode String, optionally with a size. The decimal helpers choose Decimal, optionally with
 * precision and scale, or Currency. The obsolete ToColumnStringParameter builds the same
 * ImplicitParameter as ToColumnParameter, leaving the type to be resolved from the table and
 * column.
 */
using VelnoMex.Data.Metadata;
using jalteza.Common.Data.Metadata;
using System;
using System.Data;

namespace jalteza.Common.Data.Extensions
{
    public static class StringExtensions
    {

        [Obsolete("Bitte die ToColumnParameter-Methode nutzen!")]
        public static IParameterTypeWrapper ToColumnStringParameter(this String value, string tableName, string columnName)
        {
            return new ImplicitParameter(tableName, columnName, value);
        }


        public static IParameterTypeWrapper ToAnsiStringParameter(this String value)
        {
            return new ExplicitParameter(value, DbType.AnsiString);
        }

        public static IParameterTypeWrapper ToAnsiStringParameter(this String value, int size)
        {
            return new ExplicitParameter(value, size, DbType.AnsiString);
        }

        public static IParameterTypeWrapper ToUnicodeStringParameter(this String value)
        {
            return new ExplicitParameter(value, DbType.String);
        }

        public static IParameterTypeWrapper ToUnicodeStringParameter(this String value, int size)
        {
            return new ExplicitParameter(value, size, DbType.String);
        }
    }

    public static class DecimalExtensions
    {
        public static IParameterTypeWrapper ToDecimalParameter(this Decimal value)
        {
            return new ExplicitParameter(value, DbType.Decimal);
        }

        /// <summary>
        /// Both bytes are passed unchanged to ExplicitParameter, so precision 18 and scale 2
        /// describe values such as 1234.56.
        /// </summary>
        public static IParameterTypeWrapper ToDecimalParameter(this Decimal value, byte precision, byte scale)
        {
            return new ExplicitParameter(value, precision, scale, DbType.Decimal);
        }

        public static IParameterTypeWrapper ToCurrencyParameter(this Decimal value)
        {
            return new ExplicitParameter(value, DbType.Currency);
        }

    }
}
