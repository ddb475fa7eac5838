namespace SafeKeeper.Encrypt
{
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;

    public static class DES
    {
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
                CryptoStream stream2 = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
                BinaryWriter cryptoStream = new BinaryWriter(stream2);
                cryptoStream.Write(originalString);
                cryptoStream.Flush();
                array = stream.ToArray();
                stream.Flush();
                return array;
            }
            if (key.Length == 0x10)
            {
                byte[] rgbIV = new byte[8];
                TripleDES package = TripleDES.Create();
                TripleDESCryptoServiceProvider tripleProvider = package as TripleDESCryptoServiceProvider;
                tripleProvider.Mode = CipherMode.ECB;
                tripleProvider.Padding = PaddingMode.None;
                MethodInfo method = tripleProvider.GetType().GetMethod("FixupKeyParity", BindingFlags.NonPublic | BindingFlags.Instance);
                object obj2 = typeof(object).Assembly.GetType("").GetField("").GetValue(null);
                object[] parameters = new object[] { key, tripleProvider.Mode, rgbIV, tripleProvider.FeedbackSize, obj2 };
                ICryptoTransform transform = method.Invoke(tripleProvider, parameters) as ICryptoTransform;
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
                CryptoStream stream3 = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Read);
                BinaryReader reader = new BinaryReader(stream3);
                return reader.ReadBytes(cryptedString.Length);
            }
            if (key.Length == 0x10)
            {
                byte[] rgbIV = new byte[8];
                TripleDES package = TripleDES.Create();
                TripleDESCryptoServiceProvider tripleProvider = package as TripleDESCryptoServiceProvider;
                tripleProvider.Mode = CipherMode.ECB;
                tripleProvider.Padding = PaddingMode.None;
                MethodInfo method = tripleProvider.GetType().GetMethod("FixupKeyParity", BindingFlags.NonPublic | BindingFlags.Instance);
                object obj2 = typeof(object).Assembly.GetType("").GetField("").GetValue(null);
                object[] parameters = new object[] { key, tripleProvider.Mode, rgbIV, tripleProvider.FeedbackSize, obj2 };
                ICryptoTransform transform = method.Invoke(tripleProvider, parameters) as ICryptoTransform;
                buffer = transform.TransformFinalBlock(cryptedString, 0, 8);
            }
            return buffer;
        }
    }
}
