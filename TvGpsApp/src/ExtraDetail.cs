using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TvGpsApp
{
    /// <summary>
    /// XTRA details, opened by the Options dialog's Details button: shows how long the XTRA
    /// (assisted GPS) data on the modem is valid, and holds the automatic download interval in
    /// hours, stored as DownloadIntervalTime under the GpsEnabler key, where OptionDialog's OK
    /// reads it and sends it to the modem.
    /// </summary>
    public class ExtraDetail : Form
    {
        private static readonly DateTime GpsEpoch = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);
        public Label lb_validity;
        public NumericUpDown ud_download_interval;
        private Button bt_ok;
        private Button bt_cancel;

        /// <param name="bDownloadEnabled">true while automatic XTRA download is on; the interval can be changed only then</param>
        public ExtraDetail(bool bDownloadEnabled)
        {
            Text = "XTRA Details";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 130);
            lb_validity = new Label { Location = new Point(12, 12), Size = new Size(296, 36) };
            Label lb_interval = new Label { Text = "Download interval (hours):", Location = new Point(12, 58), AutoSize = true };
            ud_download_interval = new NumericUpDown { Location = new Point(180, 56), Size = new Size(60, 20), Minimum = 1, Maximum = 168, Enabled = bDownloadEnabled };
            bt_ok = new Button { Text = "OK", Location = new Point(152, 94), DialogResult = DialogResult.OK };
            bt_cancel = new Button { Text = "Cancel", Location = new Point(233, 94), DialogResult = DialogResult.Cancel };
            bt_ok.Click += new EventHandler(bt_ok_Click);
            Controls.AddRange(new Control[] { lb_validity, lb_interval, ud_download_interval, bt_ok, bt_cancel });
            AcceptButton = bt_ok;
            CancelButton = bt_cancel;

            ShowValidity();
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler");
            int interval = 72;
            if (key != null)
                int.TryParse(Convert.ToString(key.GetValue("DownloadIntervalTime", 72)), out interval);
            ud_download_interval.Value = Math.Max(ud_download_interval.Minimum, Math.Min(ud_download_interval.Maximum, interval));
        }

        /// <summary>
        /// The modem gives the start of the data as a GPS week and an offset in minutes into it,
        /// and the length in hours.
        /// </summary>
        private void ShowValidity()
        {
            try
            {
                ushort week, offset, duration;
                Gobi2k3kAPIs.QCWWANConnect();
                int ret = Gobi2k3kAPIs.GetXTRAValidity(out week, out offset, out duration);
                Gobi2k3kAPIs.QCWWANDisconnect();
                if (ret != 0)
                {
                    lb_validity.Text = "XTRA data validity is not available.";
                    return;
                }
                DateTime start = GpsEpoch.AddDays(week * 7).AddMinutes(offset);
                lb_validity.Text = "XTRA data valid from " + start.ToString("yyyy-MM-dd HH:mm") + " UTC to "
                    + start.AddHours(duration).ToString("yyyy-MM-dd HH:mm") + " UTC.";
            }
            catch (Exception ex)
            {
                lb_validity.Text = "XTRA data validity is not available.";
                Logger.LogMessageDebug("TvGpsApp::ExtraDetail.ShowValidity() : " + ex.ToString());
            }
        }

        private void bt_ok_Click(object sender, EventArgs e)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Evritra\\GpsEnabler");
            key.SetValue("DownloadIntervalTime", (int)ud_download_interval.Value, RegistryValueKind.DWord);
        }
    }
}
