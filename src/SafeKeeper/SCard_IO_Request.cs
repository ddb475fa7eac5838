/*
 * Sequential-layout pair of protocol and length words for native interop.
 */
using System.Runtime.InteropServices;

namespace SafeKeeper
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SCard_IO_Request
    {
        public uint m_dwProtocol;
        public uint m_cbPciLength;
    }
}
