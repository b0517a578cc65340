using System;

namespace TelroNia
{
    /// <summary>
    /// 加工機スペック
    /// </summary>
    public class ProcSpecification
    {
        public MinMaxDbl SpeedMinMax;       // NC条件移動速度制限範囲(* 未使用)
    }

    /// <summary>
    /// 加工機制御設定
    /// </summary>
    public class ProcSetting
    {
        //通信Port名称
        private String[] ComList = { "COM1", "COM2", "COM3", "COM4", "" };
        public String COMNoName {
            get
            {
                // Valid port numbers are 1 to 5: 1 gives "COM1", and 5 gives the empty entry. A
                // value of 0 or anything above 5 indexes outside ComList and throws.
                return ComList[_COMNo-1];
            }
        }
        public double move_rang;            // 移動距離 [mm] (30.0)
        public double move_speed;           // 移動速度 [%]
        public double proc_speed;           // 加工速度 [%]
        internal int SpeedType;             // 大送り条件(0)

        internal int DrilWait;              // ドリル加工：加工パス開始前の待機時間(* 未使用)
        internal int up_wait;               // 削り残し加工：Z軸上昇時の待機時間(* 未使用)
        internal int down_wait;             // 削り残し加工：Z軸下降時の待機時間(* * 未使用)

        public int DeviceType;              // TRACE500(0)、Trace500(都度ロード)(1)
        public int DevPatern;               // 機種のパターンを記憶する (0)

        /* FPZ 加工機の加工解析 TRACE の設定*/
        internal RsConfig RsSetting;    //#948015

        internal int _COMNo;
        public int COMNo {
            get {
                return _COMNo;
            }
            set {
                // Setting the port updates three places at once: this field, the shared machine
                // condition port_no, and the RS setting. Writing to _COMNo directly would leave
                // those out of step.
                this._COMNo = qsbase.machincnd.port_no = (short)value;
                // RsConfig counts ports from zero, so COMNo 1 is stored as nPortNo 0. If the value
                // is 0, the ushort cast wraps around instead of going negative.
                RsSetting.nPortNo = (ushort)(value - 1);        //#948015
            }
        }
    };

    public class ProcStatus
    {
        /* OpStatus.h OPERATING_STATUS オペレーションステータス */
        internal enProcStatus Status;

        /* world.h QPOINT QPOINT{nX,nY,nZ} 加工機内座標位置 */
        /* GetProcStatus() にて取得 */
        public PointDbl cur_pos;            // X Y

        /* world.h QPOINT QPOINT{nX,nY,nZ} 加工機内座標位置 PULSE単位 */
        /* GetNCdata() にて取得 */
        internal PointInt cur_pulse;        // X Y

        /* world.h QPOINT QPOINT{nX,nY,nZ} 加工機内座標位置 mm単位 */
        /* GetProcStatus() にて取得 */
        internal double cur_posZ;           // Z
        /// <summary>
        /// The Z position is kept in two forms, millimetres in cur_posZ and pulses in cur_pulseZ.
        /// Because they are filled by different calls, they may be read at different times.
        /// </summary>
        internal int cur_pulseZ;            // Z

        internal PointInt cur_CorPul;       // X Y Z

        /* 固定 ZPosition.ZP_WORK Zの現在位置を示す */
        public ZPosition cur_up_down;
        internal double Cur_Speed;
        internal Spindle cur_spdl;          // Spindle.Loaded 装着ビット情報: spindle.h
        internal int cur_spdl_rpm;          // Spindle.rpm 回転数

        /// <summary>
        /// This holds ten times the control unit, so it has to be divided by ten wherever the
        /// actual unit is needed.
        /// </summary>
        internal int CurrINC;               // 現在の制御単位の10倍の値 ini ファイル等から取得 宣言なし
        internal int CurrentATC;            // 使用中の工具番号
    };
}
