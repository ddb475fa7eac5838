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
            App.AddRecord(main, "mail");
            TestCard.Remove();
            App.WaitFor(() => CardRemoved(main), "card removed");

            Dialogs.Answer(Dialogs.Pin("1111"), Dialogs.Click("OK"), Dialogs.Pin("1234"));
            TestCard.Insert();
            App.WaitFor(() => App.Items(main).SequenceEqual(new[] { "mail" }), "book read");
            Assert.Contains(Dialogs.Seen, seen => seen.EndsWith("Authentication failed" + Environment.NewLine + "Retries 2"));
            Assert.True(App.Control<Button>(main, "button_addfile").Enabled);
        });
    }

    [Fact]
    public void BlockedPinLeavesOnlyTheToolsButton()
    {
        App.Run(() =>
        {
            TestCard.Insert();
            FormMain main = App.Start(Dialogs.Pin("1111"), Dialogs.Click("OK"), Dialogs.Pin("1111"), Dialogs.Click("OK"), Dialogs.Pin("1111"), Dialogs.Click("OK"));
            Assert.Equal("Warning: PIN has been blocked.", Dialogs.Seen.Last());
            Assert.True(App.Control<Button>(main, "button_tools").Enabled);
            Assert.False(App.Control<Button>(main, "button_books").Enabled);
        });
    }

    [Fact]
    public void RecordAddedWithANameThenEdited()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            Dialogs.Answer(Dialogs.Fill("tbName", " "), Dialogs.Click("OK"), Dialogs.Fill("tbName", "mail", "tbUser", "ana", "tbPassword", "pw"));
            App.Call(main, "EditBookRecord", (byte)255);
            Assert.Equal("Warning: Can't be empty", Dialogs.Seen[Dialogs.Seen.Count - 2]);
            Assert.Equal(new[] { "mail" }, App.Items(main));

            string shown = null;
            Dialogs.Answer(dialog =>
            {
                TextBox password = App.Control<TextBox>(dialog, "tbPassword");
                shown = App.Control<TextBox>(dialog, "tbUser").Text + " " + password.Text + " " + password.UseSystemPasswordChar;
                Dialogs.Fill("tbPassword", "new")(dialog);
            });
            App.Call(main, "EditBookRecord", (byte)0);
            Assert.Equal("ana pw True", shown);
            Assert.Equal("new", SKData.Smartcard.ReadCardBookData()[0].Password);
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
            foreach (ListViewItem item in App.Control<ListView>(main, "listView_card").Items) item.Selected = true;

            Dialogs.Answer(Dialogs.Click("Yes"));
            App.Call(main, "button_delete_Click", null, EventArgs.Empty);
            Assert.Empty(App.Items(main));
            Assert.All(SKData.Smartcard.ReadCardBookData(), Assert.Null);
        });
    }

    [Fact]
    public void FileFittingItsSlotIsUploadedAndExtracted()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            App.Call(main, "button_files_Click", null, EventArgs.Empty);
            string big = Path.Combine(App.Folder, "big.bin");
            File.WriteAllBytes(big, new byte[Dir.File.DirSize / Dir.File.DirFiles + 1]);
            Dialogs.Answer(Dialogs.Click("OK"));
            App.Call(main, "UploadFile", big, false);
            Assert.StartsWith("SafeKeeper error: error in file size", Dialogs.Seen.Last());
            Assert.Empty(App.Items(main));

            string note = Path.Combine(App.Folder, "note.txt");
            File.WriteAllText(note, "the door code is 0000");
            App.Call(main, "UploadFile", note, false);
            Assert.Equal(new[] { "note.txt" }, App.Items(main));

            string saved = Path.Combine(App.Folder, "saved.txt");
            File.Delete(saved);
            Dialogs.Answer(Dialogs.File(saved));
            App.Call(main, "DownloadFile", (byte)0);
            Assert.Equal("the door code is 0000", File.ReadAllText(saved));
        });
    }

    [Fact]
    public void CertificateInstalledWhileTheCardIsIn()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            App.Call(main, "button_certificates_Click", null, EventArgs.Empty);
            string path = Path.Combine(App.Folder, "test.cer");
            File.WriteAllBytes(path, Convert.FromBase64String(Certificate));
            App.Call(main, "UploadFile", path, true);
            Assert.Equal(new[] { "CN=SafeKeeper Test" }, App.Items(main));

            string thumbprint = new X509Certificate2(path).Thumbprint;
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            Dialogs.Answer(Dialogs.Click("OK"));
            App.Call(main, "InstallCertificate", (byte)1);
            store.Open(OpenFlags.ReadOnly);
            Assert.Single(store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false));
            store.Close();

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
            AppSettings.Default.CloseMinimize = true;
            FormMain main = App.Start();
            main.Close();
            App.WaitFor(() => !main.Visible, "closed to the tray");
            App.Call(main, "showToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.True(main.Visible);

            AppSettings.Default.ConfirmExit = true;
            Dialogs.Answer(Dialogs.Click("No"));
            App.Call(main, "exitToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.False(main.IsDisposed);
            Dialogs.Answer(Dialogs.Click("Yes"));
            App.Call(main, "exitToolStripMenuItem_Click", null, EventArgs.Empty);
            App.WaitFor(() => main.IsDisposed, "program ended");
        });
    }
}
