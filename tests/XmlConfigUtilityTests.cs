/*
 * Exercises a static XML config helper. The tests cover named and numbered settings written to and
 * read from a file, replacing an entry's name, and removal. They also check the false results for
 * bad input, encrypting one element or a whole document with an AES key and key name, and
 * encrypting a config file in place.
 */
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using ConfigXmlSecurity;
using Xunit;

public class XmlConfigUtilityTests
{
	static XmlConfigUtilityTests()
	{
		// Mono 6.8's CryptoConfig lacks this name, which .NET Framework maps to AES; without it
		// EncryptedXml cannot decrypt under Mono.
		CryptoConfig.AddAlgorithm(typeof(RijndaelManaged), "http://www.w3.org/2001/04/xmlenc#aes256-cbc");
	}

	private static string TempPath()
	{
		return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	}

	[Fact]
	public void SettingsWriteReadRenameAndRemove()
	{
		string path = TempPath();
		Assert.True(XmlConfigUtility.WriteSetting("host", "one", path));
		// Settings can be named by an int as well as a string; both go into the same file and read
		// back independently.
		Assert.True(XmlConfigUtility.WriteSetting(7, "seven", path));
		Assert.Equal("one", XmlConfigUtility.ReadSetting("host", "none", path));
		Assert.Equal("seven", XmlConfigUtility.ReadSetting(7, "none", path));

		// After this call host reads as the default "none" and server reads "two", so the entry's
		// name and value are both replaced.
		Assert.True(XmlConfigUtility.WriteSettingEntry("host", "server", "two", path));
		Assert.Equal("none", XmlConfigUtility.ReadSetting("host", "none", path));
		Assert.Equal("two", XmlConfigUtility.ReadSetting("server", "none", path));

		Assert.True(XmlConfigUtility.RemoveSetting("server", path));
		Assert.Equal("none", XmlConfigUtility.ReadSetting("server", "none", path));
		// Removing server leaves the numbered setting 7 in place.
		Assert.Equal("seven", XmlConfigUtility.ReadSetting(7, "none", path));

		// A value that cannot be saved (half a surrogate pair) fails the write and keeps the file.
		Assert.False(XmlConfigUtility.WriteSetting("broken", "\ud800", path));
		Assert.Equal("seven", XmlConfigUtility.ReadSetting(7, "none", path));
	}

	[Fact]
	public void RemoveSettingFailsForAMissingFileOrName()
	{
		string path = TempPath();
		// RemoveSetting returns false rather than throwing when the file does not exist yet.
		Assert.False(XmlConfigUtility.RemoveSetting("host", path));
		XmlConfigUtility.WriteSetting("host", "one", path);
		Assert.False(XmlConfigUtility.RemoveSetting("port", path));
	}

	[Fact]
	public void EncryptedElementAndDocumentDecryptBack()
	{
		const string xml = "<config><secret>password</secret><plain>text</plain></config>";
		RijndaelManaged key = new RijndaelManaged();
		// A 256-bit key matches the aes256-cbc algorithm name mapped in the static constructor.
		key.KeySize = 256;

		XmlDocument document = new XmlDocument();
		document.LoadXml(xml);
		XmlConfigUtility.EncryptElement(document, "secret", key, "key1");
		// The secret text disappears from the markup while its sibling stays readable, so only the
		// named element is replaced.
		Assert.DoesNotContain("password", document.OuterXml);
		Assert.Contains("<plain>text</plain>", document.OuterXml);
		XmlConfigUtility.DecryptXmlDocument(document, key, "key1");
		Assert.Equal(xml, document.OuterXml);

		XmlConfigUtility.EncryptXmlDocument(document, key, "key1");
		// Encrypting the whole document replaces its root element with EncryptedData.
		Assert.Equal("EncryptedData", document.DocumentElement.LocalName);
		XmlConfigUtility.DecryptXmlDocument(document, key, "key1");
		Assert.Equal(xml, document.OuterXml);

		// An element name that is not found in the document raises XmlException.
		Assert.Throws<XmlException>(() => XmlConfigUtility.EncryptElement(document, "missing", key, "key1"));
	}

	[Fact]
	public void ConfigFileEncryptsAndDecryptsInPlace()
	{
		string path = TempPath();
		File.WriteAllText(path, "<wirentconfig><cfg name=\"a\" value=\"b\" /></wirentconfig>");
		byte[] original = File.ReadAllBytes(path);
		// EncryptConfigFile takes only a path, so its key is supplied inside the utility;
		// decrypting restores the original bytes exactly.
		XmlConfigUtility.EncryptConfigFile(path);
		Assert.NotEqual(original, File.ReadAllBytes(path));
		XmlConfigUtility.DecryptConfigFile(path);
		Assert.Equal(original, File.ReadAllBytes(path));
	}
}
