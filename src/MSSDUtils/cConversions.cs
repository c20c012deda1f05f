using System;
using System.Globalization;

namespace MSSDUtils
{
    public static class cConversions
    {
        /// <summary>
        /// Text that does not parse gives 0.
        /// </summary>
        public static int sysStringToInt(string sValue)
        {
            int nRet;
            int.TryParse(sValue, out nRet);
            return nRet;
        }

        /// <summary>
        /// Text that does not parse gives 0; the text is read in the current culture, as
        /// DataRow.ToString writes it.
        /// </summary>
        public static decimal sysStringToDecimal(string sValue)
        {
            decimal nRet;
            decimal.TryParse(sValue, out nRet);
            return nRet;
        }

        /// <summary>
        /// Reads a date written as yyyyMMdd.
        /// </summary>
        public static DateTime sysMSSDateToDateTime(string sDate)
        {
            return DateTime.ParseExact(sDate, "yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
