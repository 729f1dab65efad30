/*
 * Reads NMEA 0183 text from a GPS serial port, parses four sentence types and publishes the
 * results in public fields that COM clients read directly. InitializeSerialPort opens the port and
 * starts a one-second timer. Each tick drains the port into ParseData, which splits the text into
 * sentences and passes each to ParseGSVData, ParseRMCData, ParseGGAData or ParseGSAData. Each
 * parser overwrites only the fields whose words are present, so values persist across ticks until
 * replaced. StopComPort or DestroySerialPort stops the timer, and only DestroySerialPort also
 * clears the fields and drops the port object.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace TvGpsAppLib
{
  /// <summary>
  /// One satellite entry filled from a GSV sentence. Every member is a double, the satellite id
  /// included, because all four words go through SafeConvertToDouble.
  /// </summary>
  public struct GsvSatData          // Struct to store $GPGSV message fields. Will be 32 objects.
    {
        public double g_dSNR;         // SNR: Signal to noise ratio  
        public double g_dAzimuth;     // AZ : Azimuth 
        public double g_dElevation;   // EL : Elevation angle
        public double g_dSatId;       // SVID : Satellite identifier 
    }

    /// <summary>
    /// Exposes the class to COM so that non-.NET callers can create it and read its public fields.
    /// </summary>
    [ComVisible(true)]
    public class TvGpsAppLib
    {
        /// <summary>
        /// Shared by every instance and set again by each constructor. It makes number parsing
        /// expect '.' as the decimal point whatever the machine's regional settings are.
        /// </summary>
        private static CultureInfo NmeaCultureInfo;
        public SerialPort g_GpsaPort;
        /// <summary>
        /// Slots 0–3 are filled from GSV message 1, 4–7 from message 2 and 8–11 from message 3.
        /// Higher slots are never written by parsing and stay zero, and a slot keeps its old values
        /// until it is overwritten or cleared.
        /// </summary>
        public GsvSatData[] GsvSatDataObj = new GsvSatData[32];       //GsvSatDataObj : Array of Gsv data structures with 32 elements.
        public string g_strComPortName;
        public string g_strFixType;                                   // Whether Fix is 2D or 3D
        /// <summary>
        /// Knots to mph, set in the constructor.
        /// </summary>
        private static double MPHPerKnot;
        /// <summary>
        /// Set while ParseData runs. The timer tick skips parsing while it is true.
        /// </summary>
        public bool b_IsProcessingData;
        public int g_nUtcHours;
        public int g_nUtcMin;
        public int g_nUtcSec;                                // UTC time for this data
        public int g_nUtcMilliseconds;                       //To find out if an output measurement is changing we incorporate milliseconds
        public int g_dGsvMsgCountIndex;                    // Total # of GSV messages in current cycle. Could be 1,2,3,4,5,6 or 7
        public int g_dGsvMsgNumber;                        // Index corresponding to the current GSV message.
        public double g_dLatitude;
        public double g_dLongitude;
        public double g_dSpeedMph;
        /// <summary>
        /// Satellites used, taken from GGA word 7. The count of satellites in view comes from GSV
        /// word 3 and is held separately.
        /// </summary>
        public double g_dSatelliteCount;
        /// <summary>
        /// SNR of the first satellite listed in the most recent GSV sentence, whatever that
        /// sentence's message number is.
        /// </summary>
        public double g_dSignalStrength;
        public double g_dTotalSatellitesInView;
        public double g_dAltitude;
        public double g_dHDOP;   // Double to store parsed HDOP.
        /// <summary>
        /// Display text such as "48°07.0380'N", with a leading "-" for south. strLongitude uses the
        /// same form with three degree digits and "-" for west.
        /// </summary>
        public string strLatitude;
        public string strLongitude;
        /// <summary>
        /// The speed word exactly as received, in knots, before conversion to mph.
        /// </summary>
        public string g_strSpeedDefault;
        public string g_strSatFix;
        public string g_strBearing;
        /// <summary>
        /// Degree and minute text copied straight from the RMC position words. The direction fields
        /// hold the N/S or E/W letter.
        /// </summary>
        public string g_strLatDeg = null;
        public string g_strLatMin = null;
        public string g_strLatSec = null;
        public string g_strLatDirection = null;
        public string g_strLongDeg = null;
        public string g_strLongMin = null;
        public string g_strLongSec = null;
        public string g_strLongDirection = null;
        /// <summary>
        /// Two-digit text cut from the RMC ddmmyy date word.
        /// </summary>
        public string g_strDay = null;
        public string g_strMonth = null;
        public string g_strYear = null;

        public double g_dPseudoRandomCode;
        public double g_dAzimuth;
        public double g_dElevation;
        public double g_dCourseOverGround;   // Stores true course over ground in degrees.
        /// <summary>
        /// Used only while a first GSV message of a multi-message cycle is parsed. It is reset
        /// after each multi-message sentence, so it never carries over from one sentence to the
        /// next.
        /// </summary>
        public int nGsvSatObjCountWithZeroSNR;   // Keeps count of how many Gsv[] objects have a zero value for SignalNotoiseRatio during the current GSV cycle.  Has nothing to do with Satellites Visible.

        /// <summary>
        /// A Windows Forms timer, so Tick runs on the thread that created this object and needs
        /// that thread's message loop to run.
        /// </summary>
        private Timer GpsComDataRxTimer;
        /// <summary>
        /// Text read after the last line end, kept for the next tick to complete.
        /// </summary>
        private string g_strPendingData = "";

        /// <summary>
        /// Sets the shared culture and knot factor, starts every output at zero or null, and wires
        /// the timer without starting it. The timer starts only in InitializeSerialPort.
        /// </summary>
        public TvGpsAppLib()
        {
            // Number words are parsed with en-US rules, so "10.5" reads as ten and a half on any
            // locale.
            NmeaCultureInfo = new CultureInfo("en-US");
            MPHPerKnot = double.Parse("1.150779",NmeaCultureInfo);
            g_dSpeedMph = 0;
            g_nUtcHours = 0;
            g_nUtcMin = 0;
            g_nUtcSec = 0;
            g_nUtcMilliseconds = 0;
            g_strDay = null;
            g_strMonth = null;
            g_strYear = null;
            g_dSatelliteCount = 0;
            g_dSignalStrength = 0;
            strLatitude = null;
            strLongitude = null;
            g_strSpeedDefault = null;
            g_strSatFix = null;
            g_strBearing = null;
            g_strLatDeg = null;
            g_strLatMin = null;
            g_strLatSec = null;
            g_strLatDirection = null;
            g_strLongDeg = null;
            g_strLongMin = null;
            g_strLongSec = null;
            g_strLongDirection = null;
            g_strSatFix = null;
            g_dLatitude = 0;
            g_dLongitude = 0;
            g_dPseudoRandomCode = 0;
            g_dAzimuth = 0;
            g_dElevation = 0;
            g_dAltitude = 0;
            g_strComPortName = null;
            g_strFixType = null;
            g_dHDOP = 0;
            g_dCourseOverGround = 0;
            g_dGsvMsgNumber = 0;

            // Parsing happens at most once per second. Each tick handles everything buffered since
            // the previous one.
            GpsComDataRxTimer = new Timer();
            GpsComDataRxTimer.Interval = 1000;
            GpsComDataRxTimer.Tick += new EventHandler(GpsComDataRxTimer_Tick);
        }


        /// <summary>
        /// Collects serial text each second and hands only complete lines to ParseData. Any
        /// exception, such as g_GpsaPort still being null, is logged and the tick ends.
        /// </summary>
        private void GpsComDataRxTimer_Tick(object sender, EventArgs e)
        {
            string strRawSentences = null;

            try
            {
                // Returns whatever has arrived since the last tick, so a sentence can be split
                // across two ticks. Only whole lines are parsed; the rest waits for the next tick.
                strRawSentences = g_strPendingData + g_GpsaPort.ReadExisting();
                // Keeps the text after the last '\n' for the next tick. For example,
                // "...*6A\r\n$GPG" leaves "$GPG" pending. With no '\n' at all, LastIndexOf gives
                // -1, so the whole text becomes pending.
                g_strPendingData = strRawSentences.Substring(strRawSentences.LastIndexOf('\n') + 1);
                // Removes the pending tail, so what is left ends at a line break or is empty.
                strRawSentences = strRawSentences.Substring(0, strRawSentences.Length - g_strPendingData.Length);

                // If a previous parse is still flagged as running, this batch of complete lines is
                // not parsed and is not kept.
                if (strRawSentences.Length > 0 && strRawSentences.Trim() != "" && b_IsProcessingData == false)
                {
                    ParseData(strRawSentences);
                }
            }
            catch (Exception ex)
            {
                // Writes the exception text to the log file through logmessage.
                logmessage("error in GpsComDataRxTimer_Tick() : " + ex.ToString());
            }
        }

        /// <summary>
        /// InitializeSerialPort : Opens the GPS COM port. For adapter 1 the given port and baud rate are used,
        ///                        for adapter 2 the COM port is found with GetSierraGpsComPortFromRegistry().
        /// </summary>
        public bool InitializeSerialPort(uint unAdapterId, string strSelectedComPort, int nBaudRate)
        {
            // Returns false on any exception, including a failed registry lookup or a port that
            // cannot open. An adapter id other than 1 or 2 leaves strComPort null, so constructing
            // or opening the port fails and false is returned.
            string strComPort = null;
            int nBaud = 0;

            try
            {
                // A fresh satellite array and an empty carry-over buffer stop data from an earlier
                // session mixing with the new one.
                GsvSatDataObj = new GsvSatData[32];
                g_strPendingData = "";

                // Adapter 1 takes the caller's port and baud rate. Adapter 2 ignores both and uses
                // the registry port at a fixed 4800 baud.
                if (unAdapterId == 1)
                {
                     strComPort = strSelectedComPort;
                     nBaud = nBaudRate;
                }
                else if (unAdapterId == 2)
                {
                    // Required to get the current COM port for this adapter as it is stored in the registry.
                    GetSierraGpsComPortFromRegistry();
                    // g_strComPortName keeps whatever it held before if the registry scan found no
                    // NMEA port.
                    strComPort = g_strComPortName;
                    nBaud = 4800;
                }


                // Framing is fixed at 8 data bits, no parity and one stop bit. Only the port name
                // and baud rate vary.
                g_GpsaPort = new SerialPort(strComPort, nBaud, Parity.None, 8, StopBits.One);
 
                if (!g_GpsaPort.IsOpen)
                {
                   g_GpsaPort.Open();
                }

                // Starting the timer after Open means the first tick finds an open port.
                GpsComDataRxTimer.Start();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        void g_GpsaPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
        }

        void g_GpsaPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {

        }

        /// <summary>
        /// Splits raw text at '$' into sentences and passes each one to its parser. It returns
        /// false only for empty or blank input. After the loop, and after a logged exception, it
        /// still returns true.
        /// </summary>
        public bool ParseData(string strRawData)
        {
            string[] strNMEARawWordsArray = null;
            string[] strNMEAWordsArray = null;
            string strNmeaStringWithDollar = null;
            int i;

            try
            {
                b_IsProcessingData = true;
                // Empty or whitespace-only input returns at once.
                if (strRawData.Length <= 0 || strRawData.Trim() == "" || string.IsNullOrEmpty(strRawData))
                {
                    return false;
                }

                // For example, "$GPGGA,...\r\n$GPRMC,..." splits into "", "GPGGA,...\r\n" and
                // "GPRMC,...". The empty first piece is skipped by the loop.
                strNMEARawWordsArray = strRawData.Split('$');
                if (strNMEARawWordsArray.Length <= 0)
                {
                    return false;
                }

                // The text after the last comma of each piece still carries the "\r\n" line end,
                // which the checksum cut below removes.
                for (i = 0; i < strNMEARawWordsArray.Length; i++)
                {
                    if (strNMEARawWordsArray[i].Length == 0 || strNMEARawWordsArray[i].Trim() == "")
                    {
                        continue;
                    }

                    // The "*hh" checksum is cut off, so the last word of each sentence parses as
                    // a number.
                    strNmeaStringWithDollar = "$" + strNMEARawWordsArray[i].Split('*')[0];
                    // Word 0 is the sentence id, such as "$GPRMC".
                    strNMEAWordsArray = strNmeaStringWithDollar.Split(',');

                    if (strNMEAWordsArray[0].Length > 0 || !(strNMEAWordsArray[0].Trim() == ""))
                    {
                        // Only ids with the GP talker prefix are matched. Other ids, such as ones
                        // starting "$GN", are ignored without error.
                        if (strNMEAWordsArray[0] == "$GPGSV")
                        {
                            ParseGSVData(strNmeaStringWithDollar);
                        }
                        else if (strNMEAWordsArray[0] == "$GPRMC")
                        {
                            ParseRMCData(strNmeaStringWithDollar);
                        }
                        else if (strNMEAWordsArray[0] == "$GPGGA")
                        {
                            ParseGGAData(strNmeaStringWithDollar);
                        }
                        else if (strNMEAWordsArray[0] == "$GPGSA")
                        {
                            ParseGSAData(strNmeaStringWithDollar);
                        }
                    }
                }
                // Cleared only when the loop finishes. The catch below does not clear it.
                b_IsProcessingData = false;
            }
            catch (Exception ex)
            {
                logmessage("error in parsedata() : " + ex.ToString());
                logmessage("strNMEAStringWithDollar is " + strNmeaStringWithDollar);
            }
            // Individual parsers report their own success, but that result is not passed on here.
            return true;
        }

        private bool IsValid(string rawData)
        {
            if (rawData.Equals(""))
            {
                return false;
            }
            return true;
        }
        private string[] GetWords(string rawData)
        {
            return rawData.Split(',');
        }

        /// <summary>
        /// Handles one GSV sentence. Word 1 is the number of messages in the cycle, word 2 is this
        /// message's number, word 3 is the count of satellites in view, and each satellite k (1 to
        /// 4) takes words 4k to 4k+3 as id, elevation, azimuth and SNR. Message numbers above 3 are
        /// not stored. Any exception, such as an index past the end of a short sentence, is logged
        /// and true is still returned.
        /// </summary>
        private bool ParseGSVData(string rawData)
        {
            int nGsvRefCount_1based = 0, GsvObjIndex = 0; double dGsvCountLeft = 0;
            string[] nmeaWordsArray = null;
            try
            {

                nmeaWordsArray = rawData.Split(',');

                if (!string.IsNullOrEmpty(nmeaWordsArray[1])) //Total number of GSV messages in this transmit cycle.
                    g_dGsvMsgCountIndex = SafeConvertToInt32(nmeaWordsArray[1]);

                if (!string.IsNullOrEmpty(nmeaWordsArray[2]))  //Message Number. Used to keep track from rollover from one 32 objt array to the next.
                    g_dGsvMsgNumber = SafeConvertToInt32(nmeaWordsArray[2]);

                if (!string.IsNullOrEmpty(nmeaWordsArray[3]))   // Satellites in view 
                    g_dTotalSatellitesInView = SafeConvertToDouble(nmeaWordsArray[3]);


                // Word 7 is the SNR of the first satellite block (k = 1: 4·1+3).
                if (!string.IsNullOrEmpty(nmeaWordsArray[7]))   // Signal strength
                    g_dSignalStrength = SafeConvertToDouble(nmeaWordsArray[7]);


                // With a single message the loop runs once per satellite in view, reading k = 1,
                // 2, … into slots 0, 1, ….
                if (g_dGsvMsgCountIndex == 1)    //only one GSV sentence in this cycle
                {
                    nGsvRefCount_1based = 1;
                    GsvObjIndex = 0;
                    while (nGsvRefCount_1based <= g_dTotalSatellitesInView)
                    {
                        // k = 2 reads words 8, 9, 10 and 11 into slot 1.
                        GsvSatDataObj[GsvObjIndex].g_dSatId = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4]);
                        GsvSatDataObj[GsvObjIndex].g_dElevation = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 1]);
                        GsvSatDataObj[GsvObjIndex].g_dAzimuth = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 2]);
                        GsvSatDataObj[GsvObjIndex].g_dSNR = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 3]);

                        nGsvRefCount_1based += 1;
                        GsvObjIndex += 1;
                    }
                }
                else if (g_dGsvMsgCountIndex > 1) //If this is the 1st, 2nd of 3rd GSV sentence of 4 per 1 GSV
                {
                    if (g_dGsvMsgNumber == 1)   //for 1st X GSV messages with 4 satified entries.
                    {
                        nGsvRefCount_1based = 1;
                        GsvObjIndex = 0;
                        while (nGsvRefCount_1based <= 4)
                        {
                            // Counts blocks whose SNR parses as 0, which includes an empty SNR
                            // word.
                            if (SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 3]) == 0)
                            {
                                nGsvSatObjCountWithZeroSNR += 1;    //Keep track of 0 SNR satellites
                            }

                            // Blocks with a positive SNR are packed toward slot 0 past the
                            // zero-SNR ones. For SNRs 0, 35, 0, 40: k = 2 goes to slot 2-1-1 = 0
                            // and k = 4 goes to slot 4-1-2 = 1, so slots 2 and 3 keep their
                            // earlier values.
                            if (SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 3]) > 0)
                            {
                                if (nGsvSatObjCountWithZeroSNR > 0)     //fixes the problem if duplicate values being writtent to array when there is a 1 or 2 or 3 Sats with SNR of 0
                                    GsvObjIndex = nGsvRefCount_1based - 1 - nGsvSatObjCountWithZeroSNR;

                                GsvSatDataObj[GsvObjIndex].g_dSatId = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4]);
                                GsvSatDataObj[GsvObjIndex].g_dElevation = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 1]);
                                GsvSatDataObj[GsvObjIndex].g_dAzimuth = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 2]);
                                GsvSatDataObj[GsvObjIndex].g_dSNR = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 3]);
                            }

                            nGsvRefCount_1based += 1;
                            GsvObjIndex += 1;
                        }
                    }

                    if (g_dGsvMsgNumber == 2)       //for the 2nd of X GSV messages.
                    {
                        // With 10 satellites in view, 10-4 = 6 is capped to 4, so words for k = 1
                        // to 4 go to slots 4 to 7. With 6 in view only k = 1 and 2 are read. A
                        // count of 4 or less gives zero or negative, and nothing is written.
                        dGsvCountLeft = g_dTotalSatellitesInView - 4;   // 8 - 4 = 4
                        if (dGsvCountLeft > 4)
                            dGsvCountLeft = 4;
                        nGsvRefCount_1based = 1;
                        GsvObjIndex = 0;
                        while (nGsvRefCount_1based <= dGsvCountLeft)
                        {
                            GsvSatDataObj[GsvObjIndex + 4].g_dSatId = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4]);
                            GsvSatDataObj[GsvObjIndex + 4].g_dElevation = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 1]);
                            GsvSatDataObj[GsvObjIndex + 4].g_dAzimuth = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 2]);
                            GsvSatDataObj[GsvObjIndex + 4].g_dSNR = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 3]);
                            nGsvRefCount_1based += 1;
                            GsvObjIndex += 1;
                        }
                    }

                    if (g_dGsvMsgNumber == 3)      //for the 3rd of X  GSV sentences.
                    {
                        // With 10 in view, 10-8 = 2, so k = 1 and 2 fill slots 8 and 9.
                        dGsvCountLeft = g_dTotalSatellitesInView - 8;   // 12-8 = 4
                        if (dGsvCountLeft > 4)
                            dGsvCountLeft = 4;
                        nGsvRefCount_1based = 1;
                        GsvObjIndex = 0;

                        while (nGsvRefCount_1based <= dGsvCountLeft)
                        {
                            GsvSatDataObj[GsvObjIndex + 8].g_dSatId = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4]);
                            GsvSatDataObj[GsvObjIndex + 8].g_dElevation = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 1]);
                            GsvSatDataObj[GsvObjIndex + 8].g_dAzimuth = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 2]);
                            GsvSatDataObj[GsvObjIndex + 8].g_dSNR = SafeConvertToDouble(nmeaWordsArray[nGsvRefCount_1based * 4 + 3]);
                            nGsvRefCount_1based += 1;
                            GsvObjIndex += 1;
                        }
                    }
                    // Reset after every multi-message sentence, so the zero-SNR count applies only
                    // within message 1.
                    nGsvSatObjCountWithZeroSNR = 0;

                }
            }
            catch (Exception ex)
            {
                logmessage("error in ParseGSVData() : " + ex.ToString());
            }
            return true;
        }

        /// <summary>
        /// Handles RMC. Word 1 is the time, 2 the status, 3 to 6 the position, 7 the speed, 8 the
        /// course and 9 the date. Speed, course and date are read only when all four position words
        /// are non-empty. Returns false after logging any exception, which leaves the later fields
        /// unchanged.
        /// </summary>
        private bool ParseRMCData(string rawData)
        {
            string[] nmeaWordsArray = null;

            try
            {

                nmeaWordsArray = rawData.Split(',');

                // BEGIN Time hhmmss.ddd Parsing 
                if (!string.IsNullOrEmpty(nmeaWordsArray[1]))
                {
                    // "123519.250" gives hours 12, minutes 35 and seconds 19. Substring(7) skips
                    // the '.' at index 6, giving milliseconds 250. A word of exactly 7 characters
                    // yields "", which parses as 0.
                    if (nmeaWordsArray[1].Length >= 2)
                        g_nUtcHours = SafeConvertToInt32(nmeaWordsArray[1].Substring(0, 2));

                    if (nmeaWordsArray[1].Length >= 4)
                        g_nUtcMin = SafeConvertToInt32(nmeaWordsArray[1].Substring(2, 2));

                    if (nmeaWordsArray[1].Length >= 6)
                        g_nUtcSec = SafeConvertToInt32(nmeaWordsArray[1].Substring(4, 2));

                    if (nmeaWordsArray[1].Length >= 7)
                        g_nUtcMilliseconds = SafeConvertToInt32(nmeaWordsArray[1].Substring(7));
                }
                // END UTC Time Parsing





                // BEGIN Satellite FIX Parsing
                if (!string.IsNullOrEmpty(nmeaWordsArray[2]))
                {
                    // Any status other than "A" is reported as having no satellite position.
                    if (nmeaWordsArray[2] == "A")
                        g_strSatFix = "Satellite Fix Obtained";
                    else
                        g_strSatFix = "No Satellite Fix";
                }
                // END Satellite FIX Parsing





                // BEGIN Latitude and Longitude Parsing
                if (!string.IsNullOrEmpty(nmeaWordsArray[3]) && !string.IsNullOrEmpty(nmeaWordsArray[4]) && !string.IsNullOrEmpty(nmeaWordsArray[5]) && !string.IsNullOrEmpty(nmeaWordsArray[6]))
                {
                    // Latitude is ddmm.mmmm (2 degree digits) and longitude is dddmm.mmmm (3
                    // degree digits), each with 7 minute characters. With a shorter field the
                    // position is skipped and the rest of the sentence is still read.
                    if (nmeaWordsArray[3].Length >= 9 && nmeaWordsArray[5].Length >= 10)
                    {
                        // "4807.0380" gives "48°" followed by "07.0380'", then the direction
                        // letter is appended.
                        strLatitude = nmeaWordsArray[3].Substring(0, 2) + "°";
                        strLatitude = strLatitude + nmeaWordsArray[3].Substring(2, 7) + "'";

                        if (nmeaWordsArray[4] == "S")
                            strLatitude = "-" + strLatitude + nmeaWordsArray[4];
                        else
                            strLatitude = strLatitude + nmeaWordsArray[4];

                        // "01131.0000" gives "011°" followed by "31.0000'". For west, a leading
                        // "-" is added as well.
                        strLongitude = nmeaWordsArray[5].Substring(0, 3) + "°";
                        strLongitude = strLongitude + nmeaWordsArray[5].Substring(3, 7) + "'";

                        if (nmeaWordsArray[6] == "W")
                            strLongitude = "-" + strLongitude + nmeaWordsArray[6];
                        else
                            strLongitude = strLongitude + nmeaWordsArray[6];

                        g_strLatDeg = nmeaWordsArray[3].Substring(0, 2);
                        g_strLatMin = nmeaWordsArray[3].Substring(2, 7);
                        g_strLatDirection = nmeaWordsArray[4];

                        g_strLongDeg = nmeaWordsArray[5].Substring(0, 3);
                        g_strLongMin = nmeaWordsArray[5].Substring(3, 7);
                        g_strLongDirection = nmeaWordsArray[6];

                        // Decimal degrees are degrees plus minutes/60, for example 48 + 7.038/60 ≈
                        // 48.1173. They are negated for S or W.
                        if (nmeaWordsArray[4] == "S")
                            g_dLatitude = -(SafeConvertToDouble(g_strLatDeg) + SafeConvertToDouble(g_strLatMin) / 60);
                        else
                            g_dLatitude = SafeConvertToDouble(g_strLatDeg) + SafeConvertToDouble(g_strLatMin) / 60;

                        if (nmeaWordsArray[6] == "W")
                            g_dLongitude = -(SafeConvertToDouble(g_strLongDeg) + SafeConvertToDouble(g_strLongMin) / 60);
                        else
                            g_dLongitude = SafeConvertToDouble(g_strLongDeg) + SafeConvertToDouble(g_strLongMin) / 60;
                    }

                    //Speed over ground in knots, converted to mph
                    if (!string.IsNullOrEmpty(nmeaWordsArray[7]) && nmeaWordsArray[7] != "")
                    {
                        // Uses double.Parse, not SafeConvertToDouble, so bad text throws and the
                        // catch returns false before course and date are read. For example, 10.0
                        // knots × 1.150779 = 11.50779 mph.
                        g_dSpeedMph = double.Parse(nmeaWordsArray[7], NmeaCultureInfo) * MPHPerKnot;
                        g_strSpeedDefault = nmeaWordsArray[7];
                    }

                    //Course over ground: Bearing
                    if (!string.IsNullOrEmpty(nmeaWordsArray[8]) && nmeaWordsArray[8] != "")
                    {
                        // The course is stored as text only.
                        g_strBearing = (nmeaWordsArray[8]);
                    }

                    // Date ddmmyy
                    if (!string.IsNullOrEmpty(nmeaWordsArray[9]) && nmeaWordsArray[9] != "")
                    {
                        // A date word shorter than six characters makes Substring throw, which the
                        // catch turns into false after the earlier fields were already set.
                        g_strDay = nmeaWordsArray[9].Substring(0, 2);
                        g_strMonth = nmeaWordsArray[9].Substring(2, 2);
                        g_strYear = nmeaWordsArray[9].Substring(4, 2);
                    }
                    // END - Latitude and Longitude
                }

                return true;
            }
            catch (Exception ex)
            {
                logmessage("error in ParseRMCData() : " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads GGA word 7 (satellites used) and word 9 (altitude). Empty words leave the previous
        /// values. A sentence too short to reach word 9 throws, and the catch logs it and returns
        /// false.
        /// </summary>
        private bool ParseGGAData(string rawData)
        {
            string[] nmeaWordsArray = null;

            try
            {
                nmeaWordsArray = rawData.Split(',');

                //Number of Satellites 
                if (!string.IsNullOrEmpty(nmeaWordsArray[7]) && nmeaWordsArray[7] != null && nmeaWordsArray[7] != "")
                {
                    // Text that does not parse as a number gives 0 rather than keeping the old
                    // count.
                    g_dSatelliteCount = SafeConvertToDouble(nmeaWordsArray[7]);
                }

                //Altitude
                if (!string.IsNullOrEmpty(nmeaWordsArray[9]) && nmeaWordsArray[9] != null && nmeaWordsArray[9] != "")
                {
                    g_dAltitude = SafeConvertToDouble(nmeaWordsArray[9]);
                }
                return true;
            }
            catch (Exception ex)
            {
                logmessage("error in ParseGGAData() : " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads GSA word 2 (mode 1, 2 or 3) and word 16 (HDOP). A sentence with fewer than 17
        /// words throws after g_strFixType was already set, and the catch returns false.
        /// </summary>
        private bool ParseGSAData(string rawData)
        {
            uint nCaseValue = 0;
            string[] nmeaWordsArray = null;

            try
            {
                nmeaWordsArray = rawData.Split(',');

                if (!string.IsNullOrEmpty(nmeaWordsArray[2]) && nmeaWordsArray[2] != null)
                {
                    // Values other than 1, 2 or 3, including 0 from unparsable text, leave
                    // g_strFixType as it was.
                    nCaseValue = SafeConvertToUInt32(nmeaWordsArray[2]);
                    switch (nCaseValue)
                    {
                        case 1:
                            g_strFixType = "No Fix";
                            break;
                        case 2:
                            g_strFixType = "2D Fix";
                            break;
                        case 3:
                            g_strFixType = "3D Fix";
                            break;
                    }
                }

                // Word 16 follows the satellite-id list in words 3 to 14 and word 15.
                if (!string.IsNullOrEmpty(nmeaWordsArray[16]) && nmeaWordsArray[16] != null)
                {
                    g_dHDOP = SafeConvertToDouble(nmeaWordsArray[16]);
                }

                return true;
            }
            catch (Exception ex)
            {
                logmessage("error in ParseGSAData() : " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// DestroySerialPort : Destroys serial port handle.
        /// </summary>
        public bool DestroySerialPort()
        {
            // Returns false only if stopping, closing or disposing throws. It is harmless to call
            // when no port exists, because the null check skips the close.
            try
            {
                GpsComDataRxTimer.Stop();

                if (g_GpsaPort != null && g_GpsaPort.IsOpen)
                {
                    // Outputs are reset only when an open port is being closed. Calling this while
                    // the port is already closed leaves the last values in place.
                    ClearExportedVariables();  //Get rid of any lingering exported variables.
                    g_GpsaPort.Close();
                    g_GpsaPort.Dispose();
                    // After this IsGpsNmeaPortOpen returns false, and a fresh InitializeSerialPort
                    // call is needed before more data is read.
                    g_GpsaPort = null;
                }
            }
            catch (Exception ex)
            {
                logmessage("error in DestroySerialPort() : " + ex.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// Scans the registry devices under SWMUXBUS\SW_SERIAL for one whose FriendlyName contains
        /// "NMEA" and stores its COM port name in g_strComPortName. When several match, the last
        /// one enumerated wins. It returns true even when nothing matches, and false on any
        /// exception.
        /// </summary>
        private bool GetSierraGpsComPortFromRegistry()
        {
            uint nCounter = 0;
            string[] sa = new string[256];
            string strSubKey = "";
            string strDeviceFriendlyName = "";
            string strComPortString_1 = "";

            bool bIsNMEA_Port = false;

            try
            {
                // A missing key returns null, so the next line throws and the method returns
                // false.
                RegistryKey RK = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum\\SWMUXBUS\\SW_SERIAL");
                sa = RK.GetSubKeyNames();

                // The bound is the live SubKeyCount while sa holds the names read once above, so
                // sa[nCounter] follows enumeration order.
                for (nCounter = 0; nCounter < RK.SubKeyCount; nCounter++)
                {
                    strSubKey = "SYSTEM\\CurrentControlSet\\Enum\\SWMUXBUS\\SW_SERIAL\\" + sa[nCounter];

                    RegistryKey SubRK = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strSubKey);
                    // A subkey with no FriendlyName gives null, and o.ToString() throws, ending
                    // the whole scan with false.
                    object o = SubRK.GetValue("FriendlyName");
                    SubRK.Close();

                    strDeviceFriendlyName = o.ToString();
                    bIsNMEA_Port = strDeviceFriendlyName.Contains("NMEA");

                    if (bIsNMEA_Port)
                    {
                        // For example, "Device NMEA Port (COM7)" becomes "COM7)", then "COM7"
                        // after trimming ')', then "7" after trimming leading 'C', 'O' and 'M'
                        // characters, and finally "COM7".
                        strDeviceFriendlyName = strDeviceFriendlyName.Substring(strDeviceFriendlyName.IndexOf("COM"));
                        strComPortString_1 = strDeviceFriendlyName.TrimEnd(")".ToCharArray());
                        g_strComPortName = strComPortString_1.TrimStart("COM".ToCharArray());
                        g_strComPortName = "COM" + g_strComPortName;
                    }
                }
                // Not reached after an exception, because the catch returns directly.
                RK.Close();
            }
            catch (Exception)
            {
                //Do not output error messages here. this function is called a lot. So prevent too much errorlog information being generated. 
                return false;
            }
            return true;
        }

        /// <summary>
        /// StopComPort : Stops the receive timer and closes the Com Port.
        /// </summary>
        public bool StopComPort()
        {
            // Unlike DestroySerialPort, this keeps the SerialPort object and every output value.
            // Only the timer and the open handle stop.
            try
            {
                GpsComDataRxTimer.Stop();

                if (g_GpsaPort != null && g_GpsaPort.IsOpen)
                {
                    g_GpsaPort.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// ClearExportedVariables
        /// </summary>
        private void ClearExportedVariables()
        {
            int i;

            try
            {
                // Zeroes all 32 satellite slots, matching the array length set in the constructor
                // and in InitializeSerialPort.
                for (i = 0; i < 32; i++)   // Initialize SatelliteData Structure.
                {
                    GsvSatDataObj[i].g_dAzimuth = 0; GsvSatDataObj[i].g_dElevation = 0; GsvSatDataObj[i].g_dSatId = 0; GsvSatDataObj[i].g_dSNR = 0;
                }

                // Strings are reset to "" here, whereas the constructor uses null, so callers may
                // see either for "no data".
                g_strComPortName = "";
                g_strFixType = "";
                g_nUtcHours = 0;
                g_nUtcMin = 0;
                g_nUtcSec = 0;
                g_nUtcMilliseconds = 0;
                g_dGsvMsgCountIndex = 0;
                g_dLatitude = 0;
                g_dLongitude = 0;
                g_dSpeedMph = 0;
                g_dSatelliteCount = 0;
                g_dSignalStrength = 0;
                g_dTotalSatellitesInView = 0;
                g_dAltitude = 0;
                g_dHDOP = 0;
                strLatitude = "";
                strLongitude = "";
                g_strSpeedDefault = "";
                g_strSatFix = "";
                g_strBearing = "";
                g_strLatDeg = "";
                g_strLatMin = "";
                g_strLatSec = "";
                g_strLatDirection = "";
                g_strLongDeg = "";
                g_strLongMin = "";
                g_strLongSec = "";
                g_strLongDirection = "";
                g_strDay = "";
                g_strMonth = "";
                g_strYear = "";
                g_dPseudoRandomCode = 0;
                g_dAzimuth = 0;
                g_dElevation = 0;
            }
            catch (Exception)
            {
               
            }

        }


        /// <summary>
        /// IsGpsNmeaPortOpen : Serial Port Open Check
        /// </summary>
        public bool IsGpsNmeaPortOpen()
        {
            try
            {
                // A null port throws NullReferenceException, which the catch turns into false.
                if (g_GpsaPort.IsOpen == false)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // No port yet, or none since DestroySerialPort.
                return false;
            }

            return true;
        }

        //Helper function to VERY Safely convert string data to double.
        private double SafeConvertToDouble(string strdata)
        {
            double dval = 0;

            // On failure TryParse sets dval to 0, so empty or non-numeric words read as 0.
            // AllowThousands would accept "1,234", but sentence words never contain commas after
            // the split.
            Double.TryParse(strdata, NumberStyles.Float | NumberStyles.AllowThousands, NmeaCultureInfo, out dval);

            return dval;
        }

        //Helper function to VERY Safely convert string data to integer.
        private int SafeConvertToInt32(string strdata)
        {
            int nval = 0;

            // Uses the current culture's integer rules, which is enough for plain digit strings.
            // Text such as "12.5" fails and gives 0.
            Int32.TryParse(strdata, out nval);

            return nval;
        }


        //Helper function to VERY Safely convert string data to unsigned integer.
        private UInt32 SafeConvertToUInt32(string strdata)
        {
            UInt32 nuval = 0;

            // A negative or unparsable word gives 0.
            UInt32.TryParse(strdata, out nuval);

            return nuval;
        }

        /// <summary>
        /// logmessage
        /// </summary>
        /// <param name="strmessage"></param>
        private void logmessage(string strmessage)
        {
            string logfoldername;
            StreamWriter LogFile = null;
            try
            {
                // The log goes in a GPSENABLER folder under the user's local application data,
                // which is created on first use.
                logfoldername = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                logfoldername = logfoldername + "\\GPSENABLER";
                if (!Directory.Exists(logfoldername))
                {
                    Directory.CreateDirectory(logfoldername);
                }
                logfoldername = logfoldername + "\\ErrorLog64lib.txt";
                // Opens in append mode, so each message adds one timestamped line and earlier
                // entries are kept.
                LogFile = new StreamWriter(logfoldername, true);
                LogFile.WriteLine(System.DateTime.Now.ToLongTimeString() + " : " + strmessage);
                
            }
            catch (Exception exm)
            {
                // If the log itself cannot be written, the error is shown in a dialog instead,
                // which needs a UI thread able to display it.
                MessageBox.Show(exm.ToString(), "LogMessage Exception");
            }
            finally
            {
                // The writer is closed here after both success and failure, so the file is not
                // left open between calls.
                if (LogFile != null)
                {
                    LogFile.Close();
                    LogFile.Dispose();
                    LogFile = null;
                }
            }

        }

    }
}
