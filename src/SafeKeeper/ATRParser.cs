/*
 * Splits an answer-to-reset string into its ISO 7816-3 fields, all inside the constructor. Trim
 * strips separators, HexCodec.HexToBytes turns the text into bytes, and one byte index walks them:
 * TS, T0, the chain of interface bytes announced by T0 and each TDi, the historical bytes, the
 * optional check byte, and any rest. Text fields are cut from ATR by doubling byte positions,
 * since each byte is two hex characters.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

#pragma warning disable 1591
namespace SafeKeeper
{
    public class ATRParser
    {
        private const int COUNTER = 0;
        private const int T0BIT = 7;
        private const int MSG_ERROR = -1;

        #region Accessors

        private string _ATR;
        public string ATR
        {
            get 
            { 
                return _ATR; 
            }

            internal set
            { 
                _ATR = value; 
            }
        }

        private byte _TS;
        public byte TS
        {
            get
            { 
                return _TS; 
            }

            internal set
            { 
                _TS = value; 
            }
        }

        private byte _T0;
        public byte T0 
        {
            get 
            { 
                return _T0; 
            }

            internal set
            { 
                _T0 = value; 
            }
        }

        private byte _HistoricalBytesLength;
        public byte HistoricalBytesLength
        {
            get 
            { 
                return _HistoricalBytesLength; 
            }

            internal set
            { 
                _HistoricalBytesLength = value; 
            }
        }

        private string _HistoricalBytes;
        public string HistoricalBytes
        {
            get
            {
                return _HistoricalBytes;
            }

            internal set
            {
                _HistoricalBytes = value;
            }
        }

        private byte _NumberofProtocols;
        public byte NumberofProtocols
        {
             get
            { 
                return _NumberofProtocols; 
            }

            internal set
            {
                _NumberofProtocols = value;
            }
        }

        /// <summary>
        /// Keyed by group number starting at 1, so TA[1] is TA1, and a group without that byte has
        /// no key; TB, TC and TD are keyed the same way.
        /// </summary>
        private  Dictionary<byte, byte> _TA;
        public Dictionary<byte, byte> TA
        {
            get
            {
                return _TA;
            }

            internal set
            {
                _TA = value;
            }
        }

        private Dictionary<byte, byte> _TB;
        public Dictionary<byte, byte> TB
        {
            get
            {
                return _TB;
            }

            internal set
            {
                _TB = value;
            }
        }

        private Dictionary<byte, byte> _TC;
        public Dictionary<byte, byte> TC
        {
            get 
            { 
                return _TC; 
            }

            internal set
            { 
                _TC = value; 
            }
        }

        private Dictionary<byte, byte> _TD;
        public Dictionary<byte, byte> TD
        {
            get
            { 
                return _TD; 
            }

            internal set
            { 
                _TD = value; 
            }
        }

        /// <summary>
        /// True only when a check byte was expected and the exclusive-or came to zero; with no
        /// check byte it stays false and TCKByte stays null.
        /// </summary>
        private bool _TCK;
        public bool TCK
        {
            get 
            { 
                return _TCK; 
            }

            internal set
            { 
                _TCK = value; 
            }
        }

        private string _TCKByte;
        public string TCKByte
        {
            get 
            { 
                return _TCKByte; 
            }

            internal set
            { 
                _TCKByte = value; 
            }
        }

        private string _ExtraBytes;
        public string ExtraBytes
        {
            get 
            { 
                return _ExtraBytes; 
            }

            internal set
            { 
                _ExtraBytes = value; 
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Parse an ATR (ISO 7816-3) given in hexadecimal.
        /// </summary>
        public ATRParser(string atr)
        {
            // Odd length, non-hex characters, or a string shorter than its own announcements make
            // Trim, HexToBytes, an array index or Substring throw, so no object is returned.
            ATR = Trim(atr);
            byte[] bytes = HexCodec.HexToBytes(ATR);
            TA = new Dictionary<byte, byte>();
            TB = new Dictionary<byte, byte>();
            TC = new Dictionary<byte, byte>();
            TD = new Dictionary<byte, byte>();

            TS = bytes[COUNTER];
            T0 = bytes[COUNTER + 1];
            // The low nibble of T0 is the historical byte count, 0 to 15; its high nibble flags
            // which of TA1, TB1, TC1, TD1 follow.
            HistoricalBytesLength = (byte)(T0 & 0x0F);

            // interface bytes, announced by T0 and each TDi
            int index = COUNTER + 2;
            // i numbers the current group; presence holds its flags: bit 0 TA, bit 1 TB, bit 2 TC,
            // bit 3 TD.
            byte i = 1;
            byte presence = (byte)(T0 >> 4);
            bool tckPresent = false;
            while (true)
            {
                if ((presence & 0x01) != 0) TA[i] = bytes[index++];
                if ((presence & 0x02) != 0) TB[i] = bytes[index++];
                if ((presence & 0x04) != 0) TC[i] = bytes[index++];
                // With no TD there is no further group; this is the loop's only exit.
                if ((presence & 0x08) == 0) break;

                TD[i] = bytes[index++];
                NumberofProtocols++;
                // any protocol other than T=0 needs the check byte
                if ((TD[i] & 0x0F) != 0) tckPresent = true;
                // The high nibble of TDi flags group i+1. Example: "3B 80 01 81" has only TD1 =
                // 0x01; its low nibble 1 sets tckPresent, its high nibble 0 ends the chain with
                // index 3.
                presence = (byte)(TD[i] >> 4);
                i++;
            }

            // With "3B 02 14 50" there are no interface bytes, index is 2, and the text "1450"
            // from offset 4 is taken.
            HistoricalBytes = ATR.Substring(index * 2, HistoricalBytesLength * 2);
            index += HistoricalBytesLength;

            // check byte: T0 to TCK exclusive-ored give zero
            if (tckPresent)
            {
                byte check = 0;
                // index now points at the check byte, so the range runs from T0 through TCK and TS
                // is left out; for "3B 80 01 81", 0x80 ^ 0x01 ^ 0x81 = 0.
                for (int b = COUNTER + 1; b <= index; b++)
                    check ^= bytes[b];
                TCKByte = ATR.Substring(index * 2, 2);
                TCK = check == 0;
                index++;
            }

            ExtraBytes = ATR.Substring(index * 2);
        }

        private string Trim(string atr)
        {
            atr = atr.Replace(" ", "");
            atr = atr.Replace(":", "");

            // Each byte needs a pair of hex digits, so an odd count is rejected.
            if (atr.Length % 2 == 1)
                throw new Exception("Wrong ATR !");

            return atr;
        }
        #endregion
    }

}
