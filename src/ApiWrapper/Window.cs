/*
 * Declares Win32 imports from user32 and kernel32 that register a system-wide hotkey for a window
 * handle and read a volume's information, with one modifier flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ApiWrapper
{
	internal static class Window
	{
		[Flags]
		public enum KeyModifiers
		{
			/// <summary>
			/// Alt is the only modifier defined here; since the enum is marked Flags, further
			/// modifier bits would combine with it by bitwise OR.
			/// </summary>
			Alt = 1
		}

		[DllImport("user32.dll")]
		public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk);

		[DllImport("kernel32.dll")]
		public static extern int GetVolumeInformation(string lpRootPathName, string lpVolumeNameBuffer, int nVolumeNameSize, ref int lpVolumeSerialNumber, int lpMaximumComponentLength, int lpFileSystemFlags, string lpFileSystemNameBuffer, int nFileSystemNameSize);
	}
}
