using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TvGpsApp
{
    static class Program
    {
        /// <summary>
        /// The start of ZalneRia GPS: the settings are made ready, then the main window runs.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            TvGpsApp window = new TvGpsApp();
            CheckRegistry(window);
            Application.Run(window);
        }

        /// <summary>
        /// Creates what the windows read as present and is missing: the GpsEnabler key, its
        /// option values, and the two built-in applications ("MS Virtual Earth" is the map
        /// program beside this one), added through the main window. Values that exist are kept.
        /// </summary>
        public static void CheckRegistry(TvGpsApp window)
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Evritra\\GpsEnabler");
            if (regKey.GetValue("UnitsOfSpeed") == null)
                regKey.SetValue("UnitsOfSpeed", "mph", RegistryValueKind.String);
            if (regKey.GetValue("FixInterval") == null)
                regKey.SetValue("FixInterval", 3, RegistryValueKind.DWord);
            if (regKey.GetValue("ShowWarning") == null)
                regKey.SetValue("ShowWarning", "true", RegistryValueKind.String);
            if (regKey.GetValue("DownloadIntervalTime") == null)
                regKey.SetValue("DownloadIntervalTime", 72, RegistryValueKind.DWord);
            // Looked up by name: Mono gives subkey names in lower case.
            if (regKey.OpenSubKey("Google Maps Online") == null)
                window.AddApplicationInfoToRegistry("Google Maps Online", "", false);
            if (regKey.OpenSubKey("MS Virtual Earth") == null)
                window.AddApplicationInfoToRegistry("MS Virtual Earth", Path.Combine(Application.StartupPath, "TvMaps.exe"), false);
            regKey.Close();
        }
    }
}
