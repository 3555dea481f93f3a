/*
 * Checks the DesCipher class through text and file round trips, its key-normalising rule, and its
 * behaviour with a wrong key or no key at all.
 */
using System;
using System.IO;
using App.Security;
using Xunit;

public class DesCipherTests
{
	[Fact]
	public void EncryptThenDecryptGivesTheTextBack()
	{
		DesCipher cipher = new DesCipher();
		cipher.SetKeyText("k3y-0001");
		string encrypted = cipher.Encrypt("自定义按钮 subtitle");
		Assert.NotEqual("自定义按钮 subtitle", encrypted);
		Assert.Equal("自定义按钮 subtitle", cipher.Decrypt(encrypted));
	}

	[Fact]
	public void DecryptOfTextThatIsNotItsCipherReturnsTheText()
	{
		DesCipher cipher = new DesCipher();
		cipher.SetKeyText("k3y-0001");
		string encrypted = cipher.Encrypt("licence");
		DesCipher other = new DesCipher();
		other.SetKeyText("other-k9");
		// With the wrong key, text decryption does not throw: Decrypt returns its input unchanged,
		// so the cipher text comes straight back.
		Assert.Equal(encrypted, other.Decrypt(encrypted));
	}

	[Fact]
	public void NormalizeKeyPadsCutsOrTakesTheMiddle()
	{
		DesCipher cipher = new DesCipher();
		Assert.Equal("abc     ", cipher.NormalizeKey("abc"));
		Assert.Equal("abcdefgh", cipher.NormalizeKey("abcdefgh"));
		Assert.Equal("abcdefgh", cipher.NormalizeKey("abcdefghi"));
		Assert.Equal("abcdefgh", cipher.NormalizeKey("abcdefghij"));
		// The traced cases show keys shorter than 8 are padded with spaces to 8 and lengths 8 to
		// 10 keep the first eight, while lengths 11 and 16 both keep the eight characters starting
		// at index 3.
		Assert.Equal("defghijk", cipher.NormalizeKey("abcdefghijk"));
		Assert.Equal("defghijk", cipher.NormalizeKey("abcdefghijklmnop"));
	}

	[Fact]
	public void FilesComeBackAfterEncryptAndDecrypt()
	{
		DesCipher cipher = new DesCipher();
		cipher.SetKeyText("filekey1");
		// The bytes include 0 and values up to 255, so the file round trip is checked on binary
		// data and not only on text.
		byte[] original = { 0, 1, 2, 3, 250, 251, 252, 253, 254, 255, 42 };
		string source = Path.GetTempFileName();
		string encrypted = Path.GetTempFileName();
		string decrypted = Path.GetTempFileName();
		File.WriteAllBytes(source, original);

		cipher.EncryptFile(source, encrypted);
		Assert.NotEqual(original, File.ReadAllBytes(encrypted));
		cipher.DecryptFile(encrypted, decrypted);
		Assert.Equal(original, File.ReadAllBytes(decrypted));

		// The in-place methods run on the same source file, so decryption must restore exactly the
		// bytes that encryption overwrote.
		cipher.EncryptFileInPlace(source);
		Assert.NotEqual(original, File.ReadAllBytes(source));
		cipher.DecryptFileInPlace(source);
		Assert.Equal(original, File.ReadAllBytes(source));
	}

	[Fact]
	public void FileErrorsThrow()
	{
		DesCipher cipher = new DesCipher();
		cipher.SetKeyText("filekey1");
		string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		// A missing source surfaces as FileNotFoundException rather than being swallowed.
		Assert.Throws<FileNotFoundException>(() => cipher.EncryptFile(missing, missing + ".out"));

		string source = Path.GetTempFileName();
		File.WriteAllText(source, "some configuration text");
		cipher.EncryptFileInPlace(source);
		DesCipher other = new DesCipher();
		other.SetKeyText("otherkey");
		// xUnit's Assert.Throws<Exception> requires the exact type Exception, not a subclass, so a
		// wrong key must raise a plain Exception here.
		Assert.Throws<Exception>(() => other.DecryptFile(source, source + ".out"));

		// In place, a failed decryption or a cipher with no key leaves the file as it was.
		byte[] encrypted = File.ReadAllBytes(source);
		Assert.Throws<Exception>(() => other.DecryptFileInPlace(source));
		Assert.Equal(encrypted, File.ReadAllBytes(source));
		new DesCipher().EncryptFileInPlace(source);
		Assert.Equal(encrypted, File.ReadAllBytes(source));
	}
}
