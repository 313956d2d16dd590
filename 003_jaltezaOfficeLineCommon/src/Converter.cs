/*
 * Static conversion helpers that forward to Sagede.Core.Tools.ConversionHelper. The one exception
 * is ToString(object), which sends decimals to DecimalToString; that method shows exactly two
 * decimals when the fraction has at most two digits and otherwise uses the double's default text.
 */
using System;
using System.Runtime.InteropServices;
using Sagede.Core.Tools;

namespace jalteza.OfficeLine.Common
{
  [ComVisible(false)]
  public class Converter
  {
    public static string EmptyStringToNull(string value)
    {
      return ConversionHelper.EmptyStringToNull(value);
    }

    public static bool ToBoolean(object value)
    {
      return ConversionHelper.ToBoolean(value);
    }

    public static DateTime ToDateTime(object value)
    {
      return ConversionHelper.ToDateTime(value);
    }

    public static short ToDBBoolean(object value)
    {
      return ConversionHelper.ToDBBoolean(value);
    }

    public static decimal ToDecimal(object value)
    {
      return ConversionHelper.ToDecimal(value);
    }

    public static decimal ToDecimal(object value, bool useInvariantCulture)
    {
      return ConversionHelper.ToDecimal(value, useInvariantCulture);
    }

    public static double ToDouble(object value)
    {
      return ConversionHelper.ToDouble(value);
    }

    public static double ToDouble(object value, bool useInvariantCulture)
    {
      return ConversionHelper.ToDouble(value, useInvariantCulture);
    }

    public static short ToInt16(object value)
    {
      return ConversionHelper.ToInt16(value);
    }

    public static int ToInt32(object value)
    {
      return ConversionHelper.ToInt32(value);
    }

    public static float ToSingle(object value)
    {
      return ConversionHelper.ToSingle(value);
    }

    public static float ToSingle(object value, bool useInvariantCulture)
    {
      return ConversionHelper.ToSingle(value, useInvariantCulture);
    }
    
    public static string ToString(object value)
    {
      // Only this overload special-cases decimal; the culture-aware overload below passes decimals
      // straight to ConversionHelper.
      if (value is decimal)
      {
        return jalteza.OfficeLine.Common.Converter.DecimalToString((decimal)value);
      }
      return ConversionHelper.ToString(value);
    }

    public static string ToString(object value, bool useInvariantCulture)
    {
      return ConversionHelper.ToString(value, useInvariantCulture);
    }

    public static string DecimalToString(decimal value)
    {
      // Default for longer fractions: the value is converted to double and printed in the current
      // culture, which can drop digits a decimal holds but a double cannot.
      string ret = ((Double)value).ToString();

      // Formatting the fractional part and subtracting 2 for the leading "0." counts its decimal
      // places. For example, 12.5 gives "0.5", one place, so "12.50"; 7 gives "0", so "7.00";
      // 1.2345 gives four places and keeps the double text.
      if ((value - System.Math.Truncate(value)).ToString("0.############################").Length - 2 <= 2)
      {
        ret = value.ToString("0.00");
      }

      return(ret);
    }
  }
}
