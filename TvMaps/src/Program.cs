using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using TvMaps.Properties;

namespace TvMaps
{
    static class Program
    {
        const int PingTimeout = 1000;

        /// <summary>
        /// The start of ZalneRia Maps.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ZalneRiaMaps());
        }

        /// <summary>
        /// True when one ping to the PingHost setting (app.config) is answered; a host that cannot
        /// be resolved or reached gives false.
        /// </summary>
        public static bool PingInternet()
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(Settings.Default.PingHost, PingTimeout).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
