/*
 * Starts the Windows Forms message loop with FrmMain as the main window.
 */
using System;
using System.Windows.Forms;
using 语音平台自动字幕;

namespace Launcher
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FrmMain());
		}
	}
}
