namespace SafeKeeper.Cards.SK1032
{
    /// <summary>
    /// SafeKeeper SK1032 card: instructions, status words and memory map.
    /// </summary>
    public static class SK1032
    {
        /// <summary>
        /// Key of the exported code books, overlaid by the file password.
        /// </summary>
        public static readonly byte[] TRANSPORT_KEY =
        {
            0x53, 0x4B, 0x31, 0x30, 0x33, 0x32, 0x2D, 0x54,
            0x52, 0x41, 0x4E, 0x53, 0x50, 0x4F, 0x52, 0x54
        };

        // instructions
        public const byte CLA = 0x00;
        public const byte INS_VERIFY = 0x20;
        public const byte INS_CHANGE_REFERENCE_DATA = 0x24;
        public const byte INS_RESET_RETRY_COUNTER = 0x2C;
        public const byte INS_READ_BINARY = 0xB0;
        public const byte INS_UPDATE_BINARY = 0xD6;

        // codes
        public const byte PIN = 0x01;
        public const byte PUK = 0x02;

        // status words
        public const ushort SW_OK = 0x9000;
        public const ushort SW_BLOCKED = 0x6983;
        public const byte SW1_RETRIES = 0x63;

        public const uint ATTR_ATR_STRING = 0x00090303;

        // bytes read or written by one command
        public const int BLOCK_SIZE = 128;

        // memory map: header (first byte the read-only flag), book, directory, files
        public const int HEADER_OFFSET = 0;
        public const int HEADER_SIZE = 16;
        public const int RECORD_SIZE = 3 * SKData.PasswordLength;
        public const int BOOK_OFFSET = HEADER_OFFSET + HEADER_SIZE;
        public const int DIR_ENTRY_SIZE = Dir.File.FileNameSize + 2;
        public const int DIR_OFFSET = BOOK_OFFSET + SKData.BookSize * RECORD_SIZE;
        public const int FILE_SIZE = Dir.File.DirSize / Dir.File.DirFiles;
        public const int FILE_OFFSET = DIR_OFFSET + Dir.File.DirFiles * DIR_ENTRY_SIZE;
    }
}
