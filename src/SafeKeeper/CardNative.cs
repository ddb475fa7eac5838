/*
 * Wraps the PC/SC functions of winscard.dll behind the CardBase operations. The constructor opens
 * a context that ListReaders and GetStatusChange use. Connect stores the card handle and active
 * protocol that Transmit, the transaction calls, GetAttribute and Disconnect then use, so Connect
 * must succeed before any card call. Most failing calls become an Exception carrying the PC/SC
 * code in hex. ListReaders returns null instead, and Disconnect and GetStatusChange pass their
 * codes on unchecked.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SafeKeeper
{
    /// <summary>
    /// Smartcard reader access through the PC/SC API of winscard.dll.
    /// </summary>
    public class CardNative : CardBase
    {
        /// <summary>
        /// PC/SC success code; Check treats any other value as a failure.
        /// </summary>
        private const int SCARD_S_SUCCESS = 0;

        private IntPtr context;
        /// <summary>
        /// Zero until Connect succeeds, and zero again after Disconnect.
        /// </summary>
        private IntPtr card;
        /// <summary>
        /// Active protocol agreed in Connect, copied into the header of each Transmit request.
        /// </summary>
        private uint protocol;

        [DllImport("winscard.dll")]
        private static extern int SCardEstablishContext(uint dwScope, IntPtr pvReserved1, IntPtr pvReserved2, out IntPtr phContext);

        [DllImport("winscard.dll")]
        private static extern int SCardListReaders(IntPtr hContext, byte[] mszGroups, byte[] mszReaders, ref uint pcchReaders);

        [DllImport("winscard.dll")]
        private static extern int SCardConnect(IntPtr hContext, string szReader, uint dwShareMode, uint dwPreferredProtocols, out IntPtr phCard, out uint pdwActiveProtocol);

        [DllImport("winscard.dll")]
        private static extern int SCardDisconnect(IntPtr hCard, uint dwDisposition);

        [DllImport("winscard.dll")]
        private static extern int SCardTransmit(IntPtr hCard, ref SCard_IO_Request pioSendPci, byte[] pbSendBuffer, uint cbSendLength, IntPtr pioRecvPci, byte[] pbRecvBuffer, ref uint pcbRecvLength);

        [DllImport("winscard.dll")]
        private static extern int SCardBeginTransaction(IntPtr hCard);

        [DllImport("winscard.dll")]
        private static extern int SCardEndTransaction(IntPtr hCard, uint dwDisposition);

        [DllImport("winscard.dll")]
        private static extern int SCardGetAttrib(IntPtr hCard, uint dwAttrId, byte[] pbAttr, ref uint pcbAttrLen);

        [DllImport("winscard.dll")]
        private static extern int SCardGetStatusChange(IntPtr hContext, uint dwTimeout, [In, Out] SCard_ReaderState[] rgReaderStates, uint cReaders);

        /// <summary>
        /// If this throws, no object exists, since every method relies on the context.
        /// </summary>
        public CardNative()
        {
            Check(SCardEstablishContext((uint)SCOPE.User, IntPtr.Zero, IntPtr.Zero, out context));
        }

        private static void Check(int result)
        {
            if (result != SCARD_S_SUCCESS)
                throw new Exception(string.Format("PC/SC error 0x{0:X8}", result));
        }

        public override string[] ListReaders()
        {
            uint length = 0;
            // The first call passes a null buffer only to learn the needed length; if it fails,
            // the method returns null instead of throwing.
            if (SCardListReaders(context, null, null, ref length) != SCARD_S_SUCCESS)
                return null;

            byte[] readers = new byte[length];
            Check(SCardListReaders(context, null, readers, ref length));
            // The result is a multi-string of names separated by NUL and ended by two NULs.
            // RemoveEmptyEntries drops the terminators, so "A\0B\0\0" gives {"A", "B"}.
            return Encoding.ASCII.GetString(readers, 0, (int)length).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public override void Connect(string Reader, SHARE ShareMode, PROTOCOL PreferredProtocols)
        {
            Check(SCardConnect(context, Reader, (uint)ShareMode, (uint)PreferredProtocols, out card, out protocol));
        }

        public override void Disconnect(DISCONNECT Disposition)
        {
            // The result code is not checked, and the handle is cleared either way.
            SCardDisconnect(card, (uint)Disposition);
            card = IntPtr.Zero;
        }

        public override APDUResponse Transmit(APDUCommand ApduCmd)
        {
            SCard_IO_Request request = new SCard_IO_Request();
            request.m_dwProtocol = protocol;
            // The PCI header carries its own size, as PC/SC requires.
            request.m_cbPciLength = (uint)Marshal.SizeOf(typeof(SCard_IO_Request));

            byte[] command = ApduCmd.ToArray();
            // Room for 256 data bytes plus SW1 SW2, the most a short APDU response holds.
            byte[] response = new byte[258];
            uint length = (uint)response.Length;
            // IntPtr.Zero for the receive PCI asks for no protocol information back. The length
            // goes in as the buffer size and comes back as the number of bytes received.
            Check(SCardTransmit(card, ref request, command, (uint)command.Length, IntPtr.Zero, response, ref length));

            // Trimmed to the received length so that APDUResponse finds SW1 SW2 at the end; for
            // example, 10 bytes received leaves 8 data bytes.
            Array.Resize(ref response, (int)length);
            return new APDUResponse(response);
        }

        public override void BeginTransaction()
        {
            // Gives this handle exclusive use of the card until EndTransaction, so a multi-command
            // sequence is not interleaved with other applications.
            Check(SCardBeginTransaction(card));
        }

        public override void EndTransaction(DISCONNECT Disposition)
        {
            Check(SCardEndTransaction(card, (uint)Disposition));
        }

        public override byte[] GetAttribute(uint AttribId)
        {
            uint length = 0;
            // Two-call pattern: the first call gets the size, the second fills a buffer of that
            // size.
            Check(SCardGetAttrib(card, AttribId, null, ref length));
            byte[] attribute = new byte[length];
            Check(SCardGetAttrib(card, AttribId, attribute, ref length));
            return attribute;
        }

        protected override int GetStatusChange(uint timeout, SCard_ReaderState[] readerStates)
        {
            // Returns the raw PC/SC code without Check, which leaves timeouts and other codes to
            // the caller.
            return SCardGetStatusChange(context, timeout, readerStates, (uint)readerStates.Length);
        }
    }
}
