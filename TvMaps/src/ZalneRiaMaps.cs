/*
 * Shows a map page in a WebBrowser control and, when a GPS fix exists, lists position, altitude
 * and speed in a status strip, keeping window and map settings under a per-user registry key. The
 * constructor's order matters: resource strings come before the security check and menu items that
 * display them; CheckRegistry writes defaults before LoadParametersFromRegistry reads them; the
 * COM GPS objects and designer controls exist before InitializeSerialPort and LoadMap touch them.
 * While running, timerRefresh drives UpdateStatusLabel from oGpsComServer, and WndProc handles
 * power events, custom open/close-port, tracking and shutdown messages, and system-menu and
 * hot-key commands. ReloadMap and SwitchMap read the page's hidden MapTypeId and ZoomLevel
 * elements back into fields before LoadMap regenerates the page. SaveParametersToRegistry writes
 * settings back on close, on end of session and on the shutdown message.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Timers;
using System.Threading;
using COMAdmin;
using SensEvents;
using TvMaps.Properties;
using TvGpsApp;
namespace TvMaps
{
    /// <summary>
    /// TvtMapsWebBrowser
    /// </summary>
    public class ZalneRiaMaps : System.Windows.Forms.Form, SensEvents.ISensNetwork
    {
        /// <summary>
        /// Queried only by InitializeSerialPort for the NMEA COM port number, the adapter type and
        /// the current tracking state.
        /// </summary>
        private GPSESvr.CGPSEnablerClass oGpseSvrObj;
        /// <summary>
        /// Opens and closes the serial port and supplies SatFix, latitude, longitude, altitude and
        /// speed; every caller treats a fix as present only when SatFix equals the exact string
        /// "Satellite Fix Obtained".
        /// </summary>
        private GPSC.GpsComServer oGpsComServer;
        private GoogleMap googleMap = new GoogleMap();
        /// <summary>
        /// Writes the map HTML file through UpdateHtmlFile and exposes its location as
        /// VirtualEarthPath, which LoadMap navigates to.
        /// </summary>
        private VirtualEarth virtualEarth = new VirtualEarth();

        /// <summary>
        /// Compared only with "Google Maps" and "MS Virtual Earth"; SaveParametersToRegistry,
        /// ReloadMap and SwitchMap skip reading the page's map type for any other value.
        /// </summary>
        private string mapStyle = "";
        /// <summary>
        /// mmapType and gmapType each hold one of the four map-type strings accepted by
        /// CheckRegistry; values read from the page replace them only when they match that list.
        /// </summary>
        private string mmapType = "";
        private string gmapType = "";
        /// <summary>
        /// Passed to the page as a string and refreshed from the page's ZoomLevel element before
        /// each reload; int.TryParse leaves it at 0 if that element's value is not an integer.
        /// </summary>
        private int zoomLevel = 16;
        /// <summary>
        /// Kept in milliseconds while the registry's RefreshTime holds seconds, so a stored "5"
        /// becomes 5000 here and is written back as "5".
        /// </summary>
        private int interval;
        private bool isNavigationMode = false;
        /// <summary>
        /// Defaults to 1 when the registry has no ShowLabel value, and is passed unchanged to
        /// UpdateHtmlFile.
        /// </summary>
        private int showlabel = 1;

        // For Resume Com port: variable to store COM port number  
        private uint unComPortNumber = 0;

        // Get current antenna type.
        private uint g_unAdptType = 0;
        /// <summary>
        /// Shared out/ref return code for the oGpseSvrObj calls; the code treats 0 as success and
        /// skips the following step otherwise.
        /// </summary>
        private uint unRetCode = 0;

        /// <summary>
        /// Fixes the decimal separator to '.' for coordinates sent to the page and the registry, so
        /// 35.5 is written "35.5" even where the UI culture would write "35,5".
        /// </summary>
        private CultureInfo NmeaCultureInfo = new CultureInfo("en-US");

        //  2011-06-14,Start,T410 Fn+F5 not responding after GPSE suspend/resume issue.
        private bool g_bNeedToRememberSatFix = false;
        private double g_dblRememberLatitude = 0.0;
        private double g_dblRememberLongitude = 0.0;
        //  2011-06-14,End.

        private RegistryKey RegKeyDefApp;

        //for timer refresh
        private System.Windows.Forms.Timer PollingTrackingState = new System.Windows.Forms.Timer();
        private System.Timers.Timer UpdateStatusRefresh = new System.Timers.Timer();
        /// <summary>
        /// lastX, lastY, lastWidth and lastHeight stay 0 until the first minimize or maximize
        /// command captures the Normal-state bounds in WndProc.
        /// </summary>
        private int lastX = 0;
        private int lastY = 0;
        private int lastWidth = 0;
        private int lastHeight = 0;
        /// <summary>
        /// Set only when a minimize command arrives, so a window minimized from Maximized is saved
        /// as "Maximized" and restored that way next run.
        /// </summary>
        private FormWindowState lastWindowState = FormWindowState.Normal;

        // IGPS Sens网络位置提供者功能---start
        // 参考微软的接口ISensNetwork定义

        //Com Administrator
        private COMAdminCatalogClass comAdmin = new COMAdminCatalogClass();
        /// <summary>
        /// The COM+ catalog's TransientSubscriptions collection; SubscribeToEvent adds one entry
        /// per network event routed to this form.
        /// </summary>
        private ICatalogCollection subCollection;

        /// <summary>
        /// True only once the top-level page has finished loading, and reset to false each time
        /// LoadMap starts a new navigation; it gates every read of page elements and every script
        /// call into the page.
        /// </summary>
        private bool isDocumentCompleted = false;

        // For refreshing of status bar.  
        private string g_strNetworkDisconnected = "";
        /// <summary>
        /// These strings are filled by InitializeMainWndResourceStrings; any not reached before an
        /// exception there keep their empty initial value.
        /// </summary>
        private string g_strNetworkConnected = "";
        private string g_strTrackingOff = "";
        private string g_strRefresh = "";
        private string g_strGPSEnabler = "";
        private string g_strOptions = "";   // For refreshing of title bar.  
        private string g_strIESecurityWarning = "";
        private string g_strTitle = "";

        private string g_strMPH = "";
        private string g_strKMPH = "";
        private string g_strKNOTS = "";
        private string g_strMETER = "";
        private string g_strCannotShowCurrentLocation = "";

        /// <summary>
        /// The options label with its accelerator text and ampersands removed, e.g. "&amp;Options
        /// (Ctrl+O)" becomes "Options " (the space before the parenthesis stays).
        /// </summary>
        private string g_formattedString;   // For refreshing of tool bar.

        /// <summary>
        /// Read once from the registry in the constructor; it only controls whether trace messages
        /// are written, while debug messages for exceptions are logged regardless.
        /// </summary>
        public bool g_bLoggingEnabled = false;

        #region win32

        /// <summary>
        /// Power broadcast code and its event values come in WParam; WndProc acts only on
        /// PBT_APMSUSPEND.
        /// </summary>
        const int WM_POWERBROADCAST = 0x0218;
        const int PBT_APMQUERYSUSPEND = 0x0000;
        const int PBT_APMSUSPEND = 0x0004;
        const int PBT_APMRESUMESUSPEND = 0x0007;
        const int PBT_POWERSETTINGCHANGE = 0x8013;
        const int PBT_APMPOWERSTATUSCHANGE = 0x000A; // Monitor charging signal from power.  
        const int PBT_APMRESUMEAUTOMATIC = 18;

        /// <summary>
        /// System commands arrive in WParam; SC_SIZE also serves as the threshold above which
        /// WndProc masks off the low four flag bits.
        /// </summary>
        const int WM_SYSCOMMAND = 0x0112;
        const int SC_MINIMIZE = 0xF020;
        // For remembering window state.  
        const int SC_MAXIMIZE = 0xF030;
        const int SC_SIZE = 0xF000;

        //System menu Menu item        
        const int IDM_REFRESH = 0x80;
        /// <summary>
        /// These ids are given to the inserted system-menu items and come back as the WM_SYSCOMMAND
        /// WParam; being below SC_SIZE (0x80 to 0x82 against 0xF000) they are compared unmasked.
        /// </summary>
        const int IDM_GPS_ENABLER = 0x81;
        const int IDM_OPTION = 0x82;
        const uint MF_BYPOSITION = 0x400;
        const uint MF_SEPARATOR = 0x800;
        const uint MF_STRING = 0x0;

        //RegisterHotKey
        const int WM_HOTKEY = 0x0312;

        //mouse_event
        const int MOUSEEVENTF_MOVE = 0x0001;
        const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        const int MOUSEEVENTF_LEFTUP = 0x0004;
        const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        const int MOUSEEVENTF_RIGHTUP = 0x0010;
        const int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
        const int MOUSEEVENTF_MIDDLEUP = 0x0040;
        const int MOUSEEVENTF_ABSOLUTE = 0x8000;

        /// <summary>
        /// Status value travels in LParam and is interpreted by ProcessGPSStatusEvent according to
        /// the adapter type.
        /// </summary>
        const int WM_GPS_STATUSCHANGE = 0x0410; //X

        const uint STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        const uint SYNCHRONIZE = 0x00100000;
        /// <summary>
        /// Full access mask for OpenEvent, combining the standard required rights, SYNCHRONIZE and
        /// the two event-specific bits.
        /// </summary>
        const uint EVENT_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | SYNCHRONIZE | 0x0003);
        const uint WAIT_OBJECT_0 = 0x00000000;

        // For refreshing of status bar.
        const int WM_OPENCLOSECOMPORTCMD = 0x0400 + 4;
        const int OPENCOMPORTCMD = 1;
        const int CLOSECOMPORTCMD = 2;

        /// <summary>
        /// WParam carries TRACKINGSTARTED or TRACKINGSTOPPED; the handler only changes the tracking
        /// label and leaves the port and timer alone.
        /// </summary>
        const int WM_TRACKINGSTATECHANGE = 0x0400 + 8;

        /// <summary>
        /// Posted by ShowGPSEnabler to the other window and handled here by restoring this window
        /// if minimized.
        /// </summary>
        const int WM_WINDOWSIZE = 0x0400 + 2;

        const int TRACKINGSTARTED = 1;
        const int TRACKINGSTOPPED = 2;

        const int WM_QUERYENDSESSION = 0x0011;
        /// <summary>
        /// Handled by saving settings, releasing the port and browser, and ending the process with
        /// exit code 0.
        /// </summary>
        const int WM_SHUTDOWNMAPS = 0x0400 + 6;

        #endregion

        // WAN adapter types
        public const int ADPT_QUALCOMM = 1;
        public const int ADPT_SONYERICSSON_GSM = 2;
        public const int ADPT_GOBI2K = 3;
        public const int ADPT_GOBI3K = 4;
        public const int ADPT_SONYERICSSON_GSM_CHOGORI = 5;
        public const int ADPT_GOBI4K = 6;

        #region win32_import

        /// <summary>
        /// With bRevert 0 this returns the window menu's handle so items can be inserted;
        /// AddSystemMenuItem uses it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32",
             CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, Int32 bRevert);

        /// <summary>
        /// Inserts by position when MF_BYPOSITION is set, so uPosition counts existing items rather
        /// than command ids.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32",
             CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern bool InsertMenu(IntPtr hMenu,
             uint uPosition, uint uFlags,
             IntPtr uIDNewItem, string lpNewItem);

        /// <summary>
        /// fsModifiers follows the Win32 modifier flags: 0 none, 1 Alt, 2 Control, as used in
        /// ZalneRiaMaps_Activated.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32")]
        static extern IntPtr RegisterHotKey(IntPtr hWnd, Int32 id, uint fsModifiers, Keys vk);

        [System.Runtime.InteropServices.DllImport("user32")]
        static extern IntPtr UnregisterHotKey(IntPtr hWnd, Int32 id);

        /// <summary>
        /// Without MOUSEEVENTF_MOVE or MOUSEEVENTF_ABSOLUTE the button flags act at the cursor's
        /// current position, which is why ActivateMap moves the cursor first.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy,
                                           uint dwData, UIntPtr dwExtraInfo);

        [DllImport("user32.dll")]
        private static extern int GetDoubleClickTime();

        [DllImport("user32")]
        private static extern bool DestroyWindow(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr FindWindow(
             string strClassName,           // pointer to class name
             string strWindowName);         // pointer to window name

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int PostMessage(IntPtr handle, uint msg, uint wParam, int lParam);

        /// <summary>
        /// OpenEvent returns a zero handle when no event of that name exists; InitializeSerialPort
        /// checks for that before waiting.
        /// </summary>
        [DllImport("kernel32")]
        static extern IntPtr OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);

        [DllImport("kernel32")]
        static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

        [DllImport("kernel32")]
        static extern bool CloseHandle(IntPtr hObject);
        #endregion

        /// <summary>
        /// Any exception from a setup step is logged and ends the process with exit code -1, so a
        /// failing registry, COM or browser step stops the app before the window appears.
        /// </summary>
        public ZalneRiaMaps()
        {
            try
            {
                #region 判断是否启动log
                // Read first so the trace calls below and in later setup steps honour the setting.
                g_bLoggingEnabled = IsGpsLoggingEnabled();
                Logger.PrintHeader();
                // print header methods
                if (g_bLoggingEnabled) Logger.LogMessageTrace("TvtMaps::TvtMaps constructor");
                #endregion
                #region Read app resource file and load it into memory.
                // Must precede DetectIESecurity, AddSystemMenuItem and SetToolTipText, which all
                // display strings loaded here.
                InitializeMainWndResourceStrings();
                #endregion

                #region 检查浏览器版本
                // 浏览器版本检查
                DetectIESecurity();
                #endregion

                #region 检查注册表
                //check the registry
                CheckRegistry();
                #endregion

                #region 监听网络
                //网络监听代理
                StartEventListen();
                #endregion

                #region 定义GPSE对象
                // Created before InitializeSerialPort and LoadMap, which both call into these
                // objects.
                oGpseSvrObj = new GPSESvr.CGPSEnablerClass();
                oGpsComServer = new GPSC.GpsComServer();

                // Creates timerRefresh, the browser and the status labels; InitializeSerialPort
                // and LoadMap use them, so this cannot move below those calls.
                InitializeComponent();
                #endregion 

                #region 增加菜单项（GPS开启设备，刷新，地图选项）
                AddSystemMenuItem();
                #endregion

                #region 从注册表中加载地图参数
                // Relies on CheckRegistry having written every value, since MMapType and GMapType
                // are read with ToString and no null check.
                LoadParametersFromRegistry();
                #endregion

                #region 打开COM口

                InitializeSerialPort();
                #endregion

                #region 加载地图
                LoadMap();
                #endregion

                #region 拷贝ICON图标
                CopyIcons();
                #endregion
                SetToolTipText();
            }
            catch (Exception ex)
            {
                Logger.LogMessageDebug("TvtMaps::Exception occurs in ZalneRiaMaps() ex:" + ex.Message + ", FILE: ZalneRiaMaps.cs FUNCTION: ZalneRiaMaps()");
                Environment.Exit(-1);
            }
        }
        /// <summary>
        /// Returns true only when LoggingEnabled converts to 1; a missing key makes OpenSubKey
        /// return null and the exception path returns false, and a missing value converts to 0.
        /// </summary>
        public bool IsGpsLoggingEnabled()
        {
            try
            {
                uint dwLogStatus = 0;
                RegistryKey regKeyGpsEnabler;

                regKeyGpsEnabler = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
                dwLogStatus = Convert.ToUInt32(regKeyGpsEnabler.GetValue("LoggingEnabled"));
                if (1 == dwLogStatus)
                    return true;

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Derives the options tool tip from g_strOptions by cutting at the first '(' and removing
        /// '&amp;'; a string without '(' keeps its full length.
        /// </summary>
        void SetToolTipText()
        {
            g_formattedString = g_strOptions;
            if (g_formattedString.IndexOf('(') > -1)
            {
                g_formattedString = g_formattedString.Substring(0, g_formattedString.IndexOf('('));
            }
            g_formattedString = g_formattedString.Replace("&", "");

        }
        /// <summary>
        /// Wires the notice timer and shows the disconnected notice at start-up when the ping
        /// fails; the timer then hides it after 30 s.
        /// </summary>
        private void ZalneRiaMaps_Load(object sender, System.EventArgs e)
        {
            // The network-notice timer runs for 30 s and is only enabled while a notice is shown.
            // It hides the notice once and turns itself off, raising Elapsed on this window's
            // thread.
            UpdateStatusRefresh.Interval = 30 * 1000; //30s
            UpdateStatusRefresh.SynchronizingObject = this;
            UpdateStatusRefresh.Elapsed += new ElapsedEventHandler(UpdateStatusRefresh_Elapsed);

            if (!Program.PingInternet())
            {
                NetworkStatus.Visible = true;
                NetworkStatus.Text = g_strNetworkDisconnected;
                UpdateStatusRefresh.Enabled = true;
            }
        }

        /// <summary>
        /// Maps a status code to start or stop by adapter type: for the isSonyEricsson types 1 or 2
        /// start and 0 stops; for other types 2 starts and 1 stops. Any other code changes nothing,
        /// e.g. status 0 on a GOBI adapter.
        /// </summary>
        void ProcessGPSStatusEvent(int iStatus)
        { 
            bool isSonyEricsson = (g_unAdptType == ADPT_SONYERICSSON_GSM || g_unAdptType == ADPT_SONYERICSSON_GSM_CHOGORI);

            bool isStartStatus = (isSonyEricsson && (iStatus == 1 || iStatus == 2)) ||
                                 (!isSonyEricsson && iStatus == 2);

            if (isStartStatus)  // Start port
            {
                TrackingState.Visible = true;
                TrackingState.Text = "";
                // Opens the port named from the stored number, e.g. 3 gives "COM3", at 4800 baud,
                // then starts the one-second label refresh.
                oGpsComServer.InitializeSerialPort(g_unAdptType, "COM" + Convert.ToString(unComPortNumber), 4800);
                timerRefresh.Enabled = true;
            }
            else	// Stop port
            {
                if ((isSonyEricsson && iStatus == 0) ||
                    (!isSonyEricsson && iStatus == 1))
                {
                    // The timer is stopped before the labels are hidden so a pending tick cannot
                    // show stale position data again.
                    timerRefresh.Enabled = false;
                    TrackingState.Visible = true;
                    TrackingState.Text = g_strTrackingOff;
                    Altitude.Visible = false;
                    LatLong.Visible = false;
                    Speed.Visible = false;
                }
            }
        }
        /// <summary>
        /// Restores window bounds and map settings; location and size are applied only when both
        /// halves of each pair exist, and a Window State other than "Normal" or "Maximized" leaves
        /// the designer's state.
        /// </summary>
        private void LoadParametersFromRegistry()
        {
            //Open the SubKey
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler\ZalneRia Maps", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

            // 还原主窗口所在的位置
            object regValueX = regKey.GetValue("X");
            object regValueY = regKey.GetValue("Y");
            if (regValueX != null && regValueY != null)
            {
                this.Location = new Point(Convert.ToInt32(regValueX), Convert.ToInt32(regValueY));
            }

            // 还原主窗口的宽和高
            object regValueWidth = regKey.GetValue("Width");
            object regValueHeight = regKey.GetValue("Height");
            if ((regValueWidth != null) && (regValueHeight != null))
            {
                this.Size = new Size(Convert.ToInt32(regValueWidth), Convert.ToInt32(regValueHeight));
            }

            // 还原主窗口的大小状态
            object regValueWindowState = regKey.GetValue("Window State");
            if (regValueWindowState != null)
            {
                string strWindowState = regValueWindowState.ToString();
                if (strWindowState == "Normal")
                {
                    this.WindowState = FormWindowState.Normal;
                }
                else if (strWindowState == "Maximized")
                {
                    this.WindowState = FormWindowState.Maximized;
                }
            }

            // Convert.ToInt32 parses the stored string, so "5" gives 5, multiplied to 5000 ms.
            interval = Convert.ToInt32(regKey.GetValue("RefreshTime")) * 1000;
            // mapStyle starts as "MS Virtual Earth" on every run; the stored MapStyle value is not
            // read here.
            mapStyle = "MS Virtual Earth";
            mmapType = regKey.GetValue("MMapType").ToString();
            gmapType = regKey.GetValue("GMapType").ToString();
            zoomLevel = Convert.ToInt32(regKey.GetValue("Scale"));
            object navigationModeSetValue = regKey.GetValue("IsNavigationMode");
            if (navigationModeSetValue != null)
            {
                // bool.TryParse accepts "True" or "False" in any case, which is how SetValue
                // stores the bool saved by SaveParametersToRegistry.
                bool.TryParse(navigationModeSetValue.ToString(), out isNavigationMode);
            }
            // Cast as string, so ShowLabel must be stored as a string value, as
            // SaveParametersToRegistry writes it from the page attribute.
            string showLabelValue = (string)regKey.GetValue("ShowLabel");
            if (showLabelValue == null)
                showlabel = 1;
            else
                showlabel = Convert.ToInt32(showLabelValue);

            regKey.Close();

        }
        /// <summary>
        /// Creates the key chain if needed and writes a default for every missing value, so later
        /// reads can assume each value exists; map types are also reset when present but not in the
        /// allowed list.
        /// </summary>
        private void CheckRegistry()
        {
            RegistryKey regKeyTVSM = Registry.CurrentUser.OpenSubKey(@"Software\Evritra", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

            if (regKeyTVSM == null)
            {
                regKeyTVSM = Registry.CurrentUser.CreateSubKey(@"Software\Evritra", RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            RegKeyDefApp = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

            if (RegKeyDefApp == null)
            {
                RegKeyDefApp = regKeyTVSM.CreateSubKey("GpsEnabler", RegistryKeyPermissionCheck.ReadWriteSubTree);

                // Runs only when the GpsEnabler key was just created, so an existing key lacking
                // UnitsOfSpeed is left without it.
                if (RegKeyDefApp.GetValue("UnitsOfSpeed") == null)
                {
                    RegKeyDefApp.SetValue("UnitsOfSpeed", "mph", RegistryValueKind.String);
                }
            }

            RegistryKey regKeyApp = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler\ZalneRia Maps", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
            if (regKeyApp == null)
            {
                regKeyApp = RegKeyDefApp.CreateSubKey("ZalneRia Maps", RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            if (regKeyApp.GetValue("IsDefApp") == null)
            {
                regKeyApp.SetValue("IsDefApp", 1, RegistryValueKind.DWord);
            }
            if (regKeyApp.GetValue("MapStyle") == null)
            {
                regKeyApp.SetValue("MapStyle", "Google Maps", RegistryValueKind.String);
            }

            // A missing value is null, which fails all four comparisons and so receives the road
            // default as well.
            string mmapType = regKeyApp.GetValue("MMapType") as string;
            //判断地图类型是否正常,不正常就刷成默认值
            if (mmapType != "Microsoft.Maps.MapTypeId.road" &&
                mmapType != "Microsoft.Maps.MapTypeId.auto" &&
                mmapType != "Microsoft.Maps.MapTypeId.birdseye" &&
                mmapType != "Microsoft.Maps.MapTypeId.aerial")
            {
                regKeyApp.SetValue("MMapType", "Microsoft.Maps.MapTypeId.road", RegistryValueKind.String);
            }


            string gmapType = regKeyApp.GetValue("GMapType") as string;
            //判断地图类型是否正常,不正常就刷成默认值
            if (gmapType != "google.maps.MapTypeId.ROADMAP" &&
                gmapType != "google.maps.MapTypeId.TERRAIN" &&
                gmapType != "google.maps.MapTypeId.SATELLITE" &&
                gmapType != "google.maps.MapTypeId.HYBRID")
            {
                regKeyApp.SetValue("GMapType", "google.maps.MapTypeId.ROADMAP", RegistryValueKind.String);
            }

            if (regKeyApp.GetValue("IsNavigationMode") == null)
            {
                regKeyApp.SetValue("IsNavigationMode", "False", RegistryValueKind.String);
            }
            if (regKeyApp.GetValue("RefreshTime") == null)
            {
                regKeyApp.SetValue("RefreshTime", "5", RegistryValueKind.String);
            }
            if (regKeyApp.GetValue("Scale") == null)
            {
                regKeyApp.SetValue("Scale", "1", RegistryValueKind.String);
            }
            if (regKeyApp.GetValue("Width") == null)
            {
                regKeyApp.SetValue("Width", 800, RegistryValueKind.DWord);
            }
            if (regKeyApp.GetValue("Height") == null)
            {
                regKeyApp.SetValue("Height", 500, RegistryValueKind.DWord);
            }
	        // Defaults place an 800 by 500 window at (200, 100) in Normal state with zoom "1", a 5
	        // s refresh and position 0,0.
	        if (regKeyApp.GetValue("X") == null)
            {
                regKeyApp.SetValue("X", 200, RegistryValueKind.DWord);
            }
            if (regKeyApp.GetValue("Y") == null)
            {
                regKeyApp.SetValue("Y", 100, RegistryValueKind.DWord);
            }
            if (regKeyApp.GetValue("Window State") == null)
            {
                regKeyApp.SetValue("Window State", "Normal", RegistryValueKind.String);
            }
            if (regKeyApp.GetValue("Latitude") == null)
            {
                regKeyApp.SetValue("Latitude", "0", RegistryValueKind.String);
            }
            if (regKeyApp.GetValue("Longitude") == null)
            {
                regKeyApp.SetValue("Longitude", "0", RegistryValueKind.String);
            }
            regKeyTVSM.Close();
            regKeyApp.Close();
        }
        /// <summary>
        /// F5, Ctrl+S and Ctrl+O trigger the same actions as the system menu and the hot keys; a
        /// matched key returns true so it is consumed.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            bool isHotKey = false;

            if (keyData == System.Windows.Forms.Keys.F5)
            {
                ReloadMap();
                isHotKey = true;
            }
            else if (keyData == (System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control))
            {
                ShowGPSEnabler();
                isHotKey = true;
            }
            else if (keyData == (System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control))
            {
                ShowOptionDialog();
                isHotKey = true;
            }
            return isHotKey;
        }

        /// <summary>
        /// Loads every display string from the embedded resource set; an exception ends loading
        /// silently, leaving later fields at their initial empty value.
        /// </summary>
        private void InitializeMainWndResourceStrings()
        {
            ResourceManager objResMgr = null;
            try
            {
                objResMgr = new ResourceManager("TvMaps.Resx.ZalneRiaMaps", Assembly.GetExecutingAssembly());

                g_strNetworkDisconnected = objResMgr.GetString("IDS_NETWORKDISCONNECTED");
                g_strNetworkConnected = objResMgr.GetString("IDS_NETWORKCONNECTED");
                g_strTrackingOff = objResMgr.GetString("IDS_TRACKINGOFF");
                g_strRefresh = objResMgr.GetString("IDS_REFRESH");
                g_strGPSEnabler = objResMgr.GetString("IDS_GPS_ENABLER");
                g_strOptions = objResMgr.GetString("IDS_OPTIONS");
                g_strIESecurityWarning = objResMgr.GetString("IDS_MSGBX_IE_HISECURITY_CHECK");
                g_strTitle = objResMgr.GetString("IDS_TITLE_ZALNERIA_MAP");
                g_strMPH = objResMgr.GetString("IDS_MPH");
                g_strKMPH = objResMgr.GetString("IDS_KMPH");
                g_strKNOTS = objResMgr.GetString("IDS_KNOTS");
                g_strMETER = objResMgr.GetString("IDS_METER");
                g_strCannotShowCurrentLocation = objResMgr.GetString("IDS_CANNOT_SHOW_CURRENT_LOCATION");
            }
            catch (Exception)
            {
            }
            finally
            {
                objResMgr.ReleaseAllResources();
            }
        }

        /// <summary>
        /// DocumentCompleted also fires for frames; comparing with the control's Url keeps the flag
        /// for the top-level page only.
        /// </summary>
        private void webBrowserMap_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (e.Url == webBrowserMap.Url)
            {
                isDocumentCompleted = true;
            }
        }
        /// <summary>
        /// Moves the cursor to 100 pixels right and down from the window's top-left corner in
        /// screen coordinates, clicks there, then puts the cursor back where it was.
        /// </summary>
        private void ActivateMap()
        {
            if (webBrowserMap.Document != null)
            {
                Point loc;
                loc = new Point();
                Point mouseLoc = new Point(Cursor.Position.X, Cursor.Position.Y);
                loc.X = this.Location.X + 100;
                loc.Y = this.Location.Y + 100;
                Cursor.Position = loc;
                mouse_event(MOUSEEVENTF_LEFTDOWN, 0, 0, 0, UIntPtr.Zero);
                mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, UIntPtr.Zero);
                Cursor.Position = mouseLoc;
            }
        }
        /// <summary>
        /// Inserts a separator, Refresh, a separator, GPS Enabler and Options at positions 5 to 9
        /// of the window menu; the tab separates each label from its right-aligned shortcut text.
        /// </summary>
        private void AddSystemMenuItem()
        {
            IntPtr hWnd = GetSystemMenu(this.Handle, 0);
            InsertMenu(hWnd,
                5,
                MF_BYPOSITION | MF_SEPARATOR,
                IntPtr.Zero,
                "");
            InsertMenu(hWnd, 6,
                MF_BYPOSITION | MF_STRING,
                (IntPtr)IDM_REFRESH,
                g_strRefresh + "\tF5");
            InsertMenu(hWnd,
                7,
                MF_BYPOSITION | MF_SEPARATOR,
                IntPtr.Zero,
                "");

            InsertMenu(hWnd, 8,
                MF_BYPOSITION | MF_STRING,
                (IntPtr)IDM_GPS_ENABLER,
                g_strGPSEnabler + "\tCtrl+S");

            InsertMenu(hWnd, 9,
                MF_BYPOSITION | MF_STRING,
                (IntPtr)IDM_OPTION,
                g_strOptions + "\tCtrl+O");
        }
        /// <summary>
        /// Opens the port at start-up only when a non-zero port number is returned with code 0, the
        /// adapter flag reads 0, tracking state is 1 and the named event is already signalled;
        /// state 0 shows tracking off, and any other state leaves the labels untouched.
        /// </summary>
        private void InitializeSerialPort()
        {
            oGpseSvrObj.GetNMEAComPortNumber(out unRetCode, out unComPortNumber);
            if (unRetCode == 0 && unComPortNumber != 0)
            {
                uint bActiveAdpt = 0;
                oGpseSvrObj.GetWANAdapterType(ref bActiveAdpt, ref g_unAdptType);

                if (bActiveAdpt == 0)
                {
                    uint dwTrackingState = 0;
                    if (g_unAdptType == ADPT_GOBI2K || g_unAdptType == ADPT_GOBI3K || g_unAdptType == ADPT_GOBI4K)	// For GobiViEL
                    {
                        // The GOBI adapters query tracking for a given mode, with 0 as the mode
                        // argument; other adapters use the plain query.
                        oGpseSvrObj.GetTrackingStateForGivenMode(ref unRetCode, 0, ref dwTrackingState);//0 indicats viel
                    }
                    else    // For standard NDIS WAN
                    {
                        oGpseSvrObj.GetTrackingState(out unRetCode, out dwTrackingState);
                    }

                    if (unRetCode == 0)
                    {
                        if (dwTrackingState == 1)
                        {
                            // The zero-millisecond wait only polls the event's current state, so
                            // start-up never blocks here.
                            IntPtr hGpseEvent = OpenEvent(EVENT_ALL_ACCESS, false, "Tracking Is Started By GPSE");
                            if (hGpseEvent.ToInt32() != 0)
                            {
                                if (WAIT_OBJECT_0 == WaitForSingleObject(hGpseEvent, 0))
                                {
                                    oGpsComServer.InitializeSerialPort(g_unAdptType, "COM" + Convert.ToString(unComPortNumber), 4800);
                                    timerRefresh.Enabled = true;
                                }
                                // Closed whether or not the event was signalled, since OpenEvent
                                // gave this process its own handle.
                                CloseHandle(hGpseEvent);
                            }
                        }
                        else if (dwTrackingState == 0) //Off
                        {
                            timerRefresh.Enabled = false;
                            TrackingState.Visible = true;
                            TrackingState.Text = g_strTrackingOff;
                            Altitude.Visible = false;
                            LatLong.Visible = false;
                            Speed.Visible = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the icon folder only when the target does not exist yet, so files already there
        /// are never refreshed by this call.
        /// </summary>
        private void CopyIcons()
        {
            // Icon path is in the LocalApplicationData folder so it is not deleted when setup runs again.
            string strSpecialPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

            if (!Directory.Exists(strSpecialPath + @"\GPSEnabler\MapIcon"))
            {
                CopyDirectory(System.Windows.Forms.Application.StartupPath + @"\MapIcon", strSpecialPath + @"\GPSEnabler\MapIcon");
            }
        }
        /// <summary>
        /// Builds the map page and navigates to it, but does nothing when the ping fails, leaving
        /// the current page and isDocumentCompleted as they were. DetectIESecurity runs first and
        /// can end the process.
        /// </summary>
        private void LoadMap()
        {
            DetectIESecurity();
            if (Program.PingInternet())
            {
                // With a live fix the page is centred on the current coordinates in en-US format
                // and told a fix exists (true); otherwise it uses the last saved Latitude and
                // Longitude, "0" when absent, and false.
                if (oGpsComServer.SatFix == "Satellite Fix Obtained")
                {
                    virtualEarth.UpdateHtmlFile(
                                  g_unAdptType,
                                  "COM" + Convert.ToString(unComPortNumber), 4800,
                                  oGpsComServer.Latitude.ToString(NmeaCultureInfo),
                                  oGpsComServer.Longitude.ToString(NmeaCultureInfo),
                                  zoomLevel.ToString(),
                                  mmapType,
                                  interval,
                                  isNavigationMode,
                                  true, showlabel);
                }
                else
                {
                    // Opened read-only, as only the two coordinates are read.
                    RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler\ZalneRia Maps");

                    string latitude = regKey.GetValue("Latitude", "0").ToString();
                    string longitude = regKey.GetValue("Longitude", "0").ToString();
                    regKey.Close();
                    virtualEarth.UpdateHtmlFile(
                                   g_unAdptType,
                                   "COM" + Convert.ToString(unComPortNumber), 4800,
                                   latitude,
                                   longitude,
                                   zoomLevel.ToString(),
                                   mmapType,
                                   interval,
                                   isNavigationMode,
                                   false, showlabel);
                }
                // Navigation completes asynchronously on the message loop, so the flag reset right
                // after still precedes the DocumentCompleted that sets it again.
                this.webBrowserMap.Url = new Uri(virtualEarth.VirtualEarthPath);
                isDocumentCompleted = false;
            }
        }
        /// <summary>
        /// Fires every 1000 ms while enabled; it is enabled only between opening and closing the
        /// serial port.
        /// </summary>
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            UpdateStatusLabel();
        }

        private void RightClickRefresh(object sender, EventArgs e)
        {
            ReloadMap();
        }

        private void RightClickGPSEnabler(object sender, EventArgs e)
        {
            ShowGPSEnabler();
        }

        private void RightClickOption(object sender, EventArgs e)
        {
            ShowOptionDialog();
        }

        /*
         * 动态设置更新状态的中的网络错误消失的计时器的执行方法。
         **/
        private void UpdateStatusRefresh_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on the form's thread through SynchronizingObject and disables the timer, so the
            // notice is hidden once per show; exceptions are swallowed.
            try
            {
                //隐藏网络状态信息。
                NetworkStatus.Visible = false;
                //关闭计时器。
                UpdateStatusRefresh.Enabled = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Saving must come before the browser is disposed, because SaveParametersToRegistry reads
        /// hidden values from the loaded page.
        /// </summary>
        private void ZalneRiaMaps_FormClosing(object sender, FormClosingEventArgs e)
        {
            //save the state of main window for maps
            SaveParametersToRegistry();

            //close registry
            RegKeyDefApp.Close();

            //stop and destroy browser
            webBrowserMap.Stop();
            webBrowserMap.Dispose();

            oGpsComServer.DestroySerialPort();
        }

        /// <summary>
        /// Writes live bounds when Normal and the captured last bounds otherwise. Online with a
        /// loaded page, zoom, coordinates, the active style's map type and ShowLabel come from the
        /// page's hidden elements; offline the in-memory values are written instead.
        /// </summary>
        private void SaveParametersToRegistry()
        {
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler\ZalneRia Maps", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

            //保存主窗口的信息
            if (this.WindowState == FormWindowState.Normal)
            {
                regKey.SetValue("X", this.Location.X);
                regKey.SetValue("Y", this.Location.Y);
                regKey.SetValue("Width", this.Size.Width);
                regKey.SetValue("Height", this.Size.Height);
                regKey.SetValue("Window State", "Normal");
            }
            else if (this.WindowState == FormWindowState.Minimized)
            {
                regKey.SetValue("X", this.lastX);
                regKey.SetValue("Y", this.lastY);
                regKey.SetValue("Width", this.lastWidth);
                regKey.SetValue("Height", this.lastHeight);

                // lastWindowState holds the state at the last minimize, so minimizing from
                // Maximized saves "Maximized" and restores that way.
                if (this.lastWindowState == FormWindowState.Normal)
                    regKey.SetValue("Window State", "Normal");
                else if (this.lastWindowState == FormWindowState.Maximized)
                    regKey.SetValue("Window State", "Maximized");
            }
            else if (this.WindowState == FormWindowState.Maximized)
            {
                regKey.SetValue("X", this.lastX);
                regKey.SetValue("Y", this.lastY);
                regKey.SetValue("Width", this.lastWidth);
                regKey.SetValue("Height", this.lastHeight);
                regKey.SetValue("Window State", "Maximized");
            }
            if (Program.PingInternet())
            {
                if (isDocumentCompleted && webBrowserMap.Document != null && webBrowserMap.Document.All["ZoomLevel"] != null)
                {
                    // GetAttribute returns a string, so Scale is stored as a string value just as
                    // CheckRegistry writes it.
                    regKey.SetValue("Scale", webBrowserMap.Document.All["ZoomLevel"].GetAttribute("value"));
                }
                if (isDocumentCompleted && webBrowserMap.Document != null && webBrowserMap.Document.All["Latitude"] != null)
                {
                    regKey.SetValue("Latitude", webBrowserMap.Document.All["Latitude"].GetAttribute("value"));
                }
                if (isDocumentCompleted && webBrowserMap.Document != null && webBrowserMap.Document.All["Longitude"] != null)
                {
                    regKey.SetValue("Longitude", webBrowserMap.Document.All["Longitude"].GetAttribute("value"));
                }
                // Only the active style's map type is read from the page; the other style's type
                // is written from memory so both values stay present.
                if (isDocumentCompleted && webBrowserMap.Document != null)
                {
                    if (mapStyle == "Google Maps")
                    {
                        if (webBrowserMap.Document.All["MapTypeId"] != null)
                        {
                            string pageGMapType = webBrowserMap.Document.All["MapTypeId"].GetAttribute("value");
                            if (pageGMapType == "google.maps.MapTypeId.ROADMAP" ||
                                pageGMapType == "google.maps.MapTypeId.TERRAIN" ||
                                pageGMapType == "google.maps.MapTypeId.SATELLITE" ||
                                pageGMapType == "google.maps.MapTypeId.HYBRID")
                            {
                                regKey.SetValue("GMapType", pageGMapType);
                            }
                        }
                        //GoogleMaps和MS地图之间不同步?
                        regKey.SetValue("MMapType", mmapType);
                    }
                    else if (mapStyle == "MS Virtual Earth")
                    {
                        if (webBrowserMap.Document.All["MapTypeId"] != null)
                        {
                            string mmapType = webBrowserMap.Document.All["MapTypeId"].GetAttribute("value");
                            // 修复展示层多语言名称映射错误问题
                            if (mmapType == "Microsoft.Maps.MapTypeId.road" ||
                                mmapType == "Microsoft.Maps.MapTypeId.auto" ||
                                mmapType == "Microsoft.Maps.MapTypeId.birdseye" ||
                                mmapType == "Microsoft.Maps.MapTypeId.aerial")
                            {
                                regKey.SetValue("MMapType", mmapType);
                            }

                        }
                        //MS地图和GoogleMaps之间不同步?
                        regKey.SetValue("GMapType", gmapType);

                        object showLabel = webBrowserMap.Document.All["ShowLabel"].GetAttribute("value");
                        regKey.SetValue("ShowLabel", showLabel);
                    }
                }
            }
            else //联网中断
            {
                // Offline, Latitude and Longitude are not written, so the values from the last
                // save or port close remain.
                regKey.SetValue("Scale", zoomLevel);
                regKey.SetValue("GMapType", gmapType);
                regKey.SetValue("MMapType", mmapType);
            }
            regKey.SetValue("MapStyle", mapStyle);
            // Converts back to seconds with integer division, e.g. 5000 ms is stored as "5" and
            // 1500 ms as "1".
            int tempInterval = interval / 1000;
            regKey.SetValue("RefreshTime", tempInterval.ToString());
            // SetValue stores the bool as the string "True" or "False", which
            // LoadParametersFromRegistry parses back.
            regKey.SetValue("IsNavigationMode", isNavigationMode);
            regKey.Close();
        }
        /// <summary>
        /// Finds the companion window by its exact title; if none exists it starts TvGpsApp.exe
        /// from the application folder, otherwise it asks that window to restore itself and brings
        /// it to the front.
        /// </summary>
        private void ShowGPSEnabler()
        {
            IntPtr hwndGpsEnabler = FindWindow(null, "ZalneRia GPS");
            if (hwndGpsEnabler.ToInt32() == 0)
            {
                ProcessStartInfo oStartInfo = new ProcessStartInfo(Path.Combine(System.Windows.Forms.Application.StartupPath, "TvGpsApp.exe"));
                oStartInfo.UseShellExecute = true;
                Process.Start(oStartInfo);
            }
            else
            {
                PostMessage(hwndGpsEnabler, WM_WINDOWSIZE, 0, 0);
                SetForegroundWindow(hwndGpsEnabler);
            }
        }
        /// <summary>
        /// Pre-fills the dialog with current settings. On OK, a different style means interval and
        /// mode are taken and SwitchMap flips the current style; the same style reloads only if
        /// interval or mode changed. The modal form is disposed explicitly.
        /// </summary>
        private void ShowOptionDialog()
        {
            Options optionFrm = new Options();
            optionFrm.mapStyle = mapStyle;
            optionFrm.interval = interval;
            optionFrm.isNavigationMode = isNavigationMode;
            DialogResult result = optionFrm.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (optionFrm.mapStyle != mapStyle)
                {
                    interval = optionFrm.interval;
                    isNavigationMode = optionFrm.isNavigationMode;
                    // SwitchMap toggles between the two styles rather than applying
                    // optionFrm.mapStyle directly.
                    SwitchMap();
                }
                else
                {
                    if ((optionFrm.interval != interval || optionFrm.isNavigationMode != isNavigationMode))
                    {
                        interval = optionFrm.interval;
                        isNavigationMode = optionFrm.isNavigationMode;
                        ReloadMap();
                    }
                }
            }
            optionFrm.Dispose();
        }
        /// <summary>
        /// Every handled message falls through to base.WndProc at the end, except
        /// WM_QUERYENDSESSION and WM_SHUTDOWNMAPS, which end the process first.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            IntPtr hwndGpsEnabler;
            mshtml.IHTMLDocument2 mshtmlDocument = null;

            switch (m.Msg)
            {
                case WM_POWERBROADCAST:
                    switch (m.WParam.ToInt32())
                    {
                        // Only suspend is acted on; nothing in this method posts OPENCOMPORTCMD,
                        // so the resume path depends on that message being sent to this window.
                        case PBT_APMSUSPEND:    //应用程序可以做出反应开始睡觉
                            {
                                if (g_bLoggingEnabled) Logger.LogMessageTrace("TvtMaps::Suspend event (PBT_APMSUSPEND)");

                                //send message to suspend COM port of this program, before use port by the program
                                //to restrut port, postmessage is used.
                                hwndGpsEnabler = FindWindow(null, "ZalneRia Maps");

                                if (hwndGpsEnabler.ToInt32() != 0)
                                    PostMessage(hwndGpsEnabler, WM_OPENCLOSECOMPORTCMD, CLOSECOMPORTCMD, 0);//close port command

                                break;
                            }

                        default:
                            break;
                        // the WM_POWERBROADCAST must call the defwindowproc 
                    }
                    break;


                // Open reopens the serial port, restarts the label timer and, once the page has
                // loaded, calls its OpenComPort script; script errors are logged rather than
                // thrown.
                case WM_OPENCLOSECOMPORTCMD:

                    //resume from suspend
                    if (m.WParam.ToInt32() == OPENCOMPORTCMD)//open port command
                    {
                        oGpsComServer.InitializeSerialPort(g_unAdptType, "COM" + Convert.ToString(unComPortNumber), 4800);
                        timerRefresh.Enabled = true;

                        if (webBrowserMap.Document != null && isDocumentCompleted)
                        {
                            try
                            {
                                //support for resume from suspend
                                mshtmlDocument = (mshtml.IHTMLDocument2)webBrowserMap.Document.DomDocument;
                                if (mshtmlDocument != null)
                                    mshtmlDocument.parentWindow.execScript("OpenComPort()", "javascript");//resume com port for map         
                            }
                            catch (Exception ex)
                            {
                                Logger.LogMessageDebug("TvtMaps::exception occured when execScript(\"OpenComPort\", \"javascript\") : " + ex.ToString() + ", FILE: ZalneRiaMaps.cs FUNCTION: WndProc");
                            }
                        }
                    }
                    else if (m.WParam.ToInt32() == CLOSECOMPORTCMD)
                    {
                        //  2011-06-14,Start,T410 Fn+F5 not responding after GPSE suspend/resume issue.
                        if (oGpsComServer.SatFix == "Satellite Fix Obtained")
                        {
                            // To remember in registry to display it in case we can't get it back after resume.

                            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler\ZalneRia Maps", true);

                            // The live fix is stored before the port is destroyed, so LoadMap's
                            // no-fix branch can centre on it after resume.
                            regKey.SetValue("Latitude", oGpsComServer.Latitude.ToString(NmeaCultureInfo), RegistryValueKind.String);
                            regKey.SetValue("Longitude", oGpsComServer.Longitude.ToString(NmeaCultureInfo), RegistryValueKind.String);
                            regKey.Close();

                        }

                        // After the port is gone the timer is stopped, so UpdateStatusLabel cannot
                        // redisplay position labels that are hidden next.
                        oGpsComServer.DestroySerialPort();
                        Trace.Write("close serial port at stoptracking");

                        timerRefresh.Enabled = false;

                        TrackingState.Visible = true;
                        TrackingState.Text = g_strTrackingOff;
                        Altitude.Visible = false;
                        LatLong.Visible = false;
                        Speed.Visible = false;

                        if (webBrowserMap.Document != null && isDocumentCompleted)
                        {
                            try
                            {
                                //support for suspend to  memory(STR)
                                mshtmlDocument = (mshtml.IHTMLDocument2)webBrowserMap.Document.DomDocument;
                                if (mshtmlDocument != null)
                                {
                                    // The page's CloseComPort script runs only when the page has
                                    // fully loaded; a failure is logged and the native port stays
                                    // closed.
                                    mshtmlDocument.parentWindow.execScript("CloseComPort()", "javascript");//suspend com port for map
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.LogMessageDebug("TvtMaps::exception occured when execScript(\"CloseComPort\", \"javascript\") : " + ex.ToString() + ", FILE: ZalneRiaMaps.cs FUNCTION: WndProc");
                            }
                        }
                    }

                    break;

                // Only the tracking label changes; the port and timerRefresh are left as they are.
                case WM_TRACKINGSTATECHANGE:
                    if (m.WParam.ToInt32() == TRACKINGSTARTED)//start
                    {
                        TrackingState.Visible = true;
                        TrackingState.Text = "";
                    }
                    else if (m.WParam.ToInt32() == TRACKINGSTOPPED)//stop
                    {
                        TrackingState.Visible = true;
                        TrackingState.Text = g_strTrackingOff;
                    }

                    break;

                // Nothing is done for Normal or Maximized windows; only a minimized window is
                // restored.
                case WM_WINDOWSIZE:

                    // Enabler restores app when selected from system tray.
                    if (this.WindowState == FormWindowState.Minimized)
                    {
                        this.WindowState = FormWindowState.Normal;
                    }
                    break;

                // SC_MINIMIZE and SC_MAXIMIZE arrive before the state changes. The normal-state
                // bounds are captured while the window is still Normal, because
                // SaveParametersToRegistry writes lastX/lastY/lastWidth/lastHeight whenever the
                // window is not Normal. A system command's four low bits are flags, such as those
                // of a title-bar double-click, and are dropped before the comparison.
                case WM_SYSCOMMAND:
                    {
                        int cmd = m.WParam.ToInt32();
                        // Example: 0xF032 masked with 0xFFF0 gives 0xF030, SC_MAXIMIZE; the menu
                        // ids 0x80 to 0x82 are below SC_SIZE and pass through unchanged.
                        if (cmd >= SC_SIZE) cmd &= 0xFFF0;
                        switch (cmd)
                        {

                            case SC_MINIMIZE:
                                {

                                    if (WindowState == FormWindowState.Normal)
                                    {
                                        lastX = this.Location.X;
                                        lastY = this.Location.Y;
                                        lastWidth = this.Size.Width;
                                        lastHeight = this.Size.Height;
                                    }
                                    // Recorded even when the window is already Maximized, so
                                    // SaveParametersToRegistry can tell which state to restore.
                                    lastWindowState = this.WindowState;

                                    break;
                                }

                            case SC_MAXIMIZE:
                                {
                                    if (WindowState == FormWindowState.Normal)
                                    {
                                        lastX = this.Location.X;
                                        lastY = this.Location.Y;
                                        lastWidth = this.Size.Width;
                                        lastHeight = this.Size.Height;
                                    }
                                    break;
                                }

                            // The three ids come from the items added by AddSystemMenuItem and
                            // call the same actions as the shortcut keys.
                            case IDM_REFRESH:
                                {
                                    ReloadMap();
                                    break;
                                }

                            case IDM_GPS_ENABLER:
                                {
                                    ShowGPSEnabler();
                                    break;
                                }
                            case IDM_OPTION:
                                {
                                    ShowOptionDialog();
                                    break;
                                }
                        }
                        break;
                    }

                // The ids 105 to 109 must match the ones registered in ZalneRiaMaps_Activated.
                // Hot keys exist only while the window is active, because Deactivate unregisters
                // them.
                case WM_HOTKEY:
                    {
                        // WParam carries the id given to RegisterHotKey.
                        int hotkey = m.WParam.ToInt32();
                        switch (hotkey)
                        {
                            case 105: //F5 ReloadMap
                                {
                                    ReloadMap();
                                    break;
                                }
                            case 106: //Ctrl+S ShowGPSEnabler
                                {
                                    ShowGPSEnabler();
                                    break;
                                }
                            case 107: //Ctrl+O ShowOptionDialog
                                {
                                    ShowOptionDialog();
                                    break;
                                }
                            // Goes through Close, so FormClosing saves settings and releases the
                            // port.
                            case 108: //Alt+F4
                                {
                                    this.Close();
                                    break;
                                }
                            case 109: //F1
                                {
                                    // The help handler uses neither argument, so passing null is
                                    // accepted.
                                    this.ZalneRiaMaps_HelpRequested(null, null);
                                    break;
                                }

                        }
                        break;
                    }

                case WM_QUERYENDSESSION:    //当前程序相应关机
                    {
                        // Runs before the live-fix write below, so a current fix overwrites the
                        // page coordinates just saved.
                        SaveParametersToRegistry();
                        RegKeyDefApp.Close();

                        //  2011-06-14,Start,T410 Fn+F5 not responding after GPSE suspend/resume issue.
                        if (oGpsComServer.SatFix == "Satellite Fix Obtained")
                        {
                            // To remember in registry to display it in case we can't get it back after resume.

                            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler\ZalneRia Maps", true);

                            regKey.SetValue("Latitude", oGpsComServer.Latitude.ToString(NmeaCultureInfo), RegistryValueKind.String);
                            regKey.SetValue("Longitude", oGpsComServer.Longitude.ToString(NmeaCultureInfo), RegistryValueKind.String);
                            regKey.Close();

                        }



                        // Ends the process inside the message handler, so base.WndProc never sees
                        // this message.
                        Environment.Exit(0);
                        break;
                    }
                // Release the GPS and end the map process when the map window closes
                case WM_SHUTDOWNMAPS:
                    {

                        // Settings are saved before the browser is disposed because saving reads
                        // from the page; the live fix then overwrites the saved coordinates when
                        // one exists.
                        SaveParametersToRegistry();
                        RegKeyDefApp.Close();

                        webBrowserMap.Stop();
                        webBrowserMap.Dispose();

                        // 2011-06-14,Start,T410 Fn+F5 not responding after GPSE suspend/resume issue.
                        if (oGpsComServer.SatFix == "Satellite Fix Obtained")
                        {
                            // To remember in registry to display it in case we can't get it back after resume.
                            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler\ZalneRia Maps", true);

                            regKey.SetValue("Latitude", oGpsComServer.Latitude.ToString(NmeaCultureInfo), RegistryValueKind.String);
                            regKey.SetValue("Longitude", oGpsComServer.Longitude.ToString(NmeaCultureInfo), RegistryValueKind.String);
                            regKey.Close();
                        }

                        oGpsComServer.DestroySerialPort();

                        // The window is destroyed after the port is released and before the
                        // process exits with code 0.
                        DestroyWindow(this.Handle);

                        Environment.Exit(0);
                        break;
                    }

                case WM_GPS_STATUSCHANGE:
                    {
                        int iStatus = 0;
                        // The status value travels in LParam, not WParam.
                        iStatus = m.LParam.ToInt32();
                        ProcessGPSStatusEvent(iStatus);
                        break;
                    }

                default:
                    {
                        break;
                    }
            }

            base.WndProc(ref m);
        }
        /// <summary>
        /// Acts only when the page has loaded. Online, it stores the current page's map type into
        /// the active style's field when valid, flips the style only if a MapTypeId element exists,
        /// takes zoom from the page and reloads; offline it shows the 30 s disconnected notice.
        /// </summary>
        private void SwitchMap()
        {
            try
            {//while map doesn't load completely or network lost, you can't use RightClickSwitchMap menu
                if (isDocumentCompleted && webBrowserMap.Document != null)
                {
                    if (Program.PingInternet())
                    {
                        RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler\ZalneRia Maps", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

                        if (mapStyle == "Google Maps")
                        {
                            HtmlElement maptype = webBrowserMap.Document.All["MapTypeId"];
                            if (maptype != null)
                            {
                                string pageGMapType = maptype.GetAttribute("value");
                                if (pageGMapType == "google.maps.MapTypeId.ROADMAP" ||
                                    pageGMapType == "google.maps.MapTypeId.TERRAIN" ||
                                    pageGMapType == "google.maps.MapTypeId.SATELLITE" ||
                                    pageGMapType == "google.maps.MapTypeId.HYBRID")
                                {
                                    gmapType = pageGMapType;
                                }

                                mapStyle = "MS Virtual Earth";
                            }
                        }
                        else if (mapStyle == "MS Virtual Earth")
                        {
                            HtmlElement maptype = webBrowserMap.Document.All["MapTypeId"];
                            if (maptype != null)
                            {
                                string mmapType = maptype.GetAttribute("value");
                                if (mmapType == "Microsoft.Maps.MapTypeId.road" ||
                                    mmapType == "Microsoft.Maps.MapTypeId.auto" ||
                                    mmapType == "Microsoft.Maps.MapTypeId.birdseye" ||
                                    mmapType == "Microsoft.Maps.MapTypeId.aerial")
                                {
                                    this.mmapType = mmapType;
                                }
                                mapStyle = "Google Maps";
                            }
                        }
                        // 这里图类型存储于this.mmapType变量，要与磁盘中的地图类型变量保持一致
                        if (webBrowserMap.Document.All["ZoomLevel"] != null)
                        {
                            string currentZoomLevel = webBrowserMap.Document.All["ZoomLevel"].GetAttribute("value");
                            // TryParse sets zoomLevel to 0 when the page value is not an integer,
                            // e.g. "14" gives 14 and "" gives 0.
                            int.TryParse(currentZoomLevel, out zoomLevel);
                        }
                        regKey.Close();
                        LoadMap();
                    }
                    else
                    {
                        NetworkStatus.Visible = true;
                        NetworkStatus.Text = g_strNetworkDisconnected;
                        UpdateStatusRefresh.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessageDebug("TvtMaps::Exception occurs in SwitchMap() ex:" + ex.Message + ", FILE: ZalneRiaMaps.cs FUNCTION: SwitchMap");
            }
        }
        /// <summary>
        /// Same as SwitchMap without changing style: current map type and zoom are read back from
        /// the page so the regenerated page keeps the user's view settings.
        /// </summary>
        private void ReloadMap()
        {
            try
            {//while map doesn't load completely or network lost, you can't use RightClickRefresh menu
                if (isDocumentCompleted && webBrowserMap.Document != null)
                {
                    if (Program.PingInternet())
                    {
                        if (mapStyle == "Google Maps")
                        {
                            if (webBrowserMap.Document.All["MapTypeId"] != null)
                            {
                                string pageGMapType = webBrowserMap.Document.All["MapTypeId"].GetAttribute("value");
                                if (pageGMapType == "google.maps.MapTypeId.ROADMAP" ||
                                    pageGMapType == "google.maps.MapTypeId.TERRAIN" ||
                                    pageGMapType == "google.maps.MapTypeId.SATELLITE" ||
                                    pageGMapType == "google.maps.MapTypeId.HYBRID")
                                {
                                    this.gmapType = pageGMapType;
                                }
                            }
                        }
                        else if (mapStyle == "MS Virtual Earth")
                        {
                            if (webBrowserMap.Document.All["MapTypeId"] != null)
                            {
                                string mmapType = webBrowserMap.Document.All["MapTypeId"].GetAttribute("value");
                                if (mmapType == "Microsoft.Maps.MapTypeId.road" ||
                                    mmapType == "Microsoft.Maps.MapTypeId.auto" ||
                                    mmapType == "Microsoft.Maps.MapTypeId.birdseye" ||
                                    mmapType == "Microsoft.Maps.MapTypeId.aerial")
                                {
                                    this.mmapType = mmapType;
                                }
                            }
                        }
                        // 这里图类型存储于this.mmapType变量，要与磁盘中的地图类型变量保持一致
                        if (webBrowserMap.Document.All["ZoomLevel"] != null)
                        {
                            string currentZoomLevel = webBrowserMap.Document.All["ZoomLevel"].GetAttribute("value");
                            int.TryParse(currentZoomLevel, out zoomLevel);
                        }
                        // LoadMap checks connectivity again, so a connection lost after the check
                        // above leaves the old page in place.
                        LoadMap();
                    }
                    else
                    {
                        NetworkStatus.Visible = true;
                        NetworkStatus.Text = g_strNetworkDisconnected;
                        UpdateStatusRefresh.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessageDebug("TvtMaps::Exception occurs in ReloadMap() ex:" + ex.Message + ", FILE: ZalneRiaMaps.cs FUNCTION: ReloadMap");
            }
        }

        /// <summary>
        /// Runs each second while tracking; hides the tracking label, then shows altitude,
        /// coordinates and speed when there is a fix and hides them otherwise.
        /// </summary>
        private void UpdateStatusLabel()
        {
            TrackingState.Visible = false;

            #region There is no way of knowning whether the GPS fix is valid, only if the driver has been sending 'Satellite not Fixed' message
            if (oGpsComServer.SatFix == "Satellite Fix Obtained")
            {
                //  2011-06-14,Start,T410 Fn+F5 not responding after GPSE suspend/resume issue.
                g_bNeedToRememberSatFix = true;
                g_dblRememberLatitude = oGpsComServer.Latitude;
                g_dblRememberLongitude = oGpsComServer.Longitude;
                //  2011-06-14,End.

                Altitude.Visible = true;
                Altitude.Text = oGpsComServer.Altitude.ToString() + " " + g_strMETER;
                LatLong.Visible = true;
                LatLong.Text = oGpsComServer.LatitudeString + " / " + oGpsComServer.LongitudeString;
                Speed.Visible = true;
                // Read on every tick, so a unit changed elsewhere shows within a second; the
                // comparison is case-insensitive, e.g. "km/h" matches "KM/H".
                string unit = RegKeyDefApp.GetValue("UnitsOfSpeed").ToString();

                // Positive speeds are shown with two decimals, e.g. 3.456 mph gives "3.46"; knots
                // use SpeedDefault as supplied. A unit matching none of the three cases leaves
                // Speed.Text unchanged.
                if (oGpsComServer.SpeedMph > 0)
                {
                    switch (unit.ToUpper())
                    {
                        case "MPH":
                            Speed.Text = oGpsComServer.SpeedMph.ToString("0.00") + " " + g_strMPH;
                            break;

                        case "KM/H":
                            Speed.Text = oGpsComServer.SpeedKph.ToString("0.00") + " " + g_strKMPH;
                            break;

                        case "KNOTS":
                            Speed.Text = oGpsComServer.SpeedDefault + " " + g_strKNOTS;
                            break;
                    }
                }
                else
                {
                    // Zero or negative speed is shown as "0" in the chosen unit.
                    switch (unit.ToUpper())
                    {
                        case "MPH":
                            Speed.Text = "0" + " " + g_strMPH;
                            break;

                        case "KM/H":
                            Speed.Text = "0" + " " + g_strKMPH;
                            break;

                        case "KNOTS":
                            Speed.Text = "0" + " " + g_strKNOTS;
                            break;
                    }
                }
            }
            else
            {
                Altitude.Visible = false;
                LatLong.Visible = false;
                Speed.Visible = false;
            }
            #endregion
        }

        //IE安全级别检测
        private void DetectIESecurity()
        {
            // Reads CurrentLevel of security zone 3; when it equals 0x00012000 a warning is shown
            // and the process exits with code 0. A value that fails to parse gives 0 and the app
            // continues; LoadMap repeats this check on every load.
            RegistryKey regKeyIE = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3\", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
            //if security is high, application can't be executed
            int iHighSec;
            int.TryParse(regKeyIE.GetValue("CurrentLevel").ToString(), out iHighSec);
            regKeyIE.Close();

            if (iHighSec == 0x00012000)
            {
                //在Vista系统，下面函数弹出的窗口带有安全红盾。
                MessageBox.Show(g_strIESecurityWarning, g_strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Subscribes ConnectionMade and ConnectionLost to network events; a failure is only
        /// logged, and the app then runs without network notices.
        /// </summary>
        private void StartEventListen()
        {
            try
            {
                //Create subscribtions
                subCollection = (ICatalogCollection)comAdmin.GetCollection("TransientSubscriptions");

                SubscribeToEvent(subCollection, "ConnectionMade");
                SubscribeToEvent(subCollection, "ConnectionLost");
            }
            catch (Exception ex)
            {
                Logger.LogMessageDebug("TvtMaps::StartEventListen ex:" + ex.Message + ", FILE: ZalneRiaMaps.cs FUNCTION: StartEventListen");
            }
        }



        /// <summary>
        /// This is called from the event system, like ConnectionMade. The status notice is shown
        /// on this window's thread and the timer hides it again after 30 s.
        /// </summary>
        public void ConnectionLost(string s, uint u)
        {
            // Invoke blocks the calling event thread until the form's thread has shown the notice
            // and started the 30 s hide timer.
            this.Invoke((MethodInvoker)delegate
            {
                NetworkStatus.Visible = true;
                NetworkStatus.Text = g_strNetworkDisconnected;
                UpdateStatusRefresh.Enabled = true;
            });
        }

        /// <summary>
        /// This is called by the event system, not on the UI thread. It retries the ping up to 15
        /// times, one second apart, which can block the calling thread for about 15 s. The notice
        /// and the map are handled on this window's thread; the map is loaded only if no page was
        /// ever shown.
        /// </summary>
        public void ConnectionMade(string s, uint u, ref SENS_QOCINFO info)
        {
            //无网络的情况
            int retry = 15;
            // retry-- > 0 runs the body 15 times (retry 15 down to 1), sleeping after each failed
            // ping, including the last.
            while (retry-- > 0)
            {
                if (Program.PingInternet())
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        NetworkStatus.Visible = true;
                        NetworkStatus.Text = g_strNetworkConnected;
                        UpdateStatusRefresh.Enabled = true;
                        // The document is null only when no page was ever loaded, e.g. when
                        // start-up was offline and LoadMap skipped navigation.
                        if (webBrowserMap.Document == null)
                            LoadMap();
                    });
                    return;
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Empty members complete the ISensNetwork interface; only ConnectionMade and
        /// ConnectionLost are subscribed.
        /// </summary>
        public void ConnectionMadeNoQOCInfo(string s, uint u)
        {

        }

        public void DestinationReachable(string s0, string s, uint u, ref SENS_QOCINFO info)
        {

        }

        public void DestinationReachableNoQOCInfo(string s0, string s, uint u)
        {

        }

        /// <summary>
        /// Adds one per-user, enabled transient subscription that routes the named event method to
        /// this form, and saves the collection after each addition.
        /// </summary>
        private void SubscribeToEvent(ICatalogCollection subCollection, string methodName)
        {
            ICatalogObject subscription = (ICatalogObject)subCollection.Add();

            //设置参数
            subscription.set_Value("EventCLSID", "{D5978620-5B9F-11D1-8DD2-00AA004ABD5E}");//固定值，事件类（ISensNetwork）的GUID。
            subscription.set_Value("Name", "Subscription to " + methodName + " event");//任意字符串，订阅操作的名称。
            subscription.set_Value("MethodName", methodName);//事件处理程序名，可独立选择任何事假处理方法。选择与相应事件触发的名称是个不错的选择。
            // Passing the form itself means the event system calls its ISensNetwork methods on a
            // thread other than the form's, which is why those handlers use Invoke.
            subscription.set_Value("SubscriberInterface", this);//this参数，前台COM组件对象索引号。尽管该索引号“不一定要指向与用来接受事件的接口相同的接口”，但是作为约束是好的。
            subscription.set_Value("Enabled", true);
            subscription.set_Value("PerUser", true);

            //保存设置
            subCollection.SaveChanges();
        }


        // Register and destroy hot keys when activate/deactivate.  
        private void ZalneRiaMaps_Activated(object sender, EventArgs e)
        {
            // Modifier 0 is none, 2 is Control and 1 is Alt, giving F5, Ctrl+S, Ctrl+O, Alt+F4 and
            // F1 under ids 105 to 109.
            RegisterHotKey(this.Handle, 105, 0, Keys.F5);
            RegisterHotKey(this.Handle, 106, 2, Keys.S);
            RegisterHotKey(this.Handle, 107, 2, Keys.O);
            RegisterHotKey(this.Handle, 108, 1, Keys.F4);
            RegisterHotKey(this.Handle, 109, 0, Keys.F1);
        }

        private void ZalneRiaMaps_Deactivate(object sender, EventArgs e)
        {
            // Releasing the ids on deactivation returns these key combinations to other windows.
            UnregisterHotKey(this.Handle, 105);
            UnregisterHotKey(this.Handle, 106);
            UnregisterHotKey(this.Handle, 107);
            UnregisterHotKey(this.Handle, 108);
            UnregisterHotKey(this.Handle, 109);
        }


        /*
         * 打开TVGPS帮助文档。
         **/
        private void ZalneRiaMaps_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Returns early when a process named hh already shows a window titled "ZalneRia GPS
            // Help"; otherwise opens the help file for the current UI culture, e.g.
            // "de-DE\GpsHelp.chm", falling back to "en-US" when that file is absent. Failures are
            // logged.
            try
            {
                Process[] hhprocess = Process.GetProcessesByName("hh");
                //如果已经开启，直接返回。
                if (hhprocess.Length > 0)
                {
                    for (int i = 0; i < hhprocess.Length; i++)
                    {
                        if (hhprocess[i].MainWindowTitle == "ZalneRia GPS Help")
                        {
                            return;
                        }
                    }
                }

                //启动帮助进程。
                System.Diagnostics.Process oHelp = new System.Diagnostics.Process();
                oHelp.StartInfo.FileName = Application.StartupPath + "\\" + System.Globalization.CultureInfo.CurrentUICulture.Name
                    + "\\GpsHelp.chm";
                // 当前系统语言没有对应的帮助文档时，默认EN-US
                if (!System.IO.File.Exists(oHelp.StartInfo.FileName))
                {
                    oHelp.StartInfo.FileName = Application.StartupPath + "\\en-US\\GpsHelp.chm";
                }
                oHelp.Start();
            }
            catch (Exception exception)
            {
                Logger.LogMessageDebug("TvtMaps::Exception RunHelp ex:" + exception.Message + ", FILE: ZalneRiaMaps.cs FUNCTION: ZalneRiaMaps_HelpRequested");
            }
        }
        /// <summary>
        /// Recursively copies files and subfolders, overwriting existing files; a missing source
        /// returns without creating the target.
        /// </summary>
        private void CopyDirectory(string SourceDirectory, string TargetDirectory)
        {
            DirectoryInfo SourceDir = new DirectoryInfo(SourceDirectory);
            DirectoryInfo TargetDir = new DirectoryInfo(TargetDirectory);

            if (!SourceDir.Exists) return;
            if (!TargetDir.Exists) TargetDir.Create();

            FileInfo[] files = SourceDir.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                // The overwrite flag replaces same-named files already in the target instead of
                // throwing.
                File.Copy(files[i].FullName, TargetDir.FullName + "\\" + files[i].Name, true);
            }
            DirectoryInfo[] dirs = SourceDir.GetDirectories();
            for (int j = 0; j < dirs.Length; j++)
            {
                CopyDirectory(dirs[j].FullName, TargetDir.FullName + "\\" + dirs[j].Name);
            }

        }

        /// <summary>
        /// Clicking the options icon opens the same dialog as Ctrl+O.
        /// </summary>
        private void toolStripStatusLabelForPB_Click(object sender, EventArgs e)
        {
            ShowOptionDialog();
        }

        /// <summary>
        /// The tip is placed 20 pixels above the status strip and stays for 2000 ms; the icon
        /// switches to its highlighted image.
        /// </summary>
        private void toolStripStatusLabelForPB_MouseEnter(object sender, EventArgs e)
        {
            // show the tool tip just above the status strip
            toolTip1.Show(g_formattedString, statusStripMap, 0, -20, 2000);
            toolStripStatusLabelForPB.Image = Resources.OptionsIconActivated;
        }

        private void toolStripStatusLabelForPB_MouseLeave(object sender, EventArgs e)
        {

            // Leaving restores the normal icon, which also ends the pressed look set on mouse
            // down.
            toolStripStatusLabelForPB.Image = Resources.OptionsIcon;
        }

        /// <summary>
        /// Shows the pressed image until the pointer leaves the label.
        /// </summary>
        private void toolStripStatusLabelForPB_MouseDown(object sender, MouseEventArgs e)
        {
            toolStripStatusLabelForPB.Image = Resources.OptionsIconPressed;
        }
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timerRefresh;
        private System.Windows.Forms.WebBrowser webBrowserMap;
        private System.Windows.Forms.StatusStrip statusStripMap;
        private System.Windows.Forms.ToolStripStatusLabel placeholder;
        private System.Windows.Forms.ToolStripStatusLabel NetworkStatus;
        private System.Windows.Forms.ToolStripStatusLabel LatLong;
        private System.Windows.Forms.ToolStripStatusLabel Altitude;
        private System.Windows.Forms.ToolStripStatusLabel TrackingState;
        private System.Windows.Forms.ToolStripStatusLabel Speed;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelForPB;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Disposes the designer container, which owns timerRefresh and toolTip1, then the form
        /// itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Sets up designer controls: a 1000 ms refresh timer, a browser with drop, context menu,
        /// scroll bars and shortcuts disabled, and a status strip where the spring placeholder
        /// pushes position, altitude, speed and tracking labels to the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZalneRiaMaps));
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.webBrowserMap = new System.Windows.Forms.WebBrowser();
            this.statusStripMap = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelForPB = new System.Windows.Forms.ToolStripStatusLabel();
            this.NetworkStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.placeholder = new System.Windows.Forms.ToolStripStatusLabel();
            this.LatLong = new System.Windows.Forms.ToolStripStatusLabel();
            this.Altitude = new System.Windows.Forms.ToolStripStatusLabel();
            this.Speed = new System.Windows.Forms.ToolStripStatusLabel();
            this.TrackingState = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.statusStripMap.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 1000;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // webBrowserMap
            // 
            this.webBrowserMap.AllowWebBrowserDrop = false;
            resources.ApplyResources(this.webBrowserMap, "webBrowserMap");
            this.webBrowserMap.IsWebBrowserContextMenuEnabled = false;
            this.webBrowserMap.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserMap.Name = "webBrowserMap";
            this.webBrowserMap.ScrollBarsEnabled = false;
            this.webBrowserMap.WebBrowserShortcutsEnabled = false;
            this.webBrowserMap.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserMap_DocumentCompleted);
            // 
            // statusStripMap
            // 
            this.statusStripMap.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.statusStripMap, "statusStripMap");
            this.statusStripMap.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelForPB,
            this.NetworkStatus,
            this.placeholder,
            this.LatLong,
            this.Altitude,
            this.Speed,
            this.TrackingState});
            this.statusStripMap.Name = "statusStripMap";
            this.statusStripMap.ShowItemToolTips = true;
            // 
            // toolStripStatusLabelForPB
            // 
            resources.ApplyResources(this.toolStripStatusLabelForPB, "toolStripStatusLabelForPB");
            this.toolStripStatusLabelForPB.Image = global::TvMaps.Properties.Resources.OptionsIcon;
            this.toolStripStatusLabelForPB.Margin = new System.Windows.Forms.Padding(3, 3, 0, 2);
            this.toolStripStatusLabelForPB.Name = "toolStripStatusLabelForPB";
            this.toolStripStatusLabelForPB.MouseEnter += new System.EventHandler(this.toolStripStatusLabelForPB_MouseEnter);
            this.toolStripStatusLabelForPB.MouseLeave += new System.EventHandler(this.toolStripStatusLabelForPB_MouseLeave);
            this.toolStripStatusLabelForPB.MouseDown += new System.Windows.Forms.MouseEventHandler(this.toolStripStatusLabelForPB_MouseDown);
            this.toolStripStatusLabelForPB.Click += new System.EventHandler(this.toolStripStatusLabelForPB_Click);
            // 
            // NetworkStatus
            // 
            resources.ApplyResources(this.NetworkStatus, "NetworkStatus");
            this.NetworkStatus.Name = "NetworkStatus";
            // 
            // placeholder
            // 
            resources.ApplyResources(this.placeholder, "placeholder");
            this.placeholder.Name = "placeholder";
            this.placeholder.Spring = true;
            // 
            // LatLong
            // 
            this.LatLong.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            resources.ApplyResources(this.LatLong, "LatLong");
            this.LatLong.Name = "LatLong";
            // 
            // Altitude
            // 
            this.Altitude.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            resources.ApplyResources(this.Altitude, "Altitude");
            this.Altitude.Name = "Altitude";
            // 
            // Speed
            // 
            this.Speed.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            resources.ApplyResources(this.Speed, "Speed");
            this.Speed.Name = "Speed";
            // 
            // TrackingState
            // 
            this.TrackingState.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            resources.ApplyResources(this.TrackingState, "TrackingState");
            this.TrackingState.Name = "TrackingState";
            // 
            // ZalneRiaMaps
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.statusStripMap);
            this.Controls.Add(this.webBrowserMap);
            this.Name = "ZalneRiaMaps";
            this.Deactivate += new System.EventHandler(this.ZalneRiaMaps_Deactivate);
            this.Load += new System.EventHandler(this.ZalneRiaMaps_Load);
            this.Activated += new System.EventHandler(this.ZalneRiaMaps_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ZalneRiaMaps_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ZalneRiaMaps_HelpRequested);
            this.statusStripMap.ResumeLayout(false);
            this.statusStripMap.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

}
