using System.Windows.Forms;

namespace Transcription
{
	internal static class TextSender
	{
		/// <summary>
		/// Sends the text into the window that has the keyboard focus by pasting it from the clipboard.
		/// </summary>
		public static void SendText(string text)
		{
			Clipboard.SetText(text);
			SendKeys.SendWait("^v");
		}
	}
}
