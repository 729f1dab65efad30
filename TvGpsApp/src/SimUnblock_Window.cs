/*
 * Runs a modal dialog that takes a PUK and a new PIN twice, checks them locally, sends them to the
 * GPS Enabler server, and records the result as SimStatus. Invalid entries and a wrong PUK keep
 * the window open for another try. Only a server result other than wrong PUK closes the window and
 * writes the registry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TvGpsApp
{
    /// <summary>
    /// Unblocks a blocked SIM with its PUK and a new PIN. SimLockCheck_Window.ProcessSimLockCheck
    /// opens it and, after OK, reads SimStatus under the GpsEnabler key: 0 when the SIM was
    /// unblocked (device enabled), 1 when it cannot be (device disabled).
    /// </summary>
    public class SimUnblock_Window : Form
    {
        /// <summary>
        /// NewEntry caps the PUK box at this length and the click check rejects anything shorter,
        /// so only exactly 8 digits pass.
        /// </summary>
        const int PUK_LENGTH = 8;
        const int PIN_MIN_LENGTH = 4;
        const int PIN_MAX_LENGTH = 8;
        /// <summary>
        /// This is the one server result that means a retry. Every other nonzero result is recorded
        /// as a blocked SIM.
        /// </summary>
        const uint E_WRONG_PUK = 1;
        public TextBox txtPUK;
        public TextBox txtPIN;
        public TextBox txtConfirmPIN;
        private Button btnUnblock;
        private Button btnClose;
        private GPSESvr.CGPSEnablerClass oGpseSvrObj = new GPSESvr.CGPSEnablerClass();

        public SimUnblock_Window()
        {
            Text = Resx.SimLockCheck_Window.IDS_UNBLOCK_WINDOW;
            BackColor = Color.Black;
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // The window opens at whatever Location its opener sets before showing it, or at the
            // form's default position if none is set.
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(330, 140);
            txtPUK = NewEntry(Resx.SimLockCheck_Window.IDS_LABEL_PUK, 12, PUK_LENGTH);
            txtPIN = NewEntry(Resx.SimLockCheck_Window.IDS_ENTER_PIN, 42, PIN_MAX_LENGTH);
            txtConfirmPIN = NewEntry(Resx.SimLockCheck_Window.IDS_LABEL_CONFIRM_PIN, 72, PIN_MAX_LENGTH);
            btnUnblock = new Button { Text = Resx.SimLockCheck_Window.IDS_BUTTON_UNBLOCK, Location = new Point(162, 104), BackColor = Color.Black };
            // Close ends the dialog with Cancel without contacting the server, so SimStatus is
            // left as it was.
            btnClose = new Button { Text = Resx.SimLockCheck_Window.IDS_BUTTON_CLOSE, Location = new Point(243, 104), BackColor = Color.Black, DialogResult = DialogResult.Cancel };
            btnUnblock.Click += new EventHandler(btnUnblock_Click);
            Controls.AddRange(new Control[] { btnUnblock, btnClose });
            AcceptButton = btnUnblock;
            CancelButton = btnClose;
        }

        private TextBox NewEntry(string strLabel, int y, int nMaxLength)
        {
            Controls.Add(new Label { Text = strLabel, Location = new Point(12, y + 3), Size = new Size(170, 20) });
            TextBox box = new TextBox { Location = new Point(190, y), Size = new Size(128, 20), MaxLength = nMaxLength, UseSystemPasswordChar = true };
            // Only digits and backspace (8) get through; any other typed key is swallowed.
            box.KeyPress += delegate (object sender, KeyPressEventArgs e) { e.Handled = !Char.IsDigit(e.KeyChar) && e.KeyChar != 8; };
            Controls.Add(box);
            return box;
        }

        /// <summary>
        /// The entries are checked in order, each with its own message; only then is the PUK sent.
        /// </summary>
        private void btnUnblock_Click(object sender, EventArgs e)
        {
            string strMessage = null;
            // The first failing rule wins. For example, a PUK of "1234" gives the short-PUK
            // message even when both PIN boxes are empty.
            if (txtPUK.Text.Length == 0)
                strMessage = Resx.SimLockCheck_Window.IDS_MSGBX_ENTER_PUK;
            else if (txtPUK.Text.Length < PUK_LENGTH)
                strMessage = Resx.SimLockCheck_Window.IDS_MSGBX_PUK_LESS;
            else if (txtPIN.Text.Length == 0)
                strMessage = Resx.SimLockCheck_Window.IDS_MSGBX_ENTER_PIN;
            else if (txtPIN.Text.Length < PIN_MIN_LENGTH)
                strMessage = Resx.SimLockCheck_Window.IDS_MSGBX_PIN_LESS;
            else if (txtConfirmPIN.Text.Length < PIN_MIN_LENGTH)
                strMessage = Resx.SimLockCheck_Window.IDS_MSGBX_CONFIRM_PIN;
            else if (txtPIN.Text != txtConfirmPIN.Text)
                strMessage = Resx.SimLockCheck_Window.IDS_MSGBX_PIN_MISMATCH;
            if (strMessage != null)
            {
                MessageBox.Show(strMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            uint hr;
            oGpseSvrObj.UnblockSimPin(out hr, txtPUK.Text, txtPIN.Text);
            // Only the PUK box is cleared, so the user can retype it while the PINs stay filled
            // in.
            if (hr == E_WRONG_PUK)
            {
                txtPUK.Text = "";
                MessageBox.Show(Resx.SimLockCheck_Window.IDS_MSGBX_WRONG_PUK, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            Logger.LogMessageDebug("TvGpsApp::SimUnblock_Window: unblock result " + hr);
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Evritra\\GpsEnabler");
            // A result of 0 is stored as 0, and any other value is stored as 1.
            key.SetValue("SimStatus", hr == 0 ? 0 : 1, RegistryValueKind.DWord);
            if (hr != 0)
                MessageBox.Show(Resx.SimLockCheck_Window.IDS_LABEL_SIM_BLOCKED_CHANGE_SIM, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            // Setting DialogResult closes the modal window, so the opener can read SimStatus right
            // after this.
            DialogResult = DialogResult.OK;
        }
    }
}
