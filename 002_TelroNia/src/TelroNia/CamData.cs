/*
 * Small value types for points and ranges that can write themselves as ';'-separated text and read
 * it back. ToValueString formats with the ja-JP culture, whose decimal separator is '.', and the
 * double-based set(string) methods parse with the same culture and NumberStyles.Float. The
 * two-dimensional types therefore survive a write and a read, rounded to six decimals. The
 * double-based parsers clear the value first and put 0 in any field that is missing or cannot be
 * parsed, while the int-based types parse with the current culture. The operators work one
 * component at a time and return new values.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace TelroNia
{
    public struct Point3DDbl
    {
        public double x;		//x座標
        public double y;		//y座標
        public double z;		//z座標

        // 初期化用
        public Point3DDbl(double dx, double dy, double dz)
        {
            this.x = dx;
            this.y = dy;
            this.z = dz;
        }
        public void clear()
        {
            this.x = 0.0;
            this.y = 0.0;
            this.z = 0.0;
        }

        public bool set(double dx, double dy, double dz)
        {
            this.x = dx;
            this.y = dy;
            this.z = dz;
            return true;
        }

        /// <summary>
        /// Only x and y are parsed from ';'-separated text, so z stays 0 after clear. Unparsable
        /// fields become 0, and the result is true when at least two fields exist.
        /// </summary>
        public bool set(string points)
        {
            clear();
            string[] stValue = points.Split(';');
            // NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
            // spaces but no thousands separator, so "1,234.5" fails and x stays 0.
            if (1 <= stValue.Length && !double.TryParse(stValue[0],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out x))
                x = 0.0;
            if (2 <= stValue.Length && !double.TryParse(stValue[1],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out y))
                y = 0.0;
            // The result depends only on the number of fields, not on whether they parsed:
            // "1.5;abc" gives x 1.5, y 0 and true.
            return 2 <= stValue.Length;
        }

        /// <summary>
        /// The default format joins fields with ';', as set(string) splits them.
        /// </summary>
        public string ToValueString(string format = "{0:0.000000};{1:0.000000};{2:0.000000}")
        {
            // The 0.000000 pattern rounds to six decimals, so x 1.23456789 is written as 1.234568.
            return string.Format(CultureInfo.GetCultureInfo("ja-JP"), format, x, y, z);
        }

        // オペレータ
        public static Point3DDbl operator +(Point3DDbl pnt1, Point3DDbl pnt2)
        {
            // Example: (1,2,3) + (4,5,6) gives (5,7,9). The minus operator below works the same
            // way.
            return new Point3DDbl(pnt1.x + pnt2.x, pnt1.y + pnt2.y, pnt1.z + pnt2.z);
        }
        public static Point3DDbl operator -(Point3DDbl pnt1, Point3DDbl pnt2)
        {
            return new Point3DDbl(pnt1.x - pnt2.x, pnt1.y - pnt2.y, pnt1.z - pnt2.z);
        }
    }

    public struct PointDbl
    {
        public double x;		//x座標
        public double y;		//y座標

        public PointDbl(double dx, double dy)
        {
            this.x = dx;
            this.y = dy;
        }
        public void clear()
        {
            this.x = 0.0;
            this.y = 0.0;
        }

        public bool set(double dx, double dy)
        {
            this.x = dx;
            this.y = dy;
            return true;
        }

        /// <summary>
        /// Splits on ';', matching the format the settings are written with; bad fields become 0
        /// and the result is true only with at least two fields.
        /// </summary>
        public bool set(string points)
        {
            clear();
            string[] stValue = points.Split(';');
            // A single field such as "7.25" sets x to 7.25, leaves y at 0 and returns false.
            if (1 <= stValue.Length && !double.TryParse(stValue[0],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out x))
                x = 0.0;
            if (2 <= stValue.Length && !double.TryParse(stValue[1],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out y))
                y = 0.0;
            return 2 <= stValue.Length;
        }

        public string ToValueString(string format = "{0:0.000000};{1:0.000000}")
        {
            // Writes exactly what set(string) reads: (1.5, -2) becomes "1.500000;-2.000000", and
            // reading that back gives the same point and true.
            return string.Format(CultureInfo.GetCultureInfo("ja-JP"), format, x, y);
        }

        // オペレータ
        public static PointDbl operator +(PointDbl pnt1, PointDbl pnt2)
        {
            return new PointDbl(pnt1.x + pnt2.x, pnt1.y + pnt2.y);
        }
    }

    public struct PointInt
    {
        public int x;		//x座標
        public int y;		//y座標

        public PointInt(int ix, int iy)
        {
            this.x = ix;
            this.y = iy;
        }

        /// <summary>
        /// Unlike the double types, it does not clear first, and int.TryParse uses the current
        /// culture and integer style, so "3.5" fails and gives 0. "12;34" sets 12 and 34 and
        /// returns true. "12" sets x to 12, y to 0 and returns false.
        /// </summary>
        public bool set(string points)
        {
            string[] stValue = points.Split(';');
            if (!int.TryParse(stValue[0], out x)) x = 0;
            // The length test comes first, so stValue[1] is never read when there is only one
            // field.
            if (2 > stValue.Length || !int.TryParse(stValue[1], out y)) y = 0;
            return 2 <= stValue.Length;
        }

        public string ToValueString(string format = "{0};{1}")
        {
            // No culture is passed, so the current culture formats both integers.
            return string.Format(format, x, y);
        }
    }

    public struct MinMaxInt
    {
        public int min;
        public int max;

        public MinMaxInt(int imin, int imax)
        {
            this.min = imin;
            this.max = imax;
        }

        public bool set(int imin, int imax)
        {
            this.min = imin;
            this.max = imax;
            return true;
        }

        /// <summary>
        /// Reads "min;max"; a missing or unparsable field returns false and keeps both values.
        /// </summary>
        public bool set(string minmax)
        {
            int imin, imax;
            string[] stValue = minmax.Split(';');
            // The length test guards the indexing. Fields after the second are ignored, so "1;5;9"
            // gives min 1, max 5 and true.
            if (stValue.Length < 2 || !int.TryParse(stValue[0], out imin) || !int.TryParse(stValue[1], out imax))
                return false;
            return set(imin, imax);
        }

        public string ToValueString(string format = "{0};{1}")
        {
            return string.Format(format, min, max);
        }
    }

    public struct MinMaxDbl
    {
        public double min;
        public double max;

        public MinMaxDbl(double dmin,double dmax)
        {
            this.min = dmin;
            this.max = dmax;
        }
        public void clear()
        {
            this.min = 0.0;
            this.max = 0.0;
        }

        /// <summary>
        /// Stores the values as given; nothing checks that min is not above max.
        /// </summary>
        public bool set(double dmin, double dmax)
        {
            this.min = dmin;
            this.max = dmax;
            return true;
        }

        public bool set(string minmax)
        {
            // Follows the PointDbl rules: "0.5;2" gives min 0.5, max 2 and true. An empty string
            // splits into one empty field, so both values stay 0 and the result is false.
            clear();
            string[] stValue = minmax.Split(';');
            if (1 <= stValue.Length && !double.TryParse(stValue[0],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out min))
                min = 0.0;
            if (2 <= stValue.Length && !double.TryParse(stValue[1],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out max))
                max = 0.0;
            return 2 <= stValue.Length;
        }

        public string ToValueString(string format = "{0:0.000000};{1:0.000000}")
        {
            return string.Format(CultureInfo.GetCultureInfo("ja-JP"), format, min, max);
        }
    }

    public struct MinMaxPoint
    {
        public PointDbl min;
        public PointDbl max;
        public MinMaxPoint(double dminx, double dminy, double dmaxx, double dmaxy)
        {
            this.min.x = dminx;
            this.min.y = dminy;
            this.max.x = dmaxx;
            this.max.y = dmaxy;
        }
        public void clear()
        {
            this.min.clear();
            this.max.clear();
        }

        public bool set(double dminx, double dminy, double dmaxx, double dmaxy)
        {
            this.min.x = dminx;
            this.min.y = dminy;
            this.max.x = dmaxx;
            this.max.y = dmaxy;
            return true;
        }

        public bool set(PointDbl pmin, PointDbl pmax)
        {
            this.min = pmin;
            this.max = pmax;
            return true;
        }

        /// <summary>
        /// Copies both corners of another range through the PointDbl overload.
        /// </summary>
        public bool set(MinMaxPoint minmax)
        {
            return set(minmax.min, minmax.max);
        }

        /// <summary>
        /// Expects min.x, min.y, max.x, max.y separated by ';', as ToValueString writes them.
        /// </summary>
        public bool set(string minmax)
        {
            // Each of the four fields has its own length test, so "1;2;3" fills min.x, min.y and
            // max.x, leaves max.y at 0 and returns false.
            clear();
            string[] stValue = minmax.Split(';');
            if (1 <= stValue.Length && !double.TryParse(stValue[0],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out min.x))
                min.x = 0.0;
            if (2 <= stValue.Length && !double.TryParse(stValue[1],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out min.y))
                min.y = 0.0;
            if (3 <= stValue.Length && !double.TryParse(stValue[2],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out max.x))
                max.x = 0.0;
            if (4 <= stValue.Length && !double.TryParse(stValue[3],
                NumberStyles.Float, CultureInfo.GetCultureInfo("ja-JP"), out max.y))
                max.y = 0.0;
            return 4 <= stValue.Length;
        }

        public string ToValueString(string format = "{0:0.000000};{1:0.000000};{2:0.000000};{3:0.000000}")
        {
            // Example: corners (0,0) and (10,5) are written as
            // "0.000000;0.000000;10.000000;5.000000".
            return string.Format(CultureInfo.GetCultureInfo("ja-JP"), format, min.x, min.y, max.x,max.y);
        }
    }
}
