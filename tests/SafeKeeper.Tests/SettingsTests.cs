/*
 * Checks the settings dialog reached through the main window's settings button, each test inside
 * App.Run. The first test applies some changes, cancels a later one and then accepts more, reading
 * the results from the saved settings, the Run registry key and the log file. The second switches
 * the language and checks that both the dialog and the next program start use it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using SafeKeeper;
using SafeKeeper.Languages;
using Xunit;

public class SettingsTests
{
    private static void Check(Form settings, string box, bool value)
    {
        App.Control<CheckBox>(settings, box).Checked = value;
    }

    [Fact]
    public void SettingsAppliedOrAcceptedAreKeptAndCancelledAreNot()
    {
        App.Run(() =>
        {
            FormMain main = App.Start();
            bool ftpEnabled = false;
            // One visit: Apply stores the first four changes, and Cancel drops the ConfirmExit
            // change made after it.
            Dialogs.Answer(settings =>
            {
                Check(settings, "chkMaskPassword", false);
                Check(settings, "chkRun", true);
                Check(settings, "chkLogfile", true);
                Check(settings, "chkAdvanced", true);
                // Read once Advanced is ticked; the test expects the FTP explorer option to be
                // enabled by then.
                ftpEnabled = App.Control<CheckBox>(settings, "chkFtpexplorer").Enabled;
                App.Control<Button>(settings, "btnApply").PerformClick();
                Check(settings, "chkConfirmExit", true);
                App.Control<Button>(settings, "btnCancel").PerformClick();
            });
            App.Click(main, "button_settings");
            Assert.True(ftpEnabled);

            // Reload reads back the saved values, so only what Apply stored is seen.
            AppSettings.Default.Reload();
            Assert.False(AppSettings.Default.MaskPassword);
            Assert.True(AppSettings.Default.Advanced);
            Assert.False(AppSettings.Default.ConfirmExit);
            string run = (string)Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").GetValue("SafeKeeper");
            // The Run entry starts the program with the /tray argument.
            Assert.EndsWith(" /tray", run);
            File.Delete("LogFile.log");
            SKData.Logger.LogDebug("logged");
            Assert.True(File.Exists("LogFile.log"));

            Dialogs.Answer(settings =>
            {
                Check(settings, "chkRun", false);
                Check(settings, "chkLogfile", false);
                App.Control<Button>(settings, "btnAccept").PerformClick();
            });
            App.Click(main, "button_settings");
            // With logging switched off, a debug line leaves the log file's length unchanged.
            long logged = new FileInfo("LogFile.log").Length;
            SKData.Logger.LogDebug("not logged");
            Assert.Equal(logged, new FileInfo("LogFile.log").Length);
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").GetValue("SafeKeeper"));
        });
    }

    [Fact]
    public void LanguageSwitchedForTheDialogAndTheNextStart()
    {
        App.Run(() =>
        {
            FormMain main = App.Start();
            string accept = null;
            // Choosing Español brings up a message. After its OK the settings dialog is answered
            // again, now with Spanish captions.
            Dialogs.Answer(settings => App.Control<ComboBox>(settings, "comboIdioma").SelectedItem = "Español", Dialogs.Click("OK"), settings =>
            {
                accept = App.Control<Button>(settings, "btnAccept").Text;
                Dialogs.Click("btnAccept")(settings);
            });
            App.Click(main, "button_settings");
            Assert.Equal("Aceptar", accept);
            Assert.Equal("es", Variable.Culture.Name);

            // The culture is set back and the settings reloaded, so only the saved language can
            // make the next start speak Spanish.
            Variable.Culture = new CultureInfo("en");
            AppSettings.Default.Reload();
            Dialogs.Answer(Dialogs.Click("m_BtnAccept"));
            Assert.Equal("Uno o más lectores detectados", StartTests.RunProgram());
        });
    }
}
