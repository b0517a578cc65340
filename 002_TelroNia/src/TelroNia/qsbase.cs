/*
 * Holds the machine's shared settings and position state as static fields, and provides the
 * coordinate arithmetic built on them. QSinit fills defaults, then reads the system settings, PC
 * info and condition/process info from files located by Proc.qsGetIniPath; it then derives the
 * step resolution, speeds, current pulse position and Z-repeat values from machincnd. QSend writes
 * the same files back. The pulse helpers convert between coordinates and pulse counts through
 * stp_resolution, flipping Y between the process and machine frames, so QSinit must run before
 * them. CalSetCorArg, CalCorPnt, CalSetHomePos and CalcHomePos combine home points, sheet counts,
 * offsets and the correction angle and cross angle.
 */
using System;
using System.Windows.Forms;

namespace TelroNia
{
	/// <summary>
	/// Every field is static, so all instances and subclasses share one copy. The instance methods
	/// (Pulse_to_Z, U_to_pulse, the Cal* helpers, ZSoftLimitCheck) need an object only so they can
	/// be called.
	/// </summary>
	internal class qsbase
	{
		/// <summary>
		/// Array sizes for the tables below. qsHoleTool, qsHandTool and qsChipTool get CND_HOLE_MAX
		/// entries each, and the other tool tables get 30.
		/// </summary>
		internal const int CND_MAX = (7);			/* Condition numbers   */
        internal const int CND_RAND_MAX=(30);    /* Rand Drill Number   */
        internal const int CND_ART_MAX = (300);    /* Art Number		   */
        internal const int CND_HOLE_MAX = (300);    /* Hole Number		   */
        internal const int CND_RINK_MAX = (30);	    /* Rinkaku Number	   */
        internal const int CND_HACH_MAX = (30);	    /* Haci Number		   */
        internal const int CND_GAI_MAX = (30);	    /* Gai Number		   */
        /// <summary>
        /// ATCTable is allocated with ATC_MAX + 1 entries, so indexes 0 through 30 are all valid.
        /// </summary>
        internal const int ATC_MAX = (30);			/* Drill Number		   */
        /// <summary>
        /// Sizes resolt_tbl, and QSinit uses it as the bound on machincnd.step before indexing that
        /// table.
        /// </summary>
        internal const int STEP_ITEM_MAX = (8);
        internal const int PROC_TYPE_MAX = (6);     /* P,R,H,C */
		/// <summary>
		/// TEST1 to TEST3 are single-bit values. QSinit sets TestFlag to 0x06, which is TEST1 |
		/// TEST2.
		/// </summary>
		internal const int TEST1 = 2;
		internal const int TEST2 = 4;
		internal const int TEST3 = 8;
		internal enum enTestFlag
		{
			enTest2 = TEST2
		}

		/// <summary>
		/// File names passed to Proc.qsGetIniPath. SPRTFILE is only read and written when
		/// MachinType is SPRT.
		/// </summary>
		protected const string SPRTFILE = "Proc.sys";
		protected const string PCINI_FILE_NAME = "PCNATIV.SYS";
		protected const string INI_FILE_NAME = "PROC.SYS";

		/// <summary>
		/// QSinit and QSend call ReadFile and WriteFile on this object.
		/// </summary>
		internal static SystemSetting _SystemSettings = new SystemSetting();
		internal static int[,] DataPort = new int[2, 3];
		internal static int[,] StatusPort = new int[2, 3];
		internal static ushort CN_DATA_PORT;
		internal static ushort CN_STATUS_PORT;

		internal static uint WAIT_LOOP;
		internal static uint WAIT_UNIT;
		internal static int LineWait;
		internal static int PCType;
		internal static int LPTNo;
		internal static int SolderOption;
		public static int CrossOption;

		/// <summary>
		/// Filled from INI_FILE_NAME by qsGetCndInfo and qsGetProcInfo inside QSinit. It is the
		/// source of the step index, speeds, board values and per-group Z-repeat data, and QSend
		/// writes it back.
		/// </summary>
		internal static Proc.MACHINCND machincnd;

		/**** Hole Data ****/
		internal static Proc.DRIL_INF[] qsHoleTool = new Proc.DRIL_INF[CND_HOLE_MAX];
		internal static Proc.RINKAKU_INF[] qsRinkakuTool = new Proc.RINKAKU_INF[CND_RINK_MAX];
		internal static Proc.HACHI_INF[] qsHachiTool = new Proc.HACHI_INF[CND_HACH_MAX];
		internal static Proc.GAI_INF[] qsGaiTool = new Proc.GAI_INF[CND_GAI_MAX];
		internal static short[] qsHandTool = new short[CND_HOLE_MAX];
		internal static short[] qsChipTool = new short[CND_HOLE_MAX];
		internal static PointInt[] ATCTable = new PointInt[ATC_MAX + 1];
		/// <summary>
		/// QSinit writes only ZSpeedTbl[1], taking it from the selected group's down_ProcSpd.
		/// </summary>
		internal static double[] ZPosTbl = new double[5];
		internal static int[] ZPulsTbl = new int[6];
		internal static double[] ZSpeedTbl = new double[2];

		internal static ProcSpecification _ProcSpecification = new ProcSpecification();
		internal static ProcSetting _ProcSetting = new ProcSetting();
		internal static ProcStatus _ProcStatus = new ProcStatus();
		internal static HomePosition _HomePosition = new HomePosition();
		/// <summary>
		/// QSinit fixes indexes 0-6. The entry picked by machincnd.step becomes both the X and the
		/// Y step resolution.
		/// </summary>
		internal static double[] resolt_tbl = new double[STEP_ITEM_MAX];
		internal static SoftLimit _SoftLimit = new SoftLimit();
		internal static SpindleInfo _SpindleInfo = new SpindleInfo();
		internal static CameraInfo _CameraInfo = new CameraInfo();
		internal static AutoBlade _AutoBlade = new AutoBlade();
		/// <summary>
		/// QSinit passes this array to Cam.Memset with -1. It then reads ProcOder[CurOder] and
		/// treats a negative entry as "no process at this position".
		/// </summary>
		internal static int[] ProcOder = new int[7];
		/// <summary>
		/// TRIPINF is a class, so the 30 slots start as null references until something assigns
		/// them.
		/// </summary>
		internal static TRIPINF[] TripInfo = new TRIPINF[30];

	    internal static PointInt ChackOffset;
		internal static Proc.enMachinType MachinType;
		internal static string ProductNo;            /*  Product No.            */

		// 分解能
		internal static Point3DDbl stp_resolution;

		/**** Kousei Data ****/
		internal static int OptionNo;                /*  Option No.             */
		internal static int BuzzerTime;              /*  Buzzer Work Time       */
		internal static int AfterErrFlag;            /*  After Error Flag 0=Program End  1=Main Menu  2=GC8*/
		internal static double Cir_Length;             /*	Ｒ、Ｃ、Ｉ命令の単位長	*/
		internal static int CirBufferLimit;          /*	Material Buffer Limit  */
		internal static int CirCommand;              /*	Material Command	   */
		internal static int CutManage;					/*	留め管理の使用		*/
		internal static int RemainTimeDisp;           /*  0=Disp  1=no disp      */
		internal static int WDog;                    /*  Watch dog work cnt     */
		internal static int PendTime;                /*  10msec Control base(10*x)*/
		internal static int handa_shot;              /*	Haddo ATC shot         */
		internal static int DmyATC;                  /*  捨て場所               */
		internal static int Spdl_OFF_Wait;           /*	スピンドル停止後の時間 */
		internal static int Spdl_ON_Wait;            /*  スピンドル位置決め時間 */
		/// <summary>
		/// Replaced by CalSetCorArg. CalSetHomePos and CalcHomePos negate it when the face changes.
		/// </summary>
		public static double CorrectDeg;                  /*	座標ずれ補正角	-360.0 - 360.0*/
        public static double CorrectCross;              /* 座標ずれ補正交差角 90.0(未定) */
		/// <summary>
		/// 0 selects a shear that moves X by a Y-dependent amount; any other value shears Y by an
		/// X-dependent amount. CalSetCorArg, CalCorPnt, CalToMachineAxis and CalToOrthogonalAxis
		/// all branch on it.
		/// </summary>
		internal static int CrossMethod;             /*  交差角補正方向 */
		// 正角からのずれ量
		internal static double OriginCross;              /* 初期値からのずれ量 -(*)度 〜 +(*)度 */
		// 補正後の基盤サイズを記録する
		internal static double CorrectWidthOfModel;
		internal static double CorrectHeightOfModel;

		// P-Proc範囲指示用の座標位置記憶データ
		internal static PointDbl ProcRangMin;
		/// <summary>
		/// ProcRangMax minus ProcRangMin is the size of one sheet in CalP2Offset. ProcRangMin also
		/// feeds ProcOffset and the HOME_ORDER home-1 placement.
		/// </summary>
		internal static PointDbl ProcRangMax;

		// P-Procの動作フラグ
		internal static int currentProc;
		internal static int currentElem;
		// 基盤の表裏情報
		public static int TopBotom;

		internal static int currentTool;
		internal static double rthck;
		internal static double sute_atu;
		internal static double ProcDeep;
		internal static int Spdl_RPM;                /* 現在の回転数を保持     */

		internal static string ProcFileName;


		/**** MSC Data ****/
		internal static int ToolStandby;
		internal static int ToolMsgDisp;

		// ATC
		internal static MinMaxInt ATCMinMax;


		// シートの厚みの範囲
		internal static MinMaxDbl ThickMinMax;

		// スプラット実行時の加圧の幅
		internal static MinMaxDbl PressMinMax;

        internal static int Surface_Option;			/*  表面測定機能             */
		internal static int Hasaki_Option;
		internal static double Hasaki_ZPos;
		internal static int RepeatOption;
		internal static double Z_Rep_Offset;
		internal static double Z_Rep_Current;    /*  Z軸現在ステップオフセット  */
		internal static double Z_Rep_StartOffset; /* Z軸開始位置オフセット */
		internal static int Z_Rep_Count;			/* Z軸繰り返し回数 */
		internal static int RepeatFlag;			/* 繰り返し開始終了フラグ */
		internal static double Check_Dist;		/* 高速パルスを低速に落とす距離 */
		internal static long SendCmdMax;			/* バッファが送れるコマンド最大数 */
		internal static long SendCmdCnt;			/* バッファが送ったコマンド数	  */
		internal static int RepeatTindex;    	/* ドレスアウト際の工具Ｎｏ　*/
		internal static bool RepeatStatus;		/* ドレスアウト際の内部フラグ */
		internal static int KSWait;				/* 面加工開始時のウエイト(先行時)   */
		internal static int KEWait;				/* 面加工終了時のウエイト(後行時) */
		internal static int GroupType;			/* グループ選択 */
        internal static int CurOder;
		internal static int SortMode;

		/// <summary>
		/// Sheet counts in X and Y. CalP2Offset multiplies the sheet size by these and adds
		/// MaisuOffset once per gap, that is count - 1 times.
		/// </summary>
		internal static PointInt ProcMaisuu;    // Proc 指示時の基盤の枚数

		// 枚数分の間の距離
		internal static PointInt CurMaisuu;			// 現在値
		internal static PointDbl MaisuOffset;

		// エアー抜き＆カットの余裕距離（ｽﾌﾟﾗｯﾄ命令）
		internal static PointDbl HomeOffset;
		/// <summary>
		/// HomeOffset is the margin added on each side of the sheet block, so CalP2Offset counts it
		/// twice. Home3Offset.y sets home 3's Y distance from home 1, while the home calculations
		/// recompute Home3Offset.x.
		/// </summary>
		internal static PointDbl Home3Offset;
		// １枚ごとのオフセット値
		internal static PointDbl ProcOffset;	
		internal static PointDbl DispensOffset;


		// Post ファイル名
		internal static string PostName;
		// Post ファイルパス
		internal static string PostPath;

		/* SPRTの調整結果表示 */
		internal static Proc.SPRTOUTCND SprtCnd;

		internal static int TestFlag;
		internal static int LogFlag;

		// モデルファイル読み込みフラグ
		internal static enQSFlag QSReadFlag;		// 0: 待機中 1:読み込み中 2:読み込み終了
		// データファイル書き込みフラグ
		internal static enQSFlag QSWriteFlag;   // 0: 待機中 1:書き込み中 2:書き込み終了	

		internal static bool DoFineESCCheck;
		internal static bool FineESCCheckPressed;
        /// <summary>
        /// Inside QSinit(MType, InitialFlag) the parameter of the same name hides this field, so
        /// the FB3 check there reads the argument.
        /// </summary>
        static int InitialFlag = 0;



		/// <summary>
		/// Default entry point: automatic machine type, with the initial-start flag set.
		/// </summary>
		public static bool QSinit()
		{
			return QSinit(Proc.enMachinType.AUTO, true);
		}

		/// <summary>
		/// The result reflects only the last assignment to bret: the INI path lookup or, when that
		/// succeeds, qsGetProcInfo. Earlier results such as ReadFile and qsGetPCInfo are
		/// overwritten or kept in locals.
		/// </summary>
		internal static bool QSinit(Proc.enMachinType MType, bool InitialFlag)
		{
			bool			bret = true;
			bool			gb;
			string			fname;
			

			// Defaults are assigned first. The file reads further down run afterwards, so any
			// value they set replaces these.
			CN_DATA_PORT = 0x378;
			CN_STATUS_PORT = 0x379;

			WAIT_LOOP = 10;
			WAIT_UNIT = 1;
			LineWait = 1;

			_ProcSetting.DeviceType = 0;
			_ProcSetting.DevPatern = 0;
			CrossOption = 0;			/*AHC080-P.I*/

			OptionNo = 0;				/*HP08-P.I  246I 03/03/22*/
			AfterErrFlag = 0;

			BuzzerTime = 100;

			KSWait = 0;
			KEWait = 0;

			Cir_Length = 0.05;
			CirBufferLimit = 1;
			CirCommand = 0;

			// モーター速度
			_ProcSetting.SpeedType = 0;

			WDog = 10;				/*ＷＤＯＧ実行間隔カウンタ１０ｍｓｅｃ総置数*/
			PendTime = 10;         /*ペンダント間隔カウンタ１０ｍｓｅｃ総置数 */
			handa_shot = 1;         /*ハンダ機能使用スィッチ */

			// One sheet in each direction with a 5.0 gap. HomeOffset gives a 2.0 margin per side,
			// which CalP2Offset doubles to 4.0 across the block.
			ProcMaisuu = new PointInt(1, 1);
			MaisuOffset = new PointDbl(5.0, 5.0);

			Home3Offset = new PointDbl(0, -18.0);
			HomeOffset = new PointDbl(2.0, 2.0);
			
            _ProcStatus.Cur_Speed = 0;
            _ProcStatus.CurrINC = 0;
            _ProcStatus.CurrentATC = -1;

			DmyATC = 30;

			Spdl_OFF_Wait = 0;
			Spdl_ON_Wait = 0;

			_HomePosition.home2_pos.set(50.0, 50.0);
			_HomePosition.home3_pos.set(25.0, -18.0);
			_HomePosition.home4_pos.set(25.0, 68.0);
			CorrectCross = 90.0;
	 		// 補正後の記録を初期化
			CorrectWidthOfModel = 0;
			CorrectHeightOfModel = 0;
			SortMode = 0;

			PostName = "PostSTD.CDM";

			TestFlag = 0x06;
			LogFlag = 0;

			// 各フラグも仕方が無いので初期化しよう
			QSReadFlag = enQSFlag.OFF;		// 0: 待機中 1:読み込み中 2:読み込み終了
			QSWriteFlag = enQSFlag.OFF;	// 0: 待機中 1:書き込み中 2:書き込み終了	

			MachinType = MType;

			// 原点は機械位置
			_HomePosition.home1_pos.set(0, 0);
			// The process origin starts at machine position 0,0, and the current position is the
			// origin.
			_ProcStatus.cur_pos.set(0, 0);

			CorrectDeg = 0.0;		// 座標補正角度
			CorrectCross = 90.0;

			// Every process-order slot is passed to Cam.Memset with -1, and no process or tool is
			// selected yet.
			Cam.Memset(ref ProcOder, -1);

			currentProc = -1;
			currentElem = 0;
			// 始めは表に成っている
			TopBotom = Proc.PROC_TOP;

			currentTool = -1;

			_ProcStatus.Status = enProcStatus.PROC_IDLE;			/*加工中,待機中	*/

			_ProcStatus.cur_spdl_rpm = 0;			/* 現在の回転数を保持     */
			_ProcStatus.cur_spdl = Spindle.OFF;		/* 現在の回転方向を保持	  */

			// Seven fixed step sizes. Index 7 is left for the condition file, and machincnd.step
			// picks which entry is used.
			resolt_tbl[0] = 0.004;
			resolt_tbl[1] = 0.001;
			resolt_tbl[2] = 0.00794;
			resolt_tbl[3] = 0.00635;
			resolt_tbl[4] = 0.00508;
			resolt_tbl[5] = 0.005;
			resolt_tbl[6] = 0.01;

			// P-Procで使用するＰｌａｔｅの座標記録データ
			ProcRangMin.x = 0.0;				// Ｘ座標最小	（Ｐｒｏｃで冶具幅を変更します）
			// Default plate area is 0..100 in both axes, so one sheet is 100 x 100 until the
			// process data changes it.
			ProcRangMin.y = 0.0;				// Ｙ座標最小
			ProcRangMax.x = 100.0;			// Ｘ座標最大
			ProcRangMax.y = 100.0;			// Ｙ座標最大

			// In the Y axis min.y (0) acts as the upper bound and max.y (-400) as the lower bound,
			// which matches how SoftLimitCheck compares Y. Enable starts false, so no limit
			// applies until it is switched on.
			_SoftLimit.Limit.min.set(0, 0);
			_SoftLimit.Limit.max.set(400, -400);
			_SoftLimit.LimitZ = 0.0;
			_SoftLimit.ZPulse = 0;
			_SoftLimit.ManualLimit.min.set(0, 0);
			_SoftLimit.ManualLimit.max.set(0, 0);

			_SoftLimit.Manual = false;
			_SoftLimit.Enable = false;

			// DrillSpindle starts from the same range as Spindle.
			_SpindleInfo.Spindle.set(2, 50);
			_SpindleInfo.DrillSpindle = _SpindleInfo.Spindle;
			_SpindleInfo.DrillThreshold = 0.4;

			// Default ranges used to bound speed, ATC number, sheet thickness and press width.
			_ProcSpecification.SpeedMinMax.set(1.0, 100.0);
            ATCMinMax.set(1, 10);
            ThickMinMax.set(Proc.THICK_MIN, Proc.THICK_MAX);
            PressMinMax.set(Proc.PRESS_MIN, Proc.PRESS_MAX);
            ToolStandby = 0;
            ToolMsgDisp = 0;
			_CameraInfo.Init();
			_AutoBlade.Init();
            Surface_Option = 0;					/*表面測定機能			*/
			Hasaki_Option = 0;
			Hasaki_ZPos = 25.0;
			RepeatOption = 0;
			Z_Rep_Offset = 0.4;
			Z_Rep_Current = 0.0;
			Z_Rep_StartOffset = 0.0;
			Z_Rep_Count = 0;
			RepeatFlag = 1;
            GroupType = 0;
            SendCmdMax = 30000;
            SendCmdCnt = 0;

			// From here on the values come from files and may replace the defaults above.
			bret = _SystemSettings.ReadFile();

			bool bwork;
			// The PC info is read from PCINI_FILE_NAME. Its result goes to bwork and does not
			// affect the return value.
			bret = Proc.qsGetIniPath(PCINI_FILE_NAME, out fname);
			bwork = Proc.qsGetPCInfo(fname);
			bret = Proc.qsGetIniPath(INI_FILE_NAME, out fname);
			// Condition and process info are both read from the same INI path, and only when
			// qsGetIniPath found it.
			if (bret)
			{
				bret = Proc.qsGetCndInfo(fname, ref machincnd);
				bret = Proc.qsGetProcInfo(fname, ref machincnd);
			}

			// A missing SPRT file only shows a warning that includes the path text; initialisation
			// continues and SprtCnd keeps its prior contents.
			if (MType == Proc.enMachinType.SPRT)
			{
				gb = Proc.qsGetIniPath(SPRTFILE, out fname);
				if (!gb)
				{
					MessageBox.Show(string.Format(qsmsg.Message(qsmsg.enMsg.FILE_OPEN_ERR), fname), qsmsg.Message(qsmsg.enMsg.WARNING), MessageBoxButtons.OK);
				}
				else
				{
					Proc.SprtCndRead(fname, ref SprtCnd);
				}
			}

			QSWriteFlag = enQSFlag.OFF;	// 0: 待機中 1:書き込み中 2:書き込み終了	

			// The step index is capped at 7 because resolt_tbl has 8 entries; entry 7 is the
			// XYResolt slot that qsGetCndInfo fills. A negative step is not guarded.
			if (machincnd.step >= STEP_ITEM_MAX)
				machincnd.step = 7;

            // X and Y always share one resolution. For example, step 0 gives 0.004 for both, and
            // any step of 8 or more is read from entry 7.
            stp_resolution.x = resolt_tbl[machincnd.step];
            stp_resolution.y = resolt_tbl[machincnd.step];
            // Z is derived only while it is still zero, so an earlier value is kept. On FPZ,
            // DFM300 and FPAT it is half the XY step (0.004 becomes 0.002); other machines use the
            // XY step unchanged.
            if (stp_resolution.z == 0)
            {
				if (MachinType == Proc.enMachinType.FPZ || MachinType == Proc.enMachinType.DFM300 || MachinType == Proc.enMachinType.FPAT)
                {
                    stp_resolution.z = stp_resolution.x / 2;
                }
                else
                {
                    stp_resolution.z = stp_resolution.x;
                }
            }

			_ProcSetting.move_speed = machincnd.ptp_spd;
			_ProcSetting.proc_speed = machincnd.proc_spd;
			_ProcSetting.DrilWait = machincnd.dril_wait;
			// Turns the current position (0,0 here) into cur_pulse. This must follow the
			// stp_resolution setup, because cord_to_pulse divides by it.
			set_cur_pulse(_ProcStatus.cur_pos);

			/* 加工情報転送 */
			rthck = machincnd.bord_t;
			// Board thickness and the related condition value are copied into the working statics.
			sute_atu = machincnd.sute_atu;

			// 現在のType
			_ProcStatus.CurrINC = machincnd.deep_set;

			// If the selected order slot is empty, the code steps back one slot only. For example,
			// CurOder 3 with ProcOder[3] = -1 moves to slot 2. Values at or above enElemFlag.HOLE
			// are shifted down by HOLE to get the group.
			if (CurOder != -1)
			{
				currentProc = ProcOder[CurOder];
				if ((currentProc < 0) && (CurOder > 0))
				{
					CurOder = CurOder - 1;
					currentProc = ProcOder[CurOder];
				}
				if (currentProc >= (int)enElemFlag.HOLE)
					GroupType = currentProc - (int)enElemFlag.HOLE;
				else
					GroupType = currentProc;
			}

			// Out-of-range groups fall back to HOLE on both sides; a value above CHIP becomes
			// HOLE, not CHIP. GroupType then indexes machincnd.GroupInfo directly, so HOLE..CHIP
			// must all be valid indexes there.
			if (GroupType < (int)enTopProc.HOLE)
				GroupType = (int)enTopProc.HOLE;
			if (GroupType > (int)enTopProc.CHIP)
				GroupType = (int)enTopProc.HOLE;

			// The Z-repeat step, count and start offset, and the down speed, all come from the
			// chosen group and replace the defaults set above.
			Z_Rep_Offset = machincnd.GroupInfo[GroupType].StepOffset;
			Z_Rep_Count = machincnd.GroupInfo[GroupType].StepCount;
			Z_Rep_StartOffset = machincnd.GroupInfo[GroupType].StartOffset;

			ZSpeedTbl[1] = machincnd.GroupInfo[GroupType].down_ProcSpd;

			// On the first start of an FB3 machine, the spindle is treated as holding the tool at
			// the DmyATC position (30).
			if (InitialFlag && (MachinType == Proc.enMachinType.FB3))
			{
				_ProcStatus.CurrentATC = DmyATC;
			}



			_ProcSetting.move_rang = 10.0;					/* method switch		        */

			// LogFlag was zeroed above, so the log opens here only if one of the file reads has
			// set it.
			if (LogFlag != 0)
			{
				Cam.LogOpen();
			}

			return bret;
		}

		/// <summary>
		/// Mirrors QSinit. It writes system settings, PC info, then process and condition info to
		/// the same INI path, then the SPRT data, and closes the log if it was opened. The result
		/// reflects only the last write attempted.
		/// </summary>
		public static bool QSend()
		{
			bool bret = true;
			string fname;

			// 設定ファイル
			bret = _SystemSettings.WriteFile();
			// The PC-info write result overwrites the system-settings result, and the INI lookup
			// result overwrites that in turn.
			bret = Proc.qsGetIniPath(PCINI_FILE_NAME, out fname);
			bret = Proc.qsSetPCInfo(fname);
			bret = Proc.qsGetIniPath(INI_FILE_NAME, out fname);

			if (bret)
			{
				bret = Proc.qsSetProcInfo(fname, ref machincnd);
				bret = Proc.qsSetCndInfo(fname, ref machincnd);
			}

			if (MachinType == Proc.enMachinType.SPRT)
			{
				bool bget;
				string tstr;

				bget = Proc.qsGetIniPath(SPRTFILE, out tstr);
				if (!bget)
				{
					MessageBox.Show(string.Format(qsmsg.Message(qsmsg.enMsg.FILE_OPEN_ERR), tstr), qsmsg.Message(qsmsg.enMsg.WARNING), MessageBoxButtons.OK);
				}
				else
				{
					Proc.SprtCndWrite(tstr, ref SprtCnd);
				}
			}

			// Closes the log only when LogFlag is still set, which matches the LogOpen condition
			// in QSinit.
			if (LogFlag != 0)
				Cam.LogClose();

			return bret;
		}   // qsend

		//=======================================================================
		//  NAME	: Pulse_to_Z ( pulse )
		//  FUNC	: 
		//  RETURN	:  (cor) ... double延長	座標
		//  ARG		:
		//  REMARK	:
		//=======================================================================
		public void Pulse_to_Z(int pulse_pos, out double cordinate)
		{
			// No rounding is needed in this direction. For example, 100 pulses x 0.002 = 0.2.
			cordinate = pulse_pos * stp_resolution.z;
		}

		//=======================================================================
		//  NAME	: Z_to_pulse ( cordinate )
		//  FUNC	:
		//  RETURN	: int (pulse)	パルス
		//  ARG		:
		//  REMARK	: おそらく四捨五入
		//=======================================================================
		public static void Z_to_pulse(double cordinate, out int pulse_pos)
		{
			double temp;
			
			// Rounds half away from zero. The cast truncates toward zero, so negative values need
			// the -0.5 branch. Examples: 1.5 becomes 2 and -1.5 becomes -2; -1.2 gives -1.7, which
			// truncates to -1, where +0.5 alone would have given 0.
			temp = cordinate / stp_resolution.z;
			pulse_pos = (int)(temp + 0.5);
			if (temp < 0)
				pulse_pos = (int)(temp - 0.5);
		}

		/// <summary>
		/// Produces machine-frame coordinates. get_cur_pos then flips Y to reach the process frame.
		/// </summary>
		public static void pulse_to_cord(PointInt pulse_pos, out PointDbl cordinate)
		{
			cordinate.x = pulse_pos.x * stp_resolution.x;
			cordinate.y = pulse_pos.y * stp_resolution.y;
		}

		//=======================================================================
		//  NAME	: U_to_pulse ( cordinate )
		//  FUNC	:
		//  RETURN	: void (pulse)	パルス
		//  ARG		:
		//  REMARK	: おそらく四捨五入
		//=======================================================================
		protected  void U_to_pulse(double cordinate, out int pulse_pos)
		{
			double temp;
			
			// Same rounding as Z_to_pulse, but uses the U-axis resolution. AutoBlade.Init leaves
			// that at 0.0, so it must be set to a nonzero value before this is called.
			temp = cordinate / _AutoBlade.U_stp_resolution;
			pulse_pos = (int)(temp + 0.5);
			if (temp < 0)
				pulse_pos = (int)(temp - 0.5);
		}


        /// <summary>
        /// The two frames differ only in the sign of Y, so ProcToMachin is the same operation. For
        /// example, machine (10,-20) is process (10,20).
        /// </summary>
        protected static void MachinToProc(PointDbl MachinPos, out PointDbl ProcPos)
        {
            ProcPos.x = MachinPos.x;
            ProcPos.y = -MachinPos.y;
        }

        protected static void ProcToMachin(PointDbl ProcPos, out PointDbl MachinPos)
        {
            MachinPos.x = ProcPos.x;
            MachinPos.y = -ProcPos.y;
        }

		/******************************************************************************
		 * 現在位置→パルスに変換する
		 ******************************************************************************/
		public static void   cord_to_pulse(PointDbl cordinate, out PointInt pulse_pos)
		{
			// Each axis is rounded half away from zero, as in Z_to_pulse.
			double temp;

			temp = cordinate.x / stp_resolution.x;
			pulse_pos.x = (int)(temp + 0.5);
			if (temp < 0)
				pulse_pos.x = (int)(temp - 0.5);

			temp = cordinate.y / stp_resolution.y;
			pulse_pos.y = (int)(temp + 0.5);
			if (temp < 0)
				pulse_pos.y = (int)(temp - 0.5);
		}

		/// <summary>
		/// Converts cur_pulse back to process coordinates. Following set_cur_pulse with this snaps
		/// a point onto the pulse grid: with a 0.002 step, 0.0031 becomes 2 pulses and reads back
		/// as 0.004.
		/// </summary>
		public static void   get_cur_pos(out PointDbl pcur_pos)
		{
			PointDbl tpos;

			pulse_to_cord(_ProcStatus.cur_pulse, out tpos);
            MachinToProc(tpos, out pcur_pos);
		}

		/// <summary>
		/// Overwrites _ProcStatus.cur_pulse directly. The home calculations use it as a scratch
		/// value for snapping and reset it at the end.
		/// </summary>
		public static void set_cur_pulse(PointDbl pcur_pos)
		{
			PointDbl tpos;

			ProcToMachin(pcur_pos, out tpos);
			cord_to_pulse(tpos, out _ProcStatus.cur_pulse);
		}

		protected void CalGetOffset(PointDbl pos1, PointDbl pos2, out PointDbl offset)
		{
			offset.x = pos2.x - pos1.x;
			offset.y = pos2.y - pos1.y;
		}

		protected void CalOffset(PointDbl pos1, out PointDbl pos2, PointDbl offset)
		{
			pos2.x = pos1.x + offset.x;
			pos2.y = pos1.y + offset.y;
		}

		/// <summary>
		/// 枚数と余裕分から P2 位置を求める
		/// </summary>
		protected void CalP2Offset(int face, PointDbl pos1, PointDbl min, PointDbl max, PointInt maisuu, PointDbl offset, out PointDbl pos2)
		{
			// size is max - min, and margin is 2 x offset plus one sheet gap per extra sheet. With
			// the defaults, 100 + 4 gives pos2 = pos1 + (104,104). Two sheets in X give 200 + 4 +
			// 5 = 209.
			PointDbl size;
			PointDbl margin;

			CalGetOffset(min, max, out size);
			margin.x = offset.x * 2.0 + MaisuOffset.x * (maisuu.x - 1);
			margin.y = offset.y * 2.0 + MaisuOffset.y * (maisuu.y - 1);

			pos2.x = pos1.x + size.x * maisuu.x + margin.x;
			pos2.y = pos1.y + size.y * maisuu.y + margin.y;
			// On the bottom face, X becomes pos1.x minus the top-face result, which is -(size +
			// margin) whatever pos1.x is. For example, pos1.x = 10 gives 10 - 114 = -104.
			if (face == (int)enTopBottom.BOTTOM)
				pos2.x = pos1.x - pos2.x;
		}

		/// <summary>
		/// 座標ずれ補正角と交差角を求める
		/// </summary>
		protected bool CalSetCorArg(PointDbl Pos1, PointDbl Pos2)
		{
			// Pos2 is the measured P2, compared with the nominal P2 in home2_pos, both relative to
			// home 1. The cross angle is chosen so the sheared nominal P2 has the measured length,
			// and CorrectDeg is the remaining rotation between them. Both values are reset first,
			// and on every false return they are put back.
			bool bret = true;
			double baseDeg, targetDeg, baseLen, targetLen, cosCross, sinCross, crossX, crossY;
			double oldDeg = CorrectDeg;
			double oldCross = CorrectCross;
			PointDbl oldHome2;
			double p2x, p2y, tx, ty;

			oldHome2.x = _HomePosition.home2_pos.x;
			oldHome2.y = _HomePosition.home2_pos.y;
			CorrectDeg = 0.0;
			CorrectCross = 90.0;

			p2x = _HomePosition.home2_pos.x;
			p2y = _HomePosition.home2_pos.y;
			tx = Pos2.x;
			ty = Pos2.y;

			// A nominal P2 on either axis leaves 2 x p2x x p2y zero, so no cross angle can be
			// solved and the old values stay.
			if (Cal.ZERO(p2x) || Cal.ZERO(p2y))
			{
				CorrectDeg = oldDeg;
				CorrectCross = oldCross;
				_HomePosition.home2_pos.x = oldHome2.x;
				_HomePosition.home2_pos.y = oldHome2.y;
				bret = false;
			}
			else
			{
				// These are squared lengths. Equal lengths mean no shear is needed, and the cross
				// angle stays at 90.
				baseLen = p2x * p2x + p2y * p2y;
				targetLen = tx * tx + ty * ty;
				if (Cal.ZERO(targetLen - baseLen))
				{
					CorrectCross = 90.0;
					crossX = p2x;
					crossY = p2y;
				}
				else
				{
					// Both shear forms give a squared length of x² + y² + 2xy·cos(CorrectCross).
					// Solving for the measured length and taking 180 - acos gives that cosine. For
					// example, nominal (100,100) and measured (100,110) give 20000 vs 22100 and
					// cosCross -0.105, so CorrectCross is about 84.0.
					cosCross = (baseLen - targetLen) / (2.0 * p2x * p2y);
					if (Cal.ZERO(Cal.ABS(cosCross) - 1.0))
					{
						if (cosCross < 0.0)
							cosCross = -1.0;
						else
							cosCross = 1.0;
					}
					else if (Cal.ABS(cosCross) > 1.0)
					{
						// Values whose magnitude exceeds 1 have no real angle, because the
						// measured length cannot be reached by shearing. Values within the
						// Cal.ZERO tolerance of ±1 were clamped above instead.
						CorrectDeg = oldDeg;
						CorrectCross = oldCross;
						_HomePosition.home2_pos.x = oldHome2.x;
						_HomePosition.home2_pos.y = oldHome2.y;
						return false;
					}

					CorrectCross = 180.0 - Cal.acosd(cosCross);
					if (CrossMethod == 0)
					{
						sinCross = Cal.sind(CorrectCross);
						crossX = p2x + p2y * Cal.cosd(CorrectCross);
						crossY = p2y * sinCross;
					}
					else
					{
						crossX = p2x * Cal.cosd(90.0 - CorrectCross);
						crossY = p2y + p2x * Cal.sind(90.0 - CorrectCross);
					}
				}

				// CorrectDeg is the measured direction minus the sheared-nominal direction, so
				// CalCorPnt's shear followed by rotation carries nominal P2 onto the measured
				// direction.
				baseDeg = Cal.atan2d(crossY, crossX);
				targetDeg = Cal.atan2d(ty, tx);
				CorrectDeg = targetDeg - baseDeg;
			}

			return bret;
		}

		/// <summary>
		/// 補正角と交差角で座標を補正する
		/// </summary>
		protected void CalCorPnt(PointDbl SrcPnt, out PointDbl DstPnt)
		{
			// With CorrectCross at 90, cos is 0 and sin is 1, so both shear forms leave the point
			// unchanged and only the rotation applies.
			PointDbl shearPnt;

			// The shear comes first and the rotation about home1 second. CalSetCorArg derives
			// CorrectDeg from an already-sheared P2, so swapping these two steps would no longer
			// match how the angle was solved.
			if (CrossMethod == 0)
			{
				shearPnt.x = SrcPnt.x + SrcPnt.y * Cal.cosd(CorrectCross);
				shearPnt.y = SrcPnt.y * Cal.sind(CorrectCross);
			}
			else
			{
				shearPnt.x = SrcPnt.x * Cal.cosd(90.0 - CorrectCross);
				shearPnt.y = SrcPnt.y + SrcPnt.x * Cal.sind(90.0 - CorrectCross);
			}
			Cal.ca_rvpnt(_HomePosition.home1_pos, shearPnt, out DstPnt, CorrectDeg);
		}

        /// <summary>
        /// Home 位置の設定
        /// </summary>
        /// <param name="face"></param>
		protected void CalSetHomePos( int face )
		{
			PointDbl home_pos;

			// The current position is kept in absolute terms, so it can be re-expressed after
			// home1_ABS moves further down.
			PointDbl start2;
			start2.x = _HomePosition.home1_ABS.x + _ProcStatus.cur_pos.x;
			start2.y = _HomePosition.home1_ABS.y + _ProcStatus.cur_pos.y;

			/* ＨＯＭＥ座標計算 */
			CalP2Offset(face, _HomePosition.home1_pos, ProcRangMin, ProcRangMax, ProcMaisuu, HomeOffset, out home_pos);

			// home_set decides how home 3 is placed relative to home 1. Values not listed leave
			// home3_pos and Home3Offset.x as they were.
			switch (machincnd.home_set)
			{
				case Proc.enHomeType.HOME_P1P2:
					// Home 3 X sits halfway to the nominal P2. With the defaults, home_pos.x 104
					// gives Home3Offset.x 52 and home 3 at (52,-18); on the bottom face it is -52.
					Home3Offset.x = (home_pos.x - _HomePosition.home1_pos.x) / 2.0;
					
					_HomePosition.home3_pos.x = _HomePosition.home1_pos.x + Home3Offset.x;
					_HomePosition.home3_pos.y = _HomePosition.home1_pos.y + Home3Offset.y;

					break;
				case Proc.enHomeType.HOME_NEWP1P2:
					// Home 3 X is the absolute distance from home 1, negated when home2_pos.x
					// (still from the previous calculation) is positive on the bottom face or
					// negative on the top.
					_HomePosition.home3_pos.x = (_HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x);
					if (face == (int)enTopBottom.BOTTOM)
					{
						if (_HomePosition.home2_pos.x > 0)
							_HomePosition.home3_pos.x = -_HomePosition.home3_pos.x;
					}
					else
					{
						if (_HomePosition.home2_pos.x < 0)
							_HomePosition.home3_pos.x = -_HomePosition.home3_pos.x;
					}
					_HomePosition.home3_pos.y = (_HomePosition.home3_ABS.y - _HomePosition.home1_ABS.y);

					break;
				case Proc.enHomeType.HOME_P3P4:
					Home3Offset.x = (home_pos.x - _HomePosition.home1_pos.x) / 2.0;

					_HomePosition.home3_pos.x = _HomePosition.home1_pos.x + Home3Offset.x;
					_HomePosition.home3_pos.y = _HomePosition.home1_pos.y + Home3Offset.y;

					break;
				// Home 1 is rebuilt from home_Org_ABS by ProcRangMin less HomeOffset, then passed
				// to Cal.ca_rvpnt with CorrectDeg about home_Org_ABS. Top face with home2 X at or
				// above 0 and origin (200,50), min 0 and offset 2 gives aPos (198,48).
				case Proc.enHomeType.HOME_ORDER:
					PointDbl aPos;
					if (face == (int)enTopBottom.BOTTOM)
					{
						if (_HomePosition.home2_pos.x > 0)
						{
							// The X term is added when home2_pos.x is positive on the bottom face
							// or non-negative on the top, and subtracted otherwise. home3_pos.x
							// and home_Org_pos.x are negated when home2_pos.x is positive on the
							// bottom face or negative on the top.
							aPos.x = _HomePosition.home_Org_ABS.x + ProcRangMin.x - HomeOffset.x;
							aPos.y = _HomePosition.home_Org_ABS.y + ProcRangMin.y - HomeOffset.y;

							Cal.ca_rvpnt(_HomePosition.home_Org_ABS, aPos, out _HomePosition.home1_ABS, CorrectDeg);
							_HomePosition.home3_pos.x = -(_HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x);
							_HomePosition.home_Org_pos.x = -(_HomePosition.home3_ABS.x - _HomePosition.home_Org_ABS.x);
						}
						else
						{
							aPos.x = _HomePosition.home_Org_ABS.x - ProcRangMin.x + HomeOffset.x;
							aPos.y = _HomePosition.home_Org_ABS.y + ProcRangMin.y - HomeOffset.y;

							Cal.ca_rvpnt(_HomePosition.home_Org_ABS, aPos, out _HomePosition.home1_ABS, CorrectDeg);
							_HomePosition.home3_pos.x = _HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x;
							_HomePosition.home_Org_pos.x = (_HomePosition.home3_ABS.x - _HomePosition.home_Org_ABS.x);
						}
					}
					else
					{
						if (_HomePosition.home2_pos.x < 0)
						{
							aPos.x = _HomePosition.home_Org_ABS.x - ProcRangMin.x + HomeOffset.x;
							aPos.y = _HomePosition.home_Org_ABS.y + ProcRangMin.y - HomeOffset.y;

							Cal.ca_rvpnt(_HomePosition.home_Org_ABS, aPos, out _HomePosition.home1_ABS, CorrectDeg);
							_HomePosition.home3_pos.x = -(_HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x);
							_HomePosition.home_Org_pos.x = -(_HomePosition.home3_ABS.x - _HomePosition.home_Org_ABS.x);
						}
						else
						{
							aPos.x = _HomePosition.home_Org_ABS.x + ProcRangMin.x - HomeOffset.x;
							aPos.y = _HomePosition.home_Org_ABS.y + ProcRangMin.y - HomeOffset.y;

							Cal.ca_rvpnt(_HomePosition.home_Org_ABS, aPos, out _HomePosition.home1_ABS, CorrectDeg);
							_HomePosition.home3_pos.x = _HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x;
							_HomePosition.home_Org_pos.x = (_HomePosition.home3_ABS.x - _HomePosition.home_Org_ABS.x);
						}
					}
					_HomePosition.home3_pos.y = (_HomePosition.home3_ABS.y - _HomePosition.home1_ABS.y);

					break;
			}

			// A round trip through the pulse grid, so home 3 lands on a position the axes can
			// reach. It overwrites cur_pulse, which is restored from cur_pos further down.
			set_cur_pulse(_HomePosition.home3_pos);
			get_cur_pos(out _HomePosition.home3_pos);

			_HomePosition.home4_pos.x = _HomePosition.home3_pos.x;
			// Home 4 shares home 3's X, and its Y is the nominal P2 Y less Home3Offset.y. With the
			// defaults, 104 - (-18) = 122.
			_HomePosition.home4_pos.y = home_pos.y - Home3Offset.y;
			set_cur_pulse(_HomePosition.home4_pos);
			get_cur_pos(out _HomePosition.home4_pos);

			// Re-derives home 1's absolute X so that home3_ABS equals home1_ABS plus the snapped
			// home3_pos. HOME_ORDER also re-derives the origin. Home 1's absolute Y is left
			// unchanged.
			switch (machincnd.home_set)
			{
				case Proc.enHomeType.HOME_P1P2:
					_HomePosition.home1_ABS.x = _HomePosition.home3_ABS.x - (_HomePosition.home3_pos.x);

					break;
                case Proc.enHomeType.HOME_P3P4:
                case Proc.enHomeType.HOME_NEWP1P2:
                    _HomePosition.home1_ABS.x = _HomePosition.home3_ABS.x - (_HomePosition.home3_pos.x);

					break;
				case Proc.enHomeType.HOME_ORDER:
					_HomePosition.home1_ABS.x = _HomePosition.home3_ABS.x - (_HomePosition.home3_pos.x);
					_HomePosition.home_Org_ABS.x = _HomePosition.home3_ABS.x - (_HomePosition.home_Org_pos.x);

					break;
			}

			_HomePosition.home4_ABS.x = _HomePosition.home1_ABS.x + _HomePosition.home4_pos.x;
			_HomePosition.home4_ABS.y = _HomePosition.home1_ABS.y + _HomePosition.home4_pos.y;

			// When the face changes, the angle is negated and the cross angle replaced by its
			// supplement, so 85 becomes 95. TopBotom is set to face at the end, so repeated calls
			// with the same face flip only once.
			if (face != TopBotom)
			{
				CorrectDeg = -(CorrectDeg);
				CorrectCross = 180.0 - (CorrectCross);
			}
			// home2_pos becomes the nominal P2 after the shear and rotation, still relative to
			// home 1.
			CalCorPnt(home_pos, out _HomePosition.home2_pos);

			// ProcOffset is HomeOffset - ProcRangMin, (2,2) with the defaults, with X negated on
			// the bottom face.
			CalGetOffset(ProcRangMin, HomeOffset, out ProcOffset);
			if (face == (int)enTopBottom.BOTTOM)
				ProcOffset.x = -ProcOffset.x;

			// Keeps the machine physically in place: the saved absolute position is re-expressed
			// against the new home1_ABS, then snapped to the pulse grid.
			_ProcStatus.cur_pos.x = start2.x - _HomePosition.home1_ABS.x;
			_ProcStatus.cur_pos.y = start2.y - _HomePosition.home1_ABS.y;
			set_cur_pulse(_ProcStatus.cur_pos);

			get_cur_pos(out _ProcStatus.cur_pos);

			TopBotom = face;
		}   // CalSetHomePos

		/// <summary>
		/// Straight-line distance between two points, passed to Cal.Hypot as the X and Y
		/// differences.
		/// </summary>
		protected double CalLineLen(PointDbl Pos1, PointDbl Pos2)
		{
			return Cal.Hypot(Pos2.x - Pos1.x, Pos2.y - Pos1.y);
		}

        /// <summary>
        /// Works out the absolute P1 and P2 for a face with the same steps as CalSetHomePos.
        /// Afterwards it puts back every home point, offset, correction angle and the current
        /// position it touched. TopBotom is neither changed nor saved.
        /// </summary>
        public void CalcHomePos(int face, out PointDbl p1abs, out PointDbl p2abs)
        {
            PointDbl start2, home_pos, aPos;

            /* 現在位置の退避 */
            start2.x = _ProcStatus.cur_pos.x;
            // Only the relative position is saved here, not the absolute one as in CalSetHomePos,
            // because home1_ABS is restored at the end and the relative value stays valid.
            start2.y = _ProcStatus.cur_pos.y;
            /* 246J 04/02/09 バックデータ */
            PointDbl bkhom0pos = _HomePosition.home0_pos;
            PointDbl bkhom1pos = _HomePosition.home1_pos;
            PointDbl bkhom2pos = _HomePosition.home2_pos;
            PointDbl bkhom3pos = _HomePosition.home3_pos;
            PointDbl bkhom4pos = _HomePosition.home4_pos;
            PointDbl bkhom0abs = _HomePosition.home0_ABS;
            PointDbl bkhom1abs = _HomePosition.home1_ABS;
            PointDbl bkhom3abs = _HomePosition.home3_ABS;
            PointDbl bkhom4abs = _HomePosition.home4_ABS;
            PointDbl bkhomorgabs = _HomePosition.home_Org_ABS;
            PointDbl bkhomorgpos = _HomePosition.home_Org_pos;
            double bkcordeg, bkcorcross;
            PointDbl bkhom = HomeOffset;
            PointDbl bkhome3 = Home3Offset;
            PointDbl bkprocoffset = ProcOffset;
            bkcordeg = CorrectDeg;
            bkcorcross = CorrectCross;

            /* ＨＯＭＥ座標計算			*/
            CalP2Offset(face, _HomePosition.home1_pos, ProcRangMin, ProcRangMax, ProcMaisuu, HomeOffset, out home_pos);

            switch (machincnd.home_set)
            {
                // These two cases use one formula, the same one CalSetHomePos repeats for each.
                case Proc.enHomeType.HOME_P1P2:
                case Proc.enHomeType.HOME_P3P4:
                    Home3Offset.x = (home_pos.x - _HomePosition.home1_pos.x) / 2.0;

                    _HomePosition.home3_pos.x = _HomePosition.home1_pos.x + Home3Offset.x;
                    _HomePosition.home3_pos.y = _HomePosition.home1_pos.y + Home3Offset.y;

                    break;
                case Proc.enHomeType.HOME_NEWP1P2:
                    _HomePosition.home3_pos.x = (_HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x);
                    if (face == (int)enTopBottom.BOTTOM)
                    {
                        if (_HomePosition.home2_pos.x > 0)
                            _HomePosition.home3_pos.x = -_HomePosition.home3_pos.x;
                    }
                    else
                    {
                        if (_HomePosition.home2_pos.x < 0)
                            _HomePosition.home3_pos.x = -_HomePosition.home3_pos.x;
                    }
                    _HomePosition.home3_pos.y = (_HomePosition.home3_ABS.y - _HomePosition.home1_ABS.y);

                    break;
                case Proc.enHomeType.HOME_ORDER:
                    if (face == (int)enTopBottom.BOTTOM)
                    {
                        if (_HomePosition.home2_pos.x > 0)
                        {
                            // インターリンク対応
                            aPos.x = _HomePosition.home_Org_ABS.x + ProcRangMin.x - HomeOffset.x;
                            aPos.y = _HomePosition.home_Org_ABS.y + ProcRangMin.y - HomeOffset.y;

                            Cal.ca_rvpnt(_HomePosition.home_Org_ABS, aPos, out _HomePosition.home1_ABS, CorrectDeg);
                            _HomePosition.home3_pos.x = -(_HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x);
                            _HomePosition.home_Org_pos.x = -(_HomePosition.home3_ABS.x - _HomePosition.home_Org_ABS.x);
                        }
                        else
                        {
                            // インターリンク対応
                            aPos.x = _HomePosition.home_Org_ABS.x - ProcRangMin.x + HomeOffset.x;
                            aPos.y = _HomePosition.home_Org_ABS.y + ProcRangMin.y - HomeOffset.y;

                            Cal.ca_rvpnt(_HomePosition.home_Org_ABS, aPos, out _HomePosition.home1_ABS, CorrectDeg);
                            _HomePosition.home3_pos.x = _HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x;
                            _HomePosition.home_Org_pos.x = (_HomePosition.home3_ABS.x - _HomePosition.home_Org_ABS.x);
                        }
                    }
                    else
                    {
                        if (_HomePosition.home2_pos.x < 0)
                        {
                            // インターリンク対応
                            aPos.x = _HomePosition.home_Org_ABS.x - ProcRangMin.x + HomeOffset.x;
                            aPos.y = _HomePosition.home_Org_ABS.y + ProcRangMin.y - HomeOffset.y;

                            Cal.ca_rvpnt(_HomePosition.home_Org_ABS, aPos, out _HomePosition.home1_ABS, CorrectDeg);
                            _HomePosition.home3_pos.x = -(_HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x);
                            _HomePosition.home_Org_pos.x = -(_HomePosition.home3_ABS.x - _HomePosition.home_Org_ABS.x);
                        }
                        else
                        {
                            // インターリンク対応
                            aPos.x = _HomePosition.home_Org_ABS.x + ProcRangMin.x - HomeOffset.x;
                            aPos.y = _HomePosition.home_Org_ABS.y + ProcRangMin.y - HomeOffset.y;

                            Cal.ca_rvpnt(_HomePosition.home_Org_ABS, aPos, out _HomePosition.home1_ABS, CorrectDeg);
                            _HomePosition.home3_pos.x = _HomePosition.home3_ABS.x - _HomePosition.home1_ABS.x;
                            _HomePosition.home_Org_pos.x = (_HomePosition.home3_ABS.x - _HomePosition.home_Org_ABS.x);
                        }
                    }
                    _HomePosition.home3_pos.y = (_HomePosition.home3_ABS.y - _HomePosition.home1_ABS.y);
                    break;
            }

            // 動いていないのだが、現在位置に初期化している
            set_cur_pulse(_HomePosition.home3_pos);
            get_cur_pos(out _HomePosition.home3_pos);

            _HomePosition.home4_pos.x = _HomePosition.home3_pos.x;
            _HomePosition.home4_pos.y = home_pos.y - Home3Offset.y;
            set_cur_pulse(_HomePosition.home4_pos);
            get_cur_pos(out _HomePosition.home4_pos);

            switch (machincnd.home_set)
            {
                case Proc.enHomeType.HOME_P1P2:
                    _HomePosition.home1_ABS.x = _HomePosition.home3_ABS.x - (_HomePosition.home3_pos.x);
                    break;
                case Proc.enHomeType.HOME_P3P4:
                case Proc.enHomeType.HOME_NEWP1P2:
                    _HomePosition.home1_ABS.x = _HomePosition.home3_ABS.x - (_HomePosition.home3_pos.x);
                    break;
                case Proc.enHomeType.HOME_ORDER:
                    _HomePosition.home1_ABS.x = _HomePosition.home3_ABS.x - (_HomePosition.home3_pos.x);
                    _HomePosition.home_Org_ABS.x = _HomePosition.home3_ABS.x - (_HomePosition.home_Org_pos.x);
                    break;
            }
            _HomePosition.home4_ABS.x = _HomePosition.home1_ABS.x + _HomePosition.home4_pos.x;
            _HomePosition.home4_ABS.y = _HomePosition.home1_ABS.y + _HomePosition.home4_pos.y;

            if (face != TopBotom)
            {
                CorrectDeg = -(CorrectDeg);
                CorrectCross = 180.0 - (CorrectCross);
            }

            // Uses CorrectDeg and CorrectCross after any face flip above. Both are restored from
            // the backups before returning.
            CalCorPnt(home_pos, out _HomePosition.home2_pos);
            CalGetOffset(ProcRangMin, HomeOffset, out ProcOffset);
            if (face == (int)enTopBottom.BOTTOM)
                ProcOffset.x = -ProcOffset.x;

            // p1abs is home 1 after its absolute X was re-derived from home 3. p2abs adds the
            // corrected relative P2 to it.
            p1abs = _HomePosition.home1_ABS;
            p2abs = _HomePosition.home1_ABS + _HomePosition.home2_pos;

            // Putting cur_pos back also rewrites cur_pulse, which the snapping steps above had
            // overwritten.
            _ProcStatus.cur_pos.x = start2.x;
            _ProcStatus.cur_pos.y = start2.y;
            set_cur_pulse(_ProcStatus.cur_pos);
            get_cur_pos(out _ProcStatus.cur_pos);

            // 迷惑をかけていそうなので戻します
            _HomePosition.home0_pos = bkhom0pos;
            _HomePosition.home1_pos = bkhom1pos;
            _HomePosition.home2_pos = bkhom2pos;
            _HomePosition.home3_pos = bkhom3pos;
            _HomePosition.home4_pos = bkhom4pos;
            _HomePosition.home0_ABS = bkhom0abs;
            _HomePosition.home1_ABS = bkhom1abs;
            _HomePosition.home3_ABS = bkhom3abs;
            _HomePosition.home4_ABS = bkhom4abs;
            _HomePosition.home_Org_ABS = bkhomorgabs;
            _HomePosition.home_Org_pos = bkhomorgpos;

            HomeOffset = bkhom;
            Home3Offset = bkhome3;
            ProcOffset = bkprocoffset;

            CorrectDeg = bkcordeg;
            CorrectCross = bkcorcross;
        }   // CalcHomePos

		/// <summary>
		/// OriginCross of 90 (within Cal.ZERO) leaves the point as is. For method 0 with
		/// OriginCross 80 (10 degrees off), Y is divided by cos 10 and X reduced by Y·sin 10, so
		/// (100,100) becomes about (82.64,101.54). Method 1 applies the same to the other axis.
		/// </summary>
		protected void CalToMachineAxis(PointDbl SrcPnt, out PointDbl DstPnt)
		{
            // 交差角が90度以外?
			if (!Cal.ZERO(OriginCross - 90.0))
			{
                // 平行四辺形の補正
                if (CrossMethod == 0)
				{
					DstPnt.y = (SrcPnt.y / Cal.cosd(90.0 - OriginCross));
					DstPnt.x = SrcPnt.x - (SrcPnt.y * Cal.sind(90.0 - OriginCross));
				}
				else
				{
					DstPnt.x = (SrcPnt.x / Cal.cosd(90 - OriginCross));
					DstPnt.y = SrcPnt.y - (SrcPnt.x * Cal.sind(90.0 - OriginCross)); 
				}
			}
			else
			{
				DstPnt.x = SrcPnt.x;
				DstPnt.y = SrcPnt.y;
			}
		}

		/// <summary>
		/// Uses the same angle as CalToMachineAxis. For method 0 with OriginCross 80, Y is
		/// multiplied by cos 10 and X increased by Y·sin 10, so (100,100) becomes about
		/// (117.36,98.48). At 90 the point passes through unchanged.
		/// </summary>
		protected void CalToOrthogonalAxis(PointDbl SrcPnt, out PointDbl DstPnt)
		{
			if (!Cal.ZERO(OriginCross - 90.0))
			{
				if (CrossMethod == 0)
				{
                    DstPnt.y = (SrcPnt.y * Cal.cosd(90.0 - OriginCross));
					DstPnt.x = SrcPnt.x + (SrcPnt.y * Cal.sind(90.0 - OriginCross));
                }
				else
				{
					DstPnt.x = (SrcPnt.x * Cal.cosd(90.0 - OriginCross));
					DstPnt.y = SrcPnt.y + (SrcPnt.x * Cal.sind(90.0 - OriginCross));
				}
			}
			else
			{
				DstPnt.x = SrcPnt.x;
				DstPnt.y = SrcPnt.y;
			}
		}    // CalToOrthogonalAxis

        /// <summary>
        /// Returns a bit mask: 1 for X below min, 2 for X above max, 4 for Y above min.y, 8 for Y
        /// below max.y. It returns 0 when the limit is disabled or the target is inside.
        /// </summary>
        public static int SoftLimitCheck( PointDbl Target )
        {
            int check;

            check = 0;
            if (_SoftLimit.Enable)
            {
                // Each bound allows 0.9 of a step. With a 0.004 step, X = -0.003 against min 0
                // passes, while -0.004 sets bit 1.
                if (Target.x < _SoftLimit.Limit.min.x - stp_resolution.x * 0.9)
                {
                    check = check | 0x01;
                }

                if (Target.y > _SoftLimit.Limit.min.y + stp_resolution.y * 0.9)
                {
                    check = check | 0x04;
                }

                if (Target.x > _SoftLimit.Limit.max.x + stp_resolution.x * 0.9)
                {
                    check = check | 0x02;
                }

                if (Target.y < _SoftLimit.Limit.max.y - stp_resolution.y * 0.9)
                {
                    check = check | 0x08;
                }

            }
            return check;
        }

        /// <summary>
        /// Reports true only when limits are enabled, ZPulse is positive and Target exceeds it.
        /// With ZPulse 1000, a target of 1001 is true and 1000 is false; a ZPulse of 0 disables the
        /// check.
        /// </summary>
        public bool ZSoftLimitCheck( int Target )
        {
            bool status = false;

            if (_SoftLimit.Enable && (_SoftLimit.ZPulse > 0))
            {
                if (Target > _SoftLimit.ZPulse)
                {
                    status = true;
                }
                else
                {
                    status = false;
                }
            }
            else
            {
                status = false;
            }

            return status;
        }

		/// <summary>
		/// Uses the same bits and tolerance as SoftLimitCheck, but only when both Enable and Manual
		/// are set, and against ManualLimit, which QSinit zeroes.
		/// </summary>
		public static int ManualSoftLimitCheck( PointDbl Target)
		{
            int check;

            check = 0;
            if (_SoftLimit.Enable && _SoftLimit.Manual)
            {
                if (Target.x < _SoftLimit.ManualLimit.min.x - stp_resolution.x * 0.9)
                {
                    check = check | 0x01;
                }

                if (Target.y > _SoftLimit.ManualLimit.min.y + stp_resolution.y * 0.9)
                {
                    check = check | 0x04;
                }

                if (Target.x > _SoftLimit.ManualLimit.max.x + stp_resolution.x * 0.9)
                {
                    check = check | 0x02;
                }

				if (Target.y < _SoftLimit.ManualLimit.max.y - stp_resolution.y * 0.9)
                {
                    check = check | 0x08;
                }
            
            }

            return check;
		}

        internal class PROC_TYPE
        {
            private string proc_name;
            private int proc_lay;
        }

        internal class TRIPINF
        {
            private int ToolType;
            private string Comment;
            private double Trip;
            private double Limit;
            private int SubPost;
        }

        /// <summary>
        /// An array of class references, so its 12 slots start null.
        /// </summary>
        internal static PROC_TYPE[] ProcType = new PROC_TYPE[12];

		/// <summary>
		/// The *_pos points are relative to home 1 in the process frame, and the *_ABS points are
		/// absolute. For example, home4_ABS is home1_ABS + home4_pos and home3_pos is home3_ABS -
		/// home1_ABS.
		/// </summary>
		public class HomePosition
		{
			public PointDbl home0_pos;
			public PointDbl home1_pos;
			public PointDbl home2_pos;
			public PointDbl home3_pos;
			public PointDbl home4_pos;
			public PointDbl home0_ABS;
			public PointDbl home1_ABS;
        
			public PointDbl home3_ABS;
			public PointDbl home4_ABS;
			public PointDbl home_Org_ABS;
			internal PointDbl home_Org_pos;
		}

		/// <summary>
		/// Enable gates every check. ZPulse of 0 or less also turns off the Z check, and Manual
		/// switches on the separate ManualLimit box.
		/// </summary>
		public class SoftLimit
		{
			public bool Enable;
			public MinMaxPoint Limit;
			public double LimitZ;
			public int ZPulse;
			
			public bool	Manual;
			public MinMaxPoint ManualLimit;
		}

		internal class SpindleInfo
        {
			internal MinMaxInt Spindle;
            internal MinMaxInt DrillSpindle;
            internal double DrillThreshold;
		}

		public class CameraInfo
		{
			public bool Exist;
			public bool Enable;
			public PointDbl Offset;
			public double OffsetZ;
			public bool Simulation;
			public PointDbl SimCorrection;
			public double FitMinDia;
			public double FitMaxDia;	
			public int AutoSnapShotPauseWait;
			public int SnapShotProcessWait;

			/// <summary>
			/// Offset and SimCorrection are not touched here, so they keep whatever values they
			/// already had.
			/// </summary>
			public void Init()
			{
				Exist = false;
				Enable = false;
				OffsetZ = 0;
				Simulation = false;
				FitMinDia = 0.1;
				FitMaxDia = 4.1;
				AutoSnapShotPauseWait = 600;
				SnapShotProcessWait = 600;
			}
		}

		internal class AutoBlade
		{
			public int HeadOption;
			public double U_stp_resolution;
			public double U_0_Offset;
			public double U_Current;

			/// <summary>
			/// U_stp_resolution stays 0.0 after this, and U_to_pulse divides by it, so a real value
			/// must be set before any U conversion.
			/// </summary>
			public void Init()
			{
				U_stp_resolution = 0.0;
				HeadOption = 0;
				U_0_Offset = 0;
				U_Current = 0;
			}
		}
	}
}
