using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace TerminalPro.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	[CompilerGenerated]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new ResourceManager("TerminalPro.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static Bitmap _142
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("142", resourceCulture);
			}
		}

		internal static Bitmap _491
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("491", resourceCulture);
			}
		}

		internal static Bitmap _4911
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("4911", resourceCulture);
			}
		}

		internal static Bitmap _716
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("716", resourceCulture);
			}
		}

		internal static Bitmap _720
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("720", resourceCulture);
			}
		}

		internal static Icon Calibflash
		{
			get
			{
				return (Icon)ResourceManager.GetObject("Calibflash", resourceCulture);
			}
		}

		internal static Icon Flash75
		{
			get
			{
				return (Icon)ResourceManager.GetObject("Flash75", resourceCulture);
			}
		}

		internal static Bitmap Flash75_about_logo_narrow1
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("Flash75_about_logo_narrow1", resourceCulture);
			}
		}

		internal static Icon logo75_orange
		{
			get
			{
				return (Icon)ResourceManager.GetObject("logo75_orange", resourceCulture);
			}
		}

		internal Resources()
		{
		}
	}
}
