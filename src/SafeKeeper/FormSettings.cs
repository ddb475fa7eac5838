/*
 * A settings dialog that loads user preferences into checkboxes and writes them back when Apply or
 * Accept is pressed. On load it reads the stored AppSettings flags and the per-user Windows Run
 * registry key, then fills the language list. SaveSettings writes every flag, persists them, adds
 * or removes the Run entry, and starts or stops the logger. Picking a language switches the shared
 * culture (Variable.Culture, the thread cultures, SKData.Culture) at once and relabels the form;
 * Cancel does not undo that switch. The FTP explorer box is enabled only while the advanced box is
 * checked.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SafeKeeper.Languages;

namespace SafeKeeper
{
    public class FormSettings : System.Windows.Forms.Form
    {
        /// <summary>
        /// Starts false and is set by the first SelectedIndexChanged, which Load raises when it
        /// assigns SelectedIndex; that programmatic selection is ignored rather than treated as a
        /// user choice.
        /// </summary>
        private bool languageComboReady;

        /// <summary>
        /// Variable del diseñador.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FormSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Relabels every control from the current culture, so it must run after the culture switch
        /// to show the new language.
        /// </summary>
        private void UpdateTexts()
        {
            this.Text = Translator.Translate(MessagesStrings.applicationsettings);
            labelidioma.Text = Translator.Translate(MessagesStrings.language) + ":";
            chkRun.Text = Translator.Translate(MessagesStrings.runatstartup);
            chkConfirmExit.Text = Translator.Translate(MessagesStrings.confirmappexit);
            chkUpdates.Text = Translator.Translate(MessagesStrings.checknewversions);
            chkMaskPassword.Text = Translator.Translate(MessagesStrings.hideshow);
            chkLogfile.Text = Translator.Translate(MessagesStrings.writelog);
            chkTip.Text = Translator.Translate(MessagesStrings.showtipminize);
            chkAutofill.Text = Translator.Translate(MessagesStrings.trytoautofill);
            chkMinOnUrl.Text = Translator.Translate(MessagesStrings.minonurl);
            chkClose.Text = Translator.Translate(MessagesStrings.closeminimize);
            chkFtpexplorer.Text = Translator.Translate(MessagesStrings.useftpexplorer);
            chkAdvanced.Text = Translator.Translate(MessagesStrings.advanced);
            chkDefaultBrowser.Text = Translator.Translate(MessagesStrings.defaultbrowser);
            btnApply.Text = Translator.Translate(MessagesStrings.apply);
            btnAccept.Text = Translator.Translate(MessagesStrings.accept);
            btnCancel.Text = Translator.Translate(MessagesStrings.cancel);
        }

        private void FormSettings_Load(object sender, EventArgs e)
        {
            // CreateSubKey opens the HKCU Run key, creating it if absent; the box is checked
            // whenever a value named after the product exists, whatever that value holds.
            RegistryKey runKey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
            chkRun.Checked = runKey.GetValue(Application.ProductName) != null;
            runKey.Close();
            chkUpdates.Checked = AppSettings.Default.CheckUpdates;
            chkTip.Checked = AppSettings.Default.ShowTipOnMinimize;
            chkConfirmExit.Checked = AppSettings.Default.ConfirmExit;
            chkMaskPassword.Checked = AppSettings.Default.MaskPassword;
            chkLogfile.Checked = AppSettings.Default.WriteLogfile;
            chkAutofill.Checked = AppSettings.Default.Autofill;
            chkMinOnUrl.Checked = AppSettings.Default.MinOnUrl;
            chkClose.Checked = AppSettings.Default.CloseMinimize;
            chkFtpexplorer.Checked = AppSettings.Default.FtpExplorer;
            chkAdvanced.Checked = AppSettings.Default.Advanced;
            chkDefaultBrowser.Checked = AppSettings.Default.DefaultBrowser;
            // Needed because restoring chkAdvanced to its existing state raises no CheckedChanged,
            // so the enabled state would otherwise not follow the stored flag.
            UpdateFtpExplorerState();
            // The designer fills the list with two entries; clearing and re-adding here makes
            // these three items the only ones, in this order.
            comboIdioma.Items.Clear();
            comboIdioma.Items.Add("English");
            comboIdioma.Items.Add("Español");
            comboIdioma.Items.Add("Français");
            // FindString matches the first item that starts with the text, ignoring case: "es"
            // selects Español (index 1), "fr" selects Français. A specific name such as "es-ES"
            // matches nothing and gives -1, leaving no item selected.
            comboIdioma.SelectedIndex = comboIdioma.FindString(Variable.Culture.Name);
        }

        private void UpdateFtpExplorerState()
        {
            chkFtpexplorer.Enabled = chkAdvanced.Checked;
        }

        private void buttonaccept_Click(object sender, EventArgs e)
        {
            SaveSettings();
            this.Close();
        }

        private void SaveSettings()
        {
            AppSettings.Default.RunAtStartup = chkRun.Checked;
            // The flag is kept in AppSettings, while the Run value in the registry is what
            // actually makes Windows launch the program.
            SetRunAtStartup(chkRun.Checked);
            AppSettings.Default.ShowTipOnMinimize = chkTip.Checked;
            AppSettings.Default.CheckUpdates = chkUpdates.Checked;
            AppSettings.Default.ConfirmExit = chkConfirmExit.Checked;
            AppSettings.Default.MaskPassword = chkMaskPassword.Checked;
            AppSettings.Default.WriteLogfile = chkLogfile.Checked;
            // The language comes from the current culture rather than the combo, so a language
            // switch is stored only when a save follows it.
            AppSettings.Default.Language = Variable.Culture.Name;
            AppSettings.Default.Autofill = chkAutofill.Checked;
            AppSettings.Default.MinOnUrl = chkMinOnUrl.Checked;
            AppSettings.Default.CloseMinimize = chkClose.Checked;
            AppSettings.Default.FtpExplorer = chkFtpexplorer.Checked;
            AppSettings.Default.Advanced = chkAdvanced.Checked;
            AppSettings.Default.DefaultBrowser = chkDefaultBrowser.Checked;
            AppSettings.Default.Save();

            // Applies the log setting immediately, so the logger's running state matches the saved
            // flag without a restart.
            if (chkLogfile.Checked)
            {
                SKData.Logger.Start();
            }
            else
            {
                SKData.Logger.Stop();
            }
        }

        private void SetRunAtStartup(bool run)
        {
            RegistryKey runKey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
            if (run)
            {
                // The value holds the executable path followed by the /tray argument, and it
                // overwrites any existing value of the same name.
                runKey.SetValue(Application.ProductName, Application.ExecutablePath + " /tray");
            }
            else
            {
                // Passing false makes removing an absent value a no-op instead of an error.
                runKey.DeleteValue(Application.ProductName, false);
            }
            runKey.Close();
        }

        private void buttonapply_Click(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void buttoncancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void comboIdioma_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!languageComboReady)
            {
                languageComboReady = true;
                return;
            }

            // Reselecting the language already in use does nothing, so no message is shown.
            if (comboIdioma.SelectedIndex == comboIdioma.FindString(Variable.Culture.Name))
            {
                return;
            }

            string cultureName;
            // Maps the display name to a neutral culture name; any other item falls back to "en".
            string selected = (string)comboIdioma.SelectedItem;
            if (selected == "Español")
            {
                cultureName = "es";
            }
            else if (selected == "Français")
            {
                cultureName = "fr";
            }
            else
            {
                cultureName = "en";
            }

            // The same message is translated before and after the switch, so the box shows it in
            // both languages, e.g. English text followed by Spanish text when moving to Español.
            string previousMessage = Translator.Translate(MessagesStrings.languagechange);
            Variable.Culture = new CultureInfo(cultureName);
            Thread.CurrentThread.CurrentCulture = Variable.Culture;
            Thread.CurrentThread.CurrentUICulture = Variable.Culture;
            // Copies the new culture name into SKData so that other code reading it sees the same
            // language.
            SKData.Culture = Variable.Culture.Name;
            string newMessage = Translator.Translate(MessagesStrings.languagechange);
            MessageBox.Show(string.Format("{0} {1}", previousMessage, newMessage), Translator.Translate(MessagesStrings.languagechange_title), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            UpdateTexts();
        }

        private void chkAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFtpExplorerState();
        }

        /// <summary>
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettings));
            this.btnAccept = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.labelidioma = new System.Windows.Forms.Label();
            this.chkRun = new System.Windows.Forms.CheckBox();
            this.comboIdioma = new System.Windows.Forms.ComboBox();
            this.chkTip = new System.Windows.Forms.CheckBox();
            this.chkUpdates = new System.Windows.Forms.CheckBox();
            this.chkConfirmExit = new System.Windows.Forms.CheckBox();
            this.chkMaskPassword = new System.Windows.Forms.CheckBox();
            this.chkLogfile = new System.Windows.Forms.CheckBox();
            this.chkAutofill = new System.Windows.Forms.CheckBox();
            this.chkMinOnUrl = new System.Windows.Forms.CheckBox();
            this.chkClose = new System.Windows.Forms.CheckBox();
            this.chkFtpexplorer = new System.Windows.Forms.CheckBox();
            this.mSplit = new System.Windows.Forms.SplitContainer();
            this.chkDefaultBrowser = new System.Windows.Forms.CheckBox();
            this.chkAdvanced = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.mSplit)).BeginInit();
            this.mSplit.Panel1.SuspendLayout();
            this.mSplit.Panel2.SuspendLayout();
            this.mSplit.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonaccept
            // 
            this.btnAccept.Location = new System.Drawing.Point(210, 294);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = new System.Drawing.Size(66, 28);
            this.btnAccept.TabIndex = 2;
            this.btnAccept.Text = global::SafeKeeper.Languages.Variable.accept;
            this.btnAccept.UseVisualStyleBackColor = true;
            this.btnAccept.Click += new System.EventHandler(this.buttonaccept_Click);
            // 
            // buttoncancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(282, 294);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(66, 28);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = global::SafeKeeper.Languages.Variable.cancel;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.buttoncancel_Click);
            // 
            // buttonapply
            // 
            this.btnApply.Location = new System.Drawing.Point(354, 294);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(66, 28);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = global::SafeKeeper.Languages.Variable.apply;
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.buttonapply_Click);
            // 
            // labelidioma
            // 
            this.labelidioma.AutoSize = true;
            this.labelidioma.Location = new System.Drawing.Point(98, 15);
            this.labelidioma.Name = "labelidioma";
            this.labelidioma.Size = new System.Drawing.Size(61, 13);
            this.labelidioma.TabIndex = 5;
            this.labelidioma.Text = global::SafeKeeper.Languages.Variable.language;
            // 
            // chkRun
            // 
            this.chkRun.AutoSize = true;
            this.chkRun.Location = new System.Drawing.Point(3, 15);
            this.chkRun.Name = "chkRun";
            this.chkRun.Size = new System.Drawing.Size(137, 17);
            this.chkRun.TabIndex = 6;
            this.chkRun.Text = global::SafeKeeper.Languages.Variable.runatstartup;
            this.chkRun.UseVisualStyleBackColor = true;
            // 
            // comboidioma
            // 
            this.comboIdioma.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboIdioma.FormattingEnabled = true;
            this.comboIdioma.Items.AddRange(new object[] {
            "English",
            "Español"});
            this.comboIdioma.Location = new System.Drawing.Point(161, 12);
            this.comboIdioma.Name = "comboIdioma";
            this.comboIdioma.Size = new System.Drawing.Size(179, 21);
            this.comboIdioma.TabIndex = 7;
            this.comboIdioma.SelectedIndexChanged += new System.EventHandler(this.comboIdioma_SelectedIndexChanged);
            // 
            // chkTip
            // 
            this.chkTip.AutoSize = true;
            this.chkTip.Location = new System.Drawing.Point(3, 130);
            this.chkTip.Name = "chkTip";
            this.chkTip.Size = new System.Drawing.Size(191, 17);
            this.chkTip.TabIndex = 8;
            this.chkTip.Text = global::SafeKeeper.Languages.Variable.showtipminize;
            this.chkTip.UseVisualStyleBackColor = true;
            // 
            // chkUpdates
            // 
            this.chkUpdates.AutoSize = true;
            this.chkUpdates.Location = new System.Drawing.Point(3, 61);
            this.chkUpdates.Name = "chkUpdates";
            this.chkUpdates.Size = new System.Drawing.Size(137, 17);
            this.chkUpdates.TabIndex = 9;
            this.chkUpdates.Text = global::SafeKeeper.Languages.Variable.checknewversions;
            this.chkUpdates.UseVisualStyleBackColor = true;
            // 
            // chkConfirmExit
            // 
            this.chkConfirmExit.AutoSize = true;
            this.chkConfirmExit.Location = new System.Drawing.Point(3, 38);
            this.chkConfirmExit.Name = "chkConfirmExit";
            this.chkConfirmExit.Size = new System.Drawing.Size(134, 17);
            this.chkConfirmExit.TabIndex = 11;
            this.chkConfirmExit.Text = global::SafeKeeper.Languages.Variable.confirmappexit;
            this.chkConfirmExit.UseVisualStyleBackColor = true;
            // 
            // chkMaskPassword
            // 
            this.chkMaskPassword.AutoSize = true;
            this.chkMaskPassword.Location = new System.Drawing.Point(3, 84);
            this.chkMaskPassword.Name = "chkMaskPassword";
            this.chkMaskPassword.Size = new System.Drawing.Size(133, 17);
            this.chkMaskPassword.TabIndex = 12;
            this.chkMaskPassword.Text = global::SafeKeeper.Languages.Variable.hideshow;
            this.chkMaskPassword.UseVisualStyleBackColor = true;
            // 
            // chkLogfile
            // 
            this.chkLogfile.AutoSize = true;
            this.chkLogfile.Location = new System.Drawing.Point(3, 107);
            this.chkLogfile.Name = "chkLogfile";
            this.chkLogfile.Size = new System.Drawing.Size(89, 17);
            this.chkLogfile.TabIndex = 13;
            this.chkLogfile.Text = global::SafeKeeper.Languages.Variable.writelog;
            this.chkLogfile.UseVisualStyleBackColor = true;
            // 
            // chkAutofill
            // 
            this.chkAutofill.AutoSize = true;
            this.chkAutofill.Location = new System.Drawing.Point(3, 15);
            this.chkAutofill.Name = "chkAutofill";
            this.chkAutofill.Size = new System.Drawing.Size(139, 17);
            this.chkAutofill.TabIndex = 14;
            this.chkAutofill.Text = global::SafeKeeper.Languages.Variable.trytoautofill;
            this.chkAutofill.UseVisualStyleBackColor = true;
            // 
            // chkMinOnUrl
            // 
            this.chkMinOnUrl.AutoSize = true;
            this.chkMinOnUrl.Location = new System.Drawing.Point(3, 38);
            this.chkMinOnUrl.Name = "chkMinOnUrl";
            this.chkMinOnUrl.Size = new System.Drawing.Size(204, 17);
            this.chkMinOnUrl.TabIndex = 15;
            this.chkMinOnUrl.Text = global::SafeKeeper.Languages.Variable.minonurl;
            this.chkMinOnUrl.UseVisualStyleBackColor = true;
            // 
            // chkClose
            // 
            this.chkClose.AutoSize = true;
            this.chkClose.Location = new System.Drawing.Point(3, 61);
            this.chkClose.Name = "chkClose";
            this.chkClose.Size = new System.Drawing.Size(132, 17);
            this.chkClose.TabIndex = 16;
            this.chkClose.Text = global::SafeKeeper.Languages.Variable.closeminimize;
            this.chkClose.UseVisualStyleBackColor = true;
            // 
            // chkFtpexplorer
            // 
            this.chkFtpexplorer.AutoSize = true;
            this.chkFtpexplorer.Location = new System.Drawing.Point(3, 130);
            this.chkFtpexplorer.Name = "chkFtpexplorer";
            this.chkFtpexplorer.Size = new System.Drawing.Size(152, 17);
            this.chkFtpexplorer.TabIndex = 17;
            this.chkFtpexplorer.Text = global::SafeKeeper.Languages.Variable.useftpexplorer;
            this.chkFtpexplorer.UseVisualStyleBackColor = true;
            // 
            // mSplit
            // 
            this.mSplit.Location = new System.Drawing.Point(12, 39);
            this.mSplit.Name = "mSplit";
            // 
            // mSplit.Panel1
            // 
            this.mSplit.Panel1.Controls.Add(this.chkUpdates);
            this.mSplit.Panel1.Controls.Add(this.chkRun);
            this.mSplit.Panel1.Controls.Add(this.chkTip);
            this.mSplit.Panel1.Controls.Add(this.chkConfirmExit);
            this.mSplit.Panel1.Controls.Add(this.chkMaskPassword);
            this.mSplit.Panel1.Controls.Add(this.chkLogfile);
            // 
            // mSplit.Panel2
            // 
            this.mSplit.Panel2.Controls.Add(this.chkDefaultBrowser);
            this.mSplit.Panel2.Controls.Add(this.chkAdvanced);
            this.mSplit.Panel2.Controls.Add(this.chkAutofill);
            this.mSplit.Panel2.Controls.Add(this.chkFtpexplorer);
            this.mSplit.Panel2.Controls.Add(this.chkMinOnUrl);
            this.mSplit.Panel2.Controls.Add(this.chkClose);
            this.mSplit.Size = new System.Drawing.Size(409, 237);
            this.mSplit.SplitterDistance = 197;
            this.mSplit.TabIndex = 18;
            // 
            // chkDefaultBrowser
            // 
            this.chkDefaultBrowser.AutoSize = true;
            this.chkDefaultBrowser.Location = new System.Drawing.Point(3, 84);
            this.chkDefaultBrowser.Name = "chkDefaultBrowser";
            this.chkDefaultBrowser.Size = new System.Drawing.Size(158, 17);
            this.chkDefaultBrowser.TabIndex = 19;
            this.chkDefaultBrowser.Text = global::SafeKeeper.Languages.Variable.defaultbrowser;
            this.chkDefaultBrowser.UseVisualStyleBackColor = true;
            // 
            // chkAdvanced
            // 
            this.chkAdvanced.AutoSize = true;
            this.chkAdvanced.Location = new System.Drawing.Point(3, 107);
            this.chkAdvanced.Name = "chkAdvanced";
            this.chkAdvanced.Size = new System.Drawing.Size(141, 17);
            this.chkAdvanced.TabIndex = 18;
            this.chkAdvanced.Text = global::SafeKeeper.Languages.Variable.advanced;
            this.chkAdvanced.UseVisualStyleBackColor = true;
            this.chkAdvanced.CheckedChanged += new System.EventHandler(this.chkAdvanced_CheckedChanged);
            // 
            // FormSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(439, 334);
            this.Controls.Add(this.mSplit);
            this.Controls.Add(this.comboIdioma);
            this.Controls.Add(this.labelidioma);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAccept);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::SafeKeeper.Languages.Variable.applicationsettings;
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.mSplit.Panel1.ResumeLayout(false);
            this.mSplit.Panel1.PerformLayout();
            this.mSplit.Panel2.ResumeLayout(false);
            this.mSplit.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mSplit)).EndInit();
            this.mSplit.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnAccept;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label labelidioma;
        private System.Windows.Forms.CheckBox chkRun;
        private System.Windows.Forms.ComboBox comboIdioma;
        private System.Windows.Forms.CheckBox chkTip;
        private System.Windows.Forms.CheckBox chkUpdates;
        private System.Windows.Forms.CheckBox chkConfirmExit;
        private System.Windows.Forms.CheckBox chkMaskPassword;
        private System.Windows.Forms.CheckBox chkLogfile;
        private System.Windows.Forms.CheckBox chkAutofill;
        private System.Windows.Forms.CheckBox chkMinOnUrl;
        private System.Windows.Forms.CheckBox chkClose;
        private System.Windows.Forms.CheckBox chkFtpexplorer;
        /// <summary>
        /// Panel1 holds the general startup and display options, and Panel2 holds the browser,
        /// autofill and advanced options.
        /// </summary>
        private System.Windows.Forms.SplitContainer mSplit;
        private System.Windows.Forms.CheckBox chkAdvanced;
        private System.Windows.Forms.CheckBox chkDefaultBrowser;
    }
}
