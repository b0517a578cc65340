/*
 * Reads typed settings from an INI file and writes string values back, through the profile-string
 * calls on UnsafeNativeMethods. Every typed reader calls the string reader, passing its default as
 * text where needed. It then parses the trimmed result and falls back to the caller's default when
 * parsing fails. Exceptions from the native calls are rethrown unchanged.
 */
using System;
using System.Text;
using System.Globalization;

namespace TelroNia
{
    class Ini
    {

        /// <summary>
        /// Reads into an 8192-character buffer, the same size passed as the buffer length, and
        /// trims surrounding whitespace from the result. strDefault is handed to the native call as
        /// its fallback value, so it is trimmed too.
        /// </summary>
        public static string GetIniFile(string strIniFileName,string strSecName,string strKeyName, string strDefault="")
        {
            StringBuilder sb;
            string strRetValue;

            try
            {

                sb = new StringBuilder(8192);
                UnsafeNativeMethods.GetPrivateProfileString(strSecName, strKeyName, strDefault, sb, 8192, strIniFileName);
                strRetValue = sb.ToString().Trim();

            }
            catch (System.Exception)
            {
                throw;
            }

            return strRetValue;

        }
        /// <summary>
        /// Only the exact text "1" or "0" is recognised: "true", "yes" or an empty value all return
        /// bDefault. Because the empty string is passed as the fallback, a missing key also returns
        /// bDefault.
        /// </summary>
        public static bool GetIniFile(string strIniFileName, string strSecName, string strKeyName, bool bDefault)
        {
            string strValue;
            strValue = GetIniFile(strIniFileName, strSecName, strKeyName, "");
            if (strValue == "1") return true;
            else if (strValue == "0") return false;
            return bDefault;
        }
        public static int GetIniFile(string strIniFileName, string strSecName, string strKeyName,int iDefault)
        {
            string strValue,strDefault;
            int iValue;
            // The default travels as text into the read, so a missing key comes back as, say, "30"
            // and parses back to 30.
            strDefault = iDefault.ToString();
            strValue = GetIniFile(strIniFileName, strSecName, strKeyName, strDefault);
            // Out-of-range or non-numeric text returns the default, e.g. "3000000000" or "abc".
            if (!int.TryParse(strValue, out iValue)) return iDefault;
            return iValue;
        }
        public static Int16 GetIniFile(string strIniFileName, string strSecName, string strKeyName, Int16 iDefault)
        {
            string strValue, strDefault;
            Int16 iValue;
            strDefault = iDefault.ToString();
            strValue = GetIniFile(strIniFileName,strSecName,strKeyName, strDefault);
            if (!Int16.TryParse(strValue, out iValue)) return iDefault;
            return iValue;
        }
        public static UInt16 GetIniFile(string strIniFileName, string strSecName, string strKeyName, UInt16 iDefault)
        {
            string strValue, strDefault;
            UInt16 iValue;
            strDefault = iDefault.ToString();
            strValue = GetIniFile(strIniFileName, strSecName, strKeyName, strDefault);
            if (!UInt16.TryParse(strValue, out iValue)) return iDefault;
            return iValue;
        }
        public static UInt32 GetIniFile(string strIniFileName, string strSecName, string strKeyName, UInt32 iDefault)
        {
            string strValue, strDefault;
            UInt32 iValue;
            strDefault = iDefault.ToString();
            strValue = GetIniFile(strIniFileName, strSecName, strKeyName, strDefault);
            if (!UInt32.TryParse(strValue, out iValue)) return iDefault;
            return iValue;
        }

        public static Int64 GetIniFile(string strIniFileName, string strSecName, string strKeyName, Int64 iDefault)
        {
            string strValue, strDefault;
            Int64 iValue;
            strDefault = iDefault.ToString();
            strValue = GetIniFile(strIniFileName, strSecName, strKeyName, strDefault);
            if (!Int64.TryParse(strValue, out iValue)) return iDefault;
            return iValue;
        }
        public static double GetIniFile(string strIniFileName, string strSecName, string strKeyName, double dDefault)
        {
            string strValue, strDefault;
            double dValue;
            // Parsing uses the ja-JP culture with NumberStyles.Float, which accepts a leading
            // sign, a '.' decimal point and an exponent but no group separators. So "1.5e3" gives
            // 1500, while "1,500" fails and returns dDefault.
            CultureInfo ci = CultureInfo.GetCultureInfo("ja-JP");

            strDefault = dDefault.ToString();
            strValue = GetIniFile(strIniFileName, strSecName, strKeyName, strDefault);
            if (!double.TryParse(strValue, NumberStyles.Float, ci, out dValue)) return dDefault;

            return dValue;

        }

        public static bool WriteIniFile(string strIniFileName,string strSecName,string strKeyName,string strWriteValue)
        {
            try
            {
                // Returns true only when the native call returns a positive value; zero or less
                // maps to false, and any exception is rethrown.
                if (UnsafeNativeMethods.WritePrivateProfileString(
                    strSecName,
                    strKeyName,
                    strWriteValue,
                    strIniFileName) > 0) return true;
                else return false;
            }
            catch (System.Exception)
            {
                throw;
            }
            
        }

    }
}
