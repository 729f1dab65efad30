using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using GSVLib;

namespace TvGpsApp
{
    /// <summary>
    /// The main window, "ZalneRia GPS": Start/Stop of the GPS after the SIM check, the live
    /// satellite and position display, the GPS applications list and the menus to the
    /// Applications, Configuration and Options windows. The dialogs also create instances of this
    /// class as helpers for the registry and file-picker members, so constructing one starts
    /// nothing. Keys on the GpsEnabler key are left open: under Mono, closing one handle of a key
    /// empties every other open handle of it, such as the one the Options dialog holds.
    /// </summary>
    public class TvGpsApp : Form
    {
        const int WM_WINDOWSIZE = 0x0400 + 2;
        const string GpsEnablerKey = "Software\\Evritra\\GpsEnabler";
        const string GoogleMapsOnline = "Google Maps Online";

        public static string g_strDefaultAppName = "";
        public static string g_strDefaultAppPath = "";
        public string g_strNewAppPath;
        public string g_strEditAppPath;

        public ToolStripMenuItem Application_Menu;
        public ToolStripMenuItem Configuration_Menu;
        public ToolStripMenuItem Options_Menu;
        public ComboBox GPSApp_ComboBox;
        public Button Launch_Button;
        public Button Start_Button;
        public Button Stop_Button;
        public GSVSatView SatView;
        public GSVBarView BarView;
        public Label Fix_Label;
        public Label Position_Label;
        public Label Altitude_Label;
        public Label Speed_Label;
        public Timer Display_Timer;

        public GPSC.GpsComServer g_oGpsLib = new GPSC.GpsComServer();
        private GoogleMap g_oGoogleMap = new GoogleMap();

        public TvGpsApp()
        {
            InitializeComponent();
            ResourceManager rm = new ResourceManager("TvGpsApp.Resx.TvGpsApp", Assembly.GetExecutingAssembly());
            Text = rm.GetString("IDS_MAIN_WINDOW_TITLE");
            rm.ReleaseAllResources();
        }

        private void InitializeComponent()
        {
            MenuStrip menu = new MenuStrip();
            Application_Menu = new ToolStripMenuItem("&Applications", null, Application_Menu_Click);
            Configuration_Menu = new ToolStripMenuItem("&Configuration", null, Configuration_Menu_Click);
            Options_Menu = new ToolStripMenuItem("&Options", null, Options_Menu_Click);
            menu.Items.AddRange(new ToolStripItem[] { Application_Menu, Configuration_Menu, Options_Menu });

            SatView = new GSVSatView { Location = new Point(10, 32), Size = new Size(240, 240), ControllType = GSVControllType.Small, MappingMode = GSVMappingMode.ZoomMap, BackColor = Color.Black };
            BarView = new GSVBarView { Location = new Point(260, 32), Size = new Size(350, 150), BackColor = Color.Black, ColLineInner = Color.DimGray, ColLineBorder = Color.White };
            Fix_Label = NewLabel(190);
            Position_Label = NewLabel(212);
            Altitude_Label = NewLabel(234);
            Speed_Label = NewLabel(256);
            Start_Button = NewButton("&Start", new Point(10, 284), Start_Button_Click);
            Stop_Button = NewButton("S&top", new Point(95, 284), Stop_Button_Click);
            Stop_Button.Enabled = false;
            GPSApp_ComboBox = new ComboBox { Location = new Point(260, 286), Size = new Size(260, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            Launch_Button = NewButton("&Launch", new Point(530, 284), Launch_Button_Click);
            Display_Timer = new Timer();
            Display_Timer.Tick += new EventHandler(Display_Timer_Tick);

            Controls.AddRange(new Control[] { SatView, BarView, Fix_Label, Position_Label, Altitude_Label, Speed_Label,
                Start_Button, Stop_Button, GPSApp_ComboBox, Launch_Button, menu });
            MainMenuStrip = menu;
            BackColor = Color.Black;
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ClientSize = new Size(620, 320);
            Load += new EventHandler(TvGpsApp_Load);
            FormClosed += new FormClosedEventHandler(TvGpsApp_FormClosed);
        }

        private Label NewLabel(int y)
        {
            return new Label { Location = new Point(260, y), Size = new Size(350, 20) };
        }

        private Button NewButton(string strText, Point location, EventHandler onClick)
        {
            Button button = new Button { Text = strText, Location = location, Size = new Size(80, 26), BackColor = Color.Black, UseVisualStyleBackColor = false };
            button.Click += onClick;
            return button;
        }

        private void TvGpsApp_Load(object sender, EventArgs e)
        {
            Logger.PrintHeader();
            InitializeGPSAppList();
        }

        private void TvGpsApp_FormClosed(object sender, FormClosedEventArgs e)
        {
            Display_Timer.Stop();
            g_oGpsLib.DestroySerialPort();
        }

        /// <summary>
        /// Logging is on only when LoggingEnabled equals 1 under the GpsEnabler key.
        /// </summary>
        public bool IsGpsLoggingEnabled()
        {
            return Logger.IsGpsLoggingEnabled();
        }

        #region GPS applications

        /// <summary>
        /// Reloads the registered applications (the subkeys of the GpsEnabler key, by their Name
        /// values as the Applications window lists them) into the list and selects the default one, Default_App_Name, or the built-in online map while none is
        /// stored. The static default name and path follow what is selected.
        /// </summary>
        public void InitializeGPSAppList()
        {
            try
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(GpsEnablerKey);
                GPSApp_ComboBox.Items.Clear();
                foreach (string strSubKey in regKey.GetSubKeyNames())
                    GPSApp_ComboBox.Items.Add(Convert.ToString(regKey.OpenSubKey(strSubKey).GetValue("Name", strSubKey)));
                string strDefault = Convert.ToString(regKey.GetValue("Default_App_Name"));
                if (strDefault == "")
                    strDefault = GoogleMapsOnline;
                GPSApp_ComboBox.SelectedItem = strDefault;
                RegistryKey appKey = Registry.CurrentUser.OpenSubKey(GpsEnablerKey + "\\" + strDefault);
                if (appKey != null)
                {
                    g_strDefaultAppName = Convert.ToString(appKey.GetValue("Name"));
                    g_strDefaultAppPath = Convert.ToString(appKey.GetValue("Path"));
                    appKey.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.logmessage("error in TvGpsApp.InitializeGPSAppList() : " + ex.ToString());
            }
        }

        public void AddApplicationInfoToRegistry(string strName, string strPath, bool bIsDefault)
        {
            RegistryKey appKey = Registry.CurrentUser.CreateSubKey(GpsEnablerKey + "\\" + strName);
            appKey.SetValue("Name", strName, RegistryValueKind.String);
            appKey.SetValue("Path", strPath, RegistryValueKind.String);
            appKey.SetValue("IsDefApp", bIsDefault ? 1 : 0, RegistryValueKind.DWord);
            appKey.Close();
        }

        /// <summary>
        /// Renames and re-points an application. Its default flag goes with it, and when it is the
        /// default application the stored default name and path follow.
        /// </summary>
        public void EditApplicationInfoInRegistry(string strOldName, string strNewName, string strPath)
        {
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(GpsEnablerKey, true);
            RegistryKey oldKey = regKey.OpenSubKey(strOldName);
            bool bIsDefault = oldKey != null && Convert.ToInt32(oldKey.GetValue("IsDefApp", 0)) == 1;
            if (oldKey != null)
                oldKey.Close();
            if (strOldName != strNewName)
                regKey.DeleteSubKeyTree(strOldName, false);
            AddApplicationInfoToRegistry(strNewName, strPath, bIsDefault);
            if (Convert.ToString(regKey.GetValue("Default_App_Name")) == strOldName)
            {
                regKey.SetValue("Default_App_Name", strNewName);
                regKey.SetValue("Default_App_Path", strPath);
                g_strDefaultAppName = strNewName;
                g_strDefaultAppPath = strPath;
            }
        }

        public void DeleteApplicationInfoFromRegistry(string strName)
        {
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(GpsEnablerKey, true);
            regKey.DeleteSubKeyTree(strName, false);
        }

        /// <summary>
        /// Lets the user pick an application's .exe: for a new application into g_strNewAppPath,
        /// for an edited one into g_strEditAppPath. Cancel leaves both as they were.
        /// </summary>
        public void OpenSelectAppExeDialog(bool bIsNewApp)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Applications (*.exe)|*.exe";
                dialog.CheckFileExists = true;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                if (bIsNewApp)
                    g_strNewAppPath = dialog.FileName;
                else
                    g_strEditAppPath = dialog.FileName;
            }
        }

        /// <summary>
        /// The online map is written around the current position and opened; any other
        /// application is started from its stored path.
        /// </summary>
        private void Launch_Button_Click(object sender, EventArgs e)
        {
            string strName = Convert.ToString(GPSApp_ComboBox.SelectedItem);
            try
            {
                if (strName == GoogleMapsOnline)
                {
                    g_oGoogleMap.UpdateHtmlFile(g_oGpsLib.g_dLatitude, g_oGpsLib.g_dLongitude);
                    g_oGoogleMap.LaunchGoogleEarthBrowser();
                }
                else if (strName != "")
                {
                    RegistryKey appKey = Registry.CurrentUser.OpenSubKey(GpsEnablerKey + "\\" + strName);
                    string strPath = Convert.ToString(appKey.GetValue("Path"));
                    appKey.Close();
                    Process.Start(strPath);
                }
            }
            catch (Exception ex)
            {
                Logger.logmessage("error in TvGpsApp.Launch_Button_Click() : " + ex.ToString());
            }
        }

        #endregion

        #region menus

        /// <summary>
        /// Each menu stays disabled while its window is open and comes back when it closes.
        /// </summary>
        private void ShowMenuWindow(ToolStripMenuItem menuItem, Form window)
        {
            menuItem.Enabled = false;
            window.FormClosed += delegate { menuItem.Enabled = true; };
            window.Show(this);
        }

        private void Application_Menu_Click(object sender, EventArgs e)
        {
            ShowMenuWindow(Application_Menu, new Application_Window(this));
        }

        private void Configuration_Menu_Click(object sender, EventArgs e)
        {
            ShowMenuWindow(Configuration_Menu, new Configuration_Window(this));
        }

        /// <summary>
        /// For a Gobi adapter the dialog is told whether the modem downloads XTRA data on its own.
        /// A changed fix interval takes effect at once.
        /// </summary>
        private void Options_Menu_Click(object sender, EventArgs e)
        {
            bool bTrackingInXTRA = false;
            try
            {
                uint unRetCode = 0, unAdptType = 0;
                new GPSESvr.CGPSEnablerClass().GetWANAdapterType(ref unRetCode, ref unAdptType);
                if (unRetCode == 0 && (unAdptType == 3 || unAdptType == 4 || unAdptType == 6))
                {
                    int nEnable = 0, nInterval = 0;
                    Gobi2k3kAPIs.QCWWANConnect();
                    Gobi2k3kAPIs.GetXTRAAutomaticDownload(ref nEnable, ref nInterval);
                    Gobi2k3kAPIs.QCWWANDisconnect();
                    bTrackingInXTRA = nEnable == 1;
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessageDebug("TvGpsApp::Options_Menu_Click() : " + ex.ToString());
            }
            // Owned windows are disposed: under Mono an owned window left to the finalizer lays out
            // its owner after exit and crashes the program.
            using (OptionDialog dialog = new OptionDialog(bTrackingInXTRA))
            {
                dialog.ShowDialog(this);
                if (dialog.g_bIsChanged)
                    Display_Timer.Interval = ReadFixInterval() * 1000;
            }
        }

        #endregion

        #region GPS start, stop and display

        /// <summary>
        /// The SIM is checked first; only with the device enabled (0) is the NMEA port the GPS
        /// Enabler names opened.
        /// </summary>
        private void Start_Button_Click(object sender, EventArgs e)
        {
            uint unResult;
            using (SimLockCheck_Window simCheck = new SimLockCheck_Window())
            {
                simCheck.Owner = this;
                unResult = simCheck.ProcessSimLockCheck(Location);
            }
            if (unResult != 0)
            {
                Logger.LogMessageDebug("TvGpsApp::Start: SIM check result " + unResult + ", GPS stays off");
                return;
            }
            GPSESvr.CGPSEnablerClass oGpseSvrObj = new GPSESvr.CGPSEnablerClass();
            uint unRetCode, unComPort, unStatus = 0, unAdptType = 0;
            oGpseSvrObj.GetNMEAComPortNumber(out unRetCode, out unComPort);
            oGpseSvrObj.GetWANAdapterType(ref unStatus, ref unAdptType);
            if (unRetCode != 0 || !g_oGpsLib.InitializeSerialPort(unAdptType, "COM" + unComPort, 4800))
            {
                Logger.logmessage("TvGpsApp::Start: cannot open COM" + unComPort + " for adapter " + unAdptType);
                return;
            }
            Display_Timer.Interval = ReadFixInterval() * 1000;
            Display_Timer.Start();
            Start_Button.Enabled = false;
            Stop_Button.Enabled = true;
        }

        private void Stop_Button_Click(object sender, EventArgs e)
        {
            Display_Timer.Stop();
            g_oGpsLib.DestroySerialPort();
            SatView.gsvdata = null;
            BarView.gsvdata = null;
            SatView.Invalidate();
            BarView.Invalidate();
            Fix_Label.Text = Position_Label.Text = Altitude_Label.Text = Speed_Label.Text = "";
            Start_Button.Enabled = true;
            Stop_Button.Enabled = false;
        }

        private int ReadFixInterval()
        {
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(GpsEnablerKey);
            int nInterval = Convert.ToInt32(regKey.GetValue("FixInterval", 3));
            return Math.Max(1, nInterval);
        }

        /// <summary>
        /// Shows what the parser holds: the twelve satellite slots in both views, and the fix,
        /// position, altitude and speed (in the UnitsOfSpeed unit) in the labels.
        /// </summary>
        private void Display_Timer_Tick(object sender, EventArgs e)
        {
            GsvData[] data = new GsvData[12];
            for (int i = 0; i < data.Length; i++)
            {
                data[i].SatId = (int)g_oGpsLib.GsvSatDataObj[i].g_dSatId;
                data[i].SNR = g_oGpsLib.GsvSatDataObj[i].g_dSNR;
                data[i].Azimuth = g_oGpsLib.GsvSatDataObj[i].g_dAzimuth;
                data[i].Elevation = g_oGpsLib.GsvSatDataObj[i].g_dElevation;
            }
            SatView.gsvdata = data;
            BarView.gsvdata = data;
            SatView.Latitude = g_oGpsLib.g_dLatitude;
            SatView.Longitude = g_oGpsLib.g_dLongitude;
            double dBearing;
            if (double.TryParse(g_oGpsLib.g_strBearing, NumberStyles.Float, CultureInfo.InvariantCulture, out dBearing))
                SatView.Bearing = dBearing;
            SatView.Invalidate();
            BarView.Invalidate();

            Fix_Label.Text = g_oGpsLib.g_strSatFix + (string.IsNullOrEmpty(g_oGpsLib.g_strFixType) ? "" : " (" + g_oGpsLib.g_strFixType + ")");
            Position_Label.Text = g_oGpsLib.strLatitude + " / " + g_oGpsLib.strLongitude;
            Altitude_Label.Text = g_oGpsLib.g_dAltitude.ToString() + " m";
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(GpsEnablerKey);
            string strUnit = Convert.ToString(regKey.GetValue("UnitsOfSpeed"));
            switch (strUnit.ToUpper())
            {
                case "KM/H":
                    Speed_Label.Text = g_oGpsLib.SpeedKph.ToString("0.00") + " km/h";
                    break;
                case "KNOTS":
                    Speed_Label.Text = g_oGpsLib.g_strSpeedDefault + " knots";
                    break;
                default:
                    Speed_Label.Text = g_oGpsLib.g_dSpeedMph.ToString("0.00") + " mph";
                    break;
            }
        }

        #endregion

        /// <summary>
        /// The map program posts WM_WINDOWSIZE to bring this window back from the taskbar.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_WINDOWSIZE && WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
            base.WndProc(ref m);
        }
    }
}
