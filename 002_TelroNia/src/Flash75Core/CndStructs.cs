/*
 * Value types whose fields are marshaled to unmanaged memory in declaration order. Under Pack = 1
 * each field follows the previous one with no gap, while Pack = 8 lets doubles sit on 8-byte
 * boundaries. Field order, field types and the packing value together fix every byte offset, so
 * reordering or retyping a field moves all the fields after it.
 */
using System.Runtime.InteropServices;
using TelroNia;

namespace Flash75Core
{
	/// <summary>
	/// With no padding this is 2 + 2 + 8 + 8 = 20 bytes, and the doubles start at offsets 4 and 12.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct ARTCND
	{
		private short art_no;

		private short apa_kubn;

		private double wide1;

		private double wide2;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	internal struct BetaInfo
	{
		private int dwLayMode;

		private int dwNo;

		private double dblAngle;
	}
	/// <summary>
	/// gai_wide starts at offset 2, so the struct is 10 bytes; under Pack = 8 it would start at
	/// offset 8 and the struct would be 16 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct GAICND
	{
		private short gai_no;

		private double gai_wide;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct HOLECND
	{
		private short hole_no;

		private double dril_wide;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct RANDCND
	{
		private short rand_no;

		private short draw_lay;

		private short apat_no;

		private short dril_no;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct HACHICND
	{
		private short hachi_no;

		private double hachi_wide;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct RINKAKUCND
	{
		private short rinkaku_no;

		private double rinkaku_wide;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	internal struct HAT_INFO
	{
		private PointDbl pitch;

		private PointDbl angle;

		private PointDbl base_xy;

		private PointDbl xymin;

		private PointDbl xymax;

		private uint flags;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	internal struct HACHIINFO
	{
		private int face;

		private int tool;

		private double duplirate;

		private double remainWide;

		private int HachiDir;

		private int areamode;

		private double wide;

		private double pitch;
	}
	/// <summary>
	/// Four padding bytes follow tool2 and four follow RinCnt, so duplirate starts at offset 16 and
	/// remainWide at offset 32. The fields end at 84, and the size rounds up to 88.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	internal struct HACHIINFO2
	{
		private int face;

		private int tool;

		private int tool2;

		private double duplirate;

		private int RinCnt;

		private double remainWide;

		private int HachiDir;

		private int areamode;

		private double wide;

		private double wide2;

		private double pitch;

		private double pitch2;

		private int Multi;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	internal struct LINEINFO
	{
		private int dwRandNo;

		private int dwArtNo;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	internal struct OFF_INFO
	{
		private int count;

		private int arc_flag;

		private int loop_inq;

		private PointDbl pitch;

		private int in_write;

		private int ofs_side;
	}
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	internal struct OUTLINEINFO
	{
		private int frnt_back;

		private int kno1;

		private int kno2;

		private int kno3;

		private int dwRepeat;

		private int dwMode;

		private int dwDupli;
	}
}
