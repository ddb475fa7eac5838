/*
 * Sequential-layout reader record for native interop, with current and event state words and an
 * ATR.
 */
using System;
using System.Runtime.InteropServices;

namespace SafeKeeper
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SCard_ReaderState
    {
        public string m_szReader;
        public IntPtr m_pvUserData;
        public uint m_dwCurrentState;
        public uint m_dwEventState;
        public uint m_cbAtr;

        /// <summary>
        /// Marshalled inline as a fixed 32-byte block, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] m_rgbAtr;
    }
}
