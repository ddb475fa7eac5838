/*
 * Drives the main window of a smart-card manager: on first show it checks for the license screen
 * and the smart-card service, then finds readers and registers card insert and removal callbacks
 * with SKData. An inserted card is authenticated, read, and shown in one list view as
 * password-book records, the file in directory slot 0, or the certificate in directory slot 1.
 * Reader callbacks come in through OnCardInserted and OnCardExtracted and reach LoadCard and
 * ResetCard on the UI thread through the CardDetected and CardRemoved delegates. view_type picks
 * which of RefreshBook, RefreshFiles or ShowCertificates fills the list, and the add, delete, drag
 * and activate handlers all branch on it. Window position, window state and the current view are
 * kept in AppSettings, and the form can hide to its notification-area icon instead of closing or
 * minimizing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using SafeKeeper.Languages;
using SafeKeeper.Cards.SK1032;
using SafeKeeper.Tools;
using Translator = SafeKeeper.Languages.Translator;
using SafeKeeper.Properties;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Threading;

namespace SafeKeeper
{
    public partial class FormMain : Form
    {
        #region Private constants

        private const byte
            none_visible = 0,
            book_visible = 1,
            book_no_disable = 1;

        #endregion
        #region Private enumerations

        /// <summary>
        /// The list content being shown; its integer value is stored in AppSettings.ViewType as a
        /// byte on close and cast back in the constructor, so renumbering the members changes which
        /// view a saved setting restores.
        /// </summary>
        private enum MainView : int
        {
            Book = 0,
            Files = 1,
            Certificates = 2
        }

        /// <summary>
        /// Signatures used by SetAction and SetStatus to re-enter themselves through Invoke when
        /// called off the UI thread.
        /// </summary>
        private delegate void ActionHandler(string text);

        private delegate void StatusHandler(string text);

        #endregion
        #region Public global variables

        /// <summary>
        /// AllowVisible gates SetVisibleCore: while it is false the form stays hidden even when
        /// shown, and the tray Show and Exit items set it to true.
        /// </summary>
        public bool
            AllowVisible,
            AllowNoReader;

        #endregion
        #region Private global variables

        /// <summary>
        /// exiting makes OnFormClosing skip the hide-to-tray branch; window_shown records that the
        /// form was really made visible; update_window_state is false until the end of the
        /// constructor, so moves and resizes during setup are not saved.
        /// </summary>
        private bool
            exiting,
            window_shown,
            update_window_state;

        /// <summary>
        /// Retry budget for SmartCardServiceRunning while the service is starting; the constructor
        /// sets it to 10 and it is never reset, so the budget is shared by every call on this form.
        /// </summary>
        private int MAX_SERVICE_PETITIONS;

        private MainView view_type;

        /// <summary>
        /// Thumbprints of certificates that InstallCertificate added to the user store;
        /// RemoveCertificates deletes them again and empties the list when the card is reset.
        /// </summary>
        public List<string> ThumbPrint;

        /// <summary>
        /// Delegates wrapping LoadCard and ResetCard, so the reader callbacks can hand them to
        /// Invoke and run them on the UI thread.
        /// </summary>
        public SKData.CardInserted CardDetected;

        public SKData.CardExtracted CardRemoved;

        /// <summary>
        /// Set while listView_card_ItemDrag runs DoDragDrop, so a drop of the form's own dragged
        /// file back onto the list is ignored by listView_card_DragDrop.
        /// </summary>
        private bool
            data_in_transit;

        #endregion
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer;
        private Button button_addfile;
        private ListView listView_card;
        private Button button_reserved;
        private ImageList imageList;
        private Button button_delete;
        private StatusStrip statusStripMain;
        private ToolStripStatusLabel toolStripStatusAction;
        private ToolStripStatusLabel toolStripStatusMain;
        private ToolStripProgressBar toolStripProgressStatus;
        private ToolStripStatusLabel toolStripStatusDate;
        private Button button_settings;
        private NotifyIcon notifyIcon;
        private Button button_help;
        private Button button_books;
        private Button button_files;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem showToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparatorTray;
        private ToolStripMenuItem exitToolStripMenuItem;
        private Button button_tools;
        private Label label_view;
        private ImageList imageBig;
        private Label label_status;
        private Button button_exit;
        private Button button_certificates;
        #endregion

        /// <summary>
        /// Native call used by DoubleClikNotify to bring the restored window in front of other
        /// applications.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Builds the controls, registers this form as SKData.MainForm, and restores the saved
        /// position, window state and view. update_window_state is turned on last, so the Location
        /// and WindowState assignments here trigger no position save and no hide.
        /// </summary>
        public FormMain()
        {
            InitializeComponent();
            ThumbPrint = new List<string>();
            // Other code reaches this form through this shared static reference.
            SKData.MainForm = this;
            CardDetected = new SKData.CardInserted(LoadCard);
            CardRemoved = new SKData.CardExtracted(ResetCard);
            // Read by SmartCardServiceRunning as its remaining number of one-second waits.
            MAX_SERVICE_PETITIONS = 10;

            // restore the saved window
            if (AppSettings.Default.WindowPosition != System.Drawing.Point.Empty)
            {
                // A saved position of exactly (0, 0) equals Point.Empty and is treated as "no
                // saved position", so the designer's CenterScreen start is kept.
                this.StartPosition = FormStartPosition.Manual;
                this.Location = AppSettings.Default.WindowPosition;
            }
            this.WindowState = (FormWindowState)AppSettings.Default.WindowState;
            view_type = (MainView)AppSettings.Default.ViewType;
            update_window_state = true;
        }

        /// <summary>
        /// Runs once, when the form is first shown: EULA first, then the service check, then reader
        /// detection and callback registration. If the EULA is refused, it sets exiting so
        /// OnFormClosing does not just hide to the tray, and the application exits.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            if (!ShowEula())
            {
                exiting = true;
                Application.Exit();
                return;
            }
            // The service check is only made on NT-family Windows; a stopped service just gives a
            // warning and reader detection still runs.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && !SmartCardServiceRunning())
            {
                MessageBox.Show(Translator.Translate(MessagesStrings.errorservicenotrunning), Translator.Translate(MessagesStrings.error),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            DetectReaders();
        }

        /// <summary>
        /// Authenticates the card, asking for a PIN when needed, then reads its contents and
        /// enables the buttons. First CardAuthenticate is tried without a PIN; if that fails and
        /// the PIN is not locked, the PIN dialog repeats until authentication succeeds, the PIN
        /// becomes locked, or the user closes the dialog with anything other than Yes.
        /// </summary>
        private void LoadCard()
        {
            bool authenticated = SKData.Smartcard.CardAuthenticate();
            if (!authenticated && !SKData.PinLocked)
            {
                using (var pin = new FormPin(false))
                {
                    while (!authenticated && !SKData.PinLocked && pin.ShowDialog(this) == DialogResult.Yes)
                    {
                        authenticated = SKData.Smartcard.CardAuthenticate(pin.Pin, false);
                        if (!authenticated && !SKData.PinLocked)
                        {
                            MessageBox.Show(SKData.Smartcard.AuthenticationError(), Translator.Translate(MessagesStrings.error),
                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
            }
            // On failure every card button is disabled. When the PIN is locked, only Tools is
            // enabled again, because unblocking happens in the tools dialog.
            if (!authenticated)
            {
                ControlButtons(false);
                if (!SKData.PinLocked) return;
                // the PIN is unblocked from the tools
                button_tools.Enabled = true;
                MessageBox.Show(Translator.Translate(MessagesStrings.pinblocked), Translator.Translate(MessagesStrings.warning),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            using (var hourGlass = new HourGlass())
            {
                SetStatus(Translator.Translate(MessagesStrings.bookopen));
                // A failed read leaves the buttons disabled as they were before and only shows the
                // error status.
                if (!SKData.Smartcard.ReadCard())
                {
                    SetStatus(Translator.Translate(MessagesStrings.bookerror));
                    return;
                }
                ControlButtons(true);
                // Fills the list from the data just read, in whatever view was last selected or
                // restored from settings.
                ShowView();
                SetStatus(Translator.Translate(MessagesStrings.cardinserted));
                Notify(this.Text, Translator.Translate(MessagesStrings.cardinserted), 500);
            }
        }

        /// <summary>
        /// Fills the list for the current view_type; the value comes from settings or a view
        /// button.
        /// </summary>
        private void ShowView()
        {
            switch (view_type)
            {
                case MainView.Book:
                    RefreshBook();
                    break;
                case MainView.Files:
                    RefreshFiles();
                    break;
                case MainView.Certificates:
                    ShowCertificates();
                    break;
            }
        }

        /// <summary>
        /// Delete button reuses the keyboard path by faking a Delete key press, so both routes
        /// share the same checks and confirmation.
        /// </summary>
        private void button_delete_Click(object sender, EventArgs e)
        {
            listView_card_KeyDown(sender, new KeyEventArgs(Keys.Delete));
        }

        /// <summary>
        /// After the tools dialog closes the card is read again, since the tools may have changed
        /// its data or unblocked the PIN. Status is Error once ResetCard has run for a removed
        /// card, and then no reload is tried.
        /// </summary>
        private void button_tools_Click(object sender, EventArgs e)
        {
            using (var tools = new FormTools())
            {
                tools.ShowDialog(this);
            }
            // read the card again, unless it was removed
            if (SKData.Smartcard.Status != CardStatus.Error) LoadCard();
        }

        /// <summary>
        /// Opens the record editor for book slot index, or for the first empty slot when index is
        /// 255. An existing record is fetched in full from the card. Only its name is cached in
        /// Book.Records, and that name is updated after a successful write so RefreshBook shows the
        /// change without reading the card again.
        /// </summary>
        private void EditBookRecord(byte index)
        {
            BookRecord record = new BookRecord();
            // 255 is the caller's marker for a new record (button_addfile_Click passes it).
            if (index == 255)
            {
                // the first free record
                index = (byte)Array.FindIndex(SKData.Smartcard.Book.Records, string.IsNullOrEmpty);
                // FindIndex returns -1 when no slot is empty, and the unchecked cast turns -1 into
                // 255, so this check means the book is full. A book with a real slot 255 could not
                // be told apart from full.
                if (index == 255)
                {
                    MessageBox.Show(Translator.Translate(MessagesStrings.cardfull), Translator.Translate(MessagesStrings.warning),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            else
            {
                using (var hourGlass = new HourGlass())
                {
                    BookRecord[] book = SKData.Smartcard.ReadCardBookData();
                    // ReadCardBookData may return null or a null entry; the editor then opens with
                    // an empty BookRecord.
                    if (book != null && book[index] != null) record = book[index];
                }
            }
            // FormRecord is given the card's read-only flag.
            using (var form = new FormRecord(record, SKData.Smartcard.ReadOnly))
            {
                if (form.ShowDialog(this) != DialogResult.OK) return;
                using (var hourGlass = new HourGlass())
                {
                    // Writes the edited record into the same slot; on failure the cached name is
                    // left unchanged.
                    if (SKData.Smartcard.BookRecordUpdate(form.Record, index))
                    {
                        SKData.Smartcard.Book.Records[index] = form.Record.Name;
                    }
                    else
                    {
                        MessageBox.Show(Translator.Translate(MessagesStrings.errorwriting), Translator.Translate(MessagesStrings.error),
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
            RefreshBook();
        }

        /// <summary>
        /// Asks once, then clears each selected book slot by writing a null record. Each slot's
        /// cached name is removed only if its own write succeeded, so failed slots stay in the list
        /// after the refresh.
        /// </summary>
        private void DeleteBookRecords(byte[] indexes)
        {
            if (MessageBox.Show(Translator.Translate(MessagesStrings.confirmdeletion), Translator.Translate(MessagesStrings.confirm),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            using (var hourGlass = new HourGlass())
            {
                foreach (byte index in indexes)
                {
                    if (SKData.Smartcard.BookRecordUpdate(null, index)) SKData.Smartcard.Book.Records[index] = null;
                }
            }
            RefreshBook();
        }

        /// <summary>
        /// Copies a local file to the card's file slot or certificate slot. Files over
        /// SK1032.FILE_SIZE bytes are refused before any write. Certificates are named after their
        /// parsed subject, and other files after their path, both through the Dir.File
        /// name-shortening helpers.
        /// </summary>
        private void UploadFile(string path, bool certificates)
        {
            byte index = certificates ? SafeKeeper.Dir.File.DF_Cert : SafeKeeper.Dir.File.DF_File;
            using (var hourGlass = new HourGlass())
            {
                try
                {
                    byte[] buffer = File.ReadAllBytes(path);
                    if (buffer.Length > SK1032.FILE_SIZE)
                    {
                        MessageBox.Show(string.Format(Translator.Translate(MessagesStrings.errorfilesize), SK1032.FILE_SIZE), Translator.Translate(MessagesStrings.error),
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    // Building X509Certificate2 with an empty password throws for data that is not
                    // a certificate (or needs a password); the catch below logs it and shows the
                    // message.
                    string name = certificates
                        ? SafeKeeper.Dir.File.ResizeCertName(new X509Certificate2(buffer, string.Empty).SubjectName.Name)
                        : SafeKeeper.Dir.File.ResizeName(path);
                    if (!SKData.Smartcard.FileWrite(index, name, buffer))
                    {
                        MessageBox.Show(Translator.Translate(MessagesStrings.errorwriting), Translator.Translate(MessagesStrings.error),
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                catch (Exception x)
                {
                    // Read, parse and write errors are logged with the method name and shown to
                    // the user; the view is still refreshed afterwards.
                    SKData.Logger.LogError(MethodBase.GetCurrentMethod().Name + LocalizedTextIndex.aeg<string>(1570041534u, 17417414647876600519ul) + x.Message);
                    MessageBox.Show(string.Format(Translator.Translate(MessagesStrings.erroraddfile), x.Message), Translator.Translate(MessagesStrings.error),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            // Refreshes whichever list matches the slot just written, even when the write failed.
            if (certificates) ShowCertificates();
            else RefreshFiles();
        }

        /// <summary>
        /// Returns true without showing the EULA form when AppSettings.ShowEula is set. Otherwise
        /// the dialog decides: OK accepts, and any other result makes FormMain_Shown exit the
        /// application.
        /// </summary>
        private bool ShowEula()
        {
            bool eula_accepted = true;
            if (AppSettings.Default.ShowEula) return eula_accepted;
            using (var eula = new FormEula())
            {
                eula_accepted = eula.ShowDialog(this) == DialogResult.OK;
            }
            return eula_accepted;
        }

        /// <summary>
        /// Decides between hiding and really closing, then shuts the card session down and saves
        /// window settings. Task Manager, Windows shutdown and Application.Exit are treated as real
        /// exits. Without exiting, CloseMinimize turns the close into a hide to the tray.
        /// ConfirmExit only asks when the user closed the window, and a No cancels and clears
        /// exiting.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.TaskManagerClosing || e.CloseReason == CloseReason.WindowsShutDown ||
                e.CloseReason == CloseReason.ApplicationExitCall)
            {
                exiting = true;
            }
            if (AppSettings.Default.CloseMinimize && !exiting)
            {
                this.WindowState = FormWindowState.Minimized;
                this.Hide();
                e.Cancel = true;
                return;
            }
            if (AppSettings.Default.ConfirmExit && e.CloseReason == CloseReason.UserClosing &&
                MessageBox.Show(this, Translator.Translate(MessagesStrings.confirmexit), Translator.Translate(MessagesStrings.confirmexit_title),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                e.Cancel = true;
                exiting = false;
                return;
            }
            try
            {
                using (var hourglass = new HourGlass())
                {
                    // Marks the session as closing before the card is reset, then resets a present
                    // card so installed certificates are removed and the UI is cleared, then
                    // disconnects and waits one second.
                    SKData.Closing = true;
                    if (SKData.CardPresent) ResetCard();
                    SKData.Disconnect();
                    Thread.Sleep(1000);
                    // A minimized (or other) state is saved as Normal, so the next start does not
                    // come up minimized and hidden by ManageWindowState.
                    switch (this.WindowState)
                    {
                        case FormWindowState.Normal:
                        case FormWindowState.Maximized:
                            AppSettings.Default.WindowState = (int)this.WindowState;
                            break;
                        default:
                            AppSettings.Default.WindowState = (int)FormWindowState.Normal;
                            break;
                    }
                    AppSettings.Default.ViewType = (byte) view_type;
                    AppSettings.Default.Save();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps the form hidden until AllowVisible is set. In that case base.SetVisibleCore(true)
        /// runs first, which creates the window handle, and then the form is hidden with false.
        /// Once AllowVisible is true the request is honored and window_shown is recorded.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            if (!AllowVisible)
            {
                base.SetVisibleCore(true);
                value = false;
            }
            else
            {
                window_shown = true;
            }
            base.SetVisibleCore(value);
        }

        /// <summary>
        /// Resizes and moves both route into ManageWindowState, so minimizing hides to the tray and
        /// normal-state geometry is saved.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ManageWindowState();
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            ManageWindowState();
        }

        /// <summary>
        /// Does nothing until the constructor has finished. A minimize hides the form to the
        /// notification area, with an optional balloon tip. In Normal state the location is saved
        /// on every move or resize; Maximized saves nothing, so the last normal position is kept.
        /// </summary>
        private void ManageWindowState()
        {
            if (!update_window_state) return;
            if (this.WindowState == FormWindowState.Minimized)
            {
                if (AppSettings.Default.ShowTipOnMinimize)
                {
                    Notify(LocalizedTextIndex.aeh<string>(446841754u, 18129794111071757301ul), Translator.Translate(MessagesStrings.minimized), 500);
                }
                this.Hide();
                return;
            }
            if (this.WindowState == FormWindowState.Normal)
            {
                AppSettings.Default.WindowPosition = this.Location;
                AppSettings.Default.Save();
            }
        }

        /// <summary>
        /// Enables the card buttons when allowed is true, and disables them otherwise. Delete is
        /// always disabled here and is only re-enabled by listView_card_MouseUp when items are
        /// selected. Add also needs a writable card, and Certificates also needs FS_Version 4 or
        /// higher. ResetCard sets FS_Version to 0, so Certificates stays off after a removal.
        /// </summary>
        private void ControlButtons(bool allowed)
        {
            button_delete.Enabled = false;
            button_addfile.Enabled = allowed & !SKData.Smartcard.ReadOnly;
            button_books.Enabled = allowed;
            button_files.Enabled = allowed;
            button_tools.Enabled = allowed;
            if (SKData.FS_Version < 4)
            {
                button_certificates.Enabled = false;
            }
            else
            {
                button_certificates.Enabled = allowed;
            }
        }

        private void button_exit_Click(object sender, EventArgs e)
        {
            // Marks a real exit so OnFormClosing does not hide to the tray.
            exiting = true;
            this.Close();
        }

        /// <summary>
        /// Add depends on the view: a new book record (255 means first free slot), a file on
        /// FS_Version 2 or higher, or a certificate on FS_Version 4 or higher. On older versions
        /// the click does nothing.
        /// </summary>
        private void button_addfile_Click(object sender, EventArgs e)
        {
            switch (view_type)
            {
                case MainView.Book:
                    EditBookRecord(255);
                    break;
                case MainView.Files:
                    if (SKData.FS_Version >= 2) AddFiles(false);
                    break;
                case MainView.Certificates:
                    if (SKData.FS_Version >= 4) AddFiles(true);
                    break;
            }
        }

        private void button_settings_Click(object sender, EventArgs e)
        {
            ShowSettings();
        }

        /// <summary>
        /// The view buttons only set view_type and refill the list; the choice is saved in
        /// OnFormClosing.
        /// </summary>
        private void button_books_Click(object sender, EventArgs e)
        {
            view_type = MainView.Book;
            RefreshBook();
        }

        private void button_files_Click(object sender, EventArgs e)
        {
            view_type = MainView.Files;
            RefreshFiles();
        }

        private void button_certificates_Click(object sender, EventArgs e)
        {
            view_type = MainView.Certificates;
            ShowCertificates();
        }

        /// <summary>
        /// Opens the configured help address with the shell's default handler; any start failure is
        /// shown to the user instead of thrown.
        /// </summary>
        private void button_help_Click(object sender, EventArgs e)
        {
            try
            {
                var process = new Process();
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = AppSettings.Default.HelpUrl;
                process.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Translator.Translate(MessagesStrings.errorurl), MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
            }
        }

        private void ShowSettings()
        {
            using (var settings = new FormSettings())
            {
                settings.ShowDialog(this);
            }
        }

        /// <summary>
        /// Handles files dropped from outside. It ignores drops while no card is present, on a
        /// read-only card, or when the drop is this form's own drag (data_in_transit is cleared
        /// here). In book view only the first dropped file is passed to a hidden FormTools as a
        /// code book to import.
        /// </summary>
        private void listView_card_DragDrop(object sender, DragEventArgs e)
        {
            byte index = 0;
            if (!SKData.CardPresent) return;
            if (SKData.Smartcard.ReadOnly) return;
            if (data_in_transit)
            {
                data_in_transit = false;
                return;
            }
            string[] fileList = (string[]) e.Data.GetData(DataFormats.FileDrop);
            if (view_type == MainView.Book)
            {
                using (var tools = new FormTools())
                {
                    tools.Visible = false;
                    tools.ImportCodeBook(fileList[0]);
                }
                return;
            }
            // Files and certificates views hold at most one item, so an existing item is deleted
            // from the card (after confirmation) before the first dropped file is uploaded in its
            // place; any further dropped files are ignored.
            if (listView_card.Items.Count > 0)
            {
                if (MessageBox.Show(Translator.Translate(MessagesStrings.fileoverwrite) + listView_card.Items[0].Text, Translator.Translate(MessagesStrings.confirm),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                // Tags hold the slot number set by the refresh methods. If the tag does not parse,
                // TryParse leaves index at 0.
                byte.TryParse(listView_card.Items[0].Tag.ToString(), out index);
                if (SKData.Smartcard.FileDelete(index)) SKData.Smartcard.Directory[index] = null;
            }
            UploadFile(fileList[0], view_type == MainView.Certificates);
        }

        private void listView_card_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; other drag data keeps the default no-drop effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false)) e.Effect = DragDropEffects.All;
        }

        /// <summary>
        /// Double-click or Enter on an item: edits a book record, extracts a file after a
        /// confirmation, or installs a certificate. Only the first selected item is used.
        /// </summary>
        private void listView_card_ItemActivate(object sender, EventArgs e)
        {
            if (listView_card.SelectedItems.Count <= 0) return;
            byte index;
            byte.TryParse(listView_card.SelectedItems[0].Tag.ToString(), out index);
            switch (view_type)
            {
                case MainView.Book:
                    EditBookRecord(index);
                    break;
                case MainView.Files:
                    if (MessageBox.Show(Translator.Translate(MessagesStrings.extractfile), Translator.Translate(MessagesStrings.warning),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        DownloadFile(index);
                    }
                    break;
                case MainView.Certificates:
                    InstallCertificate(index);
                    break;
            }
        }

        /// <summary>
        /// Drags card files out to Explorer or other targets. Each selected file is read from the
        /// card into a temp file named after the list text. The file paths are offered as FileDrop
        /// data, and DoDragDrop blocks until the drop ends. Only the first temp file is deleted
        /// afterwards; files view sets MultiSelect false, so normally there is one.
        /// </summary>
        private void listView_card_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (view_type != MainView.Files) return;
            int i = 0;
            string[] fileList = new string[listView_card.SelectedItems.Count];
            string path = "";
            byte[] buffer;
            FileStream fileStream;
            foreach (ListViewItem item in listView_card.SelectedItems)
            {
                byte ID = 0;
                byte.TryParse(item.Tag.ToString(), out ID);
                buffer = SKData.Smartcard.FileRead(ID);
                path = Path.Combine(Path.GetTempPath(), item.Text);
                // An empty read writes no temp file and leaves that entry of fileList null.
                if (buffer.Length > 0)
                {
                    fileStream = new FileStream(path, FileMode.Append, FileAccess.Write);
                    fileStream.Write(buffer, 0, buffer.Length);
                    fileStream.Close();
                    fileList[i] = path;
                }
                i++;
            }
            DataObject data = new DataObject(DataFormats.FileDrop, fileList);
            data.SetData(DataFormats.StringFormat, fileList);
            data_in_transit = true;
            this.DoDragDrop(data, DragDropEffects.Move);
            if (fileList[0] != null) File.Delete(fileList[0]);
            data_in_transit = false;
        }

        /// <summary>
        /// Enables Delete only when something is selected and the card is writable; ControlButtons
        /// and the refresh methods disable it again.
        /// </summary>
        private void listView_card_MouseUp(object sender, MouseEventArgs e)
        {
            if (!SKData.Smartcard.ReadOnly)
            {
                button_delete.Enabled = listView_card.SelectedItems.Count > 0;
            }
        }

        /// <summary>
        /// Return opens the first selected item, like ItemActivate but without the extract
        /// confirmation in files view. Delete gathers the tag slot numbers of every selected item
        /// and sends them to the book or file deletion path; read-only cards ignore Delete.
        /// </summary>
        private void listView_card_KeyDown(object sender, KeyEventArgs e)
        {
            if (listView_card.SelectedItems.Count <= 0) return;
            byte index = 0;
            Keys key = e.KeyData;
            if (key == Keys.Return)
            {
                ListViewItem selectedItem = listView_card.SelectedItems[0];
                byte.TryParse(selectedItem.Tag.ToString(), out index);
                if (view_type == MainView.Book) EditBookRecord(index);
                else if (view_type == MainView.Files) DownloadFile(index);
                else InstallCertificate(index);
                return;
            }
            if (key != Keys.Delete) return;
            if (SKData.Smartcard.ReadOnly) return;
            byte[] to_delete = new byte[listView_card.SelectedItems.Count];
            byte b_item = 0;
            foreach (ListViewItem item in listView_card.SelectedItems)
            {
                byte.TryParse(item.Tag.ToString(), out index);
                to_delete[b_item] = index;
                b_item++;
            }
            // Book deletion uses the gathered slot list. Files and certificates go through
            // DeleteFiles, which reads the selection itself, and their list is refreshed here
            // because DeleteFiles does not refresh.
            if (view_type == MainView.Book)
            {
                DeleteBookRecords(to_delete);
                return;
            }
            DeleteFiles();
            if (view_type == MainView.Files) RefreshFiles();
            else ShowCertificates();
        }

        /// <summary>
        /// Lists each non-empty book name with its slot number as the item tag, and sizes the
        /// single column to the longest name. Example: a 12-character longest name with an
        /// 8.25-point font gives 12 * 8 + 32 = 128 pixels; a 5-character name gives 72, raised to
        /// the 100-pixel minimum.
        /// </summary>
        public void RefreshBook()
        {
            byte i;
            ListViewItem book_item;
            int max_lenght = 0, max_width;
            using (var hourGlass = new HourGlass())
            {
                label_view.Text = NameNormalizer.Normalize(Translator.Translate(MessagesStrings.passwords));
                button_delete.Enabled = false;
                listView_card.MultiSelect = true;
                listView_card.Columns.Clear();
                ColumnHeader header = new ColumnHeader();
                header.Text = Translator.Translate(MessagesStrings.name);
                listView_card.Columns.Add(header);
                listView_card.Items.Clear();
                listView_card.View = View.List;
                // The loop counter is a byte, so the book must hold fewer than 256 slots or the
                // loop would wrap.
                for (i = 0; i < SKData.Smartcard.Book.Records.Length; i++)
                {
                    if (string.IsNullOrEmpty(SKData.Smartcard.Book.Records[i])) continue;
                    book_item = new ListViewItem(SKData.Smartcard.Book.Records[i], 1);
                    book_item.Tag = i;
                    listView_card.Items.Add(book_item);
                    if (book_item.Text.Length > max_lenght) max_lenght = book_item.Text.Length;
                }
                max_width = max_lenght * (int) listView_card.Font.Size + 32;
                if (max_width < 100)
                {
                    max_width = 100;
                }
                listView_card.Columns[0].Width = max_width;
                // An empty, writable book shows a balloon tip on the Add button. Otherwise Add
                // stays enabled only while the number of records is below SKData.BookSize. The
                // first Show with empty text appears to position the tip before the real text is
                // shown for 3 seconds.
                if (listView_card.Items.Count == 0 & !SKData.Smartcard.ReadOnly)
                {
                    button_addfile.Enabled = true;
                    ToolTip tip = new ToolTip();
                    tip.IsBalloon = true;
                    tip.Show(string.Empty, button_addfile, 0);
                    tip.ToolTipTitle = Translator.Translate(MessagesStrings.booknorecordsfound);
                    tip.Show(Translator.Translate(MessagesStrings.booktipaddrecord), button_addfile, button_addfile.Left,
                        button_addfile.Top, 3000);
                }
                else
                {
                    button_addfile.Enabled = listView_card.Items.Count < SKData.BookSize & !SKData.Smartcard.ReadOnly;
                }
                // The status shows used, total and free slots; for example 3 records of a 16-slot
                // book would format as 3, 16, 13, and the progress bar is filled to 3 of 16.
                SetAction(string.Format(Translator.Translate(MessagesStrings.bookstatus), listView_card.Items.Count, SKData.BookSize, SKData.BookSize - listView_card.Items.Count));
                SetProgress(listView_card.Items.Count, SKData.BookSize);
            }
        }

        /// <summary>
        /// Asks for a local file and uploads every chosen name, as a certificate or a plain file.
        /// The last used folder is reused when set, and otherwise the fallback folder from the
        /// catch is used. The new folder is saved before the upload starts.
        /// </summary>
        private void AddFiles(bool certificates)
        {
            string[] files;
            int i;
            OpenFileDialog dialog = new OpenFileDialog();
            try
            {
                dialog.InitialDirectory = AppSettings.Default.LastPath;
            }
            catch
            {
                dialog.InitialDirectory = ErrorTextCatalog.뇝ꢥ꼪컻ಒ轉៑㫀<string>(1170809217u, 3474372791582772297ul);
            }
            if (certificates)
            {
                dialog.Filter = CaptionReader.aeo<string>(291968961u, 14715657878476308506ul);
            }
            else
            {
                dialog.Filter = ChannelTextReader.aes<string>(1242458533u, 4264230998113920056ul);
            }
            // FilterIndex is one-based, so 2 selects the second entry of the filter string.
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() != DialogResult.OK) return;
            AppSettings.Default.LastPath = Path.GetDirectoryName(dialog.FileName);
            AppSettings.Default.Save();
            files = dialog.FileNames;
            for (i = 0; i < files.Length; i++)
            {
                UploadFile(files[i], certificates);
            }
        }

        /// <summary>
        /// Saves the card file in slot index to a path chosen by the user. The suggested name is
        /// the first list item's text, which is the single file in files view. An empty read from
        /// the card is reported as a read error and nothing is written.
        /// </summary>
        private void DownloadFile(byte index)
        {
            byte[] buffer;
            FileStream fileStream;
            using (var dialog = new SaveFileDialog())
            {
                try
                {
                    dialog.InitialDirectory = AppSettings.Default.LastPath;
                }
                catch
                {
                    dialog.InitialDirectory = LocalizedTextSource.aej<string>(1593059444u, 15255122948372840078ul);
                }
                dialog.Filter = ErrorTextCatalog.뇝ꢥ꼪컻ಒ轉៑㫀<string>(1305079581u, 9322804055418149564ul);
                dialog.FilterIndex = 1;
                dialog.FileName = listView_card.Items[0].Text;
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() != DialogResult.OK) return;
                using (var hourGlass = new HourGlass())
                {
                    AppSettings.Default.LastPath = Path.GetDirectoryName(dialog.FileName);
                    AppSettings.Default.Save();
                    buffer = SKData.Smartcard.FileRead(index);
                    if (buffer.Length > 0)
                    {
                        try
                        {
                            // Create truncates an existing file at the chosen path before the card
                            // data is written.
                            using (fileStream = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write))
                            {
                                fileStream.Write(buffer, 0, buffer.Length);
                                fileStream.Close();
                            }
                        }
                        catch (Exception x)
                        {
                            SKData.Logger.LogError(MethodBase.GetCurrentMethod().Name + LocalizedTextIndex.aeg<string>(1570041534u, 17417414647876600519ul) + x.Message);
                            MessageBox.Show(Translator.Translate(MessagesStrings.errorwritingfile), Translator.Translate(MessagesStrings.error),
                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Translator.Translate(MessagesStrings.errorreadingfile), Translator.Translate(MessagesStrings.error),
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the confirmation text from the names of all selected items, then deletes the card
        /// file in the slot parsed from the last selected item's tag. On success the cached
        /// directory entry is cleared so the next refresh no longer lists it.
        /// </summary>
        private void DeleteFiles()
        {
            if (listView_card.SelectedItems.Count <= 0) return;
            StringBuilder names = new StringBuilder();
            byte index = 0;
            foreach (ListViewItem item in listView_card.SelectedItems)
            {
                names.Append(item.Text).Append(LocalizedTextSource.aek<string>(1174669977u, 6828154066466589569ul));
                byte.TryParse(item.Tag.ToString(), out index);
            }
            if (MessageBox.Show(Translator.Translate(MessagesStrings.confirmdeletion) + ErrorTextCatalog.뇝ꢥ꼪컻ಒ轉៑㫀<string>(1332522280u, 18265083494347853393ul) + names.ToString(),
                    Translator.Translate(MessagesStrings.confirm), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            if (SKData.Smartcard.FileDelete(index))
            {
                SKData.Smartcard.Directory[index] = null;
            }
        }

        /// <summary>
        /// Shows directory slot 0, the card's file slot, as at most one large icon with tag 0. Add
        /// is enabled only when the slot is empty and the card is writable. The status and progress
        /// bar show SKData.CardUsed against Dir.File.DirSize.
        /// </summary>
        private void RefreshFiles()
        {
            ListViewItem item_file;
            int max_lenght = 0, max_width;
            label_view.Text = NameNormalizer.Normalize(Translator.Translate(MessagesStrings.@file));
            button_delete.Enabled = false;
            listView_card.MultiSelect = false;
            listView_card.Columns.Clear();
            ColumnHeader header = new ColumnHeader();
            header.Text = Translator.Translate(MessagesStrings.name);
            listView_card.Columns.Add(header);
            listView_card.Items.Clear();
            listView_card.View = View.LargeIcon;
            if (!string.IsNullOrEmpty(SKData.Smartcard.Directory[0]))
            {
                item_file = new ListViewItem(SKData.Smartcard.Directory[0], 0);
                item_file.Tag = 0;
                listView_card.Items.Add(item_file);
                if (item_file.Text.Length > max_lenght) max_lenght = item_file.Text.Length;
            }
            max_width = max_lenght * (int) listView_card.Font.Size + 32;
            if (max_width < 100)
            {
                max_width = 100;
            }
            listView_card.Columns[0].Width = max_width;
            if (listView_card.Items.Count == 0 & !SKData.Smartcard.ReadOnly)
            {
                button_addfile.Enabled = true;
                ToolTip tip = new ToolTip();
                tip.IsBalloon = true;
                tip.Show(string.Empty, button_addfile, 0);
                tip.ToolTipTitle = Translator.Translate(MessagesStrings.filenofilesfound);
                tip.Show(Translator.Translate(MessagesStrings.filetipaddfile), button_addfile, button_addfile.Left,
                    button_addfile.Top, 3000);
            }
            else
            {
                button_addfile.Enabled = false;
            }
            SetAction(string.Format(Translator.Translate(MessagesStrings.filestatus), SKData.CardUsed, SafeKeeper.Dir.File.DirSize));
            SetProgress(SKData.CardUsed, SafeKeeper.Dir.File.DirSize);
        }

        /// <summary>
        /// Shows directory slot 1, the certificate slot, as at most one large icon with tag 1. Add
        /// is allowed only while that slot is empty and the card is writable.
        /// </summary>
        private void ShowCertificates()
        {
            ListViewItem item_certificate;
            int max_lenght = 0, max_width;
            label_view.Text = NameNormalizer.Normalize(Translator.Translate(MessagesStrings.certificates));
            button_delete.Enabled = false;
            listView_card.MultiSelect = false;
            listView_card.Columns.Clear();
            ColumnHeader header = new ColumnHeader();
            header.Text = Translator.Translate(MessagesStrings.name);
            listView_card.Columns.Add(header);
            listView_card.Items.Clear();
            listView_card.View = View.LargeIcon;
            if (!string.IsNullOrEmpty(SKData.Smartcard.Directory[1]))
            {
                item_certificate = new ListViewItem(SKData.Smartcard.Directory[1], 1);
                item_certificate.Tag = 1;
                listView_card.Items.Add(item_certificate);
                if (item_certificate.Text.Length > max_lenght) max_lenght = item_certificate.Text.Length;
            }
            max_width = max_lenght * (int) listView_card.Font.Size + 32;
            if (max_width < 100)
            {
                max_width = 100;
            }
            listView_card.Columns[0].Width = max_width;
            if (listView_card.Items.Count == 0 & !SKData.Smartcard.ReadOnly)
            {
                button_addfile.Enabled = true;
                ToolTip tip = new ToolTip();
                tip.IsBalloon = true;
                tip.Show(string.Empty, button_addfile, 0);
                tip.ToolTipTitle = Translator.Translate(MessagesStrings.filenofilesfound);
                tip.Show(Translator.Translate(MessagesStrings.filetipaddfile), button_addfile, button_addfile.Left,
                    button_addfile.Top, 3000);
            }
            else
            {
                button_addfile.Enabled = false;
            }
            // Reuses the book status text with a capacity of one, so the counts are 0, 1, 1 when
            // empty and 1, 1, 0 when filled.
            SetAction(string.Format(Translator.Translate(MessagesStrings.bookstatus), listView_card.Items.Count, 1, 1 - listView_card.Items.Count));
            SetProgress(listView_card.Items.Count, 1);
        }

        /// <summary>
        /// Reads the certificate in slot index and adds it to the current user's personal store.
        /// Its thumbprint is recorded so RemoveCertificates can take it out when the card is reset.
        /// Expired certificates and ones already in the store are reported and not added; an empty
        /// read or any exception ends in the read-certificate error.
        /// </summary>
        private void InstallCertificate(byte index)
        {
            CultureInfo culture;
            DateTimeFormatInfo dateTimeFormat;
            X509Store certificate_store;
            X509Certificate2 certificate;
            byte[] payLoad_file = SKData.Smartcard.FileRead(index);
            if (payLoad_file.Length > 0)
            {
                try
                {
                    // On Windows major version 6 and later, the data is loaded with an empty
                    // password and user, persisted key storage flags; older systems use the plain
                    // constructor.
                    if (Environment.OSVersion.Version.Major >= 6)
                    {
                        certificate = new X509Certificate2(payLoad_file, string.Empty,
                            X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.PersistKeySet);
                    }
                    else
                    {
                        certificate = new X509Certificate2(payLoad_file);
                    }
                    // The expiration string is parsed with the current culture and compared with
                    // local time.
                    if (Convert.ToDateTime(certificate.GetExpirationDateString()) < DateTime.Now)
                    {
                        culture = CultureInfo.CurrentCulture;
                        dateTimeFormat = (DateTimeFormatInfo) culture.DateTimeFormat.Clone();
                        MessageBox.Show(Translator.Translate(MessagesStrings.certificateexpired) + string.Format(dateTimeFormat, certificate.GetExpirationDateString(), new object[0]),
                            Translator.Translate(MessagesStrings.warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    certificate_store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    certificate_store.Open(OpenFlags.ReadWrite);
                    // Contains finds an equal certificate already in the store; then no thumbprint
                    // is recorded, so reset will not remove that existing entry.
                    if (certificate_store.Certificates.Contains(certificate))
                    {
                        MessageBox.Show(Translator.Translate(MessagesStrings.certificateexists), Translator.Translate(MessagesStrings.warning),
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        certificate_store.Add(certificate);
                        ThumbPrint.Add(certificate.Thumbprint);
                        MessageBox.Show(Translator.Translate(MessagesStrings.certificateadded) + Environment.NewLine + SafeKeeper.Dir.File.ResizeCertName(certificate.SubjectName.Name),
                            Translator.Translate(MessagesStrings.import), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    certificate_store.Close();
                    // Releases this in-memory certificate object; the copy added to the store
                    // stays.
                    certificate.Reset();
                }
                catch (Exception x)
                {
                    SKData.Logger.LogError(MethodBase.GetCurrentMethod().Name + LocalizedTextIndex.aeh<string>(1872067160u, 4586263258742404195ul) + x.Message);
                    StackTrace trace = new StackTrace(x);
                    SKData.Logger.LogError(trace.ToString());
                    MessageBox.Show(Translator.Translate(MessagesStrings.errorreadingcertificate), Translator.Translate(MessagesStrings.error),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                return;
            }
            MessageBox.Show(Translator.Translate(MessagesStrings.errorreadingcertificate), Translator.Translate(MessagesStrings.error),
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Deletes each recorded certificate from the personal store and clears the list. A
        /// thumbprint with no match makes indexing [0] throw, and the empty catch skips it, so one
        /// missing entry does not stop the others.
        /// </summary>
        private void RemoveCertificates()
        {
            X509Store certificate_store;
            if (ThumbPrint.Count == 0) return;
            certificate_store = new X509Store(StoreName.My);
            certificate_store.Open(OpenFlags.ReadWrite);
            foreach (var thumbprint in ThumbPrint)
            {
                try
                {
                    X509Certificate2 search_cer = certificate_store.Certificates
                        .Find(X509FindType.FindByThumbprint, thumbprint, false)[0];
                    if (search_cer != null)
                    {
                        certificate_store.Remove(search_cer);
                    }
                }
                catch
                {
                }
            }
            ThumbPrint.Clear();
            certificate_store.Close();
        }

        /// <summary>
        /// Lists readers through a new Card and registers the insert and extract callbacks with
        /// SKData for each reader. When no reader is found it warns and returns false. The status
        /// shows the reader count, which is the final loop counter: readerList.Length, or 0 when
        /// none were found. A count other than 1 gets the plural suffix.
        /// </summary>
        private bool DetectReaders()
        {
            bool readers_found;
            int i;
            Card card;
            string[] readerList;
            label_status.Visible = MethodBase.GetCurrentMethod().Name != ErrorTextCatalog.aem<string>(1415391807u, 4975892560944746967ul);
            SKData.Logger.LogDebug(MethodBase.GetCurrentMethod().Name + LocalizedStringLookup.aer<string>(1858491281u, 2871529649959734710ul));
            readers_found = true;
            i = 0;
            card = new Card();
            readerList = card.CardBase.ListReaders();
            if (readerList == null || readerList.Length == 0)
            {
                SKData.Logger.LogDebug(MethodBase.GetCurrentMethod().Name + ErrorTextCatalog.aem<string>(257107369u, 4300601183867870252ul));
                MessageBox.Show(Translator.Translate(MessagesStrings.noreaders), Translator.Translate(MessagesStrings.warning),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                readers_found = false;
            }
            else
            {
                for (i = 0; i < readerList.Length; i++)
                {
                    if (SKData.ReaderDetected(readerList[i], new SKData.CardInserted(OnCardInserted), new SKData.CardExtracted(OnCardExtracted)) > 0)
                    {
                        SKData.Logger.LogDebug(MethodBase.GetCurrentMethod().Name + HintReader.aen<string>(1609956016u, 12141027856476337656ul) + readerList[i]);
                    }
                }
            }
            SetAction(string.Format(Translator.Translate(MessagesStrings.readersdetected), i, i == 1 ? "" : ErrorTextCatalog.뇝ꢥ꼪컻ಒ轉៑㫀<string>(2068752054u, 16066403753997400200ul)));
            return readers_found;
        }

        /// <summary>
        /// Can be called from any thread; off the UI thread it re-invokes itself through Invoke
        /// with the same text.
        /// </summary>
        public void SetStatus(string status)
        {
            if (this.toolStripStatusMain.Owner.InvokeRequired)
            {
                this.Invoke(
                    new StatusHandler(SetStatus), status);
            }
            else
            {
                this.toolStripStatusMain.Text = status;
            }
        }

        public void SetAction(string action)
        {
            if (this.toolStripStatusAction.Owner.InvokeRequired)
            {
                this.Invoke(
                    new ActionHandler(SetAction), action);
            }
            else
            {
                this.toolStripStatusAction.Text = action;
            }
        }

        /// <summary>
        /// Value is set to 0 before Maximum changes and is then set against the new Maximum. value
        /// must stay between 0 and total, because the ProgressBar Value setter throws outside that
        /// range. Update repaints at once, which matters during the hourglass waits.
        /// </summary>
        public void SetProgress(int value, int total)
        {
            toolStripProgressStatus.Value = 0;
            toolStripProgressStatus.Maximum = total;
            toolStripProgressStatus.Value = value;
            this.Update();
        }

        /// <summary>
        /// True only when the service reports Running. Stopped, stopping, paused and other
        /// non-starting states return false. While it is StartPending the method sleeps one second
        /// and checks again, taking one unit of MAX_SERVICE_PETITIONS each time. Starting from 10,
        /// the tenth pending check brings it to 0 and returns false after nine waits.
        /// </summary>
        private bool SmartCardServiceRunning()
        {
            ServiceController service = new ServiceController(LocalizedStringLookup.aeq<string>(1608714167u, 7862692430709835199ul));
            if (service.Status == ServiceControllerStatus.Running)
            {
                return true;
            }
            if (service.Status == ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending ||
                service.Status == ServiceControllerStatus.Paused)
            {
                return false;
            }
            if (service.Status != ServiceControllerStatus.StartPending)
            {
                return false;
            }
            MAX_SERVICE_PETITIONS--;
            if (MAX_SERVICE_PETITIONS <= 0)
            {
                return false;
            }
            Thread.Sleep(1000);
            return SmartCardServiceRunning();
        }

        /// <summary>
        /// Reader callback for card removal. It closes the open forms whose name matches the test
        /// below, starting at index 1 so the first open form is skipped, each through its own
        /// Invoke. Then it runs CardRemoved (ResetCard) on the UI thread, but only when called from
        /// another thread.
        /// </summary>
        private void OnCardExtracted()
        {
            FormCollection forms = Application.OpenForms;
            if (forms != null && forms.Count > 0)
            {
                for (int index = 1; index < forms.Count; index++)
                {
                    if (forms[index] != null && !forms[index].IsDisposed &&
                        (forms[index].Name == LocalizedTextSource.aej<string>(723774997u, 1145854639721636303ul) &
                         forms[index].Name != ChannelTextReader.aeu<string>(1624899771u, 11165642315164923063ul)))
                    {
                        forms[index].Invoke(new MethodInvoker(forms[index].Close));
                    }
                }
            }
            if (this.InvokeRequired)
            {
                this.Invoke(CardRemoved);
            }
        }

        /// <summary>
        /// Clears all card-dependent state when the card leaves or the form closes. Installed
        /// certificates are removed, FS_Version is set to 0, and Status is set to Error;
        /// button_tools_Click checks Status to skip reloading. The list and labels are emptied,
        /// matching secondary forms are closed, and the buttons are disabled before the beep and
        /// removal notice.
        /// </summary>
        private void ResetCard()
        {
            FormCollection forms;
            using (var hourGlass = new HourGlass())
            {
                RemoveCertificates();
                SKData.FS_Version = 0;
                SKData.Smartcard.Status = CardStatus.Error;
                listView_card.Clear();
                label_view.Text = string.Empty;
                toolStripStatusAction.Text = string.Empty;
                forms = Application.OpenForms;
                if (forms != null && forms.Count > 0)
                {
                    for (int index = 1; index < forms.Count; index++)
                    {
                        if (forms[index] != null && !forms[index].IsDisposed &&
                            forms[index].Name == LocalizedTextSource.aei<string>(1316173845u, 13409706934148341173ul))
                        {
                            forms[index].Close();
                        }
                    }
                }
                ControlButtons(false);
                System.Media.SystemSounds.Beep.Play();
                Notify(LocalizedStringLookup.aer<string>(481282642u, 5652888536393165456ul), Translator.Translate(MessagesStrings.cardremoved), 500);
                SetStatus(Translator.Translate(MessagesStrings.cardremoved));
            }
        }

        /// <summary>
        /// Reader callback for insertion: runs CardDetected (LoadCard) on the UI thread when called
        /// from another thread; PIN prompts and list updates need the UI thread.
        /// </summary>
        private void OnCardInserted()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(CardDetected);
            }
        }

        /// <summary>
        /// Shows an information balloon from the tray icon; time is passed to ShowBalloonTip as
        /// milliseconds.
        /// </summary>
        public void Notify(string title, string content, int time = 500)
        {
            notifyIcon.BalloonTipText = content;
            notifyIcon.BalloonTipTitle = title;
            notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            notifyIcon.ShowBalloonTip(time);
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            DoubleClikNotify();
        }

        /// <summary>
        /// Tray Exit: marks a real exit and allows visibility, showing the form first if it has
        /// never been shown, then closes through OnFormClosing.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            exiting = true;
            AllowVisible = true;
            if (!window_shown)
            {
                this.Show();
            }
            this.Close();
        }

        private void showToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoubleClikNotify();
        }

        /// <summary>
        /// Restores the window from the tray: AllowVisible lets SetVisibleCore really show it,
        /// SetForegroundWindow brings it to the front, and Normal undoes a minimize. Normal also
        /// causes ManageWindowState to save the position.
        /// </summary>
        private void DoubleClikNotify()
        {
            AllowVisible = true;
            window_shown = true;
            this.Activate();
            this.Show();
            SetForegroundWindow(this.Handle);
            this.WindowState = FormWindowState.Normal;
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowSettings();
        }

        /// <summary>
        /// Disposes the designer container, which owns the image lists, tray icon and context menu
        /// created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer setup. Every card button except Exit, Help, Settings and the hidden reserved
        /// one starts disabled until ControlButtons enables it. The list accepts drops and wires
        /// the drag, key, mouse and activate handlers, the tray icon is visible with the Show,
        /// Settings and Exit menu, and FormClosing and Shown are hooked to this form's handlers.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            splitContainer = new SplitContainer();
            button_certificates = new Button();
            button_exit = new Button();
            button_reserved = new Button();
            button_tools = new Button();
            button_files = new Button();
            button_books = new Button();
            button_help = new Button();
            button_settings = new Button();
            button_delete = new Button();
            button_addfile = new Button();
            label_view = new Label();
            label_status = new Label();
            listView_card = new ListView();
            imageBig = new ImageList(components);
            imageList = new ImageList(components);
            statusStripMain = new StatusStrip();
            toolStripStatusMain = new ToolStripStatusLabel();
            toolStripProgressStatus = new ToolStripProgressBar();
            toolStripStatusAction = new ToolStripStatusLabel();
            toolStripStatusDate = new ToolStripStatusLabel();
            notifyIcon = new NotifyIcon(components);
            contextMenuStrip = new ContextMenuStrip(components);
            showToolStripMenuItem = new ToolStripMenuItem();
            settingsToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparatorTray = new ToolStripSeparator();
            exitToolStripMenuItem = new ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(splitContainer)).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            statusStripMain.SuspendLayout();
            contextMenuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer
            // 
            splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainer.IsSplitterFixed = true;
            splitContainer.Location = new System.Drawing.Point(0, 0);
            splitContainer.Name = ErrorTextCatalog.ael<string>(1991790621u, 15460299517588282228ul);
            splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            splitContainer.Panel1.Controls.Add(button_certificates);
            splitContainer.Panel1.Controls.Add(button_exit);
            splitContainer.Panel1.Controls.Add(button_reserved);
            splitContainer.Panel1.Controls.Add(button_tools);
            splitContainer.Panel1.Controls.Add(button_files);
            splitContainer.Panel1.Controls.Add(button_books);
            splitContainer.Panel1.Controls.Add(button_help);
            splitContainer.Panel1.Controls.Add(button_settings);
            splitContainer.Panel1.Controls.Add(button_delete);
            splitContainer.Panel1.Controls.Add(button_addfile);
            splitContainer.Panel1MinSize = 56;
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.Controls.Add(label_view);
            splitContainer.Panel2.Controls.Add(label_status);
            splitContainer.Panel2.Controls.Add(listView_card);
            splitContainer.Panel2.Controls.Add(statusStripMain);
            splitContainer.Panel2MinSize = 50;
            splitContainer.Size = new System.Drawing.Size(618, 515);
            splitContainer.SplitterDistance = 56;
            splitContainer.TabIndex = 0;
            // 
            // button_certificates
            // 
            button_certificates.Enabled = false;
            button_certificates.Font = new System.Drawing.Font(LocalizedStringLookup.aer<string>(1682280044u, 12328945158914138996ul), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            button_certificates.Image = Resources.files;
            button_certificates.Location = new System.Drawing.Point(281, 3);
            button_certificates.Name = HintReader.괷西羅댥ක끸왚ㄫ<string>(1630378191u, 11837024421980744254ul);
            button_certificates.Size = new System.Drawing.Size(48, 48);
            button_certificates.TabIndex = 58;
            button_certificates.Text = LocalizedTextSource.aek<string>(386990002u, 2642506329125175673ul);
            button_certificates.UseVisualStyleBackColor = true;
            button_certificates.Click += new System.EventHandler(button_certificates_Click);
            // 
            // button_exit
            // 
            button_exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            button_exit.Image = Resources.exit;
            button_exit.Location = new System.Drawing.Point(551, 3);
            button_exit.Name = LocalizedStringLookup.aer<string>(668742160u, 15808072932108478741ul);
            button_exit.Size = new System.Drawing.Size(48, 48);
            button_exit.TabIndex = 57;
            button_exit.UseVisualStyleBackColor = true;
            button_exit.Click += new System.EventHandler(button_exit_Click);
            // 
            // button_reserved
            // 
            button_reserved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            button_reserved.Image = Resources.reserved;
            button_reserved.Location = new System.Drawing.Point(391, 3);
            button_reserved.Name = LocalizedTextSource.aek<string>(586201107u, 4148916089619058029ul);
            button_reserved.Size = new System.Drawing.Size(46, 48);
            button_reserved.TabIndex = 1;
            button_reserved.UseVisualStyleBackColor = true;
            button_reserved.Visible = false;
            // 
            // button_tools
            // 
            button_tools.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            button_tools.Enabled = false;
            button_tools.Image = Resources.tools;
            button_tools.Location = new System.Drawing.Point(337, 3);
            button_tools.Name = ErrorTextCatalog.ael<string>(610911547u, 14044474511618907249ul);
            button_tools.Size = new System.Drawing.Size(48, 48);
            button_tools.TabIndex = 56;
            button_tools.UseVisualStyleBackColor = true;
            button_tools.Click += new System.EventHandler(button_tools_Click);
            // 
            // button_files
            // 
            button_files.Enabled = false;
            button_files.Image = Resources.files;
            button_files.Location = new System.Drawing.Point(227, 3);
            button_files.Name = CaptionReader.aeo<string>(697432567u, 2092073876603403168ul);
            button_files.Size = new System.Drawing.Size(48, 48);
            button_files.TabIndex = 55;
            button_files.UseVisualStyleBackColor = true;
            button_files.Click += new System.EventHandler(button_files_Click);
            // 
            // button_books
            // 
            button_books.Enabled = false;
            button_books.Image = Resources.books;
            button_books.Location = new System.Drawing.Point(173, 3);
            button_books.Name = ChannelTextReader.aet<string>(1423735690u, 11526210603208465797ul);
            button_books.Size = new System.Drawing.Size(48, 48);
            button_books.TabIndex = 54;
            button_books.UseVisualStyleBackColor = true;
            button_books.Click += new System.EventHandler(button_books_Click);
            // 
            // button_help
            // 
            button_help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            button_help.Image = Resources.help;
            button_help.Location = new System.Drawing.Point(497, 3);
            button_help.Name = ChannelTextReader.aes<string>(347731416u, 6986214426977370834ul);
            button_help.Size = new System.Drawing.Size(48, 48);
            button_help.TabIndex = 53;
            button_help.UseVisualStyleBackColor = true;
            button_help.Click += new System.EventHandler(button_help_Click);
            // 
            // button_settings
            // 
            button_settings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            button_settings.Image = Resources.settings;
            button_settings.Location = new System.Drawing.Point(443, 3);
            button_settings.Name = ErrorTextCatalog.ael<string>(631542608u, 16096859044263230071ul);
            button_settings.Size = new System.Drawing.Size(48, 48);
            button_settings.TabIndex = 52;
            button_settings.UseVisualStyleBackColor = true;
            button_settings.Click += new System.EventHandler(button_settings_Click);
            // 
            // button_delete
            // 
            button_delete.Enabled = false;
            button_delete.Image = Resources.delete;
            button_delete.Location = new System.Drawing.Point(66, 3);
            button_delete.Name = LocalizedStringLookup.aep<string>(1044414528u, 15892897782069988242ul);
            button_delete.Size = new System.Drawing.Size(48, 48);
            button_delete.TabIndex = 3;
            button_delete.UseVisualStyleBackColor = true;
            button_delete.Click += new System.EventHandler(button_delete_Click);
            // 
            // button_addfile
            // 
            button_addfile.Enabled = false;
            button_addfile.Image = Resources.add;
            button_addfile.Location = new System.Drawing.Point(12, 3);
            button_addfile.Name = LocalizedStringLookup.aep<string>(1627651182u, 9936419093904296937ul);
            button_addfile.Size = new System.Drawing.Size(48, 48);
            button_addfile.TabIndex = 0;
            button_addfile.UseVisualStyleBackColor = true;
            button_addfile.Click += new System.EventHandler(button_addfile_Click);
            // 
            // label_view
            // 
            label_view.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            label_view.BackColor = System.Drawing.Color.Transparent;
            label_view.Font = new System.Drawing.Font(ChannelTextReader.aes<string>(1869833904u, 10509520549459141123ul), 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label_view.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(160)))), ((int)(((byte)(233)))));
            label_view.Location = new System.Drawing.Point(449, 408);
            label_view.Name = LocalizedTextIndex.aeh<string>(2089774691u, 17244342417551109874ul);
            label_view.RightToLeft = System.Windows.Forms.RightToLeft.No;
            label_view.Size = new System.Drawing.Size(166, 25);
            label_view.TabIndex = 5;
            label_view.Text = LocalizedStringLookup.aep<string>(494158341u, 10421803071739007728ul);
            label_view.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label_status
            // 
            label_status.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            label_status.BackColor = System.Drawing.Color.Transparent;
            label_status.Font = new System.Drawing.Font(ChannelTextReader.aes<string>(1908690692u, 1921637335860562171ul), 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label_status.ForeColor = System.Drawing.Color.Red;
            label_status.Location = new System.Drawing.Point(3, 408);
            label_status.Name = LocalizedStringLookup.aep<string>(1307743458u, 3592244744113924259ul);
            label_status.RightToLeft = System.Windows.Forms.RightToLeft.No;
            label_status.Size = new System.Drawing.Size(357, 25);
            label_status.TabIndex = 6;
            label_status.Text = LocalizedTextSource.aej<string>(1319063891u, 1267562511397196674ul);
            label_status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label_status.Visible = false;
            // 
            // listView_card
            // 
            listView_card.AllowDrop = true;
            listView_card.BackgroundImage = Resources.background;
            listView_card.BackgroundImageTiled = true;
            listView_card.Dock = System.Windows.Forms.DockStyle.Fill;
            listView_card.LargeImageList = imageBig;
            listView_card.Location = new System.Drawing.Point(0, 0);
            listView_card.MultiSelect = false;
            listView_card.Name = LocalizedTextSource.aek<string>(1556186365u, 4018551195554872206ul);
            listView_card.Size = new System.Drawing.Size(618, 433);
            listView_card.SmallImageList = imageList;
            listView_card.Sorting = System.Windows.Forms.SortOrder.Ascending;
            listView_card.TabIndex = 0;
            listView_card.UseCompatibleStateImageBehavior = false;
            listView_card.View = System.Windows.Forms.View.Details;
            listView_card.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(listView_card_ItemDrag);
            listView_card.DragDrop += new System.Windows.Forms.DragEventHandler(listView_card_DragDrop);
            listView_card.DragEnter += new System.Windows.Forms.DragEventHandler(listView_card_DragEnter);
            listView_card.ItemActivate += new System.EventHandler(listView_card_ItemActivate);
            listView_card.KeyDown += new System.Windows.Forms.KeyEventHandler(listView_card_KeyDown);
            listView_card.MouseUp += new System.Windows.Forms.MouseEventHandler(listView_card_MouseUp);
            // 
            // imageBig
            // 
            imageBig.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(LocalizedTextIndex.aeg<string>(1214119554u, 13196085797862034490ul))));
            imageBig.TransparentColor = System.Drawing.Color.Transparent;
            imageBig.Images.SetKeyName(0, ChannelTextReader.aeu<string>(1974510562u, 16887296531436635471ul));
            imageBig.Images.SetKeyName(1, ErrorTextCatalog.ael<string>(1467037697u, 7248933008716680149ul));
            // 
            // imageList
            // 
            imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(ChannelTextReader.aet<string>(1910029938u, 13861538941405904124ul))));
            imageList.TransparentColor = System.Drawing.Color.Transparent;
            imageList.Images.SetKeyName(0, ChannelTextReader.aes<string>(973056339u, 14626384174894697443ul));
            imageList.Images.SetKeyName(1, LocalizedStringLookup.aep<string>(199583025u, 5378814327448115892ul));
            // 
            // statusStripMain
            // 
            statusStripMain.Items.AddRange(new ToolStripItem[] {
            toolStripStatusMain,
            toolStripProgressStatus,
            toolStripStatusAction,
            toolStripStatusDate});
            statusStripMain.Location = new System.Drawing.Point(0, 433);
            statusStripMain.Name = LocalizedStringLookup.aep<string>(653283715u, 2473302750997455134ul);
            statusStripMain.Size = new System.Drawing.Size(618, 22);
            statusStripMain.TabIndex = 1;
            statusStripMain.Text = CaptionReader.aeo<string>(1350606548u, 17306687110068865190ul);
            // 
            // toolStripStatusMain
            // 
            toolStripStatusMain.Name = LocalizedTextSource.aei<string>(1752047684u, 5993558538847606896ul);
            toolStripStatusMain.Size = new System.Drawing.Size(26, 17);
            toolStripStatusMain.Text = LocalizedTextIndex.aeh<string>(15460046u, 6542540223040311187ul);
            // 
            // toolStripProgressStatus
            // 
            toolStripProgressStatus.Name = ErrorTextCatalog.ael<string>(1316475377u, 16470441019567358628ul);
            toolStripProgressStatus.Size = new System.Drawing.Size(100, 16);
            // 
            // toolStripStatusAction
            // 
            toolStripStatusAction.Name = LocalizedTextSource.aej<string>(688998523u, 12249571263285645703ul);
            toolStripStatusAction.Size = new System.Drawing.Size(114, 17);
            toolStripStatusAction.Text = CaptionReader.aeo<string>(1254939356u, 5641399725500423297ul);
            // 
            // toolStripStatusDate
            // 
            toolStripStatusDate.Name = ErrorTextCatalog.aem<string>(846231880u, 11500213893616896167ul);
            toolStripStatusDate.Size = new System.Drawing.Size(361, 17);
            toolStripStatusDate.Spring = true;
            toolStripStatusDate.Text = LocalizedStringLookup.aep<string>(1564969122u, 15755804883441595866ul);
            toolStripStatusDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // notifyIcon
            // 
            notifyIcon.ContextMenuStrip = contextMenuStrip;
            notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject(HintReader.괷西羅댥ක끸왚ㄫ<string>(2144682005u, 8409461158571517797ul))));
            notifyIcon.Text = ChannelTextReader.aet<string>(407286134u, 7630951638905769694ul);
            notifyIcon.Visible = true;
            notifyIcon.DoubleClick += new System.EventHandler(notifyIcon_DoubleClick);
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            showToolStripMenuItem,
            settingsToolStripMenuItem,
            toolStripSeparatorTray,
            exitToolStripMenuItem});
            contextMenuStrip.Name = LocalizedTextSource.aek<string>(624812449u, 5316884568157993851ul);
            contextMenuStrip.Size = new System.Drawing.Size(128, 76);
            // 
            // showToolStripMenuItem
            // 
            showToolStripMenuItem.Font = new System.Drawing.Font(HintReader.aen<string>(851873987u, 7002313617123296699ul), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            showToolStripMenuItem.Image = Resources.files;
            showToolStripMenuItem.Name = ErrorTextCatalog.aem<string>(2107213073u, 14049064964823929759ul);
            showToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            showToolStripMenuItem.Text = ChannelTextReader.aeu<string>(1736063031u, 3327900213389482299ul);
            showToolStripMenuItem.Click += new System.EventHandler(showToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            settingsToolStripMenuItem.Image = Resources.tools;
            settingsToolStripMenuItem.Name = LocalizedTextIndex.aeh<string>(919330209u, 10275514027000694054ul);
            settingsToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            settingsToolStripMenuItem.Text = HintReader.aen<string>(35589541u, 3642067184871154275ul);
            settingsToolStripMenuItem.Click += new System.EventHandler(settingsToolStripMenuItem_Click);
            // 
            // toolStripSeparatorTray
            // 
            toolStripSeparatorTray.Name = LocalizedTextSource.aej<string>(750292170u, 7998008470108776291ul);
            toolStripSeparatorTray.Size = new System.Drawing.Size(124, 6);
            // 
            // exitToolStripMenuItem
            // 
            exitToolStripMenuItem.Image = Resources.delete;
            exitToolStripMenuItem.Name = ChannelTextReader.aeu<string>(424683959u, 15552769137589970951ul);
            exitToolStripMenuItem.Size = new System.Drawing.Size(127, 22);
            exitToolStripMenuItem.Text = HintReader.괷西羅댥ක끸왚ㄫ<string>(1815209452u, 1079325974455569630ul);
            exitToolStripMenuItem.Click += new System.EventHandler(exitToolStripMenuItem_Click);
            // 
            // FormMain
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(618, 515);
            Controls.Add(splitContainer);
            Icon = ((System.Drawing.Icon)(resources.GetObject(LocalizedStringLookup.aep<string>(368451608u, 13522590510761095388ul))));
            MinimumSize = new System.Drawing.Size(634, 200);
            Name = LocalizedTextSource.aek<string>(1400896803u, 12821039903461102387ul);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = LocalizedStringLookup.aeq<string>(1550970554u, 7961854429185753061ul);
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(OnFormClosing);
            Shown += new System.EventHandler(FormMain_Shown);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer)).EndInit();
            splitContainer.ResumeLayout(false);
            statusStripMain.ResumeLayout(false);
            statusStripMain.PerformLayout();
            contextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
