/*
 * Looks up machine data folders, keeps a plain-text log file and fills int arrays. sysGetPathName
 * builds a path under the common documents folder and appends a per-machine subfolder only for the
 * drive kinds it lists. LogOpen gets the log path through Proc.qsGetIniPath and deletes any old
 * log. LogWrite and LogWriteLine then append timestamped Shift_JIS text to that path, so LogOpen
 * has to run first. LogName is static, so every caller writes to the same log file.
 */
using System;
using System.IO;
using System.Text;

namespace TelroNia
{
    class Cam
    {
        // オフセットと定数
        private static string LogName;

        /// <summary>
        /// Values not handled in sysGetPathName make it return false with the MT Path folder.
        /// </summary>
        public enum DriveKind
        {
            DRV_COMMON_DOC = -1,	/* ユーザー共通ドキュメント用 */
            DRV_QD,		    /* QD64使用のドライブ */
            DRV_QC,		    /* QC80使用のドライブ */
            DRV_QS,		    /* QS104使用のドライブ */
            DRV_DAT,		/* DATファイル用のドライブ */
            DRV_SMB,		/* SMDファイル用のドライブ */
            DRV_DAT_DOS,	/* DATファイルDOS/V用のドライブ */
            DRV_SMB_DOS,	/* SMDファイルDOS/V用のドライブ */
            DRV_GB,		    /* PolyLoad(GB202B)用のドライブ */
            DRV_DXF,		/* DXFファイル用のドライブ */
            DRV_HPGL,		/* HPGLファイル用のドライブ */
            DRV_FPZ,		/* QS100XA(全自動プリント機)用のドライブ */
            DRV_QA,		    /* QA102用のドライブ */
            DRV_FPNT,		/* FPNTデータ用のドライブ */
            DRV_BGA,		/* BGAデータ用のドライブ */
            DRV_DEGI,		/* デジタカメラ(FXD-V11)用のドライブ */
            DRV_DEGICAM,	/* デジタカメラ(FXD-V11)の画像格納ドライブ */
            DRV_HTGB,	    /* PolyLoad(GB202B)用のドライブ */
            DRV_MEAS,	    /* 計測データ用ドライブ */
            DRV_DCAM2,		/* デジタカメラ(BC-20)用のドライブ */
            DRV_DCAM3,		/* デジタカメラ(FXD-V12)用のドライブ */
            DRV_DIGI3,		/* デジタカメラ(FXD-V12)用のドライブ */
            DRV_DCAM4,		/* デジタカメラ(MX-5200)用のドライブ */
            DRV_DIGI4,		/* デジタカメラ(MX-5200)用のドライブ */
            DRV_FPST,		/* FPステンシルデータ用のドライブ */
            DRV_SPRT,		/* スクリーン印刷機用のドライブ */
            DRV_CAMTP,		/* CAM-TP用のドライブ */
            DRV_DFM300,		/* DFM-300用のドライブ */
            DRV_FPTB,		/* FPTB(全自動マウンター)用のドライブ */
            DRV_FPAT,		/* FPAT(全検機)用のドライブ */
        }
        // ファイルパスの取得
        public static bool sysGetPathName(DriveKind DRV_No, out String PathName)
        {
            // PathName gets the base folder before the switch, so a false return still leaves the
            // base folder in it. Each handled kind ends with a backslash, so a file name can be
            // appended directly.
            PathName = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\Fenrilia Software\\MT Path";

            switch (DRV_No)
            {
                // Subfolder names do not always match the enum names: DRV_QS maps to FP21 and
                // DRV_QA to FB3.
                case DriveKind.DRV_QS:
                    PathName = PathName + "\\FP21\\";
                    break;
                /* QS100 1空白プログラムデータ */
                case DriveKind.DRV_FPZ:
                    PathName = PathName + "\\FPZ\\";
                    break;    /* QS100       1数据全自动打印用 */
                case DriveKind.DRV_QA:
                    PathName = PathName + "\\FB3\\";
                    break;
                case DriveKind.DRV_FPNT:
                    PathName = PathName + "\\FPNT\\";
                    break;
                case DriveKind.DRV_FPST:
                    PathName = PathName + "\\FPST\\";
                    break;
                case DriveKind.DRV_SPRT:
                    PathName = PathName + "\\SPRT\\";
                    break;	/* SP300           1丝网印刷机共用 */
                /* ソルダーペースト印刷機SP300 使用 */
                case DriveKind.DRV_CAMTP:
                    PathName = PathName + "\\CAMTP\\";
                    break;
                case DriveKind.DRV_DFM300:
                    PathName = PathName + "\\DFM300\\";
                    break;
                case DriveKind.DRV_FPTB:
                    PathName = PathName + "\\FPTB\\";
                    break;
                case DriveKind.DRV_FPAT:
                    PathName = PathName + "\\FPAT\\";
                    break;
                default:
                    return false;

            }

            return true;
        }

        // ログファイル作成
        public static void LogOpen()
        {
            // Any exception, from the path lookup or from deleting a file that is in use, is
            // swallowed. LogName then keeps whatever value it held before.
            try
            {

                Proc.qsGetIniPath("TermProc.log", out LogName);

                // Deleting the old file gives each session an empty log, because the write methods
                // only append.
                if (File.Exists(LogName) == true)
                {
                    File.Delete(LogName);
                }
            }
            catch
            {
                return;
            }
        }

        // ログファイル書き込み(改行なし)
        public static void LogWrite(String LogData)
        {
            Encoding enc = Encoding.GetEncoding("shift_jis");
            // File.AppendAllText creates the file when it is missing and opens and closes it on
            // every call. No line break is written, so the next entry continues on the same line.
            File.AppendAllText(LogName, string.Format("******** {0}   {1}", DateTime.Now, LogData), enc);
        }

        // ログファイル書き込み(改行あり)
        public static void LogWriteLine(String LogData)
        {
            Encoding enc = Encoding.GetEncoding("shift_jis");
            // Each entry starts with asterisks and DateTime.Now in the current culture's format,
            // and ends with CR LF.
            File.AppendAllText(LogName, string.Format("******** {0}   {1}\r\n", DateTime.Now, LogData), enc);
        }

        public static void LogClose()
        {

        }

        // Memset処理
        public static void Memset(ref int[] aiSrc, int iVal)
        {
            int i;

            // Runs from the array's lower bound to its upper bound. An empty array has upper bound
            // -1, so nothing is written.
            for (i = aiSrc.GetLowerBound(0); i <= aiSrc.GetUpperBound(0); i++)
            {		// 先頭ステップから終了ステップまで繰る
                aiSrc[i] = iVal;
            }
        }
    }
}
