/*
 * Builds and sends one-line commands to a machine over one port shared by every instance, and
 * keeps the tracked pulse position in step with the commands sent. Most command methods first
 * return COMM_NG without sending when an earlier failure is latched in ErrFlag (unless
 * qsbase.AfterErrFlag is nonzero) or the interlock flag is set. They then check their arguments,
 * showing a message box on bad input, log the command when qsbase.LogFlag is set, send it through
 * Dev_Send_CMD, pass the status to FPZ_Error and bump the process counter. FPZ_Error reports each
 * failure and may home the machine, stop the spindle or start or reset a job, and these paths call
 * back into the same command methods. While circle mode is active, relative XY moves are queued in
 * CirBuffer and go out in batches, with FPZ_CirFlag(0) flushing the rest. Dev_Open must run before
 * any command reaches the machine; until then the other Dev_ methods return RS_ERR_NOT_OPEN.
 */
using System.Windows.Forms;

namespace TelroNia
{
    /// <summary>
    /// Base for the machine driver. Most FPZ_ methods build one text command ending in a carriage
    /// return, send it through the shared port and map the reply status to a COMM_ status through
    /// FPZ_Error. All state fields are static, so every instance shares one port, one error latch
    /// and one position.
    /// </summary>
    class ProcDeviceBase : qsbase
    {
        /// <summary>
        /// Raised through CommStart and CommEnd, which Dev_Open attaches to the port's own start
        /// and end events, so code that holds only this driver can follow each exchange on the
        /// port.
        /// </summary>
        internal event System.EventHandler CommunicationStart;
        internal event System.EventHandler CommunicationEnd;
        /// <summary>
        /// Handler for the port's start event. It ignores the incoming sender and arguments and
        /// raises CommunicationStart again with this driver as sender and a new empty EventArgs.
        /// </summary>
        protected void CommStart(object sender, System.EventArgs e)
        {
            // With no subscriber the event field is null, and this check keeps the call from
            // throwing a NullReferenceException.
            if (CommunicationStart != null)
            {
                CommunicationStart(this, new System.EventArgs());
            }
        }
        /// <summary>
        /// Same forwarding as CommStart, applied to the port's end event.
        /// </summary>
        protected void CommEnd(object sender, System.EventArgs e)
        {
            if (CommunicationEnd != null)
            {
                CommunicationEnd(this, new System.EventArgs());
            }
        }
        // Z値 Data
        public const int ZINF_DIST = 0;
        public const int ZINF_PROC = 1;
        public const int ZINF_TOOL = 2;
        public const int ZINF_CHACK = 3;
        public const int ZINF_TOOLUP = 4;
        /// <summary>
        /// One past the last ZINF_ index, so 0 to 4 are the valid indices.
        /// </summary>
        public const int ZINF_MAX = 5;
        // 速度 Data
        public const int ZSPD0 = 0;
        public const int ZSPD1 = 1;
        /// <summary>
        /// One past ZSPD1; FPZ_Set_ZSpeed accepts only ZSPD0 and ZSPD1 as register numbers.
        /// </summary>
        public const int ZSPD_MAX = 2;
        // X and Y CNT Original position
        public const int XYORG = 0;
        public const int XORG = 1;
        public const int YORG = 2;
        // Procter set mode
        public const int INCPROC = 0;
        public const int ABSPROC = 1;
        // ToolHold mode
        public const int TOOLREL = 0;
        /// <summary>
        /// FPZ_ToolHold checks its argument against TOOLREL and TOOLHOLD, so only 0 and 1 are ever
        /// sent in an H command.
        /// </summary>
        public const int TOOLHOLD = 1;
        private static int[,] ToolPnt = new int[10, 2];
        private static int[] ZPnt = new int[3];
        /// <summary>
        /// Starts at 1 and is set to 1 again by FPZ_Open and by a hard limit reply. A successful
        /// homing, absolute XY move, tool hold, tool change, sub chuck up, U homing or U move
        /// clears it. While it is 1, FPZ_Error reports an illegal-command reply as "not at origin"
        /// instead of as illegal.
        /// </summary>
        private static int LimitFlag = 1;
        /// <summary>
        /// Circle mode: 0 is normal, 1 is armed and 2 is buffering. FPZ_CirFlag sets it, and
        /// FPZ_XYMove changes 1 to 2 on the second of two consecutive moves. From then on, moves
        /// are appended to CirBuffer instead of being sent one by one.
        /// </summary>
        private static int CircleFlag = 0;
        /// <summary>
        /// Set to 1 by FPZ_Error when the port reports an interlock. In this code only FPZ_Open
        /// clears it. While it is set, most command methods return COMM_NG before touching the
        /// port.
        /// </summary>
        private static int IntLockFlag = 0;
        /// <summary>
        /// 1 while process counting is on. FPZ_Clear_ProcCounter toggles it, and FPZ_Up_ProcCounter
        /// counts only while it is 1.
        /// </summary>
        private static int iProcCntFlag = 0;
        /// <summary>
        /// Error latch. FPZ_Error sets it to 1 on any non-OK status and to 0 on RS_OK, and
        /// FPZ_ErrAction writes it directly. While it is nonzero and qsbase.AfterErrFlag is 0,
        /// guarded commands are refused. Several unguarded commands call FPZ_Error only while it is
        /// 0, so they raise no further message box while an error is latched.
        /// </summary>
        private static int ErrFlag = 0;
        // Set while FPZ_Error's recovery homing runs, so a homing that fails is not sent again.
        private static int OriginFlag = 0;

        public const int FPZ_CLOSE = 0;
        public const int FPZ_MOVE = 2;
        public const int FPZ_OPEN = 1;

        /// <summary>
        /// Per-axis sign (+1 or -1) of the previous and of the current XY step. FPZ_XYMove compares
        /// them to detect a change of direction between consecutive moves.
        /// </summary>
        private static PointInt EntryDir;
        private static PointInt EscapeDir;
        /// <summary>
        /// 1 after a successful FPZ_XYMove. FPZ_Open, FPZ_Wait and FPZ_ZMove set it to 0, so the
        /// reversal pause and the switch to circle buffering only happen between back-to-back XY
        /// moves.
        /// </summary>
        private static int CheckFlag;
        /// <summary>
        /// Number of commands counted while iProcCntFlag is 1. FPZ_Clear_ProcCounter resets it and
        /// FPZ_Get_ProcCounter reads it.
        /// </summary>
        private static int iProcCounter;
        /// <summary>
        /// Queued "M x,y\r" commands waiting to be sent as one string. It starts as null, and
        /// appending to a null string in C# yields just the appended text.
        /// </summary>
        private static string CirBuffer;
        /// <summary>
        /// The one port used by every instance. It is null until Dev_Open assigns it, and the other
        /// Dev_ methods check for that null.
        /// </summary>
        private static CommPort _CommPort;

        /// <summary>
        /// Starts a session. It resets the limit and interlock latches and the send counter, opens
        /// the port, readies it, sends "C" and waits for the reply, then counts one command. The
        /// result is COMM_OK unless opening, the send or a non-illegal reply fails.
        /// </summary>
        protected enCommStatus FPZ_Open()
        {
            enStatus _status;
            enCommStatus _retStatus;

            LimitFlag = 1;      // 強制原点復帰必要有り

            IntLockFlag = 0;    // interLock Clear

            // The periodic pend in Dev_Send_CMD counts from this value, so a fresh session starts
            // a full batch before its first forced pend.
            qsbase.SendCmdCnt = 0;

            // Dev_Open builds a new port object each time it runs, choosing RS-232C or USB from
            // qsbase._ProcSetting.DeviceType.
            _status = Dev_Open();

            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            // The status of Dev_SendReady is not checked; only the open result and the following
            // exchange decide the outcome.
            Dev_SendReady();

            // Clears the move history, so the first XY move of the session is not checked for a
            // change of direction against a move from before.
            CheckFlag = 0;

            // The same "C" command that FPZ_Send_PEND uses, sent here directly, without that
            // method's latch guard and log line.
            _status = Dev_Send_CMD("C\r");
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            string _getBuf;
            // Waits for the reply to "C". An RS_ERR_ILLEGAL reply bypasses FPZ_Error: no message
            // box appears, ErrFlag is unchanged, and the method goes on to return the COMM_OK left
            // from the send step.
            _status = Dev_Get(1, out _getBuf);
            if (_status != enStatus.RS_ERR_ILLEGAL)
            {
                _retStatus = FPZ_Error(_status);
                if (_retStatus != enCommStatus.COMM_OK)
                {
                    return _retStatus;
                }
            }

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Returns COMM_OK whatever Dev_Close reports, including RS_ERR_NOT_OPEN when no port
        /// exists. The port object stays in _CommPort until the next Dev_Open replaces it.
        /// </summary>
        protected enCommStatus FPZ_Close()
        {
            Dev_Close();
            return enCommStatus.COMM_OK;
        }
        /// <summary>
        /// Sends tool TP's coordinates as "TP&lt;n&gt; x,y" with n = TP + 1, so TP is zero-based on
        /// this side. For example TP = 0, Tx = 100, Ty = 200 sends "TP1 100,200\r". TP may run from
        /// qsbase.ATCMinMax.min - 1 to qsbase.ATCMinMax.max.
        /// </summary>
        protected enCommStatus FPZ_Set_Tool(int TP, int Tx, int Ty)
        {
            enStatus _status = enStatus.RS_OK;
            // While ErrFlag holds an earlier failure, the command is refused without sending
            // unless qsbase.AfterErrFlag is nonzero. FPZ_ToolChange raises AfterErrFlag to 1
            // around its recovery homing so that homing gets past this check. The same pair of
            // checks opens most command methods below.
            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            // The interlock latch stays set until FPZ_Open clears it, so after an interlock reply
            // these commands fail at once without touching the port.
            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if ((TP < (qsbase.ATCMinMax.min - 1)) || (TP > qsbase.ATCMinMax.max))
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("TP{0} {1},{2}\r", TP + 1, Tx, Ty);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            enCommStatus _retStatus = FPZ_Error(_status);

            // The counter is bumped whether or not the send succeeded; the caller learns the
            // outcome only from the returned status.
            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Sends a work offset as "OF x,y", for example Sx = 50, Sy = -20 gives "OF 50,-20\r".
        /// Neither value is range-checked.
        /// </summary>
        protected enCommStatus FPZ_Set_Offset(int Sx, int Sy)
        {
            enStatus _status = enStatus.RS_OK;
            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("OF {0},{1}\r", Sx, Sy);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            enCommStatus _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Writes a pulse value into Z position register ZP with "ZP&lt;n&gt; value". The value is
        /// chosen from a two-digit code. The ones digit comes from ZP: 1 for ZPOS1, 2 for ZPOS2,
        /// otherwise 0. The tens digit comes from the mode: in simulation it is 10, or 20 when the
        /// simulated camera has a positive Z offset; on a real machine it is 30 when the camera is
        /// enabled with a positive offset, otherwise 0. For example, a real machine with an enabled
        /// camera, a positive OffsetZ and ZP = ZPOS1 gives code 31.
        /// </summary>
        public enCommStatus FPZ_Set_ZPos(ZPosition ZP, int z)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;
            string _BufSend;
            int _setData = 0;
            bool SoftFlag;
            double _ZPos;

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            // Accepts ZPOS1 up to but not including ZPosition.MAX, so ZPOS0 is rejected here
            // although FPZ_ZMove accepts it.
            if (ZP < ZPosition.ZPOS1 || ZP >= ZPosition.MAX)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }



            int _z_flag = (int)ZP;
            if (ZP == ZPosition.ZPOS1)
            {
                _z_flag = 1;
            }
            else if (ZP == ZPosition.ZPOS2)
            {
                _z_flag = 2;
            }
            else
            {
                _z_flag = 0;
            }

            //カメラ
            if (qsbase.machincnd.SimMode == 1)
            {
                // In simulation the tens digit is 10 unless a simulated camera has a positive Z
                // offset, which selects 20.
                if (qsbase._CameraInfo.Simulation)
                {
                    if (qsbase._CameraInfo.OffsetZ > 0)
                        _z_flag += 20;
                    else
                        _z_flag += 10;
                }
                else
                    _z_flag += 10;
            }
            else
            {
                // On a real machine the tens digit stays 0 unless the camera is enabled and has a
                // positive Z offset, which selects 30.
                if (qsbase._CameraInfo.Enable)
                {
                    if (qsbase._CameraInfo.OffsetZ > 0)
                        _z_flag += 30;
                }
            }

            // Codes not listed, such as 0 to 2, 20 or 30, fall through to sending z unchanged.
            switch (_z_flag)
            {
                //シュミレーション用
                case 10:
                    // Code 10 is simulation with a register other than ZPOS1 or ZPOS2, and the
                    // caller's z goes out unchanged.
                    _setData = z;
                    break;
                case 11:
                    // Code 11 is simulated ZPOS1: SimZPos converted to pulses, then halved by
                    // integer division. For example 5001 pulses becomes 2500.
                    qsbase.Z_to_pulse(qsbase.machincnd.SimZPos, out _setData);
                    _setData = _setData / 2;
                    break;
                case 12:
                    // Code 12 is simulated ZPOS2: the full SimZPos in pulses, ignoring z.
                    qsbase.Z_to_pulse(qsbase.machincnd.SimZPos, out _setData);
                    break;

                //カメラ用
                case 21:
                    // Code 21 is a simulated camera with ZPOS1: the surface height ZPosTbl[0]
                    // minus board thickness rthck, sute_atu, the camera Z offset and ZPosTbl[1],
                    // converted to pulses; z is ignored.
                    _ZPos = qsbase.ZPosTbl[0] - (qsbase.rthck + qsbase.sute_atu + qsbase._CameraInfo.OffsetZ + qsbase.ZPosTbl[1]);//carib
                    qsbase.Z_to_pulse(_ZPos, out _setData);
                    SoftFlag = ZSoftLimitCheck(_setData);
                    if (SoftFlag == true)
                    {
                        MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                        // When ZSoftLimitCheck rejects the computed pulse, the user is told and
                        // half of the soft-limit pulse value is sent instead.
                        _setData = qsbase._SoftLimit.ZPulse / 2;
                        break;
                    }
                    break;

                // Codes 22 (simulated camera, ZPOS2) and 31 (real camera, ZPOS1) share one height:
                // ZPosTbl[0] minus rthck, sute_atu and the camera offset, without ZPosTbl[1]. The
                // same soft-limit fallback applies.
                case 22:
                case 31:
                    //カメラ用
                    _ZPos = qsbase.ZPosTbl[0] - (qsbase.rthck + qsbase.sute_atu + qsbase._CameraInfo.OffsetZ);
                    qsbase.Z_to_pulse(_ZPos, out _setData);
                    SoftFlag = ZSoftLimitCheck(_setData);
                    if (SoftFlag == true)
                    {
                        MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                        _setData = qsbase._SoftLimit.ZPulse / 2;
                        break;
                    }
                    break;
                case 32:
                    // Code 32 is a real camera with ZPOS2, and the caller's z is sent as is.
                    _setData = z;
                    break;

                default:
                    _setData = z;
                    break;
            }

            // The register number in the command is ZP's own numeric value, not the selection
            // code; the code only picks the value that is sent.
            _BufSend = string.Format("ZP{0} {1}\r", (int)ZP, _setData);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Sets Z speed register ZS (0 or 1) with "ZS&lt;n&gt; speed". The speed must lie within
        /// qsbase._ProcSpecification.SpeedMinMax.
        /// </summary>
        protected enCommStatus FPZ_Set_ZSpeed(int ZS, double speed)
        {
            enStatus _status;
            enCommStatus _retStatus;
            string _BufSend;

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if ((ZS < ZSPD0) || ZS > ZSPD1)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }
            if ((speed < qsbase._ProcSpecification.SpeedMinMax.min) || (speed > qsbase._ProcSpecification.SpeedMinMax.max))
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }
            // SpeedType 1 sends one decimal place, rounded by the "0.0" format, and any other type
            // sends the integer part. For example 12.36 gives "ZS0 12.4" or "ZS0 12".
            if (qsbase._ProcSetting.SpeedType == 1)
            {
                _BufSend = string.Format("ZS{0} {1:0.0}\r", ZS, speed);
            }
            else
            {
                _BufSend = string.Format("ZS{0} {1}\r", ZS, (int)(speed));
            }
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Sets XY speed with "S speed". The range check and the SpeedType formatting are the same
        /// as in FPZ_Set_ZSpeed, so 7.95 gives "S 8.0" with type 1 and "S 7" otherwise.
        /// </summary>
        protected enCommStatus FPZ_Set_XYSpeed(double speed)
        {
            enStatus _status = enStatus.RS_OK;
            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if ((speed < qsbase._ProcSpecification.SpeedMinMax.min) || (speed > qsbase._ProcSpecification.SpeedMinMax.max))
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }
            string _BufSend;

            if (qsbase._ProcSetting.SpeedType == 1)
            {
                _BufSend = string.Format("S {0:0.0}\r", speed);
            }
            else
            {
                _BufSend = string.Format("S {0}\r", (int)(speed));
            }
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            enCommStatus _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Sends spindle speed as "RS n". Zero and negative values are rejected with a parameter
        /// message.
        /// </summary>
        protected enCommStatus FPZ_Set_RSpeed(int Rspeed)
        {
            enStatus _status = enStatus.RS_OK;
            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (Rspeed <= 0)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }
            string _BufSend = string.Format("RS {0}\r", Rspeed);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            enCommStatus _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Asks the machine to pause with "W n", where n = WTime / 100 by integer division. For
        /// example 250 gives "W 2", and 1 to 99 give "W 0". A WTime of 0 sends nothing and returns
        /// COMM_OK.
        /// </summary>
        public enCommStatus FPZ_Wait(int WTime)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (WTime != 0)
            {
                string _BufSend = string.Format("W {0}\r", WTime / 100);
                if (qsbase.LogFlag != 0)
                {
                    TelroNia.Cam.LogWriteLine(_BufSend);
                }
                _status = Dev_Send_CMD(_BufSend);
                _retStatus = FPZ_Error(_status);

                FPZ_Up_ProcCounter();
            }

            // Clearing CheckFlag, even when nothing was sent, makes the next XY move skip the
            // direction check against the move before this wait.
            CheckFlag = 0;

            return _retStatus;
        }
        /// <summary>
        /// Sends a relative XY move "M dx,dy" in pulses. When OriginCross is not 90 degrees, the
        /// step sent differs from the one requested: the method works out the absolute corrected
        /// target and subtracts the corrected position already reached. It may first insert a pause
        /// when an axis reverses, and in circle mode it may queue the command instead of sending
        /// it. After success, cur_pulse grows by the requested step and cur_CorPul by the step
        /// actually sent.
        /// </summary>
        protected enCommStatus FPZ_XYMove(int x, int y)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            string _BufSend;
            PointInt _CorPulse;

            _CorPulse.x = x;
            _CorPulse.y = y;


            // The correction runs only when Cal.ZERO does not report 90 - OriginCross as zero,
            // that is when the axes are not treated as square. Otherwise the requested pulses go
            // out untouched.
            if (!Cal.ZERO((90 - qsbase.OriginCross)))
            {

                PointDbl _CorRev;
                // The requested step is turned into coordinates and moved into the process frame
                // before the absolute target is built.
                qsbase.pulse_to_cord(_CorPulse, out _CorRev);

                qsbase.MachinToProc(_CorRev, out _CorRev);

                if (qsbase._CameraInfo.Simulation)
                {
                    // Adding home1_ABS and the current process position turns the step into an
                    // absolute position. In simulation the camera's SimCorrection is added as
                    // well.
                    _CorRev.x = _CorRev.x + qsbase._HomePosition.home1_ABS.x + qsbase._CameraInfo.SimCorrection.x + qsbase._ProcStatus.cur_pos.x;
                    _CorRev.y = _CorRev.y + qsbase._HomePosition.home1_ABS.y + qsbase._CameraInfo.SimCorrection.y + qsbase._ProcStatus.cur_pos.y;
                }
                else
                {
                    _CorRev.x = _CorRev.x + qsbase._HomePosition.home1_ABS.x + qsbase._ProcStatus.cur_pos.x;
                    _CorRev.y = _CorRev.y + qsbase._HomePosition.home1_ABS.y + qsbase._ProcStatus.cur_pos.y;
                }


                PointDbl _CorMachin;

                // The absolute target passes through CalToMachineAxis, back to the machine frame
                // with ProcToMachin, and into pulses with cord_to_pulse.
                CalToMachineAxis(_CorRev, out _CorMachin);

                qsbase.ProcToMachin(_CorMachin, out _CorMachin);
                qsbase.cord_to_pulse(_CorMachin, out _CorPulse);

                // Subtracting the corrected pulse position already reached turns the absolute
                // target back into a step. This relies on cur_CorPul matching what the machine was
                // sent, which FPZ_XY_ABS, FPZ_Current_Read and FPZ_CircleMove also maintain.
                _CorPulse.x = _CorPulse.x - qsbase._ProcStatus.cur_CorPul.x;
                _CorPulse.y = _CorPulse.y - qsbase._ProcStatus.cur_CorPul.y;
            }

            // A zero step counts as -1, so a step of (0, 5) gives EscapeDir (-1, +1).
            EscapeDir.x = (_CorPulse.x <= 0) ? -1 : 1;
            EscapeDir.y = (_CorPulse.y <= 0) ? -1 : 1;

            // The reversal and circle checks apply only when the previous command was also a
            // successful XY move, and not once buffering is under way.
            if ((CheckFlag == 1) && (CircleFlag != 2))
            {
                if (CircleFlag == 1)
                {
                    // The second consecutive move after arming switches the mode to buffering.
                    // FPZ_CirFlag(2) sends nothing, so this move and the later ones go to
                    // CirBuffer.
                    _retStatus = FPZ_CirFlag(2);
                    if (_retStatus != enCommStatus.COMM_OK)
                    {
                        return _retStatus;
                    }
                }
                // A negative product means that axis changed sign since the last move. For example
                // EntryDir (+1, +1) and EscapeDir (-1, +1) give -1 on x and a wait of
                // qsbase.PendTime. One wait covers both axes.
                if (EscapeDir.x * EntryDir.x < 0)
                {
                    _retStatus = FPZ_Wait(qsbase.PendTime);
                }
                else if (EscapeDir.y * EntryDir.y < 0)
                {
                    _retStatus = FPZ_Wait(qsbase.PendTime);
                }
                else
                {
                    _retStatus = enCommStatus.COMM_OK;
                }
                if (_retStatus != enCommStatus.COMM_OK)
                {
                    return _retStatus;
                }
            }
            // Stored whether or not a check ran, so the next move is compared with this one.
            EntryDir.x = EscapeDir.x;
            EntryDir.y = EscapeDir.y;

            _BufSend = string.Format("M {0},{1}\r", _CorPulse.x, _CorPulse.y);
            if (qsbase.LogFlag != 0)
            {
                // With the LF_COMM_TIME bit set, moves are logged only while circle mode is off.
                // With other log bits, each move is logged.
                if ((qsbase.LogFlag & (int)LOGFLAG.LF_COMM_TIME) == (int)LOGFLAG.LF_COMM_TIME)
                {
                    if (CircleFlag == 0)
                    {
                        TelroNia.Cam.LogWriteLine(_BufSend);
                    }
                }
                else
                {
                    TelroNia.Cam.LogWriteLine(_BufSend);
                }
            }
            // While buffering, the command is only appended and RS_OK is assumed. When
            // CirBufferCount reaches qsbase.CirBufferLimit, the whole string goes out in one send.
            // For example, with a limit of 3 the third move sends all three M commands. Moves left
            // over are sent by FPZ_CirFlag(0).
            if (CircleFlag == 2)
            {
                CirBuffer += _BufSend;
                CirBufferCount++;
                if (CirBufferCount >= qsbase.CirBufferLimit)
                {
                    _status = Dev_Send_CMD(CirBuffer);
                    CirBufferCount = 0;
                    CirBuffer = string.Empty;
                }
                else
                {
                    _status = enStatus.RS_OK;
                }
            }
            else
            {
                _status = Dev_Send_CMD(_BufSend);
            }
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            FPZ_Up_ProcCounter();

            // Position bookkeeping runs only after a successful status, and for buffered moves
            // that is before they reach the machine. cur_pulse records the uncorrected request and
            // cur_CorPul the step that was put on the wire.
            qsbase._ProcStatus.cur_pulse.x = qsbase._ProcStatus.cur_pulse.x + x;
            qsbase._ProcStatus.cur_pulse.y = qsbase._ProcStatus.cur_pulse.y + y;

            qsbase._ProcStatus.cur_CorPul.x = qsbase._ProcStatus.cur_CorPul.x + _CorPulse.x;
            qsbase._ProcStatus.cur_CorPul.y = qsbase._ProcStatus.cur_CorPul.y + _CorPulse.y;
            // Marks this as an XY move, so the next call runs the reversal and circle checks.
            CheckFlag = 1;

            return _retStatus;
        }
        /// <summary>
        /// Moves to the absolute pulse position abs + offset with "MA x,y", applying the same axis
        /// correction as FPZ_XYMove but without adding home or current positions. For example abs
        /// (1000, 2000) and offset (10, 20) on square axes send "MA 1010,2020". Afterwards
        /// cur_pulse becomes (10, 20) and cur_CorPul becomes (1010, 2020).
        /// </summary>
        protected enCommStatus FPZ_XY_ABS(PointInt abs, PointInt offset)
        {
            enStatus _status;
            enCommStatus _retStatus;
            string _BufSend;
            PointInt _CorPulse;

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            _CorPulse.x = abs.x + offset.x;
            _CorPulse.y = abs.y + offset.y;

            if (!Cal.ZERO((90 - qsbase.OriginCross)))
            {

                PointDbl _CorRev;
                qsbase.pulse_to_cord(_CorPulse, out _CorRev);

                qsbase.MachinToProc(_CorRev, out _CorRev);

                PointDbl _CorMachin;

                CalToMachineAxis(_CorRev, out _CorMachin);

                qsbase.ProcToMachin(_CorMachin, out _CorMachin);
                qsbase.cord_to_pulse(_CorMachin, out _CorPulse);

            }


            _BufSend = string.Format("MA {0},{1}\r", _CorPulse.x, _CorPulse.y);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            FPZ_Up_ProcCounter();

            // After a successful absolute move the position is known, so the homing requirement in
            // LimitFlag is cleared.
            LimitFlag = 0;
            // cur_pulse takes only the offset part, while cur_CorPul takes the full corrected
            // position that was sent.
            qsbase._ProcStatus.cur_pulse.x = offset.x;
            qsbase._ProcStatus.cur_pulse.y = offset.y;

            qsbase._ProcStatus.cur_CorPul.x = _CorPulse.x;
            qsbase._ProcStatus.cur_CorPul.y = _CorPulse.y;

            return _retStatus;
        }
        /// <summary>
        /// Moves Z to stored position ZPos (ZPOS0 to ZPOS3) with "P&lt;n&gt;". A nonzero Force
        /// skips the error-latch check but not the interlock check. Because FPZ_Error runs on the
        /// reply, a forced move that succeeds also clears ErrFlag.
        /// </summary>
        protected enCommStatus FPZ_ZMove(ZPosition ZPos, int Force = 0)
        {
            enStatus _status;
            enCommStatus _retStatus;
            string _BufSend;

            if (Force == 0 && (qsbase.AfterErrFlag == 0 && ErrFlag != 0))
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (ZPos < ZPosition.ZPOS0 || ZPos > ZPosition.ZPOS3)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            _BufSend = string.Format("P{0}\r", (int)ZPos);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            // Ends the XY move chain, so the next XY move is not checked against the one before
            // this Z move.
            CheckFlag = 0;

            return _retStatus;
        }
        /// <summary>
        /// Switches the spindle with "R" followed by the Spindle value. In simulation (SimMode not
        /// 0) the command is logged but not sent or counted, and COMM_OK is returned.
        /// </summary>
        protected enCommStatus FPZ_ROnOff(Spindle Spdl)
        {
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (Spdl < Spindle.OFF || Spdl > Spindle.ON)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            enStatus _status = enStatus.RS_OK;

            string _BufSend = string.Format("R{0}\r", (int)Spdl);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            // FPZ_Error calls this with Spindle.OFF after an alarm, once it has cleared ErrFlag,
            // so the latch check above passes on that path.
            if (qsbase.machincnd.SimMode == 0)
            {
                _status = Dev_Send_CMD(_BufSend);
                _retStatus = FPZ_Error(_status);

                FPZ_Up_ProcCounter();
            }

            return _retStatus;
        }
        /// <summary>
        /// Homes the axes with "O&lt;n&gt;" for n from 0 to 3; FPZ_Error and FPZ_ToolChange use 3.
        /// A successful send clears LimitFlag. FPZ_Error runs only on failure, so success leaves
        /// ErrFlag as it was.
        /// </summary>
        public enCommStatus FPZ_XYOrigin(int O)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (O < 0 || O > 3)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("O{0}\r", O);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            // When this runs from FPZ_RecoveryOrigin, FPZ_Error has not yet set ErrFlag for the
            // current failure. Homing therefore proceeds unless an earlier error is still latched
            // with AfterErrFlag at 0.
            if (_status == enStatus.RS_OK)
            {
                LimitFlag = 0;
            }
            else
            {
                _retStatus = FPZ_Error(_status);
            }

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Sends "A0" or "A1"; any other value is rejected before anything is sent.
        /// </summary>
        protected enCommStatus FPZ_Set_ASwitch(int A)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (A < 0 || A > 1)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("A{0}\r", A);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Sends "H0" to release or "H1" to hold the tool. Like homing, a successful send clears
        /// LimitFlag, and FPZ_Error runs only on failure.
        /// </summary>
        protected enCommStatus FPZ_ToolHold(int H)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (H < TOOLREL || H > TOOLHOLD)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("H{0}\r", H);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            if (_status == enStatus.RS_OK)
            {
                LimitFlag = 0;
            }
            else
            {
                _retStatus = FPZ_Error(_status);
            }

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Swaps tools with "TM r,h". Each tool number must lie within qsbase.ATCMinMax and the two
        /// must differ. A nonzero number is sent plus one and 0 is sent as 0, so RTM 2 and HTM 0
        /// send "TM3,0". The method then waits for completion with FPZ_Send_PEND, and on any
        /// failure homes the axes and marks Z as ZPOS0.
        /// </summary>
        protected enCommStatus FPZ_ToolChange(int RTM, int HTM)
        {
            enCommStatus _retStatus = enCommStatus.COMM_OK;
            enStatus _status = enStatus.RS_OK;
            string _BufSend, _msg = "";


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            // Each failing check writes the same text, and only whether _msg is still empty
            // matters. The box shown is the generic parameter error.
            if (RTM < (qsbase.ATCMinMax.min) || RTM > qsbase.ATCMinMax.max)
            {
                _msg = qsmsg.Message(qsmsg.enMsg.FPZ_ERR_TOOLNO);
            }

            if (HTM < (qsbase.ATCMinMax.min) || HTM > qsbase.ATCMinMax.max)
            {
                _msg = qsmsg.Message(qsmsg.enMsg.FPZ_ERR_TOOLNO);
            }

            if (RTM == HTM)
            {
                _msg = qsmsg.Message(qsmsg.enMsg.FPZ_ERR_TOOLNO);
            }

            if (_msg != "")
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }


            if (RTM != 0)
            {
                RTM++;
            }
            if (HTM != 0)
            {
                HTM++;
            }
            _BufSend = string.Format("TM{0},{1}\r", RTM, HTM);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            if (_retStatus != enCommStatus.COMM_OK)
            {
                // FPZ_Error has just latched ErrFlag, so AfterErrFlag is raised to 1 for the
                // homing call to get past its guard, then restored.
                int _saveAfterErr = qsbase.AfterErrFlag;
                qsbase.AfterErrFlag = 1;

                FPZ_XYOrigin(3);
                // After homing, the tracked Z state is set to ZPOS0, as FPZ_Error does after its
                // own recovery homing.
                qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS0;

                qsbase.AfterErrFlag = _saveAfterErr;
                return _retStatus;
            }

            FPZ_Up_ProcCounter();

            // LimitFlag is cleared only after the machine confirms that the change finished, not
            // when the TM send merely succeeds.
            _retStatus = FPZ_Send_PEND();

            if (_retStatus == enCommStatus.COMM_OK)
            {
                LimitFlag = 0;
            }

            if (_retStatus != enCommStatus.COMM_OK)
            {
                // This homing runs with AfterErrFlag unchanged, so it passes the guard only if the
                // pend did not latch an error or AfterErrFlag is already nonzero.
                FPZ_XYOrigin(3);
                qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS0;
            }

            return _retStatus;
        }
        /// <summary>
        /// Sends "TE", waits for completion through FPZ_Send_PEND, and clears LimitFlag once the
        /// machine confirms it finished.
        /// </summary>
        protected enCommStatus FPZ_SubChackUp()
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }
            string _BufSend = string.Format("{0}\r", "TE");
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            FPZ_Up_ProcCounter();

            _retStatus = FPZ_Send_PEND();
            if (_retStatus == enCommStatus.COMM_OK)
            {
                LimitFlag = 0;
            }

            return _retStatus;
        }
        /// <summary>
        /// Sends the single escape character 0x1B with no carriage return. The log shows a label
        /// instead of the raw byte.
        /// </summary>
        protected enCommStatus FPZ_Send_ESC()
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            string _BufSend = "\x1b";

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine("ESC Code");
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Sends "C" and blocks on Dev_Get until the machine answers, returning that answer's
        /// status through FPZ_Error. Only the status is used; the reply text is discarded.
        /// </summary>
        protected enCommStatus FPZ_Send_PEND()
        {
            enCommStatus _retStatus = enCommStatus.COMM_OK;
            enStatus _status;
            string _getBuf, _BufSend = "C\r";

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine("Wait PEND");
            }

            // Reset before sending so that the nested Dev_Send_CMD counts this C as 1. With
            // SendCmdMax of 1 or more, it therefore does not trigger another pend from inside this
            // one.
            qsbase.SendCmdCnt = 0;

            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            FPZ_Up_ProcCounter();

            _status = Dev_Get(1, out _getBuf);
            _retStatus = FPZ_Error(_status);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine("Wait PEND STAUS:" + _retStatus.ToString());
            }

            return _retStatus;
        }
        /// <summary>
        /// Sends "DS n" with the given value and no range check.
        /// </summary>
        protected enCommStatus FPZ_Dspns(int WDog)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }



            string _BufSend = string.Format("DS {0}\r", WDog);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Maps a port status to an enCommStatus: RS_OK gives COMM_OK, RS_ESC gives COMM_ESC, and
        /// every other code, known or not, gives COMM_NG with a matching message. Some codes also
        /// change state: interlock sets IntLockFlag and marks Z at ZPOS0 and the spindle OFF, and
        /// sensor and hard-limit errors start recovery homing. Calls made from here, such as
        /// FPZ_ROnOff, FPZ_DIO and job start or reset, come back through this method.
        /// </summary>
        protected enCommStatus FPZ_Error(enStatus ErrCode)
        {
            enCommStatus _retStatus = enCommStatus.COMM_OK;
            qsmsg.enMsg _msgMode = qsmsg.enMsg.NONE;

            switch (ErrCode)
            {
                case enStatus.RS_ERR_THERMAL:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_THERMAL;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_ORG:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_ORG;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_INTERLOCK:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_INTERLOCK;
                    // Latches the interlock until the next FPZ_Open and records Z at ZPOS0 and the
                    // spindle as off in the tracked state.
                    IntLockFlag = 1;

                    qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS0;
                    qsbase._ProcStatus.cur_spdl = Spindle.OFF;

                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_STATUS:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_STATUS;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_SENSOR:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_SENSOR;
                    _retStatus = enCommStatus.COMM_NG;
                    // Homing runs from inside error handling. Its send goes back through this
                    // method when it fails, and is then not repeated.
                    FPZ_RecoveryOrigin();
                    qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS0;
                    break;
                case enStatus.RS_ERR_DATA:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_DATA;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_ARAM:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_ARAM;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_H_LIMIT:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_H_LIMIT;
                    // A hard-limit hit means the position is lost, so LimitFlag demands homing
                    // again before the recovery homing is attempted.
                    LimitFlag = 1;
                    _retStatus = enCommStatus.COMM_NG;
                    FPZ_RecoveryOrigin();
                    qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS0;
                    break;
                case enStatus.RS_ERR_ILLEGAL:
                    // While homing is still required, an illegal-command reply is shown as "not at
                    // origin", since that is what LimitFlag reports.
                    if (LimitFlag == 1)
                    {
                        _msgMode = qsmsg.enMsg.FPZ_ERR_NOTORG;
                    }
                    else
                    {
                        _msgMode = qsmsg.enMsg.FPZ_ERR_ILLEGAL;
                    }
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_COMM:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_COMM;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_MACHIN:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_MACHIN;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_COND:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_COND;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_PORT:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_PORT;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_ESC:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_ESC;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_RECEIVE:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_RECEIVE;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_RETRY:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_RETRY;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_SEND:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_SEND;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_LENGTH:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_LENGTH;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_NOT_OPEN:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_NOT_OPEN;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_ACCESS:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_ACCESS;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_ERR_OPEN:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_OPEN;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
                case enStatus.RS_OK:
                    _retStatus = enCommStatus.COMM_OK;
                    break;
                case enStatus.RS_ESC:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_SHIFT_ESC;
                    _retStatus = enCommStatus.COMM_ESC;
                    break;
                default:
                    _msgMode = qsmsg.enMsg.FPZ_ERR_NG;
                    _retStatus = enCommStatus.COMM_NG;
                    break;
            }

            // Any non-OK status, including COMM_ESC, latches ErrFlag, is logged when logging is
            // on, and is shown in a message box that blocks until the user closes it.
            if (_retStatus != enCommStatus.COMM_OK)
            {
                ErrFlag = 1;

                if (qsbase.LogFlag != 0)
                {
                    TelroNia.Cam.LogWriteLine(string.Format("Comm Error({0})", _msgMode));
                }
                MessageBox.Show(qsmsg.Message(_msgMode), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                // After this alarm the latch is cleared and the spindle is switched off, so work
                // can continue without reopening.
                if (_msgMode == qsmsg.enMsg.FPZ_ERR_ARAM)
                {
                    // Error クリア
                    ErrFlag = 0;

                    FPZ_ROnOff(Spindle.OFF);
                    qsbase._ProcStatus.cur_spdl = Spindle.OFF;
                }

                // A sensor error shows a second, follow-up box after the first one.
                if (_msgMode == qsmsg.enMsg.FPZ_ERR_SENSOR)
                {
                    _msgMode = qsmsg.enMsg.FPZ_ERR_KAKUNIN;
                    MessageBox.Show(qsmsg.Message(_msgMode), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                }

                // For the two option numbers tested here, an error drives digital outputs 1 and 2
                // and the job state. Nested FPZ_DIO, FPZ_JobStart and FPZ_JobReset call FPZ_Error
                // only while ErrFlag is 0, so they add no further boxes while the latch is set.
                if (qsbase.OptionNo == Proc.SPRTDENSO || qsbase.OptionNo == Proc.FPSTDENKA)
                {
                    if (ErrCode != enStatus.RS_ESC)
                    {
                        // With AfterErrFlag at 1, output 1 is turned off, output 2 on, and the job
                        // is started. Otherwise output 1 is turned on, output 2 off, and the job
                        // is reset.
                        if (qsbase.AfterErrFlag == 1)
                        {
                            FPZ_DIO(1, 0);
                            FPZ_DIO(2, 1);
                            FPZ_JobStart();
                        }
                        else
                        {
                            FPZ_DIO(1, 1);
                            FPZ_DIO(2, 0);
                            FPZ_JobReset();
                        }
                    }
                    else
                    {
                        // An escape reply on these options clears AfterErrFlag without touching
                        // the outputs.
                        qsbase.AfterErrFlag = 0;
                    }
                }
            }
            else
            {
                // Any OK status clears the latch. Calls that reach this method without the latch
                // check, such as FPZ_Open, a forced FPZ_ZMove or a flush in FPZ_CirFlag, can
                // therefore unlock commands again.
                ErrFlag = 0;
            }
            return _retStatus;
        }
        /// <summary>
        /// FPZ_Error's recovery homing. A homing that fails comes back through FPZ_Error and is
        /// then not sent again.
        /// </summary>
        private void FPZ_RecoveryOrigin()
        {
            // FPZ_XYOrigin's return value is not checked, and the flag is cleared afterwards
            // whatever happened, so the next error can trigger homing again.
            if (OriginFlag != 0) return;
            OriginFlag = 1;
            FPZ_XYOrigin(3);
            OriginFlag = 0;
        }
        /// <summary>
        /// Changes circle mode. With -1, the buffer is discarded and the mode set to 0 without
        /// sending anything. With 1, the mode is armed with an empty buffer. With 0 after 1 or 2,
        /// any queued moves are sent first. Other values, such as 2 from FPZ_XYMove, are stored and
        /// nothing else happens.
        /// </summary>
        protected enCommStatus FPZ_CirFlag(int Flag)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;
            // The previous mode decides below whether switching to 0 needs a flush.
            int _saveFlag = CircleFlag;

            CircleFlag = Flag;

            if (Flag == -1)
            {
                CircleFlag = 0;
                CirBufferCount = 0;
                CirBuffer = string.Empty;
            }
            else
            {
                if (Flag == 1)
                {

                    CirBufferCount = 0;
                    CirBuffer = string.Empty;
                }
                else
                {
                    if (Flag == 0)
                    {
                        if (_saveFlag == 1 || _saveFlag == 2)
                        {
                            // Buffered moves go out in one send. On failure, the error is returned
                            // at once, before the buffer is emptied, while the mode is already 0.
                            if (CirBufferCount != 0)
                            {
                                _status = Dev_Send_CMD(CirBuffer);
                                _retStatus = FPZ_Error(_status);
                                if (_retStatus != enCommStatus.COMM_OK)
                                {
                                    return _retStatus;
                                }
                            }
                            CirBufferCount = 0;
                            CirBuffer = string.Empty;
                        }
                    }
                }
            }


            return _retStatus;
        }
        /// <summary>
        /// Starts a program download with "LS &lt;n&gt;" when iAction is 0 and ends it with "LE"
        /// when iAction is 1. Other actions are rejected.
        /// </summary>
        protected enCommStatus FPZ_Download(int iAction, int iProgNo)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if ((0 > iAction) || (iAction > 1))
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            string _BufSend;
            if (0 == iAction)
            {
                _BufSend = string.Format("LS {0}\r", iProgNo);
            }
            else
            {
                _BufSend = "LE\r";
            }
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Sets jog speed with "JS axis,speed", for example "JS X,500\r". The axis must be exactly
        /// "X", "Y" or "Z" (case-sensitive) and the speed must be positive.
        /// </summary>
        protected enCommStatus FPZ_SetJOGSpeed(string cAxis, int iSpeed)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (cAxis != "X" && cAxis != "Y" && cAxis != "Z")
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            if (iSpeed <= 0)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }


            string _BufSend;
            _BufSend = string.Format("JS {0},{1}\r", cAxis, iSpeed);

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Sends "BL n" with a positive limit; zero or below is rejected.
        /// </summary>
        protected enCommStatus FPZ_SetBitLife(int iLimit)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (iLimit <= 0)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }



            string _BufSend;
            _BufSend = string.Format("BL {0}\r", iLimit);

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Sends "BS count,pulse". The count may be zero but not negative, and the pulse value must
        /// be positive.
        /// </summary>
        protected enCommStatus FPZ_SetBitShift(int iCount, int iPulse)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (iCount < 0)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            if (iPulse <= 0)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }



            string _BufSend;
            _BufSend = string.Format("BS {0},{1}\r", iCount, iPulse);

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Sends "PM n" for n from 0 to 2; other values are rejected.
        /// </summary>
        protected enCommStatus FPZ_SetProcMode(int iProc)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (0 > iProc || iProc > 2)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            string _BufSend;
            _BufSend = string.Format("PM {0}\r", iProc);

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();
            return _retStatus;
        }
        /// <summary>
        /// Reads the machine position with "RP", whose reply is expected as "x,y,z" in pulses, for
        /// example "120,-40,300\r". X and Y go into cur_CorPul and Z into cur_pulseZ. The corrected
        /// position is then converted into the process frame, home1_ABS is subtracted, and the
        /// result updates cur_pulse and cur_pos. A reply without the needed comma is treated as
        /// RS_ERR_STATUS.
        /// </summary>
        protected enCommStatus FPZ_Current_Read()
        {
            string _BufSend = "RP\r";
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;
            string _BufRev = string.Empty;
            string _COMMA = ",";


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine("Current Poss Read");
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            FPZ_Up_ProcCounter();

            _status = Dev_Post_CMD(out _BufRev);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            // テスト時
            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                // In no-communication test mode, the reply is replaced by zeros, so the position
                // resolves to the home origin.
                _BufRev = "0,0,0\r";
            }

            string _msg;
            PointDbl _Temp;

            int _point = _BufRev.IndexOf(_COMMA);
            // No comma at all means the x field cannot be cut out. The status error goes through
            // FPZ_Error, which shows a box and latches ErrFlag.
            if (_point == -1)
            {
                if (qsbase.LogFlag != 0)
                {
                    _msg = string.Format("Error Poss X = ({0})", _BufRev);
                    TelroNia.Cam.LogWriteLine(_msg);
                }
                _status = enStatus.RS_ERR_STATUS;
                _retStatus = FPZ_Error(_status);
                return _retStatus;
            }
            // For "120,-40,300\r", the x text "120" parses and the rest becomes "-40,300\r". A
            // field that does not parse is stored as 0.
            if (int.TryParse(_BufRev.Substring(0, _point).Trim(), out qsbase._ProcStatus.cur_CorPul.x) == false)
            {
                qsbase._ProcStatus.cur_CorPul.x = 0;
            }
            else
            {
                _BufRev = _BufRev.Substring(_point + 1);
            }

            if (_point != -1)
            {
                _point = _BufRev.IndexOf(_COMMA);
            }
            if (_point == -1)
            {
                if (qsbase.LogFlag != 0)
                {
                    _msg = string.Format("Error Poss Y = ({0})", _BufRev);
                    TelroNia.Cam.LogWriteLine(_msg);
                }
                _status = enStatus.RS_ERR_STATUS;
                _retStatus = FPZ_Error(_status);
                return _retStatus;
            }
            if (int.TryParse(_BufRev.Substring(0, _point), out qsbase._ProcStatus.cur_CorPul.y) == false)
            {
                qsbase._ProcStatus.cur_CorPul.y = 0;
            }
            else
            {
                _BufRev = _BufRev.Substring(_point + 1);
            }

            // The last field still carries the carriage return. int.TryParse with default integer
            // styles accepts trailing white space, so "300\r" gives 300.
            if (int.TryParse(_BufRev, out qsbase._ProcStatus.cur_pulseZ) == false)
            {
                qsbase._ProcStatus.cur_pulseZ = 0;
            }

            PointDbl _CAL;

            // Pulses are converted into coordinates, then into the process frame, then passed
            // through CalToOrthogonalAxis. This is the opposite direction to the chain FPZ_XYMove
            // uses to build its commands.
            qsbase.pulse_to_cord(qsbase._ProcStatus.cur_CorPul, out _Temp);
            qsbase.MachinToProc(_Temp, out _Temp);
            CalToOrthogonalAxis(_Temp, out _Temp);

            // Removing home1_ABS gives the position relative to home before it goes to
            // qsbase.set_cur_pulse and get_cur_pos.
            _CAL.x = _Temp.x - qsbase._HomePosition.home1_ABS.x;
            _CAL.y = _Temp.y - qsbase._HomePosition.home1_ABS.y;
            qsbase.set_cur_pulse(_CAL);

            qsbase.get_cur_pos(out qsbase._ProcStatus.cur_pos);


            return _retStatus;
        }
        /// <summary>
        /// Sets the process origin with "PO x,y". Afterwards cur_pulse is zeroed and cur_pos is
        /// recomputed, whatever the send status; cur_CorPul is left unchanged.
        /// </summary>
        protected enCommStatus FPZ_Set_ProcOrg(int Pox, int Poy)
        {
            enCommStatus _retStatus = enCommStatus.COMM_OK;
            enStatus _status = enStatus.RS_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("PO {0},{1}\r", Pox, Poy);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);

            FPZ_Up_ProcCounter();

            qsbase._ProcStatus.cur_pulse.x = 0;
            qsbase._ProcStatus.cur_pulse.y = 0;
            qsbase.get_cur_pos(out qsbase._ProcStatus.cur_pos);


            return _retStatus;
        }
        /// <summary>
        /// Each call toggles counting on or off and zeroes the counter. Two calls in a row restore
        /// the earlier state.
        /// </summary>
        protected void FPZ_Clear_ProcCounter()
        {
            if (1 == iProcCntFlag)
            {
                iProcCntFlag = 0;
            }
            else
            {
                iProcCntFlag = 1;
            }
            // The counter is zeroed in both directions. After turning counting off,
            // FPZ_Get_ProcCounter returns 0 until counting is turned on again.
            iProcCounter = 0;
        }
        /// <summary>
        /// Command methods call this after their send, many of them whatever the result, so while
        /// counting is on the counter tracks attempted commands.
        /// </summary>
        protected void FPZ_Up_ProcCounter()
        {
            if (1 == iProcCntFlag)
            {
                iProcCounter++;
            }
        }
        protected int FPZ_Get_ProcCounter()
        {
            return iProcCounter;
        }


        /// <summary>
        /// Number of moves appended to CirBuffer since the last flush, compared with
        /// qsbase.CirBufferLimit.
        /// </summary>
        private static int CirBufferCount = 0;
        /// <summary>
        /// Creates a new port object, RS232CPort for DeviceType 0 and USBPort otherwise, and opens
        /// it. Its start and end events are forwarded through CommStart and CommEnd, and they are
        /// attached even when Open reports a failure.
        /// </summary>
        protected enStatus Dev_Open()
        {
            enStatus _status = enStatus.RS_OK;

            _CommPort = null;

            if (qsbase._ProcSetting.DeviceType == 0)
            {
                _CommPort = new RS232CPort();
            }
            else
            {
                _CommPort = new USBPort();
            }

            _status = _CommPort.Open();

            _CommPort.CommunicationStart += new System.EventHandler(CommStart);
            _CommPort.CommunicationEnd += new System.EventHandler(CommEnd);

            return _status;
        }
        protected enStatus Dev_Close()
        {
            if (_CommPort == null)
            {
                return enStatus.RS_ERR_NOT_OPEN;
            }

            return _CommPort.Close();
        }
        protected enStatus Dev_SendReady()
        {
            if (_CommPort == null)
            {
                return enStatus.RS_ERR_NOT_OPEN;
            }

            return _CommPort.SendReady();
        }
        /// <summary>
        /// Counts each send in qsbase.SendCmdCnt. When the count passes SendCmdMax, a pend (C and
        /// wait) runs before this command. For example, with a maximum of 50, the 51st send runs
        /// the pend first, whose own C leaves the count at 1, and then sends the command. The
        /// pend's result is ignored, and a buffered circle string counts as a single send.
        /// </summary>
        protected enStatus Dev_Send_CMD(string sBuff)
        {
            if (_CommPort == null)
            {
                return enStatus.RS_ERR_NOT_OPEN;
            }

            qsbase.SendCmdCnt++;

            if (qsbase.SendCmdCnt > qsbase.SendCmdMax)
            {
                qsbase.SendCmdCnt = 0;
                FPZ_Send_PEND();
            }

            return _CommPort.SendCommand(sBuff);
        }
        /// <summary>
        /// Returns the machine's reply text through sBuff. It is empty when no port is open.
        /// </summary>
        protected enStatus Dev_Post_CMD(out string sBuff)
        {
            sBuff = string.Empty;
            if (_CommPort == null)
            {
                return enStatus.RS_ERR_NOT_OPEN;
            }

            return _CommPort.PostCommand(out sBuff);
        }
        /// <summary>
        /// Sets the port's emergency-stop flag. Without an open port the call does nothing.
        /// </summary>
        public void EmergencyStop()
        {
            if (_CommPort != null)
            {
                _CommPort.EmergencyStop = true;
            }
        }
        /// <summary>
        /// False when no port has been opened.
        /// </summary>
        public bool IsEmergencyStop()
        {
            if (_CommPort != null)
            {
                return _CommPort.EmergencyStop;
            }
            return false;
        }
        /// <summary>
        /// Waits for or reads a reply depending on WaitFlag; FPZ_Open and FPZ_Send_PEND pass 1.
        /// sBuff is empty when no port is open.
        /// </summary>
        protected enStatus Dev_Get(int WaitFlag, out string sBuff)
        {
            sBuff = string.Empty;
            if (_CommPort == null)
            {
                return enStatus.RS_ERR_NOT_OPEN;
            }

            return _CommPort.Get(WaitFlag, out sBuff);
        }

        /// <summary>
        /// Homes the U axis with "OU". Success clears LimitFlag, and FPZ_Error runs only on
        /// failure.
        /// </summary>
        protected enCommStatus FPZ_UOrigin()
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("OU\r");

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);

            if (_status == enStatus.RS_OK)
            {
                LimitFlag = 0;
            }
            else
            {
                _retStatus = FPZ_Error(_status);
            }

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Moves the U axis to an absolute pulse value with "U n". After success it zeroes
        /// qsbase._AutoBlade.U_Current and clears LimitFlag.
        /// </summary>
        protected enCommStatus FPZ_U_ABS(int U_Pulse)
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("U {0}\r", U_Pulse);

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            qsbase._AutoBlade.U_Current = 0;
            FPZ_Up_ProcCounter();

            LimitFlag = 0;

            return _retStatus;
        }
        /// <summary>
        /// Sends "KS" to start a job. Only the interlock is checked, so FPZ_Error can call this
        /// while the latch is set. The send status is checked only when ErrFlag is 0. When
        /// qsbase.KSWait is nonzero, the result of FPZ_Wait(KSWait) replaces the KS status.
        /// </summary>
        protected enCommStatus FPZ_JobStart()
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            string _BufSend = "KS\r";
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }

            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            FPZ_Up_ProcCounter();

            if (qsbase.KSWait != 0)
            {
                _retStatus = FPZ_Wait(qsbase.KSWait);
            }
            return _retStatus;
        }
        /// <summary>
        /// Sends "KE n" with a buzzer time of 0 or more, with no latch or interlock check. It then
        /// blocks the calling thread for qsbase.KEWait milliseconds when that is nonzero.
        /// </summary>
        protected enCommStatus FPZ_JobEnd(int iBuzzerTime)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (iBuzzerTime < 0)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("KE {0}\r", iBuzzerTime);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }

            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            FPZ_Up_ProcCounter();

            if (qsbase.KEWait != 0)
            {
                System.Threading.Thread.Sleep(qsbase.KEWait);
            }

            return _retStatus;
        }
        /// <summary>
        /// Sends "KC" to reset the job with no checks of any kind, which lets FPZ_Error call it
        /// while an error is latched.
        /// </summary>
        protected enCommStatus FPZ_JobReset()
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            string _BufSend = "KC\r";
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }

            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Sends "BW n" with a buzzer time of 0 or more. The status is checked only while no error
        /// is latched.
        /// </summary>
        protected enCommStatus FPZ_BuzzerTime(int iBuzzerTime)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (iBuzzerTime < 0)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }

            string _BufSend = string.Format("BW {0}\r", iBuzzerTime);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }

            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            FPZ_Up_ProcCounter();

            return _retStatus;
        }
        /// <summary>
        /// Sets digital output 1 or 2 to 0 or 1 with "E&lt;n&gt; v", for example "E2 1\r". There is
        /// no latch or interlock check, so FPZ_Error can drive the outputs during error handling.
        /// </summary>
        protected enCommStatus FPZ_DIO(int iNumber, int iCtrl)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;


            if (iNumber < 1 || iNumber > 2)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }
            if (iCtrl < 0 || iCtrl > 1)
            {
                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                return enCommStatus.COMM_NG;
            }


            string _BufSend = string.Format("E{0} {1}\r", iNumber, iCtrl);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }

            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            FPZ_Up_ProcCounter();

            return _retStatus;
        }


        /// <summary>
        /// Writes the error latch directly: 0 lets guarded commands run again and any other value
        /// blocks them. The return value is 0 whatever the input.
        /// </summary>
        protected int FPZ_ErrAction(int iCtrl)
        {
            ErrFlag = iCtrl;
            return 0;
        }

        /// <summary>
        /// Sends "DM 0" or "DM 1"; other values are rejected. The status is checked only while no
        /// error is latched.
        /// </summary>
        protected enCommStatus FPZ_DownMode(int iCtrl)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            switch (iCtrl)
            {
                case 0:
                case 1:
                    string _BufSend = string.Format("DM {0}\r", iCtrl);
                    if (qsbase.LogFlag != 0)
                    {
                        TelroNia.Cam.LogWriteLine(_BufSend);
                    }
                    _status = Dev_Send_CMD(_BufSend);
                    if (ErrFlag == 0)
                    {
                        _retStatus = FPZ_Error(_status);
                    }

                    FPZ_Up_ProcCounter();
                    return _retStatus;
                default:
                    MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                    return enCommStatus.COMM_NG;
            }
        }
        /// <summary>
        /// Sends "AR 0" or "AR 1"; other values are rejected. The status is checked only while no
        /// error is latched.
        /// </summary>
        protected enCommStatus FPZ_AirOut(int iCtrl)
        {
            enStatus _status = enStatus.RS_OK;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            switch (iCtrl)
            {
                case 0:
                case 1:
                    string _BufSend = string.Format("AR {0}\r", iCtrl);
                    if (qsbase.LogFlag != 0)
                    {
                        TelroNia.Cam.LogWriteLine(_BufSend);
                    }
                    _status = Dev_Send_CMD(_BufSend);
                    if (ErrFlag == 0)
                    {
                        _retStatus = FPZ_Error(_status);
                    }

                    FPZ_Up_ProcCounter();
                    return _retStatus;
                default:
                    MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_PARAM), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                    return enCommStatus.COMM_NG;
            }
        }
        /// <summary>
        /// Probes the surface with "NS" and reads a reply whose pulse value follows " ,". For
        /// example, the test reply "CZ ,25000\r" has the separator at index 2, so the text after it
        /// parses to 25000 and Pulse_to_Z turns that into SurfacePos. Without the separator,
        /// RS_ERR_STATUS goes through FPZ_Error and SurfacePos is unchanged.
        /// </summary>
        protected enCommStatus FPZ_CheckSurface(ref double SurfacePos)
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;
            string _BufSend = "NS\r";
            string _BufRev = string.Empty;
            string _COMMA = " ,";


            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (IntLockFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine("Auto Surface Check");
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            FPZ_Up_ProcCounter();

            _status = Dev_Post_CMD(out _BufRev);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            // テスト時
            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                _BufRev = "CZ ,25000\r";
            }

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(string.Format("Surface Poss = ({0})", _BufRev));
            }

            int _point = _BufRev.IndexOf(_COMMA);
            if (_point == -1)
            {
                _status = enStatus.RS_ERR_STATUS;
                _retStatus = FPZ_Error(_status);
                return _retStatus;
            }
            // _point is reused to hold the parsed pulse count. Text that does not parse gives 0,
            // which is still converted and returned with COMM_OK.
            if (int.TryParse(_BufRev.Substring(_point + _COMMA.Length), out _point) == false)
            {
                _point = 0;
            }

            Pulse_to_Z(_point, out SurfacePos);
            return _retStatus;
        }
        /// <summary>
        /// Sends an arc "NC dir,tx,ty,cx,cy" with no latch or interlock check and no axis
        /// correction. Target is treated as a step: it is added to both tracked positions even when
        /// the send fails.
        /// </summary>
        protected enCommStatus FPZ_CircleMove(int cw_ccw, PointInt Target, PointInt Center)
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            string _BufSend = string.Format("NC {0},{1},{2},{3},{4}\r", cw_ccw, Target.x, Target.y, Center.x, Center.y);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            FPZ_Up_ProcCounter();

            qsbase._ProcStatus.cur_pulse.x = Target.x + qsbase._ProcStatus.cur_pulse.x;
            qsbase._ProcStatus.cur_pulse.y = Target.y + qsbase._ProcStatus.cur_pulse.y;
            // The arc is sent uncorrected, so the corrected position moves by the same step.
            qsbase._ProcStatus.cur_CorPul.x = Target.x + qsbase._ProcStatus.cur_CorPul.x;
            qsbase._ProcStatus.cur_CorPul.y = Target.y + qsbase._ProcStatus.cur_CorPul.y;

            return _retStatus;
        }
        /// <summary>
        /// Sends "IT" with no checks and no counter bump. Its status is checked only while no error
        /// is latched.
        /// </summary>
        protected enCommStatus FPZ_MEM_TOF()
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            string _BufSend = string.Format("IT\r");
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            return _retStatus;
        }
        /// <summary>
        /// Sends "IR" and returns the reply with leading white space removed; trailing characters
        /// are kept. The test reply " Type = 16\r\n" gives "Type = 16\r\n". It checks the latch but
        /// not the interlock, and it does not bump the counter.
        /// </summary>
        protected enCommStatus FPZ_MEM_Read(out string cData)
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            string _BufSend = string.Format("IR\r");
            string _BufRev = string.Empty;
            cData = string.Empty;

            if (qsbase.AfterErrFlag == 0 && ErrFlag != 0)
            {
                return enCommStatus.COMM_NG;
            }

            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine("Memory Read");
            }
            _status = Dev_Send_CMD(_BufSend);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            _status = Dev_Post_CMD(out _BufRev);
            _retStatus = FPZ_Error(_status);
            if (_retStatus != enCommStatus.COMM_OK)
            {
                return _retStatus;
            }

            // テスト時
            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                _BufRev = " Type = 16\r\n";
            }

            cData = _BufRev.TrimStart();
            return _retStatus;
        }
        /// <summary>
        /// Sends cData after "IW " exactly as given. Like the other memory commands, it runs
        /// without checks and does not bump the counter.
        /// </summary>
        protected enCommStatus FPZ_MEM_Write(string cData)
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            string _BufSend = string.Format("IW {0}\r", cData);
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            return _retStatus;
        }
        /// <summary>
        /// Sends the fixed text "IW EOF", using the same write command with EOF as its data.
        /// </summary>
        protected enCommStatus FPZ_MEM_EOF()
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            string _BufSend = string.Format("IW EOF\r");
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            return _retStatus;
        }
        /// <summary>
        /// Sends "IC" with no checks, checking the status only while no error is latched.
        /// </summary>
        protected enCommStatus FPZ_MEM_Clear()
        {
            enStatus _status;
            enCommStatus _retStatus = enCommStatus.COMM_OK;

            string _BufSend = string.Format("IC\r");
            if (qsbase.LogFlag != 0)
            {
                TelroNia.Cam.LogWriteLine(_BufSend);
            }
            _status = Dev_Send_CMD(_BufSend);
            if (ErrFlag == 0)
            {
                _retStatus = FPZ_Error(_status);
            }

            return _retStatus;
        }

        /// <summary>
        /// Returns the interlock latch; nonzero means that the command methods checking it will
        /// refuse to send.
        /// </summary>
        protected int FPZ_InterLock()
        {
            return IntLockFlag;
        }

        /// <summary>
        /// Fills ZPulsTbl entries 1 to 5 by subtracting a depth from the surface height ZPosTbl[0]
        /// and converting to pulses. For example, with ZPosTbl[0] = 50, rthck = 1.6, sute_atu = 2
        /// and ZPosTbl[1] = 0.5, entry 1 comes from 45.9. Entry 2 adds ProcDeep back instead of
        /// subtracting ZPosTbl[1]. Entries 3 to 5 subtract ZPosTbl[2] to ZPosTbl[4] alone.
        /// </summary>
        public void get_Z_Puls()
        {
            double _Z;
            // 加工位置(表面-厚さー基板の厚さ) = ZSuteCounter
            _Z = qsbase.ZPosTbl[0] - (qsbase.rthck + qsbase.sute_atu + qsbase.ZPosTbl[1]);
            qsbase.Z_to_pulse(_Z, out qsbase.ZPulsTbl[1]);

            // Carib =  ZSute
            _Z = qsbase.ZPosTbl[0] - (qsbase.rthck + qsbase.sute_atu - qsbase.ProcDeep);
            qsbase.Z_to_pulse(_Z, out qsbase.ZPulsTbl[2]);

            // チャック位置( 表面 - 厚さ - チャック端板 )
            _Z = qsbase.ZPosTbl[0] - qsbase.ZPosTbl[2];
            qsbase.Z_to_pulse(_Z, out qsbase.ZPulsTbl[3]);

            // ツール回転位置( 表面 - 厚さ - 測定治具 )
            _Z = qsbase.ZPosTbl[0] - qsbase.ZPosTbl[3];
            qsbase.Z_to_pulse(_Z, out qsbase.ZPulsTbl[4]);

            // ツールチェンジ レール上昇位置( 表面 - 厚さ - チャック端板 )
            _Z = qsbase.ZPosTbl[0] - qsbase.ZPosTbl[4];
            qsbase.Z_to_pulse(_Z, out qsbase.ZPulsTbl[5]);
        }

        /// <summary>
        /// For the listed machine types with a positive camera Z offset, it writes register ZPOS1:
        /// with iSwitch 1 the camera height (clamped to half the soft limit when ZSoftLimitCheck
        /// rejects it), otherwise the working height in ZPulsTbl[1]. It returns 0 when it sent
        /// something and 1 when skipped, and it ignores FPZ_Set_ZPos's status.
        /// </summary>
        public int set_Camera_Z(int iSwitch)
        {
            int _ret = 1;
            int _ZPulse;
            double _ZPos;
            bool SoftFlag = false;

            // 位置決め、スタンダード、SSTのみ
            if (qsbase.MachinType == Proc.enMachinType.FPZ || qsbase.MachinType == Proc.enMachinType.FPST || qsbase.MachinType == Proc.enMachinType.SPRT
                || qsbase.MachinType == Proc.enMachinType.CAMTP || qsbase.MachinType == Proc.enMachinType.DFM300 || qsbase.MachinType == Proc.enMachinType.FPTB
                || qsbase.MachinType == Proc.enMachinType.FPAT)
            {
                if (qsbase._CameraInfo.OffsetZ > 0)
                {
                    if (iSwitch == 1)
                    {
                        _ZPos = qsbase.ZPosTbl[0] - (qsbase.rthck + qsbase.sute_atu + qsbase._CameraInfo.OffsetZ);//carib
                        qsbase.Z_to_pulse(_ZPos, out _ZPulse);
                        SoftFlag = ZSoftLimitCheck(_ZPulse);
                        if (SoftFlag == true)
                        {
                            MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                            _ZPulse = qsbase._SoftLimit.ZPulse / 2;
                        }
                        // FPZ_Set_ZPos chooses its own value in simulation and with an enabled
                        // camera, so the pulse passed here reaches the machine only where that
                        // method falls through to sending z unchanged.
                        FPZ_Set_ZPos(ZPosition.ZPOS1, _ZPulse);
                        _ret = 0;
                    }
                    else
                    {
                        FPZ_Set_ZPos(ZPosition.ZPOS1, qsbase.ZPulsTbl[1]);
                        _ret = 0;
                    }
                }
            }
            return _ret;
        }

    }
}
