/*
 * Checks the options dialog and the SIM unlock flow against registry values and the modem.state
 * file under HOME. The constructor resets the registry and deletes that file before each test, so
 * file assertions only match lines written during the current test. Option tests change controls,
 * click OK, and then read FixInterval, UnitsOfSpeed and ShowWarning from the registry and the
 * tracking and XTRA lines from the file. SIM tests pass a sequence of window actions, call
 * ProcessSimLockCheck, and check its return code, the last message text and the values read back
 * afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CustCtrl;
using TvGpsApp;
using Xunit;

namespace Tests
{
    public class OptionsAndSimTests
    {
        /// <summary>
        /// Static, so every test in the class reads and deletes the same file.
        /// </summary>
        static readonly string ModemState = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".local/share/GPSEnabler/modem.state");

        /// <summary>
        /// xUnit creates a new instance for each test, so this reset runs before every test.
        /// </summary>
        public OptionsAndSimTests()
        {
            Ui.FreshRegistry();
            if (File.Exists(ModemState)) File.Delete(ModemState);
        }

        [Fact]
        public void OptionsAreSavedAndAGobiModemGetsTrackingAndXtraSettings()
        {
            // With this adapter type the dialog opens with tracking checked and Details disabled,
            // as asserted below.
            Ui.Gpse("AdapterType=3");
            var dlg = new OptionDialog(false);
            var tracking = Ui.Get<CheckBox>(dlg, "chk_autotracking");
            var xtra = Ui.Get<CheckBox>(dlg, "checkBoxDownloadXtraData");
            Assert.True(tracking.Checked);
            // Details stays disabled until XTRA download is checked a few steps later.
            Assert.False(Ui.Get<Button>(dlg, "bt_details").Enabled);
            Ui.Get<GPSNumericUpDown>(dlg, "ud_interval").Value = 10;
            // Index 1 of the speed list is saved as km/h, as the registry check after OK shows.
            Ui.Get<ComboBox>(dlg, "cb_speed").SelectedIndex = 1;
            Ui.Get<CheckBox>(dlg, "checkShowWarning").Checked = false;
            tracking.Checked = false;
            xtra.Checked = true;
            Assert.True(Ui.Get<Button>(dlg, "bt_details").Enabled);

            string validity = null;
            // The lambda reads the validity label while the ExtraDetail window is still open,
            // because OK closes it. The 24 entered there later appears in the file as
            // XtraInterval=24.
            Ui.Script(Ui.On<ExtraDetail>(d => { validity = d.lb_validity.Text; d.ud_download_interval.Value = 24; Ui.Click(d, "bt_ok"); }));
            Ui.Click(dlg, "bt_details");
            Assert.StartsWith("XTRA data valid from 2024-12-15 00:00 UTC to 2024-12-22 00:00 UTC", validity);
            // Nothing is saved until OK is clicked, so the registry and file checks come after it.
            Ui.Click(dlg, "bt_ok");

            Assert.Equal(10, Ui.GpsKey().GetValue("FixInterval"));
            Assert.Equal("km/h", Ui.GpsKey().GetValue("UnitsOfSpeed"));
            Assert.Equal("false", Ui.GpsKey().GetValue("ShowWarning"));
            Assert.True(dlg.g_bIsChanged);
            // Unchecked tracking and checked XTRA download are written to the file as 0 and 1.
            string modem = File.ReadAllText(ModemState);
            Assert.Contains("AutoTracking=0", modem);
            Assert.Contains("XtraAutoDownload=1", modem);
            Assert.Contains("XtraInterval=24", modem);
        }

        [Fact]
        public void StoredValuesOutOfRangeOrMissingKeepTheOtherOptions()
        {
            Ui.Gpse("AdapterType=3");
            // The key is opened writable so values can be changed and removed before the dialog
            // reads them.
            var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler", true);
            // 0 is below the 1 to 60 range, and the dialog saves it back as 1.
            key.SetValue("FixInterval", 0);
            // A unit outside the list is kept exactly as stored when OK is clicked.
            key.SetValue("UnitsOfSpeed", "knots");
            // DeleteValue throws if the value is absent. With it removed, the XTRA interval is
            // written as 72 after OK.
            key.DeleteValue("DownloadIntervalTime");
            var dlg = new OptionDialog(false);
            Ui.Get<CheckBox>(dlg, "checkBoxDownloadXtraData").Checked = true;
            Ui.Click(dlg, "bt_ok");
            Assert.Equal(1, Ui.GpsKey().GetValue("FixInterval"));
            Assert.Equal("knots", Ui.GpsKey().GetValue("UnitsOfSpeed"));
            Assert.Equal("true", Ui.GpsKey().GetValue("ShowWarning"));
            Assert.Contains("XtraInterval=72", File.ReadAllText(ModemState));
        }

        [Fact]
        public void ATypedFixIntervalOutOfRangeRevertsWithItsWarning()
        {
            Ui.Gpse();
            var ud = Ui.Get<GPSNumericUpDown>(new OptionDialog(false), "ud_interval");
            // A valid value is entered first so there is a known value to revert to.
            ud.Text = "5";
            // This comes before the out-of-range entry because the warning is raised while that
            // Text assignment runs.
            Ui.Script(Ui.Box());
            // 99 is over the 60-second limit, so the warning text is recorded and the box goes
            // back to 5.
            ud.Text = "99";
            Assert.Equal("The fix interval must be between 1 and 60 seconds.", Ui.LastMessage);
            Assert.Equal("5", ud.Text);
        }

        [Fact]
        public void AutoSensingAdapterSetsTrackingThroughTheGpsEnabler()
        {
            // With this adapter type, the tracking box follows AutoSensing: 0 shows unchecked, and
            // checking the box and clicking OK stores 1.
            Ui.Gpse("AdapterType=5", "AutoSensing=0");
            var dlg = new OptionDialog(false);
            var tracking = Ui.Get<CheckBox>(dlg, "chk_autotracking");
            Assert.False(tracking.Checked);
            tracking.Checked = true;
            Ui.Click(dlg, "bt_ok");
            Assert.Equal("1", Ui.GpseValue("AutoSensing"));
        }

        [Fact]
        public void LockedSimCostsARetryForAWrongPinAndTheRightOneUnlocks()
        {
            // The steps run in this order: enter the wrong PIN 0000, dismiss its error box, read
            // the retries count and enter 1234, then read the status and close.
            Ui.Gpse("SimLocked=1");
            string retriesAfterWrongPin = null, status = null;
            Ui.Script(
                Ui.On<SimLockCheck_Window>(w => { w.PIN_TextBox.Text = "0000"; Ui.Click(w, "SimLockCheck_Unlock_Button"); }),
                Ui.Box(),
                Ui.On<SimLockCheck_Window>(w => { retriesAfterWrongPin = w.PinRetriesLeft_TextBox.Text; w.PIN_TextBox.Text = "1234"; Ui.Click(w, "SimLockCheck_Unlock_Button"); }),
                Ui.On<SimLockCheck_Window>(w => { status = Ui.Get<Label>(w, "Unlock_Status_Label_Value").Text; Ui.Click(w, "SimLockCheck_Close_Button"); }));
            // Returns 1 after a successful unlock.
            uint result = new SimLockCheck_Window().ProcessSimLockCheck(Point.Empty);
            Assert.Equal("PIN code is incorrect. Please try again.", Ui.LastMessage);
            // One wrong PIN leaves 2 retries.
            Assert.Equal("2", retriesAfterWrongPin);
            Assert.Equal("SIM card unlocked. Click Close to quit.", status);
            Assert.Equal(1u, result);
            Assert.Equal("0", Ui.GpseValue("SimLocked"));
            // A second check on the now unlocked SIM returns 0.
            Assert.Equal(0u, new SimLockCheck_Window().ProcessSimLockCheck(Point.Empty));
        }

        [Fact]
        public void BlockedSimOpensTheUnblockWindowThatRefusesAShortPukAndUnblocksWithTheRightOne()
        {
            // The PUK 123 has three digits and is rejected. The retry changes only the PUK, so the
            // PIN and confirm boxes still hold 4321, which becomes the stored Pin.
            Ui.Gpse("SimBlocked=1");
            Ui.Script(
                Ui.On<SimUnblock_Window>(w => { w.txtPUK.Text = "123"; w.txtPIN.Text = "4321"; w.txtConfirmPIN.Text = "4321"; Ui.Click(w, "btnUnblock"); }),
                Ui.Box(),
                Ui.On<SimUnblock_Window>(w => { w.txtPUK.Text = "12345678"; Ui.Click(w, "btnUnblock"); }));
            // Unblocking the SIM from the unblock window makes the check return 0.
            Assert.Equal(0u, new SimLockCheck_Window().ProcessSimLockCheck(Point.Empty));
            Assert.Equal("PUK code must be 8 digits long.", Ui.LastMessage);
            Assert.Equal("4321", Ui.GpseValue("Pin"));
            Assert.Equal("0", Ui.GpseValue("SimBlocked"));
        }

        [Fact]
        public void NoSimIsReportedAndGives3()
        {
            // With no SIM present, the check shows one message and returns 3.
            Ui.Gpse("SimPresent=0");
            Ui.Script(Ui.Box());
            Assert.Equal(3u, new SimLockCheck_Window().ProcessSimLockCheck(Point.Empty));
            Assert.StartsWith("No SIM card is detected.", Ui.LastMessage);
        }
    }
}
