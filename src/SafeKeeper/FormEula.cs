/*
 * Shows a translated licence dialog whose Accept and Decline buttons close it with OK or Cancel
 * and whose link opens the configured licence address. Its checkbox is read from and written back
 * to the ShowEula application setting.
 */
namespace SafeKeeper
{
    using SafeKeeper.Languages;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    public class FormEula : Form
    {
        private IContainer components = null;
        private Button m_BtnAccept;
        private Button m_BtnDecline;
        private CheckBox m_ChkDontShow;
        private LinkLabel m_EulaUrl;
        private Label m_LblAbstract;
        private Label m_LblEulaTitle;

        public FormEula()
        {
            this.InitializeComponent();
            // Reload runs after InitializeComponent because the controls must exist before their
            // designer texts are replaced with translated ones.
            this.Reload();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_BtnAccept = new Button();
            this.m_BtnDecline = new Button();
            this.m_ChkDontShow = new CheckBox();
            this.m_EulaUrl = new LinkLabel();
            this.m_LblAbstract = new Label();
            this.m_LblEulaTitle = new Label();
            base.SuspendLayout();
            this.m_BtnAccept.DialogResult = DialogResult.OK;
            this.m_BtnAccept.Location = new Point(0x121, 0x68);
            this.m_BtnAccept.Name = "m_BtnAccept";
            this.m_BtnAccept.Size = new Size(0x3a, 0x19);
            this.m_BtnAccept.TabIndex = 0;
            this.m_BtnAccept.Text = "Accept";
            this.m_BtnAccept.UseVisualStyleBackColor = true;
            this.m_BtnDecline.DialogResult = DialogResult.Cancel;
            this.m_BtnDecline.Location = new Point(0x161, 0x68);
            this.m_BtnDecline.Name = "m_BtnDecline";
            this.m_BtnDecline.Size = new Size(0x3a, 0x19);
            this.m_BtnDecline.TabIndex = 1;
            this.m_BtnDecline.Text = "Decline";
            this.m_BtnDecline.UseVisualStyleBackColor = true;
            this.m_ChkDontShow.AutoSize = true;
            this.m_ChkDontShow.Location = new Point(12, 0x70);
            this.m_ChkDontShow.Name = "m_ChkDontShow";
            this.m_ChkDontShow.Size = new Size(0x6c, 0x11);
            this.m_ChkDontShow.TabIndex = 3;
            this.m_ChkDontShow.Text = "Don't show ag&ain";
            this.m_ChkDontShow.UseVisualStyleBackColor = true;
            this.m_EulaUrl.AutoSize = true;
            this.m_EulaUrl.Location = new Point(130, 0x40);
            this.m_EulaUrl.Name = "m_EulaUrl";
            this.m_EulaUrl.Size = new Size(0x36, 13);
            this.m_EulaUrl.TabIndex = 4;
            this.m_EulaUrl.TabStop = true;
            this.m_EulaUrl.Text = "End User License Agreement";
            this.m_EulaUrl.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkLabelLinkClicked);
            this.m_LblAbstract.TextAlign = ContentAlignment.MiddleLeft;
            this.m_LblAbstract.Location = new Point(0x3e, 0x15);
            this.m_LblAbstract.Name = "m_LblAbstract";
            this.m_LblAbstract.Size = new Size(0x15d, 0x20);
            this.m_LblAbstract.TabIndex = 5;
            this.m_LblAbstract.Text = "";
            this.m_LblEulaTitle.Location = new Point(8, 9);
            this.m_LblEulaTitle.Name = "m_LblEulaTitle";
            this.m_LblEulaTitle.Size = new Size(0x30, 0x2c);
            this.m_LblEulaTitle.TabIndex = 6;
            this.AcceptButton = this.m_BtnAccept;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_BtnDecline;
            this.ClientSize = new Size(0x1a7, 0x8d);
            this.Controls.Add(this.m_LblEulaTitle);
            this.Controls.Add(this.m_LblAbstract);
            this.Controls.Add(this.m_EulaUrl);
            this.Controls.Add(this.m_ChkDontShow);
            this.Controls.Add(this.m_BtnDecline);
            this.Controls.Add(this.m_BtnAccept);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FormEula";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "EndUserLicenseAgreement";
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
            this.Load += new EventHandler(this.OnFormLoad);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            this.m_ChkDontShow.Checked = AppSettings.Default.ShowEula;
        }

        /// <summary>
        /// Saves on every close, whichever button or route closed the dialog, so the checkbox state
        /// persists even after Decline.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            AppSettings.Default.ShowEula = this.m_ChkDontShow.Checked;
            AppSettings.Default.Save();
        }

        private void Reload()
        {
            this.Text = Translator.Translate(MessagesStrings.eula);
            this.m_LblAbstract.Text = Translator.Translate(MessagesStrings.eulaabstract);
            this.m_EulaUrl.Text = Translator.Translate(MessagesStrings.eula);
            this.m_BtnAccept.Text = Translator.Translate(MessagesStrings.accept);
            this.m_BtnDecline.Text = Translator.Translate(MessagesStrings.decline);
            this.m_ChkDontShow.Text = Translator.Translate(MessagesStrings.dontshow);
        }

        private void OnLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process process = new Process();
            // Shell execution lets the operating system open the address with its default handler
            // instead of treating it as an executable path.
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.FileName = AppSettings.Default.EulaUrl;
            process.Start();
        }
    }
}
