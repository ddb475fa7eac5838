/*
 * Typed access to the program's stored settings. Each property reads or writes one entry of the
 * ApplicationSettingsBase indexer under its own name, and its attributes give the scope and the
 * text default used until a stored value exists. User-scoped entries have setters and are kept per
 * user once Save is called, while the two application-scoped entries have getters only. Main and
 * the forms read the values through the shared Default instance.
 */
namespace SafeKeeper
{
    /// <summary>
    /// User settings of the application.
    /// </summary>
    internal sealed class AppSettings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that access from several threads is
        /// serialized, and every caller going through Default sees the same in-memory values.
        /// </summary>
        private static AppSettings defaultInstance = ((AppSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AppSettings())));

        public static AppSettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The indexer key must match the property name string exactly; a mismatch throws at run
        /// time instead of failing to compile.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Advanced
        {
            get { return ((bool)(this["Advanced"])); }
            set { this["Advanced"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Autofill
        {
            get { return ((bool)(this["Autofill"])); }
            set { this["Autofill"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CheckUpdates
        {
            get { return ((bool)(this["CheckUpdates"])); }
            set { this["CheckUpdates"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CloseMinimize
        {
            get { return ((bool)(this["CloseMinimize"])); }
            set { this["CloseMinimize"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ConfirmExit
        {
            get { return ((bool)(this["ConfirmExit"])); }
            set { this["ConfirmExit"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DefaultBrowser
        {
            get { return ((bool)(this["DefaultBrowser"])); }
            set { this["DefaultBrowser"] = value; }
        }

        /// <summary>
        /// Application scope makes this read-only for the user, and it has no setter. Its value
        /// comes from the application configuration, or else from the default text.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://safekeeper.example")]
        public string EulaUrl
        {
            get { return ((string)(this["EulaUrl"])); }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FtpExplorer
        {
            get { return ((bool)(this["FtpExplorer"])); }
            set { this["FtpExplorer"] = value; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://safekeeper.example")]
        public string HelpUrl
        {
            get { return ((string)(this["HelpUrl"])); }
        }

        /// <summary>
        /// Main passes this to the CultureInfo constructor, so it must be a culture name.
        /// Translator only tells apart the two-letter codes es and fr, so "es-MX" picks Spanish and
        /// any other code gives English messages.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en")]
        public string Language
        {
            get { return ((string)(this["Language"])); }
            set { this["Language"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastPath
        {
            get { return ((string)(this["LastPath"])); }
            set { this["LastPath"] = value; }
        }

        /// <summary>
        /// FormRecord reads this when it opens to set UseSystemPasswordChar on the password box, so
        /// a change applies to records opened afterwards.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool MaskPassword
        {
            get { return ((bool)(this["MaskPassword"])); }
            set { this["MaskPassword"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MinOnUrl
        {
            get { return ((bool)(this["MinOnUrl"])); }
            set { this["MinOnUrl"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RunAtStartup
        {
            get { return ((bool)(this["RunAtStartup"])); }
            set { this["RunAtStartup"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowEula
        {
            get { return ((bool)(this["ShowEula"])); }
            set { this["ShowEula"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowTipOnMinimize
        {
            get { return ((bool)(this["ShowTipOnMinimize"])); }
            set { this["ShowTipOnMinimize"] = value; }
        }

        /// <summary>
        /// The text default "0" is converted to a byte, the property type, when the setting is
        /// first read.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public byte ViewType
        {
            get { return ((byte)(this["ViewType"])); }
            set { this["ViewType"] = value; }
        }

        /// <summary>
        /// The default text "0, 0" is converted into a Point with X 0 and Y 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point WindowPosition
        {
            get { return ((global::System.Drawing.Point)(this["WindowPosition"])); }
            set { this["WindowPosition"] = value; }
        }

        /// <summary>
        /// Held as a plain int, with 0 as the starting value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int WindowState
        {
            get { return ((int)(this["WindowState"])); }
            set { this["WindowState"] = value; }
        }

        /// <summary>
        /// Main reads this once at startup to decide whether to call SKData.Logger.Start.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WriteLogfile
        {
            get { return ((bool)(this["WriteLogfile"])); }
            set { this["WriteLogfile"] = value; }
        }
    }
}
