/*
 * Holds the culture that Translator switches on, and exposes each text the designer reads as a
 * static property that translates on every read. A text read after the culture changes therefore
 * comes out in the new language. Main replaces the English default at startup.
 */
using System.Globalization;

namespace SafeKeeper.Languages
{
    /// <summary>
    /// Current language and the texts the designer reads.
    /// </summary>
    public static class Variable
    {
        /// <summary>
        /// A public mutable field, so any code may reassign it and translations follow at the next
        /// read. Only the two-letter language name matters, so "fr-CA" selects French.
        /// </summary>
        public static CultureInfo Culture = new CultureInfo("en");

        /// <summary>
        /// Each lowercase name matches the MessagesStrings member it wraps, and each getter is a
        /// lookup through Translator with its English and name fallbacks.
        /// </summary>
        public static string accept { get { return Translator.Translate(MessagesStrings.accept); } }
        public static string advanced { get { return Translator.Translate(MessagesStrings.advanced); } }
        public static string applicationsettings { get { return Translator.Translate(MessagesStrings.applicationsettings); } }
        public static string apply { get { return Translator.Translate(MessagesStrings.apply); } }
        public static string cancel { get { return Translator.Translate(MessagesStrings.cancel); } }
        public static string checknewversions { get { return Translator.Translate(MessagesStrings.checknewversions); } }
        public static string closeminimize { get { return Translator.Translate(MessagesStrings.closeminimize); } }
        public static string confirmappexit { get { return Translator.Translate(MessagesStrings.confirmappexit); } }
        public static string defaultbrowser { get { return Translator.Translate(MessagesStrings.defaultbrowser); } }
        public static string hideshow { get { return Translator.Translate(MessagesStrings.hideshow); } }
        public static string language { get { return Translator.Translate(MessagesStrings.language); } }
        public static string minonurl { get { return Translator.Translate(MessagesStrings.minonurl); } }
        public static string runatstartup { get { return Translator.Translate(MessagesStrings.runatstartup); } }
        public static string showtipminize { get { return Translator.Translate(MessagesStrings.showtipminize); } }
        public static string trytoautofill { get { return Translator.Translate(MessagesStrings.trytoautofill); } }
        public static string useftpexplorer { get { return Translator.Translate(MessagesStrings.useftpexplorer); } }
        public static string writelog { get { return Translator.Translate(MessagesStrings.writelog); } }
    }
}
