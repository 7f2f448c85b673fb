// Remplaçant de PCLCrypto (paquet non servi ici) : dérivation PBKDF2 (HMAC-SHA1) et chiffrement symétrique AES/ECB/PKCS7
// par System.Security.Cryptography ; seuls les membres appelés par Demat (CryptographyUtils) sont présents.
using System.Security.Cryptography;

namespace PCLCrypto
{
    /// <summary>Algorithmes symétriques connus.</summary>
    public enum SymmetricAlgorithm { AesEcbPkcs7 }

    /// <summary>Clé de chiffrement.</summary>
    public interface ICryptographicKey
    {
        int KeySize { get; }
    }

    /// <summary>Fournisseur d'un algorithme symétrique.</summary>
    public interface ISymmetricKeyAlgorithmProvider
    {
        ICryptographicKey CreateSymmetricKey(byte[] keyMaterial);
    }

    /// <summary>Fabrique des fournisseurs d'algorithmes symétriques.</summary>
    public interface ISymmetricKeyAlgorithmProviderFactory
    {
        ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm);
    }

    /// <summary>Chiffrement et déchiffrement avec une clé.</summary>
    public interface ICryptographicEngine
    {
        byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null);
        byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv = null);
    }

    /// <summary>Dérivation de clé à partir d'un mot de passe.</summary>
    public interface IDeriveBytes
    {
        byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes);
    }

    /// <summary>Point d'entrée des services de type WinRT.</summary>
    public static class WinRTCrypto
    {
        public static ISymmetricKeyAlgorithmProviderFactory SymmetricKeyAlgorithmProvider { get; } = new AesProviderFactory();
        public static ICryptographicEngine CryptographicEngine { get; } = new AesEngine();
    }

    /// <summary>Point d'entrée des services de type .NET.</summary>
    public static class NetFxCrypto
    {
        public static IDeriveBytes DeriveBytes { get; } = new Pbkdf2DeriveBytes();
    }

    internal sealed class AesKey : ICryptographicKey
    {
        public AesKey(byte[] material) { Material = (byte[])material.Clone(); }
        public byte[] Material { get; }
        public int KeySize => Material.Length * 8;
    }

    internal sealed class AesProviderFactory : ISymmetricKeyAlgorithmProviderFactory, ISymmetricKeyAlgorithmProvider
    {
        public ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm) => this;
        public ICryptographicKey CreateSymmetricKey(byte[] keyMaterial) => new AesKey(keyMaterial);
    }

    internal sealed class AesEngine : ICryptographicEngine
    {
        public byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null)
        {
            using (var aes = Create(key))
            using (var t = aes.CreateEncryptor())
                return t.TransformFinalBlock(data, 0, data.Length);
        }

        public byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv = null)
        {
            using (var aes = Create(key))
            using (var t = aes.CreateDecryptor())
                return t.TransformFinalBlock(data, 0, data.Length);
        }

        private static Aes Create(ICryptographicKey key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = ((AesKey)key).Material;
            return aes;
        }
    }

    internal sealed class Pbkdf2DeriveBytes : IDeriveBytes
    {
        public byte[] GetBytes(string password, byte[] salt, int iterations, int countBytes)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations))
                return pbkdf2.GetBytes(countBytes);
        }
    }
}
