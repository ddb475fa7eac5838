/*
 * Drives the main window as a user would, each test inside App.Run with a new card file opened
 * with PIN 1234. Clicks, selections and list events go through App's helpers. Modal dialogs are
 * answered in order by the Dialogs queue, which must be filled before the click that opens them.
 * Assertions read the list, the status bar and the view label, and some go straight to
 * SKData.Smartcard to see what reached the card. The card is taken out and put back by moving its
 * file, and App.WaitFor waits for the window to react.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using SafeKeeper;
using Dir = SafeKeeper.Dir;
using Xunit;

public class MainWindowTests
{
    private const string Certificate = "MIICEjCCAXugAwIBAgIUA3HipqxQJXDSAkvnriDHU+VWh5YwDQYJKoZIhvcNAQELBQAwGjEYMBYGA1UEAwwPU2FmZUtlZXBlciBUZXN0MCAXDTI2MTIxMDE1MDMyOFoYDzIxMjYxMTE2MTUwMzI4WjAaMRgwFgYDVQQDDA9TYWZlS2VlcGVyIFRlc3QwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBAM2F0XbOVUjI7HZQ2sCZ6BF9/2SuqLMZXZ2KjNVq0rFZfYdepj5c6c970Kw3HJ8rgpqBTLyqcWSMkIyCmkXAI0j9JsM/RiqvFcRlpjC794WKoVnu2fNzwVs6pDJ6dUGt6TB/9UayNaJX5AYuSyH5fQNOCxMMmP3t2zC+CqgBWN/1AgMBAAGjUzBRMB0GA1UdDgQWBBTStTIi8CIU5tL9jLx07ULcc3BS6DAfBgNVHSMEGDAWgBTStTIi8CIU5tL9jLx07ULcc3BS6DAPBgNVHRMBAf8EBTADAQH/MA0GCSqGSIb3DQEBCwUAA4GBAMsfxia82DHfF3yGo1Jk0+Z50eIV+G7/w5BD2eo/mU4uwHpe+Gct/VwV5lCbs2HEze2ixQzzKju1alGY3UExgUmZPbsMszSH2BTTc+Fu9rBOVR6JJLpTWC4wnR1MDJ4qAflGVK/T05ZfN0r07dqaMSFuZ0Cm7U67RIr1aGLJnDfI";

    /// <summary>
    /// Both must hold: the list is emptied and the books button is disabled.
    /// </summary>
    private static bool CardRemoved(FormMain main)
    {
        return App.Items(main).Length == 0 && !App.Control<Button>(main, "button_books").Enabled;
    }

    [Fact]
    public void InsertedCardAsksThePinAndFillsTheBook()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            // A card started from an empty file reports version 4.
            Assert.Equal(4, SKData.FS_Version);
            App.AddRecord(main, "mail");
            // One record added fills 1 of the book's 50 slots.
            Assert.Equal("Your code book holds 1 of 50 entries, 49 free.", App.Status(main, "toolStripStatusAction"));
            TestCard.Remove();
            App.WaitFor(() => CardRemoved(main), "card removed");

            // Queued before the insertion: a wrong PIN, the OK on the error it raises, then the
            // right PIN. The error text shows 2 retries left after one failure.
            Dialogs.Answer(Dialogs.Pin("1111"), Dialogs.Click("OK"), Dialogs.Pin("1234"));
            TestCard.Insert();
            App.WaitFor(() => App.Items(main).SequenceEqual(new[] { "mail" }), "book read");
            Assert.Contains(Dialogs.Seen, seen => seen.EndsWith("Authentication failed" + Environment.NewLine + "Retries 2"));
            Assert.True(App.Control<Button>(main, "button_addfile").Enabled);
            Assert.True(App.Control<Button>(main, "button_certificates").Enabled);
        });
    }

    [Fact]
    public void RecordAddedWithANameThenEdited()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            // A blank name is refused with a warning. After its OK the record dialog is answered
            // again, which the queue allows because another dialog was answered in between.
            Dialogs.Answer(Dialogs.Fill("tbName", " "), Dialogs.Click("OK"), Dialogs.Fill("tbName", "mail", "tbUser", "ana", "tbPassword", "pw"));
            App.Click(main, "button_addfile");
            // Seen ends with the record dialog's second showing, so the warning is second from
            // last.
            Assert.Equal("Warning: Can't be empty", Dialogs.Seen[Dialogs.Seen.Count - 2]);
            Assert.Equal(new[] { "mail" }, App.Items(main));

            string shown = null;
            // Reads what the edit dialog shows, then changes only the password.
            Dialogs.Answer(dialog =>
            {
                TextBox password = App.Control<TextBox>(dialog, "tbPassword");
                shown = App.Control<TextBox>(dialog, "tbUser").Text + " " + password.Text + " " + password.UseSystemPasswordChar;
                Dialogs.Fill("tbPassword", "new")(dialog);
            });
            App.Activate(main);
            // The stored user and password are shown, with the password box masked.
            Assert.Equal("ana pw True", shown);
            // The edit reaches the card: slot 0 holds the new password.
            Assert.Equal("new", SKData.Smartcard.ReadCardBookData()[0].Password);

            // the card taken out while the record is open closes it, from the window's thread
            Control.CheckForIllegalCrossThreadCalls = true;
            // The card is removed while the record dialog is open; with cross-thread checks on,
            // closing that dialog from a thread other than the window's would throw.
            Dialogs.Answer(dialog => TestCard.Remove());
            App.Activate(main);
            App.WaitFor(() => CardRemoved(main), "record closed, card removed");
        });
    }

    [Fact]
    public void SelectedRecordsAreDeletedAfterConfirmation()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            App.AddRecord(main, "mail");
            App.AddRecord(main, "bank");
            App.Select(main, 0, 1);

            // Declining the confirmation keeps both records.
            Dialogs.Answer(Dialogs.Click("No"));
            App.Click(main, "button_delete");
            Assert.Equal(2, App.Items(main).Length);
            // Both records are selected again before the second attempt.
            App.Select(main, 0, 1);
            Dialogs.Answer(Dialogs.Click("Yes"));
            App.Click(main, "button_delete");
            Assert.Empty(App.Items(main));
            // Every slot of the book on the card is empty after the deletion.
            Assert.All(SKData.Smartcard.ReadCardBookData(), Assert.Null);
        });
    }

    [Fact]
    public void FileFittingItsSlotIsUploadedExtractedAndDeleted()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            App.Click(main, "button_files");
            Assert.Equal("File", App.View(main));
            string big = Path.Combine(App.Folder, "big.bin");
            // One byte more than an equal share of the directory space, so the upload is refused
            // with a size error and the list stays empty.
            File.WriteAllBytes(big, new byte[Dir.File.DirSize / Dir.File.DirFiles + 1]);
            Dialogs.Answer(Dialogs.File(big), Dialogs.Click("OK"));
            App.Click(main, "button_addfile");
            Assert.StartsWith("SafeKeeper error: error in file size", Dialogs.Seen.Last());
            Assert.Empty(App.Items(main));

            string note = Path.Combine(App.Folder, "note.txt");
            File.WriteAllText(note, "the door code is 0000");
            // A small text file fits and becomes the only item, after which the add button is
            // disabled because the slot is taken.
            Dialogs.Answer(Dialogs.File(note));
            App.Click(main, "button_addfile");
            Assert.Equal(new[] { "note.txt" }, App.Items(main));
            Assert.False(App.Control<Button>(main, "button_addfile").Enabled);

            string saved = Path.Combine(App.Folder, "saved.txt");
            // Activating the file asks first, then opens a save dialog for where to extract it.
            Dialogs.Answer(Dialogs.Click("Yes"), Dialogs.File(saved));
            App.Activate(main);
            Assert.Equal("the door code is 0000", File.ReadAllText(saved));

            // Deleting asks for confirmation. After the reinsertion the file view stays selected,
            // and the file on the card reads back empty.
            Dialogs.Answer(Dialogs.Click("Yes"));
            App.Click(main, "button_delete");
            Assert.Empty(App.Items(main));
            App.Reinsert(main, "1234");
            Assert.Equal("File", App.View(main));
            Assert.Empty(App.Items(main));
            Assert.Empty(SKData.Smartcard.FileRead(Dir.File.DF_File));
            // The books button switches the view back to the passwords.
            App.Click(main, "button_books");
            Assert.Equal("Passwords", App.View(main));
        });
    }

    [Fact]
    public void CertificateInstalledWhileTheCardIsIn()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            App.Click(main, "button_certificates");
            Assert.Equal("Certificates", App.View(main));
            string path = Path.Combine(App.Folder, "test.cer");
            File.WriteAllBytes(path, Convert.FromBase64String(Certificate));
            Dialogs.Answer(Dialogs.File(path));
            App.Click(main, "button_addfile");
            // The certificate is stored on the card and listed under its subject name.
            Assert.Equal(new[] { "CN=SafeKeeper Test" }, App.Items(main));

            string thumbprint = new X509Certificate2(path).Thumbprint;
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // Activating it installs it in the current user's personal store; the message that
            // follows gets an OK.
            Dialogs.Answer(Dialogs.Click("OK"));
            App.Activate(main);
            store.Open(OpenFlags.ReadOnly);
            Assert.Single(store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false));
            store.Close();

            // Taking the card out removes the certificate from that store again.
            TestCard.Remove();
            App.WaitFor(() => CardRemoved(main), "card removed");
            store.Open(OpenFlags.ReadOnly);
            Assert.Empty(store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false));
        });
    }

    [Fact]
    public void TrayKeepsTheProgramUntilExitIsConfirmed()
    {
        App.Run(() =>
        {
            // With CloseMinimize set, closing the window hides it to the tray instead of ending
            // the program.
            AppSettings.Default.CloseMinimize = true;
            FormMain main = App.Start();
            main.Close();
            App.WaitFor(() => !main.Visible, "closed to the tray");
            // The tray menu's Show handler is called directly, by reflection.
            App.Call(main, "showToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.True(main.Visible);

            // With ConfirmExit set, No keeps the window open, and Yes after the tray's Exit ends
            // the program and disposes the form.
            AppSettings.Default.ConfirmExit = true;
            Dialogs.Answer(Dialogs.Click("No"));
            App.Click(main, "button_exit");
            Assert.Equal("Confirm exit.: Do you really want to close SafeKeeper?", Dialogs.Seen.Last());
            Assert.True(main.Visible);
            Dialogs.Answer(Dialogs.Click("Yes"));
            App.Call(main, "exitToolStripMenuItem_Click", null, EventArgs.Empty);
            App.WaitFor(() => main.IsDisposed, "program ended");
        });
    }
}
