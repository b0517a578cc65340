/*
 * Loads and saves machine, PC, process and SPRT settings between INI files and the shared qsbase
 * state. The get methods read keys from one section through Ini.GetIniFile, often passing the
 * current static value as the default, split semicolon lists with DevideStringToInt or
 * DevideStringToDouble, then copy the results into qsbase or the caller's struct. The set methods
 * take values from the caller's struct and qsbase, often through the same static fields, and write
 * them back with Ini.WriteIniFile. The static work and wk* fields are a staging area shared by all
 * of these methods, so what one call leaves there is the default or source for the next. The INI
 * reads and writes run inside catch blocks that discard exceptions, so a failure stops the
 * remaining steps silently and the method still returns true.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Globalization;    //culture info
using TerminalProRes;		// for strings

namespace TelroNia
{
	/// <summary>
	/// All shown members are static except SetProcCndOrg, so there is one copy of every wk* staging
	/// field for the whole program and every caller shares it.
	/// </summary>
	class Proc
	{
		#region const

		const int PCNATIV = 0x0001;

		/// <summary>
		/// The six process types are numbered so that each value equals its group (GROUP_*) plus 3
		/// times the side (PROC_TOP 0, PROC_BOTOM 1); for example PROC_HOLE_B = 1 + 3 × 1 = 4, and
		/// PROC_TYPE_MAX is the count of these values.
		/// </summary>
		public const int PROC_RINNKAKU_T = 0;
		public const int PROC_HOLE_T = 1;
		public const int PROC_GAI_T = 2;
		public const int PROC_RINNKAKU_B = 3;
		public const int PROC_HOLE_B = 4;
		public const int PROC_GAI_B = 5;
		public const int GROUP_RINNKAKU = 0;
		public const int GROUP_HOLE = 1;
		public const int GROUP_GAI = 2;
		public const int PROC_TOP = 0;
		public const int PROC_BOTOM = 1;
		public const int TOOL_DRILL = 1;
		public const int TOOL_CUTTER = 2;
		public const int TOOL_ROUTER = 3;
		/// <summary>
		/// Start ranges for wkThickMinMax and wkPressMinMax; qsGetProcInfo replaces them only when
		/// THICKLIMIT or PRESSLIMIT holds non-blank text.
		/// </summary>
		public const double THICK_MIN = -10;
		public const double THICK_MAX = 40;
		public const double PRESS_MIN = -1;
		public const double PRESS_MAX = 10;
		public const int PROC_TYPE_MAX = 6;

		public const int SPRTDENSO = 101;
		public const int FPSTDENKA = 102;

		#endregion

		#region "Enum"

		/// <summary>
		/// One bit per base machine: for each machine/solder pair in enMachinType, the mask equals
		/// 1 shifted left by the machine value divided by two. For example FPNT = 6 gives 1
		/// &lt;&lt; 3 = 0x0008, and FPAT = 18 gives 1 &lt;&lt; 9 = 0x0200.
		/// </summary>
		public enum enMachinMask : int
		{
			KIND_FP21 = 0x0001,
			KIND_FPZ = 0x0002,
			KIND_FB3 = 0x0004,
			KIND_FPNT = 0x0008,
			KIND_FPST = 0x0010,
			KIND_SPRT = 0x0020,
			KIND_CAMTP = 0x0040,
			KIND_DFM300 = 0x0080,
			KIND_FPTB = 0x0100,
			KIND_FPAT = 0x0200,
		}

		/// <summary>
		/// Up to FPATSOLDER, values come in pairs: each even value is a machine and the next odd
		/// value is its solder variant.
		/// </summary>
		public enum enMachinType : short
		{
			FP21 = 0,                          // QS
			FP21SOLDER,
			FPZ,                           // FPZ
			FPZSOLDER,
			FB3,                               // QA
			FB3SOLDER,
			FPNT,                              // FPNT
			FPNTSOLDER,
			FPST,
			FPSTSOLDER,

			SPRT,                          // SPRT
			SPRTSOLDER,
			CAMTP,                        // CAMT+
			CAMTPSOLDER,
			DFM300,                        // DFM300
			DFM300SOLDER,

			FPTB,
			FPTBSOLDER,

			FPAT,
			FPATSOLDER,

			AUTO,                              // QSinit: taken from Config.sys
			FPTB16,
		}

		public enum enCircleProc : short
		{
			CIR_CIRCLE = 0,                // Circle
			CIR_OCTAGON = 1,               // Half Octagon
		}

		public enum enHomeType : short
		{
			HOME_P1P2 = 0,				// P1->P2 Home
			HOME_P3P4 = 1,				// P3->P4 Home
			HOME_NEWP1P2 = 2,				// P1->P2 Home (4point Type
			HOME_ORDER = 3,				// Order Home( use ProcOder[6] is Group number )
		}

		#endregion

		#region "Struct"

		/// <summary>
		/// Per-tool drilling settings; RINKAKU_INF, HACHI_INF and GAI_INF repeat this layout and
		/// add a feed speed field.
		/// </summary>
		public struct DRIL_INF
		{
			public int dril_rpm;                  // 主軸回転数
			public double dril_deep;              // 掘り下げ深さ
			public short dril_atc;                // ATC位置
			public int mask;                  // USE mask
			public double down_ProcSpd;
			public int StepFlag;
			public string Comment;
		}

		public struct RINKAKU_INF
		{
			public double rinkaku_spd;            // 外周速度
			public int rinkaku_rpm;               // 主軸回転数
			public double dril_deep;              // 掘り下げ深さ
			public short dril_atc;                // ATC位置
			public int mask;                  // USE mask
			public double down_ProcSpd;
			public int StepFlag;
			public string Comment;
		}

		public struct HACHI_INF
		{
			public double hachi_spd;              // 中穴速度
			public int hachi_rpm;                 // 主軸回転数
			public double dril_deep;              // 掘り下げ深さ
			public short dril_atc;                // ATC位置
			public int mask;                  // USE mask
			public double down_ProcSpd;
			public int StepFlag;
			public string Comment;
		}

		public struct GAI_INF
		{
			public double gai_spd;                // 外周速度
			public int gai_rpm;                   // 主軸回転数
			public double dril_deep;              // 掘り下げ深さ
			public short dril_atc;                // ATC位置
			public int mask;                  // USE mask
			public double down_ProcSpd;
			public int StepFlag;
			public string Comment;
		}

		/// <summary>
		/// One entry per group, indexed by GROUP_RINNKAKU, GROUP_HOLE and GROUP_GAI. qsGetCndInfo
		/// fills every field from the semicolon lists PressDeep, ZSpeedInf (slots 1–3), RepStart,
		/// RepCount and RepOffset.
		/// </summary>
		public struct GROUPINF
		{
			public double pres_deep;			// PressDeep
			public double down_ProcSpd;			// Process Speed
			public double StartOffset;			// Start Step Offset
			public int StepCount;				// Step Count
			public double StepOffset;			// Step Offset
		}

		/// <summary>
		/// Assigning this struct copies its fields, but GroupInfo is an array, so a copy such as
		/// pmachincnd = work shares the same three GROUPINF entries instead of duplicating them.
		/// </summary>
		public struct MACHINCND
		{
			public Proc.enMachinType machin_type;
			public Proc.enCircleProc cir_kako;     // Circle Kind
			public Proc.enHomeType home_set;       // Home Type
			public short deep_set;			// Proc Deep
			public short step;                    // 送りステップ
			public double ptp_spd;                // 移動速度
			public double proc_spd;               // 送り速度
			public int dril_wait;					// ドリル時のWAIT（単位msec）1000msecはを表すため　1秒のWAIT
			public int mil_bfr;						// ミル開始時のWAIT 単位msec
			public int mil_aftr;					// ミル終了時のWAIT 単位msec
			public int dsp_bfr;						// DISP開始時のWAIT 単位msec
			public int dsp_aftr;					// DISP終了時のWAIT 単位msec
			public double bord_t;                 // 板厚[mm]
			public double sute_atu;               // 捨て板厚[mm]
			public double down_spd;               // 下降速度[mm/sec]
			public short port_no;                 // 通信ポート番号
			public int SimMode;					// Sim Mode
			public double SimZPos;				// SimMode Z Position
			/// <summary>
			/// qsGetCndInfo creates this with three entries. The save methods index 0 to 2 without
			/// checking, so it must exist first; otherwise qsSetCndInfo stops writing at the first
			/// group list.
			/// </summary>
			public GROUPINF[] GroupInfo;		// Group Information
		}

		/// <summary>
		/// Persisted by SprtCndRead and SprtCndWrite under SprtSection. org, down_speed and
		/// spdl_rpm are not among the keys these methods read or write.
		/// </summary>
		public struct SPRTOUTCND
		{
			public string prg_name;                     //送り名称
			public int prg_no;                          //送り番号
			public int proc_cnt;                        //制御数
			public int bit_dist;                        //ビット間距離
			public int bit_shift;                       //ビットずらし量
			public double bit_pitch;                    //ビットピッチ[mm ]
			public double air_speed;                    //エア距離（書式は小数点以下６桁）
			public double cut_speed;                    //カット距離（書式は小数点以下６桁）
			public int iair_speed;                      //エア速度　　　　　エアとプロセスは排他制御
			public int icut_speed;                      //プロセス速度

			public double up_zpos;                      //升降軸の上昇位置
			public double cut_zpos;                     //切削時の切り込み位置
			public int tool_no;                         //ツールNo.
			public PointDbl org;                        // 送りオフセット
			public string DefaultDir;
			public int down_speed;						// 昇降速度
			public int spdl_rpm;				// 主軸回転数
		}

		#endregion

		#region "Define parameter"

		/// <summary>
		/// Staging copy of the machine conditions. The get methods fill it and hand it to the
		/// caller, and the set methods overwrite it with the caller's value before writing.
		/// </summary>
		static MACHINCND work;
		static PointDbl workpos;

		// 昇降動作情報
		// UP Wait（単位msec）1000msecはを表すため　1秒のWAIT
		static int wkUpWait;
		static int wkDnWait;             // DOWN Wait
		static string wkPostPath;

		static PointDbl workHome0;             // P0保持領域
		static PointDbl workHome1;             // P1保持領域
		static PointDbl workHome2;             // P2保持領域
		static PointDbl wkCurPos;
		static PointInt wkProcMaisuu;
		static PointInt wkCurMaisuu;
		static double wkCorrect;               // 補正角度（単位：度）
		static double wkCorCross;               // 補正角度（単位：度）

		static int wkCurElem;
		static int wkTopBotom;             // プロセス加工面（0:TOP 1:BOTTOM）
		static int wkCurTool;              // 現在起動中のツール
		static int wkCurOder;              // Current Proc Type

		// ABSモード用の加工動作データ
		static PointDbl workABSHome0;               // P0ABSモード時の座標
		static PointDbl workABSHome1;               // P1ABSモード時の座標
		static PointDbl workABSHome3;               // P3ABSモード時の座標
		static PointDbl workABSHome4;               // P4ABSモード時の座標
		static PointDbl workHome3;               // P3保持領域
		static PointDbl workHome4;               // P4保持領域
		static PointDbl workABSOrg;                 // ABSモード時の座標

		static int wkCurATC;                       // 現在のATC位置
		static int wkDmyATC;                       // 引き取り用のATC位置番号
		static int wkOderRPM;                      // プロセス実行命令時の主軸回転数
		static MinMaxPoint wkSoftLimit;              // ソフトリミット範囲
		static MinMaxPoint wkSoftLimit_Manu;         // マニュアルモード用ソフトリミット範囲
		static bool wkSLimitFlag_Manu;             // マニュアルモードへの切り替えフラグ（false:使わない）
		static double wkSoftLimit_Z;            // Z軸のソフトリミット

		static int wkSpdlOnWait;					// 主軸ON後のWAIT（単位msec）1000msecはを表すため　1秒のWAIT
		static int wkSpdlOffWait;					// 主軸OFF後のWAIT（単位msec）1000msecはを表すため　1秒のWAIT
		static int wkWDog;

		static PointDbl wkCameraOffset;            // カメラオフセット
		static double wkCameraOffset_Z = 0;

		static Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");
		/// <summary>
		/// Raw CirLength and CirBuffCnt values. qsGetCndInfo clamps them only on the way to qsbase,
		/// turning a length of 0.01 or less into 0.05 and a count of 1 or less into 1. qsSetCndInfo
		/// writes the length back from qsbase, but the count from this raw field.
		/// </summary>
		static double wkCir_Length = 0.05;
		static int wkCirBufferLimit = 1;
		/// <summary>
		/// Start ranges for the spindle and drill spindle. qsGetProcInfo replaces them from
		/// SPDLLIMIT and DRSPDLMAX before copying them to qsbase._SpindleInfo.
		/// </summary>
		static MinMaxInt wkSPDLMinMax = new MinMaxInt(1, 99);
		static MinMaxInt wkDrSPDLMax = new MinMaxInt(99, 99);
		static double wkDrSPDLBound = 0.5;
		static MinMaxInt wkATCMinMax = new MinMaxInt(1, 30);
		static MinMaxDbl wkSpeedMinMax = new MinMaxDbl(1, 99);
		static MinMaxDbl wkThickMinMax = new MinMaxDbl(THICK_MIN, THICK_MAX);
		static MinMaxDbl wkPressMinMax = new MinMaxDbl(PRESS_MIN, PRESS_MAX);
		static int wkCutManage = 2;
		static string wkPostName = "Poststd.cdm";
		static int wkRemainTimeDisp = 1;
		/// <summary>
		/// Eight slots, although the file carries seven fields. PROCODER is parsed into slots 0–6,
		/// only 0–5 reach qsbase.ProcOder, and slot 6 is always written as -1.
		/// </summary>
		static int[] wkProcOder = new int[8];
		static bool wkEnableSLimitFlag = false;
		/// <summary>
		/// ZposInf holds five Z positions for qsbase.ZPosTbl. ZSpeedInf holds four speeds: slot 0
		/// is the Z down speed and slots 1–3 are the per-group process speeds.
		/// </summary>
		static double[] wkZposInf = new double[5];
		static double[] wkZSpeedInf = new double[4];
		static int wkPendTime = 0;
		static double wkZResolt = 0;
		static int wkToolStandby = 0;
		static int wkToolMsgDisp = 0;
		static bool wkCameraExist = false;
		static bool wkCameraOn = false;
		static double wkU_stp_resolution = 0.004;
		static int wkHeadOption = 0;
		static double wkU_0_Offset = 0;
		static int[,] wkDataPort = new int[2, 3];
		static int[,] wkStatusPort = new int[2, 3];
		static int wkDeviceType = 0;
		static int wkDevPatern = 0;
		static int wkCrossOption = 0;
		/// <summary>
		/// Per-group lists with three slots in GROUP_* order. wkZ_Rep_Offset starts at 0.4 in every
		/// slot, and 0.4 is also the value that replaces any non-positive offset read from
		/// RepOffset.
		/// </summary>
		static double[] wkpres_deep = new double[3];
		static double[] wkZ_Rep_Offset = { 0.4, 0.4, 0.4 };
		static double[] wkZ_Rep_StartOffset = new double[3];
		static int[] wkZ_Rep_Count = new int[3];
		/// <summary>
		/// A value of zero or below leaves the resolution table alone in qsGetCndInfo.
		/// qsGetMachinInfo, by contrast, always stores this value in table entry 7.
		/// </summary>
		static double wkXYResolt = 0;
		#endregion

		#region "USER Func"
		static uint w_loop;             // WaitLoop
		static uint w_unit;             // WaitUnit
		static int w_test;
		static int w_log;

		// Common
		static int wkLPTNo;                   // LPT port No.
		static int wkCOMNo;                   // COM port No.
		static int wkPCType;                  // 0:ForChinty 1:Other
		static UInt16 wkBaudRate;
		static UInt16 wkDataLen;
		static UInt16 wkParity;
		static UInt16 wkStop;
		static UInt16 wkHandShake;

		/// <summary>
		/// Kept between calls. SprtCndWrite stores the caller's struct here, and SprtCndRead uses
		/// it both as the default for integer and string keys and as the source of the fields it
		/// does not read.
		/// </summary>
		static SPRTOUTCND wSprtCnd;

		// PC.iniの読み込み
		public static bool qsGetPCInfo(string pc_file_name)
		{
			// Reads PCSection only once. The PCNATIV bit in QSReadFlag marks a finished load, and
			// while it is set later calls return true without opening the file.
			bool bRes = true;

			try
			{
				#region "Condition"
				if ((qsbase.QSReadFlag & enQSFlag.PCNATIV) != 0)
					return bRes;

				// Each key falls back to the current static value, so a missing key keeps whatever
				// an earlier load or qsSetPCInfo left there.
				wkPCType = Ini.GetIniFile(pc_file_name, "PCSection", "PC_Type", wkPCType);
				wkDeviceType = Ini.GetIniFile(pc_file_name, "PCSection", "DEVICE", wkDeviceType);
				wkDevPatern = Ini.GetIniFile(pc_file_name, "PCSection", "DEVPATERN", wkDevPatern);
				wkLPTNo = Ini.GetIniFile(pc_file_name, "PCSection", "LPTNO", wkLPTNo);
				wkCOMNo = Ini.GetIniFile(pc_file_name, "PCSection", "COMNO", wkCOMNo);
				wkBaudRate = Ini.GetIniFile(pc_file_name, "PCSection", "BaudRate", wkBaudRate);
				wkDataLen = Ini.GetIniFile(pc_file_name, "PCSection", "DataLen", wkDataLen);
				wkParity = Ini.GetIniFile(pc_file_name, "PCSection", "Parity", wkParity);
				wkStop = Ini.GetIniFile(pc_file_name, "PCSection", "StopBit", wkStop);
				wkHandShake = Ini.GetIniFile(pc_file_name, "PCSection", "HandShake", wkHandShake);
				w_loop = Ini.GetIniFile(pc_file_name, "PCSection", "W_LOOP", w_loop);
				w_unit = Ini.GetIniFile(pc_file_name, "PCSection", "W_UNIT", w_unit);
				wkCrossOption = Ini.GetIniFile(pc_file_name, "PCSection", "CROSSOPT", wkCrossOption);

				w_log = Ini.GetIniFile(pc_file_name, "PCSection", "LOG", w_log);
				w_test = Ini.GetIniFile(pc_file_name, "PCSection", "T_FLAG", w_test);
				// Loading clears PCNATIV in QSWriteFlag, so qsSetPCInfo writes nothing until the
				// bit is set again, for example by SetProcCndOrg.
				qsbase.QSWriteFlag &= ~enQSFlag.PCNATIV;

				qsbase.WAIT_LOOP = w_loop;
				qsbase.WAIT_UNIT = w_unit;
				qsbase.LogFlag = w_log;
				qsbase.TestFlag = w_test;

				qsbase._ProcSetting.DeviceType = wkDeviceType;
				qsbase._ProcSetting.DevPatern = wkDevPatern;
				qsbase.CrossOption = wkCrossOption;
				qsbase._ProcSetting.COMNo = wkCOMNo;
				qsbase._ProcSetting.RsSetting.nBaudRate = wkBaudRate;
				qsbase._ProcSetting.RsSetting.nDataLen = wkDataLen;
				qsbase._ProcSetting.RsSetting.nParity = wkParity;
				qsbase._ProcSetting.RsSetting.nStop = wkStop;
				qsbase._ProcSetting.RsSetting.nHandShake = wkHandShake;
				// This is set last, so an exception in any read above leaves the bit clear and the
				// next call reads the file again.
				qsbase.QSReadFlag |= enQSFlag.PCNATIV;

				#endregion
			}
			catch (Exception)
			{

			}
			return bRes;
		}

		// PC.iniの書き込み
		public static bool qsSetPCInfo(string pc_file_name)
		{
			// Writes PCSection only while PCNATIV is set in QSWriteFlag; otherwise it returns true
			// without writing anything.
			bool bRes = true;

			try
			{
				#region "Condition"
				if ((qsbase.QSWriteFlag & enQSFlag.PCNATIV) == 0)
					return bRes;

				// Most values are refreshed from qsbase, so the saved text reflects the live
				// settings. DEVPATERN, CROSSOPT and LOG are written from the statics as they were
				// last loaded.
				wkLPTNo = qsbase.LPTNo;
				wkCOMNo = qsbase._ProcSetting.COMNo;
				wkPCType = qsbase.PCType;
				w_loop = qsbase.WAIT_LOOP;
				w_unit = qsbase.WAIT_UNIT;
				w_test = qsbase.TestFlag;

				wkDeviceType = qsbase._ProcSetting.DeviceType;
				wkBaudRate = qsbase._ProcSetting.RsSetting.nBaudRate;
				wkDataLen = qsbase._ProcSetting.RsSetting.nDataLen;
				wkParity = qsbase._ProcSetting.RsSetting.nParity;
				wkStop = qsbase._ProcSetting.RsSetting.nStop;
				wkHandShake = qsbase._ProcSetting.RsSetting.nHandShake;

				Ini.WriteIniFile(pc_file_name, "PCSection", "DEVICE", wkDeviceType.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "DEVPATERN", wkDevPatern.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "LPTNO", wkLPTNo.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "COMNO", wkCOMNo.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "BaudRate", wkBaudRate.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "DataLen", wkDataLen.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "Parity", wkParity.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "StopBit", wkStop.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "HandShake", wkHandShake.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "W_LOOP", w_loop.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "W_UNIT", w_unit.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "CROSSOPT", wkCrossOption.ToString());

				Ini.WriteIniFile(pc_file_name, "PCSection", "LOG", w_log.ToString());
				Ini.WriteIniFile(pc_file_name, "PCSection", "T_FLAG", w_test.ToString());

				// The bit is known to be set at this point, so XOR clears it. An exception in any
				// write above skips this line and leaves the bit set, so a later call tries the
				// whole write again.
				qsbase.QSWriteFlag ^= enQSFlag.PCNATIV;

				#endregion
			}
			catch (Exception)
			{

			}

			return bRes;
		}

		// 加工条件を初期情報を取り出す
		public static bool qsGetCndInfo(string ini_file_name, ref MACHINCND pmachincnd)
		{
			// Loads the ProcSection machine conditions into work, the caller's struct and many
			// qsbase fields. Along the way it derives the solder option, the base machine, the XY
			// and Z resolutions and the post-processor path.
			bool bRes = true;
			int i, val;
			Cam.DriveKind eDrvKind;
			string wkStr, pathName;
			double[] wkTmpList = { 90, 0, 0, 0 };

			try
			{
				// The stored type may be a solder variant; the two switches below split it into
				// SolderOption and a base MachinType.
				work.machin_type = (enMachinType)Ini.GetIniFile(ini_file_name, "ProcSection", "Type", (short)work.machin_type);

				// Example: FPNTSOLDER (7) gives SolderOption 1 and MachinType FPNT, while FPNT (6)
				// gives SolderOption 0 and the same MachinType.
				switch (work.machin_type)
				{
					case enMachinType.FP21SOLDER:
					case enMachinType.FPZSOLDER:
					case enMachinType.FB3SOLDER:
					case enMachinType.FPNTSOLDER:
					case enMachinType.FPSTSOLDER:
					case enMachinType.CAMTPSOLDER:
					case enMachinType.DFM300SOLDER:
					case enMachinType.FPTBSOLDER:
					case enMachinType.FPATSOLDER:
						qsbase.SolderOption = 1;
						break;
					default:
						qsbase.SolderOption = 0;
						break;
				}

				switch (work.machin_type)
				{
					case enMachinType.FP21:
					case enMachinType.FP21SOLDER:
						qsbase.MachinType = enMachinType.FP21;
						break;
					case enMachinType.FPZ:
					case enMachinType.FPZSOLDER:
						qsbase.MachinType = enMachinType.FPZ;
						break;
					case enMachinType.FB3:
					case enMachinType.FB3SOLDER:
						qsbase.MachinType = enMachinType.FB3;
						break;
					case enMachinType.FPNT:
					case enMachinType.FPNTSOLDER:
						qsbase.MachinType = enMachinType.FPNT;
						break;
					case enMachinType.FPST:
					case enMachinType.FPSTSOLDER:
						qsbase.MachinType = enMachinType.FPST;
						break;
					case enMachinType.SPRT:
					case enMachinType.SPRTSOLDER:
						qsbase.MachinType = enMachinType.SPRT;
						break;
					case enMachinType.CAMTP:
					case enMachinType.CAMTPSOLDER:
						qsbase.MachinType = enMachinType.CAMTP;
						break;
					case enMachinType.DFM300:
					case enMachinType.DFM300SOLDER:
						qsbase.MachinType = enMachinType.DFM300;
						break;
					case enMachinType.FPTB:
					case enMachinType.FPTBSOLDER:
						qsbase.MachinType = enMachinType.FPTB;
						break;
					case enMachinType.FPAT:
					case enMachinType.FPATSOLDER:
						qsbase.MachinType = enMachinType.FPAT;
						break;
					// Any value not listed, including AUTO and FPTB16, is treated as FPNT.
					default:
						qsbase.MachinType = enMachinType.FPNT;
						break;
				}


				// Resolt is an index into qsbase.resolt_tbl, which is used below to pick the XY
				// resolution and the derived Z resolution.
				work.step = Ini.GetIniFile(ini_file_name, "ProcSection", "Resolt", work.step);
				wkZResolt = Ini.GetIniFile(ini_file_name, "ProcSection", "ZResolt", 0d);
				work.cir_kako = (enCircleProc)Ini.GetIniFile(ini_file_name, "ProcSection", "Circle", (short)work.cir_kako);
				// Home is read as an int and narrowed to short before the cast, because enHomeType
				// has a short backing type.
				work.home_set = (enHomeType)(short)Ini.GetIniFile(ini_file_name, "ProcSection", "Home", (int)work.home_set);
				work.ptp_spd = Ini.GetIniFile(ini_file_name, "ProcSection", "Fspeed", 0d);
				work.proc_spd = Ini.GetIniFile(ini_file_name, "ProcSection", "Pspeed", 0d);
				work.dril_wait = Ini.GetIniFile(ini_file_name, "ProcSection", "DrilW", work.dril_wait);
				work.mil_bfr = Ini.GetIniFile(ini_file_name, "ProcSection", "MilBefore", work.mil_bfr);
				work.mil_aftr = Ini.GetIniFile(ini_file_name, "ProcSection", "Milafter", work.mil_aftr);
				work.dsp_bfr = Ini.GetIniFile(ini_file_name, "ProcSection", "DspBefore", work.dsp_bfr);
				work.dsp_aftr = Ini.GetIniFile(ini_file_name, "ProcSection", "Dspafter", work.dsp_aftr);
				work.deep_set = Ini.GetIniFile(ini_file_name, "ProcSection", "ProcDeep", work.deep_set);

				// PressDeep Length 3
				{
					// Missing entries repeat the first value. For example, "0.5;0.3" splits into 2
					// parts, giving 0.5, 0.3 and 0; slot 2 is then set to 0.5. An empty value
					// still splits into one empty part, so all three groups get 0.
					wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "PressDeep", "");
					val = DevideStringToDouble(wkStr, ';', 3, ref wkpres_deep);
					if (val < 3)
						for (i = val; i < 3; i++)
							wkpres_deep[i] = wkpres_deep[0];
					// GroupInfo gets a fresh three-entry array here, so every group list that
					// stores into it must be read after this line.
					work.GroupInfo = new GROUPINF[3];
					for (i = 0; i < 3; i++)
					{
						work.GroupInfo[i].pres_deep = wkpres_deep[i];
					}

				}
				work.bord_t = Ini.GetIniFile(ini_file_name, "ProcSection", "BoardT", 0d);
				work.sute_atu = Ini.GetIniFile(ini_file_name, "ProcSection", "SuteAtu", 0d);
				work.down_spd = Ini.GetIniFile(ini_file_name, "ProcSection", "DownSpeed", 0d);

				wkCir_Length = Ini.GetIniFile(ini_file_name, "ProcSection", "CirLength", 0d);
				wkCirBufferLimit = Ini.GetIniFile(ini_file_name, "ProcSection", "CirBuffCnt", wkCirBufferLimit);
				qsbase.CirCommand = Ini.GetIniFile(ini_file_name, "ProcSection", "CirCommand", qsbase.CirCommand);
				{
					// Missing slots copy slot 1, not slot 0. For example, "2;3" gives 2, 3, 0, 0
					// and then 2, 3, 3, 3, so the down speed is 2 and every group speed is 3.
					wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "ZSpeedInf", "");
					val = DevideStringToDouble(wkStr, ';', 4, ref wkZSpeedInf);
					if (val < 4)
						for (i = val; i < 4; i++)
							wkZSpeedInf[i] = wkZSpeedInf[1];
					for (i = 0; i < 3; i++)
					{
						work.GroupInfo[i].down_ProcSpd = wkZSpeedInf[i + 1];
					}
				}
				work.port_no = Ini.GetIniFile(ini_file_name, "ProcSection", "PortNo", work.port_no);
				wkCutManage = Ini.GetIniFile(ini_file_name, "ProcSection", "CUTMAN", wkCutManage);
				wkPostName = Ini.GetIniFile(ini_file_name, "ProcSection", "POSTNAME", wkPostName);
				wkPostPath = Ini.GetIniFile(ini_file_name, "ProcSection", "POSTPATH", wkPostPath);
				wkToolStandby = Ini.GetIniFile(ini_file_name, "ProcSection", "ToolStandby", wkToolStandby);
				wkRemainTimeDisp = Ini.GetIniFile(ini_file_name, "ProcSection", "REMAINDISP", wkRemainTimeDisp);
				wkToolMsgDisp = Ini.GetIniFile(ini_file_name, "ProcSection", "ATCTOOLMSG", wkToolMsgDisp);

				work.SimMode = Ini.GetIniFile(ini_file_name, "ProcSection", "SIMMODE", work.SimMode);
				work.SimZPos = Ini.GetIniFile(ini_file_name, "ProcSection", "SIMZPOS", 0d);
				qsbase.BuzzerTime = Ini.GetIniFile(ini_file_name, "ProcSection", "BUZZER", qsbase.BuzzerTime);
				qsbase.OptionNo = Ini.GetIniFile(ini_file_name, "ProcSection", "OPTION", qsbase.OptionNo);
				qsbase.Surface_Option = Ini.GetIniFile(ini_file_name, "ProcSection", "SurfaceOption", qsbase.Surface_Option);
				qsbase.Hasaki_Option = Ini.GetIniFile(ini_file_name, "ProcSection", "HASAKIOption", qsbase.Hasaki_Option);
				qsbase.Hasaki_ZPos = Ini.GetIniFile(ini_file_name, "ProcSection", "HASAKIPOS", 0d);
				// FPNT always uses repeat option 2. Other machines take the file value, but a
				// stored 1 is turned into 0, so 1 never reaches qsbase.
				if (qsbase.MachinType == enMachinType.FPNT)
					qsbase.RepeatOption = 2;
				else
				{
					qsbase.RepeatOption = Ini.GetIniFile(ini_file_name, "ProcSection", "RepOption", qsbase.RepeatOption);
					if (qsbase.RepeatOption == 1) qsbase.RepeatOption = 0;
				}
				{
					// Gaps are filled from the first value, then any offset of 0 or less becomes
					// 0.4. For example, "0.2;-1" gives 0.2, -1, 0, then 0.2, -1, 0.2, and finally
					// 0.2, 0.4, 0.2.
					wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "RepOffset", "");
					val = DevideStringToDouble(wkStr, ';', 3, ref wkZ_Rep_Offset);
					if (val < 3)
						for (i = val; i < 3; i++)
							wkZ_Rep_Offset[i] = wkZ_Rep_Offset[0];
					for (i = 0; i < 3; i++)
					{
						if (wkZ_Rep_Offset[i] <= 0)
							wkZ_Rep_Offset[i] = 0.4;
						work.GroupInfo[i].StepOffset = wkZ_Rep_Offset[i];
					}
				}
				{
					// Start offsets fill gaps from the first value and get no further check, so
					// negative or zero offsets pass through unchanged.
					wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "RepStart", "");
					val = DevideStringToDouble(wkStr, ';', 3, ref wkZ_Rep_StartOffset);
					if (val < 3)
						for( i=val; i < 3; i++)
							wkZ_Rep_StartOffset[i] = wkZ_Rep_StartOffset[0];
					for (i = 0; i < 3; i++)
						work.GroupInfo[i].StartOffset = wkZ_Rep_StartOffset[i];
				}
				{
					// Counts are parsed as integers, so a part such as "1.5" becomes 0. For
					// example, "2;1.5" gives 2, 0, 2 after slot 2 copies slot 0.
					wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "RepCount", "");
					val = DevideStringToInt(wkStr, ';', 3, ref wkZ_Rep_Count);
					if (val < 3)
						for (i = val; i < 3; i++)
							wkZ_Rep_Count[i] = wkZ_Rep_Count[0];
					for (i = 0; i < 3; i++)
						work.GroupInfo[i].StepCount = wkZ_Rep_Count[i];
				}

				// ProductNo.ini
				qsbase.Check_Dist = Ini.GetIniFile(ini_file_name, "ProcSection", "Check_Dist", 0.051);
				// A stored 0 is replaced with the same 0.051 that is passed as the default.
				if (qsbase.Check_Dist == 0.0)
					qsbase.Check_Dist = 0.051;

				qsbase.KSWait = Ini.GetIniFile(ini_file_name, "ProcSection", "KSwait", 0);
				qsbase.KEWait = Ini.GetIniFile(ini_file_name, "ProcSection", "KEwait", 0);
				qsbase._ProcSetting.SpeedType = Ini.GetIniFile(ini_file_name, "ProcSection", "SpeedType", qsbase._ProcSetting.SpeedType);
				qsbase.SendCmdMax = Ini.GetIniFile(ini_file_name, "ProcSection", "SendCmdMax", qsbase.SendCmdMax);

				// The caller gets its copy here. The resolution, Z speed and post settings below
				// go only to qsbase, and work and pmachincnd now share one GroupInfo array.
				pmachincnd = work;

				// ---
				wkXYResolt = Ini.GetIniFile(ini_file_name, "ProcSection", "XYResolt", 0.0);
				if (wkXYResolt > 0.0)
				{
					// 起動時に読み込まれた値を最優先する
					qsbase.resolt_tbl[7] = wkXYResolt;
					// X and Y come from the table entry that Resolt selects, so XYResolt changes
					// them only when Resolt is 7. For example, Resolt 7 with XYResolt 0.002 gives
					// 0.002 on both axes.
					qsbase.stp_resolution.x = qsbase.resolt_tbl[work.step];
					qsbase.stp_resolution.y = qsbase.resolt_tbl[work.step];
				}

				// 高さ指令はXY分解能とは別設定できるようにする
				// 但し、QS以来の機構（Z=XY）を継承しているマシン以外はZ分解能はXYと同じにする
				// .iniのinfoはQS方式（Z=XY）を踏襲していて、measure.iniにZ＝XYの概念は無い。
				//		最終的には製品そのまんまの.iniを使う様にしたい
				// QA100：0.002 , 0.004
				// QS100：0.002 , 0.002
				// FPZ  ：0.002 , 0.001  (Z resolution is two times of XY)
				// FPNT ：0.002 , 0.001(Z resolution is two times of XY)	 Do not care use in FPNT or Num file( FPNT enable infinity number, if error occured you check Num file! )
				// DFM300：0.002 , 0.0005( Z resolution is four times of XY)
				// FPST : Read .iniで分かる
				// FPTB : Read .iniで分かる
				// FPAT : Read .iniで分かる
				if (wkZResolt == 0.0)
				{
					// With no ZResolt, FPZ, DFM300 and FPAT use half the selected XY table entry,
					// so 0.002 gives 0.001. Machines in the final branch copy X, which keeps its
					// earlier value when XYResolt was 0.
					if (qsbase.MachinType == enMachinType.FPZ ||
						qsbase.MachinType == enMachinType.DFM300 ||
						qsbase.MachinType == enMachinType.FPAT)
					{
						qsbase.stp_resolution.z = qsbase.resolt_tbl[work.step] / 2;
					}
					else if (qsbase.MachinType == enMachinType.FPTB ||
						qsbase.MachinType == enMachinType.FPAT)
					{
						// FPTB機の場合、ZResoltが記載されていなければ既定値で決め打ちとする
						MessageBox.Show("ZResolt is Lost!! It is replaced with default value.", "Warning!!",
											MessageBoxButtons.OK);
						// For FPTB, a missing ZResolt shows a warning box and uses 0.005.
						// wkZResolt keeps that value, so qsSetCndInfo later saves 0.005 instead of
						// 0.
						wkZResolt = 0.005;
						qsbase.stp_resolution.z = wkZResolt;
					}
					else
					{
						qsbase.stp_resolution.z = qsbase.stp_resolution.x;
					}
				}
				else
				{
					qsbase.stp_resolution.z = wkZResolt;
				}

				// Slots 0 and 1 feed the Z speed table, and slot 0 also becomes the down speed of
				// qsbase.machincnd. Its three GroupInfo entries must already exist; otherwise the
				// exception ends the load at this point.
				for (i = 0; i < 2; i++)
					qsbase.ZSpeedTbl[i] = wkZSpeedInf[i];

				qsbase.machincnd.down_spd = qsbase.ZSpeedTbl[0];

				for (i = 0; i < 3; i++)
					qsbase.machincnd.GroupInfo[i].down_ProcSpd = wkZSpeedInf[i + 1];

				//ElementAuto.ini
				if (wkCir_Length <= 0.01)
					qsbase.Cir_Length = 0.05;
				else
					qsbase.Cir_Length = wkCir_Length;
				// The Cir_Length lines above use 0.05 for any length of 0.01 or less, and
				// CirBufferLimit is kept at 1 or more.
				if (wkCirBufferLimit <= 1) qsbase.CirBufferLimit = 1;
				else qsbase.CirBufferLimit = wkCirBufferLimit;

				qsbase.CutManage = wkCutManage;
				// An empty name keeps the current one.
				if (wkPostName.Length > 0 && wkPostName[0] != 0) qsbase.PostName = wkPostName;
				// The POSTPATH value read earlier is cleared here, so the test below always passes
				// and PostPath always comes from the machine's drive path.
				wkPostPath = "";
				if ((wkPostPath.Trim()).Length <= 0)
				{
					// MachinType has already been folded to a base machine, so no solder values
					// reach this switch. FP21 is not listed and uses DRV_DAT.
					switch (qsbase.MachinType)
					{
						case enMachinType.FB3:
							eDrvKind = Cam.DriveKind.DRV_QA;
							break;
						case enMachinType.FPZ:
							eDrvKind = Cam.DriveKind.DRV_FPZ;
							break;
						case enMachinType.FPNT:
							eDrvKind = Cam.DriveKind.DRV_FPNT;
							break;
						case enMachinType.FPST:
							eDrvKind = Cam.DriveKind.DRV_FPST;
							break;
						case enMachinType.SPRT:
							eDrvKind = Cam.DriveKind.DRV_SPRT;
							break;
						case enMachinType.CAMTP:
							eDrvKind = Cam.DriveKind.DRV_CAMTP;
							break;
						case enMachinType.DFM300:
							eDrvKind = Cam.DriveKind.DRV_DFM300;
							break;
						case enMachinType.FPTB:
							eDrvKind = Cam.DriveKind.DRV_FPTB;
							break;
						case enMachinType.FPAT:
							eDrvKind = Cam.DriveKind.DRV_FPAT;
							break;
						default:
							eDrvKind = Cam.DriveKind.DRV_DAT;
							break;
					}
					Cam.sysGetPathName(eDrvKind, out pathName);
					qsbase.PostPath = pathName;
				}
				else
					qsbase.PostPath = wkPostPath;

				qsbase.RemainTimeDisp = wkRemainTimeDisp;
				qsbase.ToolStandby = wkToolStandby;
				qsbase.ToolMsgDisp = wkToolMsgDisp;
				qsbase.ProductNo = Ini.GetIniFile(ini_file_name, "ProcSection", "PRODUCTNO", "");
				qsbase.CrossMethod = Ini.GetIniFile(ini_file_name, "ProcSection", "CrossMethod", 0);
				// Cross角度計算
				wkTmpList[0] = Ini.GetIniFile(ini_file_name, "ProcSection", "OriginCross", 90.0);
				// An OriginCross of 0 is treated as unset and replaced with 90, the same value
				// passed as the default.
				if (wkTmpList[0] == 0.0)
					wkTmpList[0] = 90.0;
				qsbase.OriginCross = wkTmpList[0];
			}
			catch (Exception)
			{

			}

			return bRes;
		}

		// 加工条件を初期情報を保存
		public static bool qsSetCndInfo(string ini_file_name, ref MACHINCND pmachincnd)
		{
			// Saves ProcSection from the caller's struct and from qsbase. It writes most, though
			// not all, of the keys that qsGetCndInfo reads.
			bool bRes = true;
			string wkStr;
			CultureInfo wkInfo;

			// The ja-JP culture uses '.' as the decimal separator, the same culture
			// DevideStringToDouble parses with, so lists such as PressDeep read back as the same
			// numbers.
			wkInfo = CultureInfo.GetCultureInfo("ja-JP");
			// These copies run before the try, so an exception here, such as a null GroupInfo,
			// reaches the caller instead of being discarded.
			work = pmachincnd;
			wkZSpeedInf[0] = qsbase.machincnd.down_spd;
			for (int nCnt = 0; nCnt < 3; nCnt++)
			{
				wkZSpeedInf[nCnt + 1] = qsbase.machincnd.GroupInfo[nCnt].down_ProcSpd;
			}
			wkCir_Length = qsbase.Cir_Length;

			wkPostName = qsbase.PostName;
			wkPostPath = qsbase.PostPath;
			wkCutManage = qsbase.CutManage;
			wkRemainTimeDisp = qsbase.RemainTimeDisp;
			wkToolStandby = qsbase.ToolStandby;
			wkToolMsgDisp = qsbase.ToolMsgDisp;

			try
			{
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Type", ((short)(work.machin_type)).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Resolt", work.step.ToString());
				// ZResolt is written from wkZResolt, the last value read or the FPTB fallback, not
				// from stp_resolution.z. A file without ZResolt therefore gets 0, and the next
				// load derives Z from XY again.
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ZResolt", wkZResolt.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "XYResolt", qsbase.stp_resolution.x.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Circle", ((short)(work.cir_kako)).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Home", ((short)(work.home_set)).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Fspeed", work.ptp_spd.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Pspeed", work.proc_spd.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "DrilW", (work.dril_wait).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "MilBefore", work.mil_bfr.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Milafter", work.mil_aftr.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "DspBefore", work.dsp_bfr.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Dspafter", work.dsp_aftr.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ProcDeep", work.deep_set.ToString());
				// Group lists are joined with ';' in GROUP_* order, using six decimals. For
				// example, 0.5, 0.3, 0.5 becomes "0.500000;0.300000;0.500000".
				wkStr = work.GroupInfo[0].pres_deep.ToString("0.000000", wkInfo);
				for (int nI = 1; nI < 3; nI++)
				{
					wkStr += string.Format(wkInfo, ";{0:0.000000}", work.GroupInfo[nI].pres_deep);
				}
				Ini.WriteIniFile(ini_file_name, "ProcSection", "PressDeep", wkStr);
				Ini.WriteIniFile(ini_file_name, "ProcSection", "BoardT", (work.bord_t).ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SuteAtu", work.sute_atu.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "DownSpeed", work.down_spd.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CirLength", wkCir_Length.ToString("0.000000", wkInfo));
				// CirBuffCnt is written from the raw value last read, not from the clamped
				// qsbase.CirBufferLimit.
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CirBuffCnt", wkCirBufferLimit.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CirCommand", qsbase.CirCommand.ToString());
				// All four Z speed slots are written. They were refreshed above from
				// qsbase.machincnd: the down speed in slot 0 and the three group speeds in slots
				// 1–3.
				wkStr = wkZSpeedInf[0].ToString("0.000000", wkInfo);
				for (int nI = 1; nI < 4; nI++)
				{
					wkStr += string.Format(wkInfo, ";{0:0.000000}", wkZSpeedInf[nI]);
				}
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ZSpeedInf", wkStr);
				Ini.WriteIniFile(ini_file_name, "ProcSection", "PortNo", (work.port_no).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CUTMAN", (wkCutManage).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "POSTNAME", wkPostName);
				Ini.WriteIniFile(ini_file_name, "ProcSection", "POSTPATH", wkPostPath);
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ToolStandby", (wkToolStandby).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "REMAINDISP", (wkRemainTimeDisp).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ATCTOOLMSG", (wkToolMsgDisp).ToString());

				Ini.WriteIniFile(ini_file_name, "ProcSection", "SIMMODE", (work.SimMode).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SIMZPOS", work.SimZPos.ToString("0.000000", wkInfo));

				Ini.WriteIniFile(ini_file_name, "ProcSection", "BUZZER", qsbase.BuzzerTime.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "OPTION", qsbase.OptionNo.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SurfaceOption", qsbase.Surface_Option.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "HASAKIOption", qsbase.Hasaki_Option.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "HASAKIPOS", qsbase.Hasaki_ZPos.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "RepOption", qsbase.RepeatOption.ToString());
				wkStr = work.GroupInfo[0].StepOffset.ToString("0.000000", wkInfo);
				for (int nI = 1; nI < 3; nI++)
				{
					wkStr += string.Format(wkInfo, ";{0:0.000000}", work.GroupInfo[nI].StepOffset);
				}
				Ini.WriteIniFile(ini_file_name, "ProcSection", "RepOffset", (wkStr));
				wkStr = work.GroupInfo[0].StartOffset.ToString("0.000000", wkInfo);
				for (int nI = 1; nI < 3; nI++)
				{
					wkStr += string.Format(wkInfo, ";{0:0.000000}", work.GroupInfo[nI].StartOffset);
				}
				Ini.WriteIniFile(ini_file_name, "ProcSection", "RepStart", (wkStr));
				// Counts are integers, so no culture is needed. For example, 2, 0, 2 becomes
				// "2;0;2".
				wkStr = work.GroupInfo[0].StepCount.ToString();
				for (int nI = 1; nI < 3; nI++)
				{
					wkStr += string.Format(";{0}", work.GroupInfo[nI].StepCount);
				}
				Ini.WriteIniFile(ini_file_name, "ProcSection", "RepCount", (wkStr));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SpeedType", qsbase._ProcSetting.SpeedType.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "PRODUCTNO", qsbase.ProductNo);
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CrossMethod", (qsbase.CrossMethod).ToString());
				// OriginCross is written here with ten decimals, while qsSetMachinInfo writes the
				// same key with six.
				Ini.WriteIniFile(ini_file_name, "ProcSection", "OriginCross", qsbase.OriginCross.ToString("0.0000000000", wkInfo));

			}
			catch (Exception)
			{

			}

			return bRes;
		}

		// 加工動作状態を初期情報を取り出す
		public static bool qsGetProcInfo(string ini_file_name, ref MACHINCND pmachincnd)
		{
			// Loads the working state from ProcSection and ATCPOSINF: home points, soft limits,
			// current tool and ATC, process order, spindle ranges and camera settings. It then
			// publishes almost all of it to qsbase in one block, so an exception in the reads
			// skips that block.
			bool bRes = true;
			string wkStr;
			int wkCnt;

			try
			{
				// WorkInfo.ini
				workpos.set(Ini.GetIniFile(ini_file_name, "ProcSection", "DspOfset", ""));
				wkUpWait = Ini.GetIniFile(ini_file_name, "ProcSection", "UpWait", wkUpWait);
				wkDnWait = Ini.GetIniFile(ini_file_name, "ProcSection", "DnWait", wkDnWait);
				// Points are stored as "x;y" text, the form that qsSetProcInfo writes with six
				// decimals.
				workHome0.set(Ini.GetIniFile(ini_file_name, "ProcSection", "P0", ""));
				workHome1.set(Ini.GetIniFile(ini_file_name, "ProcSection", "P1", ""));
				workHome2.set(Ini.GetIniFile(ini_file_name, "ProcSection", "P2", ""));
				wkCurPos.set(Ini.GetIniFile(ini_file_name, "ProcSection", "CurrentPos", ""));
				wkCorrect = Ini.GetIniFile(ini_file_name, "ProcSection", "CorrectDeg", 0.0);
				wkCorCross = Ini.GetIniFile(ini_file_name, "ProcSection", "CorrectCross", 0.0);
				wkCurElem = Ini.GetIniFile(ini_file_name, "ProcSection", "CurrentELM", wkCurElem);
				// Slots 0–6 of the order come from the first seven fields; missing or unparsable
				// fields become 0.
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "PROCODER", "");
				DevideStringToInt(wkStr, ';', 7, ref wkProcOder);
				wkCurOder = Ini.GetIniFile(ini_file_name, "ProcSection", "CurODER", wkCurOder);
				int[] val = new int[9];
				// A second parse with room for eight fields counts the parts. More than seven
				// fields resets slots 0–6 and the current order to -1; "0;1;2;3;4;5;-1;9", for
				// example, has eight.
				if (DevideStringToInt(wkStr, ';', 8, ref val) > 7)
				{
					for (wkCnt = 0; wkCnt <= 6; wkCnt++)
						wkProcOder[wkCnt] = -1;
					wkCurOder = -1;
				}
				wkProcMaisuu.set(Ini.GetIniFile(ini_file_name, "ProcSection", "Maisuu", ""));
				wkCurMaisuu.set(Ini.GetIniFile(ini_file_name, "ProcSection", "CurMaisuu", ""));
				wkTopBotom = Ini.GetIniFile(ini_file_name, "ProcSection", "CurTB", wkTopBotom);
				wkCurTool = Ini.GetIniFile(ini_file_name, "ProcSection", "CurTool", wkCurTool);
				wkCurATC = Ini.GetIniFile(ini_file_name, "ProcSection", "CurATC", wkCurATC);
				wkDmyATC = Ini.GetIniFile(ini_file_name, "ProcSection", "DmyATC", wkDmyATC);
				wkOderRPM = Ini.GetIniFile(ini_file_name, "ProcSection", "OderRPM", wkOderRPM);
				workABSHome0.set(Ini.GetIniFile(ini_file_name, "ProcSection", "P0ABS", ""));
				workABSHome1.set(Ini.GetIniFile(ini_file_name, "ProcSection", "P1ABS", ""));
				workABSHome3.set(Ini.GetIniFile(ini_file_name, "ProcSection", "P3ABS", ""));
				workABSHome4.set(Ini.GetIniFile(ini_file_name, "ProcSection", "P4ABS", ""));
				workHome3.set(Ini.GetIniFile(ini_file_name, "ProcSection", "P3", ""));
				workHome4.set(Ini.GetIniFile(ini_file_name, "ProcSection", "P4", ""));
				workABSOrg.set(Ini.GetIniFile(ini_file_name, "ProcSection", "ORGABS", ""));
				// The flag is cleared first, and false is also the default passed, so a missing
				// SLimitFlag disables the soft limit instead of keeping an older value.
				wkEnableSLimitFlag = false;
				wkEnableSLimitFlag = Ini.GetIniFile(ini_file_name, "ProcSection", "SLimitFlag", wkEnableSLimitFlag);
				wkSoftLimit.min.set(Ini.GetIniFile(ini_file_name, "ProcSection", "SLimit0", ""));
				wkSoftLimit.max.set(Ini.GetIniFile(ini_file_name, "ProcSection", "SLimit1", ""));
				// Empty text zeroes that corner and clears the manual flag. Because MSLimit1 is
				// handled second, its presence alone decides the final value of wkSLimitFlag_Manu.
				wkStr = (Ini.GetIniFile(ini_file_name, "ProcSection", "MSLimit0", ""));
				if (wkStr.Length <= 0)
				{
					wkSLimitFlag_Manu = false;
					wkSoftLimit_Manu.min.set(0, 0);
				}
				else
				{
					wkSLimitFlag_Manu = true;
					wkSoftLimit_Manu.min.set(wkStr);
				}

				wkStr = (Ini.GetIniFile(ini_file_name, "ProcSection", "MSLimit1", ""));
				if (wkStr.Length <= 0)
				{
					wkSLimitFlag_Manu = false;
					wkSoftLimit_Manu.max.set(0, 0);
				}
				else
				{
					wkSLimitFlag_Manu = true;
					wkSoftLimit_Manu.max.set(wkStr);
				}
				// The Z soft limit is reset to 0 before the read, so a missing ZSLimit gives 0
				// rather than a previous value.
				wkSoftLimit_Z = 0;
				wkSoftLimit_Z = Ini.GetIniFile(ini_file_name, "ProcSection", "ZSLimit", wkSoftLimit_Z);
				// ZposInf fills five Z positions. Only the first two ZSpeedInf slots are read
				// here, so slots 2 and 3 keep the group speeds from qsGetCndInfo.
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "ZposInf", "");
				DevideStringToDouble(wkStr, ';', 5, ref wkZposInf);
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "ZSpeedInf", "");
				DevideStringToDouble(wkStr, ';', 2, ref wkZSpeedInf);
				wkSpdlOnWait = (Ini.GetIniFile(ini_file_name, "ProcSection", "SPDLONW", wkSpdlOnWait));
				wkSpdlOffWait = (Ini.GetIniFile(ini_file_name, "ProcSection", "SPDLOFFW", wkSpdlOffWait));
				wkPendTime = (Ini.GetIniFile(ini_file_name, "ProcSection", "PENDTIME", wkPendTime));
				wkWDog = (Ini.GetIniFile(ini_file_name, "ProcSection", "WDOGTIME", wkWDog));
				wkSPDLMinMax.set(Ini.GetIniFile(ini_file_name, "ProcSection", "SPDLLIMIT", ""));
				// The text defaults, "99" for DRSPDLMAX and "50" for ATCLIMIT and SPEEDLIMIT,
				// apply when those keys are missing.
				wkDrSPDLMax.set(Ini.GetIniFile(ini_file_name, "ProcSection", "DRSPDLMAX", "99"));
				wkDrSPDLBound = (Ini.GetIniFile(ini_file_name, "ProcSection", "DRSPDLBOUND", 0.5));
				wkATCMinMax.set(Ini.GetIniFile(ini_file_name, "ProcSection", "ATCLIMIT", "50"));
				wkSpeedMinMax.set(Ini.GetIniFile(ini_file_name, "ProcSection", "SPEEDLIMIT", "50"));
				// THICKLIMIT and PRESSLIMIT replace the start ranges only when non-blank, so an
				// empty key keeps -10 to 40 and -1 to 10.
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "THICKLIMIT", "");
				if (!string.IsNullOrWhiteSpace(wkStr))
				{
					wkThickMinMax.set(wkStr);
				}
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "PRESSLIMIT", "");
				if (!string.IsNullOrWhiteSpace(wkStr))
				{
					wkPressMinMax.set(wkStr);
				}
				wkCameraExist = Ini.GetIniFile(ini_file_name, "ProcSection", "CAMERAEXIST", wkCameraExist);
				wkCameraOn = Ini.GetIniFile(ini_file_name, "ProcSection", "CAMERAON", wkCameraOn);
				wkCameraOffset.set(Ini.GetIniFile(ini_file_name, "ProcSection", "CMROFFST", ""));
				// The camera height is reset to 0 before the read and goes straight to
				// qsbase._CameraInfo.OffsetZ.
				wkCameraOffset_Z = 0;
				wkCameraOffset_Z = Ini.GetIniFile(ini_file_name, "ProcSection", "CMRHEIGHT", wkCameraOffset_Z);
				qsbase._CameraInfo.OffsetZ = wkCameraOffset_Z;
				// The 0.004 start value of wkU_stp_resolution is replaced here even when UResolt
				// is missing, because the default passed is 0.
				wkU_stp_resolution = Ini.GetIniFile(ini_file_name, "ProcSection", "UResolt", 0.0);
				wkHeadOption = Ini.GetIniFile(ini_file_name, "ProcSection", "HEADOPTION", wkHeadOption);
				wkU_0_Offset = Ini.GetIniFile(ini_file_name, "ProcSection", "UOFFSET", 0.0);
				qsbase.CorrectWidthOfModel = Ini.GetIniFile(ini_file_name, "ProcSection", "CorrectWidthOfModel", 0.0);
				qsbase.CorrectHeightOfModel = Ini.GetIniFile(ini_file_name, "ProcSection", "CorrectHeightOfModel", 0.0);

				qsbase._ProcSetting.up_wait = wkUpWait;
				qsbase._ProcSetting.down_wait = wkDnWait;
				qsbase.PendTime = wkPendTime;
				qsbase.WDog = wkWDog;

				qsbase.DispensOffset = workpos;
				qsbase._HomePosition.home0_pos = workHome0;
				qsbase._HomePosition.home1_pos = workHome1;
				qsbase._HomePosition.home2_pos = workHome2;
				qsbase._HomePosition.home3_pos = workHome3;
				qsbase._HomePosition.home4_pos = workHome4;
				qsbase._HomePosition.home0_ABS = workABSHome0;
				qsbase._HomePosition.home1_ABS = workABSHome1;
				qsbase._HomePosition.home3_ABS = workABSHome3;
				qsbase._HomePosition.home4_ABS = workABSHome4;
				qsbase._HomePosition.home_Org_ABS = workABSOrg;
				qsbase._SoftLimit.Limit.set(wkSoftLimit);
				qsbase._SoftLimit.ManualLimit.set(wkSoftLimit_Manu);
				qsbase._ProcStatus.cur_pos = wkCurPos;
				qsbase.ProcMaisuu = wkProcMaisuu;
				qsbase.CurMaisuu = wkCurMaisuu;
				qsbase._CameraInfo.Offset = wkCameraOffset;

				qsbase._SoftLimit.Enable = wkEnableSLimitFlag;
				qsbase._SoftLimit.Manual = wkSLimitFlag_Manu;
				qsbase._SoftLimit.LimitZ = wkSoftLimit_Z;
				// ZPulse is derived from LimitZ through Z_to_pulse, so LimitZ must be assigned
				// before this call.
				qsbase.Z_to_pulse(qsbase._SoftLimit.LimitZ, out qsbase._SoftLimit.ZPulse);

				qsbase._CameraInfo.Exist = wkCameraExist;
				qsbase._CameraInfo.Enable = wkCameraOn;

				qsbase._AutoBlade.U_stp_resolution = wkU_stp_resolution;
				qsbase._AutoBlade.HeadOption = wkHeadOption;
				qsbase._AutoBlade.U_0_Offset = wkU_0_Offset;

				for (wkCnt = 0; wkCnt < 5; wkCnt++)
					qsbase.ZPosTbl[wkCnt] = wkZposInf[wkCnt];

				qsbase.CorrectDeg = wkCorrect;
				qsbase.CorrectCross = wkCorCross;
				qsbase.currentElem = wkCurElem;
				qsbase.TopBotom = wkTopBotom;
				qsbase.currentTool = wkCurTool;
				qsbase._ProcStatus.CurrentATC = wkCurATC;
				qsbase.Spdl_RPM = wkOderRPM;
				qsbase.DmyATC = wkDmyATC;

				// Only slots 0–5 are copied, and slot 6 is forced to -1 whatever PROCODER held
				// there.
				for (wkCnt = 0; wkCnt < 6; wkCnt++)
					qsbase.ProcOder[wkCnt] = wkProcOder[wkCnt];
				qsbase.ProcOder[6] = -1;
				qsbase.CurOder = wkCurOder;
				qsbase.Spdl_OFF_Wait = wkSpdlOffWait;
				qsbase.Spdl_ON_Wait = wkSpdlOnWait;
				qsbase._SpindleInfo.Spindle = wkSPDLMinMax;
				qsbase._SpindleInfo.DrillSpindle = wkDrSPDLMax;
				qsbase.ATCMinMax = wkATCMinMax;
				qsbase._ProcSpecification.SpeedMinMax = wkSpeedMinMax;
				qsbase.ThickMinMax = wkThickMinMax;
				qsbase.PressMinMax = wkPressMinMax;
				qsbase._SpindleInfo.DrillThreshold = wkDrSPDLBound;

				// ATC_MAX is inclusive, so ATC_MAX + 1 positions are read, keyed ATCNO00, ATCNO01
				// and so on from the ATCPOSINF section.
				for (wkCnt = 0; wkCnt <= qsbase.ATC_MAX; wkCnt++)
				{
					qsbase.ATCTable[wkCnt].set(Ini.GetIniFile(ini_file_name, "ATCPOSINF", "ATCNO" + wkCnt.ToString("00"), ""));
				}
				qsbase.ChackOffset.set(Ini.GetIniFile(ini_file_name, "ATCPOSINF", "SUBCHACK", ""));

			}
			catch (Exception)
			{

			}

			return bRes;
		}

		// 加工動作状態を初期情報を保存
		public static bool qsSetProcInfo(string ini_file_name, ref MACHINCND pmachincnd)
		{
			// Copies qsbase into the statics and then writes them. The copies run before the try,
			// so an exception there, such as a GroupType outside 0–2, reaches the caller.
			string wkStr;
			CultureInfo wkInfo;

			wkInfo = CultureInfo.GetCultureInfo("ja-JP");
			workpos = qsbase.DispensOffset;
			wkUpWait = qsbase._ProcSetting.up_wait;
			wkDnWait = qsbase._ProcSetting.down_wait;
			wkPendTime = qsbase.PendTime;
			wkWDog = qsbase.WDog;

			workpos = qsbase.DispensOffset;
			workHome0 = qsbase._HomePosition.home0_pos;
			workHome1 = qsbase._HomePosition.home1_pos;
			workHome2 = qsbase._HomePosition.home2_pos;
			workHome3 = qsbase._HomePosition.home3_pos;
			workHome4 = qsbase._HomePosition.home4_pos;
			workABSHome0 = qsbase._HomePosition.home0_ABS;
			workABSHome1 = qsbase._HomePosition.home1_ABS;
			workABSHome3 = qsbase._HomePosition.home3_ABS;
			workABSHome4 = qsbase._HomePosition.home4_ABS;
			workABSOrg = qsbase._HomePosition.home_Org_ABS;
			wkSoftLimit.set(qsbase._SoftLimit.Limit);
			wkSoftLimit_Manu.set(qsbase._SoftLimit.ManualLimit);
			wkCurPos = qsbase._ProcStatus.cur_pos;
			wkProcMaisuu = qsbase.ProcMaisuu;
			wkCurMaisuu = qsbase.CurMaisuu;
			wkCameraOffset = qsbase._CameraInfo.Offset;


			wkCameraExist = qsbase._CameraInfo.Exist;
			wkCameraOn = qsbase._CameraInfo.Enable;

			wkU_stp_resolution = qsbase._AutoBlade.U_stp_resolution;
			wkHeadOption = qsbase._AutoBlade.HeadOption;
			wkU_0_Offset = qsbase._AutoBlade.U_0_Offset;

			Array.Copy(qsbase.ZSpeedTbl, wkZSpeedInf, 2);
			wkZSpeedInf[0] = qsbase.machincnd.down_spd;
			// Only the down speed and the current group's process speed are kept; they are written
			// below as a two-value ZSpeedInf.
			wkZSpeedInf[1] = qsbase.machincnd.GroupInfo[qsbase.GroupType].down_ProcSpd;
			wkCorrect = qsbase.CorrectDeg;
			wkCorCross = qsbase.CorrectCross;
			wkCurElem = qsbase.currentElem;
			wkTopBotom = qsbase.TopBotom;
			wkCurTool = qsbase.currentTool;
			wkCurATC = qsbase._ProcStatus.CurrentATC;
			wkOderRPM = qsbase.Spdl_RPM;
			wkDmyATC = qsbase.DmyATC;

			// Slots 0–5 of the order are saved and slot 6 is written as -1, so PROCODER always has
			// seven fields, for example "0;1;2;-1;-1;-1;-1".
			Array.Copy(qsbase.ProcOder, wkProcOder, 6);
			wkProcOder[6] = -1;
			wkCurOder = qsbase.CurOder;
			wkSpdlOffWait = qsbase.Spdl_OFF_Wait;
			wkSpdlOnWait = qsbase.Spdl_ON_Wait;
			wkSPDLMinMax = qsbase._SpindleInfo.Spindle;
			wkATCMinMax = qsbase.ATCMinMax;
			wkSpeedMinMax = qsbase._ProcSpecification.SpeedMinMax;
			try
			{
				Ini.WriteIniFile(ini_file_name, "ProcSection", "DspOfset", workpos.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "UpWait", wkUpWait.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "DnWait", wkDnWait.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "P0", workHome0.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "P1", workHome1.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "P2", workHome2.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CurrentPos", wkCurPos.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CorrectDeg", wkCorrect.ToString("0.0000000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CorrectCross", wkCorCross.ToString("0.0000000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CurrentELM", wkCurElem.ToString());
				wkStr = wkProcOder[0].ToString();
				for (int nI = 1; nI < 7; nI++)
				{
					wkStr += string.Format(";{0}", wkProcOder[nI]);
				}
				Ini.WriteIniFile(ini_file_name, "ProcSection", "PROCODER", wkStr);
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CurODER", wkCurOder.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Maisuu", wkProcMaisuu.ToValueString("{0};{1}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CurMaisuu", wkCurMaisuu.ToValueString("{0};{1}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CurTB", wkTopBotom.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CurTool", wkCurTool.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CurATC", wkCurATC.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "DmyATC", wkDmyATC.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "OderRPM", wkOderRPM.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "P0ABS", workABSHome0.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "P1ABS", workABSHome1.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "P3ABS", workABSHome3.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "P4ABS", workABSHome4.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "P3", workHome3.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "P4", workHome4.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ORGABS", workABSOrg.ToValueString("{0:0.000000};{1:0.000000}"));
				// Soft limits are written from qsbase directly, not from the wkSoftLimit copy made
				// above.
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SLimitFlag", ((qsbase._SoftLimit.Enable) ? "1" : "0"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SLimit0", qsbase._SoftLimit.Limit.min.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SLimit1", qsbase._SoftLimit.Limit.max.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "MSLimit0", qsbase._SoftLimit.ManualLimit.min.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "MSLimit1", qsbase._SoftLimit.ManualLimit.max.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ZSLimit", qsbase._SoftLimit.LimitZ.ToString("0.000000", wkInfo));
				// Only two values are written, for example "2.000000;3.000000". If qsGetCndInfo
				// reads such an entry, it fills slots 2 and 3 from slot 1.
				wkStr = wkZSpeedInf[0].ToString("0.000000", wkInfo);
				for (int nI = 1; nI < 2; nI++)
				{
					wkStr += string.Format(wkInfo, ";{0:0.000000}", wkZSpeedInf[nI]);
				}
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ZSpeedInf", wkStr);
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SPDLONW", (wkSpdlOnWait).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SPDLOFFW", (wkSpdlOffWait).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "PENDTIME", wkPendTime.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "WDOGTIME", wkWDog.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CAMERAEXIST", ((wkCameraExist) ? "1" : "0"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CAMERAON", ((wkCameraOn) ? "1" : "0"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CMROFFST", (wkCameraOffset.ToValueString("{0:0.000000};{1:0.000000}")));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CMRHEIGHT", qsbase._CameraInfo.OffsetZ.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "UResolt", wkU_stp_resolution.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "HEADOPTION", (wkHeadOption).ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "UOFFSET", wkU_0_Offset.ToString("0.000000", wkInfo));

			}
			catch (Exception)
			{

			}

			return true;
		}

		public static bool qsGetIniPath(string ini_file_name, out string PathName)
		{
			// Maps the base machine type to a drive kind and joins that drive's path with
			// ini_file_name as plain strings, adding no separator.
			bool bRes;
			Cam.DriveKind eDrvKind;
			string wkPathName = string.Empty;
			PathName = string.Empty;

			switch (qsbase.MachinType)
			{
				case enMachinType.FP21:
					eDrvKind = Cam.DriveKind.DRV_QS;
					break;
				case enMachinType.SPRT:
					eDrvKind = Cam.DriveKind.DRV_SPRT;
					break;
				case enMachinType.FB3:
					eDrvKind = Cam.DriveKind.DRV_QA;
					break;
				case enMachinType.FPZ:
					eDrvKind = Cam.DriveKind.DRV_FPZ;
					break;
				case enMachinType.FPNT:
					eDrvKind = Cam.DriveKind.DRV_FPNT;
					break;
				case enMachinType.FPST:
					eDrvKind = Cam.DriveKind.DRV_FPST;
					break;
				case enMachinType.CAMTP:
					eDrvKind = Cam.DriveKind.DRV_CAMTP;
					break;
				case enMachinType.DFM300:
					eDrvKind = Cam.DriveKind.DRV_DFM300;
					break;
				case enMachinType.FPTB:
					eDrvKind = Cam.DriveKind.DRV_FPTB;
					break;
				case enMachinType.FPAT:
					eDrvKind = Cam.DriveKind.DRV_FPAT;
					break;
				// Only types outside this list, such as AUTO, FPTB16 or a solder value, return
				// false. FP21 maps to DRV_QS here.
				default:
					return false;
			}

			bRes = Cam.sysGetPathName(eDrvKind, out wkPathName);
			// When sysGetPathName fails, PathName stays empty but true is still returned, so
			// callers see success with an empty path.
			if (bRes)
			{
				PathName = wkPathName + ini_file_name;
			}

			return true;
		}

		/// <summary>
		/// Only the keys listed here are loaded. org, down_speed and spdl_rpm in SprtCnd take the
		/// values kept in wSprtCnd. Every failure is swallowed and true is returned.
		/// </summary>
		public static bool SprtCndRead(string SprtIniName, ref SPRTOUTCND SprtCnd)
		{
			try
			{
				// Integer and string keys default to the kept wSprtCnd values. The double keys
				// default to 0, so a missing BITPTCH, AIRSPED, CUTSPED, UPZPOS or CUTZPOS resets
				// that value to 0.
				wSprtCnd.prg_name = Ini.GetIniFile(SprtIniName, "SprtSection", "PRGNAME", wSprtCnd.prg_name);			// 送り名称
				wSprtCnd.prg_no = Ini.GetIniFile(SprtIniName, "SprtSection", "PRGNO", wSprtCnd.prg_no);					// 送り番号
				wSprtCnd.proc_cnt = Ini.GetIniFile(SprtIniName, "SprtSection", "PROCCNT", wSprtCnd.proc_cnt);				// 制御数
				wSprtCnd.bit_dist = Ini.GetIniFile(SprtIniName, "SprtSection", "BITDIST", wSprtCnd.bit_dist);				// ビット間距離
				wSprtCnd.bit_shift = Ini.GetIniFile(SprtIniName, "SprtSection", "BITSHFT", wSprtCnd.bit_shift);			// ビットずらし量
				wSprtCnd.bit_pitch = Ini.GetIniFile(SprtIniName, "SprtSection", "BITPTCH", 0d);							// ビットピッチ[mm ]
				wSprtCnd.air_speed = Ini.GetIniFile(SprtIniName, "SprtSection", "AIRSPED", 0d);							// エア距離（書式は小数点以下６桁）
				wSprtCnd.cut_speed = Ini.GetIniFile(SprtIniName, "SprtSection", "CUTSPED", 0d);							// カット距離（書式は小数点以下６桁）
				wSprtCnd.iair_speed = Ini.GetIniFile(SprtIniName, "SprtSection", "AIRSPED2", wSprtCnd.iair_speed);		// エア速度
				wSprtCnd.icut_speed = Ini.GetIniFile(SprtIniName, "SprtSection", "CUTSPED2", wSprtCnd.icut_speed);		// プロセス速度
				wSprtCnd.up_zpos = Ini.GetIniFile(SprtIniName, "SprtSection", "UPZPOS", 0d);							// 升降軸の上昇位置
				wSprtCnd.cut_zpos = Ini.GetIniFile(SprtIniName, "SprtSection", "CUTZPOS", 0d);							// 切削時の切り込み位置
				wSprtCnd.tool_no = Ini.GetIniFile(SprtIniName, "SprtSection", "TOOLNO", wSprtCnd.tool_no);				// ツールNo.
				wSprtCnd.DefaultDir = Ini.GetIniFile(SprtIniName, "SprtSection", "DEFDIR", wSprtCnd.DefaultDir);

				SprtCnd = wSprtCnd;

			}
			catch (Exception)
			{
			}


			return true;
		}

		public static bool SprtCndWrite(string SprtIniName, ref SPRTOUTCND SprtCnd)
		{
			CultureInfo wkInfo = CultureInfo.GetCultureInfo("ja-JP");

			// The struct is stored before writing, so later reads use these values as defaults
			// even if a write fails.
			wSprtCnd = SprtCnd;
			try
			{
				Ini.WriteIniFile(SprtIniName, "SprtSection", "PRGNAME", wSprtCnd.prg_name);
				Ini.WriteIniFile(SprtIniName, "SprtSection", "PRGNO", wSprtCnd.prg_no.ToString());
				Ini.WriteIniFile(SprtIniName, "SprtSection", "PROCCNT", wSprtCnd.proc_cnt.ToString());
				Ini.WriteIniFile(SprtIniName, "SprtSection", "BITDIST", wSprtCnd.bit_dist.ToString());
				Ini.WriteIniFile(SprtIniName, "SprtSection", "BITSHFT", wSprtCnd.bit_shift.ToString());
				// Doubles are written with six decimals in the ja-JP culture, so SprtCndRead reads
				// back the same numbers.
				Ini.WriteIniFile(SprtIniName, "SprtSection", "BITPTCH", wSprtCnd.bit_pitch.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(SprtIniName, "SprtSection", "AIRSPED", wSprtCnd.air_speed.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(SprtIniName, "SprtSection", "CUTSPED", wSprtCnd.cut_speed.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(SprtIniName, "SprtSection", "AIRSPED2", wSprtCnd.iair_speed.ToString());
				Ini.WriteIniFile(SprtIniName, "SprtSection", "CUTSPED2", wSprtCnd.icut_speed.ToString());
				Ini.WriteIniFile(SprtIniName, "SprtSection", "UPZPOS", wSprtCnd.up_zpos.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(SprtIniName, "SprtSection", "CUTZPOS", wSprtCnd.cut_zpos.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(SprtIniName, "SprtSection", "TOOLNO", wSprtCnd.tool_no.ToString());
				Ini.WriteIniFile(SprtIniName, "SprtSection", "DEFDIR", wSprtCnd.DefaultDir);
			}
			catch (Exception)
			{
			}

			return true;
		}
		/// <summary>
		/// Splits StrSrc on the separator and parses the first Count parts into Result[0..Count-1],
		/// writing 0 for any part that is missing or does not parse; Result needs at least Count
		/// slots. The return value is the number of parts, which can exceed Count and is 1 for an
		/// empty string. For example, "3;x" with Count 3 gives 3, 0, 0 and returns 2.
		/// </summary>
		private static int DevideStringToInt(string StrSrc, char SprtStr, int Count, ref int[] Result)
		{
			string[] sOut;
			int i;

			sOut = StrSrc.Split(SprtStr);

			for (i = 0; i < Count; i++)
			{
				if (i < sOut.Length)
				{
					if (!int.TryParse(sOut[i], out Result[i]))
					{
						Result[i] = 0;
					}
				}
				else
				{
					Result[i] = 0;
				}
			}

			return sOut.Length;
		}

		/// <summary>
		/// Works like DevideStringToInt but parses doubles with NumberStyles.Float in the ja-JP
		/// culture, so decimals, signs and exponents are accepted but thousands separators are not.
		/// For example, "0.5;;2" with Count 4 gives 0.5, 0, 2, 0 and returns 3.
		/// </summary>
		public static int DevideStringToDouble(string StrSrc, char Sprt, int Count, ref double[] Result)
		{
			string[] sOut;
			int i;

			sOut = StrSrc.Split(Sprt);

			for (i = 0; i < Count; i++)
			{
				if (i < sOut.Length)
				{
					if (!double.TryParse(sOut[i],
						NumberStyles.Float,
						CultureInfo.GetCultureInfo("ja-JP"),
						out Result[i]))
					{
						Result[i] = 0;
					}
				}
				else
				{
					Result[i] = 0;
				}
			}

			return sOut.Length;
		}

		/// <summary>
		/// Copies the board and spoil-board thickness from qsbase into its machine conditions and
		/// sets QS_INIT and PCNATIV in QSWriteFlag, which makes the next qsSetPCInfo write
		/// PCSection.
		/// </summary>
		protected void SetProcCndOrg()
		{
			qsbase.machincnd.bord_t = qsbase.rthck;
			qsbase.machincnd.sute_atu = qsbase.sute_atu;
			qsbase.QSWriteFlag |= enQSFlag.QS_INIT | enQSFlag.PCNATIV;
		}

		#endregion

		#region "SPEED Measure"

		// プロセス（送り条件）を初期情報を取り出す

		public static bool qsGetMachinInfo(string ini_file_name, ref MACHINCND pmachincnd)
		{
			// Applies a measurement file on top of the current qsbase state. Most keys take effect
			// only when present, either by using the current qsbase value as the default or by
			// skipping empty text.
			bool bRes = true;
			string wkStr;
			double[] wkTmpList = { 90, 0, 0, 0 };

			try
			{
				work = pmachincnd;
				// Step is forced to 7, so XY resolution always comes from table entry 7, which is
				// overwritten right below with XYResolt; without that key the current XY resolution
				// is kept.
				work.step = 7;
				// A missing ZResolt reads as 0, which makes Z resolution derived from XY below.
				wkZResolt = Ini.GetIniFile(ini_file_name, "ProcSection", "ZResolt", 0d);
				qsbase.CirCommand = Ini.GetIniFile(ini_file_name, "ProcSection", "CirCommand", qsbase.CirCommand);
				pmachincnd = work;
				wkXYResolt = Ini.GetIniFile(ini_file_name, "ProcSection", "XYResolt", qsbase.stp_resolution.x);
				// 起動時に読み込まれた値を最優先する
				qsbase.resolt_tbl[7] = wkXYResolt;
				qsbase.stp_resolution.x = qsbase.resolt_tbl[work.step];
				qsbase.stp_resolution.y = qsbase.resolt_tbl[work.step];

				// 高さ指令はXY分解能とは別設定できるようにする
				// 但し、QS以来の機構（Z=XY）を継承しているマシン以外はZ分解能はXYと同じにする
				// .iniのinfoはQS方式（Z=XY）を踏襲していて、measure.iniにZ＝XYの概念は無い。
				//		最終的には製品そのまんまの.iniを使う様にしたい
				// QA100：0.002 , 0.004
				// QS100：0.002 , 0.002
				// FPZ  ：0.002 , 0.001  (Z resolution is two times of XY)
				// FPNT ：0.002 , 0.001(Z resolution is two times of XY)	 Do not care use in FPNT or Num file( FPNT enable infinity number, if error occured you check Num file! )
				// DFM300：0.002 , 0.0005( Z resolution is four times of XY)
				// FPST : Read .iniで分かる
				// FPTB : Read .iniで分かる
				// FPAT : Read .iniで分かる
				if (wkZResolt == 0.0)
				{
					// Same rule as in qsGetCndInfo but without the FPTB fallback, so FPTB with no
					// ZResolt copies the X resolution.
					if (qsbase.MachinType == enMachinType.FPZ ||
						qsbase.MachinType == enMachinType.DFM300 ||
						qsbase.MachinType == enMachinType.FPAT)
					{
						qsbase.stp_resolution.z = qsbase.resolt_tbl[work.step] / 2;
					}
					else
					{
						qsbase.stp_resolution.z = qsbase.stp_resolution.x;
					}
				}
				else
				{
					qsbase.stp_resolution.z = wkZResolt;
				}

				qsbase.ProductNo = Ini.GetIniFile(ini_file_name, "ProcSection", "PRODUCTNO", "");

				// Cross角度計算
				wkTmpList[0] = Ini.GetIniFile(ini_file_name, "ProcSection", "OriginCross", 90.0);
				if (wkTmpList[0] == 0.0)
					wkTmpList[0] = 90.0;
				qsbase.OriginCross = wkTmpList[0];
				qsbase._SoftLimit.Enable = Ini.GetIniFile(ini_file_name, "ProcSection", "SLimitFlag", qsbase._SoftLimit.Enable);
				// Limit corners are set from the file even when the key is empty, unlike the
				// spindle, ATC, speed and camera values below, which apply only when text is
				// present.
				qsbase._SoftLimit.Limit.min.set(Ini.GetIniFile(ini_file_name, "ProcSection", "SLimit0", ""));
				qsbase._SoftLimit.Limit.max.set(Ini.GetIniFile(ini_file_name, "ProcSection", "SLimit1", ""));
				qsbase._SoftLimit.ManualLimit.min.set(Ini.GetIniFile(ini_file_name, "ProcSection", "MSLimit0", ""));
				qsbase._SoftLimit.ManualLimit.max.set(Ini.GetIniFile(ini_file_name, "ProcSection", "MSLimit1", ""));
				wkSoftLimit_Z = 0;
				qsbase._SoftLimit.LimitZ = Ini.GetIniFile(ini_file_name, "ProcSection", "ZSLimit", wkSoftLimit_Z);
				// -1 marks a missing PENDTIME, so the current qsbase.PendTime is kept.
				wkPendTime = -1;
				wkPendTime = (Ini.GetIniFile(ini_file_name, "ProcSection", "PENDTIME", wkPendTime));
				if (wkPendTime != -1) qsbase.PendTime = wkPendTime;
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "ZposInf", "");
				// Z positions are replaced only when ZposInf has text. Missing fields inside it
				// still become 0 for their slots.
				if (wkStr.Length > 0)
				{
					DevideStringToDouble(wkStr, ';', 5, ref wkZposInf);
					for (int wkCnt = 0; wkCnt < 5; wkCnt++)
						qsbase.ZPosTbl[wkCnt] = wkZposInf[wkCnt];
				}
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "SPDLLIMIT", "");
				if (wkStr.Length > 0) qsbase._SpindleInfo.Spindle.set(wkStr);
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "DRSPDLMAX", "");
				// When set reports false for the DRSPDLMAX text, the drill range copies the
				// general spindle range.
				if (!qsbase._SpindleInfo.DrillSpindle.set(wkStr))
				{
					qsbase._SpindleInfo.DrillSpindle = qsbase._SpindleInfo.Spindle;
				}
				// The previous threshold is saved in wkDrSPDLBound, and DRSPDLBOUND is read with
				// default 0, so a missing key sets the threshold to 0.
				wkDrSPDLBound = qsbase._SpindleInfo.DrillThreshold;
				qsbase._SpindleInfo.DrillThreshold = Ini.GetIniFile(ini_file_name, "ProcSection", "DRSPDLBOUND", 0d);
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "ATCLIMIT", "");
				if (wkStr.Length > 0) qsbase.ATCMinMax.set(wkStr);
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "SPEEDLIMIT", "");
				if (wkStr.Length > 0) qsbase._ProcSpecification.SpeedMinMax.set(wkStr);
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "CMROFFST", "");
				if (wkStr.Length > 0) qsbase._CameraInfo.Offset.set(wkStr);
				wkCameraOffset_Z = qsbase._CameraInfo.OffsetZ;
				qsbase._CameraInfo.OffsetZ = wkCameraOffset_Z;
				qsbase.Z_to_pulse(qsbase._SoftLimit.LimitZ, out qsbase._SoftLimit.ZPulse);

				// The current and spare ATC numbers keep their present values when these keys are
				// missing.
				wkCurATC = qsbase._ProcStatus.CurrentATC;
				qsbase._ProcStatus.CurrentATC = Ini.GetIniFile(ini_file_name, "ProcSection", "CurATC", wkCurATC);
				wkDmyATC = qsbase.DmyATC;
				qsbase.DmyATC = Ini.GetIniFile(ini_file_name, "ProcSection", "DmyATC", wkDmyATC);
				// Every entry from 0 to ATC_MAX is set from this section, even when the key text
				// is empty.
				for (int wkCnt = 0; wkCnt <= qsbase.ATC_MAX; wkCnt++)
				{
					qsbase.ATCTable[wkCnt].set(Ini.GetIniFile(ini_file_name, "ProcSection", "ATCNO" + wkCnt.ToString("00"), ""));
				}
				wkStr = Ini.GetIniFile(ini_file_name, "ProcSection", "SUBCHACK", "");
				if (wkStr.Length > 0) qsbase.ChackOffset.set(wkStr);
			}
			catch (Exception)
			{
			}

			return bRes;
		}

		// プロセス（送り条件）を初期情報を保存
		public static bool qsSetMachinInfo(string ini_file_name, ref MACHINCND pmachincnd)
		{
			// Writes, from qsbase, the keys that qsGetMachinInfo reads. ZResolt is the live Z
			// resolution, so a derived value such as half of XY is stored explicitly.
			bool bRes = true;
			string wkStr;
			CultureInfo wkInfo;

			wkInfo = CultureInfo.GetCultureInfo("ja-JP");

			work = pmachincnd;

			try
			{
				Ini.WriteIniFile(ini_file_name, "ProcSection", "PRODUCTNO", qsbase.ProductNo);
				Ini.WriteIniFile(ini_file_name, "ProcSection", "Resolt", work.step.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ZResolt", qsbase.stp_resolution.z.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "XYResolt", qsbase.stp_resolution.x.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CirCommand", qsbase.CirCommand.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "OriginCross", qsbase.OriginCross.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CMROFFST", qsbase._CameraInfo.Offset.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SLimitFlag", ((qsbase._SoftLimit.Enable) ? "1" : "0"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SLimit0", qsbase._SoftLimit.Limit.min.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SLimit1", qsbase._SoftLimit.Limit.max.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "MSLimit0", qsbase._SoftLimit.ManualLimit.min.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "MSLimit1", qsbase._SoftLimit.ManualLimit.max.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ZSLimit", qsbase._SoftLimit.LimitZ.ToString("0.000000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "PENDTIME", qsbase.PendTime.ToString());
				// Five Z positions are written joined with ';', six decimals each.
				wkStr = qsbase.ZPosTbl[0].ToString("0.000000", wkInfo);
				for (int nI = 1; nI < 5; nI++)
				{
					wkStr += string.Format(wkInfo, ";{0:0.000000}", qsbase.ZPosTbl[nI]);
				}
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ZposInf", wkStr);
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SPDLLIMIT", qsbase._SpindleInfo.Spindle.ToValueString("{0};{1}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "DRSPDLMAX", qsbase._SpindleInfo.DrillSpindle.ToValueString("{0};{1}"));
				// The drill threshold is written with five decimals, unlike the six used for the
				// other doubles here.
				Ini.WriteIniFile(ini_file_name, "ProcSection", "DRSPDLBOUND", qsbase._SpindleInfo.DrillThreshold.ToString("0.00000", wkInfo));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "ATCLIMIT", qsbase.ATCMinMax.ToValueString("{0};{1}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "SPEEDLIMIT", qsbase._ProcSpecification.SpeedMinMax.ToValueString("{0:0.000000};{1:0.000000}"));
				Ini.WriteIniFile(ini_file_name, "ProcSection", "CurATC", qsbase._ProcStatus.CurrentATC.ToString());
				Ini.WriteIniFile(ini_file_name, "ProcSection", "DmyATC", qsbase.DmyATC.ToString());
				// ATC positions and the SUBCHACK offset go to ATCPOSINF, the section qsGetProcInfo
				// reads them from, as integer "a;b" pairs.
				for (int wkCnt = 0; wkCnt <= qsbase.ATC_MAX; wkCnt++)
				{
					Ini.WriteIniFile(ini_file_name, "ATCPOSINF", "ATCNO" + wkCnt.ToString("00"), qsbase.ATCTable[wkCnt].ToValueString("{0};{1}"));
				}
				Ini.WriteIniFile(ini_file_name, "ATCPOSINF", "SUBCHACK", qsbase.ChackOffset.ToValueString("{0};{1}"));
			}
			catch (Exception)
			{
			}

			return bRes;
		}

		#endregion
	}
}
