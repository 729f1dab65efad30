namespace GSVLib
{
	/// <summary>
	/// One satellite of a GSV (GPGSV) cycle, as GSVSatView and GSVBarView draw it.
	/// A value type, so a slot of a GsvData array can be written in place.
	/// </summary>
	public struct GsvData
	{
		/// <summary>Signal to noise ratio (dB)</summary>
		public double SNR;
		/// <summary>Azimuth in degrees, clockwise from north</summary>
		public double Azimuth;
		/// <summary>Elevation in degrees, 90 at the zenith</summary>
		public double Elevation;
		/// <summary>Satellite id (PRN)</summary>
		public int SatId;
		/// <summary>True when the satellite is used for the fix</summary>
		public bool IsActive;
	}

	/// <summary>
	/// How GSVSatView draws the world map behind the compass.
	/// </summary>
	public enum GSVMappingMode
	{
		Plot,
		InCenter,
		ZoomMap,
	}

	/// <summary>
	/// Small shows the zoom buttons and takes mouse and key input; Middle shows no controls.
	/// </summary>
	public enum GSVControllType
	{
		Small,
		Middle,
	}
}
