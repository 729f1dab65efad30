/// <summary>
/// Wraps kernel32 event calls, converts lock-type values between two numbering schemes, and
/// resolves one assembly from a folder named in the registry. WaitEvent, SignalEvent and
/// ResetEventHandle all read the native handle four bytes into the event structure, and skip the
/// call when it is null. The three converters write through caller-supplied pointers, and some
/// input values leave the target unchanged. AssemblyResolve answers only for WMCoreAPI and returns
/// null for everything else.
/// </summary>
internal class Module1 {
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "ResetEvent", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int ResetEvent(void* hEvent);
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetEvent", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int SetEvent(void* hEvent);
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint WaitForSingleObject(void* hHandle, uint dwMilliseconds);
    /// <summary>
    /// Waits up to dwTimeOut milliseconds and passes back WaitForSingleObject's result; with a null
    /// handle nothing waits and 0 is returned.
    /// </summary>
    internal static unsafe uint WaitEvent(CGPSEEventHanlde* eventHandle, uint dwTimeOut) {
        uint result = 0;
        void* handle = *(void**)((byte*)eventHandle + 4);
        if (handle != null) {
            result = WaitForSingleObject(handle, dwTimeOut);
        }
        return result;
    }
    /// <summary>
    /// The SetEvent result is discarded, so a failed signal goes unnoticed here.
    /// </summary>
    internal static unsafe void SignalEvent(CGPSEEventHanlde* eventHandle) {
        void* handle = *(void**)((byte*)eventHandle + 4);
        if (handle != null) {
            SetEvent(handle);
        }
    }
    /// <summary>
    /// As with SignalEvent, a null handle makes this a no-op and the ResetEvent result is ignored.
    /// </summary>
    internal static unsafe void ResetEventHandle(CGPSEEventHanlde* eventHandle) {
        void* handle = *(void**)((byte*)eventHandle + 4);
        if (handle != null) {
            ResetEvent(handle);
        }
    }
    /// <summary>
    /// Writing 7 before the switch means any lock type outside 0 to 4 still leaves 7; for example,
    /// lock type 3 writes 1 and lock type 4 writes 3.
    /// </summary>
    internal static unsafe void ConvertSonySIMOperModeToAC(Ericsson.MBM.LockType eSonyLockType, __AC_WAN_SIM_REQ_OPERATION* reAcSimOperMode) {
        *(int*)reAcSimOperMode = 7;
        switch (eSonyLockType) {
        case (Ericsson.MBM.LockType)0:
            *(int*)reAcSimOperMode = 7;
            break;
        case (Ericsson.MBM.LockType)1:
            *(int*)reAcSimOperMode = 6;
            break;
        case (Ericsson.MBM.LockType)2:
            *(int*)reAcSimOperMode = 0;
            break;
        case (Ericsson.MBM.LockType)3:
            *(int*)reAcSimOperMode = 1;
            break;
        case (Ericsson.MBM.LockType)4:
            *(int*)reAcSimOperMode = 3;
            break;
        }
    }
    internal static unsafe void ConvertSonySIMErrToACErr(Ericsson.MBM.LockType eSonyLockType, uint* rapiRet) {
        // Subtracting one turns lock type 1 into case 0, giving 304. Types 2 and 3 give 0, type 4
        // gives 300, and type 0 or any other value gives 1.
        switch ((int)eSonyLockType - 1) {
        case 0:
            *(int*)rapiRet = 304;
            break;
        case 1:
        case 2:
            *(int*)rapiRet = 0;
            break;
        case 3:
            *(int*)rapiRet = 300;
            break;
        default:
            *(int*)rapiRet = 1;
            break;
        }
    }
    internal static unsafe void ConvertLockTypeToUnlockType(Ericsson.MBM.LockType eLockType, Ericsson.MBM.SimUnlockType* eUnlocktype) {
        // Subtracting three maps lock type 3 to 1, 4 to 2, and 8 through 13 to 3 through 8. Types
        // 5 to 7 and values outside 3 to 13 write nothing, so the caller's prior value remains.
        switch ((int)eLockType - 3) {
        case 0:
            *(int*)eUnlocktype = 1;
            break;
        case 1:
            *(int*)eUnlocktype = 2;
            break;
        case 2:
            break;
        case 3:
            break;
        case 4:
            break;
        case 5:
            *(int*)eUnlocktype = 3;
            break;
        case 6:
            *(int*)eUnlocktype = 4;
            break;
        case 7:
            *(int*)eUnlocktype = 5;
            break;
        case 8:
            *(int*)eUnlocktype = 6;
            break;
        case 9:
            *(int*)eUnlocktype = 7;
            break;
        case 10:
            *(int*)eUnlocktype = 8;
            break;
        }
    }
    internal static System.Reflection.Assembly AssemblyResolve(object Sender, System.ResolveEventArgs args) {
        string path;
        string[] nameParts;
        char[] separators = { ',' };
        nameParts = args.Name.Split(separators);
        // The simple name is the text before the first comma of the requested full assembly name.
        if (0 == nameParts[0].CompareTo("WMCoreAPI")) {
            // Null means the WMCore key is absent. A missing WMCorePath value yields the empty
            // default instead, so the path built below becomes just "\WMCoreAPI.dll".
            if (Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WMCore", "WMCorePath", "") == null) {
                return null;
            }
            path = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WMCore", "WMCorePath", "");
            path = string.Concat(path, "\\WMCoreAPI.dll");
            // Loads by file path, passing along the executing assembly's evidence.
            return System.Reflection.Assembly.LoadFile(path, System.Reflection.Assembly.GetExecutingAssembly().Evidence);
        }
        // Any other assembly name is left to the runtime's own lookup.
        return null;
    }
}
