/*
 * Declares the exports of GobiConnectionMgmt4k.dll as static externs: session open and close,
 * position service defaults and state, automatic tracking, XTRA download settings, validity and
 * network, SIM PIN status and the default data profile. Each export is bound by name on its first
 * call, so a missing DLL or entry point surfaces as an exception at that call, not when the class
 * loads. In the shown callers, reads made through Gobi2k3kAPIs sit between QCWWANConnect and
 * QCWWANDisconnect.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;


namespace TvGpsApp
{
    /// <summary>
    /// P/Invoke bindings for GobiConnectionMgmt4k.dll, the Gobi 4k driver, with the same signatures as
    /// the 2k and 3k sets. Gobi2k3kAPIs uses them for adapter type 6.
    /// </summary>
    public class Gobi4kAPIs
    {
        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "QCWWANConnect")]
        public static extern int QCWWANConnect();

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "QCWWANDisconnect")]
        public static extern int QCWWANDisconnect();

        /// <summary>
        /// Every argument is passed by reference, so the caller must assign all four ints before
        /// the call; the native side writes its values through those pointers.
        /// </summary>
        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "GetPDSDefaults")]
        public static extern int GetPDSDefaults(ref int pOperation, ref int pTimeout, ref int pInterval, ref int pAccuracy);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "SetPDSDefaults")]
        public static extern int SetPDSDefaults(int pOperation, int pTimeout, int pInterval, int pAccuracy);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "GetPortAutomaticTracking")]
        public static extern int GetPortAutomaticTracking(ref int automatic);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "SetPortAutomaticTracking")]
        public static extern int SetPortAutomaticTracking(int automatic);

        /// <summary>
        /// The shown caller treats an enable value of 1 as automatic download being on and ignores
        /// the interval it gets back.
        /// </summary>
        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "GetXTRAAutomaticDownload")]
        public static extern int GetXTRAAutomaticDownload(ref int enable, ref int interval);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "SetXTRAAutomaticDownload")]
        public static extern int SetXTRAAutomaticDownload(int enable, int interval);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "ForceXTRADownload")]
        public static extern int ForceXTRADownload();

        /// <summary>
        /// The three 16-bit outputs are turned by ExtraDetail into a start date (GPS week, then
        /// minutes into that week) and a length in hours; for example, week 2000 with offset 60
        /// gives the epoch plus 14000 days plus one hour.
        /// </summary>
        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "GetXTRAValidity")]
        public static extern int GetXTRAValidity(out ushort pGPSWeek, out ushort pGPSWeekOffset, out ushort pDuration);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "GetXTRANetwork")]
        public static extern int GetXTRANetwork(ref int preference);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "SetXTRANetwork")]
        public static extern int SetXTRANetwork(int preference);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "UIMGetPINStatus")]
        public static extern int UIMGetPINStatus(int id, out int pStatus, out int pVerifyRetriesLeft, out int pUnblockRetriesLeft);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "SetPDSState")]
        public static extern int SetPDSState(int enable);

        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "GetPDSState")]
        public static extern int GetPDSState(out int pEnabledStatus, out int pTrackingStatus);


        /// <summary>
        /// Without a CharSet, the four strings are marshalled as ANSI; the numeric fields are
        /// passed by pointer, even though this is the setter.
        /// </summary>
        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "SetDefaultProfile")]
        public static extern UInt32 SetDefaultProfile(UInt32 profileType,ref UInt32 pPDPType, ref UInt32 pIPAddress, ref UInt32 pPrimaryDNS,ref  UInt32 pSecondaryDNS,ref  UInt32 pAuthentication, string pName, string pAPNName, string pUsername, string pPassword);

        /// <summary>
        /// Each Byte size must match the capacity of the StringBuilder that follows it, which caps
        /// every buffer at 255 characters.
        /// </summary>
        [DllImport("GobiConnectionMgmt4k.dll", EntryPoint = "GetDefaultProfile")]
        public static extern UInt32 GetDefaultProfile(UInt32 profileType,
                       ref UInt32 pPDPType,
                       ref UInt32 pIPAddress,
                       ref UInt32 pPrimaryDNS,
                       ref UInt32 pSecondaryDNS,
                       ref UInt32 pAuthentication,
                       Byte nameSize,
                       [MarshalAs(UnmanagedType.LPStr)] StringBuilder pName,
                       Byte apnSize,
                       [MarshalAs(UnmanagedType.LPStr)] StringBuilder pAPNName,
                       Byte userSize,
                       [MarshalAs(UnmanagedType.LPStr)] StringBuilder pUsername);	   
    }
}
