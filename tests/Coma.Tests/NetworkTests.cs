/*
 * Round-trips secrets through Crypto: a client pair key sealed with the server's public RSA key, a
 * password under AES-256 with that key, and bytes through compress-and-encrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Coma.Data;
using Xunit;

namespace Coma.Tests
{
	public class NetworkTests
	{
		[Fact]
		public void LoginSecretsAndDataFilesComeBackThroughCrypto()
		{
			using RSA serverKey = RSA.Create(2048);
			string pairKey = Crypto.CreateClientPairKey();
			byte[] sent = Convert.FromBase64String(Crypto.RSAEncrypt(pairKey, serverKey.ToXmlString(false)));
			// The server side decrypts with PKCS#1 padding, so this passes only if RSAEncrypt uses
			// that padding.
			Assert.Equal(pairKey, Encoding.UTF8.GetString(serverKey.Decrypt(sent, RSAEncryptionPadding.Pkcs1)));
			Assert.Equal("pass word", Crypto.AESDecrypt256(Crypto.AESEncrypt256("pass word", pairKey), pairKey));

			byte[] patchInfo = Encoding.UTF8.GetBytes("{\"version\":\"1.0.1\"}");
			Assert.Equal(patchInfo, Crypto.DecryptDecompress(Crypto.CompressEncrypt(patchInfo)));
		}
	}
}
