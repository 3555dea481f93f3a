/*
 * Encrypts and decrypts strings and files with DES, using a key and IV held as ASCII text on the
 * instance. Callers set the key, and optionally the IV, through the setters. Each string or file
 * operation then builds a fresh transform from that state through CreateTransform. Strings travel
 * as Base64 of their UTF-8 bytes, and files are read whole into memory. DecryptFromStream stands
 * apart: it takes its key and IV from the string table, not from the instance fields.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.CompilerServices;
using Resources;

namespace App.Security
{
	internal class DesCipher
	{
		
		private string defaultKeyText;
		
		private string ivText;
		
		private string keyText;
		
		[MethodImpl(MethodImplOptions.NoInlining)] public string GetDefaultKey()
		{
			return NormalizeKey(defaultKeyText);
		}
		
		/// <summary>
		/// Forces a key to eight characters. Shorter keys are padded on the right with spaces,
		/// lengths 9 and 10 keep their first eight characters, and lengths of 11 or more keep
		/// characters 3 to 10. For example, "abc" becomes "abc" plus five spaces, and
		/// "abcdefghijkl" becomes "defghijk". A null key throws at the Length check.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public string NormalizeKey(string key)
		{
			if (key.Length < 8)
			{
				return key.PadRight(8, ' ');
			}
			if (key.Length > 8 && key.Length < 11)
			{
				return key.Substring(0, 8);
			}
			if (key.Length >= 11)
			{
				return key.Substring(3, 8);
			}
			return key;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] public string GetIvText()
		{
            return ivText;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] public void SetIvText(string value)
		{
			ivText = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] public string GetKeyText()
		{
            return keyText;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] public void SetKeyText(string value)
		{
			keyText = value;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] private byte[] ToBytes(string text)
		{
            return Encoding.ASCII.GetBytes(text);
		}
		
		/// <summary>
		/// Returns null instead of throwing when any step fails. This includes a key or IV that DES
		/// rejects, such as one whose ASCII bytes are not eight long.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private ICryptoTransform CreateTransform(bool encrypt)
		{
			DESCryptoServiceProvider des;
			ICryptoTransform transform;
			try
			{
                des = new DESCryptoServiceProvider();
                des.Key = ToBytes(keyText);
				// An empty IV is replaced by the key. The replacement is stored in the field, so
				// later calls see the key as the IV even if the key changes afterwards.
				if (string.Empty == ivText)
				{
					ivText = keyText;
				}
                des.IV = ToBytes(ivText);
				if (encrypt)
				{
                    transform = des.CreateEncryptor();
                }
                else
				{
                    transform = des.CreateDecryptor();
				}
			}
			catch
			{
                transform = null;
            }

            return transform;
		}
		
		/// <summary>
		/// Returns null when no transform could be built. Otherwise it returns the Base64 of the
		/// ciphertext of the text's UTF-8 bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public string Encrypt(string text)
		{
			MemoryStream output = new MemoryStream();
			byte[] data;
			ICryptoTransform transform;
			CryptoStream cryptoStream;
			try
			{
				data = Encoding.UTF8.GetBytes(text);
				transform = CreateTransform(true);
				if (null == transform)
				{
					return null;
				}
				// The CryptoStream must be flushed and disposed before output is read. Otherwise
				// the final padded block would be missing.
				cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
				try
				{
					cryptoStream.Write(data, 0, data.Length);
					cryptoStream.FlushFinalBlock();
				}
				finally
				{
					if (cryptoStream != null)
					{
						cryptoStream.Dispose();
					}
				}
                return Convert.ToBase64String(output.ToArray());
			}
			finally
			{
				if (output != null)
				{
					output.Dispose();
				}
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] public string Decrypt(string text)
		{
			MemoryStream output = new MemoryStream();
			byte[] data;
			ICryptoTransform transform;
			CryptoStream cryptoStream;
			string result;
			try
			{
				// Invalid Base64 throws out of this method, because the catch below covers only
				// the decryption.
				data = Convert.FromBase64String(text);
				try
				{
					transform = CreateTransform(false);
					if (null == transform)
					{
						return null;
					}
					cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
					try
					{
						cryptoStream.Write(data, 0, data.Length);
						cryptoStream.FlushFinalBlock();
					}
					finally
					{
						if (cryptoStream != null)
						{
							cryptoStream.Dispose();
						}
					}
					result = Encoding.UTF8.GetString(output.ToArray());
				}
				catch
				{
                    // A decryption failure, such as wrong padding, returns the input unchanged
                    // rather than null or an exception.
                    result = text;
                }
            }
			finally
			{
				if (output != null)
				{
					output.Dispose();
				}
			}
            return result;
		}
		
		/// <summary>
		/// Works on whole files in memory, so the source and target may be the same path. A missing
		/// source throws FileNotFoundException. If no transform can be built, nothing is written
		/// and no error is raised.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void TransformFile(string sourcePath, string targetPath, bool encrypt)
		{
			byte[] data;
			MemoryStream target;
			ICryptoTransform transform;
			CryptoStream cryptoStream;
			if (!File.Exists(sourcePath))
			{
                throw new FileNotFoundException(StringTable.GetString(23756), sourcePath);
			}
            data = File.ReadAllBytes(sourcePath);
            target = new MemoryStream();
			try
			{
				try
				{
					transform = CreateTransform(encrypt);
					if (null != transform)
					{
						cryptoStream = new CryptoStream(target, transform, CryptoStreamMode.Write);
						try
						{
							cryptoStream.Write(data, 0, data.Length);
							cryptoStream.FlushFinalBlock();
						}
						finally
						{
							if (cryptoStream != null)
							{
								cryptoStream.Dispose();
							}
						}
						// Written only once the whole transform succeeded, so a failure leaves the target as it was.
						File.WriteAllBytes(targetPath, target.ToArray());
					}
				}
				catch (CryptographicException)
				{
                    // Only CryptographicException is rewrapped, with a message from the string
                    // table. Other exceptions pass through as they are.
                    throw new Exception(StringTable.GetString(23782));
                }
				finally
				{
					target.Close();
				}
			}
			finally
			{
				if (target != null)
				{
					target.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Ignores the instance key and IV. It decrypts with a key and IV taken from the string
		/// table as UTF-8 bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public string DecryptFromStream(byte[] data, Stream stream)
		{
			DESCryptoServiceProvider des;
			MemoryStream output = null;
			CryptoStream cryptoStream = null;
			string result = null;
			des = new DESCryptoServiceProvider();
			output = new MemoryStream();
			cryptoStream = new CryptoStream(output, des.CreateDecryptor(Encoding.UTF8.GetBytes(StringTable.GetString(23796)), Encoding.UTF8.GetBytes(StringTable.GetString(23816))), CryptoStreamMode.Write);
			cryptoStream.Write(data, 0, data.Length);
			cryptoStream.FlushFinalBlock();
			result = Encoding.UTF8.GetString(output.ToArray());
			cryptoStream.Close();
			cryptoStream.Dispose();
			output.Close();
			output.Dispose();
			return result;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] public void EncryptFile(string sourcePath, string targetPath)
		{
			TransformFile(sourcePath, targetPath, true);
		}
		
		/// <summary>
		/// Safe to pass one path because TransformFile reads all bytes before writing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public void EncryptFileInPlace(string path)
		{
			EncryptFile(path, path);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] public void DecryptFile(string sourcePath, string targetPath)
		{
			TransformFile(sourcePath, targetPath, false);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] public void DecryptFileInPlace(string path)
		{
			DecryptFile(path, path);
		}
		
		/// <summary>
		/// Key and IV start empty, so SetKeyText must be called before any transform is built. With
		/// an empty key, CreateTransform fails and returns null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public DesCipher()
		{
			defaultKeyText = StringTable.GetString(23836);
			ivText = string.Empty;
			keyText = string.Empty;
		}

    }
}
