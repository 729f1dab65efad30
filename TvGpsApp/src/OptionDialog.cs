/*
 * Shows GPS options read from the current user's registry key and from the WAN adapter, then
 * writes the user's choices back when OK is pressed. The constructor builds the controls, loads
 * two resource strings for the interval control, and then runs Initial, which opens the key and
 * queries the adapter type. The adapter type and return code that Initial stores are read again by
 * bt_ok_Click and checkBoxDownloadXtraData_CheckedChanged, so both depend on Initial having run.
 * The key opened in Initial stays open until the OK or Cancel handler closes it. After OK,
 * g_bIsChanged tells the caller whether the fix interval differs from the stored one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text;

namespace TvGpsApp
{
	public partial class OptionDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Opened with read/write access in Initial and used by both button handlers, so those
        /// handlers rely on Initial having assigned it.
        /// </summary>
        private Microsoft.Win32.RegistryKey registry = null;
        
		/// <summary>
		/// Created in Initial; it reports the adapter type and, for type 5, reads and writes the
		/// auto-sensing setting.
		/// </summary>
		public GPSESvr.CGPSEnablerClass oGpseSvrObj;
		public bool g_bLoggingEnabled = true;

		private string gpsMode = string.Empty;
		/// <summary>
		/// Keeps the value read from the registry, unchanged, so that IsValueChanged can compare
		/// the spinner's final value against it.
		/// </summary>
		private int fixinterval = 0;
		private string unitsofspeed = string.Empty;
		/// <summary>
		/// Both fields are filled by GetWANAdapterType. unRetCode is overwritten later by the
		/// auto-sensing get and set calls.
		/// </summary>
		uint unAdptType = 0;
		uint unRetCode = 0;
		private int autotracking = 0;
        private uint AutoSensing = 0;
        private string g_strMain_Window_Title = "";
        private string g_strFixIntervalTimeRangeRestrain = "";
        private int IsAGPSEnabled = 0;
        /// <summary>
        /// Only IsValueChanged sets this to true, and nothing here sets it back to false.
        /// </summary>
        public bool g_bIsChanged = false;
        /// <summary>
        /// Supplied by the caller; for adapter types 3, 4 and 6 it sets the starting state of the
        /// XTRA checkbox and the details button.
        /// </summary>
        private bool g_bTrackingInXTRA = false;
        private ExtraDetail detail = null;
        private bool bInitialXtraChecked = false;
        
		/// <summary>
		/// InitializeComponent must run first because the later steps touch controls. Resource
		/// strings are loaded before InitializeGUIStrings because that method copies them.
		/// </summary>
		public OptionDialog(bool bTrackingInXTRA)
		{
            g_bTrackingInXTRA = bTrackingInXTRA;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            InitializeResourceStrings();
            InitializeGUIStrings();
            Initial(); 
		}
        
        /// <summary>
		/// Initialize resource strings
		/// </summary>
		void InitializeResourceStrings()
		{
            System.Resources.ResourceManager TvGpsAppResMgr = null;
            System.Resources.ResourceManager OptionDlgResMgr = null;
            try
            {
                // A failure here is only logged, and the two string fields keep their empty
                // initial values.
                TvGpsAppResMgr = new System.Resources.ResourceManager("TvGpsApp.Resx.TvGpsApp", System.Reflection.Assembly.GetExecutingAssembly());
                OptionDlgResMgr = new System.Resources.ResourceManager("TvGpsApp.Resx.OptionDialog", System.Reflection.Assembly.GetExecutingAssembly());
                g_strMain_Window_Title = TvGpsAppResMgr.GetString("IDS_MAIN_WINDOW_TITLE");
                g_strFixIntervalTimeRangeRestrain = OptionDlgResMgr.GetString("IDS_FIX_INTERVAL_TIME_RANGE_RESTRAIN");
            }
            catch (Exception ex)
            {
                Logger.LogMessageDebug("TvGpsApp::exception occurs in OptionDialog InitializeResourceStrings() ex: " + ex.ToString() + ", FILE: OptionDialog.cs FUNCTION: InitializeResourceString");
            }
            finally
            {
                OptionDlgResMgr.ReleaseAllResources();
                TvGpsAppResMgr.ReleaseAllResources();
            }
		}
        
        /// <summary>
		/// Initialize GUI strings
		/// </summary>
		void InitializeGUIStrings()
		{
            // Copies the title and range warning loaded by InitializeResourceStrings onto the
            // interval control.
            ud_interval.Title = g_strMain_Window_Title;
            ud_interval.Warning = g_strFixIntervalTimeRangeRestrain;
		}


		/// <summary>
		/// Initial controls
		/// </summary>
		void Initial()
		{
            // One try covers the whole load and its catch discards the exception, so a failure at
            // any step leaves the remaining controls at their designer defaults.
            try
            {
                // The key is created when missing. A missing UnitsOfSpeed or ShowWarning value
                // reads as empty and leaves its control unset; a missing FixInterval reads as 0.
                registry = Registry.CurrentUser.CreateSubKey("Software\\Evritra\\GpsEnabler", RegistryKeyPermissionCheck.ReadWriteSubTree);
			
                unitsofspeed = Convert.ToString(registry.GetValue("UnitsOfSpeed"));

                int.TryParse(Convert.ToString(registry.GetValue("FixInterval")), out fixinterval);

                // Get A-GPS status
                if (registry.GetValue("A-GPS") != null)
                {
                    int.TryParse(registry.GetValue("A-GPS").ToString(), out IsAGPSEnabled);
                }

                // Get current WAN adapter type
                oGpseSvrObj = new GPSESvr.CGPSEnablerClass();
                
                // Results come back by ref. A status of 0 with type 3, 4 or 6 uses Gobi2k3kAPIs,
                // and status 0 with type 5 uses the service's auto-sensing setting. Any other
                // result, including a nonzero status, hides the XTRA, auto-tracking and details
                // controls.
                oGpseSvrObj.GetWANAdapterType(ref unRetCode,ref unAdptType);
                if(unRetCode == 0 && (unAdptType == 3 || unAdptType == 4 || unAdptType == 6))   //3:UMTS or 4:EVDO or 6:HSPA
                {
                    //Connect first         
                    int retVal = 0; 
                    // Connect, read and disconnect run in sequence around the port query. A
                    // failure at any step is only logged, and the next step still runs.
                    retVal = Gobi2k3kAPIs.QCWWANConnect();
                    if (retVal != 0) Logger.LogMessageDebug("TvGpsApp::Fail to call QCWWANConnect(" + retVal + "), FILE: OptionDialog.cs FUNCTION: Initial"); 

                    // Get autotracking from modem device
                    retVal = Gobi2k3kAPIs.GetPortAutomaticTracking(ref autotracking);              
                    if (retVal != 0) Logger.LogMessageDebug("TvGpsApp::Fail to call GetPortAutomaticTracking(" + retVal + "), FILE: OptionDialog.cs FUNCTION: Initial"); 
                   
                    // Disconnect                
                    retVal = Gobi2k3kAPIs.QCWWANDisconnect();
                    if (retVal != 0) Logger.LogMessageDebug("TvGpsApp::Fail to call QCWWANDisconnect(" + retVal + "), FILE: OptionDialog.cs FUNCTION: Initial"); 


                    chk_autotracking.Enabled = true;  //Gobi has automatic tracking session by default.


                    // A value other than 0 or 1 leaves the checkbox as the designer set it.
                    if (autotracking == 0)
                    {
                        chk_autotracking.Checked = false;
                    }
                    else if(autotracking==1)
                    {
                        chk_autotracking.Checked = true;
                    }
                    
                    // Gobi has XTRA storage on module
                    
                    //Get Auto Xtra Downlodad Setting
                    if (g_bTrackingInXTRA)
                    {
                        // Setting Checked to true fires checkBoxDownloadXtraData_CheckedChanged,
                        // which already enables the details button. The explicit assignment is
                        // still needed, because setting false onto an unchecked box fires no
                        // event.
                        checkBoxDownloadXtraData.Checked = true;
                        bInitialXtraChecked = true;
                        bt_details.Enabled = true;
                    }
                    else
                    {
                        checkBoxDownloadXtraData.Checked = false;
                        bInitialXtraChecked = false;
                        bt_details.Enabled = false;
                    }
                }
                else if (unRetCode == 0 && unAdptType == 5)
                {  
                    // The status of this call replaces unRetCode. An AutoSensing value of 1 checks
                    // the box and any other value clears it.
                    oGpseSvrObj.GetGpsAutoSensingConfig(ref unRetCode, ref AutoSensing);
                    if (AutoSensing == 1)
                        chk_autotracking.Checked = true;
                    else
                        chk_autotracking.Checked = false;

                    // For this type, auto-tracking stays visible but the XTRA controls are hidden.
                    checkBoxDownloadXtraData.Visible = false;
                    bt_details.Visible = false;
                }
                else
                {
                    checkBoxDownloadXtraData.Visible = false;
                    chk_autotracking.Visible = false;
                    bt_details.Visible = false;
                }

                // The designer limits the control to 1..60; a stored FixInterval outside that
                // range shows as the nearest limit.
                ud_interval.Value = Math.Min(Math.Max(fixinterval, ud_interval.Minimum), ud_interval.Maximum);
            
                // The match ignores case, so a stored "Km/h" selects index 1. An empty or unknown
                // value matches no case and leaves SelectedIndex at -1. The indices must follow
                // the item order loaded in InitializeComponent and the switch in bt_ok_Click.
                switch(unitsofspeed.ToUpper())
                {
                    case "MPH":
                        cb_speed.SelectedIndex = 0;
                        break;
                    case "KM/H":
                        cb_speed.SelectedIndex = 1;
                        break;
                    case "KNOTS":
                        cb_speed.SelectedIndex = 2;
                        break;
                }

                // Any value other than "true", ignoring case, clears the box.
                if (Convert.ToString(registry.GetValue("ShowWarning")).ToLower() == "true")
                {
                    checkShowWarning.Checked = true;
                }
                else
                {
                    checkShowWarning.Checked = false;
                }
            }
            catch (Exception)
            {
            }
		}

		/// <summary>
		/// Device settings are applied first, then registry values are written, then the key is
		/// closed and the change flag is computed. The type test here uses unAdptType alone, while
		/// the CheckedChanged handler also requires unRetCode to be 0.
		/// </summary>
		private void bt_ok_Click(object sender, System.EventArgs e)
		{
            if (unAdptType == 3 || unAdptType == 4 || unAdptType == 6)  //3:UMTS or 4:EVDO or 6:HSPA
            {
                int retVal =0;
                retVal = Gobi2k3kAPIs.QCWWANConnect();
                if (retVal != 0) Logger.LogMessageDebug("TvGpsApp::Fail to call QCWWANConnect(" + retVal + "), FILE: OptionDialog.cs FUNCTION: bt_ok_Click"); 
                
                //Gobi has automatic tracking session by default.
                if (chk_autotracking.Checked == true)
                {
                    // A PDS restart is requested only when automatic tracking is being enabled.
                    Gobi2k3kAPIs.SetPDSState(PDS_STATUS.PDS_RESTART);
                    retVal = Gobi2k3kAPIs.SetPortAutomaticTracking(1);
                    if (retVal != 0) Logger.LogMessageDebug("TvGpsApp::Fail to call SetPortAutomaticTracking(" + retVal + "), FILE: OptionDialog.cs FUNCTION: bt_ok_Click"); 
                }
                else
                {
                    retVal = Gobi2k3kAPIs.SetPortAutomaticTracking(0);
                    if (retVal != 0) Logger.LogMessageDebug("TvGpsApp::Fail to call SetPortAutomaticTracking(" + retVal + "), FILE: OptionDialog.cs FUNCTION: bt_ok_Click"); 
                }

                // A missing or non-numeric value gives the 72-hour default.
                int interval = 72;
                if (!int.TryParse(Convert.ToString(registry.GetValue("DownloadIntervalTime")), out interval))
                    interval = 72;
                
                //Gobi has XTRA storage on module
                if (checkBoxDownloadXtraData.Checked)
                {
                    // GPSMode is written as "Standalone" on both branches. Only the enable flag
                    // passed with the interval differs: 1 when checked, 0 when not.
                    registry.SetValue("GPSMode", "Standalone");
                    Gobi2k3kAPIs.SetXTRAAutomaticDownload(1, interval);
                }
                else
                {
                    registry.SetValue("GPSMode", "Standalone");
                    Gobi2k3kAPIs.SetXTRAAutomaticDownload(0, interval);
                }

                retVal = Gobi2k3kAPIs.QCWWANDisconnect();
                if (retVal != 0) Logger.LogMessageDebug("TvGpsApp::Fail to call QCWWANDisconnect(" + retVal + "), FILE: OptionDialog.cs FUNCTION: bt_ok_Click"); 

            }
            else if (unAdptType == 5)
            {
                if(chk_autotracking.Checked)
                    oGpseSvrObj.SetGpsAutoSensingConfig(ref unRetCode, 1);
                else
                    oGpseSvrObj.SetGpsAutoSensingConfig(ref unRetCode, 0);
                        
                if (unRetCode != 0)   Logger.LogMessageDebug("TvGpsApp::Fail to call SetGpsAutoSensingConfig(" + unRetCode + "), FILE: OptionDialog.cs FUNCTION: bt_ok_Click"); 
            }
            
			// The spinner's 1 to 60 range keeps this value within a DWORD.
			registry.SetValue("FixInterval", ud_interval.Value, RegistryValueKind.DWord);
            
            // With SelectedIndex at -1, no UnitsOfSpeed value is written, so the stored one
            // remains.
            switch(cb_speed.SelectedIndex)
			{
				case 0:
					registry.SetValue("UnitsOfSpeed", "mph");
					break;
				case 1:
					registry.SetValue("UnitsOfSpeed", "km/h");
					break;
				case 2:
					registry.SetValue("UnitsOfSpeed", "knots");
					break;
			}

            if (checkShowWarning.Checked == true)
            {
                registry.SetValue("ShowWarning", "true");
            }
            else
            {
                registry.SetValue("ShowWarning", "false");
            }

			// The key is closed before IsValueChanged runs, which is fine because that method
			// reads only fields.
			registry.Close();
            IsValueChanged();
			this.Close();
		}

        private void IsValueChanged()
        {
            // If 0 was stored, the spinner shows 1, so pressing OK without any edit still marks
            // the interval as changed. If 3 was stored and left at 3, the flag stays false.
            if (ud_interval.Value != fixinterval) 
            {
                g_bIsChanged = true;
            }
        }

		private void bt_cancel_Click(object sender, System.EventArgs e)
		{
			// The key is closed and nothing is written. The designer also gives this button
			// DialogResult.Cancel.
			registry.Close();
			this.Close();
		}

		private void bt_details_Click(object sender, System.EventArgs e)
		{
            // The detail window is shown modally and disposed once it returns. The field keeps
            // that disposed instance afterwards.
            detail = new ExtraDetail(true);
			detail.ShowDialog();	
			detail.Dispose();
		}

        private void checkBoxDownloadXtraData_CheckedChanged(object sender, EventArgs e)
        {
            // This also fires while Initial sets Checked, after the type and status are already
            // stored. For other adapter types the details button is hidden, so nothing changes
            // here.
            if (this.unRetCode == 0 && (this.unAdptType == 3 || this.unAdptType == 4 || this.unAdptType == 6))
            {
                if (checkBoxDownloadXtraData.Checked)
                {
                    bt_details.Enabled = true;
                }
                else
                {
                    bt_details.Enabled = false;
                }
            }
        }

        /// <summary>
        /// This handler does nothing, because all setup happens in the constructor before the form
        /// loads.
        /// </summary>
        private void OptionDialog_Load(object sender, EventArgs e)
        {

        }
    }//end of the class
}//end of the namespace
