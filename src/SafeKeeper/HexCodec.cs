/*
 * Converts between byte arrays and uppercase hex text, two characters per byte, and compares byte
 * arrays element by element.
 */
using System;
using System.Text;

internal class HexCodec
{
    public static string BytesToHex(byte[] array)
    {
        StringBuilder builder = new StringBuilder(array.Length * 2);
        foreach(byte data in array)
        {
            builder.AppendFormat("{0:X2}", data);
        }
        return builder.ToString();
    }

    public static byte[] HexToBytes(string data)
    {
        int length = data.Length;
        // An odd length makes the last Substring throw, and a non-hex pair makes Convert.ToByte
        // throw.
        byte[] bytes = new byte[length / 2];
        for (int i = 0; i < length; i += 2)
        {
            bytes[i / 2] = Convert.ToByte(data.Substring(i, 2), 16);
        }
        return bytes;
    }

    public static bool BytesEqual(byte[] first, byte[] second)
    {
        bool equal = false;
        if (first.Length == second.Length)
        {
            int i;
            for (i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    break;
                }
            }
            // i reaches the length only if no element differed, so two empty arrays count as
            // equal.
            if (i == first.Length)
            {
                equal = true;
            }
        }
        return equal;
    }
}
