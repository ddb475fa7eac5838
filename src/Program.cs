/*
 * Applies the saved language to the UI thread, to SKData and to Variable.Culture, which Translator
 * reads. It starts the logger if that setting is on, then runs the main form until it closes.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using SafeKeeper.Languages;

namespace SafeKeeper
{
    static class Program
    {
        /// <summary>
        /// Application entry point; with /tray (as in the Run key) it starts hidden in the tray.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // An unknown Language setting makes the CultureInfo constructor throw here, before any
            // window exists.
            Variable.Culture = new CultureInfo(AppSettings.Default.Language);
            Thread.CurrentThread.CurrentCulture = Variable.Culture;
            Thread.CurrentThread.CurrentUICulture = Variable.Culture;
            SKData.Culture = Variable.Culture.Name;

            if (AppSettings.Default.WriteLogfile)
                SKData.Logger.Start();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            FormMain main = new FormMain();
            // IndexOf returns -1 when no argument is exactly "/tray" (case-sensitive), and only
            // then may the form show.
            main.AllowVisible = Array.IndexOf(args, "/tray") < 0;
            Application.Run(main);
        }
    }
}
