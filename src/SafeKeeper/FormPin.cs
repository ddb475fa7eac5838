/*
 * Modal dialog that collects a numeric PIN or PUK, or a free-text file password when Alfanumeric
 * is set. On acceptance it exposes the code as ASCII bytes through Pin and sets DialogResult to
 * Yes. The constructor fixes the required length from the PIN or PUK choice, Alfanumeric only
 * changes the text box limit, and OnAcceptClick applies the rules.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using SafeKeeper.Languages;
using SafeKeeper.Cards.SK1032;

namespace SafeKeeper
{
    /// <summary>
    /// Asks the card PIN, the PUK or a file password.
    /// </summary>
    public class FormPin : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Digit count required in numeric mode, which is also the text box limit there.
        /// </summary>
        private readonly int length;
        private bool alfanumeric;

        /// <summary>
        /// Code accepted.
        /// </summary>
        public byte[] Pin { get; private set; }

        /// <summary>
        /// A password of up to 16 characters of any kind instead of digits.
        /// </summary>
        public bool Alfanumeric
        {
            get
            {
                return alfanumeric;
            }

            set
            {
                alfanumeric = value;
                // Setting Alfanumeric back to false restores the numeric limit; in alphanumeric
                // mode the limit is the 16-byte key length.
                tbPin.MaxLength = alfanumeric ? SK1032.TRANSPORT_KEY.Length : length;
            }
        }

        /// <param name="admin">PUK instead of PIN</param>
        public FormPin(bool admin)
        {
            InitializeComponent();

            length = admin ? SKData.PukLength : SKData.PinLength;
            tbPin.MaxLength = length;
            // SetTitle can override both this title and the label afterwards.
            SetTitle(Translator.Translate(MessagesStrings.passwordentry), admin ? "PUK" : "PIN");
            btAccept.Text = Translator.Translate(MessagesStrings.accept);
            btCancel.Text = Translator.Translate(MessagesStrings.cancel);
        }

        public void SetTitle(string title, string label)
        {
            Text = title;
            lbPin.Text = label;
        }

        /// <summary>
        /// Check the code: not empty; digits only and all of them unless alfanumeric.
        /// </summary>
        private void OnAcceptClick(object sender, EventArgs e)
        {
            string code = tbPin.Text;
            MessagesStrings error;

            // The checks run in order and the first failure picks the message. For example, with a
            // length of 4, the entry "123" passes the digit check and fails on notenoughdigits.
            if (code.Length == 0)
                error = MessagesStrings.emptynotallowed;
            else if (!Alfanumeric && !code.All(c => c >= '0' && c <= '9'))
                error = MessagesStrings.digits;
            else if (!Alfanumeric && code.Length < length)
                error = MessagesStrings.notenoughdigits;
            else
            {
                // Encoding.ASCII turns any non-ASCII character of an alphanumeric password into
                // '?'.
                Pin = Encoding.ASCII.GetBytes(code);
                // Callers must test for Yes, not OK; setting it closes the modal dialog.
                DialogResult = DialogResult.Yes;
                return;
            }

            // After the warning the dialog stays open for another try.
            MessageBox.Show(Translator.Translate(error), Translator.Translate(MessagesStrings.warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbPin = new Label();
            this.tbPin = new TextBox();
            this.btAccept = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();
            // 
            // lbPin
            // 
            this.lbPin.Location = new Point(12, 15);
            this.lbPin.Name = "lbPin";
            this.lbPin.Size = new Size(100, 20);
            this.lbPin.TabIndex = 0;
            // 
            // tbPin
            // 
            this.tbPin.Location = new Point(118, 12);
            this.tbPin.Name = "tbPin";
            this.tbPin.PasswordChar = '*';
            this.tbPin.Size = new Size(150, 20);
            this.tbPin.TabIndex = 1;
            // 
            // btAccept
            // 
            this.btAccept.Location = new Point(118, 45);
            this.btAccept.Name = "btAccept";
            this.btAccept.Size = new Size(72, 28);
            this.btAccept.TabIndex = 2;
            this.btAccept.UseVisualStyleBackColor = true;
            this.btAccept.Click += new EventHandler(this.OnAcceptClick);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(196, 45);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(72, 28);
            this.btCancel.TabIndex = 3;
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // FormPin
            // 
            this.AcceptButton = this.btAccept;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(284, 85);
            this.Controls.Add(this.lbPin);
            this.Controls.Add(this.tbPin);
            this.Controls.Add(this.btAccept);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPin";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label lbPin;
        private TextBox tbPin;
        private Button btAccept;
        private Button btCancel;
    }
}
