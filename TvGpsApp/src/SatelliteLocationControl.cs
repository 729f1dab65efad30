/*
 * Turns GPS readings into display values. TranslateMarkerLocationFromGsv maps the azimuth and
 * elevation of up to 12 satellites to marker numbers. TranslateGpsDataToMapAxis asks
 * GetCountryFromLatLong for a country ID from fixed latitude/longitude boxes, then returns that
 * country's fixed pair of offsets. CropBitmap cuts a rectangle out of an image into a new bitmap.
 * The methods share no state, only constants, so they can be called in any order.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TvGpsApp
{
    class SatelliteLocationControl
    {
        /// <summary>
        /// Sets both the loop count and the length of the returned marker array. Each input array
        /// must therefore hold at least 12 entries to be fully read.
        /// </summary>
        private const UInt32 unMaxSatCount = 12;

        /// <summary>
        /// Country IDs returned by GetCountryFromLatLong.
        /// </summary>
        private const int US = 1;
        private const int JP = 2;
        private const int SG = 3;
        private const int GER = 4;
        private const int FRA = 5;
        private const int GB = 6;
        private const int SP = 7;
        private const int IND = 8;
        private const int CH = 9;
        private const int AUS = 10;
        private const int RUS = 11;
        private const int NRW = 12;
        private const int SWE = 13;
        private const int FIN = 14;
        private const int KOR = 15;
        private const int ITL = 16;
        private const int NED = 17;

        /// <summary>
        /// The class has no fields, only constants. Instances carry no state, and one call cannot
        /// affect another.
        /// </summary>
        public SatelliteLocationControl()
        {
        }

        /// <summary>
        /// Maps each satellite's azimuth and elevation to a marker number. Azimuth first selects a
        /// 90-degree quarter, then one of four sectors split at 22, 45 and 67 degrees past the
        /// quarter's start. Elevation selects one of four bands split at 22, 45 and 67. For
        /// example, azimuth 100 with elevation 50 lands in (90,112] and (45,67] and gives 22;
        /// azimuth 10 with elevation 80 gives 1.
        /// </summary>
        public void TranslateMarkerLocationFromGsv(int[] nAzimuthArray, int[] nElevationArray, out int[] nSatMarkerNumber)
        {
            int j = 0;
            int nAzimuth = 0;
            int nElevation = 0;
            // The new array starts as all zeros. A satellite whose values fall outside every
            // tested range keeps 0: for example a negative azimuth, an azimuth of 360 or more, or
            // an elevation below 0 or above 90.
            int[] nSatMarkers = new int[unMaxSatCount];

            // A short input array or a null array throws inside the loop, and the exception is
            // caught below. Markers already set are kept and the rest stay 0, so the caller always
            // gets 12 entries. For example, arrays of length 5 give markers for entries 0 to 4 and
            // zeros for 5 to 11.
            try
            {

                // The tests below are separate ifs rather than else-ifs. Their ranges never
                // overlap, though, so each satellite gets at most one assignment.
                for (j = 0; j < unMaxSatCount; j++){

                    nAzimuth = nAzimuthArray[j];
                    nElevation = nElevationArray[j];

                    // Azimuth 0 is included here, and each upper bound is inclusive, so azimuth 90
                    // belongs to this quarter's last sector.
                    if ((0 <= nAzimuth) && (nAzimuth <= 90))
                    {
                        if ((0 <= nAzimuth) && (nAzimuth <= 22))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 4;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 3;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 2;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 1;
                            }
                        }

                        if ((22 < nAzimuth) && (nAzimuth <= 45))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 8;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 7;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 6;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 9;
                            }
                        }

                        if ((45 < nAzimuth) && (nAzimuth <= 67))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 8;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 11;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 10;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 12;
                            }
                        }

                        if ((67 < nAzimuth) && (nAzimuth <= 90))
                        {
                            // At low elevation this sector gives 4, the same as the 0-22 sector,
                            // while the two middle sectors give 8.
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 4;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 8;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 11;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 13;
                            }
                        }
                    }
                    // Every sector in this quarter maps elevation 0-22 to 14, so only higher
                    // elevations tell the sectors apart. For example, azimuth 150 with elevation
                    // 30 gives 19.
                    if ((90 < nAzimuth) && (nAzimuth <= 180))
                    {
                        if ((90 < nAzimuth) && (nAzimuth <= 112))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 14;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 18;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 22;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 25;
                            }
                        }
                        if ((112 < nAzimuth) && (nAzimuth <= 134))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 14;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 19;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 23;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 24;
                            }
                        }
                        if ((134 < nAzimuth) && (nAzimuth <= 156))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 14;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 19;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 20;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 21;
                            }
                        }
                        if ((156 < nAzimuth) && (nAzimuth <= 180))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 14;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 15;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 16;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 17;
                            }
                        }
                    }
                    // Low elevation gives 27 in every sector of this quarter. For example, azimuth
                    // 230 with elevation 60 falls in (224,246] and (45,67] and gives 36.
                    if ((180 < nAzimuth) && (nAzimuth <= 270))
                    {
                        if ((180 < nAzimuth) && (nAzimuth <= 202))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 27;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 28;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 29;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 30;
                            }
                        }

                        if ((202 < nAzimuth) && (nAzimuth <= 224))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 27;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 32;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 33;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 37;
                            }
                        }

                        if ((224 < nAzimuth) && (nAzimuth <= 246))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 27;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 32;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 36;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 39;
                            }
                        }
                        if ((246 < nAzimuth) && (nAzimuth <= 270))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 27;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 31;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 35;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 38;
                            }
                        }
                    }
                    // The upper bound is strict, so azimuth 360 matches no quarter and keeps 0.
                    // Low elevation gives 43 throughout; for example, azimuth 300 with elevation
                    // 70 gives 48.
                    if ((270 < nAzimuth) && (nAzimuth < 360))
                    {
                        if ((270 < nAzimuth) && (nAzimuth <= 292))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 43;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 47;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 50;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 52;
                            }
                        }
                        if ((292 < nAzimuth) && (nAzimuth <= 314))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 43;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 46;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 49;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 48;
                            }
                        }
                        if ((314 < nAzimuth) && (nAzimuth <= 336))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 43;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 46;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 45;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 44;
                            }
                        }
                        if ((336 < nAzimuth) && (nAzimuth < 360))
                        {
                            if ((0 <= nElevation) && (nElevation <= 22))
                            {
                                nSatMarkers[j] = 43;
                            }
                            if ((22 < nElevation) && (nElevation <= 45))
                            {
                                nSatMarkers[j] = 42;
                            }
                            if ((45 < nElevation) && (nElevation <= 67))
                            {
                                nSatMarkers[j] = 41;
                            }
                            if ((67 < nElevation) && (nElevation <= 90))
                            {
                                nSatMarkers[j] = 40;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
           // Assigned after the try/catch, so the out parameter is set even when the loop stopped
           // early.
           nSatMarkerNumber = nSatMarkers;
        }

        /// <summary>
        /// Returns a fixed pixel offset for the country that contains the location, not a position
        /// scaled from latitude and longitude. Any point outside the tested boxes gets the US
        /// offset through the default ID US.
        /// </summary>
        public void TranslateGpsDataToMapAxis(out int nXLatLong, out int nYLatLong, double dLat, double dLong)
        {

            int iCountryID = 0;
            int nX = 0;
            int nY = 0;

            // GetCountryFromLatLong always sets an ID. Its initial US makes the US case the
            // fallback, so the default branch below is reached only if that method is changed.
            GetCountryFromLatLong(dLat, dLong, out iCountryID);       //   dynamic switch position

            // Example: latitude 52.5, longitude 13.4 matches only the GER box, so the result is
            // 217 and 135.
            switch (iCountryID)
            {
                case (US):
                    nX = 135;
                    nY = 145;
                    break;
                // JP, IND and KOR have negative values in their pairs, so callers cannot assume
                // both results are zero or more.
                case (JP):
                    nX = 42;
                    nY = -8;
                    break;
                case (SG):
                    nX = 18;
                    nY = 30;
                    break;
                case (GER):
                    nX = 217;
                    nY = 135;
                    break;
                case (FRA):
                    nX = 215;
                    nY = 137;
                    break;
                case (GB):
                    nX = 210;
                    nY = 134;
                    break;
                case (SP):
                    nX = 211;
                    nY = 144;
                    break;
                case (IND):
                    nX = -1;
                    nY = 12;
                    break;
                case (CH):
                    nX = 19;
                    nY = 0;
                    break;
                case (AUS):
                    nX = 40;
                    nY = 51;
                    break;
                case (RUS):
                    nX = 3;
                    nY = 127;
                    break;
                case (NRW):
                    nX = 222;
                    nY = 122;
                    break;
                case (SWE):
                    nX = 222;
                    nY = 124;
                    break;
                case (FIN):
                    nX = 222;
                    nY = 215;
                    break;
                case (KOR):
                    nX = 38;
                    nY = -11;
                    break;
                case (ITL):
                    nX = 220;
                    nY = 140;
                    break;
                case (NED):
                    nX = 212;
                    nY = 136;
                    break;
                // Uses the same pair as US, so an ID without a case is placed like the US case.
                default:
                    nX = 135;
                    nY = 145;
                    break;
            }

            // Both outs are assigned once, after the switch. Every case, including default,
            // therefore reaches this point with nX and nY set.
            nXLatLong = nX;
            nYLatLong = nY;
        }

        /// <summary>
        /// Tests a latitude/longitude box for each country in order, and the last matching box
        /// wins, except that the CH box does not take a point from JP, nor FRA from GER. Boxes
        /// overlap, so order matters. For example, a point at latitude 45, longitude 130 matches
        /// both the JP and the CH box, and JP is kept.
        /// </summary>
        private void GetCountryFromLatLong(double dLat, double dLong, out int nCountryID)
        {
            // US is kept whenever no box matches, including for NaN, because every comparison
            // with NaN is false.
            int iCountryID = US; //default country USA

            try
            {
                // Every box includes both edges. A point on an edge shared with a later box
                // matches both, and the later test wins.
                if ((1.15 <= dLat) && (dLat <= 1.5))
                {
                    if ((103 <= dLong) && (dLong <= 105))
                    {
                        iCountryID = SG;
                    }
                }
                // For example, latitude 35, longitude 139 sets JP here. The guard on the CH test
                // then keeps it, and no later box contains that point.
                if ((32 <= dLat) && (dLat <= 46))
                {
                    if ((128 <= dLong) && (dLong <= 148))
                    {
                        iCountryID = JP;
                    }
                }

                if ((26 <= dLat) && (dLat <= 49.5))
                {
                    if ((-124 <= dLong) && (dLong <= -60))
                    {
                        iCountryID = US;
                    }
                }
                if ((47 <= dLat) && (dLat <= 55.0))
                {
                    if ((5.5 <= dLong) && (dLong <= 15.4))
                    {
                        iCountryID = GER;
                    }
                }
                // The guard reads the ID at this moment only, so a later box can still replace
                // GER. For example, latitude 48.5, longitude 7.5 lies in both the GER and FRA
                // boxes and stays GER.
                if ((42.5 <= dLat) && (dLat <= 51.2) && (iCountryID != GER))
                {
                    if ((-4.96 <= dLong) && (dLong <= 8.04))
                    {
                        iCountryID = FRA;
                    }
                }
                // This box overlaps FRA. Latitude 50.5, longitude 1 becomes FRA first and then GB.
                if ((50 <= dLat) && (dLat <= 60.8))
                {
                    if ((-10.5 <= dLong) && (dLong <= 1.7))
                    {
                        iCountryID = GB;
                    }
                }
                // This box overlaps FRA. Latitude 43, longitude 1 becomes FRA first and then SP.
                if ((36.17 <= dLat) && (dLat <= 43.77))
                {
                    if ((-9.31 <= dLong) && (dLong <= 2.5))
                    {
                        iCountryID = SP;
                    }
                }
                if ((8.23 <= dLat) && (dLat <= 36.44))
                {
                    if ((68.55 <= dLong) && (dLong <= 95.62))
                    {
                        iCountryID = IND;
                    }
                }
                // Only JP is protected, so an IND result in the overlap is replaced. For example,
                // latitude 30, longitude 80 becomes IND and then CH.
                if ((21.45 <= dLat) && (dLat <= 48.42) && (iCountryID != JP))
                {
                    if ((74.0 <= dLong) && (dLong <= 132.53))
                    {
                        iCountryID = CH;
                    }
                }
                if ((-44.217 <= dLat) && (dLat <= -9.62))
                {
                    if ((112.67 <= dLong) && (dLong <= 153.2))
                    {
                        iCountryID = AUS;
                    }
                }
                // Latitude never exceeds 90, so as written this box can never match and RUS is
                // never produced.
                if ((86.484 <= dLat) && (dLat <= 104.5))
                {
                    if ((-174.2 <= dLong) && (dLong <= 32.7))
                    {
                        iCountryID = RUS;
                    }
                }
                // The NRW, SWE and FIN boxes overlap each other, so the last match decides. For
                // example, latitude 65, longitude 21 misses NRW on longitude, becomes SWE, then
                // FIN.
                if ((58.2 <= dLat) && (dLat <= 70.1))
                {
                    if ((4.39 <= dLong) && (dLong <= 11.42))
                    {
                        iCountryID = NRW;
                    }
                }
                if ((56.21 <= dLat) && (dLat <= 68.9))
                {
                    if ((12.83 <= dLong) && (dLong <= 22.8))
                    {
                        iCountryID = SWE;
                    }
                }
                if ((59.97 <= dLat) && (dLat <= 69.28))
                {
                    if ((20.219 <= dLong) && (dLong <= 30.32))
                    {
                        iCountryID = FIN;
                    }
                }
                // Tested after CH, so KOR takes back points in the overlap. Latitude 37.5,
                // longitude 127 misses JP, becomes CH, then KOR.
                if ((34.27 <= dLat) && (dLat <= 41.8))
                {
                    if ((124.62 <= dLong) && (dLong <= 130.38))
                    {
                        iCountryID = KOR;
                    }
                }
                // Overlaps the FRA box. Latitude 45, longitude 7.9 becomes FRA first and then ITL.
                if ((36.7 <= dLat) && (dLat <= 46.8))
                {
                    if ((7.86 <= dLong) && (dLong <= 18.41))
                    {
                        iCountryID = ITL;
                    }
                }
                // Tested last, so NED replaces GER where those boxes meet. Latitude 52, longitude
                // 6 becomes GER, skips FRA on latitude, then becomes NED.
                if ((51.34 <= dLat) && (dLat <= 53.5))
                {
                    if ((3.33 <= dLong) && (dLong <= 7.03))
                    {
                        iCountryID = NED;
                    }
                }
            }
            catch (Exception)
            {
                nCountryID = iCountryID;
            }
            // Assigned after the try/catch, so the caller always receives the last ID set.
            nCountryID = iCountryID;
        }

        /// <summary>
        /// Returns a new Bitmap with the source's pixel format; the source is left as it was, and
        /// the caller owns and must dispose the copy. The rectangle must lie inside the source, or
        /// Bitmap.Clone throws, which GDI+ reports as OutOfMemoryException.
        /// </summary>
        public Bitmap CropBitmap(Bitmap bitmap, int cropX, int cropY, int cropWidth, int cropHeight)
        {
            Rectangle rect = new Rectangle(cropX, cropY, cropWidth, cropHeight);
            Bitmap cropped = bitmap.Clone(rect, bitmap.PixelFormat);
            return cropped;
        }
    }
}
