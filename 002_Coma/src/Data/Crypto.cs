using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Coma.Data
{
	/// <summary>
	/// Encoding and encryption used on the wire and for local data. AES-256 strings take a 32
	/// character key (its first 16 bytes are the IV) and come out as base64; the client pair key
	/// travels RSA-encrypted with the server's public key (XML or PEM); patch and bundle files
	/// are deflated, then AES-encrypted with the data file key.
	/// </summary>
	public static class Crypto
	{
		const string DataFileKey = "DATA_FILE_KEY_PLACEHOLDER_012345";
		const string PairKeyChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		public static string base64Encode(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		public static string CalcSHA1(byte[] data)
		{
			return Convert.ToHexString(SHA1.HashData(data)).ToLowerInvariant();
		}

		/// <summary>
		/// A fresh 32 character key, made for each encryption key request; the server learns it
		/// through RSAEncrypt and both sides then AES-encrypt secrets with it.
		/// </summary>
		public static string CreateClientPairKey()
		{
			char[] key = new char[32];
			for (int i = 0; i < key.Length; i++)
			{
				key[i] = PairKeyChars[RandomNumberGenerator.GetInt32(PairKeyChars.Length)];
			}
			return new string(key);
		}

		public static string RSAEncrypt(string text, string publicKey)
		{
			using (RSA rsa = RSA.Create())
			{
				if (publicKey.TrimStart().StartsWith("-----"))
					rsa.ImportFromPem(publicKey);
				else
					rsa.FromXmlString(publicKey);
				return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.Pkcs1));
			}
		}

		public static string AESEncrypt256(string text, string key)
		{
			return Convert.ToBase64String(AES(key, true, Encoding.UTF8.GetBytes(text)));
		}

		public static string AESDecrypt256(string text, string key)
		{
			return Encoding.UTF8.GetString(AES(key, false, Convert.FromBase64String(text)));
		}

		public static byte[] CompressEncrypt(byte[] data)
		{
			return AES(DataFileKey, true, Deflate(data, true));
		}

		public static byte[] DecryptDecompress(byte[] data)
		{
			return Deflate(AES(DataFileKey, false, data), false);
		}

		/// <summary>
		/// Server replies carry long lists as base64 of deflated UTF-8 JSON.
		/// </summary>
		public static string Decompress(string text)
		{
			return Encoding.UTF8.GetString(Deflate(Convert.FromBase64String(text), false));
		}

		static byte[] AES(string key, bool encrypt, byte[] data)
		{
			using (Aes aes = Aes.Create())
			{
				byte[] keyBytes = Encoding.UTF8.GetBytes(key);
				aes.Key = keyBytes;
				aes.IV = keyBytes.AsSpan(0, 16).ToArray();
				ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
				return transform.TransformFinalBlock(data, 0, data.Length);
			}
		}

		static byte[] Deflate(byte[] data, bool compress)
		{
			using (var output = new MemoryStream())
			{
				if (compress)
				{
					using (var deflate = new DeflateStream(output, CompressionLevel.Optimal))
						deflate.Write(data, 0, data.Length);
				}
				else
				{
					using (var deflate = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
						deflate.CopyTo(output);
				}
				return output.ToArray();
			}
		}
	}
}
