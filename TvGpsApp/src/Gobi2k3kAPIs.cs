/*
 * Routes each API call to one of three native bindings, chosen once per process. The static
 * constructor asks the GPSESvr COM object for an adapter type and stores it in unWWANType. Each
 * public method then tests that value: 3 goes to Gobi2kAPIs, 6 goes to Gobi4kAPIs, and any other
 * value goes to Gobi3kAPIs. Arguments are passed on as received and the callee's result is
 * returned unchanged. Gobi2kAPIs and Gobi3kAPIs load their DLLs only on the first call into them,
 * so a DLL whose binding is never chosen is never loaded. Callers need no setup call, because the
 * first use of any member runs the static constructor.
 */
using System;
using System.Text;
using System.Windows.Forms;
using GPSESvr;
using System.Runtime.InteropServices;

namespace TvGpsApp
{
    public class Gobi2k3kAPIs
    {
        /// <summary>
        /// COM object created once by the static constructor and kept for the life of the process.
        /// In this class it is used to read the adapter type.
        /// </summary>
        static GPSESvr.CGPSEnablerClass oGpseSvrObj;
        /// <summary>
        /// The adapter type that every dispatch method tests. Only the static constructor writes
        /// it, so the binding cannot change while the process runs, and a different adapter is only
        /// picked up after a restart. For example, a reported type of 5 sends every call to
        /// Gobi3kAPIs.
        /// </summary>
        static UInt32 unWWANType;
        /// <summary>
        /// The type starts at 3, which selects the 2k binding. It is replaced by unAdptType only
        /// when GetWANAdapterType reports unRetCode 0. If that COM call throws, this constructor
        /// fails, and every later use of the class raises TypeInitializationException.
        /// </summary>
        static Gobi2k3kAPIs()
        {
            unWWANType = 3;
            // The static constructor runs before the first access to any member of the class. So
            // this object exists, and unWWANType holds its final value, before any dispatch method
            // reads it.
            oGpseSvrObj = new GPSESvr.CGPSEnablerClass();
            // C# requires both locals to be assigned before they are passed by ref.
            // GetWANAdapterType then writes its result code and the adapter type into them.
            UInt32 unAdptType = 0;
            UInt32 unRetCode = 0;
            oGpseSvrObj.GetWANAdapterType( ref unRetCode, ref unAdptType );
            if( 0 == unRetCode ) 
            {
                unWWANType = unAdptType;
            }
        }

        /// <summary>
        /// Returns the chosen binding's QCWWANConnect result as is. No connection state is kept
        /// here, so calling it twice reaches the native side twice.
        /// </summary>
        public static int QCWWANConnect() 
        {
            // The order of the tests decides the target. 3 is checked first, then 6, and every
            // other value falls through to Gobi3kAPIs, including 0 and any type not listed.
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.QCWWANConnect();
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.QCWWANConnect();
            } else {
                return Gobi3kAPIs.QCWWANConnect();
            }
        }

        /// <summary>
        /// Uses the same three-way dispatch as QCWWANConnect. Nothing here records whether a
        /// connect came first, so the native call alone decides what a disconnect without a connect
        /// returns.
        /// </summary>
        public static int QCWWANDisconnect() 
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.QCWWANDisconnect();
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.QCWWANDisconnect();
            } else {
                return Gobi3kAPIs.QCWWANDisconnect();
            }
        }

        /// <summary>
        /// All four values are forwarded by reference, so whatever the chosen binding writes into
        /// them ends up in the caller's variables.
        /// </summary>
        public static int GetPDSDefaults(ref int pOperation, ref int pTimeout, ref int pInterval, ref int pAccuracy)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.GetPDSDefaults(ref pOperation, ref pTimeout, ref pInterval, ref pAccuracy);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.GetPDSDefaults(ref pOperation, ref pTimeout, ref pInterval, ref pAccuracy);
            } else {
                return Gobi3kAPIs.GetPDSDefaults(ref pOperation, ref pTimeout, ref pInterval, ref pAccuracy);
            }
        }

        /// <summary>
        /// Forwards the four values without checking them; any range check is left to the native
        /// call.
        /// </summary>
        public static int SetPDSDefaults(int pOperation, int pTimeout,  int pInterval, int pAccuracy)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.SetPDSDefaults(pOperation, pTimeout, pInterval, pAccuracy);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.SetPDSDefaults(pOperation, pTimeout, pInterval, pAccuracy);
            } else {
                return Gobi3kAPIs.SetPDSDefaults(pOperation, pTimeout, pInterval, pAccuracy);
            }
        }

        /// <summary>
        /// automatic is forwarded by reference, so the value the binding writes reaches the caller
        /// directly.
        /// </summary>
        public static int GetPortAutomaticTracking(ref int automatic)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.GetPortAutomaticTracking(ref automatic);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.GetPortAutomaticTracking(ref automatic);
            } else {
                return Gobi3kAPIs.GetPortAutomaticTracking(ref automatic);
            }
        }

        /// <summary>
        /// Forwarded by value; the int result is the only thing reported back.
        /// </summary>
        public static int SetPortAutomaticTracking(int automatic)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.SetPortAutomaticTracking(automatic);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.SetPortAutomaticTracking(automatic);
            } else {
                return Gobi3kAPIs.SetPortAutomaticTracking(automatic);
            }
        }

        /// <summary>
        /// Both values go by reference, so the binding's settings are written straight into the
        /// caller's two variables.
        /// </summary>
        public static int GetXTRAAutomaticDownload(ref int enable, ref int interval)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.GetXTRAAutomaticDownload(ref enable, ref interval);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.GetXTRAAutomaticDownload(ref enable, ref interval);
            } else {
                return Gobi3kAPIs.GetXTRAAutomaticDownload(ref enable, ref interval);
            }
        }

        /// <summary>
        /// enable and interval are passed on unchecked, and the binding's result code is returned
        /// as is.
        /// </summary>
        public static int SetXTRAAutomaticDownload(int enable, int interval)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.SetXTRAAutomaticDownload(enable, interval);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.SetXTRAAutomaticDownload(enable, interval);
            } else {
                return Gobi3kAPIs.SetXTRAAutomaticDownload(enable, interval);
            }
        }

        /// <summary>
        /// Takes no arguments; the binding's result code is the only output.
        /// </summary>
        public static int ForceXTRADownload()
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.ForceXTRADownload();
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.ForceXTRADownload();
            } else {
                return Gobi3kAPIs.ForceXTRADownload();
            }
        }

        /// <summary>
        /// Every branch passes the three out parameters on as out. That is what makes all three
        /// definitely assigned when this method returns.
        /// </summary>
        public static int GetXTRAValidity(out ushort pGPSWeek, out ushort pGPSWeekOffset, out ushort pDuration)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.GetXTRAValidity(out pGPSWeek, out pGPSWeekOffset, out pDuration);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.GetXTRAValidity(out pGPSWeek, out pGPSWeekOffset, out pDuration);
            } else {
                return Gobi3kAPIs.GetXTRAValidity(out pGPSWeek, out pGPSWeekOffset, out pDuration);
            }
        }

        /// <summary>
        /// preference is forwarded by reference, so the binding's written value reaches the caller.
        /// </summary>
        public static int GetXTRANetwork(ref int preference)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.GetXTRANetwork(ref preference);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.GetXTRANetwork(ref preference);
            } else {
                return Gobi3kAPIs.GetXTRANetwork(ref preference);
            }
        }

        /// <summary>
        /// Passed by value to the chosen binding; nothing is cached here, so a later GetXTRANetwork
        /// goes to the native side again.
        /// </summary>
        public static int SetXTRANetwork(int preference)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.SetXTRANetwork(preference);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.SetXTRANetwork(preference);
            } else {
                return Gobi3kAPIs.SetXTRANetwork(preference);
            }
        }

        /// <summary>
        /// id is passed by value. The status and both retry counts are out values filled in by
        /// whichever binding unWWANType selects.
        /// </summary>
        public static int UIMGetPINStatus(int id, out int pStatus, out int pVerifyRetriesLeft,out int pUnblockRetriesLeft )
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.UIMGetPINStatus(id, out pStatus, out pVerifyRetriesLeft, out pUnblockRetriesLeft);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.UIMGetPINStatus(id, out pStatus, out pVerifyRetriesLeft, out pUnblockRetriesLeft);
            } else {
                return Gobi3kAPIs.UIMGetPINStatus(id, out pStatus, out pVerifyRetriesLeft, out pUnblockRetriesLeft);
            }
        }

        /// <summary>
        /// Forwards enable by value. GetPDSState is the matching read and dispatches through the
        /// same adapter type.
        /// </summary>
        public static int SetPDSState(int enable)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.SetPDSState(enable);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.SetPDSState(enable);
            } else {
                return Gobi3kAPIs.SetPDSState(enable);
            }
        }

        /// <summary>
        /// Both outs are definitely assigned on return because every branch passes them on as out.
        /// </summary>
        public static int GetPDSState(out int pEnabledStatus, out int pTrackingStatus)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.GetPDSState(out pEnabledStatus, out pTrackingStatus);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.GetPDSState(out pEnabledStatus, out pTrackingStatus);
            } else {
                return Gobi3kAPIs.GetPDSState(out pEnabledStatus, out pTrackingStatus);
            }
        }

        /// <summary>
        /// Returns UInt32, unlike the int wrappers above. The four strings are handed on unchanged,
        /// and in Gobi2kAPIs and Gobi3kAPIs they are marshalled as ANSI. The five ref values may
        /// come back changed.
        /// </summary>
        public static UInt32 SetDefaultProfile(UInt32 profileType,ref UInt32 pPDPType, ref UInt32 pIPAddress, ref UInt32 pPrimaryDNS,ref  UInt32 pSecondaryDNS,ref  UInt32 pAuthentication, string pName, string pAPNName, string pUsername, string pPassword)
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.SetDefaultProfile(profileType, ref pPDPType, ref pIPAddress, ref pPrimaryDNS, ref pSecondaryDNS, ref pAuthentication, pName, pAPNName, pUsername, pPassword);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.SetDefaultProfile(profileType, ref pPDPType, ref pIPAddress, ref pPrimaryDNS, ref pSecondaryDNS, ref pAuthentication, pName, pAPNName, pUsername, pPassword);
            } else {
                return Gobi3kAPIs.SetDefaultProfile(profileType, ref pPDPType, ref pIPAddress, ref pPrimaryDNS, ref pSecondaryDNS, ref pAuthentication, pName, pAPNName, pUsername, pPassword);
            }
        }


        /// <summary>
        /// The MarshalAs attributes on this managed method convert nothing for a managed call.
        /// Conversion happens in the extern declaration the call reaches. Each size byte travels
        /// with its StringBuilder, so each builder's Capacity should be at least its size, which
        /// can be at most 255.
        /// </summary>
        public static UInt32 GetDefaultProfile(UInt32 profileType,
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
                                [MarshalAs(UnmanagedType.LPStr)] StringBuilder pUsername )
        {
            if( unWWANType == 3) 
            {
                return Gobi2kAPIs.GetDefaultProfile(profileType, ref pPDPType, ref pIPAddress, ref pPrimaryDNS, 
                                                               ref pSecondaryDNS, ref pAuthentication, nameSize, pName, 
                                                               apnSize, pAPNName, userSize, pUsername);
            } else if( unWWANType == 6) { //Gobi4K new for device id 6
                return Gobi4kAPIs.GetDefaultProfile(profileType, ref pPDPType, ref pIPAddress, ref pPrimaryDNS, 
                                                               ref pSecondaryDNS, ref pAuthentication, nameSize, pName, 
                                                               apnSize, pAPNName, userSize, pUsername);                                        
            } else {
                return Gobi3kAPIs.GetDefaultProfile(profileType, ref pPDPType, ref pIPAddress, ref pPrimaryDNS, 
                                                               ref pSecondaryDNS, ref pAuthentication, nameSize, pName, 
                                                               apnSize, pAPNName, userSize, pUsername);          
            }
        }

    }
}
