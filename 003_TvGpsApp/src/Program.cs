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
            CheckRegistry();
            Application.Run(new TvGpsApp());
        }

        /// <summary>
        /// Creates what the windows read as present and is missing: the GpsEnabler key, its
        /// option values, and the two built-in applications ("MS Virtual Earth" is the map
        /// program beside this one). Values that exist are kept.
        /// </summary>
        public static void CheckRegistry()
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
            AddBuiltInApplication(regKey, "Google Maps Online", "");
            AddBuiltInApplication(regKey, "MS Virtual Earth", Path.Combine(Application.StartupPath, "TvMaps.exe"));
            regKey.Close();
        }

        private static void AddBuiltInApplication(RegistryKey regKey, string strName, string strPath)
        {
            // Looked up by name: Mono gives subkey names in lower case.
            if (regKey.OpenSubKey(strName) != null)
                return;
            RegistryKey appKey = regKey.CreateSubKey(strName);
            appKey.SetValue("Name", strName, RegistryValueKind.String);
            appKey.SetValue("Path", strPath, RegistryValueKind.String);
            appKey.SetValue("IsDefApp", 0, RegistryValueKind.DWord);
            appKey.Close();
        }
    }
}
