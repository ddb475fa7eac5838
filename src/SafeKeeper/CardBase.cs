using System.Threading;

namespace SafeKeeper
{
    /// <summary>
    /// Smartcard reader access, raising the insertion and removal events from a thread watching the reader.
    /// </summary>
    public abstract class CardBase : ICard
    {
        /// <summary>
        /// Milliseconds per status wait and per pause after a failure.
        /// </summary>
        private const uint WAIT_TIME = 250;
        private const int SCARD_E_TIMEOUT = unchecked((int)0x8010000A);

        private Thread cardDetection;

        public event CardInsertedEventHandler OnCardInserted;
        public event CardRemovedEventHandler OnCardRemoved;

        public abstract string[] ListReaders();
        public abstract void Connect(string Reader, SHARE ShareMode, PROTOCOL PreferredProtocols);
        public abstract void Disconnect(DISCONNECT Disposition);
        public abstract APDUResponse Transmit(APDUCommand ApduCmd);
        public abstract void BeginTransaction();
        public abstract void EndTransaction(DISCONNECT Disposition);
        public abstract byte[] GetAttribute(uint AttribId);

        /// <summary>
        /// SCardGetStatusChange: waits up to timeout milliseconds for a change of the readers states.
        /// </summary>
        protected abstract int GetStatusChange(uint timeout, SCard_ReaderState[] readerStates);

        /// <summary>
        /// Start watching the reader for card insertion and removal.
        /// </summary>
        public void StartCardEvents(string reader)
        {
            // Background, so it never keeps the process alive. Assigning cardDetection makes any
            // earlier watcher leave its loop.
            Thread thread = new Thread(() => RunCardDetection(reader));
            thread.IsBackground = true;
            cardDetection = thread;
            thread.Start();
        }

        public void StopCardEvents()
        {
            cardDetection = null;
        }

        private void RunCardDetection(string reader)
        {
            SCard_ReaderState[] states = new SCard_ReaderState[1];
            states[0].m_szReader = reader;
            // UNAWARE makes the first call return at once with the reader's state, so a card
            // already in the reader is reported as an insertion.
            states[0].m_dwCurrentState = (uint)CardReaderState.UNAWARE;
            states[0].m_rgbAtr = new byte[32];

            // until stopped, or started again on another thread
            while (cardDetection == Thread.CurrentThread)
            {
                int result = GetStatusChange(WAIT_TIME, states);

                // no change before the timeout
                if (result == SCARD_E_TIMEOUT)
                    continue;

                // the reader or its service failed at once: wait as long as a timeout
                if (result != 0)
                {
                    Thread.Sleep((int)WAIT_TIME);
                    continue;
                }

                uint previous = states[0].m_dwCurrentState;
                // The event state, without the CHANGED bit, becomes the state the next call waits
                // to change from.
                uint state = states[0].m_dwEventState & ~(uint)CardReaderState.CHANGED;
                states[0].m_dwCurrentState = state;
                // Checked again after the wait, so a stopped or replaced watcher raises nothing.
                if (cardDetection != Thread.CurrentThread)
                    break;

                // Only PRESENT edges count, so a reader empty at start raises no removal. Handlers
                // run on this thread, not the UI thread.
                if ((state & (uint)CardReaderState.PRESENT) != 0 && (previous & (uint)CardReaderState.PRESENT) == 0)
                {
                    OnCardInserted?.Invoke();
                }
                else if ((state & (uint)CardReaderState.EMPTY) != 0 && (previous & (uint)CardReaderState.PRESENT) != 0)
                {
                    OnCardRemoved?.Invoke();
                }
            }
        }
    }
}
