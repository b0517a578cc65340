/*
 * Drives a serial link to an external device through System.IO.Ports.SerialPort and implements the
 * CommPort operations for opening and closing the link, sending a command, reading a reply and
 * single-character I/O. Open builds a port from the RsSetting values, opens it, and then succeeds
 * only if the CTS handshake option is set. ProcSendCommand waits for CTS, drains XON/XOFF
 * characters through RsGet, and then writes the command one character at a time. ProcPostCommand
 * reads a status character and, for data replies, the rest of the line. RsGet is the shared
 * reader: it turns single reply characters into enStatus codes and checks for an emergency stop
 * while waiting. The port object exists only between Open and Close or Dispose, and the TF_SIO and
 * TF_NO_COMM test flags make most operations show debug dialogs or succeed without touching the
 * port.
 */
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System;

using System.Diagnostics;


namespace TelroNia
{
    /// <summary>
    /// Serial implementation of CommPort that owns the SerialPort it creates; IDisposable lets that
    /// port be released even when Close is never called.
    /// </summary>
    internal class RS232CPort : CommPort, IDisposable
    {
        /// <summary>
        /// Created by Open and set back to null by Close and Dispose; when it is null, the next
        /// Open builds a fresh port and attaches its event handlers.
        /// </summary>
        protected SerialPort _Serialport;

        #region Dispose
        /// <summary>
        /// Finalizer path: Dispose(false) only marks the object disposed and leaves the managed
        /// SerialPort alone.
        /// </summary>
        ~RS232CPort()
        {
            this.Dispose(false);
        }
        /// <summary>
        /// リソースを開放します
        /// </summary>
        public void Dispose()
        {
            // Releases the port first; finalization is then suppressed because the finalizer has
            // nothing left to do.
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Once set, later Dispose calls return at once, so the port is never disposed twice
        /// through this path.
        /// </summary>
        private bool disposed;
        protected virtual void Dispose(bool isDisposing)
        {
            if (this.disposed) return;
            if (isDisposing)
            {
                if (_Serialport != null)
                {
                    _Serialport.Dispose();
                    _Serialport = null;
                }

            }
            this.disposed = true;
        }
        #endregion

        /// <summary>
        /// Empty handlers that Open attaches when it creates the port; all reading is done by
        /// polling in ReadFile instead.
        /// </summary>
        void FlashSerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {

        }
        void FlashSerialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {

        }
        void FlashSerialPort_PinChanged(object sender, SerialPinChangedEventArgs e)
        {

        }
        /// <summary>
        /// Writes one character and reports the outcome as flags instead of exceptions. It returns
        /// true on success. It returns false with IsTimeout set when the 20 ms WriteTimeout from
        /// Open elapses, and false with ErrMessage set for any other exception. Callers decide
        /// whether to retry.
        /// </summary>
        bool WriteFile(char Buff, out bool IsTimeout, out string ErrMessage)
        {
            char[] buff = new char[1];
            buff[0] = Buff;

            IsTimeout = false;
            ErrMessage = string.Empty;
            try
            {
                _Serialport.Write(buff, 0, 1);
                return true;
            }
            catch (TimeoutException)
            {
                IsTimeout = true;
                return false;
            }
            catch (Exception ex)
            {
                ErrMessage = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Polls for one character with the 1 ms ReadTimeout set in Open, so a false return with
        /// IsTimeout set is the ordinary "nothing arrived yet" result. Buff is ' ' whenever the
        /// read fails, and other exceptions leave IsTimeout false with the message in ErrMessage.
        /// </summary>
        bool ReadFile(out char Buff, out bool IsTimeout, out string ErrMessage)
        {
            IsTimeout = false;
            ErrMessage = string.Empty;
            Buff = ' ';
            //タイムアウト付きでポートからデータを受信する
            try
            {
                // ReadChar returns the decoded character as an int, which is converted back to
                // char here.
                Buff = Convert.ToChar(_Serialport.ReadChar());
                return true;
            }
            catch (TimeoutException)
            {
                IsTimeout = true;
                return false;
            }
            catch (Exception ex)
            {
                ErrMessage = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Configures and opens the port, then waits for the device's ready signal on CTS. It
        /// returns RS_ERR_OPEN for a port that is already open, an RS_ERR_* code mapped from the
        /// exception when SerialPort.Open fails, and RS_ESC if the emergency stop is seen while
        /// waiting. RS_OK comes only when the CTS handshake option is enabled and the wait
        /// completes.
        /// </summary>
        public override enStatus Open()
        {
            enCommStatus status;
            enStatus retValue = enStatus.RS_OK;

            int CTSTimeout = 0;

            // Clears any stale emergency-stop request so that an earlier stop does not abort the
            // CTS wait below.
            _EmergencyStop = false;


            // In TF_SIO debug mode the open is only announced in a dialog and no port is created,
            // so later calls must honor the same flag.
            if ((qsbase.TestFlag & (int)TESTFLAG.TF_SIO) != 0)
            {
                ComDebugDsp(0, "");
                return enStatus.RS_OK;
            }

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                return enStatus.RS_OK;
            }

            // A missing port is created with its handlers. An existing port that is still open is
            // rejected with RS_ERR_OPEN rather than reconfigured.
            if (_Serialport == null)
            {
                _Serialport = new SerialPort();
                _Serialport.DataReceived += new SerialDataReceivedEventHandler(FlashSerialPort_DataReceived);
                _Serialport.ErrorReceived += new SerialErrorReceivedEventHandler(FlashSerialPort_ErrorReceived);
                _Serialport.PinChanged += new SerialPinChangedEventHandler(FlashSerialPort_PinChanged);
            }
            else
            {
                if (_Serialport.IsOpen)
                    return enStatus.RS_ERR_OPEN;
            }

            //ポート名
            _Serialport.PortName = string.Format("COM{0}", qsbase._ProcSetting.RsSetting.nPortNo + 1);
            //通信速度
            //0: Baudrate = 600
            //1: Baudrate = 1200
            //2: Baudrate = 2400
            //3: Baudrate = 4800
            //4: Baudrate = 9600
            //5: Baudrate = 19200
            _Serialport.BaudRate = 9600;
            // nBaudRate is an index; for example, 3 selects 4800. Any index outside 0..5 keeps the
            // 9600 set just before. The port name uses nPortNo as a zero-based number, so 0 opens
            // COM1.
            switch (qsbase._ProcSetting.RsSetting.nBaudRate)
            {
                case 0:
                    _Serialport.BaudRate = 600;
                    break;
                case 1:
                    _Serialport.BaudRate = 1200;
                    break;
                case 2:
                    _Serialport.BaudRate = 2400;
                    break;
                case 3:
                    _Serialport.BaudRate = 4800;
                    break;
                case 4:
                    _Serialport.BaudRate = 9600;
                    break;
                case 5:
                    _Serialport.BaudRate = 19200;
                    break;
            }
            // nDataLen 0 selects 7 data bits and 1 selects 8; any other value keeps 8.
            _Serialport.DataBits = 8;
            switch (qsbase._ProcSetting.RsSetting.nDataLen)
            {
                case 0:
                    _Serialport.DataBits = 7;
                    break;
                case 1:
                    _Serialport.DataBits = 8;
                    break;
            }

            // nParity 0, 1 and 2 map to None, Odd and Even; any other value keeps None.
            _Serialport.Parity = System.IO.Ports.Parity.None;
            switch (qsbase._ProcSetting.RsSetting.nParity)
            {
                case 0:
                    _Serialport.Parity = System.IO.Ports.Parity.None;
                    break;
                case 1:
                    _Serialport.Parity = System.IO.Ports.Parity.Odd;
                    break;
                case 2:
                    _Serialport.Parity = System.IO.Ports.Parity.Even;
                    break;
            }

            // nStop 0 gives one stop bit and 1 gives two; any other value keeps one.
            _Serialport.StopBits = System.IO.Ports.StopBits.One;
            switch (qsbase._ProcSetting.RsSetting.nStop)
            {
                case 0:
                    _Serialport.StopBits = System.IO.Ports.StopBits.One;
                    break;
                case 1:
                    _Serialport.StopBits = System.IO.Ports.StopBits.Two;
                    break;
            }

            #region ### ハンドシェーク
            // nHandShake is a bit mask. HAND_DTR and HAND_CTS each select RTS hardware handshaking
            // and raise DTR or RTS respectively. HAND_XON adds XOn/XOff, and it becomes
            // RequestToSendXOnXOff when either hardware bit was set. Example: HAND_CTS together
            // with HAND_XON gives RequestToSendXOnXOff with RtsEnable true.
            _Serialport.Handshake = System.IO.Ports.Handshake.None;
            if ((qsbase._ProcSetting.RsSetting.nHandShake & (int)enHandShake.HAND_DTR) != 0)
            {
                _Serialport.Handshake = System.IO.Ports.Handshake.RequestToSend;
                _Serialport.DtrEnable = true;
            }
            else
            {
                _Serialport.DtrEnable = false;
            }
            if ((qsbase._ProcSetting.RsSetting.nHandShake & (int)enHandShake.HAND_CTS) != 0)
            {
                _Serialport.Handshake = System.IO.Ports.Handshake.RequestToSend;
                _Serialport.RtsEnable = true;
            }
            else
            {
                _Serialport.RtsEnable = false;
            }

            if ((qsbase._ProcSetting.RsSetting.nHandShake & (int)enHandShake.HAND_XON) != 0)
            {
                if (_Serialport.Handshake != System.IO.Ports.Handshake.None)
                {
                    _Serialport.Handshake = System.IO.Ports.Handshake.RequestToSendXOnXOff;
                }
                else
                {
                    _Serialport.Handshake = System.IO.Ports.Handshake.XOnXOff;
                }
            }
            #endregion

            // Resets the shared XOFF-pending flag used by ProcSendCommand. The 1 ms ReadTimeout
            // makes every ReadFile a short poll, and the 20 ms WriteTimeout bounds each
            // single-character write so ProcSendCommand can retry and check for a stop.
            XONFlag = false;
            _Serialport.ReadTimeout = 1;
            _Serialport.WriteTimeout = 20; //timeout timer

            try
            {
                _Serialport.Open();
            }
            catch (Exception ex)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so it must be tested
                // first or it would be reported as RS_ERR_PORT instead of RS_ERR_COND.
                if (ex is UnauthorizedAccessException)
                {
                    return enStatus.RS_ERR_ACCESS;
                }
                else if (ex is ArgumentOutOfRangeException)
                {
                    return enStatus.RS_ERR_COND;
                }
                else if (ex is ArgumentException)
                {
                    return enStatus.RS_ERR_PORT;
                }
                else
                {
                    return enStatus.RS_ERR_OPEN;
                }
            }

            //clear buffer   
            SaveBuff.Clear();

            // Waits 100 ms after opening, then drops DTR; SendReady raises DTR again later.
            System.Threading.Thread.Sleep(100);
            _Serialport.DtrEnable = false;

            if (CTSTimeout == 1)
                _Serialport.DtrEnable = true;

            // Without the CTS handshake bit, the port is closed again and RS_ERR_COND is returned.
            // With it, CheckCondition is polled until it reports COMM_OK (CTS asserted) or a
            // status lacking the COMM_DSR bit. An emergency stop during the wait closes the port
            // and yields RS_ESC.
            if ((qsbase._ProcSetting.RsSetting.nHandShake & (int)enHandShake.HAND_CTS) != 0)
            {
                // 外部Rsコマンド受信 FPW_RdyOn(1)待ち 
                while ((status = CheckCondition()) != enCommStatus.COMM_OK)
                {
                    if ((status & enCommStatus.COMM_DSR) == 0)
                    {
                        break;
                    }
                    if (IsEmergencyStop())
                    {
                        _EmergencyStop = false;
                        Close();
                        retValue = enStatus.RS_ESC;
                        break;
                    }
                }
            }
            else
            {
                Close();
                retValue = enStatus.RS_ERR_COND;
            }
            // DoFineESCCheck enables the extra emergency-stop recording that RsGet does while
            // waiting during PROC_EXEC.
            if (retValue == enStatus.RS_OK)
                qsbase.DoFineESCCheck = true;

            return retValue;
        }

        /// <summary>
        /// Empties both buffers, waits 100 ms, drops DTR, then closes, disposes and forgets the
        /// port, so the next Open starts from a fresh SerialPort. It returns RS_ERR_NOT_OPEN when
        /// no open port exists, and the test-flag modes report success without doing anything.
        /// </summary>
        public override enStatus Close()
        {
            if ((qsbase.TestFlag & (int)TESTFLAG.TF_SIO) != 0)
            {
                ComDebugDsp(3, "Rs232C Close Request");
                return enStatus.RS_OK;
            }

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                return enStatus.RS_OK;
            }

            if (_Serialport == null || _Serialport.IsOpen != true)
            {
                return enStatus.RS_ERR_NOT_OPEN;
            }
            // Discarding first means unsent command characters and unread replies are dropped
            // rather than transmitted or read.
            _Serialport.DiscardInBuffer();
            _Serialport.DiscardOutBuffer();
            System.Threading.Thread.Sleep(100);
            _Serialport.DtrEnable = false;

            _Serialport.Close();
            _Serialport.Dispose();
            _Serialport = null;

            return enStatus.RS_OK;
        }

        /// <summary>
        /// Raises DTR to tell the device the host is ready, undoing the DTR drop at the end of
        /// Open. Outside the test modes it uses the port directly, so it belongs after a successful
        /// Open.
        /// </summary>
        public override enStatus SendReady()
        {
            enStatus status = enStatus.RS_OK;

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_SIO) != 0)
            {
                ComDebugDsp(1, "RTS,DTR On");
                return enStatus.RS_OK;
            }

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                return enStatus.RS_OK;
            }

            _Serialport.DtrEnable = true;
            return status;
        }

        /// <summary>
        /// Sends cmdBuf in three phases: wait while CTS is not asserted, clear any pending XON/XOFF
        /// state from the input, then write one character at a time while CTS and the write timeout
        /// allow. Each wait checks the emergency stop and returns RS_ESC after consuming the
        /// request. On success the whole command is appended to SaveBuff. An empty cmdBuf skips the
        /// write loop and still returns RS_OK.
        /// </summary>
        protected override enStatus ProcSendCommand(string cmdBuf)
        {
            int count = 0;
            char recvByte;
            int length;
            bool IsWriteTimeout;
            enStatus status;
            string ErrMessage;
            int CTSTimeout = 0;
            int retryCount;

            int WaitCTSFlag = 0;

            // Pumps the Windows message loop so the UI keeps responding before the waits below.
            Application.DoEvents();

            length = cmdBuf.Length;
            if (length < 0)
            {
                return (enStatus.RS_ERR_LENGTH);
            }

            // Unlike Open, TF_SIO here only shows the command in a dialog and then carries on to
            // the real port, unless TF_NO_COMM is also set.
            if ((qsbase.TestFlag & (int)TESTFLAG.TF_SIO) != 0)
            {
                ComDebugDsp(1, cmdBuf);
            }

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                return enStatus.RS_OK;
            }

            if ((qsbase.LogFlag & (int)LOGFLAG.LF_COMM_TIME) == (int)LOGFLAG.LF_COMM_TIME)
            {
                Cam.LogWriteLine("Check_FPZ Start");
            }

            // Phase 1: COMM_CTS set means the device is not holding CTS, so the loop spins until
            // CTS is asserted or the port reports COMM_NG. CTSTimeout acts as a one-shot flag, so
            // "Rcv_CTS ON" and "Rcv_CTS OFF" are logged once per wait instead of on every poll.
            // Without HAND_CTS the loop body never runs.
            CTSTimeout = 0;
            //外部Rsコマンド受信 FPW_RdyOn(1)待ち
            while ((qsbase._ProcSetting.RsSetting.nHandShake & (int)enHandShake.HAND_CTS) != 0)
            {
                enCommStatus CommState = CheckCondition();

                if ((CommState & enCommStatus.COMM_CTS) != 0)
                {
                    if (IsEmergencyStop())
                    {
                        _EmergencyStop = false;
                        return (enStatus.RS_ESC);
                    }

                    if (CTSTimeout == 0)
                    {
                        CTSTimeout = 1;
                        if ((qsbase.LogFlag & (int)LOGFLAG.LF_LIBRARY) == (int)LOGFLAG.LF_LIBRARY)
                            Cam.LogWriteLine("Rcv_CTS ON");
                    }
                    continue;
                }
                else if (CommState == enCommStatus.COMM_NG)
                {
                    return enStatus.RS_ERR_NG;
                }

                if (CTSTimeout == 1)
                {
                    CTSTimeout = 0;
                    if ((qsbase.LogFlag & (int)LOGFLAG.LF_LIBRARY) == (int)LOGFLAG.LF_LIBRARY)
                        Cam.LogWriteLine("Rcv_CTS OFF");
                }
                break;
            }

            if ((qsbase.LogFlag & (int)LOGFLAG.LF_COMM_TIME) == (int)LOGFLAG.LF_COMM_TIME)
            {
                Cam.LogWriteLine("Check_FPZ End");
            }

            // Phase 2: poll the input for flow-control characters. After an XOFF, XONFlag stays
            // true and the loop keeps polling until an XON arrives or the emergency stop is seen.
            // A plain read timeout only ends the loop while no XOFF is pending.
            while (true)
            {
                // With WaitFlag 0, RsGet makes a single read attempt. An empty input or a read
                // error yields RS_OK, and XON or XOFF yield RS_XON or RS_XOFF. Any other character
                // is consumed and mapped to its status, and an error status leaves this method
                // through the last branch.
                status = RsGet(0, out recvByte);
                if ((status == enStatus.RS_OK) && (XONFlag == false))
                {
                    break;
                }
                else if (status == enStatus.RS_XOFF || status == enStatus.RS_OK)
                {
                    XONFlag = true;
                    if (IsEmergencyStop())
                    {
                        _EmergencyStop = false;
                        return (enStatus.RS_ESC);
                    }
                }
                else if (status == enStatus.RS_XON)
                {
                    XONFlag = false;
                    break;
                }
                else if (status != enStatus.RS_OK)
                {
                    return status;
                }
            }
            if ((qsbase.LogFlag & (int)LOGFLAG.LF_COMM_TIME) == (int)LOGFLAG.LF_COMM_TIME)
            {
                Cam.LogWriteLine("RsGet End");
            }

            // Phase 3: each pass rechecks CTS before writing the next character, with the same
            // one-shot logging as phase 1 under "Send_CTS" labels. This pauses the transfer
            // whenever the device drops CTS.
            retryCount = 0;

            WaitCTSFlag = 0;
            CTSTimeout = 0;
            while (true)
            {
                if ((qsbase._ProcSetting.RsSetting.nHandShake & (int)enHandShake.HAND_CTS) != 0)
                {
                    enCommStatus CommState = CheckCondition();
                    if ((CommState & enCommStatus.COMM_CTS) != 0)
                    {
                        if (IsEmergencyStop())
                        {
                            _EmergencyStop = false;

                            if ((qsbase.LogFlag & (int)LOGFLAG.LF_COMM_TIME) == (int)LOGFLAG.LF_COMM_TIME)
                            {
                                Cam.LogWriteLine(string.Format("Check CTS-ESC {0}", enCommStatus.COMM_CTS));
                            }

                            return enStatus.RS_ESC;
                        }
                        else
                        {
                            if (CTSTimeout == 0)
                            {
                                CTSTimeout = 1;
                                if ((qsbase.LogFlag & (int)LOGFLAG.LF_LIBRARY) == (int)LOGFLAG.LF_LIBRARY)
                                {
                                    Cam.LogWriteLine("Send_CTS ON");
                                }
                            }
                            continue;
                        }
                    }
                    else if (CommState == enCommStatus.COMM_NG)
                    {
                        return enStatus.RS_ERR_NG;
                    }
                    else
                    {
                        if (CTSTimeout == 1)
                        {
                            CTSTimeout = 0;
                            if ((qsbase.LogFlag & (int)LOGFLAG.LF_LIBRARY) == (int)LOGFLAG.LF_LIBRARY)
                            {
                                Cam.LogWriteLine("Send_CTS OFF");
                            }
                        }
                    }
                }
                // count indexes the next character and advances only after a successful write, so
                // a timed-out character is retried in place. Example: for "AB\r", a timeout on 'B'
                // leaves count at 1, and the next pass rewrites 'B'.
                if (length > count)
                {
                    bool ret;
                    ret = WriteFile(cmdBuf[count], out IsWriteTimeout, out ErrMessage);
                    if (ret == true)
                    {
                        count = count + 1;
                        retryCount = 0;

                        if (WaitCTSFlag == 1)
                        {
                            WaitCTSFlag = 0;
                            if ((qsbase.LogFlag & (int)LOGFLAG.LF_LIBRARY) == (int)LOGFLAG.LF_LIBRARY)
                            {
                                Cam.LogWriteLine(string.Format("Send Retry End {0}", ErrMessage));
                            }
                        }
                    }
                    else
                    {
                        // A write timeout is not an error; it falls through to the emergency-stop
                        // check and another attempt. Any other write failure aborts the command
                        // with RS_ERR_SEND.
                        if (IsWriteTimeout == true)
                        {
                            //Nop
                        }
                        else
                        {
                            if ((qsbase.LogFlag & (int)LOGFLAG.LF_COMM_TIME) == (int)LOGFLAG.LF_COMM_TIME)
                            {
                                Cam.LogWriteLine(string.Format("Send Error {0}", ErrMessage));
                            }
                            return enStatus.RS_ERR_SEND;
                        }

                        if (IsEmergencyStop())
                        {
                            _EmergencyStop = false;
                            return enStatus.RS_ESC;
                        }

                        // WaitCTSFlag marks a stall in progress, so "Send Retry Start Timeout" and
                        // "Send Retry End" are each logged once per stall rather than once per
                        // attempt.
                        if (WaitCTSFlag == 0)
                        {
                            WaitCTSFlag = 1;
                            if ((qsbase.LogFlag & (int)LOGFLAG.LF_LIBRARY) == (int)LOGFLAG.LF_LIBRARY)
                            {
                                Cam.LogWriteLine("Send Retry Start Timeout");
                            }
                        }
                        retryCount = retryCount + 1;
                        continue;
                    }
                    continue;
                }
                else
                {
                    break;
                };
            }
            if ((qsbase.LogFlag & (int)LOGFLAG.LF_COMM_TIME) == (int)LOGFLAG.LF_COMM_TIME)
            {
                Cam.LogWriteLine("Write File End");
            }
            // SaveBuff accumulates the text of each successfully sent command since Open last
            // cleared it.
            SaveBuff.Append(cmdBuf);

            return (enStatus.RS_OK);

        }

        /// <summary>
        /// Reads one reply. RsGet with WaitFlag 1 blocks, skipping XON/XOFF, until a status
        /// character arrives or an emergency stop or port error ends the wait. Error characters
        /// return their status from RsGet. Of the characters RsGet maps to RS_OK, only 'X', 'Z',
        /// 'R' and 'V' are followed by a data line read here; 'F' falls through to RS_ERR_RECEIVE.
        /// </summary>
        protected override enStatus ProcPostCommand(out string strBuff)
        {
            enStatus status;
            char bResult;

            // In TF_NO_COMM mode the reply is empty and the result is RS_OK.
            strBuff = string.Empty;
            if ((qsbase.TestFlag & (int)TESTFLAG.TF_SIO) != 0)
            {
                ComDebugDsp(2, strBuff);
            }

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                return enStatus.RS_OK;
            }
            status = RsGet(1, out bResult);
            if (status != enStatus.RS_OK)
            {
                return status;
            }
            switch (bResult)
            {
                case 'X':
                case 'Z':
                case 'R':
                case 'V':
                    {
                        bool flg;
                        flg = true;
                        bool IsTimeout;
                        string ErrMessage;
                        char recvByte;
                        int timeoutCount = 0;
                        // The data line ends at '\r', which is kept in strBuff; the leading code
                        // character is not. After five consecutive read timeouts (about 5 ms at
                        // the 1 ms read timeout) at 9600 baud or more, and proportionally more
                        // below (80 at 600 baud), the partial line is returned with RS_OK.
                        while (flg == true && timeoutCount < 5 * Math.Max(1, 9600 / _Serialport.BaudRate))
                        {
                            // The stop is checked before every read, so a stop during a slow reply
                            // discards the partial line and returns RS_ESC.
                            if (IsEmergencyStop())
                            {
                                _EmergencyStop = false;
                                return (enStatus.RS_ESC);
                            }

                            if (ReadFile(out recvByte, out IsTimeout, out ErrMessage))
                            {
                                strBuff = strBuff + recvByte;
                                if (recvByte == '\r')
                                {
                                    flg = false;
                                    break;
                                }
                                timeoutCount = 0;
                            }
                            else
                            {
                                timeoutCount = timeoutCount + 1;
                                continue;
                            }
                        }

                        // Any nonzero LogFlag logs the received line, not one particular flag bit.
                        if (qsbase.LogFlag != 0)
                        {

                            Cam.LogWriteLine(string.Format("Receive Data({0})", strBuff));
                        }
                        return enStatus.RS_OK;
                    }
            }
            return enStatus.RS_ERR_RECEIVE;
        }

        /// <summary>
        /// Reports line state as flags: COMM_OK when the device holds CTS, COMM_CTS when it does
        /// not, and COMM_NG when the port is closed or any exception is thrown, including when no
        /// port exists. Under TF_NO_COMM it returns COMM_OK, so the CTS waits end at once.
        /// </summary>
        protected enCommStatus CheckCondition()
        {
            enCommStatus status = enCommStatus.COMM_OK;

            try
            {
                if ((qsbase.TestFlag & (int)TESTFLAG.TF_SIO) != 0)
                {
                    ComDebugDsp(2, "Check Comm Status");
                }

                if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
                {
                    return enCommStatus.COMM_OK;
                }

                if (_Serialport.IsOpen == false)
                {
                    return enCommStatus.COMM_NG;
                }

                if (_Serialport.CtsHolding == false)
                {
                    status = status | enCommStatus.COMM_CTS;
                }
            }
            catch (Exception ex)
            {
                if ((qsbase.LogFlag & (int)LOGFLAG.LF_LIBRARY) == (int)LOGFLAG.LF_LIBRARY)
                {
                    Cam.LogWriteLine("CheckCondition [" + ex.Message + "]");
                }
                return enCommStatus.COMM_NG;
            }

            return status;

        }
        /// <summary>
        /// Sends one byte as a character with no retry. A write timeout and any other write failure
        /// both return RS_ERR_SEND, unlike ProcSendCommand, which retries timeouts.
        /// </summary>
        protected override enStatus ProcPut(byte cChar)
        {

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_SIO) != 0)
            {
                ComDebugDsp(1, Convert.ToChar(cChar).ToString());
            }

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                return enStatus.RS_OK;
            }

            bool ret;
            bool IsTimeout;
            string ErrMessage;
            ret = WriteFile(Convert.ToChar(cChar), out IsTimeout, out ErrMessage);
            if (ret == true)
            {
                return enStatus.RS_OK;
            }
            return enStatus.RS_ERR_SEND;
        }

        /// <summary>
        /// Wraps RsGet for callers that want a string. When nothing was read, the string is "0",
        /// the default RsGet leaves in szBuff.
        /// </summary>
        protected override enStatus ProcGet(int WaitFlag, out string szBuff)
        {
            char recvByte;
            enStatus status;
            status = RsGet(WaitFlag, out recvByte);
            szBuff = recvByte.ToString();
            return status;
        }


        /// <summary>
        /// Reads one status character. WaitFlag 0 tries once: a timeout or read error returns RS_OK
        /// with szBuff '0', and XOFF or XON return RS_XOFF or RS_XON. WaitFlag 1 keeps polling past
        /// timeouts and flow-control characters, checking the stop each time. It leaves only on
        /// RS_ESC, a read error carrying a message (RS_ERR_COMM), or a real character.
        /// </summary>
        public enStatus RsGet(int WaitFlag, out char szBuff)
        {

            bool flg;
            char recvByte;

            Application.DoEvents();
            szBuff = '0';
            if ((qsbase.TestFlag & (int)TESTFLAG.TF_SIO) != 0)
            {
                ComDebugDsp(2, "Get 1char Data From Comm");
            }

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                // The reply is faked as 'C' with RS_OK, bypassing the mapping below that would
                // turn 'C' into RS_ERR_COMM.
                szBuff = 'C';
                return (enStatus.RS_OK);
            }

            enStatus status = enStatus.RS_OK;
            while (true)
            {
                bool IsTimeout;
                string ErrMessage;
                if (ReadFile(out recvByte, out IsTimeout, out ErrMessage) == true)
                {
                    if (recvByte == XOFF) //XOFFを受信した場合
                    {
                        if (WaitFlag == 1)
                        {
                            flg = false;
                            if (qsbase.LogFlag != 0)
                            {
                                Cam.LogWriteLine("Receive XOFF(WaitLoop)");
                            }
                            if (IsEmergencyStop())
                            {
                                _EmergencyStop = false;
                                return enStatus.RS_ESC;
                            }
                            Application.DoEvents();
                            // A stop raised while DoEvents ran is not returned here. During
                            // PROC_EXEC it is consumed and recorded in FineESCCheckPressed, and
                            // the wait continues.
                            if (qsbase.DoFineESCCheck)
                            {
                                if (qsbase._ProcStatus.Status == enProcStatus.PROC_EXEC)
                                {
                                    //Execコマンドの場合はESCチェック
                                    if (IsEmergencyStop())
                                    {
                                        _EmergencyStop = false;
                                        qsbase.FineESCCheckPressed = true;
                                    }
                                }
                            }
                            continue;
                        }
                        else
                        {
                            status = enStatus.RS_XOFF;
                            if (qsbase.LogFlag != 0)
                            {
                                Cam.LogWriteLine("Receive XOFF");
                            }
                            return status;
                        }
                    }
                    else if (recvByte == XON) //XONを受信した場合
                    {
                        if (WaitFlag == 1)
                        {
                            flg = false;
                            if (qsbase.LogFlag != 0)
                            {
                                Cam.LogWriteLine("Receive XON(WaitLoop)");
                            }

                            if (IsEmergencyStop())
                            {
                                _EmergencyStop = false;
                                Application.DoEvents();
                                return (enStatus.RS_ESC);
                            }
                            Application.DoEvents();
                            if (qsbase.DoFineESCCheck)
                            {
                                if (qsbase._ProcStatus.Status == enProcStatus.PROC_EXEC)
                                {
                                    //Execコマンドの場合はESCチェック
                                    if (IsEmergencyStop())
                                    {
                                        _EmergencyStop = false;
                                        qsbase.FineESCCheckPressed = true;
                                    }
                                }
                            }
                            continue;
                        }
                        else
                        {
                            status = enStatus.RS_XON;
                            if (qsbase.LogFlag != 0)
                            {
                                Cam.LogWriteLine("Receive XON");
                            }
                            Application.DoEvents();
                            return (status);
                        }
                    }
                    else
                    {
                        flg = true;
                        break;
                    }
                }
                else if (IsTimeout == true)
                {
                    flg = false;
                    if (WaitFlag == 1)
                    {
                        if (IsEmergencyStop())
                        {
                            _EmergencyStop = false;
                            return (enStatus.RS_ESC);
                        }
                        Application.DoEvents();
                        if (qsbase.DoFineESCCheck)
                        {
                            if (qsbase._ProcStatus.Status == enProcStatus.PROC_EXEC)
                            {
                                //Execコマンドの場合はESCチェック
                                if (IsEmergencyStop())
                                {
                                    _EmergencyStop = false;
                                    qsbase.FineESCCheckPressed = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    flg = false;
                    if (WaitFlag == 0)
                    {
                        break;
                    }
                    // A non-timeout failure without a message keeps waiting; one that carries a
                    // message ends the wait with RS_ERR_COMM.
                    if (!string.IsNullOrWhiteSpace(ErrMessage))
                    {
                        return (enStatus.RS_ERR_COMM);
                    }
                    if (qsbase.DoFineESCCheck)
                    {
                        if (qsbase._ProcStatus.Status == enProcStatus.PROC_EXEC)
                        {
                            //Execコマンドの場合はESCチェック
                            if (IsEmergencyStop())
                            {
                                _EmergencyStop = false;
                                qsbase.FineESCCheckPressed = true;
                            }
                        }
                    }
                }
            }
            status = enStatus.RS_OK;
            // flg is true only when the loop ended on a character other than XON or XOFF. A
            // timeout or error with WaitFlag 0 leaves szBuff '0' and returns RS_OK. Example:
            // receiving 'L' returns RS_ERR_H_LIMIT with szBuff 'L'; any letter not listed gives
            // RS_ERR_STATUS.
            if (flg == true)
            {
                szBuff = recvByte;
                switch (szBuff)
                {
                    case 'A':
                        status = enStatus.RS_ERR_ARAM; break;   //01
                    case 'C':
                        status = enStatus.RS_ERR_COMM; break;   //FPC
                    case 'D':
                        status = enStatus.RS_INTERLOCK; break;  //FPD
                    case 'E':
                        status = enStatus.RS_ERR_DATA; break;   //04
                    case 'F':
                        status = enStatus.RS_OK; break;         //Force
                    case 'H':
                        status = enStatus.RS_ERR_ORG; break; //16
                    case 'I':
                        status = enStatus.RS_ERR_ILLEGAL;
                        // An 'I' reply is followed by an error-information line. Post_ErrInfo
                        // reads that line and logs it only when LF_COMM logging is on.
                        Post_ErrInfo();
                        break;
                    case 'L':
                        status = enStatus.RS_ERR_H_LIMIT; break;
                    case 'M':
                        status = enStatus.RS_ERR_MACHIN; break;  //13
                    case 'P':
                        status = enStatus.RS_ERR_ESC; break;
                    case 'R':
                        status = enStatus.RS_OK; break;
                    case 'S':
                        status = enStatus.RS_ERR_SENSOR; break;
                    case 'T':
                        status = enStatus.RS_ERR_THERMAL; break;
                    case 'V':
                        status = enStatus.RS_OK; break;
                    case 'X':
                        status = enStatus.RS_OK; break;
                    case 'Z':
                        status = enStatus.RS_OK; break;
                    default:
                        status = enStatus.RS_ERR_STATUS; break;
                }
            }
            Application.DoEvents();
            return (status);
        }

        /// <summary>
        /// Shows a modal debug dialog naming the COM port (nPortNo + 1) for request 0 (open), 1
        /// (send), 2 (receive request) and 3 (close). szMsg appears only in the send text, and any
        /// other request shows an empty message. Each call blocks until the dialog is dismissed.
        /// </summary>
        public void ComDebugDsp(int request, string szMsg)
        {
            string szBuff = string.Empty;

            switch (request)
            {
                case 0:
                    szBuff = string.Format("Rs232C Open(com{0})", qsbase._ProcSetting.RsSetting.nPortNo + 1);
                    MessageBox.Show(szBuff, "Debug Display",  MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case 1:
                    szBuff = string.Format("Send(com{0})({1})", qsbase._ProcSetting.RsSetting.nPortNo + 1, szMsg);
                    MessageBox.Show(szBuff, "Debug Display", MessageBoxButtons.OK,  MessageBoxIcon.Asterisk);
                    break;
                case 2:
                    szBuff = string.Format("Receive Request(com{0})", qsbase._ProcSetting.RsSetting.nPortNo + 1);
                    MessageBox.Show(szBuff, "Debug Display", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case 3:
                    szBuff = string.Format("Rs232C Close(com{0})", qsbase._ProcSetting.RsSetting.nPortNo + 1);
                    MessageBox.Show(szBuff, "Debug Display", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                default:
                    MessageBox.Show(szBuff, "Debug Display", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
            }
        }

        /// <summary>
        /// Reads characters until a carriage return (0x0D) with no limit on waiting. Read timeouts
        /// just repeat the loop, so only the line end or an emergency stop (RS_ESC) ends it. Under
        /// TF_SIO the dialog is shown and the read still goes ahead.
        /// </summary>
        public enStatus Post_ErrInfo()
        {
            bool flg;
            string szMsg = string.Empty;

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_SIO) != 0)
            {
                ComDebugDsp(2, szMsg);
            }

            if ((qsbase.TestFlag & (int)TESTFLAG.TF_NO_COMM) != 0)
            {
                return enStatus.RS_OK;
            }

            flg = true;
            while (flg)
            {
                if (IsEmergencyStop())
                {
                    _EmergencyStop = false;
                    return (enStatus.RS_ESC);
                }
                bool IsTimeout;
                string ErrMessage;
                char recvByte;
                if (ReadFile(out recvByte, out IsTimeout, out ErrMessage) == true)
                {
                    szMsg += recvByte;
                    if (recvByte == 0x0D)
                    {
                        flg = false;
                    }
                }
            }

            // The error-information line is always read, so it does not stay in the input, and
            // logged only when LF_COMM logging is on.
            if ((qsbase.LogFlag & (int)LOGFLAG.LF_COMM) == (int)LOGFLAG.LF_COMM)
            {
                Cam.LogWriteLine(string.Format("Receive Data({0})", szMsg));
            }
            return enStatus.RS_OK;
        }
    }
}
