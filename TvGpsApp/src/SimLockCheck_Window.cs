/*
 * Shows a PIN entry dialog for a locked WAN SIM and reports the outcome as a numeric code.
 * ProcessSimLockCheck asks the GPSESvr enabler object about the adapter and SIM state. A blocked
 * SIM is handed to SimUnblock_Window, and a locked one shows this form modally so the unlock
 * button can call VerifySimPin. The retry count is shared state: IsSimLocked fills it, and each
 * unlock attempt reads and lowers it. The same instance is reused across calls, so
 * ProcessSimLockCheck resets the PIN box, button and status label before each showing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using GSVLib;
using GPSESvr;
using Microsoft.Win32;
using TvGpsApp.Properties;

namespace TvGpsApp
{
    public partial class SimLockCheck_Window : Form
    {
        /// <summary>
        /// Both values are compared with the status IsSimLocked returns in isSimLocked; any other
        /// nonzero status makes ProcessSimLockCheck return 9.
        /// </summary>
        const int AC_ERR_WAN_SIM_REMOVED = 304;/* WAN SIM card removed error code */
        const int AC_ERR_WAN_SIM_BLOCKED = 300;/* WAN SIM blocked and to be unblocked error code*/
        private GPSESvr.CGPSEnablerClass oGpseSvrObj;
        /// <summary>
        /// Attempts left. IsSimLocked writes it in ProcessSimLockCheck and VerifySimPin writes it
        /// through ref, and the unlock handler then lowers it after each failed attempt.
        /// </summary>
        private int g_nRetriesCountLeft = 0;
        string g_strSimChk_Label_SimLocked;
        /// <summary>
        /// These display strings are filled from resources by InitializeSimCheckWndResourceStrings
        /// and keep their initial values if that load throws part way.
        /// </summary>
        string g_strTvtGps = "";
        string g_strMainRegKeyPath = "";
        string g_strMainRegKey_AppPath = "";
        string g_strSimChk_Label_IncorrectPinLength = "";
        string g_strSimChk_Label_SimUnlocked = "";
        string strSimChk_Label_SimBlocked_MaxTries = "";
        string g_strSimChk_MsgBx_NoSimFound = "";
        string g_strSimChk_MsgBx_WrongPin = "";
        private Label Unlock_Status_Label_Value;
        private Label UnlockStatus_Label;
        private Button SimLockCheck_Close_Button;
        private Button SimLockCheck_Unlock_Button;
        private Label NumberRetries_Label;
        private Label PIN_Label;
        public TextBox PinRetriesLeft_TextBox;
        public TextBox PIN_TextBox;
        private Label label1;


        public SimLockCheck_Window()
        {
            // InitializeComponent must run first, because the resource loader writes Text on
            // controls that are only created here.
            InitializeComponent();
            InitializeSimCheckWndResourceStrings();
            // One enabler object serves every ProcessSimLockCheck call and every unlock attempt
            // made on this instance.
            oGpseSvrObj = new GPSESvr.CGPSEnablerClass();
            SimLockCheck_Close_Button.Click += new EventHandler(SimLockCheck_Close_Button_Click);
            SimLockCheck_Unlock_Button.Click += new EventHandler(SimLockCheck_Unlock_Button_Click);

            PIN_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(PIN_TextBox_KeyPress);

            UnlockStatus_Label.Visible = false;
        }

        //Allow only integer values in PIN number textBox
        private void PIN_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace is let through so digits can still be deleted. Every other non-digit key
            // is swallowed.
            e.Handled = !Char.IsDigit(e.KeyChar) && !(e.KeyChar == (char)Keys.Back);
        }

        /// <summary>
        /// Function is used to Initialize GPSEnabler UI Resource Strings
        /// </summary>
        private void InitializeSimCheckWndResourceStrings()
        {
            ResourceManager objCommon_ResMgr = null;
            ResourceManager objThisClass_ResMgr = null;
            try
            {
                // Two resource sets are read: Common_Strings gives the registry subkey paths and
                // the dialog caption, and the window's own set gives labels and messages.
                objCommon_ResMgr = new ResourceManager(
                             "TvGpsApp.Resx.Common_Strings",
                             Assembly.GetExecutingAssembly());
                objThisClass_ResMgr = new ResourceManager(
                            "TvGpsApp.Resx.SimLockCheck_Window",
                             Assembly.GetExecutingAssembly());
                g_strMainRegKeyPath = objCommon_ResMgr.GetString("IDS_GPSENABLER_SUBKEY");
                g_strMainRegKey_AppPath = objCommon_ResMgr.GetString("IDS_GPSENABLER_APP_SUBKEY");
                g_strTvtGps = objCommon_ResMgr.GetString("IDS_TITLE_ZALNERIA_GPS");

                g_strSimChk_Label_IncorrectPinLength = objThisClass_ResMgr.GetString("IDS_INCORRECT_PIN_LENGTH");
                g_strSimChk_Label_SimUnlocked = objThisClass_ResMgr.GetString("IDS_LABEL_SIM_UNLOCKED");
                g_strSimChk_Label_SimLocked = objThisClass_ResMgr.GetString("IDS_LABEL_SIM_LOCKED");
                strSimChk_Label_SimBlocked_MaxTries = objThisClass_ResMgr.GetString("IDS_LABEL_SIM_BLOCKED_MAX_TRIES");
                SimLockCheck_Unlock_Button.Text = objThisClass_ResMgr.GetString("IDS_BUTTON_UNLOCK");
                SimLockCheck_Close_Button.Text = objThisClass_ResMgr.GetString("IDS_BUTTON_CLOSE");
                PIN_Label.Text = objThisClass_ResMgr.GetString("IDS_LABEL_PIN");
                NumberRetries_Label.Text = objThisClass_ResMgr.GetString("IDS_LABEL_NUMBER_RETRIES");
                // The status starts as the locked text; ProcessSimLockCheck sets it again before
                // each showing.
                Unlock_Status_Label_Value.Text = objThisClass_ResMgr.GetString("IDS_LABEL_SIM_LOCKED");
                g_strSimChk_MsgBx_NoSimFound = objThisClass_ResMgr.GetString("IDS_MSGBX_NO_SIM");
                g_strSimChk_MsgBx_WrongPin = objThisClass_ResMgr.GetString("IDS_MSGBX_WRONG_PIN");

                Text = objThisClass_ResMgr.GetString("IDS_GROUPBOX_UNLOCKSIM");

            }
            catch (Exception)
            {
              
            }
            finally
            {
                // A manager is null only if its construction threw, so these checks keep the
                // finally block from failing on a null reference.
                if (objCommon_ResMgr != null)
                objCommon_ResMgr.ReleaseAllResources();
                if (objThisClass_ResMgr != null)
                objThisClass_ResMgr.ReleaseAllResources();
            }
        }
        private void SimLockCheck_Close_Button_Click(object sender, EventArgs e)
        {
            // The unlocked message is cleared before closing. Close ends the modal dialog without
            // disposing it, which keeps this instance for the next ProcessSimLockCheck call.
            if (Unlock_Status_Label_Value.Text == g_strSimChk_Label_SimUnlocked)
                Unlock_Status_Label_Value.Text = "";
            this.Close();
        }
  /// <summary>
  /// SimLockCheck_Unlock_Button_Click() will handle the Unlock event
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void SimLockCheck_Unlock_Button_Click(object sender, EventArgs e)
  {
     try
     {
        String sPinNum = "";
        uint hr = 0;

        // A positive count allows an attempt, a count of 0 only shows the blocked text, and a
        // negative count does nothing.
        if (g_nRetriesCountLeft > 0)
        {
           PinRetriesLeft_TextBox.Text = Convert.ToString(g_nRetriesCountLeft);
           // Only a minimum of four characters is checked here; the KeyPress filter keeps typed
           // input to digits.
           if (PIN_TextBox.Text.Length < 4)
           {
              System.Windows.Forms.MessageBox.Show(g_strSimChk_Label_IncorrectPinLength, g_strTvtGps,
                 MessageBoxButtons.OK,
                 MessageBoxIcon.Exclamation);
           }
           else
           {
              sPinNum = PIN_TextBox.Text;

              // hr is 0 on success. VerifySimPin may also rewrite the retry count through ref
              // before the local decrement below.
              oGpseSvrObj.VerifySimPin(out hr, sPinNum, ref g_nRetriesCountLeft);
              
              if (0 == hr)
              {
                 PinRetriesLeft_TextBox.Text = Convert.ToString(g_nRetriesCountLeft);

                 Unlock_Status_Label_Value.ForeColor = Color.YellowGreen;
                 Unlock_Status_Label_Value.Text = g_strSimChk_Label_SimUnlocked;
                 SimLockCheck_Unlock_Button.BackColor = Color.Gray;
                 SimLockCheck_Unlock_Button.Enabled = false;
              }
              else
              {
                 // Example: with 3 left and the call leaving the count at 3, a wrong PIN clears
                 // the box, shows 2 and keeps the button enabled. With 1 left, the else branch
                 // drops it to 0, shows the blocked text in red and disables the button.
                 if (g_nRetriesCountLeft > 1)
                 {
                    PIN_TextBox.Text = "";
                    g_nRetriesCountLeft--;
                    PinRetriesLeft_TextBox.Text = Convert.ToString(g_nRetriesCountLeft);
                    Unlock_Status_Label_Value.ForeColor = Color.White;
                    Unlock_Status_Label_Value.Text = g_strSimChk_Label_SimLocked;
                    SimLockCheck_Unlock_Button.BackColor = Color.Black;
                    SimLockCheck_Unlock_Button.Enabled = true;

                    System.Windows.Forms.MessageBox.Show(g_strSimChk_MsgBx_WrongPin, g_strTvtGps,
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Exclamation);
                 }
                 else
                 {
                    PIN_TextBox.Text = "";
                    g_nRetriesCountLeft--;
                    PinRetriesLeft_TextBox.Text = Convert.ToString(g_nRetriesCountLeft);
                    Unlock_Status_Label_Value.ForeColor = Color.Red;
                    Unlock_Status_Label_Value.Text = strSimChk_Label_SimBlocked_MaxTries;

                    SimLockCheck_Unlock_Button.BackColor = Color.Gray;
                    SimLockCheck_Unlock_Button.Enabled = false;
                 }
              }
           }
        }
        else if (0 == g_nRetriesCountLeft)
           Unlock_Status_Label_Value.Text = strSimChk_Label_SimBlocked_MaxTries;
     }
     catch (Exception ex)
     {
        // Any exception, including one from the enabler call, is only logged, and the dialog stays
        // as it was.
        Logger.LogMessageDebug("TvGpsApp::simlockcheck_window.simlockcheck_unlock_button_click() : "+
             ex.ToString()+", FILE: SimLockCheck_Wiindow.cs FUNCTION: SimLockCheck_Uncheck_Button_Click");
     }
  }


    private bool IsWin7()
    {
        OperatingSystem os = System.Environment.OSVersion;
        // True only for OS version 6.1, which is the version number Windows 7 reports.
        return os.Version.Major == 6 && os.Version.Minor == 1;
    }

    private bool IsAdmin()
    {
        WindowsIdentity identity = WindowsIdentity.GetCurrent();
        WindowsPrincipal principal = new WindowsPrincipal(identity);
        // True when the current process identity is in the built-in Administrators role; under UAC
        // an unelevated administrator token tests false.
        return principal.IsInRole(WindowsBuiltInRole.Administrator);
    }

        /// <summary>
        /// Checks the SIMLOCK. If lock, then prompts to unlock screen.
        /// 
        /// </summary>
        /// <param name="showlocation"></param>
        /// <returns>
        /// 0 - device enabled, 
        /// 1 - device disabled, 
        /// 2 - user cancelled, 
        /// 3 - no SIM
        /// 9 - other errors
        /// </returns>
        public uint ProcessSimLockCheck(Point showlocation)
        {
            // This stays 0 when no branch sets it. That happens when the SIM check is not
            // completed, or when the SIM is reported unlocked with lckStatus_LibResult other than
            // 1.
            uint resultCode = 0;
            uint hr_adapter_type = 0, hr_adapter_status = 0;

            // check only for WAN/Wireless adapter - if type is not supported, return 0 to enable GPS
            oGpseSvrObj.GetWANAdapterType(ref hr_adapter_status, ref hr_adapter_type);
            // A successful adapter query with type 5 returns 0 before the registry is opened or
            // any SIM check runs.
            if ((hr_adapter_status == 0) && (hr_adapter_type == 5))
            {                
                return 0;
            }

            // The key is opened before the try so both the early return and the final close can
            // reach it; it is null if the subkey does not exist.
            RegistryKey regkey =
                Registry.CurrentUser.OpenSubKey(
                g_strMainRegKeyPath,
                RegistryKeyPermissionCheck.ReadWriteSubTree);
            try
            {
                uint isSimLocked = 0;
                uint uSimCheckRequired = 0;
                uint isSimCheckCompleted =0;

                // A nonzero uSimCheckRequired goes to the outer else and returns 9. The SIM is
                // queried only when that value is 0 and isSimCheckCompleted is 1.
                oGpseSvrObj.IsSimCheckRequired(out uSimCheckRequired, out isSimCheckCompleted);
                if (0 == uSimCheckRequired)
                {
                    if (isSimCheckCompleted == 1)
                    {
                        int lckStatus_LibResult = 0;
                        // This call also loads g_nRetriesCountLeft, which the unlock handler uses
                        // while this form is shown.
                        oGpseSvrObj.IsSimLocked(out isSimLocked, out lckStatus_LibResult, out g_nRetriesCountLeft);

                        Logger.LogMessageDebug(
                            "TvGpsApp::simlockcheck_window.cs::processsimlockcheck(): ret simlock status: " +
                            isSimLocked.ToString() +
                            " lckStatus_LibResult:" +
                            lckStatus_LibResult.ToString());

                        if (AC_ERR_WAN_SIM_REMOVED == isSimLocked)
                        {
                            Logger.LogMessageDebug(
                               "TvGpsApp::simlockcheck_window.cs::processsimlockcheck(): no sim found!");

                            System.Windows.Forms.MessageBox.Show(g_strSimChk_MsgBx_NoSimFound, g_strTvtGps,
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
                            resultCode = 3; // no sim found
                        }
                        else if (AC_ERR_WAN_SIM_BLOCKED == isSimLocked)
                        {
                            /*if Functional ID and Win7, SIM cannot be unlocked since GPS app is not invoked as Admin.
                              show inline message informing same
                            */
                            if (IsWin7() && !IsAdmin())
                            {
                                System.Windows.Forms.MessageBox.Show("SIM card is blocked.  To unblock SIM card, please run TvGpsApp.exe (in ZalneRia GPS install folder) as administrator and click Start button to open Unblock SIM Card window.", g_strTvtGps,
                                                                     MessageBoxButtons.OK,
                                                                     MessageBoxIcon.Information);
                                // The key is closed here because this return skips the close at
                                // the end of the method.
                                if (regkey != null) regkey.Close();
                                return 2;
                            }
                            // A fresh unblock window is made for each call. Its PIN, PUK and
                            // confirmation boxes are cleared before Dispose, whatever the dialog
                            // result.
                            SimUnblock_Window objSimUnblock_Window = new SimUnblock_Window();
                            objSimUnblock_Window.FormClosed += new FormClosedEventHandler(objSimUnblock_Window_FormClosed);
                            objSimUnblock_Window.Owner = Owner;
                            objSimUnblock_Window.Location = showlocation;
                            if (DialogResult.OK == objSimUnblock_Window.ShowDialog())
                            {
                                // On OK, the code is read from the SimStatus value under the key;
                                // Convert.ToUInt32 turns a null value into 0.
                                resultCode = Convert.ToUInt32(regkey.GetValue("SimStatus"));
                            }
                            else
                            {
                                // Any dialog result other than OK counts as cancelled.
                                resultCode = 2;
                            }
                            objSimUnblock_Window.txtPIN.Text = "";
                            objSimUnblock_Window.txtPUK.Text = "";
                            objSimUnblock_Window.txtConfirmPIN.Text = "";
                            objSimUnblock_Window.Dispose();
                        }
                        else if (0 == isSimLocked)
                        {
                            // Only lckStatus_LibResult 1 shows the PIN prompt; any other value
                            // leaves the result at 0.
                            if (1 == lckStatus_LibResult)
                            {
                                Logger.LogMessageInfo("TvGpsApp::SimLockCheck_Window.cs::ProcessSimLockCheck(): Showing 'SIM Unlock prompt' to user");
                                // These are reset because an earlier showing of the same instance
                                // may have left the form in the unlocked or blocked state.
                                PIN_TextBox.Text = "";
                                this.SimLockCheck_Unlock_Button.Enabled = true;
                                this.SimLockCheck_Unlock_Button.BackColor = Color.Black;
                                Unlock_Status_Label_Value.ForeColor = Color.White;
                                Unlock_Status_Label_Value.Text = g_strSimChk_Label_SimLocked;
                                PinRetriesLeft_TextBox.Text = Convert.ToString(g_nRetriesCountLeft);
                                // A manual start position makes ShowDialog use showlocation
                                // instead of the default placement.
                                this.StartPosition = FormStartPosition.Manual;
                                this.Location = showlocation;
                                this.TopMost = true;
                                // Blocks until Close or Escape ends the dialog.
                                this.ShowDialog();
                                // Returns 1 after the dialog ends, whether or not the PIN was
                                // verified.
                                resultCode = 1;
                            }
                        }
                        else
                            resultCode = 9;//error 
                    }
                }
                else
                    resultCode = 9;
            }
            catch (Exception ex)
            {
                // Any exception gives 9. The key is still closed below, since that close comes
                // after the catch.
                Logger.LogMessageDebug("TvGpsApp::exception occurs in ProcessSimLockCheck() ex: " +
                    ex.ToString()+", FILE: SimLockCheck_Wiindow.cs FUNCTION: ProcessSimLockCheck");
                 resultCode = 9;//error   
            }

            if (regkey != null) regkey.Close();
            return resultCode;
        }

        private void objSimUnblock_Window_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void SimLockCheck_Window_KeyPress(object sender, KeyPressEventArgs e)
        {
        // KeyPreview is set, so the form sees the key before the focused control. On a form
        // shown with ShowDialog, Close hides it without disposing.
        if (e.KeyChar == (char)Keys.Escape)
            this.Close();
        }



    }
}
