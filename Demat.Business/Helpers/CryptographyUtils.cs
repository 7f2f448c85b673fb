using PCLCrypto;
using System;

namespace Demat.Business.Helpers
{
	public static class CryptographyUtils
	{
		private static ICryptographicKey _symetricKey;

		private static void CreateSymetricKey(int keyLengthInBytes = 32, int iterations = 1000)
		{

			var salt = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
			var derivedData = PCLCrypto.NetFxCrypto.DeriveBytes.GetBytes("YOUR_KEY_DERIVATION_PASSWORD", salt, iterations, keyLengthInBytes);

			_symetricKey = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(
				SymmetricAlgorithm.AesEcbPkcs7).CreateSymmetricKey(keyMaterial: derivedData);
		}

		public static string Encrypt(string data)
		{
			if (data == null)
			{
				return null;
			}
			if (_symetricKey == null)
			{
				CreateSymetricKey();
			}
			var encrypted = WinRTCrypto.CryptographicEngine.Encrypt(_symetricKey, System.Text.Encoding.UTF8.GetBytes(data));
			return Convert.ToBase64String(encrypted);
		}

		public static string Decrypt(string dataEncrypted)
		{
			if (dataEncrypted == null)
			{
				return null;
			}
			if (_symetricKey == null)
			{
				CreateSymetricKey();
			}
			var data = Convert.FromBase64String(dataEncrypted);
			var decrypted = WinRTCrypto.CryptographicEngine.Decrypt(_symetricKey, data);
			return System.Text.Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);
		}
	}
}
