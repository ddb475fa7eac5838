/*
 * Holds a fixed table from numeric keys to strings used by the main window, its dialogs and its
 * log lines, and gives access to it through several static accessor classes. Every accessor passes
 * its key to LocalizedTextIndex.Lookup, which indexes the table and casts the string to the
 * requested type. The same key therefore gives the same text whichever accessor is used. Several
 * keys share one value through the Title, Font and Separator constants. NameNormalizer stands
 * apart and only trims a name.
 */
using System.Collections.Generic;

namespace SafeKeeper.Tools
{
    /// <summary>
    /// Fixed texts of the main window (names, fonts, resource keys, filters), keyed by number.
    /// </summary>
    public static class LocalizedTextIndex
    {
        /// <summary>
        /// Shared values, so the entries that use them stay equal to one another.
        /// </summary>
        private const string
            Title = "SafeKeeper",
            Font = "Microsoft Sans Serif",
            Separator = ": ";

        /// <summary>
        /// No code relies on any order of the keys, and a key missing here makes Lookup throw
        /// KeyNotFoundException. Entries holding an empty string are real values and are returned
        /// as such, as are keys that hold the same text.
        /// </summary>
        private static readonly Dictionary<uint, string> Table = new Dictionary<uint, string>
        {
            // notifications and log lines
            { 446841754u, Title },
            { 481282642u, Title },
            { 1570041534u, Separator },
            { 1872067160u, Separator },
            { 1858491281u, ": detecting readers" },
            { 257107369u, ": no readers found" },
            { 1609956016u, ": reader detected " },
            { 1415391807u, "DetectReaders" },
            { 2068752054u, "s" },
            { 1174669977u, "\r\n" },
            { 1332522280u, "\r\n\r\n" },
            { 1608714167u, "SCardSvr" },

            // file dialogs
            { 1170809217u, "C:\\" },
            { 1593059444u, "C:\\" },
            { 291968961u, "All files (*.*)|*.*|Certificates (*.pfx;*.p12;*.cer)|*.pfx;*.p12;*.cer" },
            { 1242458533u, "Text files (*.txt)|*.txt|All files (*.*)|*.*" },
            { 1305079581u, "All files (*.*)|*.*" },

            // dialogs showing card data, closed when the card leaves
            { 723774997u, "FormRecord" },
            { 1624899771u, "FormMain" },
            { 1316173845u, "FormTools" },

            // controls
            { 1991790621u, "splitContainer" },
            { 1682280044u, Font },
            { 1630378191u, "button_certificates" },
            { 386990002u, "CER" },
            { 668742160u, "button_exit" },
            { 586201107u, "button_reserved" },
            { 610911547u, "button_tools" },
            { 697432567u, "button_files" },
            { 1423735690u, "button_books" },
            { 347731416u, "button_help" },
            { 631542608u, "button_settings" },
            { 1044414528u, "button_delete" },
            { 1627651182u, "button_addfile" },
            { 1869833904u, Font },
            { 2089774691u, "label_view" },
            { 494158341u, "" },
            { 1908690692u, Font },
            { 1307743458u, "label_status" },
            { 1319063891u, "" },
            { 1556186365u, "listView_card" },
            { 1214119554u, "imageBig.ImageStream" },
            { 1974510562u, "file" },
            { 1467037697u, "certificate" },
            { 1910029938u, "imageList.ImageStream" },
            { 973056339u, "file" },
            { 199583025u, "record" },
            { 653283715u, "statusStripMain" },
            { 1350606548u, "statusStripMain" },
            { 1752047684u, "toolStripStatusMain" },
            { 15460046u, "" },
            { 1316475377u, "toolStripProgressStatus" },
            { 688998523u, "toolStripStatusAction" },
            { 1254939356u, "" },
            { 846231880u, "toolStripStatusDate" },
            { 1564969122u, "" },
            { 2144682005u, "notifyIcon.Icon" },
            { 407286134u, Title },
            { 624812449u, "contextMenuStrip" },
            { 851873987u, Font },
            { 2107213073u, "showToolStripMenuItem" },
            { 1736063031u, "Show" },
            { 919330209u, "settingsToolStripMenuItem" },
            { 35589541u, "Settings" },
            { 750292170u, "toolStripSeparatorTray" },
            { 424683959u, "exitToolStripMenuItem" },
            { 1815209452u, "Exit" },
            { 368451608u, "$this.Icon" },
            { 1400896803u, "FormMain" },
            { 1550970554u, Title },
        };

        /// <summary>
        /// Casts through object, so T must be string or a base of it such as object; any other type
        /// throws InvalidCastException at run time. The table is only read here, never changed.
        /// </summary>
        internal static T Lookup<T>(uint key)
        {
            return (T)(object)Table[key];
        }

        /// <summary>
        /// Both give the table entry for key, the same as every other accessor in this file.
        /// </summary>
        public static T aeg<T>(uint key, ulong salt) { return Lookup<T>(key); }
        public static T aeh<T>(uint key, ulong salt) { return Lookup<T>(key); }
    }

    /// <summary>
    /// Accessor class whose methods all use the same table lookup as LocalizedTextIndex and differ
    /// only in name.
    /// </summary>
    public static class ErrorTextCatalog
    {
        /// <summary>
        /// Gives the table entry for key, like the other accessors.
        /// </summary>
        public static T 뇝ꢥ꼪컻ಒ轉៑㫀<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
        public static T ael<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
        public static T aem<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
    }

    /// <summary>
    /// Single accessor over the same table.
    /// </summary>
    public static class CaptionReader
    {
        public static T aeo<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
    }

    /// <summary>
    /// Its three methods return the same entry for the same key.
    /// </summary>
    public static class ChannelTextReader
    {
        public static T aes<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
        public static T aet<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
        public static T aeu<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
    }

    /// <summary>
    /// Accessors over the shared table; a missing key throws as in Lookup.
    /// </summary>
    public static class LocalizedTextSource
    {
        public static T aei<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
        public static T aej<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
        public static T aek<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
    }

    /// <summary>
    /// Same lookup under other method names.
    /// </summary>
    public static class LocalizedStringLookup
    {
        public static T aep<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
        public static T aeq<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
        public static T aer<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
    }

    /// <summary>
    /// Both methods return the table entry for key.
    /// </summary>
    public static class HintReader
    {
        public static T aen<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
        public static T 괷西羅댥ක끸왚ㄫ<T>(uint key, ulong salt) { return LocalizedTextIndex.Lookup<T>(key); }
    }

    /// <summary>
    /// Title of the view shown in the main window.
    /// </summary>
    public static class NameNormalizer
    {
        /// <summary>
        /// Removes leading and trailing white space only. A null name throws NullReferenceException
        /// rather than returning null.
        /// </summary>
        public static string Normalize(string name)
        {
            return name.Trim();
        }
    }
}
