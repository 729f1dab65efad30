/*
 * Tests the map window: the generated map page, its status bar, network notices, the options
 * dialog, window messages and the Ctrl+S shortcut. The constructor clears the application's
 * registry tree, sets the Internet zone level, points the PingHost setting at localhost and
 * deletes Bing.htm, so each test sees only the page it writes. Send builds a Message for the
 * window handle and passes it to WndProc, without going through the message queue. Receiver
 * supplies a GPS feed on COM9 for the tests that need a fix. The last test runs TvMaps.exe as a
 * separate process and drives it with xdotool.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using TvMaps;
using Xunit;

namespace Tests
{
    public class TvMapsTests
    {
        /// <summary>
        /// The map page is written to this path, and the tests read it to check its contents.
        /// </summary>
        static readonly string BingPage = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GPSEnabler", "Bing.htm");
        /// <summary>
        /// WM_SYSCOMMAND is the standard Windows system-menu message; the others are the message
        /// ids the map window handles in WndProc.
        /// </summary>
        const int WM_GPS_STATUSCHANGE = 0x0410, WM_OPENCLOSECOMPORTCMD = 0x0404, WM_TRACKINGSTATECHANGE = 0x0408, WM_WINDOWSIZE = 0x0402, WM_SYSCOMMAND = 0x0112;

        public TvMapsTests()
        {
            // false stops DeleteSubKeyTree from throwing when the tree is absent.
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Evritra", false);
            // Windows always has the Internet zone's level; a level below High, written through to disk.
            using (var zone = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3"))
                zone.SetValue("CurrentLevel", 0x11500);
            // localhost answers, so the page is written on start. One test replaces it with an
            // unreachable host.
            PingHost("localhost");
            Ui.Gpse("NmeaComPort=9");
            if (File.Exists(BingPage)) File.Delete(BingPage);
        }

        static void PingHost(string host)
        {
            // The settings class is reached by reflection through the map assembly. Its Default
            // instance is static, so the value stays set for the rest of the process.
            var settings = (SettingsBase)typeof(ZalneRiaMaps).Assembly.GetType("TvMaps.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["PingHost"] = host;
        }

        static ToolStripStatusLabel Label(ZalneRiaMaps maps, string name) { return Ui.Get<ToolStripStatusLabel>(maps, name); }
        static GPSC.GpsComServer Gps(ZalneRiaMaps maps) { return Ui.Get<GPSC.GpsComServer>(maps, "oGpsComServer"); }
        static RegistryKey MapsKey() { return Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler\ZalneRia Maps"); }

        static void Send(ZalneRiaMaps maps, int msg, int wParam, int lParam = 0)
        {
            // Message.Create takes wParam and lParam as IntPtr, hence the casts.
            Ui.Call(maps, "WndProc", Message.Create(maps.Handle, msg, (IntPtr)wParam, (IntPtr)lParam));
        }

        [Fact]
        public void StartWritesDefaultsAndTheMapPageAtTheStoredPositionThenAtTheFix()
        {
            using (new Receiver(9))
            {
                var maps = new ZalneRiaMaps();
                Assert.Equal("mph", Ui.GpsKey().GetValue("UnitsOfSpeed"));
                Assert.Equal("5", MapsKey().GetValue("RefreshTime"));
                // With no saved window values, the window opens at 200,100 with a size of 800 ×
                // 500.
                Assert.Equal(new System.Drawing.Point(200, 100), maps.Location);
                Assert.Equal(new System.Drawing.Size(800, 500), maps.Size);
                Assert.Equal("ZalneRia Maps", maps.Text);
                string page = File.ReadAllText(BingPage);
                // Before a fix, the page is centred on 0,0 at zoom 1. The stored refresh time of 5
                // seconds becomes 5000 ms in setInterval.
                Assert.Contains("center: new Microsoft.Maps.Location(0, 0),\r\nzoom: 1", page);
                Assert.Contains("mapTypeId: Microsoft.Maps.MapTypeId.road", page);
                Assert.Contains("setInterval(\"RefreshMarker()\", 5000)", page);

                Assert.True(Receiver.Pump(() => Gps(maps).SatFix == "Satellite Fix Obtained"));
                // Once a fix exists, LoadMap rewrites the page centred on the parsed latitude.
                Ui.Call(maps, "LoadMap");
                Assert.Contains("center: new Microsoft.Maps.Location(48.1173", File.ReadAllText(BingPage));
                maps.Close();
            }
        }

        [Fact]
        public void AnUnreachablePingHostLeavesThePageAndShowsTheNetworkNotice()
        {
            // A name under .invalid never resolves, so no page is written and the notice appears
            // once the window is shown.
            PingHost("unreachable.invalid");
            var maps = new ZalneRiaMaps();
            Assert.False(File.Exists(BingPage));
            maps.Show();
            Assert.True(Label(maps, "NetworkStatus").Visible);
            Assert.Equal("Network disconnected. The map cannot be updated.", Label(maps, "NetworkStatus").Text);
            maps.Close();
        }

        /// <summary>The event system calls from a thread of its own; the notice hides when its timer elapses.</summary>
        [Fact]
        public void SensNoticesShowTheNetworkStateUntilTheirTimerHidesIt()
        {
            var maps = new ZalneRiaMaps();
            maps.Show();
            // With this on, touching a control from the worker thread without marshalling throws,
            // and the exception is caught into error. finally turns it off again.
            Control.CheckForIllegalCrossThreadCalls = true;
            try
            {
                Exception error = null;
                // Runs the callback on a new thread, as the event system does, and pumps messages
                // until that thread ends so any marshalled updates can run.
                Action<Action> fromSens = sens =>
                {
                    var thread = new System.Threading.Thread(() => { try { sens(); } catch (Exception e) { error = e; } });
                    thread.Start();
                    Assert.True(Receiver.Pump(() => !thread.IsAlive));
                    Assert.Null(error);
                };
                fromSens(() => maps.ConnectionLost("lan", 1));
                Assert.Equal("Network disconnected. The map cannot be updated.", Label(maps, "NetworkStatus").Text);
                var info = new SensEvents.SENS_QOCINFO();
                fromSens(() => maps.ConnectionMade("lan", 1, ref info));
                Assert.Equal("Network connected.", Label(maps, "NetworkStatus").Text);
                var notice = Ui.Get<System.Timers.Timer>(maps, "UpdateStatusRefresh");
                Assert.True(Label(maps, "NetworkStatus").Visible && notice.Enabled);
                // Shortens the timer so the notice hides well within Pump's 6 s.
                notice.Interval = 100;
                Assert.True(Receiver.Pump(() => !Label(maps, "NetworkStatus").Visible && !notice.Enabled));
            }
            finally
            {
                Control.CheckForIllegalCrossThreadCalls = false;
            }
            maps.Close();
        }

        [Fact]
        public void StatusBarShowsTheFixInTheChosenUnitHidesWithoutOneAndShowsTrackingOff()
        {
            using (new Receiver(9))
            {
                var maps = new ZalneRiaMaps();
                maps.Show();
                Assert.True(Ui.Get<Timer>(maps, "timerRefresh").Enabled);
                Assert.True(Receiver.Pump(() => Label(maps, "LatLong").Visible && Label(maps, "Speed").Text.EndsWith("mph")));
                Assert.StartsWith("48°07.0", Label(maps, "LatLong").Text);
                Assert.Matches(@"^54\d\.\d m$", Label(maps, "Altitude").Text);
                // The 10 to 10.8 knot range × 1.150779 gives 11.51 to 12.43 mph, so the whole part
                // is 11 or 12.
                Assert.Matches(@"^1[12]\.\d\d mph$", Label(maps, "Speed").Text);
                // The new unit shows without reopening the window, so the label picks it up on a
                // later refresh.
                Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler", true).SetValue("UnitsOfSpeed", "km/h");
                Assert.True(Receiver.Pump(() => Label(maps, "Speed").Text.EndsWith("km/h")));
                // The same range × 1.852 gives 18.52 to 20.00 km/h.
                Assert.Matches(@"^(18|19|20)\.\d\d km/h$", Label(maps, "Speed").Text);

                Gps(maps).DestroySerialPort();
                // After the port is destroyed there is no fix, so the position, altitude and speed
                // labels hide.
                Ui.Call(maps, "UpdateStatusLabel");
                Assert.False(Label(maps, "LatLong").Visible || Label(maps, "Altitude").Visible || Label(maps, "Speed").Visible);
                maps.Close();
            }
            // Starting with tracking off shows the off text and leaves the refresh timer stopped.
            Ui.Gpse("NmeaComPort=9", "TrackingState=0");
            var off = new ZalneRiaMaps();
            Assert.Equal("GPS tracking is off", Label(off, "TrackingState").Text);
            Assert.False(Ui.Get<Timer>(off, "timerRefresh").Enabled);
            off.Close();
        }

        [Fact]
        public void OptionsGiveRefreshTimeAndNavigationModeBackAndCloseSavesThemWithTheWindow()
        {
            var maps = new ZalneRiaMaps();
            maps.Show();
            bool buttonsInside = false;
            // The lambda checks that both buttons lie inside the client area, sets 20 seconds and
            // navigation mode, then clicks OK.
            Ui.Script(Ui.On<Options>(o => { buttonsInside = o.ClientRectangle.Contains(Ui.Get<Button>(o, "btnOK").Bounds) && o.ClientRectangle.Contains(Ui.Get<Button>(o, "btnCancel").Bounds); Ui.Get<NumericUpDown>(o, "nudRefreshTime").Value = 20; Ui.Get<CheckBox>(o, "chk_isnavigate").Checked = true; Ui.Click(o, "btnOK"); }));
            Message m = new Message();
            // Ctrl+O in ProcessCmdKey opens Options. 20 seconds is kept in interval as 20000 ms.
            Ui.Call(maps, "ProcessCmdKey", m, Keys.Control | Keys.O);
            Assert.True(buttonsInside);
            Assert.Equal(20000, Ui.Get<int>(maps, "interval"));
            Assert.True(Ui.Get<bool>(maps, "isNavigationMode"));

            // The status-bar icon and the system menu command open the same dialog.
            Ui.Script(Ui.On<Options>(o => Ui.Click(o, "btnCancel")));
            Ui.Call(maps, "toolStripStatusLabelForPB_Click", null, EventArgs.Empty);
            Ui.Script(Ui.On<Options>(o => Ui.Click(o, "btnCancel")));
            Send(maps, WM_SYSCOMMAND, 0x82);
            // Cancel through both other routes leaves the interval at 20000.
            Assert.Equal(20000, Ui.Get<int>(maps, "interval"));

            maps.Location = new System.Drawing.Point(150, 120);
            maps.Size = new System.Drawing.Size(640, 420);
            // A title-bar double-click: SC_MAXIMIZE with flag bits.
            Send(maps, WM_SYSCOMMAND, 0xF032);
            Assert.Equal(new[] { 150, 120, 640, 420 }, new[] { "lastX", "lastY", "lastWidth", "lastHeight" }.Select(f => Ui.Get<int>(maps, f)));
            maps.Close();
            // RefreshTime and IsNavigationMode are stored as strings, X as a number.
            Assert.Equal("20", MapsKey().GetValue("RefreshTime"));
            Assert.Equal("True", MapsKey().GetValue("IsNavigationMode"));
            Assert.Equal(150, MapsKey().GetValue("X"));

            // A new window restores the saved bounds, interval and mode.
            var next = new ZalneRiaMaps();
            Assert.Equal(new System.Drawing.Point(150, 120), next.Location);
            Assert.Equal(new System.Drawing.Size(640, 420), next.Size);
            Assert.Equal(20000, Ui.Get<int>(next, "interval"));
            Assert.True(Ui.Get<bool>(next, "isNavigationMode"));
            next.Close();
        }

        [Fact]
        public void AnOutOfRangeRefreshTimeRevertsWithItsWarning()
        {
            var nud = Ui.Get<NumericUpDown>(new Options(), "nudRefreshTime");
            nud.Text = "30";
            Ui.Script(Ui.Box());
            // 301 is over the 300-second limit, so the warning shows and the text goes back to 30.
            nud.Text = "301";
            Assert.Equal("The refresh time must be between 1 and 300 seconds.", Ui.LastMessage);
            Assert.Equal("30", nud.Text);
        }

        [Fact]
        public void WindowMessagesStartStopAndReopenThePortAndSetTrackingAndWindowState()
        {
            using (new Receiver(9))
            {
                // Tracking is off at start, so no port exists until a status-change message
                // arrives.
                Ui.Gpse("NmeaComPort=9", "TrackingState=0");
                var maps = new ZalneRiaMaps();
                maps.Show();
                var timer = Ui.Get<Timer>(maps, "timerRefresh");
                Assert.Null(Gps(maps).g_GpsaPort);
                // lParam 2 opens the port and starts the timer. 1 stops the timer and shows
                // tracking off.
                Send(maps, WM_GPS_STATUSCHANGE, 0, 2);
                Assert.True(Gps(maps).g_GpsaPort.IsOpen);
                Assert.True(timer.Enabled);
                Send(maps, WM_GPS_STATUSCHANGE, 0, 1);
                Assert.False(timer.Enabled);
                Assert.Equal("GPS tracking is off", Label(maps, "TrackingState").Text);

                Send(maps, WM_GPS_STATUSCHANGE, 0, 2);
                Assert.True(Receiver.Pump(() => Gps(maps).SatFix == "Satellite Fix Obtained"));
                // wParam 2 closes the port, saves the last latitude to the registry and stops the
                // timer. 1 reopens the port and restarts the timer.
                Send(maps, WM_OPENCLOSECOMPORTCMD, 2);
                Assert.Null(Gps(maps).g_GpsaPort);
                Assert.StartsWith("48.117", (string)MapsKey().GetValue("Latitude"));
                Assert.False(timer.Enabled);
                Send(maps, WM_OPENCLOSECOMPORTCMD, 1);
                Assert.True(Gps(maps).g_GpsaPort.IsOpen);
                Assert.True(timer.Enabled);

                // 2 shows tracking off, and 1 clears the label.
                Send(maps, WM_TRACKINGSTATECHANGE, 2);
                Assert.Equal("GPS tracking is off", Label(maps, "TrackingState").Text);
                Send(maps, WM_TRACKINGSTATECHANGE, 1);
                Assert.Equal("", Label(maps, "TrackingState").Text);

                using (new WindowManager())
                {
                    maps.WindowState = FormWindowState.Minimized;
                    Assert.True(Receiver.Pump(() => maps.WindowState == FormWindowState.Minimized));
                    // After the window is minimized, WM_WINDOWSIZE with 0 brings it back to
                    // Normal.
                    Send(maps, WM_WINDOWSIZE, 0);
                    Assert.True(Receiver.Pump(() => maps.WindowState == FormWindowState.Normal));
                }
                maps.Close();
            }
        }

        static string Xdotool(string args)
        {
            // timeout limits each xdotool call to 20 s, so a search that never matches cannot
            // block the test. Output is read fully before WaitForExit.
            var p = Process.Start(new ProcessStartInfo("timeout", "20 xdotool " + args) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd().Trim();
            p.WaitForExit();
            return output;
        }

        [Fact]
        public void CtrlSStartsZalneRiaGpsFromTheProgramFolderWhenItIsNotRunning()
        {
            // The working directory is the temp folder, so the GPS program has to be started from
            // the map program's own folder.
            var maps = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Receiver.Root, "bin", "TvMaps.exe") + "\"") { UseShellExecute = false, WorkingDirectory = Path.GetTempPath() });
            try
            {
                // --sync waits for a visible window with exactly this title; its id is then used
                // to focus the window and send Ctrl+S.
                string window = Xdotool("search --sync --onlyvisible --name \"^ZalneRia Maps$\"");
                Xdotool("windowfocus --sync " + window);
                Xdotool("key --window " + window + " ctrl+s");
                // A non-empty window id means the GPS window appeared.
                Assert.NotEqual("", Xdotool("search --sync --onlyvisible --name \"^ZalneRia GPS$\""));
            }
            finally
            {
                // ZalneRia GPS is the map program's child; it is ended by its own process id.
                var child = Process.Start(new ProcessStartInfo("pgrep", "-P " + maps.Id + " -f TvGpsApp.exe") { UseShellExecute = false, RedirectStandardOutput = true });
                // The map process is killed first, then the child found by pgrep, if there is one.
                string gps = child.StandardOutput.ReadToEnd().Trim();
                maps.Kill();
                if (gps != "") Process.GetProcessById(int.Parse(gps)).Kill();
            }
        }
    }
}
