using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using SafeKeeper;
using SafeKeeper.Encrypt;
using Dir = SafeKeeper.Dir;
using Xunit;

public class CardTests
{
    /// <summary>
    /// Counted by the callbacks Watch registers; static fields belong to their application domain,
    /// so each App.Run domain starts them at zero.
    /// </summary>
    private static int inserted, removed;

    private static byte[] Code(string code)
    {
        return Encoding.ASCII.GetBytes(code);
    }

    /// <summary>
    /// The reader registered as FormMain.DetectReaders does it; a reader detected again is already watched.
    /// </summary>
    private static void Watch()
    {
        SKData.ReaderDetected(new Card().CardBase.ListReaders()[0], () => inserted++, () => removed++);
    }

    private static void Insert()
    {
        // Waits on the callback count rather than on the file, so the insertion is known to have
        // been handled by the card events.
        int before = inserted;
        TestCard.Insert();
        App.WaitFor(() => inserted > before, "card inserted");
    }

    private static void Reinsert()
    {
        // Waits for the removal callback before inserting again, so each change is counted on its
        // own.
        int before = removed;
        TestCard.Remove();
        App.WaitFor(() => removed > before, "card removed");
        Insert();
    }

    [Fact]
    public void BookFileAndCertificateAreReadBackAfterReinsertion()
    {
        App.Run(() =>
        {
            Watch();
            // Called twice; the counts at the end show that the second registration adds no second
            // watcher.
            Watch();
            Insert();
            Assert.True(SKData.Smartcard.CardAuthenticate(Code("1234"), false));
            // Slot 3 of the book is written, and the non-ASCII password checks that its letters
            // survive the round trip.
            Assert.True(SKData.Smartcard.BookRecordUpdate(new BookRecord { Name = "bank", User = "ana", Password = "pässwörd" }, 3));
            Assert.True(SKData.Smartcard.FileWrite(Dir.File.DF_File, "notes.txt", Enumerable.Repeat((byte)7, 300).ToArray()));
            Assert.True(SKData.Smartcard.FileWrite(Dir.File.DF_Cert, "CN=Test", new byte[] { 1, 2, 3 }));

            Reinsert();
            Assert.True(SKData.Smartcard.CardAuthenticate(Code("1234"), false));
            Assert.True(SKData.Smartcard.ReadCard());
            Assert.Equal("bank", SKData.Smartcard.Book.Records[3]);
            // Only slot 3 is filled; every other slot reads back as null.
            Assert.Equal(1, SKData.Smartcard.Book.Records.Count(r => r != null));
            BookRecord record = SKData.Smartcard.ReadCardBookData()[3];
            Assert.Equal("ana", record.User);
            Assert.Equal("pässwörd", record.Password);
            Assert.Equal(new[] { "notes.txt", "CN=Test" }, SKData.Smartcard.Directory);
            Assert.Equal(Enumerable.Repeat((byte)7, 300), SKData.Smartcard.FileRead(Dir.File.DF_File));
            Assert.Equal(new byte[] { 1, 2, 3 }, SKData.Smartcard.FileRead(Dir.File.DF_Cert));
            // 300 bytes of notes plus 3 bytes of certificate make 303 bytes in use.
            Assert.Equal(303, SKData.CardUsed);
            // One insertion before the reinsertion and one after it, with one removal between
            // them, all seen by a single watcher.
            Assert.Equal(2, inserted);
            Assert.Equal(1, removed);
        });
    }

    [Fact]
    public void ReaderThatFailsIsAskedAgainWithoutSpinning()
    {
        CardBase reader = new Card().CardBase;
        // Started outside App.Run on a reader name that does not exist, so every attempt to wait
        // for card events fails.
        reader.StartCardEvents("unplugged reader");
        TimeSpan before = Process.GetCurrentProcess().TotalProcessorTime;
        Thread.Sleep(1000);
        TimeSpan used = Process.GetCurrentProcess().TotalProcessorTime - before;
        reader.StopCardEvents();
        // Less than 250 ms of processor time in one second of wall time means the failed attempts
        // must wait between retries.
        Assert.True(used.TotalMilliseconds < 250, used + " of processor in a second");
    }

    [Fact]
    public void AtrParserReadsInterfaceHistoricalAndCheckBytes()
    {
        // T0 = F3: the high nibble announces TA1, TB1, TC1 and TD1, and the low nibble 3
        // historical bytes. TD1 = 81 announces only TD2, and TD2 = 31 announces TA3 and TB3; both
        // TD bytes name protocol T=1.
        ATRParser atr = new ATRParser("3B F3 11 00 FF 81 31 FE 45 53 4B 31 3F 90");
        Assert.Equal(0x3B, atr.TS);
        Assert.Equal(0x11, atr.TA[1]);
        Assert.Equal(0x00, atr.TB[1]);
        Assert.Equal(0xFF, atr.TC[1]);
        Assert.Equal(0x31, atr.TD[2]);
        Assert.Equal(0xFE, atr.TA[3]);
        Assert.Equal(0x45, atr.TB[3]);
        Assert.Equal(2, atr.NumberofProtocols);
        Assert.Equal("534B31", atr.HistoricalBytes);
        // XOR of every byte from T0 through the historical bytes is 3F, so a check byte of 3F
        // brings the total to zero; the trailing 90 is left over as extra.
        Assert.Equal("3F", atr.TCKByte);
        Assert.True(atr.TCK);
        Assert.Equal("90", atr.ExtraBytes);

        // The same bytes with 3E as the check byte no longer XOR to zero.
        Assert.False(new ATRParser("3B:F3:11:00:FF:81:31:FE:45:53:4B:31:3E").TCK);
        // T0 = 07 means no interface bytes and seven historical bytes.
        Assert.Equal("534B3130333204", new ATRParser("3B07534B3130333204").HistoricalBytes);
        // A string that ends partway through a byte is refused with this message.
        Assert.Equal("Wrong ATR !", Assert.Throws<Exception>(() => new ATRParser("3B 0")).Message);
    }

    [Fact]
    public void DesAndTwoKeyTripleDesGiveTheKnownAnswers()
    {
        byte[] key = { 0x66, 0x20, 0x11, 0x6B, 0xAC, 0x86, 0xA0, 0xBC };
        byte[] plain = { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
        byte[] crypted = { 0x85, 0xE8, 0x13, 0x54, 0x0F, 0x0A, 0xB4, 0x05 };
        // A single-DES known answer with an 8-byte key.
        Assert.Equal(crypted, DES.Encrypt(plain, key));
        Assert.Equal(plain, DES.Decrypt(crypted, key));

        // a weak key: both halves 01..01, so single DES with that key
        byte[] weak = Enumerable.Repeat((byte)1, 16).ToArray();
        byte[] weakCrypted = { 0x8C, 0xA6, 0x4D, 0xE9, 0xC1, 0xB1, 0x23, 0xA7 };
        Assert.Equal(weakCrypted, DES.Encrypt(new byte[8], weak));
        Assert.Equal(new byte[8], DES.Decrypt(weakCrypted, weak));

        // A 16-byte key with two different halves gives two-key triple DES.
        byte[] twoKeys = { 0x3D, 0x40, 0x1E, 0x64, 0xEA, 0x84, 0xD0, 0xC7, 0xD7, 0xB2, 0xFE, 0xF3, 0x72, 0x74, 0x2F, 0x03 };
        byte[] twoKeysCrypted = { 0xD8, 0x0A, 0x0D, 0x8B, 0x2B, 0xAE, 0x5E, 0x4E };
        Assert.Equal(twoKeysCrypted, DES.Encrypt(Encoding.ASCII.GetBytes("Now is t"), twoKeys));
        Assert.Equal("Now is t", Encoding.ASCII.GetString(DES.Decrypt(twoKeysCrypted, twoKeys)));
    }

    [Fact]
    public void LongNamesAreCutToTheDirectoryNameSize()
    {
        // The folder is dropped and the name is shortened in front of its extension, so the
        // result, extension included, is exactly 32 characters.
        Assert.Equal("a_very_long_file_name_that_.conf", Dir.File.ResizeName("/home/ana/a_very_long_file_name_that_goes_on.conf"));
        Assert.Equal("short.txt", Dir.File.ResizeName("/home/ana/short.txt"));
        // When the extension alone passes the limit, the name is simply cut at 32 characters.
        Assert.Equal("a.very_long_extension_that_goes_", Dir.File.ResizeName("/home/ana/a.very_long_extension_that_goes_on"));
        // A certificate name keeps only the CN value up to the first comma, cut to 32 characters.
        Assert.Equal("Some Very Long Common Name Of Pe", Dir.File.ResizeCertName("CN=Some Very Long Common Name Of Person, O=Org"));
        Assert.Equal("Some Very Long Common Name Of Pe", Dir.File.ResizeCertName("CN=Some Very Long Common Name Of Person"));
        // A short name keeps its CN= prefix and loses the non-ASCII letter.
        Assert.Equal("CN=Muoz", Dir.File.ResizeCertName("CN=Muñoz"));
    }
}
