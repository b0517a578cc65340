/*
 * Starts the Windows Forms app on an STA thread, with frmCalibPro as its main window.
 */
using System;
using System.Windows.Forms;

namespace Calibflash
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(defaultValue: false);
			Application.Run(new frmCalibPro());
		}
	}
}
