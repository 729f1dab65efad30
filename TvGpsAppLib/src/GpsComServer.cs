using System;
using System.Runtime.InteropServices;

namespace GPSC
{
    /// <summary>
    /// The GPSC.GpsComServer COM object that ZalneRia Maps and its map page create. It is the
    /// TvGpsAppLib parser itself: InitializeSerialPort and DestroySerialPort are inherited, and the
    /// parsed fields are exposed under the names the callers read.
    /// </summary>
    [ComVisible(true)]
    [ProgId("GPSC.GpsComServer")]
    public class GpsComServer : global::TvGpsAppLib.TvGpsAppLib
    {
        private const double KphPerMph = 1.609344;

        public string SatFix { get { return g_strSatFix; } }
        public double Latitude { get { return g_dLatitude; } }
        public double Longitude { get { return g_dLongitude; } }
        public double Altitude { get { return g_dAltitude; } }
        public string LatitudeString { get { return strLatitude; } }
        public string LongitudeString { get { return strLongitude; } }
        public double SpeedMph { get { return g_dSpeedMph; } }
        public double SpeedKph { get { return g_dSpeedMph * KphPerMph; } }
        /// <summary>The speed in knots as the receiver sent it.</summary>
        public string SpeedDefault { get { return g_strSpeedDefault; } }
    }
}
