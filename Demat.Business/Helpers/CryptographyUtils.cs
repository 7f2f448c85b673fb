/*
 * Encrypts strings to Base64 text and decrypts them back with one AES key held in a static field.
 * Whichever of the two public methods runs first derives that key, and both then share it.
 */
using PCLCrypto;
using System;

namespace Demat.Business.Helpers
{
	public static class CryptographyUtils
	{
		private static ICryptographicKey _symmetricKey;

		/// <summary>
		/// Derives keyLengthInBytes bytes (32 by default, which gives a 256-bit AES key) from a
		/// fixed password, salt and iteration count, so each derivation produces the same key.
		/// </summary>
		private static void CreateSymmetricKey(int keyLengthInBytes = 32, int iterations = 1000)
		{

			var salt = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
			var derivedData = PCLCrypto.NetFxCrypto.DeriveBytes.GetBytes("YOUR_KEY_DERIVATION_PASSWORD", salt, iterations, keyLengthInBytes);

			_symmetricKey = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(
				SymmetricAlgorithm.AesEcbPkcs7).CreateSymmetricKey(keyMaterial: derivedData);
		}

		public static string Encrypt(string data)
		{
			if (data == null)
			{
				return null;
			}
			if (_symmetricKey == null)
			{
				CreateSymmetricKey();
			}
			var encrypted = WinRTCrypto.CryptographicEngine.Encrypt(_symmetricKey, System.Text.Encoding.UTF8.GetBytes(data));
			return Convert.ToBase64String(encrypted);
		}

		public static string Decrypt(string dataEncrypted)
		{
			if (dataEncrypted == null)
			{
				return null;
			}
			if (_symmetricKey == null)
			{
				CreateSymmetricKey();
			}
			// Input must be Base64 text as returned by Encrypt, otherwise FromBase64String throws.
			var data = Convert.FromBase64String(dataEncrypted);
			var decrypted = WinRTCrypto.CryptographicEngine.Decrypt(_symmetricKey, data);
			return System.Text.Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);
		}
	}
}
