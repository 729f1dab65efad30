// STAND-IN for the GPS Enabler service (GPSESvr.CGPSEnablerClass, a COM server that commands the
// modem). The service cannot be had here; this class answers the calls the programs make from one
// plain settings file (key=value lines), and writes back what the calls change, so a wrong PIN
// costs a retry across calls and processes, the right one unlocks and no retries left blocks.
// The file is $GPSESVR_SETTINGS, else <LocalApplicationData>/GPSEnabler/GPSESvr.ini; it is
// created with the defaults below when missing.
using System;
using System.Collections.Generic;
using System.IO;

namespace GPSESvr
{
    public class CGPSEnablerClass
    {
        const uint S_OK = 0, E_FAIL = 1;
        const uint SIM_REMOVED = 304, SIM_BLOCKED = 300;
        const int PinTries = 3;

        static readonly string[] Defaults = {
            "AdapterType=1", "NmeaComPort=7", "TrackingState=1", "AutoSensing=0",
            "SimCheck=1", "SimPresent=1", "SimLocked=0", "SimBlocked=0",
            "Pin=1234", "Puk=12345678", "PinRetries=3" };

        public static string SettingsPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GPSESVR_SETTINGS");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GPSEnabler"), "GPSESvr.ini");
                return path;
            }
        }

        Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            string path = SettingsPath;
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllLines(path, Defaults);
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            foreach (string d in Defaults)
            {
                string key = d.Substring(0, d.IndexOf('='));
                if (!values.ContainsKey(key)) values[key] = d.Substring(key.Length + 1);
            }
            return values;
        }

        void Save(Dictionary<string, string> values)
        {
            var lines = new List<string>();
            foreach (var kv in values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(SettingsPath, lines.ToArray());
        }

        static uint U(Dictionary<string, string> v, string key) { return uint.Parse(v[key]); }

        public void GetWANAdapterType(ref uint status, ref uint type)
        {
            type = U(Load(), "AdapterType");
            status = S_OK;
        }

        public void GetNMEAComPortNumber(out uint ret, out uint port)
        {
            port = U(Load(), "NmeaComPort");
            ret = S_OK;
        }

        public void GetTrackingState(out uint ret, out uint state)
        {
            state = U(Load(), "TrackingState");
            ret = S_OK;
        }

        public void GetTrackingStateForGivenMode(ref uint ret, uint mode, ref uint state)
        {
            state = U(Load(), "TrackingState");
            ret = S_OK;
        }

        public void GetGpsAutoSensingConfig(ref uint ret, ref uint value)
        {
            value = U(Load(), "AutoSensing");
            ret = S_OK;
        }

        public void SetGpsAutoSensingConfig(ref uint ret, uint value)
        {
            var v = Load();
            v["AutoSensing"] = value.ToString();
            Save(v);
            ret = S_OK;
        }

        /// <summary>completed is 1 when the adapter wants its SIM checked before GPS use.</summary>
        public void IsSimCheckRequired(out uint required, out uint completed)
        {
            completed = U(Load(), "SimCheck");
            required = S_OK;
        }

        public void IsSimLocked(out uint isSimLocked, out int lockStatus, out int retriesLeft)
        {
            var v = Load();
            retriesLeft = (int)U(v, "PinRetries");
            lockStatus = (int)U(v, "SimLocked");
            isSimLocked = U(v, "SimPresent") == 0 ? SIM_REMOVED : U(v, "SimBlocked") == 1 ? SIM_BLOCKED : S_OK;
        }

        /// <summary>
        /// A wrong PIN costs one stored retry (the caller counts its own copy down); the last one
        /// blocks the SIM. The right PIN unlocks and gives all retries back.
        /// </summary>
        public void VerifySimPin(out uint hr, string pin, ref int retriesLeft)
        {
            var v = Load();
            if (U(v, "SimPresent") == 0) { hr = SIM_REMOVED; return; }
            if (U(v, "SimBlocked") == 1) { hr = SIM_BLOCKED; return; }
            if (pin == v["Pin"])
            {
                v["SimLocked"] = "0";
                v["PinRetries"] = PinTries.ToString();
                retriesLeft = PinTries;
                hr = S_OK;
            }
            else
            {
                uint left = U(v, "PinRetries") - 1;
                v["PinRetries"] = left.ToString();
                if (left == 0) v["SimBlocked"] = "1";
                hr = E_FAIL;
            }
            Save(v);
        }

        /// <summary>The right PUK unblocks the SIM, sets the new PIN and leaves it unlocked.</summary>
        public void UnblockSimPin(out uint hr, string puk, string newPin)
        {
            var v = Load();
            if (U(v, "SimPresent") == 0) { hr = SIM_REMOVED; return; }
            if (puk != v["Puk"]) { hr = E_FAIL; return; }
            v["SimBlocked"] = "0";
            v["SimLocked"] = "0";
            v["Pin"] = newPin;
            v["PinRetries"] = PinTries.ToString();
            Save(v);
            hr = S_OK;
        }
    }
}
