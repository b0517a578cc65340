/*
 * Runs one layer cycle of a projection modeling machine. The stage moves to the irradiation
 * height, the layer image is shown on a second screen through a projector form, and the code waits
 * the timed irradiation and wait periods. It then blanks the image and raises the stage to peel.
 * Positions mix shared static state in qsbase (home positions, current position, soft limit) with
 * per-job values in ModelingInfo. Each motion call passes qsbase._ProcStatus.cur_pos by reference
 * for the device to update. ProcDevice and ModelingInfo must be set before the display or motion
 * methods run.
 */
using System;
using TelroNia;

namespace Flash75Core
{
	internal class Modeler : IDisposable
	{
		private ProcDevice _ProcDevice;

		private ModelingInfo _ModelingInfo;

		/// <summary>
		/// Set on the first Dispose call, so later calls do nothing.
		/// </summary>
		private bool disposed;

		internal ProcDevice ProcDevice
		{
			get
			{
				return this._ProcDevice;
			}
			set
			{
				this._ProcDevice = value;
			}
		}
		
		internal ModelingInfo ModelingInfo
		{
			get
			{
				return this._ModelingInfo;
			}
			set
			{
				this._ModelingInfo = value;
			}
		}
		
		/// <summary>
		/// Created with the Modeler; InitializeProjector replaces it with a new form whenever it is
		/// not visible.
		/// </summary>
		private frmProjector _frmProjector = new frmProjector();
		
		/// <summary>
		/// Passes false so the finalizer leaves the form and device reference alone.
		/// </summary>
		~Modeler()
		{
			this.Dispose(false);
		}
		
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// The form and ProcDevice reference are released only on an explicit Dispose; disposed is
		/// set in both cases.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if (!(this.disposed))
			{
				if (isDisposing)
				{
					if (this._frmProjector != null)
					{
						this._frmProjector.Dispose();
						this._frmProjector = null;
					}
					this._ProcDevice = null;
				}
				this.disposed = true;
			}
		}
		
		/// <summary>
		/// On a single-screen system this returns 0 without touching the form, so projection is
		/// skipped. A hidden form is replaced by a new shown one, and InitialSystem runs on every
		/// call; every path returns 0.
		/// </summary>
		public int InitializeProjector()
		{
			int result = 0;
			if (System.Windows.Forms.Screen.AllScreens.Length == 1)
			{
				return 0;
			}
			if (!this._frmProjector.Visible)
			{
				this._frmProjector = new frmProjector();
				this._frmProjector.Show();
			}
			this._frmProjector.InitialSystem();
			return result;
		}
		
		internal void EmergencyStop()
		{
			this._ProcDevice.EmergencyStop();
		}
		
		public bool IsEmergencyStop()
		{
			return this._ProcDevice.IsEmergencyStop();
		}
		
		/// <summary>
		/// With DisplayOnly true it only shows the image after the Irr_Before pause and returns 0.
		/// Otherwise it first moves to the irradiation position and returns that status as an int
		/// on failure. If the image is not shown or CurLayer exceeds TotalLayer, it still peels and
		/// returns 99. For example, CurLayer 3 with two list entries gives layerIndex 2, which
		/// fails the bound check.
		/// </summary>
		public int DisplayOfLayer(bool DisplayOnly)
		{
			int errCode = 0;
			if (System.Windows.Forms.Screen.AllScreens.Length == 1)
			{
				return 0;
			}
			if (!this._frmProjector.Visible)
			{
				this.InitializeProjector();
			}
			if (!DisplayOnly)
			{
				errCode = (int)(this.MoveIrradiationPosition());
				if (errCode != 0)
				{
					return errCode;
				}
			}
			// Times in ModelingInfo are seconds; 0.5 becomes 500 ms.
			this.Sleep((int)(this._ModelingInfo.Irr_Before * 1000d));
			// CurLayer is 1-based, so layer 1 reads LayerList[0]; a layer past the list shows nothing.
			int layerIndex = this._ModelingInfo.CurLayer - 1;
			bool isDisplayed = layerIndex < this._ModelingInfo.LayerList.Count && this._frmProjector.DispImage(this._ModelingInfo.ModelFolderPath + "\\" + this._ModelingInfo.LayerList[layerIndex].ImageFileName);
			if (!DisplayOnly)
			{
				// The image stays on for IrradiateTime, is blanked, and the wait periods run
				// before peeling, whose result is returned.
				if (isDisplayed && this._ModelingInfo.CurLayer <= this._ModelingInfo.TotalLayer)
				{
					this.Sleep((int)(this._ModelingInfo.LayerList[layerIndex].IrradiateTime * 1000d));
					this.DisplayOff();
					this.Sleep((int)(this._ModelingInfo.LayerList[layerIndex].WaitTime * 1000d));
					this.Sleep((int)(this._ModelingInfo.Irr_After * 1000d));
					return this.Peeling();
				}
				this.Peeling();
				return 99;
			}
			return 0;
		}
		
		/// <summary>
		/// Uses the same single-screen guard as InitializeProjector and recreates the form if it is
		/// hidden.
		/// </summary>
		public int DisplayOff()
		{
			int result = 0;
			if (System.Windows.Forms.Screen.AllScreens.Length == 1)
			{
				return 0;
			}
			if (!this._frmProjector.Visible)
			{
				this.InitializeProjector();
			}
			this._frmProjector.DispOff();
			return result;
		}
		
		/// <summary>
		/// Closes the form only when it is visible; returns 0 in both cases.
		/// </summary>
		public int FinalizeProjector()
		{
			if (this._frmProjector.Visible)
			{
				this._frmProjector.Close();
			}
			return 0;
		}
		
		/// <summary>
		/// Raises the stage to the peel height at UpSpeed. Returns -2 when the soft-limit check
		/// rejects the target and -1 when the motion reports COMM_ESC.
		/// </summary>
		public int Peeling()
		{
			PointDbl move;
			move = default(PointDbl);
			TelroNia.enCommStatus status = TelroNia.enCommStatus.COMM_OK;
			PointDbl peelPos = this.GetPeelingPosition();
			move.x = TelroNia.qsbase._ProcStatus.cur_pos.x;
			// The target is made relative to home1_ABS: a peel y of 30 with home1_ABS.y 10 gives
			// 20. If cur_pos.y is already 20 or more, nothing moves and 0 is returned.
			move.y = peelPos.y - TelroNia.qsbase._HomePosition.home1_ABS.y;
			if (move.y <= TelroNia.qsbase._ProcStatus.cur_pos.y)
			{
				return 0;
			}
			if (TelroNia.qsbase._SoftLimit.Enable)
			{
				PointDbl limitPos;
				limitPos = default(PointDbl);
				// The soft-limit check takes absolute coordinates, so home1_ABS is added back onto
				// the relative move.
				limitPos.x = TelroNia.qsbase._HomePosition.home1_ABS.x + move.x;
				limitPos.y = TelroNia.qsbase._HomePosition.home1_ABS.y + move.y;
				int limitResult = TelroNia.qsbase.ManualSoftLimitCheck(limitPos);
				if (limitResult != 0)
				{
					return -2;
				}
			}
			// PeelTime is in seconds, as Irr_Before and Irr_After are, so it is turned into
			// milliseconds for Sleep.
			this.Sleep((int)(this._ModelingInfo.PeelTime * 1000d));
			this._ProcDevice.move_speed(this._ModelingInfo.UpSpeed);
			status = this._ProcDevice.line_move(move, ref TelroNia.qsbase._ProcStatus.cur_pos);
			if (status == TelroNia.enCommStatus.COMM_OK)
			{
				// Wait_PEND is called only when line_move returned COMM_OK.
				status = this._ProcDevice.Wait_PEND();
			}
			if (status == TelroNia.enCommStatus.COMM_ESC)
			{
				return -1;
			}
			return 0;
		}
		
		/// <summary>
		/// Computes whiteWidth = W - W / H * ModelingHight from the corrected model width and
		/// height. With W 100, H 200 and ModelingHight 50 this is 100 - 0.5 * 50 = 75. The X move
		/// runs only when whiteWidth and W share a nonzero sign; ModelingHight 200 gives 0, so X is
		/// skipped. Y then goes to home_Org_ABS.y + Thick + ModelingHight, made relative to
		/// home1_ABS, at DownSpeed.
		/// </summary>
		public TelroNia.enCommStatus MoveIrradiationPosition()
		{
			TelroNia.PointDbl move;
			move = default(TelroNia.PointDbl);
			TelroNia.enCommStatus status = TelroNia.enCommStatus.COMM_OK;
			double whiteWidth = TelroNia.qsbase.CorrectWidthOfModel - TelroNia.qsbase.CorrectWidthOfModel / TelroNia.qsbase.CorrectHeightOfModel * this._ModelingInfo.ModelingHight;
			if (0d < whiteWidth && 0d < TelroNia.qsbase.CorrectWidthOfModel || 0d > whiteWidth && 0d > TelroNia.qsbase.CorrectWidthOfModel)
			{
				move.x = TelroNia.qsbase._HomePosition.home_Org_ABS.x - TelroNia.qsbase._HomePosition.home1_ABS.x - whiteWidth;
				move.y = TelroNia.qsbase._ProcStatus.cur_pos.y;
				this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);
				status = this._ProcDevice.line_move(move, ref TelroNia.qsbase._ProcStatus.cur_pos);
				if (status != TelroNia.enCommStatus.COMM_OK)
				{
					return status;
				}
			}
			double irradiationY = TelroNia.qsbase._HomePosition.home_Org_ABS.y + this._ModelingInfo.Thick + this._ModelingInfo.ModelingHight;
			move.x = TelroNia.qsbase._ProcStatus.cur_pos.x;
			move.y = irradiationY - TelroNia.qsbase._HomePosition.home1_ABS.y;
			this._ProcDevice.move_speed(this._ModelingInfo.DownSpeed);
			status = this._ProcDevice.line_move(move, ref TelroNia.qsbase._ProcStatus.cur_pos);
			if (status == TelroNia.enCommStatus.COMM_OK)
			{
				status = this._ProcDevice.Wait_PEND();
			}
			return status;
		}
		
		/// <summary>
		/// If the stage is at or above the travel height, it moves X at the current height and then
		/// goes to travel height. Otherwise it rises to peel height if below it, goes to travel
		/// height, then moves X there. Both paths end with an absolute move to the peel position,
		/// and the first non-OK status is returned.
		/// </summary>
		public TelroNia.enCommStatus MovePeelingPosition()
		{
			TelroNia.enCommStatus status = TelroNia.enCommStatus.COMM_OK;
			PointDbl peelPos = this.GetPeelingPosition();
			PointDbl move;
			move = default(PointDbl);
			if (TelroNia.qsbase._HomePosition.home1_ABS.y + TelroNia.qsbase._ProcStatus.cur_pos.y >= this.GetHightOfMove())
			{
				this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);
				move.x = peelPos.x;
				// move.y is absolute here because line_move_ABS takes home1_pos as its reference.
				move.y = TelroNia.qsbase._HomePosition.home1_ABS.y + TelroNia.qsbase._ProcStatus.cur_pos.y;
				TelroNia.Cam.LogWriteLine("MovePeelingPosition1" + string.Format("x:{0} y:{1} home1_pos x:{2} y:{3}", move.x, move.y, TelroNia.qsbase._HomePosition.home1_pos.x, TelroNia.qsbase._HomePosition.home1_pos.y));
				status = this._ProcDevice.line_move_ABS(move, TelroNia.qsbase._HomePosition.home1_pos, ref TelroNia.qsbase._ProcStatus.cur_pos);
				if (status != TelroNia.enCommStatus.COMM_OK)
				{
					return status;
				}
				move.x = TelroNia.qsbase._ProcStatus.cur_pos.x;
				move.y = this.GetHightOfMove() - TelroNia.qsbase._HomePosition.home1_ABS.y;
				this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);
				status = this._ProcDevice.line_move(move, ref TelroNia.qsbase._ProcStatus.cur_pos);
				if (status != TelroNia.enCommStatus.COMM_OK)
				{
					return status;
				}
			}
			else
			{
				if (peelPos.y > TelroNia.qsbase._HomePosition.home1_ABS.y + TelroNia.qsbase._ProcStatus.cur_pos.y)
				{
					move.x = TelroNia.qsbase._ProcStatus.cur_pos.x;
					move.y = peelPos.y - TelroNia.qsbase._HomePosition.home1_ABS.y;
					this._ProcDevice.move_speed(this._ModelingInfo.UpSpeed);
					TelroNia.Cam.LogWriteLine("line_move1" + string.Format("x:{0} y:{1} ", move.x, move.y));
					status = this._ProcDevice.line_move(move, ref TelroNia.qsbase._ProcStatus.cur_pos);
					if (status != TelroNia.enCommStatus.COMM_OK)
					{
						return status;
					}
				}
				move.x = TelroNia.qsbase._ProcStatus.cur_pos.x;
				move.y = this.GetHightOfMove() - TelroNia.qsbase._HomePosition.home1_ABS.y;
				this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);
				TelroNia.Cam.LogWriteLine("line_move2" + string.Format("x:{0} y:{1} ", move.x, move.y));
				status = this._ProcDevice.line_move(move, ref TelroNia.qsbase._ProcStatus.cur_pos);
				if (status != TelroNia.enCommStatus.COMM_OK)
				{
					return status;
				}
				move.x = peelPos.x;
				// move.y still holds the relative travel height, so home1_ABS.y is added back for
				// the absolute move.
				move.y = move.y + TelroNia.qsbase._HomePosition.home1_ABS.y;
				TelroNia.Cam.LogWriteLine("MovePeelingPosition2" + string.Format("x:{0} y:{1} home1_pos x:{2} y:{3}", move.x, move.y, TelroNia.qsbase._HomePosition.home1_pos.x, TelroNia.qsbase._HomePosition.home1_pos.y));
				status = this._ProcDevice.line_move_ABS(move, TelroNia.qsbase._HomePosition.home1_pos, ref TelroNia.qsbase._ProcStatus.cur_pos);
				if (status != TelroNia.enCommStatus.COMM_OK)
				{
					return status;
				}
			}
			TelroNia.Cam.LogWriteLine("MovePeelingPosition3" + string.Format("x:{0} y:{1} home1_pos x:{2} y:{3}", peelPos.x, peelPos.y, TelroNia.qsbase._HomePosition.home1_pos.x, TelroNia.qsbase._HomePosition.home1_pos.y));
			status = this._ProcDevice.line_move_ABS(peelPos, TelroNia.qsbase._HomePosition.home1_pos, ref TelroNia.qsbase._ProcStatus.cur_pos);
			if (status != TelroNia.enCommStatus.COMM_OK)
			{
				return status;
			}
			return status;
		}
		
		/// <summary>
		/// Keeps the X of home_Org_ABS and raises Y by PeelHight + ModelingHight: an origin y of 5
		/// with 3 and 10 gives 18.
		/// </summary>
		internal PointDbl GetPeelingPosition()
		{
			PointDbl peel = TelroNia.qsbase._HomePosition.home_Org_ABS;
			peel.y = peel.y + (this._ModelingInfo.PeelHight + this._ModelingInfo.ModelingHight);
			return peel;
		}
		
		/// <summary>
		/// Travel height sits MoveHight above the peel position: 18 + 2 gives 20.
		/// </summary>
		internal double GetHightOfMove()
		{
			return this.GetPeelingPosition().y + this._ModelingInfo.MoveHight;
		}
		
		/// <summary>
		/// Waits iTime milliseconds and returns at once for zero or less. A Forms Timer ticks
		/// through the message loop, so the DoEvents loop lets the tick arrive and keeps the UI
		/// responsive. Other UI events can also run during the wait.
		/// </summary>
		internal void Sleep(int iTime)
		{
			if (iTime <= 0)
			{
				return;
			}
			System.Windows.Forms.Timer objTimer = new System.Windows.Forms.Timer();
			bool bPast = false;
			objTimer.Interval = iTime;
			System.EventHandler handler = null;
			handler = new System.EventHandler((object sender, EventArgs e) => 
			{
				{
					// The handler unhooks itself and stops the timer before setting the flag, so
					// it fires once.
					objTimer.Tick -= handler;
					objTimer.Stop();
					objTimer = null;
					bPast = true;
				}
			});
			objTimer.Tick += handler;
			objTimer.Start();
			while (!bPast)
			{
				System.Windows.Forms.Application.DoEvents();
			}
			if (objTimer != null)
			{
				objTimer.Stop();
				objTimer = null;
			}
		}
	}
	/// <summary>
	/// This handler and the three below share the sender/EventArgs shape; their argument classes
	/// carry no data.
	/// </summary>
	internal delegate void BeginModelingEventHandler(object sender, BeginModelingEventArgs e);
	
	internal class BeginModelingEventArgs : EventArgs
	{
	}
	internal delegate void LayerIrradiationEventHandler(object sender, LayerIrradiationEventArgs e);
	
	internal class LayerIrradiationEventArgs : EventArgs
	{
	}
	internal delegate void LayerCompletedEventHandler(object sender, LayerCompletedEventArgs e);
	
	internal class LayerCompletedEventArgs : EventArgs
	{
	}
	internal delegate void EndModelingEventHandler(object sender, EndModelingEventArgs e);
	
	internal class EndModelingEventArgs : EventArgs
	{
	}
}
