/* Win32 API Dll Import */

/* Assembly に埋め込まれたメッセージリソース */
using TerminalProRes;

namespace TelroNia
{
    /// <summary>
    /// メッセージ定義、メッセージ取得
    /// CommonDG/_DG_lib.cs より
    /// </summary>
    class qsmsg
    {
        /* 組み込みメッセージ TerminalProRes から読み込み */
	    public enum enMsg
        {
            // 未定義
            NONE = 0,

            // WATCHERR  0x0000 */
            ERROR = 1,

            // ERR_LIST_WATCH */
            WARNING = 2,

            // 00508 #define FILE_OPEN_ERR       508
            // OPERATION参照
            FILE_OPEN_ERR = 20508,
	
            // 30822 #define FPZ_ERR_INTERLOCK    30822
            // HDRVDATA/Src/_FPZ_ERR.H参照
            FPZ_ERR_INTERLOCK = 30822,

            // 30950 #define FPZ_ERR_OPEN      30950
            // 30951 #define FPZ_ERR_ACCESS    30951
            // 30952 #define FPZ_ERR_NOT_OPEN  30952
            // 30953 #define FPZ_ERR_LENGTH    30953
            // 30954 #define FPZ_ERR_SEND      30954
            // 30955 #define FPZ_ERR_RETRY     30955
            // 30956 #define FPZ_ERR_RECEIVE   30956
            // 30957 #define FPZ_ERR_ESC       30957
            // 30958 #define FPZ_ERR_PORT      30958
            // 30959 #define FPZ_ERR_COND      30959
            // 30960 #define FPZ_ERR_MACHIN    30960
            // 30961 #define FPZ_ERR_COMM      30961
            // 30962 #define FPZ_ERR_ILLEGAL   30962
            // 30963 #define FPZ_ERR_H_LIMIT   30963 加工範囲外です。
            // 30964 #define FPZ_ERR_ARAM      30964
            // 30965 #define FPZ_ERR_DATA      30965
            // 30967 #define FPZ_ERR_SENSOR    30967  センサー検出中はＸＹテーブル操作出来ません。
            // 30968 #define FPZ_ERR_STATUS    30968 指定されたステータスではコマンドを実行できません。
            // 30969 #define FPZ_ERR_NG        30969
            // 30970 #define FPZ_ERR_NOTORG    30970
            // 30971 #define FPZ_ERR_KAKUNIN   30971
            // 30972 #define FPZ_ERR_ORG       30972
            // 30973 #define FPZ_ERR_THERMAL   30973
            // 30974 #define FPZ_ERR_SHIFT_ESC 30974
            // OPERATION 参照
            FPZ_ERR_OPEN = 30950,
            /// <summary>
            /// The FPZ_ERR_* values mirror the native error numbers listed above and must match
            /// them exactly, because the number itself picks the message. 30966 has no member.
            /// </summary>
            FPZ_ERR_ACCESS = 30951,
            FPZ_ERR_NOT_OPEN = 30952,
            FPZ_ERR_LENGTH = 30953,
            FPZ_ERR_SEND = 30954,
            FPZ_ERR_RETRY = 30955,
            FPZ_ERR_RECEIVE = 30956,
            FPZ_ERR_ESC = 30957,
            FPZ_ERR_PORT = 30958,
            FPZ_ERR_COND = 30959,
            FPZ_ERR_MACHIN = 30960,
            FPZ_ERR_COMM = 30961,
            FPZ_ERR_ILLEGAL = 30962,
            FPZ_ERR_H_LIMIT = 30963,
            FPZ_ERR_ARAM = 30964,
            FPZ_ERR_DATA = 30965,
            FPZ_ERR_SENSOR = 30967,
            FPZ_ERR_STATUS = 30968,
            FPZ_ERR_NG = 30969,
            FPZ_ERR_NOTORG = 30970,
            FPZ_ERR_KAKUNIN = 30971,
            FPZ_ERR_ORG = 30972,
            FPZ_ERR_THERMAL = 30973,
            FPZ_ERR_SHIFT_ESC = 30974,

            // 31000 #define QS_MSG_LIMIT01       31000 加工機範囲外
            QS_MSG_LIMIT01 = 31000,

            // 32010 #define FPZ_ERR_PARAM     32010
            // 32011 #define FPZ_ERR_TOOLNO    32011
            // 32012 #define FPZ_ERR_SPDLSPEED    32012 切削指定速度を超えています
            // HDRVDATA/Src/_FPZ_ERR.H 参照
            FPZ_ERR_PARAM = 32010,
            /// <summary>
            /// These stay equal to the numbers listed above. The message for a member is found only
            /// by its value, not by its name.
            /// </summary>
            FPZ_ERR_TOOLNO = 32011,
            FPZ_ERR_SPDLSPEED = 32012,

            // 32031 #define ERR_SOFTLIMIT_Z      32031
            // TP_Com/Src/_OPSERR.h
            ERR_SOFTLIMIT_Z = 32031,

            /* SAVNMSG.CPP OptionStackWrite() */
            // 40212
            // OPERATION/Src/saveData.cpp 参照
            SOLMSG3 = 40212,

            // 40220
            // TP_Com/Src/_OPSFILERR.h
            INV_TYPE_MSG = 40220,

            // 加工機種別定義により追加
            FPTBMSG01 = 40700,
            /// <summary>
            /// Machine-type messages are grouped in the 407xx range. The gap between the MSG and
            /// ERR members leaves room for more of each.
            /// </summary>
            FPTBMSG02 = 40710,
            FPTBERR01 = 40720,
            FPTBERR02 = 40721,
            FPTBERR03 = 40722,
        };

        /// <summary>
        /// 指定した id の文字列リソース読込
        /// </summary>
        /// <param name="msgid"></param>
        /// <returns></returns>
        internal static string Message(enMsg msgid)
        {
            // The numeric value of each enum member is the message key, so renumbering a member
            // changes which resource text is returned. Entries listed only in the comments above
            // still need a matching member before this method can reach them.
            int id = (int)msgid;

            // Resource keys are the enum value padded to five digits, so ERROR (1) looks up
            // "00001" and FILE_OPEN_ERR (20508) looks up "20508". A value above 99999 would give a
            // six-digit key, and negative values keep their sign, so new ids should stay within 0
            // to 99999.
            return MessageManager.GetMessage(id.ToString("00000"));
        }


    }
}
