/*
 * Checks the card tools dialog opened from the main window, each test inside App.Run with a new
 * card. Each test queues the whole run of answers before the click: the tool's button, the PIN or
 * PUK dialogs, the OK on the resulting message, and btExit when the tools dialog shows again.
 * Results are read from the last dialogs seen, from the main window and from SKData.Smartcard. The
 * tests cover PIN and PUK changes, unblocking, formatting, exporting and importing the book, and
 * read-only mode.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SafeKeeper;
using Dir = SafeKeeper.Dir;
using Xunit;

public class ToolsTests
{
    /// <summary>
    /// The tools dialog opened from the main window and answered.
    /// </summary>
    private static void Tools(FormMain main, params Action<Form>[] answers)
    {
        Dialogs.Answer(answers);
        App.Click(main, "button_tools");
    }

    /// <summary>
    /// Counts from the end of Seen: 1 is the last dialog answered.
    /// </summary>
    private static string Message(int fromEnd)
    {
        return Dialogs.Seen[Dialogs.Seen.Count - fromEnd];
    }

    [Fact]
    public void PinChangedOnlyWhenTheNewPinIsRepeated()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            // Old PIN, new PIN and a different repeat. The tools dialog shows again after the
            // error, so the error is second from last.
            Tools(main, Dialogs.Click("btChangePin"), Dialogs.Pin("1234"), Dialogs.Pin("5678"), Dialogs.Pin("8765"), Dialogs.Click("OK"), Dialogs.Click("btExit"));
            Assert.Equal("SafeKeeper error: No match.", Message(2));
            Tools(main, Dialogs.Click("btChangePin"), Dialogs.Pin("1234"), Dialogs.Pin("5678"), Dialogs.Pin("5678"), Dialogs.Click("OK"), Dialogs.Click("btExit"));
            Assert.Equal("Done: Card PIN changed", Message(2));
            // Reinserting with 5678 shows the card now takes the new PIN.
            App.Reinsert(main, "5678");
        });
    }

    [Fact]
    public void BlockedPinLeavesOnlyTheToolsToUnblockItWithThePuk()
    {
        App.Run(() =>
        {
            TestCard.Insert();
            // Three wrong PINs, each error acknowledged, block the PIN.
            FormMain main = App.Start(Dialogs.Pin("1111"), Dialogs.Click("OK"), Dialogs.Pin("1111"), Dialogs.Click("OK"), Dialogs.Pin("1111"), Dialogs.Click("OK"));
            Assert.Equal("Warning: PIN has been blocked.", Dialogs.Seen.Last());
            Assert.False(App.Control<Button>(main, "button_books").Enabled);
            string file = Path.Combine(App.Folder, "book.codebook");
            // Export with the PIN blocked: the error is third from last, behind the tools dialog
            // and the OK after it, and no file is written.
            Tools(main, Dialogs.Click("btExport"), Dialogs.Click("OK"), Dialogs.File(file), Dialogs.Pin("secret"), Dialogs.Click("OK"), Dialogs.Click("btExit"), Dialogs.Click("OK"));
            Assert.Equal("SafeKeeper error: Code book error.", Message(3));
            Assert.False(File.Exists(file));
            bool changeEnabled = true;
            // Change PIN is disabled while the PIN is blocked. Unblocking takes the PUK 123456789
            // and a new PIN 4321, after which the main window reads the card.
            Tools(main, tools =>
            {
                changeEnabled = App.Control<Button>(tools, "btChangePin").Enabled;
                Dialogs.Click("btUnlockPin")(tools);
            }, Dialogs.Pin("123456789"), Dialogs.Pin("4321"), Dialogs.Click("OK"), Dialogs.Click("btExit"));
            Assert.False(changeEnabled);
            Assert.Equal("PIN has been unblocked.: PIN sucessfully unblocked.", Message(2));
            App.WaitFor(() => App.Control<Button>(main, "button_books").Enabled, "card read with the PUK");
        });
    }

    [Fact]
    public void PukChanged()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            Tools(main, Dialogs.Click("btChangePuk"), Dialogs.Pin("123456789"), Dialogs.Pin("987654321"), Dialogs.Pin("987654321"), Dialogs.Click("OK"), Dialogs.Click("btExit"));
            Assert.Equal("Done: Card PUK changed", Message(2));
            // true selects the PUK: the old one is refused and the new one accepted.
            Assert.False(SKData.Smartcard.CardAuthenticate(Encoding.ASCII.GetBytes("123456789"), true));
            Assert.True(SKData.Smartcard.CardAuthenticate(Encoding.ASCII.GetBytes("987654321"), true));
        });
    }

    [Fact]
    public void FormatEmptiesTheBookAndTheFile()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            App.AddRecord(main, "mail");
            SKData.Smartcard.FileWrite(Dir.File.DF_File, "notes.txt", new byte[] { 1 });
            // Format asks for Yes, then reports, and the book list empties at once.
            Tools(main, Dialogs.Click("btFormat"), Dialogs.Click("Yes"), Dialogs.Click("OK"), Dialogs.Click("btExit"));
            Assert.Equal("Done: Card initialized.", Message(2));
            Assert.Empty(App.Items(main));
            App.Reinsert(main, "1234");
            // After reinsertion the book slots and directory entries are all null, and the file
            // reads back empty.
            Assert.All(SKData.Smartcard.ReadCardBookData(), Assert.Null);
            Assert.All(SKData.Smartcard.Directory, Assert.Null);
            Assert.Empty(SKData.Smartcard.FileRead(Dir.File.DF_File));
        });
    }

    [Fact]
    public void BookExportedThenDroppedBackWithItsPassword()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            App.AddRecord(main, "mail");
            App.AddRecord(main, "bank");
            string file = Path.Combine(App.Folder, "book.codebook");
            File.Delete(file);
            // Exported with mail and bank under the password secret; shop is added afterwards, so
            // a successful import can be told apart.
            Tools(main, Dialogs.Click("btExport"), Dialogs.Click("OK"), Dialogs.File(file), Dialogs.Pin("secret"), Dialogs.Click("OK"), Dialogs.Click("btExit"));
            Assert.True(File.Exists(file));
            App.AddRecord(main, "shop");

            DragEventArgs drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All);
            // Dropping the file asks whether to replace the book, then asks for the password; a
            // wrong one fails and leaves all three records.
            Dialogs.Answer(Dialogs.Click("Yes"), Dialogs.Pin("wrong"), Dialogs.Click("OK"));
            App.Raise(main, "OnDragDrop", drop);
            Assert.Equal("SafeKeeper error: Unable to import code-book", Message(1));
            Assert.Equal(new[] { "bank", "mail", "shop" }, App.Items(main));

            Dialogs.Answer(Dialogs.Click("Yes"), Dialogs.Pin("secret"), Dialogs.Click("OK"));
            App.Raise(main, "OnDragDrop", drop);
            // The right password replaces the book with the two exported records.
            Assert.Equal(new[] { "bank", "mail" }, App.Items(main));
            Assert.Equal("ana", SKData.Smartcard.ReadCardBookData()[1].User);

            // the card put back and its PIN not given: nothing can be written
            TestCard.Remove();
            App.WaitFor(() => !App.Control<Button>(main, "button_books").Enabled, "card removed");
            // The PIN dialog is cancelled on reinsertion, so the card is in but not opened, and
            // the import fails.
            Dialogs.Answer(Dialogs.Click("btCancel"));
            TestCard.Insert();
            App.WaitFor(() => Dialogs.Done, "PIN cancelled");
            Dialogs.Answer(Dialogs.Click("Yes"), Dialogs.Pin("secret"), Dialogs.Click("OK"));
            App.Raise(main, "OnDragDrop", drop);
            Assert.Equal("SafeKeeper error: Unable to import code-book", Message(1));
        });
    }

    [Fact]
    public void ReadOnlySwitchedWithTheAdministratorCode()
    {
        App.Run(() =>
        {
            FormMain main = App.StartWithCard();
            // Read-only is switched on with code 123456789 and takes effect after reinsertion,
            // disabling the add button.
            Tools(main, Dialogs.Click("btReadOnly"), Dialogs.Pin("123456789"), Dialogs.Click("OK"), Dialogs.Click("btExit"));
            App.Reinsert(main, "1234");
            Assert.True(SKData.Smartcard.ReadOnly);
            Assert.False(App.Control<Button>(main, "button_addfile").Enabled);

            bool formatEnabled = true;
            // Format is disabled in read-only mode; a second switch with the same code clears
            // read-only and enables adding again.
            Tools(main, tools =>
            {
                formatEnabled = App.Control<Button>(tools, "btFormat").Enabled;
                Dialogs.Click("btReadOnly")(tools);
            }, Dialogs.Pin("123456789"), Dialogs.Click("OK"), Dialogs.Click("btExit"));
            Assert.False(formatEnabled);
            Assert.False(SKData.Smartcard.ReadOnly);
            Assert.True(App.Control<Button>(main, "button_addfile").Enabled);
        });
    }
}
