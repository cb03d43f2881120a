// Stand-in for the Welririx framework (Welririx.Data.Utilities): lenient conversions of UI and database values.
namespace Welririx.Data.Utilities
{
    using System;
    using System.Globalization;
    using Welririx.Core.Business;

    public static class Converter
    {
        public static string CastToString(object p_Value)
        {
            return (p_Value == null || p_Value is DBNull) ? NullDefault.StringDefault : Convert.ToString(p_Value, CultureInfo.InvariantCulture);
        }

        public static int CastToInt(object p_Value)
        {
            int result = NullDefault.IntDefault;
            if (p_Value is Enum)
            {
                result = Convert.ToInt32(p_Value);
            }
            else if (!int.TryParse(CastToString(p_Value), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                result = NullDefault.IntDefault;
            }
            return result;
        }

        public static bool StringToBoolean(string p_Value)
        {
            string l_sValue = CastToString(p_Value).Trim().ToUpperInvariant();
            return l_sValue == "TRUE" || l_sValue == "Y" || l_sValue == "YES" || l_sValue == "1" || l_sValue == "ON";
        }
    }
}
