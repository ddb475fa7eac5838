/*
 * Holds program-wide state in static members: five parallel slots pairing a Card with its reader
 * name, the index of the card in use, presence and lock flags, culture, version and the main form.
 * ReaderDetected fills a free slot once per reader name. Connect then selects the slot whose card
 * has that reader, Smartcard returns the selected card, and Disconnect closes every card created
 * so far. The static constructor sets up the logger and the empty slots before any member is first
 * used.
 */
#pragma warning disable 1591
namespace SafeKeeper
{
    public static class SKData
    {
        public delegate void CardInserted();

        public delegate void CardExtracted();

        public const byte PinLength = 4;


        public const byte PukLength = 9;



        public const byte PasswordLength = 32;


        public const byte BookSize = 50;



        public static Logger Logger;

        public static bool PinLocked
        {
            get
            {
                return _pinLocked;
            }

            set
            {
                _pinLocked = value;
            }
        }
        private static bool _pinLocked;


        public static int CardUsed
        {
            get
            {
                return _cardUsed;
            }

            set
            {
                _cardUsed = value;
            }
        }
        private static int _cardUsed;

        public static bool CardPresent
        {
            get
            {
                return _cardPresent;
            }
        }
        private static bool _cardPresent;

        private static byte _smartcardIndex;

        /// <summary>
        /// Shares indexes with _readers: the card in slot i was created for the reader named in
        /// _readers[i].
        /// </summary>
        private static Card[] _smartcards;

        private static string[] _readers;

        public static byte FS_Version
        {
            get
            {
                return _fs_Version;
            }

            set
            {
                _fs_Version = value;
            }
        }
        private static byte _fs_Version;


        public static FormMain MainForm = null;
        public static bool Closing = false;
        public static string Culture
        {
            get
            {
                return _Culture;
            }

            set
            {
                _Culture = value;
            }
        }

       private static string _Culture;



        static SKData()
        {
            // The path is relative, so the log file lands in the process's current directory.
            Logger = new Logger(@".\LogFile.log");

            _cardPresent = false;
            _smartcards = new Card[5];
            _readers = new string[5];

            _smartcardIndex = 0;
        }

        public static string[] Readers
        {
            get
            {
                return _readers;
            }
        }

        public static Card Smartcard
        {
            get
            {
                // Returns slot 0's card until Connect selects another, and null if that slot was
                // never filled.
                return _smartcards[_smartcardIndex];
            }
        }



        /// <summary>
        /// Returns the slot used; 0 is also returned when the reader name is already known or all
        /// five slots are full.
        /// </summary>
        public static byte ReaderDetected(string reader, CardInserted OnInsertion, CardExtracted OnRemove)
        {
            int i;

            byte index = 0;

            // if the reader is already used, exit
            if (!IsNewReader(Readers, reader))
            {
                return index;
            }

            // search for a free card slot
            for (i = 0; i < _smartcards.Length; i++)
            {
                // The first empty slot is taken, so slots fill in order; none of these methods
                // empties a slot.
                if (_smartcards[i] != null)
                {
                    continue;
                }

                _smartcards[i] = new Card();
                _smartcards[i].CardInserted += OnInsertion.Invoke;
                _smartcards[i].CardRemoved += OnRemove.Invoke;
                _smartcards[i].Reader = reader;
                _readers[i] = reader;

                index = (byte)i;
                break;
            }

            return index;
        }

        private static bool IsNewReader(string[] readers, string reader)
        {
            for (int i = 0; i < readers.Length; i++)
            {
                if (readers[i] == null)
                {
                    continue;
                }

                if (readers[i] == reader)
                {
                    return false;
                }
            }

            return true;
        }

        public static void Connect(string reader)
        {
            _cardPresent = true;

            for (byte i = 0; i < _smartcards.Length; i++)
            {
                if (_smartcards[i] == null)
                {
                    continue;
                }

                // Each filled slot visited up to and including the match is marked Error; with no
                // match, all are marked and the selected index is unchanged.
                _smartcards[i].Status = CardStatus.Error;

                if (_smartcards[i].Reader == reader)
                {
                    _smartcardIndex = i;
                    return;
                }
            }
        }

        public static void Disconnect()
        {
            _cardPresent = false;

            for (int i = 0; i < _smartcards.Length; i++)
            {
                if (_smartcards[i] == null)
                {
                    continue;
                }

                _smartcards[i].Status = CardStatus.Error;
                // Closed cards keep their slots, so the reader stays registered and ReaderDetected
                // makes no new card for it.
                _smartcards[i].Close();
            }
        }
    }
}
