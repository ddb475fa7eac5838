/*
 * Modal dialog that shows one book record in three text boxes and, unless opened read-only, lets
 * the user edit it. It returns OK only when the name is not blank, and the caller then reads a new
 * BookRecord built from the boxes through Record. The record passed in is not modified.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SafeKeeper.Languages;

namespace SafeKeeper
{
    /// <summary>
    /// Shows and edits a passwords book record.
    /// </summary>
    public class FormRecord : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <param name="record">record shown</param>
        /// <param name="readOnly">the card can't be written: nothing is saved</param>
        public FormRecord(BookRecord record, bool readOnly)
        {
            InitializeComponent();

            // A null or empty name marks a new entry, so the title switches to the add-new text.
            Text = Translator.Translate(string.IsNullOrEmpty(record.Name) ? MessagesStrings.addnewitem : MessagesStrings.passwords);
            lbName.Text = Translator.Translate(MessagesStrings.name);
            lbUser.Text = Translator.Translate(MessagesStrings.user);
            lbPassword.Text = Translator.Translate(MessagesStrings.password);
            btAccept.Text = Translator.Translate(MessagesStrings.accept);
            btCancel.Text = Translator.Translate(MessagesStrings.cancel);

            // A null field shows as an empty box.
            tbName.Text = record.Name;
            tbUser.Text = record.User;
            tbPassword.Text = record.Password;
            // The masking follows the setting as it stands when the dialog opens.
            tbPassword.UseSystemPasswordChar = AppSettings.Default.MaskPassword;

            tbName.ReadOnly = readOnly;
            tbUser.ReadOnly = readOnly;
            tbPassword.ReadOnly = readOnly;
            // With Accept disabled, a read-only dialog ends only through Cancel or closing, never
            // with OK.
            btAccept.Enabled = !readOnly;
        }

        /// <summary>
        /// Record as edited.
        /// </summary>
        public BookRecord Record
        {
            get
            {
                // Built fresh on each read from the text as typed; the name is not trimmed here,
                // although the accept check trims it.
                BookRecord record = new BookRecord();
                record.Name = tbName.Text;
                record.User = tbUser.Text;
                record.Password = tbPassword.Text;
                return record;
            }
        }

        /// <summary>
        /// The name can't be empty: an empty name is a free record.
        /// </summary>
        private void OnAcceptClick(object sender, EventArgs e)
        {
            // Trim makes a name made only of spaces count as empty.
            if (tbName.Text.Trim().Length == 0)
            {
                MessageBox.Show(Translator.Translate(MessagesStrings.cantbeempty), Translator.Translate(MessagesStrings.warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbName = new Label();
            this.tbName = new TextBox();
            this.lbUser = new Label();
            this.tbUser = new TextBox();
            this.lbPassword = new Label();
            this.tbPassword = new TextBox();
            this.btAccept = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();
            // 
            // lbName
            // 
            this.lbName.Location = new Point(12, 15);
            this.lbName.Name = "lbName";
            this.lbName.Size = new Size(80, 20);
            this.lbName.TabIndex = 0;
            // 
            // tbName
            // 
            this.tbName.Location = new Point(98, 12);
            this.tbName.MaxLength = SKData.PasswordLength;
            this.tbName.Name = "tbName";
            this.tbName.Size = new Size(220, 20);
            this.tbName.TabIndex = 1;
            // 
            // lbUser
            // 
            this.lbUser.Location = new Point(12, 41);
            this.lbUser.Name = "lbUser";
            this.lbUser.Size = new Size(80, 20);
            this.lbUser.TabIndex = 2;
            // 
            // tbUser
            // 
            this.tbUser.Location = new Point(98, 38);
            this.tbUser.MaxLength = SKData.PasswordLength;
            this.tbUser.Name = "tbUser";
            this.tbUser.Size = new Size(220, 20);
            this.tbUser.TabIndex = 3;
            // 
            // lbPassword
            // 
            this.lbPassword.Location = new Point(12, 67);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new Size(80, 20);
            this.lbPassword.TabIndex = 4;
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new Point(98, 64);
            this.tbPassword.MaxLength = SKData.PasswordLength;
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new Size(220, 20);
            this.tbPassword.TabIndex = 5;
            // 
            // btAccept
            // 
            this.btAccept.Location = new Point(168, 97);
            this.btAccept.Name = "btAccept";
            this.btAccept.Size = new Size(72, 28);
            this.btAccept.TabIndex = 6;
            this.btAccept.UseVisualStyleBackColor = true;
            this.btAccept.Click += new EventHandler(this.OnAcceptClick);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(246, 97);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(72, 28);
            this.btCancel.TabIndex = 7;
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // FormRecord
            // 
            this.AcceptButton = this.btAccept;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(334, 137);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lbUser);
            this.Controls.Add(this.tbUser);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.btAccept);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRecord";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label lbName;
        private TextBox tbName;
        private Label lbUser;
        private TextBox tbUser;
        private Label lbPassword;
        private TextBox tbPassword;
        private Button btAccept;
        private Button btCancel;
    }
}
