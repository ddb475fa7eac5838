/*
 * Wraps the raw bytes returned by the card and splits them into the data part and the two trailing
 * status bytes.
 */
using System;

namespace SafeKeeper
{
    /// <summary>
    /// ISO 7816-4 response APDU: data followed by SW1 SW2.
    /// </summary>
    public class APDUResponse
    {
        private readonly byte[] response;

        public APDUResponse(byte[] response)
        {
            // The array reference is kept as is, so every getter reads the caller's array.
            this.response = response;
        }

        public byte[] Data
        {
            get
            {
                // Needs at least two bytes; for example, a 5-byte response gives 3 data bytes.
                byte[] data = new byte[response.Length - 2];
                Array.Copy(response, data, data.Length);
                return data;
            }
        }

        public byte SW1
        {
            get { return response[response.Length - 2]; }
        }

        public byte SW2
        {
            get { return response[response.Length - 1]; }
        }

        public ushort Status
        {
            // For example, SW1 0x90 and SW2 0x00 give 0x9000.
            get { return (ushort)((SW1 << 8) | SW2); }
        }
    }
}
