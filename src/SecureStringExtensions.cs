using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

using Microsoft.Win32;

// ReSharper disable once CheckNamespace
namespace Alrinor.Sprout.Extensions
{
	/// <summary>
	/// Define extensions related to <see cref="SecureString"/>es.
	/// </summary>
	public static class SecureStringExtensions
	{
		/// <summary>
		/// The salt bytes used to derive the encryption key.
		/// </summary>
		private static readonly byte[] Salt =
		{
			0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07,
			0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F
		};

		/// <summary>
		/// Convert the given <paramref name="encryptedString"/> <see cref="String"/> to a <see cref="SecureString"/>,
		/// using the salted <paramref name="key"/> <see cref="String"/> to decrypt the source.
		/// </summary>
		/// 
		/// <remarks>
		/// To <see cref="Encrypt(String, String)">encrypt</see> or <see cref="Decrypt(String, String)">decrypt</see>
		/// a <see cref="String"/>, we use the <i>Rijndael</i> or <i>AES</i> algorithm with a 256 bit key, that was
		/// derived from <paramref name="key"/> by using the <see cref="Rfc2898DeriveBytes"/> class with the
		/// <see cref="Salt"/> bytes, which should make it resistant against
		/// <a href="https://en.wikipedia.org/wiki/Rainbow_table">Rainbow-table</a> attacks.
		/// </remarks>
		/// 
		/// <param name="encryptedString">
		/// The source text.
		/// </param>
		/// <param name="key">
		/// The sald private key, used to decrypt <paramref name="encryptedString"/>.
		/// </param>
		/// <returns>
		/// The resulting <see cref="SecureString"/>.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="encryptedString"/> is <b>null</b> -or-
		/// <paramref name="key"/> is <b>null</b> or empty.
		/// </exception>
		public static SecureString Decrypt(
			this string encryptedString,
			string key)
		{
			// A null source is reported before the key is checked.
			var sourceText = encryptedString ?? throw new ArgumentNullException(nameof(encryptedString));

			var plainBytes = string.IsNullOrEmpty(key)
				                 ? throw new
					                 ArgumentNullException(nameof(key))
				                 : Decrypt(Convert.FromBase64String(sourceText), key);

			var result = new SecureString();

			var charsList = Encoding
				.Unicode
				.GetChars(plainBytes);

			for (var i = 0;
				i < charsList.Length;
				i++)
			{
				result.AppendChar(charsList[i]);
			}

			// The result cannot be changed by callers after this.
			result.MakeReadOnly();

			return result;
		}

		/// <summary>
		/// Convert the given <paramref name="value"/> <see cref="SecureString"/> to a <see cref="String"/>.
		/// </summary>
		/// <param name="value">
		/// The source <see cref="SecureString"/>.
		/// </param>
		/// <returns>
		/// The resulting <see cref="String"/>.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="value"/> is <b>null</b>.
		/// </exception>
		public static string ConvertToString(
			this SecureString value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			var valuePtr = IntPtr.Zero;

			try
			{
				valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);

				return Marshal.PtrToStringUni(valuePtr);
			}
			finally
			{
				// The unmanaged copy is zeroed and freed even if the conversion throws. The
				// returned string is an ordinary managed string.
				Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
			}
		}

		/// <summary>
		/// Encrypt the given <paramref name="plainString"/> <see cref="String"/>,
		/// using the salted <paramref name="key"/> <see cref="String"/> and return a <see cref="String"/>.
		/// </summary>
		/// 
		/// <remarks>
		/// To <see cref="Encrypt(String, String)">encrypt</see> or <see cref="Decrypt(String, String)">decrypt</see>
		/// a <see cref="String"/>, we use the <i>Rijndael</i> or <i>AES</i> algorithm with a 256 bit key, that was
		/// derived from <paramref name="key"/> by using the <see cref="Rfc2898DeriveBytes"/> class with the
		/// <see cref="Salt"/> bytes, which should make it resistant against
		/// <a href="https://en.wikipedia.org/wiki/Rainbow_table">Rainbow-table</a> attacks.
		/// </remarks>
		/// 
		/// <param name="plainString">
		/// The source text.
		/// </param>
		/// <param name="key">
		/// The sald private key, used to encrypt <paramref name="plainString"/>.
		/// </param>
		/// <returns>
		/// The resulting <see cref="string"/>.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="plainString"/> is <b>null</b> -or-
		/// <paramref name="key"/> is <b>null</b> or empty.
		/// </exception>
		public static string Encrypt(
			this string plainString,
			string key)
		{
			// An empty plainString is rejected as well, not only null.
			var cipherBytes = string.IsNullOrEmpty(plainString)
				                 ? throw new
					                 ArgumentNullException(nameof(plainString))
				                 : string.IsNullOrEmpty(key)
					                 ? throw new
						                 ArgumentNullException(nameof(key))
					                 : Encrypt(Encoding.Unicode.GetBytes(plainString), key);

			return Convert.ToBase64String(cipherBytes);
		}

		/// <summary>
		/// Encrypt the given <paramref name="secureString"/> <see cref="SecureString"/>,
		/// using the salted <paramref name="key"/> <see cref="String"/> and return a <see cref="String"/>.
		/// </summary>
		/// 
		/// <remarks>
		/// To <see cref="Encrypt(String, String)">encrypt</see> or <see cref="Decrypt(String, String)">decrypt</see>
		/// a <see cref="String"/>, we use the <i>Rijndael</i> or <i>AES</i> algorithm with a 256 bit key, that was
		/// derived from <paramref name="key"/> by using the <see cref="Rfc2898DeriveBytes"/> class with the
		/// <see cref="Salt"/> bytes, which should make it resistant against
		/// <a href="https://en.wikipedia.org/wiki/Rainbow_table">Rainbow-table</a> attacks.
		/// </remarks>
		/// 
		/// <param name="secureString">
		/// The source text.
		/// </param>
		/// <param name="key">
		/// The sald private key, used to encrypt <paramref name="secureString"/>.
		/// </param>
		/// <returns>
		/// The resulting <see cref="string"/>.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="secureString"/> is <b>null</b> -or-
		/// <paramref name="key"/> is <b>null</b> or empty.
		/// </exception>
		public static string Encrypt(
			this SecureString secureString,
			string key)
		{
			byte[] plainBytes;

			if (secureString == null)
			{
				throw new ArgumentNullException(nameof(secureString));
			}

			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentNullException(nameof(key));
			}

			var value = Marshal.SecureStringToGlobalAllocUnicode(secureString);

			// SecureString.Length counts UTF-16 chars at 2 bytes each, so 5 chars give 10 bytes.
			// The terminator is not copied.
			var length = 2 * secureString.Length;

			plainBytes = new byte[length];
			Marshal.Copy(value, plainBytes, 0, length);
			// This frees the unmanaged copy once plainBytes holds the bytes. The managed array is
			// not cleared.
			Marshal.ZeroFreeGlobalAllocUnicode(value);

			return Convert.ToBase64String(Encrypt(plainBytes, key));
		}

		/// <summary>
		/// Convert the given <paramref name="encryptedString"/> <see cref="String"/> to a <see cref="SecureString"/>,
		/// using the salted <paramref name="encoding"/> <see cref="String"/> to decrypt the source.
		/// </summary>
		/// 
		/// <remarks>
		/// The decryption of the resulting <see cref="string"/> is enabled for the current user on the current
		/// platform.
		/// </remarks>
		/// 
		/// <param name="encryptedString">
		/// The source text.
		/// </param>
		/// <param name="encoding">
		/// The <see cref="Encoding"/> that is used.
		/// </param>
		/// <returns>
		/// The resulting <see cref="SecureString"/>.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="encoding"/> is <b>null</b>.
		/// </exception>
		public static SecureString WeakDecryptMachineDependent(
			this string encryptedString,
			Encoding encoding)
		{
			if (encoding == null)
			{
				throw new ArgumentNullException(nameof(encoding));
			}

			// Null, empty and non-Base64 input all return null instead of throwing. Only a null
			// encoding throws.
			if (string.IsNullOrEmpty(encryptedString))
			{
				return null;
			}

			// The key bytes depend on encoding, so the caller must pass the same encoding that was
			// used to encrypt.
			var key = GetNaiveMachineId(encoding);

			if (key == null)
			{
				return null;
			}

			byte[] cipher;

			try
			{
				cipher = Convert.FromBase64String(encryptedString);
			}
			catch (Exception)
			{
				return null;
			}

			var plain = new byte[cipher.Length];

			for (var i = 0;
				i < cipher.Length;
				i++)
			{
				// The key repeats in a cycle. With a 10-byte key, byte 13 uses key[3]. XOR undoes
				// itself, so the same key reverses WeakEncryptMachineDependent.
				plain[i] = (byte)(cipher[i] ^ key[i % key.Length]);
			}

			var result = new SecureString();

			// The encoding argument only shapes the key. The plaintext is always UTF-16, as the
			// encrypting side copied it from the unmanaged buffer.
			var chars = Encoding.Unicode.GetChars(plain);

			for (var i = 0;
				i < chars.Length;
				i++)
			{
				result.AppendChar(chars[i]);
			}

			return result;
		}

		/// <summary>
		/// Encrypt the given <paramref name="secureString"/> <see cref="SecureString"/>,
		/// using the salted <paramref name="encoding"/> <see cref="String"/> and return a <see cref="string"/>.
		/// </summary>
		/// 
		/// <remarks>
		/// The decryption of the resulting <see cref="string"/> is enabled for the current user on the current
		/// platform.
		/// </remarks>
		/// 
		/// <param name="secureString">
		/// The source text.
		/// </param>
		/// <param name="encoding">
		/// The <see cref="Encoding"/> that is used.
		/// </param>
		/// <returns>
		/// An encrypted <see cref="string"/>, that is salted by the given system registry values.
		/// </returns>
		/// 
		/// <exception cref="ArgumentNullException">
		/// <paramref name="encoding"/> is <b>null</b>.
		/// </exception>
		public static unsafe string WeakEncryptMachineDependent(
			this SecureString secureString,
			Encoding encoding)
		{
			if (encoding == null)
			{
				throw new ArgumentNullException(nameof(encoding));
			}

			// A null secureString returns null, while an empty one returns an empty string.
			if (secureString == null)
			{
				return null;
			}

			var key = GetNaiveMachineId(encoding);

			if (key == null)
			{
				return string.Empty;
			}

			byte[] plain;

			var p = Marshal.SecureStringToGlobalAllocUnicode(secureString);

			try
			{
				var q = (byte*)p.ToPointer();
				char c;

				do
				{
					var d = *q++;
					// The two bytes of each UTF-16 unit are combined only to test for the all-zero
					// terminator, so their order does not matter here. Scanning stops at the first
					// '\0', so characters after an embedded '\0' are dropped.
					c = (char)(d << 8);
					c = (char)(c + *q++);
				}
				while (c != 0);

				// The two terminator bytes are left out of the count. For example, "ab" uses 4
				// bytes plus a 2-byte terminator, so q moves 6 bytes and count is 4.
				var count = (int)(q - (byte*)p.ToPointer() - 2);
				plain = new byte[count];

				if (count == 0)
				{
					return string.Empty;
				}

				for (var i = 0;
					i < count;
					i++)
				{
					// Raw bytes are read in memory order, which is little-endian UTF-16. That
					// matches the Encoding.Unicode decoding in WeakDecryptMachineDependent.
					plain[i] = (byte)(((byte*)p)[i] ^ key[i % key.Length]);
				}
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(p);
			}

			return Convert.ToBase64String(plain);
		}

		#region ENCRYPTION/DECRYPTION

		/// <summary>
		/// Encrypt the given <paramref name="plain"/> bytes,
		/// using the salted <paramref name="key"/> <see cref="String"/> and return the encrypted bytes.
		/// </summary>
		/// 
		/// <remarks>
		/// To <see cref="Encrypt(String, String)">encrypt</see> or <see cref="Decrypt(String, String)">decrypt</see>
		/// a <see cref="String"/>, we use the <i>Rijndael</i> or <i>AES</i> algorithm with a 256 bit key, that was
		/// derived from <paramref name="key"/> by using the <see cref="Rfc2898DeriveBytes"/> class with the
		/// <see cref="Salt"/> bytes, which should make it resistant against
		/// <a href="https://en.wikipedia.org/wiki/Rainbow_table">Rainbow-table</a> attacks.
		/// </remarks>
		/// 
		/// <param name="plain">
		/// The source bytes.
		/// </param>
		/// <param name="key">
		/// The sald private key, used to encrypt <paramref name="plain"/>.
		/// </param>
		/// <returns>
		/// The resulting bytes.
		/// </returns>
		private static byte[] Encrypt(
			byte[] plain,
			string key)
		{
			using (var rijndael = Rijndael.Create())
			{
				var pdb = new Rfc2898DeriveBytes(key, Salt);

				// Key and IV come from consecutive GetBytes calls on one derivation, giving 32
				// bytes for a 256-bit key and then the next 16 bytes for the block-sized IV.
				// Decrypt must request them in the same order to get the same values.
				rijndael.Key = pdb.GetBytes(32);
				rijndael.IV = pdb.GetBytes(16);

				var ms = new MemoryStream();
				var cs = new CryptoStream(ms, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
				cs.Write(plain, 0, plain.Length);
				// Closing flushes the final padded block into ms. Reading ms before this would
				// miss it. MemoryStream.ToArray still works after close.
				cs.Close();

				return ms.ToArray();
			}
		}

		/// <summary>
		/// Decrypt the given <paramref name="cipher"/> bytes,
		/// using the salted <paramref name="key"/> <see cref="String"/> and return the decrypted bytes.
		/// </summary>
		/// 
		/// <remarks>
		/// To <see cref="Encrypt(String, String)">encrypt</see> or <see cref="Decrypt(String, String)">decrypt</see>
		/// a <see cref="String"/>, we use the <i>Rijndael</i> or <i>AES</i> algorithm with a 256 bit key, that was
		/// derived from <paramref name="key"/> by using the <see cref="Rfc2898DeriveBytes"/> class with the
		/// <see cref="Salt"/> bytes, which should make it resistant against
		/// <a href="https://en.wikipedia.org/wiki/Rainbow_table">Rainbow-table</a> attacks.
		/// </remarks>
		/// 
		/// <param name="cipher">
		/// The source bytes.
		/// </param>
		/// <param name="key">
		/// The sald private key, used to decrypt <paramref name="cipher"/>.
		/// </param>
		/// <returns>
		/// The resulting bytes.
		/// </returns>
		private static byte[] Decrypt(
			byte[] cipher,
			string key)
		{
			using (var rijndael = Rijndael.Create())
			{
				var pdb = new Rfc2898DeriveBytes(key, Salt);

				rijndael.Key = pdb.GetBytes(32);
				rijndael.IV = pdb.GetBytes(16);

				var ms = new MemoryStream();
				var cs = new CryptoStream(ms, rijndael.CreateDecryptor(), CryptoStreamMode.Write);
				cs.Write(cipher, 0, cipher.Length);
				// Closing the decrypting stream checks and strips the padding. A wrong key or
				// damaged data usually throws CryptographicException here.
				cs.Close();

				return ms.ToArray();
			}
		}

		/// <summary>
		/// Reads ProductId from the local machine registry, so output made on one machine only
		/// decodes on a machine with the same value. The key length equals the encoded ProductId
		/// length.
		/// </summary>
		private static byte[] GetNaiveMachineId(Encoding encoding)
		{
			RegistryKey regKey =
				Registry.LocalMachine.OpenSubKey(
					"SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion",
					RegistryKeyPermissionCheck.ReadSubTree);

			// This fallback is used when the registry key or the ProductId value is missing. Every
			// such machine then shares this key.
			var productId = "NO_PRODUCT_ID";

			if (regKey != null)
			{
				if (regKey.GetValue("ProductId") is string retrievedValue)
				{
					productId = retrievedValue;
				}

				regKey.Close();
			}

			return encoding.GetBytes(productId);
		}

		#endregion
	}
}
