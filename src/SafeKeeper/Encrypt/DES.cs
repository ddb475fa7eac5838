/*
 * Encrypts or decrypts raw bytes with DES in ECB mode without padding, and picks the cipher by key
 * length. An 8-byte key runs single DES through a CryptoStream. A 16-byte key runs two-key Triple
 * DES on one 8-byte block. Any other key length returns null. The Triple DES branch sets each
 * internal stage's key by calling a non-public SetKey through reflection, rather than through the
 * provider's Key property.
 */
namespace SafeKeeper.Encrypt
{
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography;

    public static class DES
    {
        /// <summary>
        /// With padding off, the input is expected to span whole 8-byte blocks, and each block is
        /// encrypted on its own.
        /// </summary>
        public static byte[] Encrypt(byte[] originalString, byte[] key)
        {
            byte[] array = null;
            if (key.Length == 8)
            {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                MemoryStream stream = new MemoryStream();
                provider.Mode = CipherMode.ECB;
                provider.Padding = PaddingMode.None;
                provider.Key = key;
                CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
                BinaryWriter writer = new BinaryWriter(cryptoStream);
                writer.Write(originalString);
                writer.Flush();
                array = stream.ToArray();
                stream.Flush();
                return array;
            }
            if (key.Length == 0x10)
            {
                TripleDES package = TripleDES.Create();
                TripleDESCryptoServiceProvider tripleProvider = package as TripleDESCryptoServiceProvider;
                tripleProvider.Mode = CipherMode.ECB;
                tripleProvider.Padding = PaddingMode.None;
                // SetKey is looked up on an internal type of the core library, so this branch
                // depends on that runtime type and method being present.
                MethodInfo method = typeof(object).Assembly.GetType("System.Security.Cryptography.DESTransform").GetMethod("SetKey", BindingFlags.NonPublic | BindingFlags.Instance);
                ICryptoTransform transform = tripleProvider.CreateEncryptor();
                // set the two keys on the three DES stages, weak keys included
                foreach (string stage in new string[] { "E1", "D2", "E3" })
                {
                    object stageTransform = transform.GetType().GetField(stage, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(transform);
                    // Stages whose name has '2' as the second character take key bytes 8-15, and
                    // the others take bytes 0-7: E1 and E3 get k0..k7 and D2 gets k8..k15, giving
                    // encrypt-decrypt-encrypt with K1, K2, K1.
                    object[] parameters = new object[] { key.Skip(stage[1] == '2' ? 8 : 0).Take(8).ToArray() };
                    method.Invoke(stageTransform, parameters);
                }
                // Only bytes 0-7 are transformed, so the result is one 8-byte block; later bytes
                // are ignored, and input shorter than 8 bytes makes the call throw.
                array = transform.TransformFinalBlock(originalString, 0, 8);
            }
            return array;
        }

        public static byte[] Decrypt(byte[] cryptedString, byte[] key)
        {
            byte[] buffer = null;
            if (key.Length == 8)
            {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                MemoryStream stream = new MemoryStream(cryptedString);
                provider.Mode = CipherMode.ECB;
                provider.Padding = PaddingMode.None;
                provider.Key = key;
                CryptoStream cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Read);
                BinaryReader reader = new BinaryReader(cryptoStream);
                // Asks for as many plaintext bytes as there are ciphertext bytes, which matches
                // when padding is off.
                return reader.ReadBytes(cryptedString.Length);
            }
            if (key.Length == 0x10)
            {
                TripleDES package = TripleDES.Create();
                TripleDESCryptoServiceProvider tripleProvider = package as TripleDESCryptoServiceProvider;
                tripleProvider.Mode = CipherMode.ECB;
                tripleProvider.Padding = PaddingMode.None;
                MethodInfo method = typeof(object).Assembly.GetType("System.Security.Cryptography.DESTransform").GetMethod("SetKey", BindingFlags.NonPublic | BindingFlags.Instance);
                ICryptoTransform transform = tripleProvider.CreateDecryptor();
                // set the two keys on the three DES stages, weak keys included
                foreach (string stage in new string[] { "D1", "E2", "D3" })
                {
                    object stageTransform = transform.GetType().GetField(stage, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(transform);
                    // Decryption runs D1, E2, D3 with the same key split, which undoes the 16-byte
                    // branch of Encrypt for the same key.
                    object[] parameters = new object[] { key.Skip(stage[1] == '2' ? 8 : 0).Take(8).ToArray() };
                    method.Invoke(stageTransform, parameters);
                }
                buffer = transform.TransformFinalBlock(cryptedString, 0, 8);
            }
            return buffer;
        }
    }
}
