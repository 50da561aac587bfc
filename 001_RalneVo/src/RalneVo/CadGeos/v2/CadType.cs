using System;
using System.Globalization;

namespace RalneVo.CadGeos.v2
{
    /// <summary>
    /// Conversions of the texts read from XML and exchange files. A text that is empty or not a
    /// number gives the default; a number outside min..max is brought back to the nearer bound.
    /// </summary>
    internal static class CadType
    {
        internal static int CastToInt(string text, int def, int min = int.MinValue, int max = int.MaxValue)
        {
            int value;
            if (string.IsNullOrEmpty(text) || !int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return def;
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Both '.' and ',' are read as the decimal separator; no group separator is accepted.
        /// </summary>
        internal static double CastToDbl(string text, double def = 0.0, double min = double.MinValue, double max = double.MaxValue)
        {
            double value;
            if (string.IsNullOrEmpty(text) ||
                !double.TryParse(text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ||
                double.IsNaN(value) || double.IsInfinity(value))
                return def;
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Y/YES/S/SI/TRUE/1 are true and N/NO/FALSE/0 are false, in any case; anything else
        /// gives the default.
        /// </summary>
        internal static bool CastToBool(string text, bool def = false)
        {
            if (string.IsNullOrEmpty(text))
                return def;
            switch (text.Trim().ToUpperInvariant())
            {
                case "Y": case "YES": case "S": case "SI": case "TRUE": case "1":
                    return true;
                case "N": case "NO": case "FALSE": case "0":
                    return false;
            }
            return def;
        }

        /// <summary>
        /// The value with a fixed number of decimals, the given decimal separator and no grouping,
        /// e.g. 3.5 with 4 decimals and '.' gives "3.5000".
        /// </summary>
        internal static string FormattaQuota(double value, int decimals, char separator)
        {
            string text = value.ToString("F" + Math.Max(0, decimals).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            return text.Replace('.', separator);
        }
    }
}
