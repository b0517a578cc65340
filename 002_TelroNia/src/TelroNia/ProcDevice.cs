/*
 * Routes machine operations through a single ProcDeviceCommon instance, choosing the path from the
 * shared qsbase.MachinType. The FPZ-family types call the matching fpz_ method, and the other
 * types fall through with COMM_OK and no device call. Communication start and end events from the
 * device layer are raised again with this object as sender. The Z-depth helpers turn board
 * geometry (ZPosTbl[0], rthck, sute_atu, ProcDeep) into pulse values, clamp them against the soft
 * limit with a message box, and write ZPOS1/ZPOS2 to the device. step_doril calls these helpers in
 * a loop around drill commands. The job, buzzer and DIO methods act only when qsbase.OptionNo
 * matches SPRTDENSO or FPSTDENKA.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace TelroNia
{
	class ProcDevice
	{
		/// <summary>
		/// Creates the one device layer used by every method and subscribes to its events before
		/// any call can be made, so events from the first communication are forwarded.
		/// </summary>
		public ProcDevice()
		{
			_ProcDevice = new ProcDeviceCommon();
			// コンストラクタで通信開始、終了イベントハンドラの追加を行なう
			_ProcDevice.CommunicationStart += new EventHandler(CommStart);
			_ProcDevice.CommunicationEnd += new EventHandler(CommEnd);
		}

		/// <summary>
		/// The only device-layer instance. Every forwarded call and both forwarded events go
		/// through it, and it lives as long as this object.
		/// </summary>
		private ProcDeviceCommon _ProcDevice;

		/// <summary>
		/// 通信開始イベント
		/// </summary>
		internal event EventHandler CommunicationStart;
		/// <summary>
		/// 通信終了イベント
		/// </summary>
		internal event EventHandler CommunicationEnd;

		/// <summary>
		/// 通信開始イベント発生処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks></remarks>
		protected void CommStart(object sender, EventArgs e)
		{
			// Without the null check, raising with no subscribers would throw. The incoming sender
			// and e are dropped, so listeners get this ProcDevice and a new empty EventArgs.
			if ((CommunicationStart != null))
				CommunicationStart(this, new System.EventArgs());
		}

		/// <summary>
		/// 通信終了イベント発生処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks></remarks>
		protected void CommEnd(object sender, EventArgs e)
		{
			// Same forwarding as CommStart: it returns quietly when nothing is subscribed and
			// reports this object as the sender.
			if ((CommunicationEnd != null))
				CommunicationEnd(this, new System.EventArgs());
		}

		/// <summary>
		/// Passed straight to the device layer with no machine-type switch, so the answer does not
		/// depend on qsbase.MachinType.
		/// </summary>
		public bool machin_open_check()
		{
			return _ProcDevice.fpz_open_check();
		}

		/// <summary>
		/// 加工機オープン
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		public enCommStatus machin_open()
		{
			// This default is the result for every type that makes no device call, including any
			// enum value with no case. A COMM_OK from this method therefore does not prove that a
			// device was opened.
			enCommStatus result = enCommStatus.COMM_OK;

			// Only FPZ, FPNT, FPST, SPRT, CAMTP, DFM300, FPTB and FPAT open the device. Every other
			// type falls through with COMM_OK and opens nothing.
			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
					result = _ProcDevice.fpz_machin_open();
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNT:
					result = _ProcDevice.fpz_machin_open();
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPST:
					result = _ProcDevice.fpz_machin_open();
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRT:
					result = _ProcDevice.fpz_machin_open();
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTP:
					result = _ProcDevice.fpz_machin_open();
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300:
					result = _ProcDevice.fpz_machin_open();
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTB:
					result = _ProcDevice.fpz_machin_open();
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_machin_open();
					break;
			}

			return result;
		}

		/// <summary>
		/// 加工機クローズ
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		public enCommStatus machin_close()
		{
			// Closes through fpz_machin_close for the same eight types that open in machin_open.
			// All SOLDER, FP21 and FB3 types return the COMM_OK default.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_machin_close();
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}
		
		/// <summary>
		/// Not gated by machine type, unlike the motion methods, so the stop request reaches the
		/// device layer whatever qsbase.MachinType holds.
		/// </summary>
		public void EmergencyStop()
		{
			_ProcDevice.EmergencyStop();
		}

		/// <summary>
		/// Also ungated; the flag comes from the device layer for any machine type.
		/// </summary>
		public bool IsEmergencyStop()
		{
			return _ProcDevice.IsEmergencyStop();
		}

		/// <summary>
		/// スピンドル上昇
		/// </summary>
		/// <param name="Zpos"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		public enCommStatus spdl_up(ZPosition Zpos, int Force = 0)
		{
			// Force is passed through unchanged, and its default of 0 is what callers get when
			// they omit it. Types outside the FPZ family return COMM_OK without moving Z.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_spdl_up(Zpos, Force);
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// スピンドル下降
		/// </summary>
		/// <param name="Zpos"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		public enCommStatus spdl_down(ZPosition Zpos, int Force = 0)
		{
			// Mirrors spdl_up, with the same eight types forwarded and the same Force
			// pass-through, but calls fpz_spdl_down.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_spdl_down(Zpos, Force);
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// Z軸SPEED設定関数
		/// </summary>
		/// <param name="ZposNo"></param>
		/// <param name="speed"></param>
		/// <returns></returns>
		/// <remarks>スピードは、mm/secの単位を渡す</remarks>
		protected enCommStatus Z_Speed(int ZposNo, double speed)
		{
			// FPNT is left out of the forwarding set here, unlike spdl_up and spdl_down, so an
			// FPNT machine gets COMM_OK and no speed change.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_Z_speed(ZposNo, speed);
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNT:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// 処理数入力関数
		/// </summary>
		/// <param name="stime"></param>
		/// <param name="etime"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus prc_dspns(int stime, int etime, int count)
		{
			// The set forwarded here differs from most methods: FPZ is an explicit no-op and FPAT
			// has no case. Only FPNT, FPST, SPRT, CAMTP, DFM300 and FPTB reach fpz_prc_dspns.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
					result = _ProcDevice.fpz_prc_dspns(stime, etime, count);
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// スピンドル回転ＯＮ／ＯＦＦ
		/// </summary>
		/// <param name="sw"></param>
		/// <param name="RotSpeed"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		public enCommStatus spdl_OnOff(Spindle sw, int RotSpeed)
		{
			// RotSpeed is used only on the ON path. Turning the spindle off ignores it.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					// Any Spindle value other than ON takes the off path.
					if (sw == Spindle.ON)
					{
						result = _ProcDevice.fpz_spdl_on(RotSpeed);
					}
					else
					{
						result = _ProcDevice.fpz_spdl_off();
					}
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// スピンドル回転数制御
		/// </summary>
		/// <param name="RotSpeed"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus rot_Speed(int RotSpeed)
		{

			// Sets the rotation speed without switching the spindle on or off. The forwarded types
			// are the same as in spdl_OnOff.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_rot_speed(RotSpeed);
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// 加工ドリル開始
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus proc_doril()
		{

			// Sends a single drill command with no Z repeat set-up. step_doril sends the same
			// fpz_proc_doril once per repeat pass.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_proc_doril();
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// 指定工具での穴あけ開始
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus step_doril()
		{
			// FPNT is left out of the repeat loop and returns COMM_OK without drilling. Before
			// calling, ProcDeep and the Z_Rep_* values in qsbase must hold the intended depth and
			// repeat settings, because every Z target is derived from them.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:

					// DRF holds set_Proc_RepZ's answer; true means another pass follows the
					// current drill.
					bool DRF = false;
					int i = 0;

					// 1回めのドリルデータを転送
					set_Proc_RepZPOS1(1, qsbase.Z_Rep_StartOffset);
					DRF = true;
					i = 0;
					// This is the repeat drilling loop. ZPOS1 is first set from the start offset
					// (SetFlag 1). Each pass then sets ZPOS2 one step deeper and drills once. On
					// the pass that reports no more steps, ZPOS1 is restored from ZPulsTbl[1]
					// before that final drill. The drill therefore runs once per pass, including
					// the last; a pass that fails ends the loop and its status is returned.
					while (DRF)
					{
						// i starts at 1 on the first pass, so the first target is one RepOffset
						// beyond the start offset. For example, with Z_Rep_Count=3 and a depth
						// never reached, passes i=1 and 2 return true and i=3 returns false, so
						// three drill commands are sent.
						i++;
						// Repeat分の転送(指定回数で抜ける)
						DRF = set_Proc_RepZ(i, qsbase.Z_Rep_Offset, qsbase.Z_Rep_Count, qsbase.Z_Rep_StartOffset);

						// The last pass is found either by the repeat count, by reaching the
						// process depth or by a soft-limit hit inside set_Proc_RepZ. Each of these
						// ends with ZPOS1 sent from ZPulsTbl[1] via SetFlag 0.
						if (DRF == false)
						{
							set_Proc_RepZPOS1(0, qsbase.Z_Rep_StartOffset);
						}

						// The drill runs after ZPOS2 for this pass has been written. An early
						// return on failure skips the ZPOS1 restore, so ZPOS1 keeps the
						// start-offset value.
						result = _ProcDevice.fpz_proc_doril();
						if (result != enCommStatus.COMM_OK)
						{
							return result;
						}
					}
					// The loop only ends normally when the last drill succeeded, so result is
					// COMM_OK here.
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNT:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// 円補間動作
		/// </summary>
		/// <param name="pc"></param>
		/// <param name="r"></param>
		/// <param name="sa"></param>
		/// <param name="ea"></param>
		/// <param name="cwflag"></param>
		/// <param name="CurPos"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus circle_move(PointDbl pc, double r, double sa, double ea, int cwflag, PointDbl CurPos)
		{

			// Arguments are forwarded unchanged to fpz_circle_move for the eight FPZ-family types.
			// Other types return COMM_OK without moving.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_circle_move(pc, r, sa, ea, cwflag, ref CurPos);
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// 直線補間動作
		/// </summary>
		/// <param name="TargetPos"></param>
		/// <param name="CurPos"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		public enCommStatus line_move(PointDbl TargetPos, ref PointDbl CurPos)
		{
			// The device result is returned directly from inside the switch. CurPos is passed by
			// ref, so the caller's position value is the one the device layer receives and may
			// update. Types without a case reach the final COMM_OK.
			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					return _ProcDevice.fpz_line_move(TargetPos, ref CurPos);
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}
			return enCommStatus.COMM_OK;
		}

		/// <summary>
		/// Same dispatch as line_move, with the extra offset argument passed to fpz_move_ABS.
		/// </summary>
		public enCommStatus line_move_ABS(PointDbl TargetPos, PointDbl offset, ref PointDbl CurPos)
		{
			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					return _ProcDevice.fpz_move_ABS(TargetPos, offset, ref CurPos);
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}
			return enCommStatus.COMM_OK;
		}
		/// <summary>
		/// テーブル１、２の仮想ＨＯＭＥ位置絶対座標取得
		/// </summary>
		/// <param name="p1abs">テーブル1の仮想ＨＯＭＥ絶対座標</param>
		/// <param name="p2abs">テーブル2の仮想ＨＯＭＥ絶対座標</param>
		/// <remarks></remarks>
		public void CalcHomePos(out PointDbl p1abs, out PointDbl p2abs)
		{
			// TopBotom equal to 0 selects table position 1, and any other value selects 0. For
			// example, TopBotom=2 gives TablePos=0. Both out points are then filled by the device
			// layer.
			int TablePos;

			if (qsbase.TopBotom == 0) {
				TablePos = 1;
			} else {
				TablePos = 0;
			}

			_ProcDevice.CalcHomePos(TablePos, out p1abs, out p2abs);

			return;
		}

		/// <summary>
		/// テーブル移動速度指定
		/// </summary>
		/// <param name="speed"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		public enCommStatus move_speed(double speed)
		{
			// Forwarded with no machine-type switch, unlike set_mov_time, which sends the same
			// fpz_move_speed only for the FPZ-family types.
			return _ProcDevice.fpz_move_speed(speed);
		}

		/// <summary>
		/// 原点補正関数
		/// </summary>
		/// <param name="O"></param>
		/// <remarks></remarks>
		public enCommStatus FPZ_XYOrigin(int O)
		{
			// Forwarded without a machine-type check. O goes straight to the device layer.
			return _ProcDevice.FPZ_XYOrigin(O);
		}

		/// <summary>
		/// カメラＺ軸選択関数
		/// </summary>
		/// <param name="iSwitch">１：カメラ選択　０：元の状態</param>
		/// <returns>エラー情報</returns>
		/// <remarks></remarks>
		public int set_Camera_Z(int iSwitch)
		{
			// Returns the device layer's int error value rather than an enCommStatus, so callers
			// cannot compare it with COMM_OK.
			return _ProcDevice.set_Camera_Z(iSwitch);
		}

		/// <summary>
		/// ATC工具チェンジ
		/// </summary>
		/// <param name="atcno"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus tool_chg(int atcno)
		{

			// Only FPZ, DFM300 and FPAT change tools. FPNT, FPST, SPRT, CAMTP and FPTB return
			// COMM_OK without any tool change.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_tool_chg(atcno);
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNT:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPST:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRT:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTP:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTB:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}
		/// <summary>
		/// 原点復帰動作
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus Org_Return()
		{
			// For FPZ-family types the result reflects both the homing command and the wait that
			// follows it.
			enCommStatus result = enCommStatus.COMM_OK;
			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_Org_Return();
					// After homing, the code waits until the motion ends before returning; an error
					// of the homing command or of the wait is returned.
					if (result == enCommStatus.COMM_OK) result = Wait_PEND();
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					// FB3は直りが遅い為、一時待機
					Wait_PEND();
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}
			return result;
		}

		/// <summary>
		/// 制御動作中断
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus Move_Stop()
		{
			// Interrupts motion with fpz_ESC for the FPZ-family types. The others return COMM_OK
			// without a device call.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_ESC();
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// 待機動作
		/// </summary>
		/// <param name="eopf"></param>
		/// <param name="dwTime"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus Wait_Time(int eopf, int dwTime)
		{
			// Only dwTime reaches the device layer through FPZ_Wait.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.FPZ_Wait(dwTime);
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// 制御動作終了判定
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		public enCommStatus Wait_PEND()
		{

			// Public so that other code can wait for motion end. Org_Return calls it after a
			// successful homing command. Non-FPZ types return COMM_OK immediately without waiting.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_PEND();
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// 制御エラー判定ＳＷ
		/// </summary>
		/// <param name="status"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected void limit_err(enCommStatus status)
		{
			// Returns nothing, so any outcome of fpz_limit_err stays inside the device layer.
			// Types outside the FPZ family ignore the status.
			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					_ProcDevice.fpz_limit_err(status);
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}
		}

		/// <summary>
		/// 移動時間算出
		/// </summary>
		/// <param name="oder_speed">ｶﾞｰﾊﾞ移動量(μｍ)/sec</param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus set_mov_time(double oder_speed)
		{
			// Forwards oder_speed to the same fpz_move_speed that move_speed uses, but only for
			// the FPZ-family types.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPNT:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:

					result = _ProcDevice.fpz_move_speed(oder_speed);
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}
			return result;
		}

		/// <summary>
		/// 制御装置へJOB開始信号を送信する
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus Job_Start()
		{
			// Outside the two option numbers this returns COMM_OK and sends nothing. Inside, the
			// order is: wait for motion end, process mode 1, DIO 1 off, DIO 2 on, job start, wait
			// again. Each checked step that fails returns at once, so the later signals are not
			// sent.
			enCommStatus result = enCommStatus.COMM_OK;

			if (qsbase.OptionNo == Proc.SPRTDENSO || qsbase.OptionNo == Proc.FPSTDENKA)
			{

				//ﾌﾟﾛｰﾌﾞ用
				result = _ProcDevice.fpz_PEND();
				// FPZｺﾏﾝﾄﾞPEND check
				if (result != enCommStatus.COMM_OK)
				{
					// Returning here means process mode and both DIO outputs are left untouched.
					return result;
				}


				//プロセスモードを1にします(ここでJOB開始です)
				_ProcDevice.fpz_ProcMode(1);
				//リセットをOFFにします（！定義はPARMで使用）
				result = _ProcDevice.fpz_DIO_Ctrl(1, 0);

				// FPZｺﾏﾝﾄﾞPEND check
				if (result != enCommStatus.COMM_OK)
				{
					// A failed DIO 1 write stops before the LED output and the job start are sent.
					return result;
				}


				//JOB開始用パレットボタンLEDをついたままにします
				result = _ProcDevice.fpz_DIO_Ctrl(2, 1);

				// A failed DIO 2 write stops before the job start command.
				if (result != enCommStatus.COMM_OK)
				{
					return result;
				}


				//ジョブ処理開始；;作業完了時にパレットボタンを押されたら出ますので、PENDでジョブエンド通知を待ちます
				result =_ProcDevice.fpz_Job_Start();

				// When the job start command fails, the final motion-end wait is skipped.
				if (result != enCommStatus.COMM_OK)
				{
					return result;
				}



				// The method's result is this final wait's status, which covers the whole job run
				// up to its end notification.
				result = _ProcDevice.fpz_PEND();

			}
			return result;
		}

		/// <summary>
		/// 制御装置へJOB終了信号を送信する
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus Job_End()
		{

			// Gated by the same option check as Job_Start. It sets DIO 1 to 1 and DIO 2 to 0, then
			// sends the job end with qsbase.BuzzerTime, and stops at the first failing step.
			enCommStatus result = enCommStatus.COMM_OK;

			if (qsbase.OptionNo == Proc.SPRTDENSO || qsbase.OptionNo == Proc.FPSTDENKA)
			{
				//JOB開始用パレットボタンLEDをつきぱなしにする
				result = _ProcDevice.fpz_DIO_Ctrl(1, 1);


				// A failed DIO 1 write returns before DIO 2 and the job end are sent.
				if (result != enCommStatus.COMM_OK)
				{
					return result;
				}


				//Buzzer鳴動動作
				result = _ProcDevice.fpz_DIO_Ctrl(2, 0);
				// A failed DIO 2 write returns before the job end command.
				if (result != enCommStatus.COMM_OK)
				{
					return result;
				}


				//Jobエンド信号送り；;引数はBuzzerが鳴る時間
				result = _ProcDevice.fpz_Job_End(qsbase.BuzzerTime);


			}
			// Outside the two option numbers this stays COMM_OK; otherwise it is fpz_Job_End's
			// status.
			return result;
		}

		/// <summary>
		/// 制御装置へJOBRESET信号を送信する
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus Job_Reset()
		{

			// Same DIO 1 and DIO 2 steps and early returns as Job_End. Only the final call
			// differs, fpz_Job_Reset, which takes no buzzer time.
			enCommStatus result = enCommStatus.COMM_OK;

			if (qsbase.OptionNo == Proc.SPRTDENSO || qsbase.OptionNo == Proc.FPSTDENKA)
			{
				// JOB開始用パレットボタンLEDをつきぱなしにする
				result = _ProcDevice.fpz_DIO_Ctrl(1, 1);


				if (result != enCommStatus.COMM_OK)
				{
					return result;
				}


				//Buzzer鳴動動作
				result =_ProcDevice.fpz_DIO_Ctrl(2, 0);

				if (result != enCommStatus.COMM_OK)
				{
					return result;
				}


				//Jobリセット信号送り
				result = _ProcDevice.fpz_Job_Reset();


			}
			return result;
		}

		/// <summary>
		/// プロセス終了時Buzzer鳴動時間の設定
		/// </summary>
		/// <param name="iBuzzerTime"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus Set_Buzzer_Time(int iBuzzerTime)
		{
			// The buzzer time reaches the device only for the two option numbers. Otherwise the
			// value is dropped and COMM_OK is returned.
			enCommStatus result = enCommStatus.COMM_OK;

			if (qsbase.OptionNo == Proc.SPRTDENSO || qsbase.OptionNo == Proc.FPSTDENKA)
			{
				result = _ProcDevice.fpz_Buzzer_Time(iBuzzerTime);
			}

			return result;
		}

		/// <summary>
		/// DIO通信ムーブ
		/// </summary>
		/// <param name="iNumber"></param>
		/// <param name="iCtrl"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus DIO_Ctrl(int iNumber, int iCtrl)
		{
			// A general DIO write gated by the same option check. Job_Start, Job_End and Job_Reset
			// call fpz_DIO_Ctrl directly rather than through this method.
			enCommStatus result = enCommStatus.COMM_OK;

			if (qsbase.OptionNo == Proc.SPRTDENSO || qsbase.OptionNo == Proc.FPSTDENKA)
			{
				result = _ProcDevice.fpz_DIO_Ctrl(iNumber, iCtrl);
			}

			return result;
		}

		/// <summary>
		/// ATC/回転数/支持ピッチ取得関数（打抜）
		/// </summary>
		/// <param name="procType"></param>
		/// <param name="toolNo"></param>
		/// <param name="ATCNo"></param>
		/// <param name="RotSpeed"></param>
		/// <param name="ZDeep"></param>
		/// <param name="Mask"></param>
		/// <param name="ProcSpeed"></param>
		/// <param name="DownSpeed"></param>
		/// <param name="StepFlag"></param>
		/// <returns>VB返し値：0</returns>
		/// <remarks></remarks>
		protected int getATCNo(int procType, int toolNo, ref int ATCNo, ref int RotSpeed, ref double ZDeep, ref int Mask, ref double ProcSpeed, ref double DownSpeed, ref int StepFlag)
		{
			// All seven ref outputs are overwritten on every path, including default, and the
			// return value is always 0. toolNo must be a valid index into the tool table chosen by
			// procType.
			int result = 0;

			// The six codes form three pairs that share a case: RINKAKU and RINKAKUPROC read
			// qsRinkakuTool, DRLTOOL and DRLPROC read qsHoleTool, and GAITOOL and GAIPROC read
			// qsGaiTool.
			const int RINKAKU = 0;
			const int DRLTOOL = 1;
			const int GAITOOL = 2;
			const int RINKAKUPROC = 3;
			const int DRLPROC = 4;
			const int GAIPROC = 5;

			switch (procType)
			{
				case RINKAKU:
				case RINKAKUPROC:
					ATCNo = qsbase.qsRinkakuTool[toolNo].dril_atc;
					RotSpeed = qsbase.qsRinkakuTool[toolNo].rinkaku_rpm;
					ZDeep = qsbase.qsRinkakuTool[toolNo].dril_deep;
					// A depth of exactly 0 falls back to the group depth for the current
					// GroupType. For example, dril_deep=0 with pres_deep=1.5 gives ZDeep=1.5.
					if (ZDeep == 0) {
						ZDeep = qsbase.machincnd.GroupInfo[qsbase.GroupType].pres_deep;
					}
					Mask = qsbase.qsRinkakuTool[toolNo].mask;
					ProcSpeed = qsbase.qsRinkakuTool[toolNo].rinkaku_spd;
					// Only an exact 0 is replaced. For example, 0 becomes 1, while any nonzero
					// value, including a negative one, is kept.
					if (ProcSpeed == 0)
					{
						ProcSpeed = 1;    // 0d以下を防止(1997.06.02)
					}
					DownSpeed = qsbase.qsRinkakuTool[toolNo].down_ProcSpd;
					// A tool down speed of 0 takes the current group's down_ProcSpd.
					if (DownSpeed == 0)
					{
						DownSpeed = qsbase.machincnd.GroupInfo[qsbase.GroupType].down_ProcSpd;
					}
					StepFlag = qsbase.qsRinkakuTool[toolNo].StepFlag;
					break;
				case DRLTOOL:
				case DRLPROC:
					ATCNo = qsbase.qsHoleTool[toolNo].dril_atc;
					RotSpeed = qsbase.qsHoleTool[toolNo].dril_rpm;
					ZDeep = qsbase.qsHoleTool[toolNo].dril_deep;
					if (ZDeep == 0) {
						ZDeep = qsbase.machincnd.GroupInfo[qsbase.GroupType].pres_deep;
					}
					Mask = qsbase.qsHoleTool[toolNo].mask;
					// Hole tools take their process speed from the machine condition, not from the
					// tool entry, and no zero check is applied to it.
					ProcSpeed = qsbase.machincnd.proc_spd;
					DownSpeed = qsbase.qsHoleTool[toolNo].down_ProcSpd;
					if (DownSpeed == 0)
					{
						DownSpeed = qsbase.machincnd.GroupInfo[qsbase.GroupType].down_ProcSpd;
					}
					StepFlag = qsbase.qsHoleTool[toolNo].StepFlag;
					break;
				case GAITOOL:
				case GAIPROC:
					ATCNo = qsbase.qsGaiTool[toolNo].dril_atc;
					RotSpeed = qsbase.qsGaiTool[toolNo].gai_rpm;
					ZDeep = qsbase.qsGaiTool[toolNo].dril_deep;
					if (ZDeep == 0) {
						ZDeep = qsbase.machincnd.GroupInfo[qsbase.GroupType].pres_deep;
					}
					Mask = qsbase.qsGaiTool[toolNo].mask;
					ProcSpeed = qsbase.qsGaiTool[toolNo].gai_spd;
					if (ProcSpeed == 0)
					{
						ProcSpeed = 1;    // 0d以下を防止(1997.06.02)
					}
					DownSpeed = qsbase.qsGaiTool[toolNo].down_ProcSpd;
					if (DownSpeed == 0)
					{
						DownSpeed = qsbase.machincnd.GroupInfo[qsbase.GroupType].down_ProcSpd;
					}
					StepFlag = qsbase.qsGaiTool[toolNo].StepFlag;
					break;
				// Any other procType gets the DmyATC number, the current spindle rpm, zero depth
				// and mask, process speed 1 and the down speed of group 0, whatever GroupType is.
				default:
					ATCNo = qsbase.DmyATC;
					RotSpeed = qsbase._ProcStatus.cur_spdl_rpm;
					ZDeep = 0;
					Mask = 0;
					ProcSpeed = 1;
					DownSpeed = qsbase.machincnd.GroupInfo[0].down_ProcSpd;
					StepFlag = 0;
					break;
			}

			return result;
		}

		/// <summary>
		/// 工具寸法取得関数（打抜）
		/// </summary>
		/// <param name="procType"></param>
		/// <param name="toolNo"></param>
		/// <param name="iConvFlag"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected double getToolWidths(int procType, int toolNo, int iConvFlag)
		{
			// 戻り値
			double result = 0;

			return result;
		}

		/// <summary>
		/// Zの処理位置の設定
		/// </summary>
		/// <param name="ZDeep"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected bool set_Proc_Z(double ZDeep)
		{

			// Stores the depth, computes the ZPOS2 pulse and sends it. It returns true only when
			// the soft limit was hit and the pulse was clamped.
			double wkZpos;
			bool result = false;

			// ProcDeep is shared state that set_Proc_Z2, set_Proc_RepZ and CountCalc read later,
			// so it must be set here before those use a new depth.
			qsbase.ProcDeep = ZDeep;

			// rthck:板厚

			wkZpos = qsbase.ZPosTbl[0] - ((qsbase.rthck + qsbase.sute_atu) - qsbase.ProcDeep);
			// The target is the base height minus the material left below the cut. For example,
			// ZPosTbl[0]=10, rthck=1.6, sute_atu=0.4 and ProcDeep=1 give 10-(2-1)=9. ZPulsTbl[2]
			// is updated for every machine type, even where nothing is sent.
			qsbase.Z_to_pulse(wkZpos, out qsbase.ZPulsTbl[2]);

			//SoftLimit
			if (qsbase.MachinType == Proc.enMachinType.FPZ ||
				qsbase.MachinType == Proc.enMachinType.FPST ||
				qsbase.MachinType == Proc.enMachinType.SPRT ||
				qsbase.MachinType == Proc.enMachinType.CAMTP ||
				qsbase.MachinType == Proc.enMachinType.DFM300 ||
				qsbase.MachinType == Proc.enMachinType.FPTB ||
				qsbase.MachinType == Proc.enMachinType.FPAT)
			{
				// A true result from ZSoftLimitCheck is what triggers the warning and clamp, and
				// it also becomes this method's return value. Types outside the list return false
				// without a check or a device write.
				result = _ProcDevice.ZSoftLimitCheck(qsbase.ZPulsTbl[2]);

				if (result)
				{
					System.Windows.Forms.MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
					// The clamped value is stored back into ZPulsTbl[2], so later steps such as
					// set_Proc_Z2 start from the soft-limit pulse.
					qsbase.ZPulsTbl[2] = qsbase._SoftLimit.ZPulse;
				}

				_ProcDevice.FPZ_Set_ZPos(ZPosition.ZPOS2, qsbase.ZPulsTbl[2]);
			}
			return result;
		}

		/// <summary>
		/// Zの処理位置の設定
		/// </summary>
		/// <param name="ZStep"></param>
		/// <returns></returns>
		/// <remarks></remarks>
		protected double set_Proc_Z2(double ZStep)
		{
			// 2013/06/25 インターフェース変更 Ver.3.3.0.0
			double ZPos = 0;

			// 現在位置+ステップ分
			_ProcDevice.Pulse_to_Z(qsbase.ZPulsTbl[2], out ZPos);
			// The current ZPOS2 pulse is turned back into Z before the step is added. For example,
			// ZPOS2 at 8.2 with ZStep=0.3 gives 8.5, subject to the rounding of the pulse
			// conversion.
			ZPos = ZPos + ZStep;

			// マイナス方向には進ませない
			if (ZPos < 0)
			{
				// A negative result is pinned at 0, so a large negative step cannot move Z below
				// zero.
				ZPos = 0;
			}

			//SoftLimit
			qsbase.Z_to_pulse(ZPos, out qsbase.ZPulsTbl[2]);
			// ZPOS1 is set equal to ZPOS2 before any limit check, so both start from the same
			// stepped value.
			qsbase.ZPulsTbl[1] = qsbase.ZPulsTbl[2];

			if (qsbase.MachinType == Proc.enMachinType.FPZ ||
				qsbase.MachinType == Proc.enMachinType.FPST ||
				qsbase.MachinType == Proc.enMachinType.SPRT ||
				qsbase.MachinType == Proc.enMachinType.CAMTP ||
				qsbase.MachinType == Proc.enMachinType.DFM300 ||
				qsbase.MachinType == Proc.enMachinType.FPTB ||
				qsbase.MachinType == Proc.enMachinType.FPAT)
			{
				// ZPOS2 is checked and sent first, then ZPOS1. Each has its own clamp and may show
				// its own warning.
				bool bResult = false;

				// 設定
				bResult = _ProcDevice.ZSoftLimitCheck(qsbase.ZPulsTbl[2]);

				if (bResult)
				{
					System.Windows.Forms.MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
					qsbase.ZPulsTbl[2] = qsbase._SoftLimit.ZPulse;
				}

				_ProcDevice.FPZ_Set_ZPos(ZPosition.ZPOS2, qsbase.ZPulsTbl[2]);

				// 上昇値
				bResult = _ProcDevice.ZSoftLimitCheck(qsbase.ZPulsTbl[1]);

				if (bResult)
				{
					System.Windows.Forms.MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
					qsbase.ZPulsTbl[1] = qsbase._SoftLimit.ZPulse / 2;
				}

				_ProcDevice.FPZ_Set_ZPos(ZPosition.ZPOS1, qsbase.ZPulsTbl[1]);
			}

			// 戻り値
			_ProcDevice.Pulse_to_Z(qsbase.ZPulsTbl[2], out ZPos);
			// Returns the offset of the new ZPOS2 from the process target. With the target 9 from
			// set_Proc_Z's example, ZPOS2 at 8.5 gives -0.5 and ZPOS2 at 9 gives 0.
			return ZPos - (qsbase.ZPosTbl[0] - (qsbase.rthck + qsbase.sute_atu - qsbase.ProcDeep));
		}

		/// <summary>
		/// Z上下位置をセット
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		protected enCommStatus set_Z_Pos()
		{

			// FP21 and FPNT report COMM_OK without a device call. FPZ-family types send fpz_Zpos.
			// FB3 calls get_Z_Puls and reports COMM_OK without using that call's outcome.
			enCommStatus result = enCommStatus.COMM_OK;

			switch (qsbase.MachinType)
			{
				case Proc.enMachinType.FP21:
				case Proc.enMachinType.FPNT:
					result = enCommStatus.COMM_OK;
					break;
				case Proc.enMachinType.FP21SOLDER:
					break;
				case Proc.enMachinType.FPZ:
				case Proc.enMachinType.FPST:
				case Proc.enMachinType.SPRT:
				case Proc.enMachinType.CAMTP:
				case Proc.enMachinType.DFM300:
				case Proc.enMachinType.FPTB:
				case Proc.enMachinType.FPAT:
					result = _ProcDevice.fpz_Zpos();
					break;
				case Proc.enMachinType.FPZSOLDER:
					break;
				case Proc.enMachinType.FB3:
					_ProcDevice.get_Z_Puls();
					result = enCommStatus.COMM_OK;
					break;
				case Proc.enMachinType.FB3SOLDER:
					break;
				case Proc.enMachinType.FPNTSOLDER:
					break;
				case Proc.enMachinType.FPSTSOLDER:
					break;
				case Proc.enMachinType.SPRTSOLDER:
					break;
				case Proc.enMachinType.CAMTPSOLDER:
					break;
				case Proc.enMachinType.DFM300SOLDER:
					break;
				case Proc.enMachinType.FPTBSOLDER:
					break;
			}

			return result;
		}

		/// <summary>
		/// Z方向リピート設定関数
		/// </summary>
		/// <param name="RepLoopCount">ループ</param>
		/// <param name="RepOffset">増分</param>
		/// <param name="RepCount">回数</param>
		/// <param name="RepStartOffset">開始分</param>
		/// <param name="SetFlag">データ送信フラグ0:する,1しない</param>
		/// <returns>送信中断</returns>
		/// <remarks></remarks>
		protected bool set_Proc_RepZ(int RepLoopCount, double RepOffset, int RepCount, double RepStartOffset, int SetFlag = 0)
		{

			// Returns true while more repeat passes should follow. step_doril uses this to decide
			// whether to drill again.
			double RepZ_Next;
			bool result = false;
			int iWkPulse = 0;

			// P_Zpos is the Z value of the board surface: the base height minus board thickness
			// and underlay (sute_atu). P_Deepauf is that surface plus the process depth. Each
			// repeat pass goes RepOffset further from the surface, starting RepStartOffset in. For
			// example, with ZPosTbl[0]=10, rthck+sute_atu=2, ProcDeep=1, RepOffset=0.3,
			// RepStartOffset=0.1 and RepLoopCount=2, this gives P_Zpos=8, P_Deepauf=9 and
			// RepZ_Next=8+0.6+0.1=8.7.
			double P_Zpos = qsbase.ZPosTbl[0] - (qsbase.rthck + qsbase.sute_atu);
			double P_Deepauf = P_Zpos + qsbase.ProcDeep;
			double P_RepStep = RepLoopCount * RepOffset;
			RepZ_Next = P_Zpos + P_RepStep + RepStartOffset;

			// Reaching the process depth ends the repeats even when passes remain. Continuing the
			// example above, RepLoopCount=3 gives 8+0.9+0.1=9.0, which is at least 9, so the
			// target is clamped to 9 and false is returned.
			if (RepZ_Next >= P_Deepauf)
			{
				RepZ_Next = P_Deepauf;
				result = false;
			}
			else
			{
				// Below the depth, the count decides. For example, RepCount=2 returns true for
				// RepLoopCount 1 and false for 2.
				if (RepLoopCount >= RepCount)
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}

			// Any nonzero SetFlag skips the pulse conversion and device write, so only the
			// continue/stop answer is computed.
			if (SetFlag == 0)
			{
				//====================================================================
				// Z_OFFSET更新のみではなかった時のみ処理
				//====================================================================
				qsbase.Z_to_pulse(RepZ_Next, out iWkPulse);

				if (qsbase.MachinType == Proc.enMachinType.FPZ ||
					qsbase.MachinType == Proc.enMachinType.FPST ||
					qsbase.MachinType == Proc.enMachinType.SPRT ||
					qsbase.MachinType == Proc.enMachinType.CAMTP ||
					qsbase.MachinType == Proc.enMachinType.DFM300 ||
					qsbase.MachinType == Proc.enMachinType.FPTB ||
					qsbase.MachinType == Proc.enMachinType.FPAT)
				{
					bool bResult = _ProcDevice.ZSoftLimitCheck(iWkPulse);

					if (bResult)
					{
						System.Windows.Forms.MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
						iWkPulse = qsbase._SoftLimit.ZPulse;
						// A soft-limit hit also forces false, so step_doril drills once more at
						// the clamped depth and then stops.
						result = false;
					}

					// The pass's pulse is sent to ZPOS2 but is not stored in ZPulsTbl.
					_ProcDevice.FPZ_Set_ZPos(ZPosition.ZPOS2, iWkPulse);
				}
			}

			return result;
		}

		/// <summary>
		/// Z方向リピート設定関数
		/// </summary>
		/// <param name="SetFlag">データ送信フラグ0:する,1しない</param>
		/// <param name="RepStartOffset">開始分</param>
		/// <returns>送信中断</returns>
		/// <remarks></remarks>
		protected void set_Proc_RepZPOS1(int SetFlag, double RepStartOffset)
		{

			// SetFlag 1 sends ZPOS1 at the board surface plus the start offset. Any other value
			// sends the stored ZPulsTbl[1] again. Both paths clamp to half the soft-limit pulse.
			double wkZpos, P_Zpos;
			bool bResult;

			if (SetFlag == 1)
			{
				P_Zpos = qsbase.ZPosTbl[0] - (qsbase.rthck + qsbase.sute_atu);
				// For example, with ZPosTbl[0]=10 and rthck+sute_atu=2, P_Zpos is 8, and a start
				// offset of 0.1 puts ZPOS1 at 8.1.
				wkZpos = P_Zpos + RepStartOffset;
				// 現在位置設定
				int wkPulse = 0;
				qsbase.Z_to_pulse(wkZpos, out wkPulse);

				if (qsbase.MachinType == Proc.enMachinType.FPZ ||
					qsbase.MachinType == Proc.enMachinType.FPST ||
					qsbase.MachinType == Proc.enMachinType.SPRT ||
					qsbase.MachinType == Proc.enMachinType.CAMTP ||
					qsbase.MachinType == Proc.enMachinType.DFM300 ||
					qsbase.MachinType == Proc.enMachinType.FPTB ||
					qsbase.MachinType == Proc.enMachinType.FPAT)
				{
					bResult = _ProcDevice.ZSoftLimitCheck(wkPulse);

					if (bResult)
					{
						System.Windows.Forms.MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
						// The clamp changes only the local pulse; ZPulsTbl[1] is not touched on
						// this path.
						wkPulse = qsbase._SoftLimit.ZPulse / 2;
					}

					_ProcDevice.FPZ_Set_ZPos(ZPosition.ZPOS1, wkPulse);
				}
			}
			else
			{
				if (qsbase.MachinType == Proc.enMachinType.FPZ ||
					qsbase.MachinType == Proc.enMachinType.FPST ||
					qsbase.MachinType == Proc.enMachinType.SPRT ||
					qsbase.MachinType == Proc.enMachinType.CAMTP ||
					qsbase.MachinType == Proc.enMachinType.DFM300 ||
					qsbase.MachinType == Proc.enMachinType.FPTB ||
					qsbase.MachinType == Proc.enMachinType.FPAT)
				{
					bResult = _ProcDevice.ZSoftLimitCheck(qsbase.ZPulsTbl[1]);

					if (bResult)
					{
						System.Windows.Forms.MessageBox.Show(qsmsg.Message(qsmsg.enMsg.ERR_SOFTLIMIT_Z), qsmsg.Message(qsmsg.enMsg.ERROR), MessageBoxButtons.OK);
						// Here the clamp is written back into ZPulsTbl[1], so later sends of ZPOS1
						// use the clamped value.
						qsbase.ZPulsTbl[1] = qsbase._SoftLimit.ZPulse / 2;
					}

					_ProcDevice.FPZ_Set_ZPos(ZPosition.ZPOS1, qsbase.ZPulsTbl[1]);
				}
			}

			return;
		}

		/// <summary>
		/// Z方向リピート設定関数
		/// </summary>
		/// <param name="StartOffset">開始分</param>
		/// <param name="Step">増分</param>
		/// <returns>送信中断</returns>
		/// <remarks></remarks>
		protected int CountCalc(double StartOffset, double Step)
		{
			// With RepeatOption 0 it returns the number of steps needed to cover ProcDeep minus
			// StartOffset, rounded up. Any other option returns the configured Z_Rep_Count
			// unchanged.
			double Z_Mod;
			int result;

			// Z ﾘﾋﾟｰﾄ情報設定
			if (qsbase.RepeatOption == 0)
			{
				Z_Mod = qsbase.ProcDeep - StartOffset;

				// A step of 0 or less is replaced by the whole remaining depth, which yields one
				// pass when that depth is positive.
				if (Step <= 0)
				{
					Step = Z_Mod;
				}

				result = (int)(Z_Mod / Step);

				// Rounds a partial last step up. For example, ProcDeep=1, start 0.1 and step 0.4
				// give 0.9/0.4=2.25, which truncates to 2; since 0.8<0.9 the result is 3. This
				// check also recovers a count lost to floating-point truncation, such as 0.9/0.3
				// evaluating just under 3.
				if (result * Step < Z_Mod)
				{
					result = result + 1;
				}

			}
			else
			{
				result = qsbase.Z_Rep_Count;
			}
			return result;
		}

		/// <summary>
		/// 起動初期処理
		/// </summary>
		/// <param name="strInitialList"></param>
		/// <returns></returns>
		/// <remarks>DLL内でReadを行わせる、Compやﾃﾞﾊﾞｲｽは共有の為、常に操作権あり</remarks>
		public enCommStatus initial_read(ref List<string> strInitialList)
		{
			// Passed by ref, so the device layer may read the list or replace it, and the caller
			// sees whichever list it leaves.
			return _ProcDevice.initial_read(ref strInitialList);
		}

		/// <summary>
		/// 起動終了時Write
		/// </summary>
		/// <param name="strInitialList"></param>
		/// <returns></returns>
		/// <remarks>DLL内でWriteを行わせる、Compやﾃﾞﾊﾞｲｽは共有の為、常に操作権あり</remarks>
		public enCommStatus initial_write(ref List<string> strInitialList)
		{
			// Writes through the device layer with the same ref handling as initial_read and no
			// machine-type check.
			return _ProcDevice.initial_write(ref strInitialList);
		}

		/// <summary>
		/// 任意のｺﾏﾝﾄﾞ送信(保守用)
		/// </summary>
		/// <param name="strCommand"></param>
		/// <param name="strResponse"></param>
		/// <returns></returns>
		/// <remarks>DLL内でコマンドの送受信を行わせる、Compやﾃﾞﾊﾞｲｽは共有の為、常に操作権あり</remarks>
		public enCommStatus execute_command(string strCommand, out string strResponse)
		{
			// The command string goes to the device layer unchanged and the response is returned
			// through the out parameter, with no machine-type or option gate.
			return _ProcDevice.execute_command(strCommand, out strResponse);
		}
	}
}
