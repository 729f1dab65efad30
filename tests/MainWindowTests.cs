/*
 * Drives the main GPS window end to end: starting and stopping tracking against a receiver fed on
 * port 9, the SIM states that keep GPS off, options changing the refresh period, the launch
 * button, and restoring a minimized window from a window message. The constructor resets the
 * registry, sets a one-second fix interval and sets the enabler settings to report NMEA port 9, so
 * each test starts from the same state. Tests that need a SIM condition rewrite those settings
 * before they create the window, because the check happens when Start is clicked.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TvGpsApp;
using Xunit;

namespace Tests
{
    public class MainWindowTests
    {
        public MainWindowTests()
        {
            Ui.FreshRegistry();
            // A FixInterval of 1 is expected to become a Display_Timer interval of 1000 ms, as the
            // start test asserts.
            Registry().SetValue("FixInterval", 1);
            Ui.Gpse("NmeaComPort=9");
        }

        static Microsoft.Win32.RegistryKey Registry()
        {
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler", true);
        }

        [Fact]
        public void StartShowsTheFedSatellitesFixPositionAltitudeAndSpeedAndStopClearsThem()
        {
            // The receiver feeds port 9, matching NmeaComPort=9; because of the using order the
            // window is disposed before the receiver.
            using (new Receiver(9))
            using (var main = new TvGpsApp.TvGpsApp())
            {
                main.Show();
                Ui.Click(main.Start_Button);
                Assert.True(main.Display_Timer.Enabled);
                Assert.Equal(1000, main.Display_Timer.Interval);
                // Waits for both a fix and a non-zero speed, since the labels only change on timer
                // ticks.
                Assert.True(Receiver.Pump(() => main.Fix_Label.Text.StartsWith("Satellite Fix Obtained") && main.Speed_Label.Text != "0.00 mph"));
                Assert.Equal("Satellite Fix Obtained (3D Fix)", main.Fix_Label.Text);
                Assert.StartsWith("48°07.0", main.Position_Label.Text);
                Assert.Contains("'N / 011°31.0", main.Position_Label.Text);
                Assert.StartsWith("54", main.Altitude_Label.Text);
                Assert.EndsWith(" m", main.Altitude_Label.Text);
                // The speed is 10 knots ("010.", asserted below); 10 × 1.150779 ≈ 11.51 mph, which
                // falls in this range.
                Assert.InRange(double.Parse(main.Speed_Label.Text.Replace(" mph", "")), 11.5, 12.5);
                Assert.Equal(new[] { 4, 5, 9, 12, 24, 25, 29 }, main.SatView.gsvdata.Where(s => s.SatId != 0).Select(s => s.SatId));
                // Both views share one array, so one update feeds the sky view and the bar view.
                Assert.Same(main.SatView.gsvdata, main.BarView.gsvdata);
                // 48°07.0' is 48 + 7.0 / 60 ≈ 48.1167, checked to two decimals.
                Assert.Equal(48.117, main.SatView.Latitude, 2);

                // The units are changed in the registry while the window is running, and the label
                // must switch on a later tick without a restart.
                Registry().SetValue("UnitsOfSpeed", "knots");
                Assert.True(Receiver.Pump(() => main.Speed_Label.Text.EndsWith(" knots")));
                Assert.StartsWith("010.", main.Speed_Label.Text);

                // Stop must disable the timer, clear the view data and the labels, and drop the
                // serial port object.
                Ui.Click(main.Stop_Button);
                Assert.False(main.Display_Timer.Enabled);
                Assert.Null(main.SatView.gsvdata);
                Assert.Equal("", main.Fix_Label.Text + main.Position_Label.Text + main.Speed_Label.Text);
                Assert.Null(main.g_oGpsLib.g_GpsaPort);
            }
        }

        [Fact]
        public void StartWithoutASimLeavesTheGpsOff()
        {
            // SimPresent=0 makes the enabler report the SIM as removed, so Start must stop before
            // opening a port.
            Ui.Gpse("NmeaComPort=9", "SimPresent=0");
            using (var main = new TvGpsApp.TvGpsApp())
            {
                main.Show();
                // Start is expected to show a message box; the script handles it so the click does
                // not block, and its text is read back through LastMessage.
                Ui.Script(Ui.Box());
                Ui.Click(main.Start_Button);
                Assert.StartsWith("No SIM card", Ui.LastMessage);
                Assert.False(main.Display_Timer.Enabled);
                Assert.Null(main.g_oGpsLib.g_GpsaPort);
            }
        }

        [Fact]
        public void CloseInThePinWindowGivesTheMainWindowBack()
        {
            Ui.Gpse("NmeaComPort=9", "SimLocked=1");
            using (var main = new TvGpsApp.TvGpsApp())
            {
                main.Show();
                // SimLocked=1 brings up the PIN window on Start; closing it without a PIN must
                // leave tracking off and the main window enabled again.
                Ui.Script(Ui.On<SimLockCheck_Window>(w => Ui.Click(w, "SimLockCheck_Close_Button")));
                Ui.Click(main.Start_Button);
                Assert.False(main.Display_Timer.Enabled);
                Assert.True(main.Enabled);
            }
        }

        [Fact]
        public void ChangingTheFixIntervalInOptionsChangesTheRefreshPeriod()
        {
            using (var main = new TvGpsApp.TvGpsApp())
            {
                main.Show();
                // An interval of 7 seconds is expected to give 7 × 1000 = 7000 ms.
                Ui.Script(Ui.On<OptionDialog>(d => { Ui.Get<NumericUpDown>(d, "ud_interval").Value = 7; Ui.Click(d, "bt_ok"); }));
                main.Options_Menu.PerformClick();
                Assert.Equal(7000, main.Display_Timer.Interval);
            }
        }

        [Fact]
        public void LaunchWritesTheOnlineMapAtTheFixOrStartsTheSelectedApplication()
        {
            using (var main = new TvGpsApp.TvGpsApp())
            {
                main.Show();
                // The sentence is parsed directly, with no receiver: 4807.0380 gives 48 + 7.038 /
                // 60 ≈ 48.1173, and 01131.0000 gives 11 + 31 / 60 ≈ 11.51666.
                main.g_oGpsLib.ParseData("$GPRMC,101500.000,A,4807.0380,N,01131.0000,E,010.0,084.4,130325,003.1,W*6C\r\n");
                main.GPSApp_ComboBox.SelectedItem = "Google Maps Online";
                Ui.Click(main.Launch_Button);
                string map = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GPSEnabler", "map.htm");
                Assert.Contains("map.setCenter(new GLatLng(48.1173", File.ReadAllText(map));
                Assert.Contains(",11.51666", File.ReadAllText(map));
                Assert.Contains("<META HTTP-EQUIV=\"Refresh\" CONTENT=\"62\">", File.ReadAllText(map));

                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                // The "tool.exe" file is a shell script that creates the marker file "ran", so a
                // successful launch can be detected; chmod makes the script executable.
                File.WriteAllText(Path.Combine(dir, "tool.exe"), "#!/bin/sh\ntouch \"" + dir + "/ran\"\n");
                Mono.Unix.Native.Syscall.chmod(Path.Combine(dir, "tool.exe"), Mono.Unix.Native.FilePermissions.ACCESSPERMS);
                main.AddApplicationInfoToRegistry("Tool", Path.Combine(dir, "tool.exe"), false);
                // The list is reloaded so that the combo box offers the newly registered "Tool"
                // entry.
                main.InitializeGPSAppList();
                main.GPSApp_ComboBox.SelectedItem = "Tool";
                Ui.Click(main.Launch_Button);
                // The launched program runs on its own, so the test waits up to 3000 ms for the
                // marker file.
                Assert.True(Receiver.Pump(() => File.Exists(Path.Combine(dir, "ran")), 3000));
            }
        }

        [Fact]
        public void WindowSizeMessageRestoresTheMinimizedWindow()
        {
            using (new WindowManager())
            using (var main = new TvGpsApp.TvGpsApp())
            {
                main.Show();
                main.WindowState = FormWindowState.Minimized;
                Assert.True(Receiver.Pump(() => main.WindowState == FormWindowState.Minimized));
                // 0x0400 is WM_USER; WM_USER + 2, sent straight to WndProc, is expected to bring
                // the minimized window back to Normal.
                Ui.Call(main, "WndProc", Message.Create(main.Handle, 0x0400 + 2, IntPtr.Zero, IntPtr.Zero));
                Assert.True(Receiver.Pump(() => main.WindowState == FormWindowState.Normal));
            }
        }
    }
}
