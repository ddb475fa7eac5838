namespace SafeKeeper
{
    /// <summary>
    /// ISO 7816-4 command APDU.
    /// </summary>
    public class APDUCommand
    {
        public byte Class { get; private set; }
        public byte Ins { get; private set; }
        public byte P1 { get; private set; }
        public byte P2 { get; private set; }
        public byte[] Data { get; private set; }
        public byte Le { get; private set; }

        /// <param name="data">command data, null when none</param>
        /// <param name="le">expected response length, 0 when none</param>
        public APDUCommand(byte cla, byte ins, byte p1, byte p2, byte[] data, byte le)
        {
            Class = cla;
            Ins = ins;
            P1 = p1;
            P2 = p2;
            Data = data;
            Le = le;
        }

        /// <summary>
        /// Bytes sent to the card: header, Lc and data, Le.
        /// </summary>
        public byte[] ToArray()
        {
            int length = 4 + (Data != null ? 1 + Data.Length : 0) + (Le != 0 ? 1 : 0);
            byte[] apdu = new byte[length];
            apdu[0] = Class;
            apdu[1] = Ins;
            apdu[2] = P1;
            apdu[3] = P2;
            if (Data != null)
            {
                apdu[4] = (byte)Data.Length;
                Data.CopyTo(apdu, 5);
            }
            if (Le != 0)
                apdu[length - 1] = Le;
            return apdu;
        }
    }
}
