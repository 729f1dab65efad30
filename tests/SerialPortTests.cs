/*
 * Tests NMEA reading over pseudo-terminals named COM plus a port number, created inside a
 * temporary folder. Receiver starts the receiver script with the port and folder, waits for the
 * link, and switches the current directory to that folder; Dispose switches it back and ends the
 * process. Pump keeps the WinForms message loop turning until a condition holds, so timer-driven
 * reads can run on the test thread. The tests open ports on GpsComServer and TvGpsAppLib, wait for
 * parsed fields, and check the values and the reset after the port is destroyed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>Starts the receiver stand-in (stubs/receiver) as COM9 in a fresh working folder.</summary>
    public sealed class Receiver : IDisposable
    {
        /// <summary>
        /// This is the folder one level above the test assembly's folder; the receiver script and
        /// bin/TvMaps.exe are found under it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Receiver).Assembly.Location), ".."));
        readonly Process socat;
        readonly string oldDir = Environment.CurrentDirectory;

        public Receiver(int port)
        {
            // Each receiver gets a new GUID-named folder, so links from earlier runs never
            // collide.
            string dir = Path.Combine(Path.GetTempPath(), "rx" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            socat = Process.Start(new ProcessStartInfo("bash", "\"" + Root + "/stubs/receiver/gps-receiver.sh\" " + port + " \"" + dir + "\"") { UseShellExecute = false });
            string link = Path.Combine(dir, "COM" + port);
            // Waits up to 50 × 100 ms = 5 s for the link. If the link never appears, the
            // constructor still continues without error.
            for (int i = 0; i < 50 && !File.Exists(link); i++) Thread.Sleep(100);
            // Changed only after the link exists; Dispose restores oldDir.
            Environment.CurrentDirectory = dir;
        }

        /// <summary>
        /// Returns the last result of done(), so the caller gets false if ms runs out first.
        /// DoEvents lets WinForms timers fire on this thread between checks taken every 20 ms.
        /// </summary>
        public static bool Pump(Func<bool> done, int ms = 6000)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(20); }
            return done();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
            // Kill only if the process is still running, then WaitForExit so it is gone before the
            // next test creates a link.
            if (!socat.HasExited) socat.Kill();
            socat.WaitForExit();
        }
    }

    public class SerialPortTests
    {
        [Fact]
        public void OpensTheReceiverPortParsesItsFeedAndReopensAfterDestroy()
        {
            using (new Receiver(9))
            {
                var srv = new GPSC.GpsComServer();
                Assert.False(srv.IsGpsNmeaPortOpen());
                Assert.True(srv.InitializeSerialPort(1, "COM9", 4800));
                Assert.True(srv.IsGpsNmeaPortOpen());
                // The three conditions show that the fix, satellite and speed data have all been
                // parsed. Index 6 is the seventh satellite entry.
                Assert.True(Receiver.Pump(() => srv.SatFix != null && srv.GsvSatDataObj[6].g_dSatId != 0 && srv.SpeedMph > 0));
                Assert.Equal("Satellite Fix Obtained", srv.SatFix);
                // The precision of 3 compares both values rounded to three decimals.
                Assert.Equal(48.1173, srv.Latitude, 3);
                Assert.InRange(srv.Altitude, 545, 547);
                Assert.Equal("3D Fix", srv.g_strFixType);
                Assert.Equal(29, srv.GsvSatDataObj[6].g_dSatId);

                // Destroying the port also clears the parsed state: SatFix becomes empty and
                // Latitude 0.
                Assert.True(srv.DestroySerialPort());
                Assert.False(srv.IsGpsNmeaPortOpen());
                Assert.Equal("", srv.SatFix);
                Assert.Equal(0, srv.Latitude);
                // The same object opens the port again and converts speed as before.
                Assert.True(srv.InitializeSerialPort(1, "COM9", 4800));
                Assert.True(Receiver.Pump(() => srv.SpeedMph > 0));
                // SpeedMph is knots × 1.150779. For example, 10 knots gives 11.51 mph and 10.8
                // gives 12.43, with 0.01 of slack on each end.
                Assert.InRange(srv.SpeedMph, 10 * 1.150779 - 0.01, 10.8 * 1.150779 + 0.01);
                srv.DestroySerialPort();
            }
        }

        [Fact]
        public void ASentenceSplitAcrossTwoReadsIsParsedWhole()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rx" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // socat links two pseudo-terminals: the library opens COM8 and the test writes to
            // feed.
            var socat = Process.Start(new ProcessStartInfo("socat", "pty,link=" + dir + "/COM8,raw,echo=0 pty,link=" + dir + "/feed,raw,echo=0") { UseShellExecute = false });
            string oldDir = Environment.CurrentDirectory;
            var lib = new TvGpsAppLib.TvGpsAppLib();
            try
            {
                for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "feed")); i++) Thread.Sleep(100);
                Environment.CurrentDirectory = dir;
                Assert.True(lib.InitializeSerialPort(1, "COM8", 4800));
                using (var feed = new FileStream(Path.Combine(dir, "feed"), FileMode.Open, FileAccess.Write))
                {
                    // Each part is read by its own tick (Mono's ReadExisting waits while nothing has arrived).
                    foreach (string part in new[] { "$GPRMC,123519,A,4807.0380,N,01131.0000,E,02", "2.4,084.4,230394,003.1,W*6A\r\n" })
                    {
                        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(part);
                        feed.Write(bytes, 0, bytes.Length);
                        feed.Flush();
                        // The sleep lets the bytes reach the port. Pump then waits for BytesToRead
                        // to reach 0, so each part is consumed before the next one is written.
                        Thread.Sleep(200);
                        Assert.True(Receiver.Pump(() => lib.g_GpsaPort.BytesToRead == 0, 3000));
                    }
                }
                // 022.4 is only correct if the parts were joined: the first part ends in 02 and
                // the second begins with 2.4. The year comes from the date field in the second
                // part.
                Assert.Equal("022.4", lib.g_strSpeedDefault);
                Assert.Equal("94", lib.g_strYear);
            }
            finally
            {
                // Runs even if an assertion fails, so the port, the current directory and socat
                // are always released.
                lib.DestroySerialPort();
                Environment.CurrentDirectory = oldDir;
                socat.Kill();
                socat.WaitForExit();
            }
        }
    }
}
