/*
 * Builds the smartcard tools window, a 3×3 grid of buttons for PIN and PUK changes, PIN
 * unblocking, formatting, toggling read-only mode, and exporting or importing the codebook. The
 * constructor sets localized texts and then enables or disables buttons from the state in SKData,
 * so SKData.Smartcard must already be set when the form is created. Export reads every record from
 * the card, serializes them to XML and writes them through a Rijndael stream keyed from the
 * transport key with the file password laid over its start. Import reverses those steps, then
 * writes each record back to the card and mirrors its name into the in-memory book.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;


using SafeKeeper.Languages;
using SafeKeeper.Cards.SK1032;

using System.Linq;

namespace SafeKeeper
{
    /// <summary>
    /// Tools window.
    /// </summary>
    public class FormTools : System.Windows.Forms.Form
    {
        /// <summary>
        /// Container for designer components; Dispose only disposes it when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button btChangePin;
        private Button btImport;
        private TableLayoutPanel tableLayoutPanel;
        private Button btFormat;
        private Button btUnlockPin;
        private Button btExport;
        private Button btChangePuk;
        private Button btReadOnly;
        /// <summary>
        /// Always disabled and has no Click handler, so it only fills the middle cell of the bottom
        /// row.
        /// </summary>
        private Button btReserved;
        private Button btExit;

        public FormTools()
        {
            // Texts come first; this also gives btReadOnly its label from the current ReadOnly
            // flag.
            InitializeComponent();
            UpdateButtons();
            // Enabled states depend on SKData.PinLocked and Smartcard.ReadOnly at construction
            // time, and are refreshed later only by the unlock and read-only handlers.
            CheckButtons();
        }

        /// <summary>
        /// Click for changing the user PIN.
        /// </summary>
        private void OnChangePinClick(object sender, EventArgs e)
        {
            // false selects the user PIN change; OnChangePinPukClick passes true for the admin PIN
            // and PUK.
            SKData.Smartcard.ChangePinPuk(false);
        }


        /// <summary>
        /// User request for format the smartcard.
        /// </summary>
        private void OnFormatClick(object a, EventArgs b)
        {
            // All confirmation and authentication logic lives in FormatCard.
            FormatCard();
        }


        /// <summary>
        /// Check buttons permissions according with the smartcard status.
        /// </summary>
        private void CheckButtons()
        {
            // enabled if not locked
            this.btChangePin.Enabled = !SKData.PinLocked;

            // enabled if locked
            this.btUnlockPin.Enabled = SKData.PinLocked;

            // enabled if RW
            this.btFormat.Enabled = !SKData.Smartcard.ReadOnly;
            // Import and export follow the same rule as format, since each writes to or reads the
            // whole book. btChangePuk is never touched here and stays enabled.
            this.btImport.Enabled = !SKData.Smartcard.ReadOnly;
            this.btExport.Enabled = !SKData.Smartcard.ReadOnly;
        }


        /// <summary>
        /// Format the smartcard after confirmation and authentication.
        /// </summary>
        private void FormatCard()
        {
            // Stays false unless one of the authentication steps below succeeds, and only then is
            // Format called.
            bool bret = false;

            // request format confirmation
            if (MessageBox.Show(Translator.Translate(MessagesStrings.formatmsg),
                                        Translator.Translate(MessagesStrings.confirm), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                // check authenticated
                bret = SKData.Smartcard.Status == CardStatus.Issued;
                // An issued card counts as already authenticated; otherwise a parameterless
                // CardAuthenticate is tried first, before any PIN is requested.
                if (!bret)
                    bret = SKData.Smartcard.CardAuthenticate();

                // if not authenticated, do it
                if (!bret)
                {
                    // ask for pin
                    using (FormPin fp = new FormPin(false))
                    {
                        // Only a Yes result from the user-PIN dialog attempts authentication;
                        // cancelling leaves bret false and falls through to the admin prompt.
                        if (fp.ShowDialog(this) == DialogResult.Yes)
                            bret = SKData.Smartcard.CardAuthenticate(fp.Pin, false);
                    }
                }

                // if not authenticated, do it
                if (!bret)
                {
                    // ask for admin pin
                    using (FormPin fp = new FormPin(true))
                    {
                        // Reached when the user PIN failed or was cancelled, so the admin PIN is
                        // the last chance. If this also fails, the method returns silently without
                        // formatting.
                        if (fp.ShowDialog(this) == DialogResult.Yes)
                            bret = SKData.Smartcard.CardAuthenticate(fp.Pin, true);
                    }
                }

                // check authenticated
                if (bret)
                {
                    // format
                    if (SKData.Smartcard.Format())
                        MessageBox.Show(Translator.Translate(MessagesStrings.formatted), Translator.Translate(MessagesStrings.done), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    else
                        MessageBox.Show(Translator.Translate(MessagesStrings.errorformat), Translator.Translate(MessagesStrings.error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }



        /// <summary>
        /// Use request to unlock user PIN.
        /// </summary>
        private void OnUnlockClick(object a, EventArgs b)
        {
            // Result of UnblockPin; true means the user PIN may be used again.
            bool bret;

            // unblock PIN
            bret = SKData.Smartcard.UnblockPin();

            // On success the two PIN buttons are flipped directly rather than through
            // CheckButtons, so SKData.PinLocked is not re-read here.
            if (bret)
            {
                // display buttons
                this.btChangePin.Enabled = true;
                this.btUnlockPin.Enabled = false;

                // Both branches only report the result; the card state itself was already changed
                // by UnblockPin.
                MessageBox.Show(Translator.Translate(MessagesStrings.pinunblockedmsg), Translator.Translate(MessagesStrings.pinunblocked), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // error on unlocking
            else
                MessageBox.Show(Translator.Translate(MessagesStrings.errorunblock), Translator.Translate(MessagesStrings.error), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }



        /// <summary>
        /// Refresh the window and button texts.
        /// </summary>
        private void UpdateButtons()
        {
            // set the window title
            Text = Translator.Translate(MessagesStrings.safekeepertools);

            // set the buttons texts
            btChangePin.Text = Translator.Translate(MessagesStrings.changepin);
            // Every button label and the window title are looked up through Translator, so calling
            // this again re-applies the current language.
            btUnlockPin.Text = Translator.Translate(MessagesStrings.unlockpin);
            btChangePuk.Text = Translator.Translate(MessagesStrings.changepuk);
            btFormat.Text = Translator.Translate(MessagesStrings.format);
            btExport.Text = Translator.Translate(MessagesStrings.export);
            btImport.Text = Translator.Translate(MessagesStrings.import);
            // The label names the other mode: a read-only card shows the read-write text and vice
            // versa, matching what OnChangeReadOnlyClick will switch to.
            btReadOnly.Text = SKData.Smartcard.ReadOnly ? Translator.Translate(MessagesStrings.readwrite) : Translator.Translate(MessagesStrings.readonly_);

            // The empty designer Text values are all replaced here, so a button missing from this
            // method would show only its image.
            btExit.Text = Translator.Translate(MessagesStrings.exit);
        }

        /// <summary>
        /// Handles the top-right button and asks the card for the admin PIN/PUK change by passing
        /// true.
        /// </summary>
        private void OnChangePinPukClick(object a, EventArgs b)
        {
            // change admin PIN and PUK
            SKData.Smartcard.ChangePinPuk(true);
        }



        /// <summary>
        /// Disable buttons.
        /// </summary>
        public void DisableButtons()
        {
            // disable
            this.btExport.Enabled = false;
            // btFormat, btReadOnly and btExit are left as they are, so format, mode toggling and
            // closing remain available.
            this.btImport.Enabled = false;
            this.btUnlockPin.Enabled = false;
            this.btChangePuk.Enabled = false;
            this.btChangePin.Enabled = false;
        }




        /// <summary>
        /// Export codebook.
        /// </summary>
        private void OnExportClick(object sender, EventArgs e)
        {
            // Holds the whole codebook read from the card; a null result aborts the export.
            BookRecord[] book;
            XmlSerializer serializer;

            // Created inside the file block; the key bytes are also used as the IV.
            RijndaelManaged rj = null;
            CryptoStream cs = null;
            byte[] bv;

            // export warning
            MessageBox.Show(Translator.Translate(MessagesStrings.passwordexport), Translator.Translate(MessagesStrings.confirm), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);


            // The dialog is disposed on every path, including the early returns after cancelling
            // it or the password prompt.
            using (SaveFileDialog save = new SaveFileDialog())
            {
                // read last path from settings
                try { save.InitialDirectory = AppSettings.Default.LastPath; }
                catch { save.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }

                // ask for a destination file
                save.Title = Translator.Translate(MessagesStrings.codebookexport);
                // Only .codebook files are offered, the same filter the import dialog uses.
                save.Filter = "CodeBook files (*.codebook)|*.codebook";
                save.FilterIndex = 1;
                save.ValidateNames = true;
                // if operation cancelled, return
                if (save.ShowDialog() != DialogResult.OK)
                    return;


                // ask for password
                using (FormPin fp = new FormPin(true))
                {
                    // Allows letters in the file password, unlike a card PIN prompt.
                    fp.Alfanumeric = true;
                    fp.SetTitle(Translator.Translate(MessagesStrings.passwordforfile), Translator.Translate(MessagesStrings.password));
                    // Any result other than Yes aborts before anything is read from the card or
                    // written to disk.
                    if (fp.ShowDialog(this) != DialogResult.Yes)
                        return;

                    // The wait cursor lasts until this block ends, including the early return when
                    // the book can't be read.
                    using (var hourGlass = new HourGlass())
                    {
                        // update last used path in settings
                        AppSettings.Default.LastPath = Path.GetDirectoryName(save.FileName);
                        // The folder is saved before the card is read, so it is remembered even if
                        // the export then fails.
                        AppSettings.Default.Save();

                        // read the entire book from the smartcard
                        SKData.Logger.LogDebug("[Export] Reading all records from codebook");
                        // Reads every record; null signals a read failure and is reported as a
                        // book error.
                        book = SKData.Smartcard.ReadCardBookData();
                        if (book == null)
                        {
                            MessageBox.Show(Translator.Translate(MessagesStrings.bookerror), Translator.Translate(MessagesStrings.error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }

                        // serialize the book
                        serializer = new XmlSerializer(typeof(BookRecord[]));

                        // The XML is built fully in memory first so that it can be encrypted in
                        // one write.
                        SKData.Logger.LogDebug("[Export] Memory stream opened");
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // serialize to the memory stream
                            using (StreamWriter sw = new StreamWriter(ms))
                            {
                                // Serializes the complete BookRecord array, including null
                                // entries, as XML through the writer into ms.
                                serializer.Serialize(sw, book);

                                // create the file
                                using (FileStream fs = new FileStream(save.FileName, FileMode.Create))
                                {
                                    // create the crypto instance
                                    rj = new RijndaelManaged();
                                    // The key buffer has the transport key's length, so the
                                    // password must not be longer than the transport key, or the
                                    // Array.Copy below throws.
                                    bv = new byte[SK1032.TRANSPORT_KEY.Length];

                                    // start from the transport key
                                    Array.Copy(SK1032.TRANSPORT_KEY, 0, bv, 0, SK1032.TRANSPORT_KEY.Length);

                                    // overlay the password bytes on the key
                                    Array.Copy(fp.Pin, 0, bv, 0, fp.Pin.Length);

                                    // create the encryption stream
                                    cs = new CryptoStream(fs, rj.CreateEncryptor(bv, bv), CryptoStreamMode.Write);

                                    // write the data from memory stream
                                    byte[] b = ms.ToArray();
                                    // The whole serialized book is encrypted in a single write.
                                    cs.Write(b, 0, b.Length);
                                    // Flush does not write the final padded block; that happens
                                    // only when the CryptoStream is closed below.
                                    cs.Flush();

                                    // destroy references - close streams
                                    ms.Close();
                                    // Closing the CryptoStream writes the final padded block;
                                    // without it the file would be truncated and could not be
                                    // decrypted.
                                    cs.Close();
                                    // Also covered by the using block; the success message follows
                                    // only once the file has been written and closed.
                                    fs.Close();

                                    // show export finish message
                                    MessageBox.Show(String.Format(Translator.Translate(MessagesStrings.codebookexported2), save.FileName), Translator.Translate(MessagesStrings.export), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Import CodeBook.
        /// </summary>
        private void OnImportClick(object sender, EventArgs e)
        {
            // ask for file name
            using (OpenFileDialog open = new OpenFileDialog())
            {
                // read last path from settings
                try { open.InitialDirectory = AppSettings.Default.LastPath; }
                catch { open.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }

                // import operation
                open.Filter = "CodeBook files (*.codebook)|*.codebook";
                // Only .codebook files are offered, matching what OnExportClick writes.
                open.FilterIndex = 1;
                open.ValidateNames = true;
                // select file, if cancel, return
                if (open.ShowDialog() != DialogResult.OK)
                    return;

                // The chosen path is passed to the public importer, which does its own
                // confirmation and existence check.
                ImportCodeBook(open.FileName);
            }
        }



        /// <summary>
        /// Import a codebook from a .codebook file.
        /// </summary>
        /// <param name="file"></param>
        public void ImportCodeBook(string file)
        {
            // Holds the answer to the overwrite confirmation; anything but Yes aborts.
            DialogResult dr;
            byte i;

            // Asked before the file check, so a missing file returns silently after the user has
            // confirmed.
            dr = MessageBox.Show(Translator.Translate(MessagesStrings.codebookimportconfirm), Translator.Translate(MessagesStrings.confirm), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr != DialogResult.Yes)
                return;

            // check the file exists
            if (!File.Exists(file))
                return;


            // Admin-style prompt used as a free-text password box, the same setup as in export.
            using (FormPin fpp = new FormPin(true))
            {
                // ask for the file password
                fpp.Alfanumeric = true;
                // The password must match the one used on export, because it rebuilds the same key
                // and IV.
                fpp.SetTitle(Translator.Translate(MessagesStrings.passwordforfile), Translator.Translate(MessagesStrings.password));
                // pressed cancel return
                if (fpp.ShowDialog(this) != DialogResult.Yes)
                    return;

                // The wait cursor stays on for the decryption and the write of every card record.
                using (var hourGlass = new HourGlass())
                {
                    // update last used path in settings
                    while (true)
                    {
                        // Both the success and failure branches break, so this loop body runs
                        // exactly once.
                        AppSettings.Default.LastPath = Path.GetDirectoryName(file);
                        AppSettings.Default.Save();

                        try
                        {
                            // Placeholder; it is replaced by the deserialized array, whose length
                            // comes from the file.
                            BookRecord[] recordsbook = new BookRecord[SKData.BookSize];

                            // open file for reading
                            using (FileStream fs = new FileStream(file, FileMode.Open))
                            {
                                // Decrypted bytes are collected here before deserialization so the
                                // XML parser reads plain text.
                                using (MemoryStream tmpStr = new MemoryStream())
                                {
                                    using (StreamWriter fileWriter = new StreamWriter(tmpStr))
                                    {
                                        // Key derivation matches OnExportClick byte for byte:
                                        // transport key, then the password copied over its first
                                        // bytes, used as both key and IV.
                                        RijndaelManaged rj = new RijndaelManaged();
                                        byte[] bv = new byte[SK1032.TRANSPORT_KEY.Length];

                                        // start from the transport key
                                        Array.Copy(SK1032.TRANSPORT_KEY, 0, bv, 0, SK1032.TRANSPORT_KEY.Length);

                                        // overlay the password bytes on the key
                                        Array.Copy(fpp.Pin, 0, bv, 0, fpp.Pin.Length);

                                        // A wrong password yields bad padding or unreadable XML,
                                        // and either exception lands in the catch block as an
                                        // import error.
                                        CryptoStream cs = new CryptoStream(fs, rj.CreateDecryptor(bv, bv), CryptoStreamMode.Read);

                                        // read all data from file
                                        byte[] b = new byte[fs.Length];
                                        // The decrypted data can't exceed the file length, since
                                        // padding only adds bytes, so a buffer of fs.Length fits
                                        // it; read gives the actual count.
                                        int read = cs.Read(b, 0, (int)fs.Length);

                                        // save decrypted bytes
                                        tmpStr.Write(b, 0, read);

                                        // create the xml serializer object
                                        XmlSerializer serializer = new XmlSerializer(typeof(BookRecord[]));

                                        // desserialize the memory stream to the records book
                                        tmpStr.Position = 0;
                                        // The position is reset first, because writing left it at
                                        // the end and deserialization would otherwise see no data.
                                        recordsbook = (BookRecord[])serializer.Deserialize(tmpStr);

                                        // close streams
                                        cs.Flush();
                                        // The streams are closed explicitly before the card is
                                        // written; the using blocks close them again on exit.
                                        tmpStr.Close();
                                        cs.Close();
                                        fs.Close();

                                        // Main form status shows the import action while the
                                        // records are written.
                                        SKData.MainForm.SetAction(Translator.Translate(MessagesStrings.import));
                                    }

                                    // Progress is set from the file's record count, which need not
                                    // equal SKData.BookSize.
                                    SKData.MainForm.SetProgress(0, recordsbook.Length);

                                    // stop after the last cell
                                    for (i = 0; i < SKData.BookSize; i++)
                                    {
                                        // Writes slot i with the file's record; a null entry is
                                        // passed through as is. A failed write throws and ends the
                                        // import with the error message, and slots already written
                                        // stay on the card.
                                        if (SKData.Smartcard.BookRecordUpdate(recordsbook[i], i))
                                        {
                                            // The in-memory book keeps only names, with null for
                                            // an empty slot, so the main list matches the card.
                                            if (recordsbook[i] != null)
                                                SKData.Smartcard.Book.Records[i] = recordsbook[i].Name;
                                            else
                                                SKData.Smartcard.Book.Records[i] = null;
                                        }
                                        else
                                            throw new IOException();
                                    }

                                    // Redraws the book list from SKData.Smartcard.Book.Records,
                                    // which the loop just updated.
                                    SKData.MainForm.RefreshBook();
                                    SKData.MainForm.SetAction(Translator.Translate(MessagesStrings.done));
                                }
                            }

                            // show import finish message
                            MessageBox.Show(String.Format(Translator.Translate(MessagesStrings.codebookimportedfrom), file), Translator.Translate(MessagesStrings.import), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // Leaves the single-pass loop after success.
                            break;

                        }
                        catch
                        {
                            // Any failure, such as a wrong password, bad XML, a file with fewer
                            // than BookSize records or a failed card write, is reported the same
                            // way, with the file name.
                            MessageBox.Show(String.Format(Translator.Translate(MessagesStrings.errorimport), file), Translator.Translate(MessagesStrings.error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the card between read-only and read-write. The admin PIN is always requested
        /// here, even if the card is already authenticated; a failed authentication or write is
        /// ignored without a message.
        /// </summary>
        private void OnChangeReadOnlyClick(object sender, EventArgs e)
        {
            // skcard state: ask pin
            using (FormPin f = new FormPin(true))
            {
                if (f.ShowDialog(this) == DialogResult.Yes)
                {
                    // check pin
                    if (SKData.Smartcard.CardAuthenticate(f.Pin, true))
                    {
                        // change state
                        if (SKData.Smartcard.WriteLock(!SKData.Smartcard.ReadOnly))
                        {
                            // CheckButtons updates which buttons are enabled for the new mode, and
                            // UpdateButtons relabels btReadOnly so it again names the opposite
                            // mode.
                            CheckButtons();
                            UpdateButtons();
                            // The message reports the mode now in force, read back from ReadOnly
                            // after WriteLock.
                            MessageBox.Show(String.Format(Translator.Translate(MessagesStrings.readonlychange), SKData.Smartcard.ReadOnly ? Translator.Translate(MessagesStrings.readonly_) : Translator.Translate(MessagesStrings.readwrite)), Translator.Translate(MessagesStrings.warning), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the tools window; nothing else is saved or reset here.
        /// </summary>
        private void OnExitClick(object a, EventArgs b)
        {
            Close();
        }

        /// <summary>
        /// Releases designer components when disposing, then lets the base Form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the grid of buttons with images and empty texts, which UpdateButtons fills
        /// later, and wires each Click handler except the one for btReserved. The window is
        /// fixed-size and has no minimize or maximize box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTools));
            this.tableLayoutPanel = new TableLayoutPanel();
            this.btReadOnly = new Button();
            this.btReserved = new Button();
            this.btExit = new Button();
            this.btChangePin = new Button();
            this.btUnlockPin = new Button();
            this.btChangePuk = new Button();
            this.btFormat = new Button();
            this.btExport = new Button();
            this.btImport = new Button();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33332F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            this.tableLayoutPanel.Controls.Add(this.btReadOnly, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.btReserved, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.btExit, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.btChangePin, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.btUnlockPin, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.btChangePuk, 2, 0);
            this.tableLayoutPanel.Controls.Add(this.btFormat, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.btExport, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.btImport, 0, 1);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel.Size = new Size(364, 277);
            this.tableLayoutPanel.TabIndex = 59;
            // 
            // btReadOnly
            // 
            this.btReadOnly.Anchor = AnchorStyles.None;
            this.btReadOnly.Image = Properties.Resources.read_only;
            this.btReadOnly.ImageAlign = ContentAlignment.TopCenter;
            this.btReadOnly.Location = new Point(3, 200);
            this.btReadOnly.Name = "btReadOnly";
            this.btReadOnly.Size = new Size(114, 61);
            this.btReadOnly.TabIndex = 65;
            this.btReadOnly.Text = "";
            this.btReadOnly.TextAlign = ContentAlignment.BottomCenter;
            this.btReadOnly.UseVisualStyleBackColor = true;
            this.btReadOnly.Click += new EventHandler(this.OnChangeReadOnlyClick);
            // 
            // btReserved
            // 
            this.btReserved.Anchor = AnchorStyles.None;
            this.btReserved.Enabled = false;
            this.btReserved.ImageAlign = ContentAlignment.TopCenter;
            this.btReserved.Location = new Point(124, 200);
            this.btReserved.Name = "btReserved";
            this.btReserved.Size = new Size(114, 61);
            this.btReserved.TabIndex = 64;
            this.btReserved.Text = "";
            this.btReserved.TextAlign = ContentAlignment.BottomCenter;
            this.btReserved.UseVisualStyleBackColor = true;
            // 
            // btExit
            // 
            this.btExit.Anchor = AnchorStyles.None;
            this.btExit.Image = Properties.Resources.exit;
            this.btExit.ImageAlign = ContentAlignment.TopCenter;
            this.btExit.Location = new Point(246, 200);
            this.btExit.Name = "btExit";
            this.btExit.Size = new Size(114, 61);
            this.btExit.TabIndex = 63;
            this.btExit.Text = "";
            this.btExit.TextAlign = ContentAlignment.BottomCenter;
            this.btExit.UseVisualStyleBackColor = true;
            this.btExit.Click += new EventHandler(this.OnExitClick);
            // 
            // btChangePin
            // 
            this.btChangePin.Anchor = AnchorStyles.None;
            this.btChangePin.Image = Properties.Resources.change_pin;
            this.btChangePin.ImageAlign = ContentAlignment.TopCenter;
            this.btChangePin.Location = new Point(3, 15);
            this.btChangePin.Name = "btChangePin";
            this.btChangePin.Size = new Size(114, 61);
            this.btChangePin.TabIndex = 57;
            this.btChangePin.Text = "";
            this.btChangePin.TextAlign = ContentAlignment.BottomCenter;
            this.btChangePin.UseVisualStyleBackColor = true;
            this.btChangePin.Click += new EventHandler(this.OnChangePinClick);
            // 
            // btUnlockPin
            // 
            this.btUnlockPin.Anchor = AnchorStyles.None;
            this.btUnlockPin.Image = Properties.Resources.unlock_pin;
            this.btUnlockPin.ImageAlign = ContentAlignment.TopCenter;
            this.btUnlockPin.Location = new Point(124, 15);
            this.btUnlockPin.Name = "btUnlockPin";
            this.btUnlockPin.Size = new Size(114, 61);
            this.btUnlockPin.TabIndex = 60;
            this.btUnlockPin.Text = "";
            this.btUnlockPin.TextAlign = ContentAlignment.BottomCenter;
            this.btUnlockPin.UseVisualStyleBackColor = true;
            this.btUnlockPin.Click += new EventHandler(this.OnUnlockClick);
            // 
            // btChangePuk
            // 
            this.btChangePuk.Anchor = AnchorStyles.None;
            this.btChangePuk.Image = Properties.Resources.change_puk;
            this.btChangePuk.ImageAlign = ContentAlignment.TopCenter;
            this.btChangePuk.Location = new Point(246, 15);
            this.btChangePuk.Name = "btChangePuk";
            this.btChangePuk.Size = new Size(114, 61);
            this.btChangePuk.TabIndex = 62;
            this.btChangePuk.Text = "";
            this.btChangePuk.TextAlign = ContentAlignment.BottomCenter;
            this.btChangePuk.UseVisualStyleBackColor = true;
            this.btChangePuk.Click += new EventHandler(this.OnChangePinPukClick);
            // 
            // btFormat
            // 
            this.btFormat.Anchor = AnchorStyles.None;
            this.btFormat.Image = Properties.Resources.format;
            this.btFormat.ImageAlign = ContentAlignment.TopCenter;
            this.btFormat.Location = new Point(246, 107);
            this.btFormat.Name = "btFormat";
            this.btFormat.Size = new Size(114, 61);
            this.btFormat.TabIndex = 59;
            this.btFormat.Text = "";
            this.btFormat.TextAlign = ContentAlignment.BottomCenter;
            this.btFormat.UseVisualStyleBackColor = true;
            this.btFormat.Click += new EventHandler(this.OnFormatClick);
            // 
            // btExport
            // 
            this.btExport.Anchor = AnchorStyles.None;
            this.btExport.Image = Properties.Resources.export;
            this.btExport.ImageAlign = ContentAlignment.TopCenter;
            this.btExport.Location = new Point(124, 107);
            this.btExport.Name = "btExport";
            this.btExport.Size = new Size(114, 61);
            this.btExport.TabIndex = 61;
            this.btExport.Text = "";
            this.btExport.TextAlign = ContentAlignment.BottomCenter;
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new EventHandler(this.OnExportClick);
            // 
            // btImport
            // 
            this.btImport.Anchor = AnchorStyles.None;
            this.btImport.Image = Properties.Resources.import;
            this.btImport.ImageAlign = ContentAlignment.TopCenter;
            this.btImport.Location = new Point(3, 108);
            this.btImport.Name = "btImport";
            this.btImport.Size = new Size(115, 59);
            this.btImport.TabIndex = 58;
            this.btImport.Text = "";
            this.btImport.TextAlign = ContentAlignment.BottomCenter;
            this.btImport.UseVisualStyleBackColor = true;
            this.btImport.Click += new EventHandler(this.OnImportClick);
            // 
            // FormTools
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(364, 277);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTools";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "";
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
