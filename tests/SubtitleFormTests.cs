/*
 * Drives the subtitle window by invoking its non-public WndProc through reflection with hotkey
 * messages, reads its private controls by field name, and checks the clipboard text and the
 * TopMost state.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using 语音平台自动字幕.winform;

public class SubtitleFormTests
{
	private static void Hotkey(SubtitleForm form, int id)
	{
		// 0x0312 is the Win32 WM_HOTKEY message, which carries the hotkey id in WParam.
		Message m = Message.Create(form.Handle, 0x0312, (IntPtr)id, IntPtr.Zero);
		object[] args = { m };
		typeof(SubtitleForm).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
	}

	private static T Field<T>(SubtitleForm form, string name)
	{
		return (T)typeof(SubtitleForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
	}

	[Fact]
	public void HotkeysSendTheirTabsText()
	{
		using (SubtitleForm form = new SubtitleForm())
		{
			form.Show();
			Field<TextBox>(form, "txtContent1").Text = "first tab";
			Field<TextBox>(form, "txtContent10").Text = "tenth tab";

			// Ids 1185 and 1697 both select the first tab, and 1443 and 1955 both select the
			// tenth, so two id ranges 512 apart map onto the same tabs.
			Hotkey(form, 1185);
			Assert.Equal("first tab", Clipboard.GetText());
			Hotkey(form, 1443);
			Assert.Equal("tenth tab", Clipboard.GetText());
			Hotkey(form, 1697);
			Assert.Equal("first tab", Clipboard.GetText());
			Hotkey(form, 1955);
			Assert.Equal("tenth tab", Clipboard.GetText());

			// Tab 2 is empty: its hotkey leaves the clipboard as it was.
			Hotkey(form, 1186);
			Assert.Equal("tenth tab", Clipboard.GetText());
		}
	}

	[Fact]
	public void TopMostCheckBoxSetsAndClearsTopMost()
	{
		using (SubtitleForm form = new SubtitleForm())
		{
			form.Show();
			CheckBox check = Field<CheckBox>(form, "chkTopMost");
			check.Checked = true;
			// Toggling the check box alone is enough to change TopMost, with no other call in
			// between.
			Assert.True(form.TopMost);
			check.Checked = false;
			Assert.False(form.TopMost);
		}
	}
}
