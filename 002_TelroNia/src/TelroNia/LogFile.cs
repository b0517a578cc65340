/*
 * Writes timestamped, level-filtered lines to daily, size-rotated log files in one folder,
 * optionally echoing them to the console, and deletes old files by the date in their names.
 * Initilize sets the folder, file prefix, version stamp and default level, and must run before
 * writing or purging because only it sets the prefix. Every WriteLog overload funnels into the
 * Level-and-text form, which drops messages above OutputLevel, picks a file with GetFileName and
 * appends through WriteLogFile.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace TelroNia
{
	public class LogFile
  	{
		
	    /// <summary>
	    /// Lower numbers are more severe: a message is written when its level is less than or equal
	    /// to OutputLevel, so NoOutput suppresses every message, Error included.
	    /// </summary>
	    public enum enLogLevel : int
	    {
	        NoOutput = 0,
	        Error = 1,
	        Warning = 2,
            Information = 3,
            CallFunction = 4
	
	    }
	    /// <summary>
	    /// Rotation threshold: 20 × 1024 × 1024 = 20,971,520 bytes per file.
	    /// </summary>
	    const Int32 _MaxSize = 20 * 1024 * 1024;
        public enLogLevel OutputLevel
        {
            get { return _OutputLevel; }
            set { _OutputLevel = value; }
        }
        public bool OutputConsole
        {
            get { return _OutputConsole; }
            set { _OutputConsole = value; }
        }
        public string Path
        {
            get { return _Path; }
            set
            {
                // Appends a trailing backslash, so "Logs" becomes "Logs\". The value must be
                // non-empty, because Substring(-1, 1) throws on an empty string.
                if (value.Substring(value.Length - 1, 1) != "\\") value = value + "\\";
                _Path = value;
            }
        }
        public string Keyword
        {
            get { return _AppKeyword; }
            set { _AppKeyword = value; }
        }
        public string SubKeyword
        {
            get { return _SubKeyword; }
            set { _SubKeyword = value; }
        }


        public bool IsValid
        {
            get 
            {
                if (!string.IsNullOrEmpty(_Path))  return true;
                return false;
            }
        }
        public bool StackTrace
        {
            set { _OutputStackTrace = value; }
        }

        private string _Version;
        private string _AppKeyword;
        private string _SubKeyword;
        private string _Path;
        private string _FilePrefix;
        private enLogLevel _OutputLevel;
        private bool _OutputConsole;
        private bool _OutputStackTrace;
        private bool _LogFlag;
		
		public void Initilize(string strPrefix, string strAppkeyName,string strPath)
		{
			_AppKeyword = strAppkeyName;

            // The folder is kept only if it already exists; otherwise _Path stays as it was, and
            // while it is empty IsValid is false and every write is skipped.
            if (strPath.Length > 0 && Directory.Exists(strPath))
            {
                _Path = strPath;
            }

            _FilePrefix = strPrefix + _AppKeyword;
            _OutputLevel = enLogLevel.Warning;
			_OutputConsole = false;

            Microsoft.VisualBasic.ApplicationServices.ApplicationBase appBase = new Microsoft.VisualBasic.ApplicationServices.ApplicationBase();
            // The version stamp is the assembly version followed by the application directory's
            // last-write date in parentheses, and it appears on every line.
            _Version = appBase.Info.Version.ToString() + " (" + System.IO.File.GetLastWriteTime(appBase.Info.DirectoryPath).ToString("yyyy/MM/dd") + ")";

		}
        private string GetFileName()
        {
            string strFilePath = null;
            string strFileName = "";
            int i;
            // Tries suffixes 01 to 99 after the prefix and today's yyyyMMdd, stopping at the first
            // file that is missing or under _MaxSize. If all 99 are full, the loop ends on suffix
            // 99, which keeps growing.
            for (i = 1; i <= 99; i++)
            {
                strFileName = string.Format("{0}{1:D4}{2:D2}{3:D2}{4:D2}.log", _FilePrefix, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, i);
                strFilePath = System.IO.Path.Combine(_Path, strFileName);
                if (!System.IO.File.Exists(strFilePath))
                {
                    break;
                }
                FileInfo info = new FileInfo(strFilePath);
                if (info.Length < _MaxSize) break;

            }
            return strFilePath;
        }

        public void KillLog(Int16 sDaysLiving)
        {
            if (string.IsNullOrWhiteSpace(_Path)) return;
            if (!System.IO.Directory.Exists(_Path)) return;

            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(_Path);
            System.IO.FileInfo[] files = dir.GetFiles();
            System.IO.FileInfo file=null;
            DateTime dtOldestTime;
            int iOlderFilesDate;
            dtOldestTime = DateTime.Now.AddDays(sDaysLiving * -1);
            // The cut-off becomes a yyyyMMdd integer so it compares directly with the eight date
            // digits GetFileName writes after the prefix. With sDaysLiving 7 it is the date seven
            // days ago; a negative value moves it into the future.
            iOlderFilesDate = dtOldestTime.Year * 10000 + dtOldestTime.Month * 100 + dtOldestTime.Day;

            int iFileDate = 0;
            foreach (System.IO.FileInfo fx in files)
            {
                file = fx;
                // Matches names at least the prefix length plus 12 characters long (eight date
                // digits and ".log"). The name must start with the prefix, compared
                // case-sensitively, and end in ".log" in any case.
                if (file.Name.Length >= _FilePrefix.Length + 4 + 8
                   && string.Compare(file.Name.Substring(0, _FilePrefix.Length), _FilePrefix) == 0
                   && string.Compare(file.Name.Substring(file.Name.Length - 4, 4).ToUpper(), ".LOG")==0)
                {
                    // A file whose eight characters after the prefix are not a number is kept.
                    // Files dated strictly before the cut-off are deleted; the cut-off day itself
                    // is kept.
                    if (Int32.TryParse(file.Name.Substring(_FilePrefix.Length, 8), out iFileDate) && iFileDate < iOlderFilesDate)
                    {
                        file.Delete();
                    }
                }
                file = null;

            }
            for (int i = files.GetLength(0) - 1; i >= 0; i--)
            {
                files[i] = null;
            }
            files = null;

            //destroy objects by setting them to null values
            dir = null;
        }
        public void WriteLog(string strLogData)
        {
            WriteLog(enLogLevel.Error, strLogData);
        }
        /// <summary>
        /// Formats before any filtering and logs at Error level, so the line is written whenever
        /// OutputLevel is Error or higher.
        /// </summary>
        public void WriteLog(string formatString, params object[] args)
        {
            if (!IsValid) return;

            WriteLog(enLogLevel.Error, string.Format(formatString, args));
        }
        public void WriteLog(enLogLevel Level, string formatString,params object[] args)
        {
            if (!IsValid) return;

            // The level check comes before string.Format, so a filtered-out message costs no
            // formatting.
            if (Level > _OutputLevel) return;
            WriteLog(Level, string.Format(formatString, args));
        }


        public void WriteLog(enLogLevel Level, string LogData)
        {
            if (!IsValid) return;

            if (Level > _OutputLevel) return;
            // The keyword in the line is the app keyword joined directly with SubKeyword, with no
            // separator.
            WriteLogFile(GetFileName(), _AppKeyword + _SubKeyword, LogData);

        }
        public void WriteLog(Exception exObject,string strOutput="",bool bTrace=true)
        {
            if (!IsValid) return;

            Exception InnerEx;
            Exception OuterEx;
            string strOutMsg, strTrace;
            int iAtPos1, iAtPos2;
            string strCutTrace;

            strOutMsg = exObject.Message;
            strTrace = exObject.StackTrace;
            InnerEx= exObject;

            // When the top exception has no message, walks down InnerException until one has a
            // non-empty message or the chain ends, taking that exception's trace with it.
            if (string.IsNullOrEmpty(strOutMsg))
            {
                strOutMsg = "";
                while (string.IsNullOrEmpty(strOutMsg))
                {
                    if (InnerEx.InnerException == null) break;

                    OuterEx = null;
                    OuterEx = InnerEx;
                    InnerEx = null;
                    InnerEx = OuterEx.InnerException;

                    strOutMsg = InnerEx.Message;
                    strTrace = InnerEx.StackTrace;
                }
            }
            if (bTrace)
            {

                iAtPos1 = 0;
                iAtPos2 = 0;
                strCutTrace = null;
                // Drops leading " at" frames until only the last one remains, so just the
                // outermost frame is logged.
                while (strTrace != null && 0 <= iAtPos1)
                {
                    iAtPos1 = strTrace.IndexOf(" at");

                    if (0 <= iAtPos1)
                    {
                        iAtPos2 = strTrace.IndexOf(" at", iAtPos1 + 1);
                        if (0 > iAtPos2) break;
                        strCutTrace = strTrace.Substring(iAtPos2);
                        strTrace = strCutTrace;
                    }
                }

            }
            // Lines take the form "trace:message", plus "  [strOutput]" when extra text is given;
            // with bTrace false the full trace is kept.
            if (string.IsNullOrEmpty(strOutput))
            {
                WriteLog(enLogLevel.Error, strTrace + ":" + strOutMsg);
                return;
            }

            WriteLog(enLogLevel.Error, strTrace + ":" + strOutMsg + "  [" + strOutput + "]");


        }
        private void WriteLogFile(string strFilePath, string strAppKeyword, string strLogData)
        {
            StreamWriter sw = null;
            string strPrefixString=null;

            DateTime dt;

            // _LogFlag blocks a nested write on this instance while one is in progress; the
            // finally block clears it whether or not the write succeeded.
            if (_LogFlag) return;

            try
            {
                _LogFlag = true;
                sw = new StreamWriter(strFilePath, true);

                dt = DateTime.Now;

                // Each line starts like "yyyy/MM/dd HH:mm:ss:fff (keyword) [version] ", with a
                // colon before the milliseconds.
                strPrefixString = string.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}:{6:D3} ({7}) [{8}] ", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, 
                    dt.Millisecond,strAppKeyword,_Version);

                sw.WriteLine(strPrefixString + strLogData);

                sw.Close();
                sw = null;

                // The console echo happens only after the file line was written and closed.
                if (_OutputConsole)
                {
                    if (Console.Out != null)
                    {
                        Console.WriteLine(strPrefixString + strLogData);
                    }
                }

            }
            catch (Exception)
            {
                // A failed write is dropped silently: the writer is closed and no exception
                // reaches the caller.
                if (sw != null) sw.Close();
                
            }
            finally
            {
                _LogFlag = false;
            }

        }
   }
}
