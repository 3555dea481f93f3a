/*
 * Checks a static settings store whose file path is a static property. Stored strings read back as
 * string, int, float or bool, and writing an existing key overwrites it. A value that cannot be
 * saved fails without changing the file, and a missing file, a missing key or an unparsable value
 * yields the caller's default.
 */
using System.IO;
using ConfigXml;
using Xunit;

public class XmlSettingsStoreTests
{
	[Fact]
	public void WrittenSettingsReadBackByType()
	{
		// SettingsFileName is static, so each test points it at a fresh random file before making
		// any other call.
		XmlSettingsStore.SettingsFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Assert.True(XmlSettingsStore.WriteSetting("a", "第一个"));
		XmlSettingsStore.WriteSetting("n", "42");
		XmlSettingsStore.WriteSetting("f", 1.5f.ToString());
		XmlSettingsStore.WriteSetting("b", "True");

		Assert.Equal("第一个", XmlSettingsStore.ReadString("a", ""));
		Assert.Equal(42, XmlSettingsStore.ReadInt("n", 0));
		Assert.Equal(1.5f, XmlSettingsStore.ReadFloat("f", 0f));
		Assert.True(XmlSettingsStore.ReadBool("b", false));

		XmlSettingsStore.WriteSetting("a", "replaced");
		Assert.Equal("replaced", XmlSettingsStore.ReadString("a", ""));

		// A value that cannot be saved (half a surrogate pair) fails the write and keeps the file.
		Assert.False(XmlSettingsStore.WriteSetting("broken", "\ud800"));
		Assert.Equal("replaced", XmlSettingsStore.ReadString("a", ""));
	}

	[Fact]
	public void MissingFileKeyOrUnparsableValueGivesTheDefault()
	{
		XmlSettingsStore.SettingsFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Assert.Equal("none", XmlSettingsStore.ReadString("a", "none"));
		Assert.Equal(5, XmlSettingsStore.ReadInt("a", 5));

		XmlSettingsStore.WriteSetting("x", "abc");
		Assert.Equal("none", XmlSettingsStore.ReadString("a", "none"));
		Assert.Equal(5, XmlSettingsStore.ReadInt("x", 5));
		Assert.Equal(2.5f, XmlSettingsStore.ReadFloat("x", 2.5f));
		// ReadBool on "abc" returns the supplied true rather than false, which shows that an
		// unparsable value falls back to the default.
		Assert.True(XmlSettingsStore.ReadBool("x", true));
	}
}
