/*
 * Starts the real Program.Main inside App.Run and checks the start-up: the EULA, the tray
 * argument, the saved language and the log. RunProgram wraps Main with a UI timer that closes the
 * main window once it shows a status, so Main returns and that status can be compared. The last
 * test checks the translator's fallback outside App.Run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SafeKeeper;
using SafeKeeper.Languages;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Program.Main as started from the README; the main window closes once shown, its status read.
    /// A program that shows no status in 20 seconds is ended.
    /// </summary>
    public static string RunProgram(params string[] arguments)
    {
        string status = null;
        DateTime end = DateTime.Now.AddSeconds(20);
        // Ticks every 200 ms on the thread that runs Main's message loop.
        Timer close = new Timer();
        close.Interval = 200;
        close.Tick += (sender, e) =>
        {
            // Past the 20 seconds the message loop is ended regardless of what else happens.
            if (DateTime.Now > end) Application.Exit();
            // Waits until the main form exists, every queued answer has been used, and the status
            // bar has text.
            if (SKData.MainForm == null || !Dialogs.Done || App.Status(SKData.MainForm, "toolStripStatusAction") == "") return;
            close.Stop();
            // A hidden window gets the mark (tray).
            status = App.Status(SKData.MainForm, "toolStripStatusAction") + (SKData.MainForm.Visible ? "" : " (tray)");
            SKData.MainForm.Close();
        };
        close.Start();
        // Main is not public, so it is found and invoked by reflection; the call returns once the
        // main window closes and its message loop ends.
        typeof(FormMain).Assembly.GetType("SafeKeeper.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { arguments });
        close.Stop();
        return status;
    }

    [Fact]
    public void ProgramStartsInTheSavedLanguageWithTheLogAfterTheEula()
    {
        App.Run(() =>
        {
            File.Delete("LogFile.log");
            AppSettings.Default.Language = "fr";
            AppSettings.Default.WriteLogfile = true;
            // Saved before the start, so Main reads French and logging from the stored settings.
            AppSettings.Default.Save();
            Dialogs.Answer(Dialogs.Click("m_BtnAccept"));

            Assert.Equal("Lecteur(s) de carte(s) détecté(s) :", RunProgram());
            Assert.StartsWith("Contrat de licence", Dialogs.Seen[0]);
            Assert.Contains("DetectReaders: detecting readers", File.ReadAllText("LogFile.log"));
        });
    }

    [Fact]
    public void ProgramStartsInTheTrayWithTheRunKeyArgument()
    {
        App.Run(() =>
        {
            Dialogs.Answer(Dialogs.Click("m_BtnAccept"));
            Assert.EndsWith("(tray)", RunProgram("/tray"));
        });
    }

    [Fact]
    public void EulaSkippedOnTheNextStartOnlyWhenDontShowWasTicked()
    {
        App.Run(() =>
        {
            Dialogs.Answer(Dialogs.Click("m_BtnAccept"));
            RunProgram();
            Dialogs.Answer(eula =>
            {
                App.Control<CheckBox>(eula, "m_ChkDontShow").Checked = true;
                Dialogs.Click("m_BtnAccept")(eula);
            });
            RunProgram();
            // Two EULA answers across three starts: the third start shows no EULA.
            Assert.Equal(2, Dialogs.Seen.Count);
            Assert.NotNull(RunProgram());
        });
    }

    [Fact]
    public void DecliningTheEulaEndsTheProgram()
    {
        App.Run(() =>
        {
            Dialogs.Answer(Dialogs.Click("m_BtnDecline"));
            // Declining ends the program before any main window appears: no status, no card
            // object, and ShowEula is false.
            Assert.Null(RunProgram());
            Assert.Null(SKData.Smartcard);
            Assert.False(AppSettings.Default.ShowEula);
        });
    }

    [Fact]
    public void TranslatorUsesTheCultureThenEnglish()
    {
        // Spanish has a text for accept but not for emptynotallowed, which falls back to English.
        Variable.Culture = new CultureInfo("es");
        Assert.Equal("Aceptar", Translator.Translate(MessagesStrings.accept));
        Assert.Equal("Empty field not allowed", Translator.Translate(MessagesStrings.emptynotallowed));

        // fr-CA uses the French text, and English where French has none.
        Variable.Culture = new CultureInfo("fr-CA");
        Assert.Equal("Accepter", Translator.Translate(MessagesStrings.accept));
        Assert.Equal("Export code book", Translator.Translate(MessagesStrings.codebookexport));

        Variable.Culture = new CultureInfo("de");
        Assert.Equal("Accept", Translator.Translate(MessagesStrings.accept));
        // Set back to English, because this test runs in the test domain rather than one made by
        // App.Run.
        Variable.Culture = new CultureInfo("en");
    }
}
