/*
 * Feeds NMEA sentences to the parser and checks the fields it fills. RMC sentences give time, fix,
 * position, speed and date; GGA and GSA give the satellite count, altitude, fix type and HDOP; GSV
 * gives the per-satellite slots. Further tests check that a short sentence is logged rather than
 * thrown, and that the COM class exposes the parsed values under its own names. Each test makes a
 * fresh parser, because fields keep their values across ParseData calls; one string may hold
 * several sentences, each ended by CRLF. Sat turns one slot into id, elevation, azimuth and SNR
 * for compact comparisons.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class NmeaParserTests
    {
        /// <summary>
        /// This RMC sentence is shared with the COM class test, so both tests check the same traced
        /// values.
        /// </summary>
        const string Rmc = "$GPRMC,123519.250,A,4807.0380,N,01131.0000,E,022.4,084.4,230394,003.1,W*6A\r\n";

        [Fact]
        public void RmcGivesTimeFixPositionSpeedAndDate()
        {
            var lib = new TvGpsAppLib.TvGpsAppLib();
            Assert.True(lib.ParseData(Rmc));
            // The time field 123519.250 splits into 12 h, 35 min, 19 s and 250 ms.
            Assert.Equal(new[] { 12, 35, 19, 250 }, new[] { lib.g_nUtcHours, lib.g_nUtcMin, lib.g_nUtcSec, lib.g_nUtcMilliseconds });
            Assert.Equal("Satellite Fix Obtained", lib.g_strSatFix);
            Assert.Equal("48°07.0380'N", lib.strLatitude);
            Assert.Equal("011°31.0000'E", lib.strLongitude);
            // Coordinates are degrees then minutes: 4807.0380 is 48 + 7.038 / 60 ≈ 48.1173
            // degrees.
            Assert.Equal(48 + 7.038 / 60, lib.g_dLatitude, 6);
            Assert.Equal(11 + 31.0 / 60, lib.g_dLongitude, 6);
            // The raw "022.4" knots is kept as a string, and also converted: 22.4 × 1.150779 ≈
            // 25.78 mph.
            Assert.Equal(22.4 * 1.150779, lib.g_dSpeedMph, 6);
            Assert.Equal("022.4", lib.g_strSpeedDefault);
            Assert.Equal("084.4", lib.g_strBearing);
            // The date 230394 splits into day "23", month "03" and year "94", all kept as strings.
            Assert.Equal(new[] { "23", "03", "94" }, new[] { lib.g_strDay, lib.g_strMonth, lib.g_strYear });
        }

        [Fact]
        public void SouthAndWestAreNegativeAndVoidStatusIsNoFix()
        {
            var lib = new TvGpsAppLib.TvGpsAppLib();
            // Status V gives no fix; S and W make the values negative, and the minus sign also
            // appears in the display strings.
            lib.ParseData("$GPRMC,081836,V,3751.6500,S,14507.3600,W,000.0,360.0,130998,011.3,E*62\r\n");
            Assert.Equal("No Satellite Fix", lib.g_strSatFix);
            Assert.Equal("-37°51.6500'S", lib.strLatitude);
            Assert.Equal("-145°07.3600'W", lib.strLongitude);
            Assert.Equal(-(37 + 51.65 / 60), lib.g_dLatitude, 6);
            Assert.Equal(-(145 + 7.36 / 60), lib.g_dLongitude, 6);
        }

        [Fact]
        public void GgaGivesSatelliteCountAndAltitudeAndGsaFixTypeAndHdop()
        {
            var lib = new TvGpsAppLib.TvGpsAppLib();
            lib.ParseData("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r\n" +
                          "$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39\r\n");
            // From the GGA sentence, "08" gives 8 satellites and 545.4 gives the altitude; from
            // the GSA sentence, mode 3 gives a 3D fix and the middle value of the last three
            // numbers, 1.3, gives the HDOP.
            Assert.Equal(8, lib.g_dSatelliteCount);
            Assert.Equal(545.4, lib.g_dAltitude, 6);
            Assert.Equal("3D Fix", lib.g_strFixType);
            Assert.Equal(1.3, lib.g_dHDOP, 6);
            // Mode 2 gives "2D Fix".
            lib.ParseData("$GPGSA,A,2,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39\r\n");
            Assert.Equal("2D Fix", lib.g_strFixType);
            // The mode 7 sentence must leave "2D Fix" in place, whether the parser sets that value
            // again or keeps the one from before.
            lib.ParseData("$GPGSA,A,7,04,05,,09,12,,,24,,,,,2.5,1.3,2.1*39\r\n");
            Assert.Equal("2D Fix", lib.g_strFixType);
        }

        [Fact]
        public void OneSentenceGsvFillsTheFirstSlots()
        {
            var lib = new TvGpsAppLib.TvGpsAppLib();
            lib.ParseData("$GPGSV,1,1,03,01,40,083,46,02,17,308,41,12,07,344,39*75\r\n");
            Assert.Equal(3, lib.g_dTotalSatellitesInView);
            Assert.Equal(46, lib.g_dSignalStrength);
            Assert.Equal(new double[] { 1, 40, 83, 46 }, Sat(lib, 0));
            Assert.Equal(new double[] { 2, 17, 308, 41 }, Sat(lib, 1));
            Assert.Equal(new double[] { 12, 7, 344, 39 }, Sat(lib, 2));
            // Slot 3 is still all zeros, so a fresh parser starts with empty slots and a
            // one-sentence cycle touches only as many slots as it lists.
            Assert.Equal(new double[] { 0, 0, 0, 0 }, Sat(lib, 3));
        }

        [Fact]
        public void ThreeSentenceGsvCycleFillsSlotsByMessageNumber()
        {
            var lib = new TvGpsAppLib.TvGpsAppLib();
            lib.ParseData("$GPGSV,3,1,10,01,40,083,46,02,17,308,41,03,07,344,39,04,22,228,45*75\r\n" +
                          "$GPGSV,3,2,10,05,10,100,30,06,20,200,31,07,30,300,32,08,40,010,33*70\r\n" +
                          "$GPGSV,3,3,10,09,50,050,34,10,60,060,35*7A\r\n");
            // g_dGsvMsgCountIndex holds 3 after the third sentence of the cycle.
            Assert.Equal(3, lib.g_dGsvMsgCountIndex);
            // Each GSV sentence carries up to four satellites, so sentence n fills slots 4(n−1) to
            // 4n−1: sentence 2 fills slots 4 to 7, sentence 3 fills slots 8 and 9, and slot 10
            // stays 0.
            for (int i = 0; i < 10; i++)
                Assert.Equal(i + 1, lib.GsvSatDataObj[i].g_dSatId);
            Assert.Equal(new double[] { 4, 22, 228, 45 }, Sat(lib, 3));
            Assert.Equal(new double[] { 8, 40, 10, 33 }, Sat(lib, 7));
            Assert.Equal(new double[] { 10, 60, 60, 35 }, Sat(lib, 9));
            Assert.Equal(0, lib.GsvSatDataObj[10].g_dSatId);
        }

        [Fact]
        public void ZeroSnrSatellitesOfTheFirstGsvSentenceAreSkippedAndTheOthersKept()
        {
            var lib = new TvGpsAppLib.TvGpsAppLib();
            // Satellite 02 has an empty SNR, so it is dropped and 05, 07 and 13 move up to slots 0
            // to 2; the second sentence still starts at slot 4, so the skip does not shift it.
            lib.ParseData("$GPGSV,2,1,06,02,10,050,,05,40,083,46,07,17,308,41,13,60,200,38*70\r\n" +
                          "$GPGSV,2,2,06,15,30,120,35,21,05,010,30*79\r\n");
            Assert.Equal(new double[] { 5, 40, 83, 46 }, Sat(lib, 0));
            Assert.Equal(new double[] { 7, 17, 308, 41 }, Sat(lib, 1));
            Assert.Equal(new double[] { 13, 60, 200, 38 }, Sat(lib, 2));
            Assert.Equal(new double[] { 15, 21 }, new[] { lib.GsvSatDataObj[4].g_dSatId, lib.GsvSatDataObj[5].g_dSatId });
        }

        [Fact]
        public void MalformedSentenceIsLoggedNotThrown()
        {
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GPSENABLER", "ErrorLog64lib.txt");
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            var lib = new TvGpsAppLib.TvGpsAppLib();
            // ParseData still returns true when a sentence fails; the entry is searched only in
            // the part of the log written after the earlier length, which keeps out older entries.
            Assert.True(lib.ParseData("$GPRMC,1235\r\n"));
            Assert.Contains("error in ParseRMCData()", File.ReadAllText(log).Substring((int)before));
        }

        [Fact]
        public void GpsComServerShowsParsedValuesUnderTheMapNames()
        {
            // The COM class is the parser itself, so ParseData is called on it directly.
            var srv = new GPSC.GpsComServer();
            srv.ParseData(Rmc + "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r\n");
            Assert.Equal("Satellite Fix Obtained", srv.SatFix);
            Assert.Equal(48 + 7.038 / 60, srv.Latitude, 6);
            Assert.Equal(11 + 31.0 / 60, srv.Longitude, 6);
            Assert.Equal(545.4, srv.Altitude, 6);
            Assert.Equal("48°07.0380'N", srv.LatitudeString);
            Assert.Equal("011°31.0000'E", srv.LongitudeString);
            Assert.Equal(22.4 * 1.150779, srv.SpeedMph, 6);
            // SpeedKph is worked out from the mph value: 25.78 × 1.609344 ≈ 41.49.
            Assert.Equal(22.4 * 1.150779 * 1.609344, srv.SpeedKph, 6);
            Assert.Equal("022.4", srv.SpeedDefault);
        }

        static double[] Sat(TvGpsAppLib.TvGpsAppLib lib, int i)
        {
            var s = lib.GsvSatDataObj[i];
            return new[] { s.g_dSatId, s.g_dElevation, s.g_dAzimuth, s.g_dSNR };
        }
    }
}
