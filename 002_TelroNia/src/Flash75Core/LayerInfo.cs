/*
 * Stores the settings for one layer of a build. ModelingInfo.GetSettings creates these records and
 * fills them: a one-based layer number, exposure and wait times in seconds (converted from
 * milliseconds), an exposure count, the layer's image file name and a pause flag. It also caches
 * the number of bright pixels in that image.
 */
using System;

namespace Flash75Core
{
    class LayerInfo
    {
        private int _LayerNo = 0;
        private double _IrradiateTime = 0;
        private double _WaitTime = 0;
        private Int32 _IrradiateCount = 1;
        private String _ImageFileName = String.Empty;
        private bool _Pause = false;
        private Int32 _Pixel=0;

        public int LayerNo
        {
            get { return _LayerNo; }
            set { _LayerNo = value; }
        }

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

        public Int32 IrradiateCount
        {
            get { return _IrradiateCount; }
            set { _IrradiateCount = value; }
        }

        public String ImageFileName
        {
            get { return _ImageFileName; }
            set { _ImageFileName = value; }
        }

        /// <summary>
        /// The property name is spelled this way. GetSettings sets it from the pause table rows.
        /// </summary>
        public bool Pasuse
        {
            get { return _Pause; }
            set { _Pause = value; }
        }

        /// <summary>
        /// 2016.07.22 追加
        /// </summary>
        public Int32 Pixel
        {
            // A value of 0 means the pixels have not been counted yet. GetPixelOfLayer fills this
            // on first use and returns it afterwards, so an image with no bright pixels is counted
            // again on every call.
            get { return _Pixel; }
            set { _Pixel = value; }
        }
        public LayerInfo()
        {
            _LayerNo = 0;
            _IrradiateTime = 0;
            _WaitTime = 0;
            // The exposure count defaults to 1. A layer is left at that value unless a layer group
            // covering it supplies another count.
            _IrradiateCount = 1;
            _ImageFileName = "";
            _Pause = false;
        }

    }
}
