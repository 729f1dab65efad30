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
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Receiver).Assembly.Location), ".."));
        readonly Process socat;
        readonly string oldDir = Environment.CurrentDirectory;

        public Receiver(int port)
        {
            string dir = Path.Combine(Path.GetTempPath(), "rx" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            socat = Process.Start(new ProcessStartInfo("bash", "\"" + Root + "/stubs/receiver/gps-receiver.sh\" " + port + " \"" + dir + "\"") { UseShellExecute = false });
            string link = Path.Combine(dir, "COM" + port);
            for (int i = 0; i < 50 && !File.Exists(link); i++) Thread.Sleep(100);
            Environment.CurrentDirectory = dir;
        }

        public static bool Pump(Func<bool> done, int ms = 6000)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(20); }
            return done();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDir;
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
                Assert.True(srv.InitializeSerialPort(1, "COM9", 4800));
                Assert.True(Receiver.Pump(() => srv.SatFix != null && srv.GsvSatDataObj[6].g_dSatId != 0 && srv.SpeedMph > 0));
                Assert.Equal("Satellite Fix Obtained", srv.SatFix);
                Assert.Equal(48.1173, srv.Latitude, 3);
                Assert.InRange(srv.Altitude, 545, 547);
                Assert.Equal("3D Fix", srv.g_strFixType);
                Assert.Equal(29, srv.GsvSatDataObj[6].g_dSatId);

                Assert.True(srv.DestroySerialPort());
                Assert.Equal("", srv.SatFix);
                Assert.Equal(0, srv.Latitude);
                // The same object opens the port again and converts speed as before.
                Assert.True(srv.InitializeSerialPort(1, "COM9", 4800));
                Assert.True(Receiver.Pump(() => srv.SpeedMph > 0));
                Assert.InRange(srv.SpeedMph, 10 * 1.150779 - 0.01, 10.8 * 1.150779 + 0.01);
                srv.DestroySerialPort();
            }
        }
    }
}
