using System.Globalization;

namespace BeamDesign
{
    public static class Util
    {
        /// <summary>
        /// value rounded to the given decimals, without trailing zeros
        /// </summary>
        public static string r2str(double value, int digits)
        {
            return value.ToString("0." + new string('#', digits), CultureInfo.InvariantCulture);
        }
    }
}
