using System;

namespace TelroNia
{
    /// <summary>
    /// システム設定用クラス
    /// </summary>
    class SystemSetting
    {
        // システムファイル CONFIG.SYS
        protected const string SYSTEM_FILE_NAME = "Config.sys";

        public String ProcDeviceName;           //加工機装置名#940731
        public String SettingProcDeviceName;    //設定加工機装置名#940803

        /// <summary>
        /// システム設定を読み込む
        /// </summary>
        /// <returns></returns>
        public Boolean ReadFile()
        {
            string pszPathName;
            string pszSection;
            string pszEntry;

            // システム設定のパス取得
            Cam.sysGetPathName(Cam.DriveKind.DRV_COMMON_DOC, out pszPathName);
            // The separator must be added here before the file name is appended, so the full path
            // is the MT Path folder plus "\Config.sys".
            pszPathName += "\\";
            pszPathName += SYSTEM_FILE_NAME;

            // [System] TYPE を読み込む( '0' : 標準機1  , '1' : 標準機2 , '2' : 標準機3)
            pszSection = "System";
            pszEntry = "TYPE";
            // The raw integer read from the file is narrowed to short and then cast to the enum.
            // Nothing checks the value against the defined machine types, so an unexpected entry
            // still becomes an enum value.
            int iValue = Ini.GetIniFile(pszPathName, pszSection, pszEntry, (int)Proc.enMachinType.FPTB);
            qsbase.MachinType = (Proc.enMachinType)(short)iValue;

            // This always returns true, even when the entry is missing or cannot be read.
            return true;
        }

        /// <summary>
        /// システム設定を書き込む
        /// </summary>
        /// <returns></returns>
        public Boolean WriteFile()
        {
            string pszPath;
            // システム設定のパス取得
            Cam.sysGetPathName(Cam.DriveKind.DRV_COMMON_DOC, out pszPath);
            pszPath += SYSTEM_FILE_NAME;

            return true;
        }

    }
}
