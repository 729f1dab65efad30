/*
 * Declares the native entry points in QCWWAN2k.dll, the binding that Gobi2k3kAPIs picks for
 * adapter type 3. Each extern names its export explicitly with the same name as the method. No
 * CharSet is given, so string and StringBuilder parameters are marshalled as ANSI, and the default
 * Winapi calling convention applies. The DLL is located and loaded only on the first call to one
 * of these methods. A missing DLL therefore shows up at that call as DllNotFoundException, and a
 * missing export as EntryPointNotFoundException.
 */
using System;
using System.Text;
using System.Windows.Forms;
using GPSESvr;
using System.Runtime.InteropServices;

namespace TvGpsApp
{
    public class Gobi2kAPIs
    {    
        /// <summary>
        /// Takes no arguments and returns the native int code unchanged to Gobi2k3kAPIs.
        /// </summary>
        [DllImport("QCWWAN2k.dll", EntryPoint = "QCWWANConnect")]
        public static extern int QCWWANConnect();
        
        [DllImport("QCWWAN2k.dll", EntryPoint = "QCWWANDisconnect")]
        public static extern int QCWWANDisconnect();

        /// <summary>
        /// Each ref int is passed as a pointer to the caller's variable, so the native side can
        /// both read the incoming values and overwrite all four.
        /// </summary>
        [DllImport("QCWWAN2k.dll", EntryPoint = "GetPDSDefaults")]
        public static extern int GetPDSDefaults(ref int pOperation, ref int pTimeout, ref int pInterval, ref int pAccuracy);
        
        [DllImport("QCWWAN2k.dll", EntryPoint = "SetPDSDefaults")]
        public static extern int SetPDSDefaults(int pOperation, int pTimeout, int pInterval, int pAccuracy);

        [DllImport("QCWWAN2k.dll", EntryPoint = "GetPortAutomaticTracking")]
        public static extern int GetPortAutomaticTracking(ref int automatic);

        [DllImport("QCWWAN2k.dll", EntryPoint = "SetPortAutomaticTracking")]
        public static extern int SetPortAutomaticTracking(int automatic);

        [DllImport("QCWWAN2k.dll", EntryPoint = "GetXTRAAutomaticDownload")]
        public static extern int GetXTRAAutomaticDownload(ref int enable, ref int interval);

        [DllImport("QCWWAN2k.dll", EntryPoint = "SetXTRAAutomaticDownload")]
        public static extern int SetXTRAAutomaticDownload(int enable, int interval);
        
        [DllImport("QCWWAN2k.dll", EntryPoint = "ForceXTRADownload")]
        public static extern int ForceXTRADownload();

        /// <summary>
        /// Each out ushort is passed as a pointer to a 16-bit slot that the native side fills.
        /// Callers need not initialize the three variables.
        /// </summary>
        [DllImport("QCWWAN2k.dll", EntryPoint = "GetXTRAValidity")]
        public static extern int GetXTRAValidity(out ushort pGPSWeek, out ushort pGPSWeekOffset, out ushort pDuration);

        [DllImport("QCWWAN2k.dll", EntryPoint = "GetXTRANetwork")]
        public static extern int GetXTRANetwork(ref int preference);

        [DllImport("QCWWAN2k.dll", EntryPoint = "SetXTRANetwork")]
        public static extern int SetXTRANetwork(int preference);

        /// <summary>
        /// id is passed by value. The other three are pointers that the native side fills with the
        /// status and retry counts.
        /// </summary>
        [DllImport("QCWWAN2k.dll", EntryPoint = "UIMGetPINStatus")]
        public static extern int UIMGetPINStatus(int id, out int pStatus, out int pVerifyRetriesLeft, out int pUnblockRetriesLeft );

        [DllImport("QCWWAN2k.dll", EntryPoint = "SetPDSState")]
        public static extern int SetPDSState(int enable);

        [DllImport("QCWWAN2k.dll", EntryPoint = "GetPDSState")]
        public static extern int GetPDSState(out int pEnabledStatus, out int pTrackingStatus);

        /// <summary>
        /// The five ref UInt32 values are pointers the native side may write back through. Each
        /// string is copied to an ANSI buffer for the call, and a null string is passed as a null
        /// pointer.
        /// </summary>
        [DllImport("QCWWAN2k.dll", EntryPoint = "SetDefaultProfile")]
        public static extern UInt32 SetDefaultProfile(UInt32 profileType,ref UInt32 pPDPType, ref UInt32 pIPAddress, ref UInt32 pPrimaryDNS,ref  UInt32 pSecondaryDNS,ref  UInt32 pAuthentication, string pName, string pAPNName, string pUsername, string pPassword);

        /// <summary>
        /// Each StringBuilder is marshalled as an ANSI buffer sized from its Capacity, and the text
        /// is copied back on return. The byte sizes tell the native side how much it may write, so
        /// no size should exceed its builder's Capacity.
        /// </summary>
        [DllImport("QCWWAN2k.dll", EntryPoint = "GetDefaultProfile")]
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
                                [MarshalAs(UnmanagedType.LPStr)] StringBuilder pUsername );
    }
}
