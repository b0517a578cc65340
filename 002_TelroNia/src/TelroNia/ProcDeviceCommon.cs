/*
 * Drives a machining device through the FPZ_ primitives it inherits, adding state checks and
 * setting rules around each call. fpz_machin_open starts the device: it runs the option
 * handshakes, reads the current position and calls fpz_initial_Send for tools, Z positions and
 * speeds, then sets the shared open flag that fpz_machin_close clears. fpz_initial_Read compares
 * the type and product lines held in machine memory with the configuration, and can copy that
 * memory into ini files. The motion helpers keep qsbase._ProcStatus (Z height, spindle state and
 * speed, XY speed, current tool and position) in step with each command, so a request for the
 * state already recorded is skipped. An arc becomes either one machine circle command or a chain
 * of fpz_line_move segments, and the static fields are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace TelroNia
{
    internal class ProcDeviceCommon : ProcDeviceBase
    {
        /// <summary>
        /// Open state shared by every instance. It becomes FPZ_OPEN only after fpz_initial_Send
        /// succeeds in fpz_machin_open, and fpz_machin_close resets it whatever the close steps
        /// return.
        /// </summary>
        static int FPZOpen = FPZ_CLOSE;
        /// <summary>
        /// Last program load action passed to fpz_ProgramLoad, reset to 1 on open. fpz_machin_close
        /// reads it together with CurProcMode to decide whether to raise the head and stop the
        /// spindle.
        /// </summary>
        static int CurLoadFlag = 1;
        /// <summary>
        /// Last process mode sent to the machine. fpz_machin_open sets it to 1 for every machine
        /// type, even where FPZ_SetProcMode is not called, and fpz_machin_close sets it to 0 for
        /// SPRT and DFM300.
        /// </summary>
        static int CurProcMode = 0;

        //機械が初期化されているか判定する///////////////////////////
        public bool fpz_open_check()
        {
            // Only the static open flag is consulted; no command is sent to the machine.
            if (ProcDeviceCommon.FPZOpen == FPZ_CLOSE)
                return false;
            return true;
        }
        /////////////////////////////////////////////////////////////

        //機械の初期化//////////////////////////////////////////////
        public enCommStatus fpz_machin_open()
        {
            // fpz_rot_speed sends only when the requested value differs from this cache, so
            // zeroing it makes the next nonzero speed reach the machine.
            qsbase._ProcStatus.cur_spdl_rpm = 0;    // 現在のスピンドル回転数

            //機械制御ソフトを起動///////////////////////////////////
            enCommStatus status = FPZ_Open();
            // Every later step runs only if the open succeeds; a failure is returned as is and the
            // open flag stays closed.
            if (status == enCommStatus.COMM_OK)
            {
                //オプション //
                if (qsbase.OptionNo == Proc.SPRTDENSO || qsbase.OptionNo == Proc.FPSTDENKA)
                {
                    // プログラム受付中 
                    status = FPZ_Send_PEND();
                    // Any failing handshake jumps straight to the return, so FPZOpen stays closed
                    // and fpz_open_check still reports false.
                    if (status != enCommStatus.COMM_OK) goto ERR_RET;
                }

                if (qsbase.MachinType == Proc.enMachinType.SPRT || qsbase.MachinType == Proc.enMachinType.DFM300)
                {
                    // The status of this mode change is not kept; CurProcMode is set to 1 further
                    // down in either case.
                    FPZ_SetProcMode(1);
                }

                // For the two options the DIO lines are set, the job started and the program-wait
                // state sent again, in this order. Any failure returns with the machine still
                // marked closed.
                if (qsbase.OptionNo == Proc.SPRTDENSO || qsbase.OptionNo == Proc.FPSTDENKA)
                {
                    // インターロック解除
                    // バズあり
                    status = fpz_DIO_Ctrl(1, 0);
                    if (status != enCommStatus.COMM_OK) goto ERR_RET;

                    //1=OFF
                    status = fpz_DIO_Ctrl(2, 1);
                    if (status != enCommStatus.COMM_OK) goto ERR_RET;

                    //ジョブの削除
                    status = fpz_Job_Start();
                    if (status != enCommStatus.COMM_OK) goto ERR_RET;
                    status = FPZ_Send_PEND();
                    if (status != enCommStatus.COMM_OK) goto ERR_RET;
                }

                ProcDeviceCommon.CurProcMode = 1;        // 現在のモード
                ProcDeviceCommon.CurLoadFlag = 1;        // 現在のプログラムロードフラグ
                status = FPZ_Current_Read();            // 現在位置読みこみ
                // A failed position read skips fpz_initial_Send, leaves the machine marked closed
                // and returns the read status.
                if (status == enCommStatus.COMM_OK)
                {
                    status = fpz_initial_Send();        //初期設定メモリまたはSettingから
                    if (status == enCommStatus.COMM_OK)
                    {
                        // The open flag is set before the XY speed is sent, so a failure in
                        // fpz_move_speed returns its error while the machine stays marked open.
                        ProcDeviceCommon.FPZOpen = FPZ_OPEN;
                        // Clearing the cached XY speed makes fpz_move_speed send the configured
                        // move speed, even if it equals the value cached before the open.
                        qsbase._ProcStatus.Cur_Speed = 0;
                        status = fpz_move_speed(qsbase._ProcSetting.move_speed);
                    }
                }
            }
        // Every early exit arrives here carrying the failing status.
        ERR_RET:
            return status;
        }

        //機械内メモリに保存されているデータを設定する///////////////
        protected enCommStatus fpz_initial_Read()
        {
            // Compares the machine's stored type and product lines with the configuration. If the
            // user accepts a product mismatch, it copies the whole machine memory into Work.ini
            // and from there into the main ini file. Product TEST001 skips all of this and returns
            // COMM_OK, so its settings come from the configuration.
            enCommStatus status = enCommStatus.COMM_OK;
            int index;
            string strTmp, strTypeLine, strProductLine, strPath;
            char[] chkchr1;
            System.Windows.Forms.DialogResult r;

            int iType;
            //テストプロダクトはSETTINGの値を使用する
            if (qsbase.ProductNo != "TEST001")
            {
                // Rewinds machine memory so the reads below start from its first line.
                status = FPZ_MEM_TOF();
                if (status == enCommStatus.COMM_OK)
                {
                    // 機械形式
                    status = FPZ_MEM_Read(out strTmp);
                    if (status == enCommStatus.COMM_OK)
                    {
                        // This second read overwrites the first, so the type line is taken from
                        // the second line of memory.
                        status = FPZ_MEM_Read(out strTmp);
                        if (status == enCommStatus.COMM_OK)
                        {
                            // With enTest2 set, the machine answer is replaced by a fixed type
                            // line chosen by the configured type.
                            if ((qsbase.TestFlag & (int)qsbase.enTestFlag.enTest2) != 0)
                            {
                                switch (qsbase.MachinType)
                                {
                                    case Proc.enMachinType.FPTB16: strTmp = "Type=16\r"; break;
                                    case Proc.enMachinType.FPTB: strTmp = "Type=18\r"; break;
                                    default: strTmp = "Type=20\r"; break;
                                }
                            }
                            // Kept unparsed so the whole line, minus its carriage return, can be
                            // written to Work.ini.
                            strTypeLine = strTmp;
                            //"Type=16\r"
                            index = strTmp.IndexOf("=");
                            // Format errors jump to NG_RET, which returns COMM_OK, so the message
                            // box is the only report of the problem.
                            if (index == -1)
                            {
                                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPTBERR01), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                                goto NG_RET;
                            }
                            // The key before the first "=" must be exactly "Type", with the same
                            // case.
                            if (strTmp.Substring(0, index) != "Type")
                            {
                                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPTBERR01), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                                goto NG_RET;
                            }
                            strTmp = strTmp.Substring(index + 1);
                            chkchr1 = new char[] { ',', '\r' };
                            index = strTmp.IndexOfAny(chkchr1);
                            if (index == -1)
                            {
                                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPTBERR01), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                                goto NG_RET;
                            }
                            // Example: "Type=16\r" splits at "=" (index 4) and leaves "16\r". The
                            // value ends at the first comma or carriage return, giving "16", which
                            // must parse and equal the numeric MachinType.
                            if (!int.TryParse(strTmp.Substring(0, index), out iType) || iType != (int)qsbase.MachinType)
                            {
                                MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPTBMSG01), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);

                                // A type mismatch is the one check here that returns COMM_ESC, so
                                // callers can tell it apart from a format error.
                                status = enCommStatus.COMM_ESC;
                                goto RET;    // オープンさせない
                            }
                            // プロダクト名
                            status = FPZ_MEM_Read(out strTmp);
                            if (status == enCommStatus.COMM_OK)
                            {
                                // Under enTest2 the product line is replaced as well, by a line
                                // naming TEST001.
                                if ((qsbase.TestFlag & (int)qsbase.enTestFlag.enTest2) != 0)
                                {
                                    strTmp = "PRODUCTNO=TEST001\r";
                                }
                                strProductLine = strTmp;
                                //"PRODUCTNO=ABC\r"
                                index = strTmp.IndexOf("=");
                                if (index == -1)
                                {
                                    MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPTBERR02), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                                    goto NG_RET;
                                }
                                if (strTmp.Substring(0, index) != "PRODUCTNO")
                                {
                                    MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPTBERR02), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                                    goto NG_RET;
                                }
                                strTmp = strTmp.Substring(index + 1);
                                chkchr1 = new char[] { ',', '\r' };
                                index = strTmp.IndexOfAny(chkchr1);
                                if (index == -1)
                                {
                                    MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPTBERR02), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                                    goto NG_RET;
                                }
                                // get stays 0 when the product matches, so the ini files are
                                // rewritten only after a mismatch the user confirms with Yes.
                                // Answering No returns COMM_NG.
                                int get = 0;
                                if (strTmp.Substring(0, index) != qsbase.ProductNo)
                                {
                                    r = MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPTBMSG02), qsmsg.Message(qsmsg.enMsg.WARNING), MessageBoxButtons.YesNo);
                                    if (r == DialogResult.Yes) get = 1;
                                    else status = enCommStatus.COMM_NG;
                                }
                                // iniの読み込み
                                if (get != 0)
                                {
                                    Proc.qsGetIniPath("Work.ini", out strPath);
                                    try
                                    {
                                        // Work.ini is overwritten (append false) in Shift-JIS. It
                                        // starts with a ProcSection header followed by the saved
                                        // type and product lines.
                                        using (StreamWriter sw = new StreamWriter(strPath, false, System.Text.Encoding.GetEncoding("shift_jis")))
                                        {
                                            sw.WriteLine("[ProcSection]");
                                            sw.WriteLine(strTypeLine.Replace("\r", ""));
                                            sw.WriteLine(strProductLine.Replace("\r", ""));
                                            // At most 200 further memory lines are copied. The
                                            // loop stops early at the "EOF\r" line, which is not
                                            // written.
                                            for (int line = 0; line < 200; line++)
                                            {
                                                status = FPZ_MEM_Read(out strTmp);
                                                // A read failure leaves through the using block,
                                                // which closes the partly written Work.ini, and
                                                // returns the failing status without updating either
                                                // ini setting.
                                                if (status != enCommStatus.COMM_OK) goto RET;
                                                if (strTmp == "EOF\r")
                                                    break;

                                                sw.WriteLine(strTmp.Replace("\r", ""));
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // File errors show the exception text after the message
                                        // and return COMM_NG through NG_RET_Z.
                                        MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPTBERR03) + "\r\n" + ex.Message, qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
                                        status = enCommStatus.COMM_NG;
                                        goto NG_RET_Z;
                                    }
                                    // Work.ini is parsed into qsbase.machincnd and that result is
                                    // written to the main ini. Neither boolean result is checked,
                                    // so status stays as the last memory read left it.
                                    bool res = Proc.qsGetMachinInfo(strPath, ref qsbase.machincnd);

                                    Proc.qsGetIniPath(ProcDeviceBase.INI_FILE_NAME, out strPath);
                                    res = Proc.qsSetMachinInfo(strPath, ref qsbase.machincnd);
                                }
                            }
                        }
                    }
                }
            }
        // Reached on success, on a type mismatch, after a declined product mismatch and on the
        // TEST001 path.
        RET:
            return status;

            //使用してはいけないReturn
        NG_RET:
            return enCommStatus.COMM_OK;
        NG_RET_Z:
            return status;
        }

        //初期設定を行う///////////////////////////////////////////////////////
        protected enCommStatus fpz_initial_Send()
        {
            // Sends setup values held in qsbase to the machine. FPZ, DFM300 and FPAT receive the
            // ATC tool coordinates and the C offset; the listed Z-axis types receive Z positions
            // and Z speeds; every type then receives the spindle speed. A failure in the first two
            // groups returns at once.
            enCommStatus status = enCommStatus.COMM_OK;
            int i;
            /***********************************
            初期設定はメモリもしくは、Settingから
            ************************************/

            //各ATC座標
            if (qsbase.MachinType == Proc.enMachinType.FPZ ||
                qsbase.MachinType == Proc.enMachinType.DFM300 ||
                qsbase.MachinType == Proc.enMachinType.FPAT)
            {
                // Tool slots are sent from index 0 up to and including ATCMinMax.max, whatever
                // ATCMinMax.min is, so ATCTable needs max + 1 entries.
                for (i = 0; i <= qsbase.ATCMinMax.max; i++)
                {
                    status = FPZ_Set_Tool(i, qsbase.ATCTable[i].x, qsbase.ATCTable[i].y);
                    if (status != enCommStatus.COMM_OK) goto NG_RET;
                }

                // C 座標
                status = FPZ_Set_Offset(qsbase.ChackOffset.x, qsbase.ChackOffset.y);
                if (status != enCommStatus.COMM_OK) goto NG_RET;
            }

            //各Zpos座標
            if (qsbase.MachinType == Proc.enMachinType.FPZ ||
                qsbase.MachinType == Proc.enMachinType.FPST ||
                qsbase.MachinType == Proc.enMachinType.SPRT ||
                qsbase.MachinType == Proc.enMachinType.CAMTP ||
                qsbase.MachinType == Proc.enMachinType.DFM300 ||
                qsbase.MachinType == Proc.enMachinType.FPTB ||
                qsbase.MachinType == Proc.enMachinType.FPAT
                )
            {
                // ZPOS座標
                status = fpz_Zpos();
                // fpz_Zpos checks each Z pulse value against the soft limit before sending it.
                if (status != enCommStatus.COMM_OK) goto NG_RET;

                // Z軸スピード
                for (i = 0; i < ZSPD_MAX; i++)
                {
                    // fpz_Z_speed clamps each ZSpeedTbl entry to the XY speed range before sending
                    // it.
                    status = fpz_Z_speed(i, qsbase.ZSpeedTbl[i]);
                    if (status != enCommStatus.COMM_OK) goto NG_RET;
                }
            }

            // 回転数
            status = fpz_rot_speed(qsbase.Spdl_RPM);

            // 円弧補完フラグ
            FPZ_CirFlag(-1);

        // The returned status is the spindle speed result. An out-of-range Spdl_RPM shows a
        // warning and gives COMM_NG here, and the result of FPZ_CirFlag(-1) is not kept.
        NG_RET:
            return status;
        }

        //機械初期化/////////////////////////////////////////////////////////////
        public enCommStatus fpz_machin_close()
        {
            // Raises Z to ZPOS0 and stops the spindle, except when an option is set or when an
            // SPRT/DFM300 machine sits in mode 0 with load flag 1. It then restores the process
            // mode and DIO state, and on every path closes the link and clears the open flag. Each
            // step overwrites status, so only the last assigned result is returned.
            enCommStatus status = enCommStatus.COMM_OK;
            // Example: an SPRT in CurProcMode 0 with CurLoadFlag 1 fails the first group, so the
            // spindle is left as it is; the same machine in mode 1 passes that group.
            if (((qsbase.MachinType != Proc.enMachinType.SPRT && qsbase.MachinType != Proc.enMachinType.DFM300) ||
                        CurProcMode != 0 || CurLoadFlag != 1)
                && qsbase.OptionNo != Proc.SPRTDENSO && qsbase.OptionNo != Proc.FPSTDENKA)
            {
                //表面検出含む
                status = fpz_spdl_up(ZPosition.ZPOS0);
                status = fpz_spdl_off();
            }

            if (qsbase.MachinType == Proc.enMachinType.SPRT || qsbase.MachinType == Proc.enMachinType.DFM300)
            {
                // プロセスマスターモードに戻す
                FPZ_SetProcMode(0);
                CurProcMode = 0;
                if (qsbase.OptionNo == Proc.SPRTDENSO || qsbase.OptionNo == Proc.FPSTDENKA)
                {
                    FPZ_ErrAction(1);        // 作業台禁止
                    status = fpz_DIO_Ctrl(1, 1); // バズ停止
                    status = fpz_DIO_Ctrl(2, 0); // インターロック有効
                    status = fpz_Job_Reset();    // ジョブのリセット
                }
                FPZ_ErrAction(0); // 作業台解除

            }
            else if (qsbase.OptionNo == Proc.FPSTDENKA)
            {
                // FPSTDENKA on any other machine type runs the same shutdown sequence, without the
                // process mode change.
                FPZ_ErrAction(1);        // 作業台禁止
                status = fpz_DIO_Ctrl(1, 1); // バズ停止
                status = fpz_DIO_Ctrl(2, 0); // インターロック有効
                status = fpz_Job_Reset();    // ジョブのリセット
                FPZ_ErrAction(0); // 作業台解除
            }

            // Every path reaches these lines, so the link is closed and FPZOpen cleared even when
            // earlier steps failed.
            FPZ_Close();
            ProcDeviceCommon.FPZOpen = FPZ_CLOSE;
            return status;
        }

        //////////////////////////////////////////////////////////////
        //各処理


        //ドリルやエンド等の機構を上へあげる
        public enCommStatus fpz_spdl_up(ZPosition Zpos, int Force = 0)
        {
            // Raises Z to Zpos and records the new height in cur_up_down. ZPosition values grow
            // downward, from ZPOS0 (retract) to ZPOS2 (working height), and the comparisons below
            // rely on that order. A nonzero Force makes the method act as if the head were at
            // ZPOS2, so the move is sent, and Force is also passed to FPZ_ZMove.
            enCommStatus status = enCommStatus.COMM_OK;
            // backup restores the recorded height whenever no move is made or the move fails.
            ZPosition backup = qsbase._ProcStatus.cur_up_down;
            if (Force != 0) qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS2;

            // 浮上100μmの時は、浮上0μmを新たに
            if (qsbase.MachinType == Proc.enMachinType.FPNT && Zpos == ZPosition.ZPOS1)
                Zpos = ZPosition.ZPOS0;
            //

            // すでにその高さ以上の場合は動作指令しない
            if (Zpos != ZPosition.ZPOS0 &&
                qsbase._ProcStatus.cur_up_down <= Zpos)
            {
                // Example: a ZPOS1 target with the head recorded at ZPOS0 gives 0 <= 1, so nothing
                // is sent. Recorded at ZPOS2 it gives 2 <= 1, which is false, so the move runs. A
                // ZPOS0 target is always sent.
                qsbase._ProcStatus.cur_up_down = backup;
                goto RET;
            }

            // Zポジとは
            // ZPOS0の時
            // Endrill （退避用Z位置
            // Camera  （退避用Z位置
            // CleanBrush（浮上0
            // Chack  （退避用Z位置
            // Wrap_Chuck， Refresh(退避用Z位置
            // UnderCamera 浮上0
            // UnderCamera.Cleaner 浮上0

            // ZPOS1の時
            // Endrill （浮上100
            // Camera  （浮上100
            // CleanBrush（浮上100
            // Chack  （浮上100
            // オートブレ（浮上100
            // Wrap_Chuck（浮上100
            // UnderCamera 浮上100
            // UnderCamera.Cleaner 浮上100
            // Refresh   浮上100

            // ZPOS2の時
            // Endrill     加工位置
            // Camera      加工位置
            // CleanBrush  加工位置
            // Chack       センター位置
            // オートブレ  加工位置
            // Wrap_Chuck  上位置
            // UnderCamera 上位置
            // UnderCamera.Cleaner 上位置
            // Refresh     上位置


            status = FPZ_ZMove(Zpos, Force);
            // On a failed move the recorded height goes back to backup.
            if (status != enCommStatus.COMM_OK)
            {
                qsbase._ProcStatus.cur_up_down = backup;
                goto RET;
            }

            // ウエイト
            if (qsbase._ProcStatus.cur_up_down == ZPosition.ZPOS2)
            {
                // The up wait applies only when leaving ZPOS2, which includes the Force case. A
                // failed wait returns before cur_up_down and the speed are updated.
                status = FPZ_Wait(qsbase._ProcSetting.up_wait);

                if (status != enCommStatus.COMM_OK)
                {
                    return status;
                }
            }

            // After any upward move the XY speed returns to move_speed; fpz_move_speed sends
            // nothing if that speed is already cached.
            qsbase._ProcStatus.cur_up_down = Zpos;
            status = fpz_move_speed(qsbase._ProcSetting.move_speed);

        RET:
            return status;
        }

        public enCommStatus fpz_Zpos()
        {
            // Sends Z positions for the listed Z-axis types and does nothing for others.
            // get_Z_Puls fills qsbase.ZPulsTbl first. The loop then sends entries from index 1, or
            // from index 2 when the camera is in use and set_Camera_Z(1) returns 0, so index 0 is
            // never sent here.
            int i; int useCameraPosNo = 0;
            enCommStatus status = enCommStatus.COMM_OK;

            if (qsbase.MachinType == Proc.enMachinType.FPZ
                || qsbase.MachinType == Proc.enMachinType.FPST
                || qsbase.MachinType == Proc.enMachinType.SPRT
                || qsbase.MachinType == Proc.enMachinType.CAMTP
                || qsbase.MachinType == Proc.enMachinType.DFM300
                || qsbase.MachinType == Proc.enMachinType.FPTB
                || qsbase.MachinType == Proc.enMachinType.FPAT
                )
            {
                // ZPOS座標
                get_Z_Puls();

                // カメラボード使うか
                if (qsbase._CameraInfo.Enable || qsbase._CameraInfo.Simulation)
                {
                    if ((i = set_Camera_Z(1)) == 0)
                    {
                        useCameraPosNo = 2;
                    }
                    else
                    {
                        useCameraPosNo = 1;
                    }
                }
                else
                {
                    useCameraPosNo = 1;   // ZPOS0とZPOS1の2種
                }

                // ZPOS座標
                for (i = useCameraPosNo; i < (int)ZPosition.MAX; i = i + 1)
                {
                    // A value outside the Z soft limit is reported and replaced in ZPulsTbl by
                    // _SoftLimit.ZPulse before sending, so the table keeps the replacement.
                    if (ZSoftLimitCheck(qsbase.ZPulsTbl[i]) == true)
                    {
                        MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z),
                            qsmsg.Message(qsmsg.enMsg.ERROR),
                            MessageBoxButtons.OK);

                        //ここで引っかかったときは全部Initialにしてしまうようにする
                        qsbase.ZPulsTbl[i] = qsbase._SoftLimit.ZPulse;
                    }
                    status = FPZ_Set_ZPos((ZPosition)i, qsbase.ZPulsTbl[i]);
                    // The first failed send stops the loop and its status is returned; later
                    // positions are not sent.
                    if (status != enCommStatus.COMM_OK)
                    {
                        break;
                    }
                }
            }
        RET:
            return status;
        }

        //ドリルやエンド等の機構を下へさげる
        public enCommStatus fpz_spdl_down(ZPosition Zpos, int Force = 0)
        {
            // Lowers Z to Zpos and records it. Force 1 or 2 makes the method act as if the head
            // were at ZPOS0 or ZPOS1, so the move is sent. Unlike fpz_spdl_up, this method does
            // not pass Force to FPZ_ZMove.
            enCommStatus status = enCommStatus.COMM_OK;
            ZPosition backup = qsbase._ProcStatus.cur_up_down;
            if(Force == 1) qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS0;
            else if (Force == 2) qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS1;

            // すでにその高さ以上の場合は動作指令しない
            if (qsbase._ProcStatus.cur_up_down >= Zpos)
            {
                // Example: a ZPOS2 target with the head at ZPOS2 (2 >= 2) is skipped, while a
                // ZPOS1 target from ZPOS0 (0 >= 1 is false) runs.
                qsbase._ProcStatus.cur_up_down = backup;
                goto RET;
            }

            // 浮上100μmの時は、浮上0μmを新たに
            if (qsbase.MachinType == Proc.enMachinType.FPNT && Zpos == ZPosition.ZPOS1)
            {
                // On FPNT a ZPOS1 request leaves the head where it is and returns COMM_OK;
                // fpz_spdl_up turns the same request into ZPOS0.
                qsbase._ProcStatus.cur_up_down = backup;
                goto RET;
            }
            //
            // Zポジとは
            // ZPOS0の時
            // Endrill （退避用Z位置
            // Camera  （退避用Z位置
            // CleanBrush（浮上0
            // Chack  （退避用Z位置
            // Wrap_Chuck， Refresh(退避用Z位置
            // UnderCamera 浮上0
            // UnderCamera.Cleaner 浮上0


            // ZPOS1の時
            // Endrill （浮上100
            // Camera  （浮上100
            // CleanBrush（浮上100
            // Chack  （浮上100
            // オートブレ（浮上100
            // Wrap_Chuck（浮上100
            // UnderCamera 浮上100
            // UnderCamera.Cleaner 浮上100
            // Refresh   浮上100

            // ZPOS2の時
            // Endrill     加工位置
            // Camera      加工位置
            // CleanBrush  加工位置
            // Chack       センター位置
            // オートブレ  加工位置
            // Wrap_Chuck  上位置
            // UnderCamera 上位置
            // UnderCamera.Cleaner 上位置
            // Refresh     上位置

            // ZPOS1へ動かしてから行く
            if (qsbase.MachinType == Proc.enMachinType.FPZ
                || qsbase.MachinType == Proc.enMachinType.FPST
                || qsbase.MachinType == Proc.enMachinType.SPRT
                || qsbase.MachinType == Proc.enMachinType.CAMTP
                || qsbase.MachinType == Proc.enMachinType.DFM300
                || qsbase.MachinType == Proc.enMachinType.FPTB
                || qsbase.MachinType == Proc.enMachinType.FPAT
                )
            {
                // 上昇させる
                if (Zpos == ZPosition.ZPOS2 && qsbase._ProcStatus.cur_up_down != ZPosition.ZPOS1)
                {
                    // On the listed types a descent to ZPOS2 first stops at ZPOS1 unless the head
                    // is already there. backup moves to ZPOS1, so a later failure records the
                    // intermediate height.
                    status = FPZ_ZMove(ZPosition.ZPOS1, 0);
                    if (status != enCommStatus.COMM_OK)
                    {
                        qsbase._ProcStatus.cur_up_down = backup;
                        goto RET;
                    }
                    qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS1;
                    backup = qsbase._ProcStatus.cur_up_down;
                }
            }
            //---

            status = FPZ_ZMove(Zpos, 0);
            if (status != enCommStatus.COMM_OK)
            {
                qsbase._ProcStatus.cur_up_down = backup;
                goto RET;
            }

            // ウエイト
            if (Zpos == ZPosition.ZPOS2)
            {
                // Only descents to ZPOS2 wait down_wait. A failed wait returns with the earlier
                // height still recorded.
                status = FPZ_Wait(qsbase._ProcSetting.down_wait);

                if (status != enCommStatus.COMM_OK)
                {
                    return status;
                }
            }

            qsbase._ProcStatus.cur_up_down = Zpos;

            // At the working height XY moves switch to proc_speed; every other height uses
            // move_speed.
            if (Zpos == ZPosition.ZPOS2)
            {
                status = fpz_move_speed(qsbase._ProcSetting.proc_speed);
            }
            else
            {
                status = fpz_move_speed(qsbase._ProcSetting.move_speed);
            }
        RET:
            return status;
        }

        //HXDA1.0-009対応済
        //ドリルやエンドミル等の機構を下へさげたことに強制的に認識させる
        protected void fpz_Mod_UpdownStatus(ZPosition Zpos)
        {
            // Records the height without moving Z, then sets the XY speed fpz_spdl_down would
            // choose for that height. The status of the speed command is discarded.
            qsbase._ProcStatus.cur_up_down = Zpos;
            // 速度変更
            if (Zpos == ZPosition.ZPOS2)
            {
                fpz_move_speed(qsbase._ProcSetting.proc_speed);
            }
            else
            {
                fpz_move_speed(qsbase._ProcSetting.move_speed);
            }
        }

        // 回転数の変更///////////////////////////////////////////////////
        public enCommStatus fpz_rot_speed(int Rotspeed)
        {
            // Checks Rotspeed against the spindle limits and returns COMM_NG with a warning when
            // it is out of range. Otherwise it sends the speed only if it differs from the cached
            // cur_spdl_rpm, and updates that cache only after a successful send.
            enCommStatus status = enCommStatus.COMM_OK;
            int maxSpeed;

            //HXDA1.0-003対応済
            if (Rotspeed < qsbase._SpindleInfo.Spindle.min)
            {
                MessageBox.Show(
                    qsmsg.Message(qsmsg.enMsg.FPZ_ERR_SPDLSPEED),
                    qsmsg.Message(qsmsg.enMsg.WARNING),
                    MessageBoxButtons.OK);
                //HXDA1.0-023対応済
                return enCommStatus.COMM_NG;
            }

            // スピードソフトリミット
            maxSpeed = qsbase._SpindleInfo.Spindle.max;
            // The upper limit is the largest of Spindle.max, DrillSpindle.min and
            // DrillSpindle.max; the lower limit uses Spindle.min alone. Example: Spindle.max 30000
            // with DrillSpindle 5000..60000 gives 60000.
            if (maxSpeed < qsbase._SpindleInfo.DrillSpindle.min)
            {
                maxSpeed = qsbase._SpindleInfo.DrillSpindle.min;
            }
            if (maxSpeed < qsbase._SpindleInfo.DrillSpindle.max)
            {
                maxSpeed = qsbase._SpindleInfo.DrillSpindle.max;
            }

            if (Rotspeed > maxSpeed)
            {
                MessageBox.Show(
                    qsmsg.Message(qsmsg.enMsg.FPZ_ERR_SPDLSPEED),
                    qsmsg.Message(qsmsg.enMsg.WARNING),
                    MessageBoxButtons.OK);
                //HXDA1.0-023対応済
                return enCommStatus.COMM_NG;
            }

            if (qsbase._ProcStatus.cur_spdl_rpm != Rotspeed)
            {
                status = FPZ_Set_RSpeed(Rotspeed);

                if (status == enCommStatus.COMM_OK)
                {
                    qsbase._ProcStatus.cur_spdl_rpm = Rotspeed;
                }
            }

        RET:
            return status;
        }

        // スピンドルオフ
        public enCommStatus fpz_spdl_off()
        {
            // Does nothing when cur_spdl is already OFF. OFF is recorded as soon as FPZ_ROnOff
            // succeeds, before Spdl_OFF_Wait, so a failed wait still leaves OFF recorded.
            enCommStatus status = enCommStatus.COMM_OK;

            // 既にオフだったら何もしない
            if (qsbase._ProcStatus.cur_spdl != Spindle.OFF)
            {
                status = FPZ_ROnOff(Spindle.OFF); if (status != enCommStatus.COMM_OK) goto RET;
                qsbase._ProcStatus.cur_spdl = Spindle.OFF;
                status = FPZ_Wait(qsbase.Spdl_OFF_Wait);
            }
        RET:
            return status;
        }

        // スピンドルオン
        public enCommStatus fpz_spdl_on(int RotSpeed)
        {
            // If cur_spdl is already ON, the method returns COMM_OK without sending anything.
            // Otherwise it sets the speed, starts the spindle and records ON before Spdl_ON_Wait,
            // and each failure returns at once.
            enCommStatus status = enCommStatus.COMM_OK;
            // 既にオンだったら回転数だけ設定
            if (qsbase._ProcStatus.cur_spdl != Spindle.ON)
            {
                status = fpz_rot_speed(RotSpeed);
                if (status != enCommStatus.COMM_OK) goto RET;    // 回転数
                status = FPZ_ROnOff(Spindle.ON);
                if (status != enCommStatus.COMM_OK) goto RET;
                qsbase._ProcStatus.cur_spdl = Spindle.ON;
                status = FPZ_Wait(qsbase.Spdl_ON_Wait);
            }

        RET:
            return status;
        }

        // ディスペンス
        public enCommStatus fpz_prc_dspns(int stime, int etime, int count)
        {
            // Runs only when SolderOption is nonzero; otherwise it returns COMM_OK. After an
            // initial wait of stime, whose status is not kept, each of count cycles dispenses with
            // qsbase.WDog, sends the program-wait command and waits etime. A failed dispense or
            // program-wait send ends the loop, and a count of 0 or less leaves only the initial
            // wait.
            enCommStatus status = enCommStatus.COMM_OK;

            if (qsbase.SolderOption != 0)
            {
                FPZ_Wait(stime);
                for (int i = 0; i < count; i++)
                {
                    status = FPZ_Dspns(qsbase.WDog);
                    if (status != enCommStatus.COMM_OK)
                    {
                        break;
                    }
                    status = FPZ_Send_PEND();
                    if (status != enCommStatus.COMM_OK)
                    {
                        break;
                    }
                    status = FPZ_Wait(etime);
                }
            }

            return status;
        }
        // ドリル
        public enCommStatus fpz_proc_doril()
        {
            // One drill stroke: down to ZPOS2, wait mil_bfr plus DrilWait, up to ZPOS1 on the
            // listed types (ZPOS0 on others), then wait mil_aftr. Each step runs only if the one
            // before it succeeded, and the first failure is returned. The spindle itself is not
            // turned on or off here.
            enCommStatus status = enCommStatus.COMM_OK;
            status = fpz_spdl_down(ZPosition.ZPOS2);                                                                    //下降
            if (status == enCommStatus.COMM_OK)
            {
                status = FPZ_Wait(qsbase.machincnd.mil_bfr + qsbase._ProcSetting.DrilWait);
                if (status == enCommStatus.COMM_OK)
                {
                    if (qsbase.MachinType == Proc.enMachinType.FPZ
                        || qsbase.MachinType == Proc.enMachinType.FPST
                        || qsbase.MachinType == Proc.enMachinType.SPRT
                        || qsbase.MachinType == Proc.enMachinType.CAMTP
                        || qsbase.MachinType == Proc.enMachinType.DFM300
                        || qsbase.MachinType == Proc.enMachinType.FPTB
                        || qsbase.MachinType == Proc.enMachinType.FPAT
                        )
                    {
                        status = fpz_spdl_up(ZPosition.ZPOS1);                                                          //上昇
                    }
                    else
                    {
                        status = fpz_spdl_up(ZPosition.ZPOS0);
                    }
                    if (status == enCommStatus.COMM_OK)
                    {
                        status = FPZ_Wait(qsbase.machincnd.mil_aftr);
                    }
                }
            }
            return status;
        }
        //////////////////////////////////////////////////////////////
        // 円弧補完件アクチュエータ

        // 円弧補完
        public enCommStatus fpz_circle_move(PointDbl pc, double r,
                 double sa, double ea, int cwflag,/*1:CW,0:CCW*/
                 ref PointDbl CurPos)
        {
            // Moves along an arc of radius r about pc from angle sa to ea in degrees, updating
            // CurPos. With cir_kako 0 and CirCommand CIR it uses the machine's circle command;
            // otherwise it approximates the arc with fpz_line_move segments. The circle flag is
            // set before either path and cleared at RET.
            enCommStatus status = enCommStatus.COMM_OK;
            PointDbl sp, ep;
            double ang, tha, len, endLen;
            PointDbl wpos, epos, cpos; PointInt CenterPos, EndPos;
            double len1;
            //遷移図から
            PointDbl tpos;
            PointInt tmp;

            // A radius that converts to 0 X pulses gives no motion. It jumps to RET, which still
            // logs and clears the circle flag, and returns COMM_OK.
            tpos.x = r; tpos.y = 0;
            qsbase.cord_to_pulse(tpos, out tmp);

            // （0,0）なら領域外
            if (tmp.x == 0) goto RET;

            if (qsbase.LogFlag != 0)
            {
                Cam.LogWriteLine(string.Format("Circle Start (CX={0}, CY={1}, R={2}, S={3}, E={4})", pc.x, pc.y, r, sa, ea));
            }

            // 円弧補完開始
            status = FPZ_CirFlag(1);                                                          // 円弧補完フラグ設定
            // If the flag cannot be set, the method returns at once without clearing it.
            if (status != enCommStatus.COMM_OK)                                               // NG
            {
                return status;
            }

            if ((qsbase.machincnd.cir_kako == 0) && // スタート点へ初めは移動する
                (qsbase.CirCommand == (int)Lcmd.CIR))
            {
                // スタート点に移動
                sp.x = pc.x + (Cal.cosd(sa) * r);
                sp.y = pc.y + (Cal.sind(sa) * r);
                CalCorPnt(sp, out sp);

                //1以下円弧だったら直線にする
                len1 = ((2.0 * Math.PI) * r) * Cal.ABS(ea - sa) / 360.0;
                // len1 is the arc length 2πr·|ea-sa|/360; for example, r 10 with a 90° sweep gives
                // about 15.71. An arc shorter than twice the X step resolution skips the move to
                // the start point and, unless it is a full circle, the circle command, so the
                // final line move reaches the end.
                if (len1 >= qsbase.stp_resolution.x * 2)
                {
                    // スタート点に移動
                    status = fpz_line_move(sp, ref CurPos);
                    if (status != enCommStatus.COMM_OK) goto RET;
                }

                // ep holds the corrected centre for a moment, before it is reused for the end
                // point.
                CalCorPnt(pc, out ep);
                // cpos is the centre relative to the current position and ends up in CenterPos.
                // epos is the end point relative to the current position and ends up in EndPos.
                // FPZ_CircleMove takes the end point first, then the centre.
                cpos.x = ep.x - CurPos.x; cpos.y = ep.y - CurPos.y;

                // エンド点
                ep.x = pc.x + (Cal.cosd(ea) * r);
                ep.y = pc.y + (Cal.sind(ea) * r);
                CalCorPnt(ep, out ep);
                epos.x = ep.x - CurPos.x; epos.y = ep.y - CurPos.y;

                // 機械座標に変換
                qsbase.ProcToMachin(cpos, out wpos);
                qsbase.ProcToMachin(epos, out epos);
                // Both relative vectors go through ProcToMachin before pulse conversion, so centre
                // and end receive the same axis mapping.
                qsbase.cord_to_pulse(wpos, out CenterPos);
                qsbase.cord_to_pulse(epos, out EndPos);

                // 回転方向の先読みも必要
                if (Cal.ABS(ea - sa) >= 359.99995)
                {
                    // A sweep of 359.99995° or more is a full circle: the end offset is zero, so
                    // the machine returns to its start point.
                    EndPos.x = 0; EndPos.y = 0;
                    status = FPZ_CircleMove(cwflag, EndPos, CenterPos);
                }
                else
                {
                    // Outside the full-circle case, a zero end offset sends no circle command.
                    if ((EndPos.x != 0) || (EndPos.y != 0))
                    {
                        //1以下円弧だったら直線にする
                        len1 = ((2.0 * Math.PI) * r) * Cal.ABS(ea - sa) / 360.0;
                        if (len1 >= qsbase.stp_resolution.x * 2)
                        {
                            status = FPZ_CircleMove(cwflag, EndPos, CenterPos);
                        }
                    }
                }
                if (status == enCommStatus.COMM_OK)
                {
                    // 現在位置を取得
                    qsbase.get_cur_pos(out CurPos);
                    // After the circle command the position is reread from qsbase. A line move
                    // then goes to the computed end point, covering any remainder or a skipped
                    // short arc, and its status is not kept.
                    fpz_line_move(ep, ref CurPos);
                }
            }
            else
            {
                // シリンドラ角度
                tha = 45.0;
                // tha is the angular step between segments: 45° by default, or Cir_Length/r in
                // degrees when cir_kako is 0, capped at 45. Example: Cir_Length 1 with r 10 gives
                // 0.1 rad, about 5.73°.
                if (qsbase.machincnd.cir_kako == 0)
                {
                    tha = qsbase.Cir_Length / r * (180.0 / Math.PI);
                    if (tha > 45.0) tha = 45.0;
                }

                // Vertices sit at radius r/cos(tha/2), the circumradius of a polygon whose sides
                // touch the circle of radius r at multiples of tha. Example: tha 45 gives about
                // 1.082·r.
                len = r / Cal.cosd(tha / 2.0);

                ang = Cal.ABS(ea - sa) - 360.0;
                endLen = r;

                // A sweep within 0.01° of 360 is a full circle. It is redone counter-clockwise
                // from tha/2 to 360+tha/2 at radius len, starting with a move to that first
                // vertex, so the path closes on a vertex.
                if ((-0.01 <= ang) && (ang <= 0.01))
                {    // ちょうど同じ
                    endLen = len;
                    sa = tha / 2.0;
                    ea = 360.0 + sa;
                    cwflag = 0;
                    // スタート点に移動
                    sp.x = pc.x + (Cal.cosd(sa) * len);
                    sp.y = pc.y + (Cal.sind(sa) * len);
                    CalCorPnt(sp, out sp);
                    status = fpz_line_move(sp, ref CurPos); if (status != enCommStatus.COMM_OK) goto RET;
                }

                // 中間点
                if (cwflag == 0)
                { // 反時計回りは大きく
                    // The first counter-clockwise vertex is the next odd multiple of tha/2 above
                    // sa. Example: tha 45, sa 10 gives (int)(32.5/45) = 0, so ang is 45-22.5 =
                    // 22.5, and vertices follow at 67.5, 112.5 and so on while below ea. The next
                    // line adjusts ang when it lands more than one step away from sa or below it.
                    ang = ((int)((sa + (tha / 2.0)) / tha) + 1) * tha - (tha / 2.0);
                    if (Cal.ABS(ang - sa) > tha) ang -= tha; if (ang < sa) ang += tha;
                    for (; ang < ea; ang += tha)
                    {
                        ep.x = pc.x + (Cal.cosd(ang) * len);
                        ep.y = pc.y + (Cal.sind(ang) * len);
                        CalCorPnt(ep, out ep);
                        status = fpz_line_move(ep, ref CurPos); if (status != enCommStatus.COMM_OK) goto RET;
                    }
                }
                else
                            { // 時計回りは小さく
                    // Clockwise mirrors this with the first vertex at or below sa. Example: tha
                    // 45, sa 100 gives (int)(122.5/45) = 2, so ang is 90-22.5 = 67.5, then 22.5,
                    // -22.5 and so on while above ea.
                    ang = (int)((sa + (tha / 2.0)) / tha) * tha - (tha / 2.0);
                    if (Cal.ABS(ang - sa) > tha) ang += tha; if (ang > sa) ang -= tha;
                    for (; ang > ea; ang -= tha)
                    {
                        ep.x = pc.x + (Cal.cosd(ang) * len);
                        ep.y = pc.y + (Cal.sind(ang) * len);
                        CalCorPnt(ep, out ep);
                        status = fpz_line_move(ep, ref CurPos); if (status != enCommStatus.COMM_OK) goto RET;
                    }
                }
                // 終点
                ep.x = pc.x + (Cal.cosd(ea) * endLen);
                // The last segment ends at ea on radius r, or on radius len for a full circle so
                // that it lands on the starting vertex. Example: tha 45 gives ea 382.5, the same
                // point as 22.5.
                ep.y = pc.y + (Cal.sind(ea) * endLen);
                CalCorPnt(ep, out ep);
                status = fpz_line_move(ep, ref CurPos);
            }
        // Every exit after the flag is set passes here, so the end is logged and the flag cleared;
        // the early return after a failed flag set does not.
        RET:
            if (qsbase.LogFlag != 0) Cam.LogWriteLine("Circle End");

            FPZ_CirFlag(0);                                     // 円弧補完終了
            return status;
        }

        // 直線補間
        public enCommStatus fpz_line_move(PointDbl TargetPos, ref PointDbl CurPos)
        {
            // Moves by TargetPos minus CurPos, mapped to machine axes and then to pulses, as one
            // relative XY command. A difference under one pulse on both axes sends nothing and
            // leaves CurPos unchanged. After a successful move CurPos is reread with
            // qsbase.get_cur_pos instead of being set to TargetPos.
            PointDbl tpos;
            PointInt tmp;
            enCommStatus status = enCommStatus.COMM_OK;

            tpos.x = TargetPos.x - CurPos.x;
            tpos.y = TargetPos.y - CurPos.y;

            // 先に制限を入れます
            qsbase.ProcToMachin(tpos, out tpos);

            // リミットチェック
            status = fpz_move_chk(tpos);
            // When the limit check fails, the limit warning is shown and that status returned
            // without moving.
            if (status != enCommStatus.COMM_OK)
            {
                fpz_limit_err(status);
            }
            else
            {
                // パルスに変換する
                qsbase.cord_to_pulse(tpos, out tmp);

                // 移動
                if (tmp.x != 0 || tmp.y != 0)
                {
                    if (status == enCommStatus.COMM_OK)                          // xy移動
                    {
                        if (tmp.x != 0 || tmp.y != 0)
                        {
                            status = FPZ_XYMove(tmp.x, tmp.y);
                        }
                    }

                    if (status == enCommStatus.COMM_OK)
                    {
                        // 移動できたので座標を収めておく
                        qsbase.get_cur_pos(out CurPos);
                    }
                }
            }

            return status;
        }

        // 現在位置以降の移動量（X,Y）を計算してから絶対値移動を行う
        public enCommStatus fpz_move_ABS(PointDbl TargetPos, PointDbl offset, ref PointDbl CurPos)
        {
            // Moves to TargetPos, given in the same coordinates as home1_ABS, plus offset, using
            // one absolute command. The home point (plus SimCorrection under camera simulation)
            // and the work-relative target go through ProcToMachin separately, their sum must not
            // be negative, and both pulse values are sent. CurPos is reread whenever the checks
            // pass, whether or not a command was sent.
            enCommStatus status = enCommStatus.COMM_OK;
            PointDbl HomePos, tpos, absPos, incPos;
            PointInt diffPulse, absPulse, incPulse;
            // 座標補正
            if (qsbase._CameraInfo.Simulation)
            {
                HomePos.x = qsbase._HomePosition.home1_ABS.x + qsbase._CameraInfo.SimCorrection.x;
                HomePos.y = qsbase._HomePosition.home1_ABS.y + qsbase._CameraInfo.SimCorrection.y;
            }
            else
            {
                HomePos.x = qsbase._HomePosition.home1_ABS.x;
                HomePos.y = qsbase._HomePosition.home1_ABS.y;
            }

            // ワーク座標系で指定します
            tpos.x = TargetPos.x - qsbase._HomePosition.home1_ABS.x + offset.x;
            // Example: home1_ABS (50, 30), TargetPos (70, 40) and offset (1, 0) give a work target
            // of (21, 10). SimCorrection is not subtracted here; it is only added to HomePos.
            tpos.y = TargetPos.y - qsbase._HomePosition.home1_ABS.y + offset.y;

            Cam.LogWriteLine("fpz_move_ABS" + string.Format("TargetPos x:{0} y:{1} offset x:{2} y:{3}", TargetPos.x, TargetPos.y, offset.x, offset.y));
            Cam.LogWriteLine("fpz_move_ABS" + string.Format("AfterCorPos x:{0} y:{1} wkoffset x:{2} y:{3}", HomePos.x, HomePos.y, tpos.x, tpos.y));

            // 先に座標反転・入れ替え設定を行います。
            qsbase.ProcToMachin(HomePos, out absPos);
            qsbase.ProcToMachin(tpos, out incPos);

            Cam.LogWriteLine("fpz_move_ABS" + string.Format("abspos x:{0} y:{1} incpos x:{2} y:{3}", absPos.x, absPos.y, incPos.x, incPos.y));

            // 絶対座標で移動します。
            tpos.x = absPos.x + incPos.x;
            tpos.y = absPos.y + incPos.y;

            // リミットチェック
            status = fpz_move_chk(tpos);
            if (status != enCommStatus.COMM_OK)
            {
                fpz_limit_err(status);
            }
            else
            {
                Cam.LogWriteLine("fpz_move_ABS" + string.Format("workpos x:{0} y:{1}", tpos.x, tpos.y));

                // Negative absolute machine coordinates are not sent. A limit message is shown
                // instead and COMM_NG is returned.
                if (tpos.x < 0 || tpos.y < 0)
                {
                    status = enCommStatus.COMM_NG;
                    fpz_limit_err(status);
                }
                else
                {
                    // パルスに変換する
                    qsbase.cord_to_pulse(absPos, out absPulse);
                    qsbase.cord_to_pulse(incPos, out incPulse);

                    // 現在位置とCOMMAND値から差分値を計算して入力
                    diffPulse.x = incPulse.x - qsbase._ProcStatus.cur_pulse.x;
                    // The move is skipped when incPulse equals the recorded cur_pulse on both
                    // axes.
                    diffPulse.y = incPulse.y - qsbase._ProcStatus.cur_pulse.y;

                    // 移動
                    if (status == enCommStatus.COMM_OK)                          // ABS移動
                    {
                        if (diffPulse.x != 0 || diffPulse.y != 0)
                        {
                            // FPZ_XY_ABS receives the home position and the work target as
                            // separate pulse values, not their sum.
                            status = FPZ_XY_ABS(absPulse, incPulse);
                        }
                    }
                    // 移動できたので座標を収めておく
                    qsbase.get_cur_pos(out CurPos);
                }
            }

            return status;
        }

        // ATC
        public enCommStatus fpz_tool_chg(int atcno)
        {
            // Changes tools only on FPZ, DFM300 and FPAT; other types return COMM_OK. An active
            // interlock returns COMM_NG without a message, a number outside ATCMinMax warns and
            // returns COMM_NG, and the current tool returns COMM_OK with nothing sent.
            enCommStatus status = enCommStatus.COMM_OK;
            if (qsbase.MachinType == Proc.enMachinType.FPZ
                || qsbase.MachinType == Proc.enMachinType.DFM300
                || qsbase.MachinType == Proc.enMachinType.FPAT
                )
            {
                if (FPZ_InterLock() == 1)
                {
                    status = enCommStatus.COMM_NG;
                    goto RET;
                }

                if ((atcno < qsbase.ATCMinMax.min) || (atcno > qsbase.ATCMinMax.max))
                {
                    MessageBox.Show(qsmsg.Message(qsmsg.enMsg.FPZ_ERR_TOOLNO),
                        qsmsg.Message(qsmsg.enMsg.WARNING),
                        MessageBoxButtons.OK);
                    //HXDA1.0-023対応済
                    status = enCommStatus.COMM_NG;
                    goto RET;
                }

                if (atcno != qsbase._ProcStatus.CurrentATC)
                {
                    // The spindle is stopped and the XY speed set to move_speed before the change;
                    // each step aborts on failure.
                    if (qsbase._ProcStatus.cur_spdl != Spindle.OFF)
                    {
                        // スピンドルオフ
                        status = fpz_spdl_off(); if (status != enCommStatus.COMM_OK) goto RET;
                    }

                    //移動速度に変更
                    status = fpz_move_speed(qsbase._ProcSetting.move_speed); if (status != enCommStatus.COMM_OK) goto RET;
                    // チャンジャーON、センサーチェック、動作実行、チャンジャーOFF
                    status = FPZ_ToolChange(qsbase._ProcStatus.CurrentATC, atcno);
                    if (status != enCommStatus.COMM_OK)
                    {
                        // -1 marks the current tool as unknown, so a later request for any valid
                        // number differs from it and the change is tried again, with
                        // FPZ_ToolChange receiving -1 as the current tool.
                        qsbase._ProcStatus.CurrentATC = -1;
                    }
                    else
                    {
                        qsbase._ProcStatus.CurrentATC = atcno;
                    }
                }
            }
        RET:
            return status;
        }

        // 移動速度変更
        public enCommStatus fpz_move_speed(double speed)
        {
            // Clamps speed into SpeedMinMax, then sends it only when Cal.ZERO does not treat its
            // difference from the cached Cur_Speed as zero. The cache changes only after a
            // successful send. Example: with range 1..100, a request of 150 sends 100, and a
            // second request of 150 sends nothing.
            enCommStatus status = enCommStatus.COMM_OK;

            //qsspecValidSPEDを反映
            // XYスピードMINMax補正
            if (speed < qsbase._ProcSpecification.SpeedMinMax.min)
            {
                speed = qsbase._ProcSpecification.SpeedMinMax.min;
            }
            else if (speed > qsbase._ProcSpecification.SpeedMinMax.max)
            {
                speed = qsbase._ProcSpecification.SpeedMinMax.max;
            }

            // 変化した時のみ送る
            if (Cal.ZERO(qsbase._ProcStatus.Cur_Speed - speed) == false)
            {
                status = FPZ_Set_XYSpeed(speed);
                if (status == enCommStatus.COMM_OK)
                {
                    qsbase._ProcStatus.Cur_Speed = speed;
                }
            }
        RET:
            return status;
        }

        // ZSPEED
        public enCommStatus fpz_Z_speed(int ZposNo, double speed)
        {
            // On FPNT nothing is sent and COMM_OK is returned. Other types clamp the speed to the
            // same SpeedMinMax used for XY and always send it, with no caching.
            enCommStatus status = enCommStatus.COMM_OK;
            if (qsbase.MachinType == Proc.enMachinType.FPNT)
            {
                // ていうことで終わり
            }
            else
            {
                // Z軸スピードMINMax実態化
                if (speed < qsbase._ProcSpecification.SpeedMinMax.min)
                {
                    speed = qsbase._ProcSpecification.SpeedMinMax.min;
                }
                else if (speed > qsbase._ProcSpecification.SpeedMinMax.max)
                {
                    speed = qsbase._ProcSpecification.SpeedMinMax.max;
                }

                status = FPZ_Set_ZSpeed(ZposNo, speed);
            }
            return status;
        }

        // 移動制限チェック
        protected enCommStatus fpz_move_chk(PointDbl targetpos)
        {
            enCommStatus status = enCommStatus.COMM_OK;
            return status;
        }

        public void fpz_limit_err(enCommStatus status)
        {
            // Shows the limit warning and waits for OK; the message is the same whatever status is
            // passed in.
            MessageBox.Show(
                qsmsg.Message(qsmsg.enMsg.QS_MSG_LIMIT01),
                qsmsg.Message(qsmsg.enMsg.WARNING),
                MessageBoxButtons.OK);
        }

        // 機械原点復帰=====WaitでﾘﾀｰﾝNGを返却する=====
        public enCommStatus fpz_Org_Return()
        {
            // Homes X and Y, then sets the recorded position without reading it back: the origin
            // is -home1_ABS in work coordinates, less SimCorrection under camera simulation, and
            // cur_pulse is derived from that. Z is recorded as ZPOS0 although no Z command is
            // sent. A failed origin command returns before any recorded state changes.
            enCommStatus status = enCommStatus.COMM_OK;

            //XY軸
            //Tableからの指令はPulsエラーのためZERO指令します
            status = FPZ_XYOrigin(3);
            if (status != enCommStatus.COMM_OK) goto RET;
            status = FPZ_XYOrigin(0);
            if (status != enCommStatus.COMM_OK) goto RET;

            // Example: home1_ABS (50, 30) places the machine origin at (-50, -30).
            qsbase._ProcStatus.cur_pos.x = -qsbase._HomePosition.home1_ABS.x;
            qsbase._ProcStatus.cur_pos.y = -qsbase._HomePosition.home1_ABS.y;

            // 座標補正
            if (qsbase._CameraInfo.Simulation)
            {
                qsbase._ProcStatus.cur_pos.x = qsbase._ProcStatus.cur_pos.x - qsbase._CameraInfo.SimCorrection.x;
                qsbase._ProcStatus.cur_pos.y = qsbase._ProcStatus.cur_pos.y - qsbase._CameraInfo.SimCorrection.y;
            }

            qsbase.set_cur_pulse(qsbase._ProcStatus.cur_pos);
            qsbase._ProcStatus.cur_CorPul.x = 0;
            qsbase._ProcStatus.cur_CorPul.y = 0;
            //---

            //Z軸
            qsbase._ProcStatus.cur_up_down = ZPosition.ZPOS0;

            //XYスピード
            status = fpz_move_speed(qsbase._ProcSetting.move_speed);

        // move_speed is sent only if it differs from the cached Cur_Speed, which homing does not
        // reset.
        RET:
            return status;
        }

        // ESC指令発行
        public enCommStatus fpz_ESC()
        {
            enCommStatus status = enCommStatus.COMM_OK;
            status = FPZ_Send_ESC();
            return status;
        }

        // プログラム受付中
        public enCommStatus fpz_PEND()
        {
            enCommStatus status = enCommStatus.COMM_OK;
            status = FPZ_Send_PEND();       // プログラム受付中
            return status;
        }

        // プログラムロード
        protected enCommStatus fpz_ProgramLoad(int iAction, int iProgNo)
        {
            enCommStatus status = enCommStatus.COMM_OK;
            status = FPZ_Download(iAction, iProgNo);
            // CurLoadFlag takes iAction whether or not the download succeeded, and
            // fpz_machin_close reads it.
            CurLoadFlag = iAction;
            return status;
        }

        // JOG速度
        protected enCommStatus fpz_JogSpeed()
        {
            enCommStatus status = enCommStatus.COMM_OK;
            // X and Y receive 100 and Z receives 20. Axes are set in this order, and the first
            // failure stops the rest.
            int[] jSp = { 100, 100, 20 };
            string[] jogDr = { "X", "Y", "Z" };
            for (int index = 0; index < jSp.Length; index++)
            {
                status = FPZ_SetJOGSpeed(jogDr[index], jSp[index]);
                if (status != enCommStatus.COMM_OK)
                {
                    break;
                }
            }
            return status;
        }

        // ビット寿命
        protected enCommStatus fpz_SetBitInfo(int iLimit, int iShiftCnt, int iShiftPulse)
        {
            enCommStatus status = enCommStatus.COMM_OK;

            status = FPZ_SetBitLife(iLimit);
            if (status != enCommStatus.COMM_OK) return status;

            // The shift values are sent only after the life limit has been accepted.
            status = FPZ_SetBitShift(iShiftCnt, iShiftPulse);

            return status;
        }

        // プロセスモード
        public enCommStatus fpz_ProcMode(int iProc)
        {
            enCommStatus status = enCommStatus.COMM_OK;

            status = FPZ_SetProcMode(iProc);
            // CurProcMode records iProc even when the command fails.
            CurProcMode = iProc;

            return status;
        }

        // 現在位置リード
        protected enCommStatus fpz_CurrentPos()
        {
            enCommStatus status = enCommStatus.COMM_OK;
            status = FPZ_Current_Read();
            return status;
        }

        // 加工マスター原点
        protected enCommStatus fpz_ProcOrg(double dPox, double dPoy)
        {
            enCommStatus status = enCommStatus.COMM_OK;
            PointDbl procpos, MachinPos;
            PointInt newpos;
            // CWモードでは必要
            procpos.x = dPox; procpos.y = dPoy;

            // As in fpz_line_move, the point goes through ProcToMachin before pulse conversion.
            qsbase.ProcToMachin(procpos, out MachinPos);
            qsbase.cord_to_pulse(MachinPos, out newpos);
            // 加工マスター原点
            status = FPZ_Set_ProcOrg(newpos.x, newpos.y);

            return status;
        }

        // プロセスカウンタのリセット
        protected void fpz_ClearProcCounter()
        {
            FPZ_Clear_ProcCounter();
        }

        // プロセスカウンタ数取得
        protected int fpz_GetProcCounter()
        {
            return FPZ_Get_ProcCounter();
        }

        // U原点 AutoBlade(Upper)用の関数
        protected enCommStatus fpz_U_Origin()
        {
            // Runs only when HeadOption is 1. After U is homed, U_Current is reset to 0 and the
            // axis is moved to U_0_Offset, so the resting position includes that offset.
            enCommStatus status = enCommStatus.COMM_OK;

            // Configで無効になっていたら何もしない
            if (qsbase._AutoBlade.HeadOption != 1)
            {
                return status;
            }

            status = FPZ_UOrigin();
            if (status == enCommStatus.COMM_OK)
            {
                // 現在位置は現在の原点 + オフセット
                qsbase._AutoBlade.U_Current = 0;
                status = fpz_U_ABSMove(0, qsbase._AutoBlade.U_0_Offset);
            }
            return status;
        }
        // U軸オフセット(Upper)
        protected enCommStatus fpz_U_ABSMove(double U_Pos, double Offset)
        {
            double tmp;
            int u_pulse;
            enCommStatus status = enCommStatus.COMM_OK;

            // Configで無効になっていたら何もしない
            if (qsbase._AutoBlade.HeadOption != 1)
            {
                return status;
            }
            //

            // 前インデックスへ移動
            tmp = U_Pos + Offset;
            // A target below zero shows the limit warning and sends nothing, and U_Current changes
            // only after FPZ_U_ABS succeeds. Example: U_Pos 2.0 with Offset -0.5 moves to 1.5.
            if (tmp < 0)
            {
                // リミットエラー
                fpz_limit_err(status);
            }
            else
            {
                U_to_pulse(tmp, out u_pulse);

                status = FPZ_U_ABS(u_pulse);
                if (status == enCommStatus.COMM_OK)
                {
                    qsbase._AutoBlade.U_Current = tmp;
                }
            }
            return status;
        }

        // ジョブの開始
        public enCommStatus fpz_Job_Start()
        {
            // These wrappers pass straight to the base job, buzzer and DIO commands;
            // fpz_machin_open and fpz_machin_close use the job and DIO ones for the SPRTDENSO and
            // FPSTDENKA options.
            return FPZ_JobStart();
        }
        // ジョブの終了
        public enCommStatus fpz_Job_End(int iBuzzerTime)
        {
            return FPZ_JobEnd(iBuzzerTime);
        }
        // ジョブのリセット
        public enCommStatus fpz_Job_Reset()
        {
            return FPZ_JobReset();
        }
        // ブザー時間の設定
        public enCommStatus fpz_Buzzer_Time(int iBuzzerTime)
        {
            return FPZ_BuzzerTime(iBuzzerTime);
        }
        // DIO 1=Bazz,2=MianLock
        public enCommStatus fpz_DIO_Ctrl(int iNumber, int iCtrl)
        {
            return FPZ_DIO(iNumber, iCtrl);
        }
        // 下降速度変更
        // 2 = 通常
        protected enCommStatus fpz_Down_Mode(int iCtrl)
        {
            return FPZ_DownMode(iCtrl);
        }
        // エアーブロー
        protected enCommStatus fpz_Air_Out(int iCtrl)
        {
            return FPZ_AirOut(iCtrl);
        }

        // FPZ用に片足対応の表面検出
        protected enCommStatus fpz_Check_Surface(ref double Surface_Pos)
        {
            // Lowers to ZPOS1, measures into Surface_Pos, then raises to ZPOS0. A failure stops at
            // that step, leaving the head at the height reached. On FPNT the ZPOS1 request does
            // not move the head.
            enCommStatus status = enCommStatus.COMM_OK;
            status = fpz_spdl_down(ZPosition.ZPOS1);
            if (status != enCommStatus.COMM_OK)
            {
                return status;
            }

            status = FPZ_CheckSurface(ref Surface_Pos);
            if (status != enCommStatus.COMM_OK)
            {
                return status;
            }

            status = fpz_spdl_up(ZPosition.ZPOS0);
            return status;
        }

        // FPTBユーティリティ処理用(ファイルリード処理用)↓///
        public enCommStatus initial_read(ref List<string> strInitialList)
        {
            // Reads machine memory from its top into strInitialList with carriage returns removed,
            // at most 300 lines, stopping after the "EOF" line, which stays in the list. The list
            // is cleared first, so a failed rewind leaves it empty.
            enCommStatus status = enCommStatus.COMM_OK;
            int index;
            string strTmp;

            strInitialList.Clear();

            status = FPZ_MEM_TOF();

            for (index = 0; index < 300; index++)
            {
                // A line from a failed read is already in the list when this check stops the loop.
                if (status != enCommStatus.COMM_OK) break;

                status = FPZ_MEM_Read(out strTmp);
                strInitialList.Add(strTmp.Replace("\r", ""));
                if (strTmp.Replace("\r", "") == "EOF")
                {
                    break;
                }
            }

            return status;
        }
        // FPTBユーティリティ処理用(ファイルライト処理用)↓///
        public enCommStatus initial_write(ref List<string> strInitialList)
        {
            // Clears machine memory, rewinds it, then writes each list entry in order and stops at
            // the first failure. If the clear or the rewind fails, no write is attempted.
            enCommStatus status = enCommStatus.COMM_OK;
            int index;

            status = FPZ_MEM_Clear();
            if (status == enCommStatus.COMM_OK)
            {
                status = FPZ_MEM_TOF();
            }

            for (index = 0; index < strInitialList.Count; index++)
            {
                if (status != enCommStatus.COMM_OK) break;

                status = FPZ_MEM_Write(strInitialList[index]);
            }

            return status;
        }

        // コマンド送信(back=ret from dll)
        public enCommStatus execute_command(string strCommand, out string strResponse)
        {
            // Sends a device command and collects its reply, mapping the result through FPZ_Error.
            // The command is upper-cased first and must keep its trailing carriage return to match
            // the cases below.
            strResponse = string.Empty;
            strCommand = strCommand.ToUpper();

            if (qsbase.LogFlag != 0)
            {
                Cam.LogWriteLine(strCommand);
            }

            enStatus status = Dev_Send_CMD(strCommand);
            if (status == enStatus.RS_OK)
            {
                // IR, NS, RP and VR replies come from Dev_Post_CMD, and the C reply from
                // Dev_Get(1). For any other command its own reply is not read; "C\r" is sent
                // instead and strResponse receives that answer. If the first send fails,
                // strResponse stays empty.
                switch (strCommand)
                {
                    case "IR\r":
                    case "NS\r":
                    case "RP\r":
                    case "VR\r":
                        // 結果を受け取る
                        status = Dev_Post_CMD(out strResponse);
                        break;
                    case "C\r":
                        // 結果を受け取る
                        status = Dev_Get(1, out strResponse);
                        break;
                    default:
                        // 詳細エラー表示
                        if (qsbase.LogFlag != 0)
                        {
                            Cam.LogWriteLine("C\r");
                        }

                        // 詳細エラー表示
                        status = Dev_Send_CMD("C\r");
                        if (status == enStatus.RS_OK)
                        {
                            // 結果を受け取る
                            status = Dev_Get(1, out strResponse);
                        }
                        break;
                }
            }
            return FPZ_Error(status);
        }
    }
}
