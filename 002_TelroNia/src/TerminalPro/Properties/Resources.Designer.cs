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
					ResourceManager resourceManager = new ResourceManager("TerminalPro.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = resourceManager;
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
				object @object = ResourceManager.GetObject("142", resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap _491
		{
			get
			{
				object @object = ResourceManager.GetObject("491", resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap _4911
		{
			get
			{
				object @object = ResourceManager.GetObject("4911", resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap _716
		{
			get
			{
				object @object = ResourceManager.GetObject("716", resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Bitmap _720
		{
			get
			{
				object @object = ResourceManager.GetObject("720", resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Icon Calibflash
		{
			get
			{
				object @object = ResourceManager.GetObject("Calibflash", resourceCulture);
				return (Icon)@object;
			}
		}

		internal static Icon Flash75
		{
			get
			{
				object @object = ResourceManager.GetObject("Flash75", resourceCulture);
				return (Icon)@object;
			}
		}

		internal static Bitmap Flash75_about_logo_narrow1
		{
			get
			{
				object @object = ResourceManager.GetObject("Flash75_about_logo_narrow1", resourceCulture);
				return (Bitmap)@object;
			}
		}

		internal static Icon logo75_orange
		{
			get
			{
				object @object = ResourceManager.GetObject("logo75_orange", resourceCulture);
				return (Icon)@object;
			}
		}

		internal Resources()
		{
		}
	}
}
