/*
 * Links a build controller to the machine link, the projector driver and the build settings, and
 * the caller initialises it, drives it and shuts it down. InitializeSystem creates a ProcDevice, a
 * ModelingInfo and a Modeler and gives the device and settings to the Modeler; most other members
 * use those three fields, so they must run after it. Home points, the current position and the
 * soft limits live in static qsbase fields that every method here reads and writes, with moves
 * passing qsbase._ProcStatus.cur_pos by reference. Motion methods open the link only when it is
 * closed, and their finally block closes it only when they opened it. Modeling and ResumeModeling
 * expose layers one by one and raise events around each layer until the last layer, an error or a
 * stop flag ends the run.
 */
using System;
using System.Linq;

using TelroNia;

namespace Flash75Core
{
    /// <summary>
    /// Owns the Modeler it creates, and implements IDisposable so that Modeler can be released.
    /// Each instance keeps its own device, settings and Modeler, but the coordinate state it works
    /// on is static in qsbase and is shared by every instance.
    /// </summary>
    public class Flash75API : IDisposable
    {
        #region Native Event Delegate
        /// <summary>
        /// Handler signatures for the four modeling events. Only Modeling and ResumeModeling raise
        /// these events, each time with a new argument object built by a parameterless constructor.
        /// </summary>
        internal delegate void BeginModelingEventHandler(object sender, BeginModelingEventArgs e);
        internal delegate void EndModelingEventHandler(object sender, EndModelingEventArgs e);
        internal delegate void LayerIrradiationEventHandler(object sender, LayerIrradiationEventArgs e);
        internal delegate void LayerCompletedEventHandler(object sender, LayerCompletedEventArgs e);
        /// <summary>
        /// Raised in this order during one run: BeginModeling once after the peeling position is
        /// set, LayerIrradiation before each layer is displayed, LayerCompleted only after a layer
        /// displays with result 0, and EndModeling once when the loop ends, whether by completion,
        /// stop or error.
        /// </summary>
        internal event BeginModelingEventHandler BeginModeling;
        internal event LayerIrradiationEventHandler LayerIrradiation;
        internal event LayerCompletedEventHandler LayerCompleted;
        internal event EndModelingEventHandler EndModeling;
        #endregion

        /// <summary>
        /// Subtracted from cur_pos wherever a home or origin point is taken from the head's current
        /// position (SetHome0, SetZ0, FPdlgsetorg, FPdlgSetP3Pos). The constructor sets it to zero
        /// and nothing else in this class changes it, so those derivations reduce to home1_ABS +
        /// cur_pos.
        /// </summary>
        private PointDbl _CameraCorrection;
        /// <summary>
        /// _ProcDevice, _ModelingInfo and _Modeler stay null until InitializeSystem runs. Dispose
        /// clears all three and FinalizeSystem clears _ModelingInfo, so members that use them need
        /// InitializeSystem to have run and neither of those calls to have run since.
        /// </summary>
        private ProcDevice _ProcDevice;
        private Modeler _Modeler;
        private ModelingInfo _ModelingInfo;
        /// <summary>
        /// Pause form for the current run. PauseModeling shows it, and a run that ends stopped
        /// hides it.
        /// </summary>
        private frmPause _StopMsg;
        /// <summary>
        /// Set by the first Dispose call so that later calls skip the cleanup.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Gives assembly code the settings object itself. It reads null before InitializeSystem
        /// and after FinalizeSystem.
        /// </summary>
        internal ModelingInfo ModelingInfo { get { return _ModelingInfo; } }

        #region Constructor/Destructor
        /// <summary>
        /// Takes the screen count once. IsConnectCable and both layer loops compare against this
        /// snapshot, so any screen added or removed afterwards counts as a changed connection.
        /// </summary>
        public Flash75API()
        {
            _CameraCorrection.set(0.0, 0.0);
            this._iScreenCount = System.Windows.Forms.Screen.AllScreens.Length;
        }
        /// <summary>
        /// The finalizer passes false, so it only marks the object disposed and leaves the Modeler
        /// and the references to the garbage collector.
        /// </summary>
        ~Flash75API()
        {
            this.Dispose(false);
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            this.Dispose(true);
            // The managed cleanup has already run on this path, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only when isDisposing is true does it dispose the Modeler and drop the device and
        /// settings references. It neither closes the device link nor writes the settings files,
        /// which FinalizeSystem does, so FinalizeSystem belongs before Dispose when both are used.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!this.disposed)
            {
                if (isDisposing)
                {
                    if (this._Modeler != null)
                    {
                        this._Modeler.Dispose();
                        this._Modeler = null;
                    }
                    this._ProcDevice = null;
                    this._ModelingInfo = null;
                }
                this.disposed = true;
            }
        }
        #endregion

        #region ケーブル接続チェック
        private int _iScreenCount;

        /// <summary>
        /// カメラケーブルの接続チェック
        /// </summary>
        /// <remarks>
        /// LINK時のみ use
        /// </remarks>
        public bool IsConnectCable()
        {
            // Any difference from the constructor snapshot gives false, in either direction. For
            // example, two screens at construction and one now gives false, and so do three now.
            return (this._iScreenCount == System.Windows.Forms.Screen.AllScreens.Length);
        }
        #endregion

        #region 画像ファイル情報
        /// <summary>
        /// The getter returns the folder stored in the settings. The setter loads a new image
        /// folder as the model and resets the build to its first layer.
        /// </summary>
        public string ImagePath
        {
            get
            {
                return this._ModelingInfo.ModelFolderPath;
            }
            set
            {
                int fileCount;
                System.Collections.Generic.List<string> lFilename;

                // The returned count becomes TotalLayer. A count of zero or less throws before any
                // setting is assigned, so a folder without files leaves the previous model, layer
                // and height as they were.
                fileCount = this._ModelingInfo.GetFileList(value, out lFilename);
                if (fileCount <= 0)
                {
                    throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_FILE));
                }

                this._ModelingInfo.TotalLayer = fileCount;
                this._ModelingInfo.ModelFolderPath = value;

                // A new image set always restarts at layer 1 and height 0. The folder path is
                // written to prm.cfg before GetSettings(true) reloads it, and the projector is
                // re-initialised for the new images.
                this._ModelingInfo.CurLayer = 1;
                this._ModelingInfo.ModelingHight = 0.0;
                this._ModelingInfo.WriteFile();
                this._ModelingInfo.GetSettings(true);
                this._Modeler.InitializeProjector();
            }
        }
        #endregion

        #region
        /// <summary>
        /// These four properties pass straight through to static qsbase fields, so reads and writes
        /// through any Flash75API instance see the same values.
        /// </summary>
        internal ProcSpecification Specification
        {
            get { return qsbase._ProcSpecification; }
            set { qsbase._ProcSpecification = value; }
        }
        internal ProcSetting Setting
        {
            get { return qsbase._ProcSetting; }
            set { qsbase._ProcSetting = value; }
        }
        internal ProcStatus Status
        {
            get { return qsbase._ProcStatus; }
            set { qsbase._ProcStatus = value; }
        }
        internal enQSFlag QSWriteFlag
        {
            get { return qsbase.QSWriteFlag; }
            set { qsbase.QSWriteFlag = value; }
        }
        #endregion

        #region Communication

        /// <summary>
        /// Event declaration (Communication start)
        /// </summary>
        internal event EventHandler CommunicationStart;

        /// <summary>
        /// Event declaration (Communication end)
        /// </summary>
        internal event EventHandler CommunicationEnd;

        /// <summary>
        /// Relays the device's CommunicationStart to subscribers of this object, with this instance
        /// as sender and a new EventArgs in place of the device's arguments.
        /// </summary>
        protected void CommStart(object sender, EventArgs e)
        {
            // With no subscribers the event field is null, and the check keeps the relay from
            // throwing.
            if (this.CommunicationStart != null)
            {
                this.CommunicationStart(this, new EventArgs());
            }
        }

        /// <summary>
        /// Relays CommunicationEnd in the same way as CommStart.
        /// </summary>
        protected void CommEnd(object sender, EventArgs e)
        {
            if (this.CommunicationEnd != null)
            {
                this.CommunicationEnd(this, new EventArgs());
            }
        }
        #endregion

        #region Start up and end of the system
        /// <summary>
        /// ドライバインターフェスの初期化
        /// </summary>
        /// <returns>読み込みの可否</returns>
        public bool InitializeSystem()
        {
            // Order matters here. qsbase is initialised before the device is created, the relays
            // are attached before anything can use the link, and the Modeler gets the device and
            // settings before its projector is set up.
            int iResult = 0;

            qsbase.QSinit();

            this._ProcDevice = new ProcDevice();
            this._ProcDevice.CommunicationStart += new EventHandler(CommStart);
            this._ProcDevice.CommunicationEnd += new EventHandler(CommEnd);

            this._ModelingInfo = new ModelingInfo();

            this._Modeler = new Modeler();
            this._Modeler.ProcDevice = this._ProcDevice;
            this._Modeler.ModelingInfo = this._ModelingInfo;
            iResult = this._Modeler.InitializeProjector();

            // The InitializeProjector result does not change this return value. Modeling and
            // ResumeModeling call InitializeProjector again and throw when it returns nonzero.
            return true;
        }

        /// <summary>
        /// ドライバインターフェスの終了
        /// </summary>
        /// <returns>終了の可否</returns>
        public bool FinalizeSystem()
        {
            // Shutdown order: projector, the two settings writes, then spindle off and link close,
            // and qsbase shutdown last. The spindle step runs only when the link is already open,
            // because this method does not open the link just to switch the spindle off.
            enCommStatus status = enCommStatus.COMM_OK;

            this._Modeler.FinalizeProjector();
            this._ModelingInfo.WriteF75BaseFile();
            this._ModelingInfo.WriteFile();
            if (this._ProcDevice.machin_open_check())
            {
                // The wait runs only when the spindle command returns COMM_OK, but the link is
                // closed either way.
                status = this._ProcDevice.spdl_OnOff(Spindle.OFF, 10);

                if (status == enCommStatus.COMM_OK)
                {
                    this._ProcDevice.Wait_PEND();
                }
                this._ProcDevice.machin_close();
            }
            qsbase.QSend();

            // With _ModelingInfo null, ImagePath, the layer properties and the modeling methods
            // cannot be used until InitializeSystem creates new settings.
            this._ModelingInfo = null;
            return true;
        }

        /// <summary>
        /// 緊急停止
        /// </summary>
        internal void EmergencyStop()
        {
            // Passes the stop to the Modeler only. It opens no link and changes no layer or height
            // state here.
            this._Modeler.EmergencyStop();
        }

        public bool IsEmergencyStop()
        {
            return this._Modeler.IsEmergencyStop();
        }

        /// <summary>
        /// 原点位置へ移動
        /// </summary>
        public bool MoveHome()
        {
            // Public entry to MoveHome0, with the same open, peel and move sequence and the same
            // results and exceptions.
            return this.MoveHome0();
        }

        /// <summary>
        /// Get layer count
        /// </summary>
        public int LayerCount
        {
            get
            {
                // Counts the entries in LayerList, not TotalLayer. The layer loops treat the two
                // as separate by checking LayerList.Count before indexing it with CurLayer - 1.
                return this._ModelingInfo.LayerList.Count();
            }
        }

        /// <summary>
        /// Get current layer
        /// </summary>
        public int CurrentLayer
        {
            get
            {
                // CurLayer is counted from 1. NextLayer keeps it at TotalLayer or below, PrevLayer
                // keeps it at 1 or above, and a finished run leaves it at TotalLayer.
                return this._ModelingInfo.CurLayer;
            }
        }

        /// <summary>
        /// Get slice thickness
        /// </summary>
        public double SliceThickness
        {
            get
            {
                // The height step per layer. A run starting at layer 11 with Thick 0.05 begins at
                // height 0.05 × 10 = 0.5, and each finished layer adds 0.05.
                return this._ModelingInfo.Thick;
            }
        }

        /// <summary>
        /// Opens the link without the bookkeeping of the move methods, so the caller must pair it
        /// with ProcDeviceClose. While it is open, those methods reuse the link and leave it open.
        /// </summary>
        internal enCommStatus ProcDeviceOpen()
        {
            return this._ProcDevice.machin_open();
        }
        internal void ProcDeviceClose()
        {
            this._ProcDevice.machin_close();
        }



        /// <summary>
        /// Maps the Modeler's peeling result: -2 throws the soft-limit error, 1 returns false, and
        /// any other value, 0 included, returns true. MoveHome0 and MoveHome1 peel first and return
        /// false without moving when this returns false.
        /// </summary>
        internal bool Peeling()
        {
            int iRet;

            iRet = this._Modeler.Peeling();

            if (iRet == -2)
            {
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
            }

            if (iRet == 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        internal bool MoveHome0()
        {
            bool iOpenFlag = false;
            // The zero point goes to line_move_ABS as its second argument, so the target matches
            // the soft-limit check below, which tests home0_ABS alone.
            PointDbl pos = new PointDbl(0.0, 0.0);
            int iSoftLimit;

            try
            {
                #region Communication start
                // Records whether this call opened the link. Only a link opened here is closed in
                // the finally block, so a caller that already holds the link keeps it open
                // afterwards.
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        // Returns false without moving when the link cannot be opened. iOpenFlag
                        // is still false at that point, so the finally block closes nothing.
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
                #endregion

                #region Soft limit check
                //// ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    // A nonzero check result throws, and the finally block still closes a link
                    // opened above. The check runs only while the soft limit is enabled.
                    iSoftLimit = qsbase.ManualSoftLimitCheck(qsbase._HomePosition.home0_ABS);
                    if (iSoftLimit != 0)
                    {
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                #region 移動前の剥離動作
                // Peeling can also throw the soft-limit error. A false result ends the method
                // before any speed or move command is sent.
                if (!this.Peeling())
                {
                    return false;
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);

                // cur_pos goes by ref, so line_move_ABS can write the resulting position into the
                // shared qsbase status that every other method reads.
                this._ProcDevice.line_move_ABS(qsbase._HomePosition.home0_ABS, pos, ref qsbase._ProcStatus.cur_pos);
                // The wait runs before the finally block can close a link opened here.
                this._ProcDevice.Wait_PEND();
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }

        /// <summary>
        /// Stores the current position as home0 and sends no device command. For example, home1_ABS
        /// (100, 50), cur_pos (20, -5) and a zero correction give home0_pos (20, -5) relative to
        /// home1 and home0_ABS (120, 45).
        /// </summary>
        internal void SetHome0()
        {
            qsbase._HomePosition.home0_pos.x = qsbase._ProcStatus.cur_pos.x - this._CameraCorrection.x;
            qsbase._HomePosition.home0_pos.y = qsbase._ProcStatus.cur_pos.y - this._CameraCorrection.y;

            qsbase._HomePosition.home0_ABS.x = qsbase._HomePosition.home1_ABS.x + qsbase._HomePosition.home0_pos.x;
            qsbase._HomePosition.home0_ABS.y = qsbase._HomePosition.home1_ABS.y + qsbase._HomePosition.home0_pos.y;

        }

        /// <summary>
        /// Same sequence as MoveHome0 (open if needed, check the limit, peel, set speed, move,
        /// wait), but the target is home1_ABS with home1_pos as the second argument.
        /// </summary>
        internal bool MoveHome1()
        {
            bool iOpenFlag = false;
            int iSoftLimit;

            try
            {
                #region Communication start
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
                #endregion

                #region Software limit check
                //// ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    // The point checked is the one the move below goes to: home1_ABS plus home1_pos.
                    iSoftLimit = qsbase.ManualSoftLimitCheck(qsbase._HomePosition.home1_ABS + qsbase._HomePosition.home1_pos);
                    if (iSoftLimit != 0)
                    {
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                #region 移動前の剥離動作
                if (!this.Peeling())
                {
                    return false;
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);

                // The second argument is home1_pos rather than zero, and this matches the sum
                // checked against the soft limit above.
                this._ProcDevice.line_move_ABS(qsbase._HomePosition.home1_ABS, qsbase._HomePosition.home1_pos, ref qsbase._ProcStatus.cur_pos);
                this._ProcDevice.Wait_PEND();
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }
        /// <summary>
        /// Moves in two steps at the origin's X. The first step keeps Y at home1_ABS.y + cur_pos.y,
        /// the current absolute Y. The second sets Y to home_Org_ABS.y plus the current build
        /// height. Unlike the home moves, this method does not peel first.
        /// </summary>
        internal bool MoveBottom()
        {
            bool iOpenFlag = false;
            enCommStatus status = enCommStatus.COMM_OK;
            PointDbl pos;
            int iSoftLimit;

            try
            {
                #region Communication start
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
                #endregion

                // pos starts as the origin point, and that point is what the soft-limit check
                // tests. Its Y is then replaced before each of the two moves.
                pos.x = qsbase._HomePosition.home_Org_ABS.x;
                pos.y = qsbase._HomePosition.home_Org_ABS.y;

                #region ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    iSoftLimit = qsbase.ManualSoftLimitCheck(pos);
                    if (iSoftLimit != 0)
                    {
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);

                // For example, home1_ABS.y 50 and cur_pos.y 8 give a first target Y of 58. Only X
                // changes toward the origin, apart from any home1_pos offset.
                pos.y = qsbase._HomePosition.home1_ABS.y + qsbase._ProcStatus.cur_pos.y;

                status = this._ProcDevice.line_move_ABS(pos, qsbase._HomePosition.home1_pos, ref qsbase._ProcStatus.cur_pos);
                // A failed move only skips its wait. The second move is still sent.
                if (status == enCommStatus.COMM_OK)
                {
                    this._ProcDevice.Wait_PEND();
                }

                // With an origin Y of 10 and a ModelingHight of 2.5, the second target Y is 12.5,
                // the height reached by the layers built so far.
                pos.y = qsbase._HomePosition.home_Org_ABS.y + this._ModelingInfo.ModelingHight;
                status = this._ProcDevice.line_move_ABS(pos, qsbase._HomePosition.home1_pos, ref qsbase._ProcStatus.cur_pos);
                if (status == enCommStatus.COMM_OK)
                {
                    this._ProcDevice.Wait_PEND();
                }
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }
        /// <summary>
        /// Same two-step path as MoveBottom, but the second move goes to home_Org_ABS itself.
        /// Before moving, a build that has started is reset to height 0 and layer 1.
        /// </summary>
        internal bool MoveZ0()
        {
            bool iOpenFlag = false;
            enCommStatus status = enCommStatus.COMM_OK;
            PointDbl pos;
            int iSoftLimit;

            try
            {
                #region 通信開始するかチェック
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
            #endregion

                #region 造形高さリセット
                // The reset runs before the soft-limit check and the moves, so even a soft-limit
                // throw or a failed move leaves height 0 and layer 1. A failure to open the link
                // returns before the reset.
                if (this._ModelingInfo.ModelingHight > 0)
                {
                    this._ModelingInfo.ModelingHight = 0;
                    this._ModelingInfo.CurLayer = 1;
                }
                #endregion

                pos.x = qsbase._HomePosition.home_Org_ABS.x;
                pos.y = qsbase._HomePosition.home_Org_ABS.y;

                #region ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    iSoftLimit = qsbase.ManualSoftLimitCheck(pos);
                    if (iSoftLimit != 0)
                    {
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);

                pos.y = qsbase._HomePosition.home1_ABS.y + qsbase._ProcStatus.cur_pos.y;

                status = this._ProcDevice.line_move_ABS(pos, qsbase._HomePosition.home1_pos, ref qsbase._ProcStatus.cur_pos);
                if (status == enCommStatus.COMM_OK)
                {
                    this._ProcDevice.Wait_PEND();
                }

                status = this._ProcDevice.line_move_ABS(qsbase._HomePosition.home_Org_ABS, qsbase._HomePosition.home1_pos, ref qsbase._ProcStatus.cur_pos);
                if (status == enCommStatus.COMM_OK)
                {
                    this._ProcDevice.Wait_PEND();
                }
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }
        /// <summary>
        /// Makes the current position the new origin and home1. The new point is home1_ABS +
        /// cur_pos - correction, cur_pos is then measured from it, and home0_pos, home1_pos and
        /// home4_ABS are rebuilt from it. The home3 check can undo the origin change and throw; the
        /// later home-point checks only show a warning. A successful run ends at height 0 and layer
        /// 1.
        /// </summary>
        internal bool SetZ0()
        {
            PointDbl org1ABS, org1pos;
            PointDbl home0_ABS;
            PointDbl org_ABS;
            int iRtn = 0;
            PointDbl p1ABS;
            PointDbl p2ABS;
            double dDiffX, dDiffY;

            // org1pos first keeps the old cur_pos for the rollback. Later it is reused as an out
            // argument of CalcHomePos.
            org1pos = qsbase._ProcStatus.cur_pos;
            home0_ABS = qsbase._HomePosition.home0_ABS;
            org_ABS = qsbase._HomePosition.home_Org_ABS;
            // p1ABS is the current absolute position. It is kept so that cur_pos can be measured
            // again after home1_ABS moves.
            p1ABS.x = qsbase._HomePosition.home1_ABS.x + qsbase._ProcStatus.cur_pos.x;
            p1ABS.y = qsbase._HomePosition.home1_ABS.y + qsbase._ProcStatus.cur_pos.y;

            // CorrectDeg is zeroed. CorrectCross becomes 90.0 only when CrossOption is 0;
            // otherwise it keeps its value.
            qsbase.CorrectDeg = 0.0;

            if (qsbase.CrossOption == 0)
            {
                qsbase.CorrectCross = 90.0;
            }

            // For example, home1_ABS (100, 50), cur_pos (3, 4) and a zero correction give a
            // home_Org_ABS of (103, 54).
            qsbase._HomePosition.home_Org_ABS.x = qsbase._HomePosition.home1_ABS.x + qsbase._ProcStatus.cur_pos.x - this._CameraCorrection.x;
            qsbase._HomePosition.home_Org_ABS.y = qsbase._HomePosition.home1_ABS.y + qsbase._ProcStatus.cur_pos.y - this._CameraCorrection.y;

            // p2ABS is the machine position that home3_ABS and home3_pos imply for the current
            // home1. Unlike the Manual checks, _SoftLimit.Enable is not tested here; SoftLimitCheck
            // passes every point when it is off.
            p2ABS.x = qsbase._HomePosition.home3_ABS.x - qsbase._HomePosition.home3_pos.x;
            p2ABS.y = qsbase._HomePosition.home3_ABS.y - qsbase._HomePosition.home3_pos.y;

            #region ソフトリミットチェック
            iRtn = qsbase.SoftLimitCheck(p2ABS);
            if (iRtn != 0)
            {
                // Rollback path. The origin is restored; home1 is left as it is, and the cleared
                // correction angles stay cleared. cur_pos is restored and the soft-limit error is
                // thrown.
                qsbase._HomePosition.home_Org_ABS.x = org_ABS.x;
                qsbase._HomePosition.home_Org_ABS.y = org_ABS.y;

                qsbase._ProcStatus.cur_pos.x = org1pos.x;
                qsbase._ProcStatus.cur_pos.y = org1pos.y;
                // Writes the restored cur_pos back to qsbase's pulse count so that the position
                // and pulse values agree again before the throw.
                qsbase.set_cur_pulse(qsbase._ProcStatus.cur_pos);
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
            }
            #endregion

            // From here on, home1 is the new origin, and the relative positions below are measured
            // from it.
            qsbase._HomePosition.home1_ABS.x = qsbase._HomePosition.home_Org_ABS.x;
            qsbase._HomePosition.home1_ABS.y = qsbase._HomePosition.home_Org_ABS.y;

            // CalcHomePos fills org1ABS and org1pos from the updated home data. They are checked
            // in turn, and only the first failure shows a warning box; nothing is rolled back and
            // the method goes on.
            this._ProcDevice.CalcHomePos(out org1ABS, out org1pos);
            iRtn = qsbase.SoftLimitCheck(org1ABS);
            if (iRtn != 0)
            {
                System.Windows.Forms.MessageBox.Show(
                    Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT),
                    qsmsg.Message(qsmsg.enMsg.WARNING),
                    System.Windows.Forms.MessageBoxButtons.OK);
            }
            else
            {
                iRtn = qsbase.SoftLimitCheck(org1pos);
                if (iRtn != 0)
                {
                    System.Windows.Forms.MessageBox.Show(
                        Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT),
                        qsmsg.Message(qsmsg.enMsg.WARNING),
                        System.Windows.Forms.MessageBoxButtons.OK);
                }
            }
            // Continuing the example, p1ABS (103, 54) minus the new home1_ABS (103, 54) gives a
            // cur_pos of (0, 0). A nonzero correction c leaves cur_pos equal to c.
            qsbase._ProcStatus.cur_pos.x = p1ABS.x - qsbase._HomePosition.home1_ABS.x;
            qsbase._ProcStatus.cur_pos.y = p1ABS.y - qsbase._HomePosition.home1_ABS.y;
            qsbase.set_cur_pulse(qsbase._ProcStatus.cur_pos);
            // After the pulse update, cur_pos is read back from qsbase, so it holds whatever value
            // the pulse conversion produces.
            qsbase.get_cur_pos(out qsbase._ProcStatus.cur_pos);

            // home0_ABS itself does not change, and only its offset from the new home1 is
            // recomputed. With home0_ABS (120, 45) and a new home1 of (103, 54), home0_pos becomes
            // (17, -9).
            dDiffX = qsbase._HomePosition.home0_ABS.x - qsbase._HomePosition.home1_ABS.x;
            dDiffY = qsbase._HomePosition.home0_ABS.y - qsbase._HomePosition.home1_ABS.y;

            qsbase._HomePosition.home0_pos.x = dDiffX;
            qsbase._HomePosition.home0_pos.y = dDiffY;
            qsbase._HomePosition.home1_pos.x = 0.0;
            qsbase._HomePosition.home1_pos.y = 0.0;

            // home4_ABS is rebuilt from its relative offset, so home4 keeps its distance from
            // home1. home3_ABS and home3_pos are left unchanged.
            qsbase._HomePosition.home4_ABS.x = qsbase._HomePosition.home1_ABS.x +
                                                qsbase._HomePosition.home4_pos.x;
            qsbase._HomePosition.home4_ABS.y = qsbase._HomePosition.home1_ABS.y +
                                                qsbase._HomePosition.home4_pos.y;

            // Writes the cur_pos just read back into the pulse count once more, before the build
            // counters are reset.
            qsbase.set_cur_pulse(qsbase._ProcStatus.cur_pos);
            this._ModelingInfo.ModelingHight = 0;
            this._ModelingInfo.CurLayer = 1;

            return true;
        }





        //// 画像座標/機械座標の補正量を求め、ＡＢＯを対応する座標へ移動させる
        private bool FPdlgsetorg()
        {
            // Shifts home1_ABS by cur_pos - correction and rounds the result to whole pulses. It
            // then rebuilds home0_pos against it, zeroes home1_pos and sets cur_pos to the
            // correction. iRtn is never changed, so the method returns true.
            bool iRtn = true;

            //// ＡＢＳ補正------(start)
            qsbase._HomePosition.home1_ABS.x = qsbase._HomePosition.home1_ABS.x + qsbase._ProcStatus.cur_pos.x - this._CameraCorrection.x;
            qsbase._HomePosition.home1_ABS.y = qsbase._HomePosition.home1_ABS.y + qsbase._ProcStatus.cur_pos.y - this._CameraCorrection.y;
            PointInt tPointInt;
            // Going from coordinates to a PointInt of pulses and back snaps home1_ABS to the
            // nearest coordinate that a whole pulse count can express, before any offset is
            // derived from it.
            qsbase.cord_to_pulse(qsbase._HomePosition.home1_ABS, out tPointInt);
            qsbase.pulse_to_cord(tPointInt, out qsbase._HomePosition.home1_ABS);
            // home0_ABS stays where it is, and only its offset from the shifted home1 changes.
            qsbase._HomePosition.home0_pos.x = qsbase._HomePosition.home0_ABS.x - qsbase._HomePosition.home1_ABS.x;
            qsbase._HomePosition.home0_pos.y = qsbase._HomePosition.home0_ABS.y - qsbase._HomePosition.home1_ABS.y;
            qsbase._HomePosition.home1_pos.x = 0.0;
            qsbase._HomePosition.home1_pos.y = 0.0;

            //// Curr = Curr - AlyPos（カメラ座標 - 機械座標のオフセット値 = 機械座標）
            qsbase._ProcStatus.cur_pos.x = 0.0 + this._CameraCorrection.x;
            qsbase._ProcStatus.cur_pos.y = 0.0 + this._CameraCorrection.y;
            // cur_pos now equals the correction, so with a zero correction the head reads as
            // standing exactly at the new home1. The pulse count is updated to match.
            qsbase.set_cur_pulse(qsbase._ProcStatus.cur_pos);

            return iRtn;
        }

        /// <summary>
        /// Records the current position as home3 and moves home4 by the same amount home3 moved, so
        /// home4 keeps its offset from home3. For example, an old home3_pos of (10, 0) and a new
        /// one of (12, 1) turn a home4_pos of (30, 5) into (32, 6).
        /// </summary>
        private bool FPdlgSetP3Pos()
        {
            bool iRtn = true;
            // org holds the old home3_pos so that the shift can be applied to home4 after
            // home3_pos is overwritten.
            PointDbl org = new PointDbl();

            ////P3 relative distance calculation-----(Start)       
            org.x = qsbase._HomePosition.home3_pos.x;
            org.y = qsbase._HomePosition.home3_pos.y;
            // With a zero correction, home3_ABS is the absolute position of the head, and
            // home3_pos below is that position's offset from home1.
            qsbase._HomePosition.home3_ABS.x = qsbase._HomePosition.home1_ABS.x +
                                        qsbase._ProcStatus.cur_pos.x - this._CameraCorrection.x;
            qsbase._HomePosition.home3_ABS.y = qsbase._HomePosition.home1_ABS.y +
                                        qsbase._ProcStatus.cur_pos.y - this._CameraCorrection.y;
            qsbase._HomePosition.home3_pos.x = qsbase._HomePosition.home3_ABS.x -
                                               qsbase._HomePosition.home1_ABS.x;
            qsbase._HomePosition.home3_pos.y = qsbase._HomePosition.home3_ABS.y -
                                               qsbase._HomePosition.home1_ABS.y;

            // The shift is the new home3_pos minus the old one. home4_ABS is then rebuilt from
            // home1_ABS so that the absolute and relative values agree.
            qsbase._HomePosition.home4_pos.x = qsbase._HomePosition.home4_pos.x +
                                               qsbase._HomePosition.home3_pos.x - org.x;
            qsbase._HomePosition.home4_pos.y = qsbase._HomePosition.home4_pos.y +
                                               qsbase._HomePosition.home3_pos.y - org.y;
            qsbase._HomePosition.home4_ABS.x = qsbase._HomePosition.home1_ABS.x +
                                               qsbase._HomePosition.home4_pos.x;
            qsbase._HomePosition.home4_ABS.y = qsbase._HomePosition.home1_ABS.y +
                                               qsbase._HomePosition.home4_pos.y;
            //P3 relative distance calculation-----(End)

            return iRtn;
        }

        /// <summary>
        /// XY原点（P1）へ移動
        /// </summary>
        internal bool MoveOrigin()
        {
            // Runs FPZ_XYOrigin with 2 and then with 1, the second call only if the first returns
            // COMM_OK, and then resets the position bookkeeping.
            bool iOpenFlag = false;
            enCommStatus status;

            try
            {
                #region Communication start
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
                #endregion

                status = this._ProcDevice.FPZ_XYOrigin(2);
                if (status == enCommStatus.COMM_OK)
                {
                    status = this._ProcDevice.FPZ_XYOrigin(1);
                }
                if (status == enCommStatus.COMM_OK)
                {
                    this._ProcDevice.Wait_PEND();
                }

                // cur_pos becomes -home1_ABS, so the absolute position home1_ABS + cur_pos reads
                // (0, 0). For example, home1_ABS (103, 54) gives a cur_pos of (-103, -54). The
                // correction pulse counts are also cleared.
                qsbase._ProcStatus.cur_pos.x = qsbase._HomePosition.home1_ABS.x * -1.0;
                qsbase._ProcStatus.cur_pos.y = qsbase._HomePosition.home1_ABS.y * -1.0;
                qsbase.set_cur_pulse(qsbase._ProcStatus.cur_pos);
                qsbase._ProcStatus.cur_CorPul.x = 0;
                qsbase._ProcStatus.cur_CorPul.y = 0;
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }
        #endregion

        #region Modeling
        /// <summary>
        /// Runs a build from iStartLayer. It opens the link, sets up the projector, derives the
        /// starting height, switches the spindle on and moves to the peeling position, then
        /// displays layers until the end, a stop or an error. It returns false when the run ends
        /// stopped and true otherwise. A finished run first moves to home0.
        /// </summary>
        public bool Modeling(int iStartLayer = 1, int iPauseLayer = -1)
        {
            // Clears qsbase's AfterErrFlag before any check, so a failing call also leaves it at
            // 0.
            qsbase.AfterErrFlag = 0;

            // No layers throws before the link is opened.
            if (this._ModelingInfo.TotalLayer == 0)
            {
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_MODEL));
            }

            // Start layers below 1 are clamped, so 0 or -5 starts at layer 1.
            if (iStartLayer < 1)
            {
                iStartLayer = 1;
            }

            // A start layer past the end returns true without opening the link or changing any
            // state. For example, TotalLayer 50 with iStartLayer 60.
            if (this._ModelingInfo.TotalLayer < iStartLayer) return true;

            ////　通信開始
            enCommStatus status;
            enCommStatus iRet = this._ProcDevice.machin_open();
            if (iRet != enCommStatus.COMM_OK)
            {
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_OPEN));
            }

            //// プロジェクタ初期設定
            int iResult;
            // A nonzero projector result closes the link opened above and throws. No layer or
            // height has been set at that point.
            iResult = this._Modeler.InitializeProjector();
            if (iResult != 0)
            {
                this._ProcDevice.machin_close();
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_OPEN));
            }

            this._ModelingInfo.CurLayer = iStartLayer;
            // Height is Thick × (start - 1). Start 1 gives 0, and Thick 0.1 with start 21 gives
            // 2.0.
            this._ModelingInfo.ModelingHight = this._ModelingInfo.Thick * (iStartLayer - 1);

            this._ModelingInfo.StartTime = DateTime.Now;

            ////　コマンド発行--->スピンドルオン
            status = this._ProcDevice.spdl_OnOff(Spindle.ON, 10);
            // A failed spindle-on command only skips the wait. The run still goes on to the
            // peeling position.
            if (status == enCommStatus.COMM_OK)
            {
                this._ProcDevice.Wait_PEND();
            }

            //// 剥離作業除法置のセット
            status = this._Modeler.MovePeelingPosition();
            // A peeling-position failure closes the link and throws. No modeling event has been
            // raised yet.
            if (status != enCommStatus.COMM_OK)
            {
                this._ProcDevice.machin_close();
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_PEELING));
            }

            //// 露光の開始
            if (this.BeginModeling != null)
            {
                this.BeginModeling(this, new BeginModelingEventArgs());
            }

            // _StopMsg is created here and in ResumeModeling, the earlier one disposed.
            // PauseModeling dereferences it, so it must not be called before one of these has run.
            if (this._StopMsg != null) this._StopMsg.Dispose();
            this._StopMsg = new frmPause();
            this._StopMsg.Hide();
            // StopFlag is cleared here, so a PauseModeling call made before this point has no
            // effect on this run.
            this._ModelingInfo.StopFlag = false;

            while (true)
            {
                // Past the last layer, CurLayer is pulled back to TotalLayer, so after a full
                // 50-layer run CurrentLayer reads 50, not 51.
                if (this._ModelingInfo.CurLayer > this._ModelingInfo.TotalLayer)
                {
                    this._ModelingInfo.CurLayer = this._ModelingInfo.TotalLayer;
                    break;
                }

                // Checked at the top of each pass. It is set by PauseModeling or by the checks at
                // the end of the previous pass, and the layer in progress always finishes first.
                if (this._ModelingInfo.StopFlag) break;

                if (this.LayerIrradiation != null)
                {
                    this.LayerIrradiation(this, new LayerIrradiationEventArgs());
                }

                // Here DisplayOfLayer gets false, whereas Irradiation passes true by default.
                iResult = this._Modeler.DisplayOfLayer(false);
                // Result 1 (a stop during the move) ends the run as a pause does: the display and
                // spindle go off, the connection is closed and false is returned.
                if (iResult == 1)
                {
                    this._ModelingInfo.StopFlag = true;
                    break;
                }
                // Any other nonzero result leaves StopFlag false. The run then takes the finishing
                // path: EndModeling, display and spindle off, the move to home0 and a true return.
                if (iResult != 0)
                {
                    break;
                }

                if (this.LayerCompleted != null)
                {
                    this.LayerCompleted(this, new LayerCompletedEventArgs());
                }

                // Height and layer advance only after a layer succeeds. A stop or error inside
                // DisplayOfLayer leaves CurLayer on the unfinished layer, which is where
                // ResumeModeling starts.
                this._ModelingInfo.ModelingHight += this._ModelingInfo.Thick;
                this._ModelingInfo.CurLayer++;

                //// 停止フラグの設定
                if ((this._ModelingInfo.CurLayer <= this._ModelingInfo.LayerList.Count) && (this._ModelingInfo.LayerList[this._ModelingInfo.CurLayer - 1].Pasuse == true))
                {
                    // The pause mark belongs to the layer about to be exposed. LayerList is
                    // indexed from 0, so after layer 4 CurLayer is 5 and entry 4 is read. The
                    // Count check keeps the index in range when TotalLayer is larger than the
                    // list.
                    this._ModelingInfo.StopFlag = true;
                }

                // The match is against the next layer, so iPauseLayer 10 stops after layer 9 is
                // exposed. The default -1 never matches, because CurLayer starts at 1 or more.
                if (this._ModelingInfo.CurLayer == iPauseLayer)
                {
                    this._ModelingInfo.StopFlag = true;
                }

                //// ケーブルの引っ掛かりを検出し、ポーズさせる
                if (this._iScreenCount != System.Windows.Forms.Screen.AllScreens.Length)
                {
                    // A changed screen count stops the run after the current layer, the same way
                    // IsConnectCable reports a change.
                    this._ModelingInfo.StopFlag = true;
                }
            }

            //////露光の終了
            if (this.EndModeling != null)
            {
                // Raised before the display and spindle are switched off, and also for stopped
                // runs and loop errors.
                this.EndModeling(this, new EndModelingEventArgs());
            }
            this._Modeler.DisplayOff();
            status = this._ProcDevice.spdl_OnOff(Spindle.OFF, 10);

            if (status == enCommStatus.COMM_OK)
            {
                this._ProcDevice.Wait_PEND();
            }

            // The move to home0 runs only when the run ended without StopFlag. A stopped run
            // leaves the position unchanged for ResumeModeling.
            if (this._ModelingInfo.StopFlag == false)
            {
                PointDbl ABS, pos;
                pos.x = 0.0;
                pos.y = 0.0;
                ABS.x = qsbase._HomePosition.home0_ABS.x;
                ABS.y = qsbase._HomePosition.home0_ABS.y;

                #region ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    int iSoftLimit = qsbase.ManualSoftLimitCheck(ABS);
                    if (iSoftLimit != 0)
                    {
                        // The spindle is already off here. The link is closed before the
                        // soft-limit error is thrown, and the method then returns no value.
                        this._ProcDevice.machin_close();
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);

                // Zero second argument, as in MoveHome0, so the target is the home0_ABS point
                // checked above.
                status = this._ProcDevice.line_move_ABS(ABS, pos, ref qsbase._ProcStatus.cur_pos);
                if (status == enCommStatus.COMM_OK)
                {
                    this._ProcDevice.Wait_PEND();
                }
            }

            // Closed on both the stopped path and the finished path, since this method opened the
            // link itself.
            this._ProcDevice.machin_close();

            if (this._ModelingInfo.StopFlag == true)
            {
                // The flag is cleared as part of the false return, so reading StopFlag after the
                // call does not show that the run was paused; the return value does.
                this._StopMsg.Hide();
                this._ModelingInfo.StopFlag = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only shows the form and raises the flag. A running loop sees the flag at its next pass,
        /// after the current layer. Called outside a run, the flag is cleared when the next run
        /// starts.
        /// </summary>
        public void PauseModeling()
        {
            this._StopMsg.Show();
            this._ModelingInfo.StopFlag = true;
        }
        /// <summary>
        /// Same sequence as Modeling, but it continues from the current CurLayer and ModelingHight
        /// and does not recompute them, with no clamp or early return for the start layer. If
        /// CurLayer already exceeds TotalLayer, the loop exits at once, CurLayer is set to
        /// TotalLayer, and the run finishes with the move to home0. StartTime is not reset.
        /// </summary>
        public bool ResumeModeling(int iPauseLayer = -1)
        {
            qsbase.AfterErrFlag = 0;

            if (this._ModelingInfo.TotalLayer == 0)
            {
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_MODEL));
            }

            //// 通信開始
            enCommStatus status;
            // Unlike Modeling, no start-layer check comes before this open, so every call with
            // layers present opens the link.
            enCommStatus iRet = this._ProcDevice.machin_open();
            if (iRet != enCommStatus.COMM_OK)
            {
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_OPEN));
            }

            //// プロジェクタ初期設定
            int iResult;
            // A nonzero projector result closes the link and throws before any event, as in
            // Modeling.
            iResult = this._Modeler.InitializeProjector();
            if (iResult != 0)
            {
                this._ProcDevice.machin_close();
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_OPEN));
            }

            ////　コマンド発行--->スピンドルオン
            status = this._ProcDevice.spdl_OnOff(Spindle.ON, 10);
            if (status == enCommStatus.COMM_OK)
            {
                this._ProcDevice.Wait_PEND();
            }

            //// 剥離作業除法置のセット
            status = this._Modeler.MovePeelingPosition();
            if (status != enCommStatus.COMM_OK)
            {
                this._ProcDevice.machin_close();
                throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_PEELING));
            }

            //// 露光の開始
            if (this.BeginModeling != null)
            {
                this.BeginModeling(this, new BeginModelingEventArgs());
            }

            // The old pause form is disposed and a hidden one is created. The cleared StopFlag
            // means a pause requested before the resume does not stop it at once.
            if (this._StopMsg != null) this._StopMsg.Dispose();
            this._StopMsg = new frmPause();
            this._StopMsg.Hide();
            this._ModelingInfo.StopFlag = false;

            while (true)
            {
                // Also covers a resume at a CurLayer beyond the end, which goes straight to the
                // finishing path.
                if (this._ModelingInfo.CurLayer > this._ModelingInfo.TotalLayer)
                {
                    this._ModelingInfo.CurLayer = this._ModelingInfo.TotalLayer;
                    break;
                }

                if (this._ModelingInfo.StopFlag) break;

                if (this.LayerIrradiation != null)
                {
                    this.LayerIrradiation(this, new LayerIrradiationEventArgs());
                }

                // Same result handling as Modeling. Result 1 ends the run as a pause does.
                iResult = this._Modeler.DisplayOfLayer(false);
                if (iResult == 1)
                {
                    this._ModelingInfo.StopFlag = true;
                    break;
                }
                if (iResult != 0)
                {
                    break;
                }

                if (this.LayerCompleted != null)
                {
                    this.LayerCompleted(this, new LayerCompletedEventArgs());
                }

                this._ModelingInfo.ModelingHight += this._ModelingInfo.Thick;
                // Height grows from the value left by the earlier run, so a resume at layer 21
                // with Thick 0.1 continues from the 2.0 stored there.
                this._ModelingInfo.CurLayer++;

                //// 停止フラグの設定
                if ((this._ModelingInfo.CurLayer <= this._ModelingInfo.LayerList.Count) && (this._ModelingInfo.LayerList[this._ModelingInfo.CurLayer - 1].Pasuse == true))
                {
                    this._ModelingInfo.StopFlag = true;
                }

                // As in Modeling, this matches the next layer to be exposed, and -1 does not
                // match.
                if (this._ModelingInfo.CurLayer == iPauseLayer)
                {
                    this._ModelingInfo.StopFlag = true;
                }

                //// ケーブルの引っ掛かりを検出し、ポーズさせる
                if (this._iScreenCount != System.Windows.Forms.Screen.AllScreens.Length)
                {
                    // A changed screen count pauses the resumed run in the same way.
                    this._ModelingInfo.StopFlag = true;
                }
            }

            //////露光の終了
            if (this.EndModeling != null)
            {
                this.EndModeling(this, new EndModelingEventArgs());
            }
            this._Modeler.DisplayOff();
            status = this._ProcDevice.spdl_OnOff(Spindle.OFF, 10);

            if (status == enCommStatus.COMM_OK)
            {
                this._ProcDevice.Wait_PEND();
            }

            // Only a run that ends without a stop returns to home0. A stopped run leaves the
            // position for the next resume.
            if (this._ModelingInfo.StopFlag == false)
            {
                PointDbl ABS, pos;
                pos.x = 0.0;
                pos.y = 0.0;
                ABS.x = qsbase._HomePosition.home0_ABS.x;
                ABS.y = qsbase._HomePosition.home0_ABS.y;

                #region ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    int iSoftLimit = qsbase.ManualSoftLimitCheck(ABS);
                    if (iSoftLimit != 0)
                    {
                        this._ProcDevice.machin_close();
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);

                status = this._ProcDevice.line_move_ABS(ABS, pos, ref qsbase._ProcStatus.cur_pos);
                if (status == enCommStatus.COMM_OK)
                {
                    this._ProcDevice.Wait_PEND();
                }
            }

            this._ProcDevice.machin_close();

            // A stopped run hides the pause form, clears the flag and returns false. Otherwise the
            // call returns true.
            if (this._ModelingInfo.StopFlag == true)
            {
                this._StopMsg.Hide();
                this._ModelingInfo.StopFlag = false;
                return false;
            }

            return true;
        }

        #endregion

        #region Manual Opertion

        /// <summary>
        /// X-; 搬送
        /// </summary>
        internal bool MoveLeft()
        {
            // Jogs X down by move_rang, measured from home1 through line_move. For example,
            // cur_pos.x 12.0 and move_rang 0.5 give a target X of 11.5, and the limit check uses
            // home1_ABS.x + 11.5.
            enCommStatus status = enCommStatus.COMM_OK;
            bool iOpenFlag = false;
            PointDbl pos, ABS;
            int iSoftLimit;

            try
            {
                #region Communication start
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
                #endregion

                pos.x = qsbase._ProcStatus.cur_pos.x - qsbase._ProcSetting.move_rang;
                pos.y = qsbase._ProcStatus.cur_pos.y;

                #region ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    // Only the absolute form of the target is checked, and the move itself takes
                    // the relative pos.
                    ABS.x = qsbase._HomePosition.home1_ABS.x + pos.x;
                    ABS.y = qsbase._HomePosition.home1_ABS.y + pos.y;
                    iSoftLimit = qsbase.ManualSoftLimitCheck(ABS);
                    if (iSoftLimit != 0)
                    {
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);
                status = this._ProcDevice.line_move(pos, ref qsbase._ProcStatus.cur_pos);
                // A failed move returns false without waiting. The finally block still closes a
                // link opened here.
                if (status != enCommStatus.COMM_OK)
                {
                    return false;
                }

                this._ProcDevice.Wait_PEND();
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }

        /// <summary>
        /// X+; 搬送
        /// </summary>
        internal bool MoveRight()
        {
            // Mirror of MoveLeft, with X increased by move_rang. For example, 12.0 becomes 12.5.
            enCommStatus status = enCommStatus.COMM_OK;
            bool iOpenFlag = false;
            PointDbl pos, ABS;
            int iSoftLimit;

            try
            {
                #region Communication start
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
                #endregion

                pos.x = qsbase._ProcStatus.cur_pos.x + qsbase._ProcSetting.move_rang;
                pos.y = qsbase._ProcStatus.cur_pos.y;

                #region ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    ABS.x = qsbase._HomePosition.home1_ABS.x + pos.x;
                    ABS.y = qsbase._HomePosition.home1_ABS.y + pos.y;
                    iSoftLimit = qsbase.ManualSoftLimitCheck(ABS);
                    if (iSoftLimit != 0)
                    {
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);
                // The relative target goes to line_move. A failed status returns false, and the
                // finally block still closes a link opened here.
                status = this._ProcDevice.line_move(pos, ref qsbase._ProcStatus.cur_pos);
                if (status != enCommStatus.COMM_OK)
                {
                    return false;
                }

                this._ProcDevice.Wait_PEND();
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }

        /// <summary>
        /// Y-; 搬送
        /// </summary>
        internal bool MoveDown()
        {
            // Same as MoveLeft but on Y, which drops by move_rang. For example, 8.0 with a
            // move_rang of 0.5 gives 7.5.
            enCommStatus status = enCommStatus.COMM_OK;
            bool iOpenFlag = false;
            PointDbl pos, ABS;
            int iSoftLimit;

            try
            {
                #region Communication start
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
                #endregion

                pos.x = qsbase._ProcStatus.cur_pos.x;
                pos.y = qsbase._ProcStatus.cur_pos.y - qsbase._ProcSetting.move_rang;

                #region ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    ABS.x = qsbase._HomePosition.home1_ABS.x + pos.x;
                    ABS.y = qsbase._HomePosition.home1_ABS.y + pos.y;
                    iSoftLimit = qsbase.ManualSoftLimitCheck(ABS);
                    if (iSoftLimit != 0)
                    {
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);
                // A failed move returns false without waiting for the device, and cur_pos keeps
                // whatever line_move wrote to it.
                status = this._ProcDevice.line_move(pos, ref qsbase._ProcStatus.cur_pos);
                if (status != enCommStatus.COMM_OK)
                {
                    return false;
                }

                this._ProcDevice.Wait_PEND();
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }

        /// <summary>
        /// Y+; 搬送
        /// </summary>
        internal bool MoveUp()
        {
            // Same as MoveDown with Y increased by move_rang. Like every jog, it needs the soft
            // limit to pass when the limit is enabled.
            enCommStatus status = enCommStatus.COMM_OK;
            bool iOpenFlag = false;
            PointDbl pos, ABS;
            int iSoftLimit;

            try
            {
                #region Communication start
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
                #endregion

                pos.x = qsbase._ProcStatus.cur_pos.x;
                pos.y = qsbase._ProcStatus.cur_pos.y + qsbase._ProcSetting.move_rang;

                #region ソフトリミットチェック
                if (qsbase._SoftLimit.Enable)
                {
                    ABS.x = qsbase._HomePosition.home1_ABS.x + pos.x;
                    ABS.y = qsbase._HomePosition.home1_ABS.y + pos.y;
                    iSoftLimit = qsbase.ManualSoftLimitCheck(ABS);
                    if (iSoftLimit != 0)
                    {
                        throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT));
                    }
                }
                #endregion

                this._ProcDevice.move_speed(this._ModelingInfo.MoveSpeed);

                // A failed move returns false before the wait. A successful one waits before the
                // finally block can close the link.
                status = this._ProcDevice.line_move(pos, ref qsbase._ProcStatus.cur_pos);
                if (status != enCommStatus.COMM_OK)
                {
                    return false;

                }
                this._ProcDevice.Wait_PEND();
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }

        /// <summary>
        /// Moves the spindle up to a Z stop chosen from the camera settings. Without a camera, or
        /// with an OffsetZ of 0 or less, the target is ZPOS0, and the method returns at once when
        /// already there. With a positive OffsetZ the target is ZPOS1 unless the spindle is already
        /// at ZPOS1. It never opens the link and returns true in every branch.
        /// </summary>
        internal bool MoveRear()
        {
            enCommStatus status = enCommStatus.COMM_OK;

            #region Rev.007.007 OffsetZ type Double -> type int
            int iOffset = 0;
            // The camera-disabled branch and the camera branch with an OffsetZ of 0 or less do the
            // same thing.
            if (!qsbase._CameraInfo.Enable)
            {
                if (qsbase._ProcStatus.cur_up_down == ZPosition.ZPOS0) return true;
                status = this._ProcDevice.spdl_up(ZPosition.ZPOS0, 0);
                iOffset = 1;
                if (status == enCommStatus.COMM_OK)
                {
                    this._ProcDevice.Wait_PEND();
                }
            }
            else
            {
                if (qsbase._CameraInfo.OffsetZ <= 0.0)
                {
                    if (qsbase._ProcStatus.cur_up_down == ZPosition.ZPOS0) return true;
                    status = this._ProcDevice.spdl_up(ZPosition.ZPOS0, 0);
                    iOffset = 1;
                    if (status == enCommStatus.COMM_OK)
                    {
                        this._ProcDevice.Wait_PEND();
                    }
                }
                else if (qsbase._ProcStatus.cur_up_down != ZPosition.ZPOS1)
                {
                    // This branch runs from ZPOS0 or ZPOS2 alike. Going from ZPOS0 to ZPOS1 still
                    // calls spdl_up.
                    status = this._ProcDevice.spdl_up(ZPosition.ZPOS1, 0);
                    iOffset = 1;
                    if (status == enCommStatus.COMM_OK)
                    {
                        this._ProcDevice.Wait_PEND();
                    }
                }
            }

            #endregion
            return true;
        }

        internal bool MoveFront()
        {
            enCommStatus status = enCommStatus.COMM_OK;

            // Lowers the spindle to ZPOS2. From ZPOS0 it goes through ZPOS1 first; from any other
            // stop it goes straight to ZPOS2; at ZPOS2 it does nothing. It opens no link and
            // returns true.
            if (qsbase._ProcStatus.cur_up_down != ZPosition.ZPOS2)
            {
                if (qsbase._ProcStatus.cur_up_down == ZPosition.ZPOS0)
                {
                    status = this._ProcDevice.spdl_down(ZPosition.ZPOS1, 0);
                }

                // status is still COMM_OK when no ZPOS1 step was needed, so the ZPOS2 step runs. A
                // failed ZPOS1 step skips it.
                if (status == enCommStatus.COMM_OK)
                {
                    status = this._ProcDevice.spdl_down(ZPosition.ZPOS2, 0);

                    if (status == enCommStatus.COMM_OK)
                    {
                        this._ProcDevice.Wait_PEND();
                    }
                }
            }
            return true;
        }
        internal bool Projector(bool OnOff)
        {
            enCommStatus status = enCommStatus.COMM_OK;
            bool iOpenFlag = false;

            try
            {
                #region Communication start
                if (this._ProcDevice.machin_open_check() == false)
                {
                    //// 通信開始
                    if (this._ProcDevice.machin_open() != enCommStatus.COMM_OK)
                    {
                        return false;
                    }
                    //// 通信開始中フラグ
                    iOpenFlag = true;
                }
                #endregion

                // Sends the spindle on or off command under the same open-if-needed rule as the
                // moves. The command status decides only whether to wait, and the result is true
                // once the link is available.
                if (OnOff)
                {
                    status = this._ProcDevice.spdl_OnOff(Spindle.ON, 10);

                    if (status == enCommStatus.COMM_OK)
                    {
                        this._ProcDevice.Wait_PEND();
                    }
                }
                else
                {
                    status = this._ProcDevice.spdl_OnOff(Spindle.OFF, 10);

                    if (status == enCommStatus.COMM_OK)
                    {
                        this._ProcDevice.Wait_PEND();
                    }
                }
            }
            finally
            {
                if (iOpenFlag)
                {
                    this._ProcDevice.machin_close();
                }
            }
            return true;
        }

        internal bool Irradiation(bool OnOff, bool DisplayOnly = true)
        {
            // true displays the current layer through DisplayOfLayer with DisplayOnly (true by
            // default), and false turns the display off. No link is opened, and the DisplayOfLayer
            // result does not change the true return.
            if (OnOff)
            {
                this._Modeler.DisplayOfLayer(DisplayOnly);
            }
            else
            {
                this._Modeler.DisplayOff();
            }
            return true;
        }

        internal bool NextLayer()
        {
            // Refuses at the last layer. For example, at layer 50 of 50 it returns false and
            // changes nothing. Otherwise layer and height move up together, so the height stays at
            // Thick × (layer - 1) when it started there.
            if (this._ModelingInfo.TotalLayer <= this._ModelingInfo.CurLayer)
            {
                return false;
            }

            this._ModelingInfo.CurLayer++;
            this._ModelingInfo.ModelingHight += this._ModelingInfo.Thick;

            return true;
        }

        internal bool PrevLayer()
        {
            // Refuses at layer 1. Otherwise it steps down one layer and lowers the height by
            // Thick, so NextLayer followed by PrevLayer restores both values, up to floating-point
            // rounding.
            if (this._ModelingInfo.CurLayer <= 1)
            {
                return false;
            }

            this._ModelingInfo.CurLayer--;
            this._ModelingInfo.ModelingHight -= this._ModelingInfo.Thick;

            return true;
        }


        #endregion
    }
}
