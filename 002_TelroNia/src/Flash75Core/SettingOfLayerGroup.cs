/*
 * Describes one layer range read from prm.cfg, with its own exposure time, wait time and exposure
 * count. ModelingInfo.GetSettings copies these values onto each layer whose one-based number falls
 * between StartLayer and EndLayer inclusive, and the first matching group wins. ReadFile fills
 * Set_Name with the slot number as text and does not set PictPath or Pasuse.
 */
using System;

namespace Flash75Core
{
    class SettingOfLayerGroup
    {
        private string _Set_Name = String.Empty;
        private int _StartLayer=0;
        private int _EndLayer = 0;
        private double _IrradiateTime = 0;
        private double _WaitTime = 0;
        private Int32 _IrradiateCount = 1;
        private String _PictPath = String.Empty;
        private bool _Pause = false;

        public string Set_Name
        {
            get { return _Set_Name; }
            set { _Set_Name = value; }
        }

        /// <summary>
        /// StartLayer and EndLayer are one-based and inclusive. Leaving both at 0 matches no layer,
        /// because GetSettings compares them minus one against indices starting at 0.
        /// </summary>
        public Int32 StartLayer
        {
            get { return _StartLayer; }
            set { _StartLayer = value; }
        }

        public Int32 EndLayer
        {
            get { return _EndLayer; }
            set { _EndLayer = value; }
        }

        /// <summary>
        /// ReadFile stores this in seconds after dividing the file's milliseconds by 1000.
        /// </summary>
        public double IrradiateTime
        {
            get { return _IrradiateTime; }
            set { _IrradiateTime = value; }
        }

        public double WaitTime
        {
            get { return _WaitTime; }
            set { _WaitTime = value; }
        }

        /// <summary>
        /// The property defaults to 1, but ReadFile overwrites it with OperateRepeat_n using a
        /// fallback of 0.
        /// </summary>
        public Int32 IrradiateCount
        {
            get { return _IrradiateCount; }
            set { _IrradiateCount = value; }
        }

        public String PictPath
        {
            get { return _PictPath; }
            set { _PictPath = value; }
        }

        public bool Pasuse
        {
            get { return _Pause; }
            set { _Pause = value; }
        }

        public SettingOfLayerGroup()
        {
            _Set_Name = "";
            _StartLayer = 0;
            _EndLayer = 0;
            _IrradiateTime = 0;
            _WaitTime = 0;
            _IrradiateCount = 1;
            _PictPath = "";
            _Pause = false;
        }
    }
}
