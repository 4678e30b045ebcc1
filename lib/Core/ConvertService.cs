/*
 * Converts database and control values to string, int, decimal, bool and DateTime, and maps null
 * and DBNull to "", 0, false or MinValue. The numeric and bool conversions also treat blank or
 * whitespace text as empty. Numeric text is parsed with the invariant culture, and dates with the
 * current culture.
 */
using System;
using System.Globalization;

namespace Torvoza.Core
{
    /// <summary>
    /// 类型转换：null、DBNull、"" 转为 ""、0、false、DateTime.MinValue
    /// </summary>
    public static class ConvertService
    {
        private static bool IsEmpty(object value)
        {
            return value == null || value == DBNull.Value || (value is string && ((string)value).Trim() == "");
        }

        public static string ConvertToString(object value)
        {
            // Whitespace is kept here: "  " stays "  ", while the other conversions treat it as
            // empty.
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        /// <summary>
        /// 转整数，小数部分截去（0.5 → 0，"2.7" → 2）；不是数字的文本为 0
        /// </summary>
        public static int ConvertToInt(object value)
        {
            if (IsEmpty(value)) return 0;
            if (value is bool) return (bool)value ? 1 : 0;
            decimal result;
            if (value is string)
            {
                // NumberStyles.Any accepts thousands separators, signs and a currency symbol, so
                // "1,234.9" gives 1234. Text that does not parse gives 0 rather than an error.
                if (!decimal.TryParse(((string)value).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result)) return 0;
            }
            else
            {
                result = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            // Truncate rounds toward zero, so -2.7 gives -2. A value outside the int range makes
            // the cast throw OverflowException.
            return (int)decimal.Truncate(result);
        }

        /// <summary>
        /// 转小数；不是数字的文本抛出 FormatException
        /// </summary>
        public static decimal ConvertToDecimal(object value)
        {
            if (IsEmpty(value)) return 0;
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is string) return decimal.Parse(((string)value).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 转布尔：bool、数字（非 0 为 true）、"1"/"0"/"true"/"false"
        /// </summary>
        public static bool ConvertToBool(object value)
        {
            if (IsEmpty(value)) return false;
            if (value is bool) return (bool)value;
            string text = value.ToString().Trim();
            bool flag;
            // bool.TryParse ignores case, so "TRUE" is true. Numeric text such as "2" is true, and
            // other text such as "abc" is false.
            if (bool.TryParse(text, out flag)) return flag;
            decimal number;
            if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number)) return number != 0;
            return false;
        }

        public static DateTime ConvertToDateTime(object value)
        {
            if (IsEmpty(value)) return DateTime.MinValue;
            if (value is DateTime) return (DateTime)value;
            DateTime result;
            // Text that does not parse as a date gives MinValue.
            return DateTime.TryParse(value.ToString(), out result) ? result : DateTime.MinValue;
        }
    }
}
