/*
 * Drives a SafeKeeper card through its reader. A watching thread in CardBase reports insertion and
 * removal. On insertion the card is connected and its file system version is read from the ATR.
 * Later calls read and write the card memory, which the SK1032 offsets lay out as header,
 * passwords book, directory and file slots. These reads and writes go through ReadBinary and
 * UpdateBinary, which split the work into BLOCK_SIZE commands sent by Transmit. Transmit also
 * keeps the last status word. Writes that change the directory reread it, so Directory and
 * SKData.CardUsed follow the card. PIN and PUK commands set Retries, Status and SKData.PinLocked
 * from the status words.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SafeKeeper.Cards.SK1032;
using SafeKeeper.Languages;

namespace SafeKeeper
{
    /// <summary>
    /// Names of the passwords book records, an empty name being a free record.
    /// </summary>
    public class CodeBook
    {
        /// <summary>
        /// ReadCard fills each entry with a record's name, or null where the record is free. Format
        /// clears every entry to null.
        /// </summary>
        public string[] Records = new string[SKData.BookSize];
    }

    /// <summary>
    /// SafeKeeper card in a reader: its book, its files and its codes.
    /// </summary>
    public class Card
    {
        /// <summary>
        /// Set only through the Reader property, which also starts watching the reader.
        /// </summary>
        private string reader;
        /// <summary>
        /// Status word of the last command that got a response. A command that threw leaves it
        /// unchanged. AuthenticationError prints it.
        /// </summary>
        private ushort lastStatus;

        public event CardInsertedEventHandler CardInserted;
        public event CardRemovedEventHandler CardRemoved;

        /// <summary>
        /// Error at construction and after removal. New once an inserted card is connected and its
        /// ATR read. Issued after a successful PIN or PUK authentication, code change or unblock.
        /// </summary>
        public CardStatus Status;

        public CardBase CardBase { get; private set; }

        public CodeBook Book { get; private set; }

        /// <summary>
        /// One name per directory slot, null for an empty name. ReadDirectory rebuilds it after
        /// each directory read or write.
        /// </summary>
        public string[] Directory { get; private set; }

        public bool ReadOnly { get; private set; }

        /// <summary>
        /// Tries left after the last failed authentication.
        /// </summary>
        public byte Retries { get; private set; }

        /// <summary>
        /// Creates the native reader access and subscribes to its events before any reader is set.
        /// No card is touched until Reader is assigned.
        /// </summary>
        public Card()
        {
            CardBase = new CardNative();
            CardBase.OnCardInserted += OnCardInserted;
            CardBase.OnCardRemoved += OnCardRemoved;
            Book = new CodeBook();
            // Sized by the slot count so ReadDirectory can fill every index.
            Directory = new string[Dir.File.DirFiles];
            Status = CardStatus.Error;
        }

        /// <summary>
        /// Reader of the card; setting it starts watching the reader.
        /// </summary>
        public string Reader
        {
            get
            {
                return reader;
            }

            // Each assignment starts a new watching thread. The thread started before it is no
            // longer the watched one, so it leaves its loop after its current wait. The value is
            // not checked for null or for being unchanged.
            set
            {
                reader = value;
                CardBase.StartCardEvents(reader);
            }
        }

        /// <summary>
        /// Runs on CardBase's watching thread, not the UI thread, so CardInserted handlers run on
        /// that thread too. Any failure while connecting or reading the ATR is logged. The method
        /// then returns without raising CardInserted and without setting Status to New.
        /// </summary>
        private void OnCardInserted()
        {
            try
            {
                SKData.Connect(Reader);
                CardBase.Connect(Reader, SHARE.Shared, PROTOCOL.T0orT1);

                // historical bytes: "SK1032" and the file system version
                ATRParser atr = new ATRParser(HexCodec.BytesToHex(CardBase.GetAttribute(SK1032.ATTR_ATR_STRING)));
                byte[] historical = HexCodec.HexToBytes(atr.HistoricalBytes);
                // The last historical byte is taken as the file system version. An ATR without
                // historical bytes makes this index throw and lands in the catch below.
                SKData.FS_Version = historical[historical.Length - 1];
                Status = CardStatus.New;
            }
            catch (Exception x)
            {
                SKData.Logger.LogError(MethodBase.GetCurrentMethod().Name + ": " + x.Message);
                return;
            }

            CardInserted?.Invoke();
        }

        /// <summary>
        /// Also called on the watching thread. Status becomes Error first, then the card is
        /// disconnected with Leave, and only then is CardRemoved raised.
        /// </summary>
        private void OnCardRemoved()
        {
            Status = CardStatus.Error;
            CardBase.Disconnect(DISCONNECT.Leave);

            CardRemoved?.Invoke();
        }

        /// <summary>
        /// StopCardEvents only clears the watched thread. The watcher therefore ends after its
        /// current wait of up to 250 ms, while the disconnect happens at once.
        /// </summary>
        public void Close()
        {
            CardBase.StopCardEvents();
            CardBase.Disconnect(DISCONNECT.Leave);
        }

        /// <summary>
        /// Every card command goes through here with the SK1032 class byte. A thrown exception is
        /// logged and turned into null, so callers must treat null as failure.
        /// </summary>
        private APDUResponse Transmit(byte ins, byte p1, byte p2, byte[] data, byte le)
        {
            try
            {
                APDUResponse response = CardBase.Transmit(new APDUCommand(SK1032.CLA, ins, p1, p2, data, le));
                lastStatus = response.Status;
                return response;
            }
            catch (Exception x)
            {
                SKData.Logger.LogError(MethodBase.GetCurrentMethod().Name + ": " + x.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads length bytes from offset in BLOCK_SIZE pieces. Each piece's offset goes in P1
        /// (high byte) and P2 (low byte), and its size is sent as Le. For length 300 at offset 16
        /// it reads 128 at 16, 128 at 144 and 44 at 272. A failed piece makes the whole result
        /// null, never a partial array. A length of 0 sends nothing and gives an empty array.
        /// </summary>
        private byte[] ReadBinary(int offset, int length)
        {
            byte[] data = new byte[length];
            for (int done = 0; done < length; done += SK1032.BLOCK_SIZE)
            {
                int size = Math.Min(SK1032.BLOCK_SIZE, length - done);
                APDUResponse response = Transmit(SK1032.INS_READ_BINARY, (byte)((offset + done) >> 8), (byte)(offset + done), null, (byte)size);
                if (response == null || response.Status != SK1032.SW_OK)
                    return null;
                Array.Copy(response.Data, 0, data, done, size);
            }
            return data;
        }

        /// <summary>
        /// Writes in BLOCK_SIZE pieces the same way as ReadBinary, without Le. It returns false at
        /// the first failed piece, but the pieces before it stay written on the card. Empty data
        /// sends nothing and returns true.
        /// </summary>
        private bool UpdateBinary(int offset, byte[] data)
        {
            for (int done = 0; done < data.Length; done += SK1032.BLOCK_SIZE)
            {
                byte[] block = new byte[Math.Min(SK1032.BLOCK_SIZE, data.Length - done)];
                Array.Copy(data, done, block, 0, block.Length);
                APDUResponse response = Transmit(SK1032.INS_UPDATE_BINARY, (byte)((offset + done) >> 8), (byte)(offset + done), block, 0);
                if (response == null || response.Status != SK1032.SW_OK)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the UTF-8 form of text, cut to PasswordLength bytes, into a buffer the caller has
        /// zeroed. Null or empty text leaves the zeros, which GetText reads back as an empty
        /// string.
        /// </summary>
        private static void PutText(byte[] buffer, int offset, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            Array.Copy(bytes, 0, buffer, offset, Math.Min(bytes.Length, SKData.PasswordLength));
        }

        /// <summary>
        /// Decodes UTF-8 up to the first zero byte or PasswordLength bytes, whichever comes first,
        /// so a field filled to its full length needs no terminator.
        /// </summary>
        private static string GetText(byte[] buffer, int offset)
        {
            int length = 0;
            while (length < SKData.PasswordLength && buffer[offset + length] != 0)
                length++;
            return Encoding.UTF8.GetString(buffer, offset, length);
        }

        /// <summary>
        /// Read the read-only flag, the book names and the directory.
        /// </summary>
        public bool ReadCard()
        {
            // Both reads happen before any field is set, so a failure of either leaves ReadOnly
            // and Book as they were.
            byte[] header = ReadBinary(SK1032.HEADER_OFFSET, SK1032.HEADER_SIZE);
            BookRecord[] book = ReadCardBookData();
            if (header == null || book == null)
                return false;

            // Only the first header byte is used: any nonzero value means read-only, matching the
            // 1 or 0 that WriteLock writes.
            ReadOnly = header[0] != 0;
            for (int i = 0; i < book.Length; i++)
                Book.Records[i] = book[i] != null ? book[i].Name : null;
            return ReadDirectory();
        }

        /// <summary>
        /// Each entry holds a name followed by a two-byte big-endian length at FileNameSize. The
        /// lengths of all slots are summed into SKData.CardUsed. For example, the bytes 0x01 0x2C
        /// give 300.
        /// </summary>
        private bool ReadDirectory()
        {
            byte[] directory = ReadBinary(SK1032.DIR_OFFSET, Dir.File.DirFiles * SK1032.DIR_ENTRY_SIZE);
            if (directory == null)
                return false;

            // Reset before summing so a reread replaces the total instead of adding to it.
            SKData.CardUsed = 0;
            for (int i = 0; i < Dir.File.DirFiles; i++)
            {
                int entry = i * SK1032.DIR_ENTRY_SIZE;
                string name = GetText(directory, entry);
                // A zeroed entry, as FileDelete and Format leave it, has an empty name and becomes
                // null here.
                Directory[i] = name.Length > 0 ? name : null;
                SKData.CardUsed += (directory[entry + Dir.File.FileNameSize] << 8) | directory[entry + Dir.File.FileNameSize + 1];
            }
            return true;
        }

        /// <summary>
        /// All the book records, null for the free ones.
        /// </summary>
        public BookRecord[] ReadCardBookData()
        {
            // Reads the whole book in one call. Each record is three PasswordLength fields: name,
            // user and password.
            byte[] data = ReadBinary(SK1032.BOOK_OFFSET, SKData.BookSize * SK1032.RECORD_SIZE);
            if (data == null)
                return null;

            BookRecord[] book = new BookRecord[SKData.BookSize];
            for (int i = 0; i < book.Length; i++)
            {
                int offset = i * SK1032.RECORD_SIZE;
                // A zero first byte marks a free record, so a record written with an empty or null
                // name reads back as free.
                if (data[offset] == 0)
                    continue;
                book[i] = new BookRecord();
                book[i].Name = GetText(data, offset);
                book[i].User = GetText(data, offset + SKData.PasswordLength);
                book[i].Password = GetText(data, offset + 2 * SKData.PasswordLength);
            }
            return book;
        }

        /// <summary>
        /// Write a book record, a null record freeing it.
        /// </summary>
        public bool BookRecordUpdate(BookRecord record, byte index)
        {
            // Starts from a zeroed record, so a null record is written as all zeros and becomes
            // free. The record lands at BOOK_OFFSET + index * RECORD_SIZE. Book.Records is not
            // updated here.
            byte[] data = new byte[SK1032.RECORD_SIZE];
            if (record != null)
            {
                PutText(data, 0, record.Name);
                PutText(data, SKData.PasswordLength, record.User);
                PutText(data, 2 * SKData.PasswordLength, record.Password);
            }
            return UpdateBinary(SK1032.BOOK_OFFSET + index * SK1032.RECORD_SIZE, data);
        }

        /// <summary>
        /// Content of a directory file, empty when it can't be read.
        /// </summary>
        public byte[] FileRead(byte index)
        {
            // The entry is read from the card rather than from Directory, so the length used is
            // the card's current one.
            byte[] entry = ReadBinary(SK1032.DIR_OFFSET + index * SK1032.DIR_ENTRY_SIZE, SK1032.DIR_ENTRY_SIZE);
            if (entry == null)
                return new byte[0];

            // Same big-endian length as in ReadDirectory. A stored length of 0 reads nothing and
            // gives an empty array.
            int length = (entry[Dir.File.FileNameSize] << 8) | entry[Dir.File.FileNameSize + 1];
            return ReadBinary(SK1032.FILE_OFFSET + index * SK1032.FILE_SIZE, length) ?? new byte[0];
        }

        /// <summary>
        /// Write a file in a directory slot.
        /// </summary>
        public bool FileWrite(byte index, string name, byte[] content)
        {
            // The entry is the name padded with zeros, followed by the content length as two
            // big-endian bytes.
            byte[] entry = new byte[SK1032.DIR_ENTRY_SIZE];
            PutText(entry, 0, name);
            entry[Dir.File.FileNameSize] = (byte)(content.Length >> 8);
            entry[Dir.File.FileNameSize + 1] = (byte)content.Length;

            // The content is written before the entry, so a failed content write leaves the slot's
            // old entry and length. The directory is then reread to update Directory and
            // SKData.CardUsed.
            return UpdateBinary(SK1032.FILE_OFFSET + index * SK1032.FILE_SIZE, content) &&
                   UpdateBinary(SK1032.DIR_OFFSET + index * SK1032.DIR_ENTRY_SIZE, entry) &&
                   ReadDirectory();
        }

        /// <summary>
        /// Zeroes only the directory entry, so the slot reads as empty with length 0. The file
        /// bytes in the slot stay on the card until overwritten.
        /// </summary>
        public bool FileDelete(byte index)
        {
            return UpdateBinary(SK1032.DIR_OFFSET + index * SK1032.DIR_ENTRY_SIZE, new byte[SK1032.DIR_ENTRY_SIZE]) &&
                   ReadDirectory();
        }

        /// <summary>
        /// Erase the book and the files.
        /// </summary>
        public bool Format()
        {
            // One zero-filled write runs from the start of the book to the end of the file area.
            // It clears the book, every directory entry and every file slot. The header, and with
            // it the read-only flag, is left untouched.
            if (!UpdateBinary(SK1032.BOOK_OFFSET, new byte[SK1032.FILE_OFFSET + Dir.File.DirSize - SK1032.BOOK_OFFSET]))
                return false;

            // Cleared only after the card write succeeds, so the names in memory match the card.
            // ReadDirectory then sets every slot to null and CardUsed to 0.
            Array.Clear(Book.Records, 0, Book.Records.Length);
            return ReadDirectory();
        }

        /// <summary>
        /// Switch the card to read-only or read-write.
        /// </summary>
        public bool WriteLock(bool readOnly)
        {
            // Writes only the first header byte. ReadOnly changes only after the card has accepted
            // the write.
            if (!UpdateBinary(SK1032.HEADER_OFFSET, new byte[] { (byte)(readOnly ? 1 : 0) }))
                return false;

            ReadOnly = readOnly;
            return true;
        }

        /// <summary>
        /// Is the card authenticated with the PIN or the PUK?
        /// </summary>
        public bool CardAuthenticate()
        {
            // VERIFY without data asks the card for the PIN state without presenting a code, and
            // answers 9000 when the PIN is already verified. A blocked PIN is recorded in
            // SKData.PinLocked. This check changes neither Retries nor Status.
            APDUResponse pin = Transmit(SK1032.INS_VERIFY, 0, SK1032.PIN, null, 0);
            if (pin == null)
                return false;

            SKData.PinLocked = pin.Status == SK1032.SW_BLOCKED;
            if (pin.Status == SK1032.SW_OK)
                return true;

            // If the PIN is not verified, the PUK state is asked the same way.
            APDUResponse puk = Transmit(SK1032.INS_VERIFY, 0, SK1032.PUK, null, 0);
            return puk != null && puk.Status == SK1032.SW_OK;
        }

        /// <summary>
        /// Authenticate with the PIN, or the PUK when admin.
        /// </summary>
        public bool CardAuthenticate(byte[] code, bool admin)
        {
            APDUResponse response = Transmit(SK1032.INS_VERIFY, 0, admin ? SK1032.PUK : SK1032.PIN, code, 0);
            if (response == null)
                return false;

            // A PUK attempt leaves PinLocked as it was.
            if (!admin)
                SKData.PinLocked = response.Status == SK1032.SW_BLOCKED;
            return Authenticated(response);
        }

        /// <summary>
        /// With SW1 0x63, Retries is the low nibble of SW2, so 0x63C2 gives 2. Any other status
        /// sets it to 0. Only 9000 succeeds and moves Status to Issued.
        /// </summary>
        private bool Authenticated(APDUResponse response)
        {
            Retries = response.SW1 == SK1032.SW1_RETRIES ? (byte)(response.SW2 & 0x0F) : (byte)0;
            if (response.Status != SK1032.SW_OK)
                return false;

            Status = CardStatus.Issued;
            return true;
        }

        /// <summary>
        /// Text of a failed authentication with the tries left.
        /// </summary>
        public string AuthenticationError()
        {
            // Uses lastStatus and Retries from the last command, so it is meant for right after a
            // failed authentication. The translated format receives the status word as argument 0
            // and Retries as argument 1.
            return string.Format(Translator.Translate(MessagesStrings.errorauth), lastStatus, Retries) + Environment.NewLine +
                   Translator.Translate(MessagesStrings.retries) + " " + Retries;
        }

        /// <summary>
        /// Shows the code dialog for the PIN or the PUK. Only a Yes result returns the entered
        /// code; any other close returns null.
        /// </summary>
        private static byte[] AskCode(bool admin, MessagesStrings title, string label)
        {
            using (FormPin fp = new FormPin(admin))
            {
                fp.SetTitle(Translator.Translate(title), label);
                return fp.ShowDialog() == DialogResult.Yes ? fp.Pin : null;
            }
        }

        /// <summary>
        /// Builds command data as the first code followed by the second, the order used here for
        /// CHANGE REFERENCE DATA and RESET RETRY COUNTER.
        /// </summary>
        private static byte[] Concat(byte[] first, byte[] second)
        {
            byte[] both = new byte[first.Length + second.Length];
            first.CopyTo(both, 0);
            second.CopyTo(both, first.Length);
            return both;
        }

        /// <summary>
        /// Change the PIN, or the PUK when admin.
        /// </summary>
        public void ChangePinPuk(bool admin)
        {
            // Cancelling any of the three dialogs ends the change without sending anything.
            MessagesStrings title = admin ? MessagesStrings.changepuk : MessagesStrings.changepintitle;
            byte[] oldCode = AskCode(admin, title, Translator.Translate(MessagesStrings.old));
            if (oldCode == null)
                return;
            byte[] newCode = AskCode(admin, title, Translator.Translate(MessagesStrings.new_));
            if (newCode == null)
                return;
            byte[] repeat = AskCode(admin, title, Translator.Translate(MessagesStrings.repeat));
            if (repeat == null)
                return;

            // The new code and its repeat must match byte for byte before the card is contacted.
            if (!HexCodec.BytesEqual(newCode, repeat))
            {
                MessageBox.Show(Translator.Translate(MessagesStrings.nomatch), Translator.Translate(MessagesStrings.error), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            APDUResponse response;
            // The hourglass shows only while the command is sent and is gone before any message
            // box appears.
            using (var hourGlass = new HourGlass())
            {
                // P2 selects the PIN or the PUK. The data is the old code followed by the new
                // code.
                response = Transmit(SK1032.INS_CHANGE_REFERENCE_DATA, 0, admin ? SK1032.PUK : SK1032.PIN, Concat(oldCode, newCode), 0);
            }

            // Authenticated sets Retries and, on success, Status. A null response skips it, and
            // the error shows the last stored status.
            if (response != null && Authenticated(response))
                MessageBox.Show(Translator.Translate(admin ? MessagesStrings.changedpuk : MessagesStrings.changedpin), Translator.Translate(MessagesStrings.done), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            else
                MessageBox.Show(AuthenticationError(), Translator.Translate(MessagesStrings.error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Unblock the PIN with the PUK, giving a new PIN.
        /// </summary>
        public bool UnblockPin()
        {
            // Asks for the PUK with the admin dialog, then the new PIN with the user dialog. A
            // cancel at either step returns false.
            byte[] puk = AskCode(true, MessagesStrings.unlockpin, "PUK");
            if (puk == null)
                return false;
            byte[] pin = AskCode(false, MessagesStrings.unlockpin, Translator.Translate(MessagesStrings.new_));
            if (pin == null)
                return false;

            using (var hourGlass = new HourGlass())
            {
                // RESET RETRY COUNTER on the PIN, with the PUK followed by the new PIN as data. On
                // success, Authenticated also sets Status to Issued.
                APDUResponse response = Transmit(SK1032.INS_RESET_RETRY_COUNTER, 0, SK1032.PIN, Concat(puk, pin), 0);
                if (response == null || !Authenticated(response))
                    return false;
            }

            // Cleared only after the card has accepted the unblock.
            SKData.PinLocked = false;
            return true;
        }
    }
}
