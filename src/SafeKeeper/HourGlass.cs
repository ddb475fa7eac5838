/*
 * Shows the wait cursor for the lifetime of an object: the constructor sets the shared static
 * Enabled to true and Dispose sets it to false, so a using block restores the arrow afterward. The
 * state is read back from Cursor.Current, so overlapping instances share one setting and whichever
 * is disposed first resets it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SafeKeeper
{
    /// <summary>
    /// Hour glass helper class
    /// </summary>
    public class HourGlass : IDisposable
    {
        /// <summary>
        /// Show the hourglass until disposed
        /// </summary>
        public HourGlass()
        {
            Enabled = true;
        }

        /// <summary>
        /// Whether the cursor displayed is an hourglass
        /// </summary>
        public static bool Enabled
        {
            get { return Cursor.Current == Cursors.WaitCursor; }
            set
            {
                // Returning early when the cursor already matches avoids resetting it and sending
                // a repeated message.
                if (value != Enabled)
                {
                    Cursor.Current = value ? Cursors.WaitCursor : Cursors.Arrow;
                    Form activeForm = Form.ActiveForm;
                    if (activeForm != null)
                    {
                        // The message goes only to a live active form with a window handle,
                        // passing that same handle as wParam and 1 as lParam.
                        if (!activeForm.IsDisposed && activeForm.Handle != IntPtr.Zero)
                            SendMessage(activeForm.Handle, 0x0020, activeForm.Handle, (IntPtr)1);
                    }
                }
            }
        }
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        public void Dispose()
        {
            Enabled = false;
        }
    }
}
