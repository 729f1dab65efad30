using System;
using System.Collections.Generic;

/// <summary>
/// This class will obtain the API Stack object to access to the device(s)
/// The SetupStackEventHandler needs to be called for receiving the events
/// </summary>
public class SonySdkV2ApiRef
{

    /// <summary>
    /// Contains the Sony MBM API object 
    /// </summary>
    public Ericsson.MBM.IDevice mobjSonyAPIStack;

    
    /// <summary>
    /// Contains the profile of the default device found
    /// </summary>
    public ValueType mobjDefaultProfile;

  
    /// <summary>
    /// Notification handlers declaration
    /// Those raw declarations will be copied inside with the OneTime methods registration
    /// At this stage the OneTime methods subscription has not yet been completed
    /// The user has to call the SetupStackEventHandler method to put the registration
    /// </summary>
    private int mbAPIStackIntialized= 0; // To check that the API object has been initialized

     #region Events Handlers declaration
    /// <summary>
    /// Every handler field starts null, so none of these delegates exists until the registration
    /// step assigns them.
    /// </summary>
    private Ericsson.MBM.DeviceCommunicatingEventhandler pfnDeviceHandler = null;
    private Ericsson.MBM.DeviceInsertedEventhandler pfnDeviceInsertedEventHandler = null;
    private Ericsson.MBM.RadioEventhandler pfnRadioEventHandler = null;
    private Ericsson.MBM.SIMLockStatusEventhandler pfnSimStatusEventHandler = null;
    private Ericsson.MBM.SIMUnlockEventhandler pfnSimUnlockEventHandler = null;
    private Ericsson.MBM.SIMUnlockRetryEventhandler pfnSIMUnlockRetryEventhandler = null;
    private Ericsson.MBM.FacilityLockEventhandler pfnFacilityLockEventhandler = null;
    private Ericsson.MBM.GPSDeviceFoundEventhandler pfnGPSDeviceFoundEventhandler = null;
    private Ericsson.MBM.GPSStatusEventhandler pfnGPSStatusEventhandler = null;
    private Ericsson.MBM.GPSModeChangedEventhandler pfnGPSModeChangedEventhandler = null;
    #endregion

    /// <summary>
    /// To check that the SetupEventHandler subscription has been established
    /// </summary>
    private int mbEventHandlerInitlized = 0;


    /// <summary>
    /// Found-device notifications are accepted and dropped; only status changes are forwarded to
    /// the program.
    /// </summary>
    public void GPSDeviceFoundEventhandler(object sender, Ericsson.MBM.GPSDeviceFoundEventArgs objGPSDeviceFounArgs)
    {

    }
    /// <summary>
    /// GPS status change notifications from modem to the controller
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="objGPSDeviceFoundArgs">It holds the GPS status information</param>
    public void GPSStatusEventhandler(object sender, Ericsson.MBM.GPSStatusEventArgs objGPSDeviceFoundArgs)
    {
        // Skips forwarding when the SDK delivers null event args, so ProcessGPSStatusEvent only
        // ever receives a Status read from a real argument object.
        if (null != objGPSDeviceFoundArgs)

            //give back the status
            SonyGPSE2005WrapV2.Module1.ProcessGPSStatusEvent(objGPSDeviceFoundArgs.Status);
    }

}

/// <summary>
/// One static slot shared by the whole program; it stays null until something assigns a wrapper
/// instance, so readers must assign before use.
/// </summary>
public class SonyGlobalRef
{
    //variable to hold the Sony API Ref
    public static SonySdkV2ApiRef SonyApiRef;
}
