/*
 * Static math helpers for the geometry code: degree and radian conversion, min, max and abs, byte
 * extraction from an int, a near-zero test, degree-based trig, point rotation, and fitting a
 * circular arc through three points. Every member is static and keeps no state, so they can be
 * called in any order. DTOR and RTOD use the PAI constant, while the degree trig wrappers convert
 * through System.Math.PI; both hold the same double value.
 */
using System;

namespace TelroNia
{
    class Cal
    {
        public const double PAI = 3.141592653589793;		/* π */
        public const double INCH_MM = 25.39998628;	        /* mm/inch */
        public const double FEET_MM = 304.7999902;	        /* mm/feet */
        public const double DIMADJ = 0.00000001;
        //---单位变化
        //---角度转弧度
        public static double DTOR(double d)
        {
            return d * PAI / 180;
        }
        //---弧度转角度
        public static double RTOD(double r)
        {
            return r * 180 / PAI;
        }
        //---绝对值
        public static double ABS(double d)
        {
            return (d < 0) ? -d : d;
        }
        //---最大值
        public static double MAX(double a, double b)
        {
            return a > b ? a : b;
        }
        //---最小值
        public static double MIN(double a, double b)
        {
            return a < b ? a : b;
        }
        //---取得int型值的high位值
        public static int LGET(int a)
        {
            // Shifts out the low byte and masks the next one, giving bits 8 to 15. For 0x1234 the
            // result is 0x12, and anything above bit 15 is dropped.
            return (a >> 8) & 0xFF;
        }
        //---取得int型值的low位值
        public static int RGET(int a)
        {
            // Keeps only bits 0 to 7, so 0x1234 gives 0x34.
            return (a) & 0xFF;
        }
        //---判断是否为零
        public static bool ZERO(double x) { return ABS(x) < 0.000001 ? true : false; }
        public static double sind(double deg)
        {
            return Math.Sin(deg * (System.Math.PI / 180.0));
        }
        public static double cosd(double deg)
        {
            return Math.Cos(deg * (System.Math.PI / 180.0));
        }
        public static double tand(double deg)
        {
            return Math.Tan(deg * (System.Math.PI / 180.0));
        }
        public static double asind(double dxy)
        {
            return Math.Asin(dxy) * (180 / System.Math.PI);
        }
        public static double acosd(double dxy)
        {
            return Math.Acos(dxy) * (180 / System.Math.PI);
        }
        public static double atand(double d)
        {
            return Math.Atan(d) * (180 / System.Math.PI);
        }
        /// <summary>
        /// Returns degrees in [0, 360), unlike Atan2's signed result. Both components zero has no
        /// direction and returns 0. Negative angles are wrapped: Atan2(-1, 0) gives -90, returned
        /// as 270.
        /// </summary>
        public static double atan2d(double dy, double dx)
        {
            double ddeg;
            if (dx == 0 && dy == 0)
                ddeg = 0.0;
            else
            {
                ddeg = System.Math.Atan2(dy, dx) * (180 / System.Math.PI);
                if (ddeg < 0)
                    ddeg += 360.0;
            }
            return ddeg;
        }
        public static double Hypot
            (double dx, double dy)
        {
            return Math.Sqrt(dx * dx + dy * dy);
        }
        /// <summary>
        /// Shifts p1 so that o is the origin, rotates it by dig degrees (counterclockwise with y
        /// pointing up), then shifts it back. Example: o (0,0), p1 (1,0) and dig 90 give p2 (0,1),
        /// up to rounding. The return code is always 0.
        /// </summary>
        public static int ca_rvpnt(PointDbl o, PointDbl p1, out PointDbl p2, double dig)
        {
            int rc = 0;
            double Sinq = sind(dig);
            double Cosq = cosd(dig);
            p2.x = (p1.x - o.x) * Cosq - (p1.y - o.y) * Sinq + o.x;
            p2.y = (p1.x - o.x) * Sinq + (p1.y - o.y) * Cosq + o.y;
            return rc;
        }
        /// <summary>
        /// Finds the circle through three points and the direction from start through mid to end.
        /// When the points are collinear or coincide, it returns 1 and leaves r 0, center (0,0), cw
        /// 0 and both angles 0. Otherwise it returns 0.
        /// </summary>
        static int ca_arc3p(PointDbl StartPos, PointDbl MidPos, PointDbl EndPos, out PointDbl center, out double r, out int cw, out double[] Deg)
        {
            const double MINUTE = 1e-15;   /* Common tolerance */
            double a, b, c, d, e, f, g1, g2, v1, v2;
            r = 0.0;
            cw = 0;
            center = new PointDbl();
            Deg = new double[2];
            Deg[0] = 0.0;
            Deg[1] = 0.0;
            a = MidPos.x - StartPos.x;
            b = MidPos.y - StartPos.y;
            c = EndPos.x - StartPos.x;
            d = EndPos.y - StartPos.y;

            // e is the cross product of start-to-mid and start-to-end. Its sign gives the turn
            // direction, and a value near zero means the points are collinear.
            e = a * d - c * b;
            if (Math.Abs(e) < MINUTE)
                return 1;
            f = 0.5 / e;

            g1 = Math.Pow(a, 2.0) + Math.Pow(b, 2.0);
            g2 = Math.Pow(c, 2.0) + Math.Pow(d, 2.0);
            // v1 and v2 are the center relative to the start point, solved from the two
            // perpendicular-bisector equations. Example: start (0,0), mid (1,1), end (2,0) give a
            // 1, b 1, c 2, d 0, e -2, f -0.25, g1 2, g2 4, so v1 is 1 and v2 is 0: center (1,0), r
            // 1.
            v1 = f * (g1 * d - g2 * b);
            v2 = f * (a * g2 - c * g1);
            r = Math.Sqrt(Math.Pow(v1, 2.0) + Math.Pow(v2, 2.0));
            center.x = v1 + StartPos.x;
            center.y = v2 + StartPos.y;
            double startAngle = Math.Atan2((StartPos.y - center.y), (StartPos.x - center.x));
            double midAngle = Math.Atan2((MidPos.y - center.y), (MidPos.x - center.x));
            double endAngle = Math.Atan2((EndPos.y - center.y), (EndPos.x - center.x));
            double angleS2M = midAngle - startAngle;
            double angleS2E = endAngle - startAngle;
            // Both differences are taken counterclockwise from the start, 0 to 360 degrees; the arc
            // is counterclockwise (cw 0) when it meets the mid point before the end point.
            if (angleS2M < 0) angleS2M += 2 * PAI;
            if (angleS2E < 0) angleS2E += 2 * PAI;
            cw = (angleS2M < angleS2E) ? 0 : 1;

            // Deg holds Atan2 angles in degrees, so they lie in (-180, 180], not atan2d's [0,
            // 360). In the example above the start angle is 180, mid 90 and end 0, so S2M is 270
            // and S2E is 180, which makes cw 1.
            Deg[0] = startAngle * 180 / PAI;
            Deg[1] = endAngle * 180 / PAI;
            return 0;
        }
    }
}
