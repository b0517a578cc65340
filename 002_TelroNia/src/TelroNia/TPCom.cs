namespace TelroNia
{
	public enum Spindle
	{
		OFF,
		ON
	}
	public enum ZPosition
	{
		ZPOS0,
		ZPOS1,
		ZPOS2,
		ZPOS3,
		ZPOS4,
		ZPOS5,
		MAX
	}
	/// <summary>
	/// Bit flags: values are distinct powers of two so they can be combined with OR.
	/// </summary>
	public enum enQSFlag
	{
		OFF = 0x0,
		PCNATIV = 0x1,
		QS_INIT = 0x4,
		QS_RINKAKU = 0x10,
		QS_HACHI = 0x20,
		QS_DORIL = 0x40,
		QS_CHIP = 0x80,
		QS_GAI = 0x100
	}
	/// <summary>
	/// COMM_ESC and COMM_XOFF share the value 1, so a status of 1 cannot tell them apart.
	/// </summary>
	internal enum enCommStatus
	{
		COMM_OK,
		COMM_NG = -1,
		COMM_ESC = 1,
		COMM_XOFF = 1,
		COMM_CTS = 2,
		COMM_DSR = 4,
		COMM_CD = 8,
		COMM_TXRDY = 16
	}
	/// <summary>
	/// Non-negative values are normal states; every error is negative.
	/// </summary>
	internal enum enStatus
	{
		RS_OK,
		RS_ESC,
		RS_XON,
		RS_XOFF,
		RS_ERR_OPEN = -1,
		RS_ERR_ACCESS = -2,
		RS_ERR_NOT_OPEN = -3,
		RS_ERR_LENGTH = -4,
		RS_ERR_SEND = -5,
		RS_ERR_RETRY = -6,
		RS_ERR_RECEIVE = -7,
		RS_ERR_ESC = -8,
		RS_ERR_PORT = -10,
		RS_ERR_COND = -11,
		RS_ERR_MACHIN = -20,
		RS_ERR_COMM = -21,
		RS_ERR_ILLEGAL = -22,
		RS_ERR_H_LIMIT = -23,
		RS_ERR_ARAM = -24,
		RS_ERR_DATA = -25,
		RS_ERR_SENSOR = -26,
		RS_ERR_STATUS = -30,
		RS_ERR_NG = -31,
		RS_INTERLOCK = -40,
		RS_ERR_ORG = -41,
		RS_ERR_THERMAL = -42
	}
	internal enum enProcStatus
	{
		PROC_IDLE,
		PROC_START,
		PROC_EXEC,
		PROC_SKIP,
		PROC_MANUAL,
		PROC_RESTART,
		PROC_BACK,
		PROC_REPEAT,
		/// <summary>
		/// PROC_END and PROC_CANCEL sit outside the running sequence 0 to 7, so checks on that
		/// range exclude them.
		/// </summary>
		PROC_END = 99,
		PROC_CANCEL = -1
	}
	internal struct RsConfig
	{
		public ushort nPortNo;

		public ushort nBaudRate;

		public ushort nDataLen;

		public ushort nParity;

		public ushort nStop;

		public ushort nHandShake;
	}
	/// <summary>
	/// Bits of qsbase.TestFlag (PCNATIV.SYS T_FLAG).
	/// </summary>
	internal enum TESTFLAG
	{
		TF_SIO = 0x1,
		TF_NO_COMM = 0x2
	}
	/// <summary>
	/// Bits of qsbase.LogFlag (PCNATIV.SYS LOG).
	/// </summary>
	internal enum LOGFLAG
	{
		LF_COMM = 0x1,
		LF_COMM_TIME = 0x2,
		LF_LIBRARY = 0x4
	}
	/// <summary>
	/// Bits of RsConfig.nHandShake (PCNATIV.SYS HandShake).
	/// </summary>
	internal enum enHandShake
	{
		HAND_DTR = 0x1,
		HAND_CTS = 0x2,
		HAND_XON = 0x4
	}
	internal enum enTopBottom
	{
		BOTTOM = Proc.PROC_BOTOM
	}
	/// <summary>
	/// Group numbers, indexes of machincnd.GroupInfo[3].
	/// </summary>
	internal enum enTopProc
	{
		HOLE = 0,
		CHIP = 2
	}
	/// <summary>
	/// Offset of an element flag in ProcOder, above the group numbers.
	/// </summary>
	internal enum enElemFlag
	{
		HOLE = 3
	}
	internal enum Lcmd
	{
		CIR
	}
}
