using System.Collections.Generic;

namespace SafeKeeper.Languages
{
    /// <summary>
    /// Translates the program messages to the language of Variable.Culture.
    /// </summary>
    public static class Translator
    {
        /// <summary>
        /// Message in the current language, else in English, else the message name.
        /// </summary>
        public static string Translate(MessagesStrings message)
        {
            string text;

            // messages of the current language
            Dictionary<MessagesStrings, string> messages;
            switch (Variable.Culture.TwoLetterISOLanguageName)
            {
                case "es":
                    messages = Spanish.Message;
                    break;
                case "fr":
                    messages = French.Message;
                    break;
                default:
                    messages = English.Message;
                    break;
            }

            if (messages.TryGetValue(message, out text) && !string.IsNullOrEmpty(text))
                return text;

            // fall back to English, then to the message name
            if (English.Message.TryGetValue(message, out text) && !string.IsNullOrEmpty(text))
                return text;

            return message.ToString();
        }
    }
}
