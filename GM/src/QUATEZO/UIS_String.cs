using System;
using System.Globalization;
using System.Text.RegularExpressions;


namespace QUATEZO
{
    public class UIS_String
    {
        //Convert value to a string with a fixed number of digits and use custom decimal separator and digit numbers.
        public static string Rtos(double val,
            string decSeparator, int precision)
        {
            NumberFormatInfo customFormat = new NumberFormatInfo();
            customFormat.NumberDecimalSeparator = decSeparator;                        
            // Values outside 0 to 99 throw ArgumentOutOfRangeException.
            customFormat.NumberDecimalDigits = precision;
            customFormat.NumberGroupSeparator = "";

            // "F" without a digit count takes NumberDecimalDigits and rounds, so Rtos(1234.567,
            // ",", 2) gives "1234,57".
            return val.ToString("F", customFormat);            
        }
    }

    public static class stringExtender
    {
        public static bool IsNumeric (this string val, IFormatProvider format)
        {
            double myout;
            // Only a decimal point is allowed, so "-1", " 1" and "1e3" return false.
            return double.TryParse(val, NumberStyles.AllowDecimalPoint, format, out myout);
        }

        /// <summary>
        /// Matches the whole text against a wildcard filter: '*' stands for any run of characters,
        /// '?' for one. A null text matches nothing.
        /// </summary>
        public static bool WCMatch(this string val, string filter)
        {
            if (val == null) { return false; }
            string pattern = "^" + Regex.Escape(filter).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return Regex.IsMatch(val, pattern, RegexOptions.Singleline);
        }
    }
}
