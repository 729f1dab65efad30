using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using TvGpsAppLib;

/// <summary>
/// Application_Window Class contains all the methods that are used to control the Default Application Options Dialog
/// </summary>
namespace TvGpsApp
{
    /// <summary>
    /// Class Application_Window is used to Handle Events Raised by the Application Window.
    /// </summary>
    public class Application_Window : System.Windows.Forms.Form
    {
        /// <summary>
        /// Variable to maintain the state of the IDS_GPSENABLER_SUBKEY -- under which all the GPS Applications are stored.
        /// </summary>
        public bool g_bIsMainRegKeyCreated;

        /// <summary>
        /// Variable of Type TvGpsApp -- a separate instance for the logging state and the registry deletion
        /// </summary>
        private TvGpsApp oMainObj;

        /// <summary>
        /// Variable of Type TvGpsApp -- the main window that opened this window
        /// </summary>
        private TvGpsApp oMainWindow;

        /// <summary>
        /// Variable of Type ApplicationDialog_Window -- To get an instance of ApplicationDialog Window used to Edit the Application Information
        /// </summary>
        private Edit_Application_Dialog oEditWindow;

        /// <summary>
        /// Variable to store the name of the Default Application.
        /// </summary>
        public string g_strDefAppName = "";

        /// <summary>
        /// Variable to store the Path of the Default Application.
        /// </summary>
        public string g_strDefAppPath = "";

        /// <summary>
        /// Variable to store OnlineMap used as the Google Maps Online -- which cannot be deleted from this application.
        /// </summary>
        public string g_strGoogleMapOnlineApp = "Google Maps Online";

        /// <summary>
        /// Variable to store Virtual Earth OnlineMap used as the Google Maps Online -- which cannot be deleted from this application.
        /// </summary>
        public string g_strVirtualEarthApp = "MS Virtual Earth";

        /// <summary>
        /// Variable to store the value of the Registry Key IDS_GPSENABLER_SUBKEY
        /// </summary>
        private string g_strMainRegKeyPath = "";

        /// <summary>
        /// Variable to store the value of the Registry Key IDS_GPSENABLER_APP_SUBKEY
        /// </summary>
        private string g_strMainRegKey_AppPath = "";

        /// <summary>
        /// Variable to store the title used on the message boxes.
        /// </summary>
        private string g_strTvtGps = "";

        /// <summary>
        /// Variable to store a message to be displayed on the onscreen message die, when the Window is closed.
        /// Message: Deleting Application Information. Confirm?
        /// </summary>
        private string g_strDeleteAppConfirm = "";

        /// <summary>
        /// Variable to store a message to be displayed on the onscreen message die, when the Window is closed.
        /// Message: The Invalid Item cannot be Deleted!
        /// </summary>
        private string g_strDelInvalidItem = "";

        /// <summary>
        /// Variable to store a message to be displayed on the onscreen message die, when the Window is closed.
        /// Message: Please Select an Application to be set as the default Application.
        /// </summary>
        private string g_strSelectDefApp = "";

        /// <summary>
        /// Variable to store a message to be displayed on the onscreen message die, when the Window is closed.
        /// Message: Please select an Application to Edit the Application Settings.
        /// </summary>
        private string g_strEditDefApp = "";

        /// <summary>
        /// Variable to store the Text set to the SETASDEFAULT button on the Dialog.
        /// Message: Current Default
        /// </summary>
        private string g_strCurrentDefault = "";

        /// <summary>
        /// Variable to store the Text set to the SETASDEFAULT button on the Dialog.
        /// Message: Set As Default
        /// </summary>
        private string g_strSetAsDefault = "";

        /// <summary>
        /// Variable to Use Black in Color Selection in all the Combo Box Creations.
        /// </summary>
        private Color clrBlack = Color.Black;

        /// <summary>
        /// Variable to Use White in Color Selection in all the Combo Box Creations.
        /// </summary>
        private Color clrWhite = Color.White;

        /// <summary>
        /// Variable to Use Blue in Color Selection.
        /// </summary>
        private Color clrBlue = Color.DodgerBlue;

        /// <summary>
        /// Variable to store if Cancel Button is clicked -- Used to decide if the Application ListBox needs to be Reset when the Window is Closed.
        /// Cancel Button clicked -- bIsAppWndCancelBtnClicked == True
        /// OK Button clicked -- bIsAppWndCancelBtnClicked == False
        /// </summary>
        public bool g_bIsAppWndCancelBtnClicked;

        /// <summary>
        /// Variable to store if the Set Default Button is clicked.
        /// Set Default Button is clicked -- bIsDefaultApplicationBtnClicked == True
        /// Set Default Button is not clicked -- bIsDefaultApplicationBtnClicked == False
        /// </summary>
        public bool g_bIsDefAppButtonClicked;

        /// <summary>
        /// Variable to get an instance of RegistryKey Class used to Edit GPS Application Name and Path
        /// </summary>
        public RegistryKey g_RegKeyEditAppInfo;

        /// <summary>
        /// Variable to retrieve Logging Settings.
        /// </summary>
        public bool g_bLogging;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button Set_Default_Button;
        public System.Windows.Forms.ListBox Application_ListBox;
        private System.Windows.Forms.Button App_Ok_Button;
        private System.Windows.Forms.Button App_Cancel_Button;
        public System.Windows.Forms.Button App_Delete_Button;
        public System.Windows.Forms.Button App_Edit_Button;
        public System.Windows.Forms.Button App_Add_Button;

        /// <summary>
        /// Parameterless Constructor --- Not used in this case.
        /// </summary>
        public Application_Window()
        {
            InitializeComponent();
            // Only this constructor wires Activated. The constructor taking a TvGpsApp does not,
            // so its buttons are not reset on activation.
            this.Activated += new System.EventHandler(this.Application_Window_Activated);
        }

        /// <summary>
        /// Constructor of Applicaiton_Window Class.
        /// </summary>
        public Application_Window(TvGpsApp refTvApp)
        {
            // The caller's instance is refreshed after a commit or delete and is handed to the add
            // and edit dialogs.
            this.oMainWindow = refTvApp;
            InitializeComponent();

            // This must follow InitializeComponent because it sets the buttons' Text. The message
            // strings it loads are shown by the handlers wired below.
            InitializeAppWndResourceStrings();

            // This separate instance supplies the logging state and the registry deletion.
            oMainObj = new TvGpsApp(); // Created Object to Invoke GpsLoggingEnabled
            g_bLogging = oMainObj.IsGpsLoggingEnabled(); // Retrieves logging state

            try
            {
                RegistryKey RegKey = null;
                // The logging flag is passed as the writable argument, so the key is opened
                // writable only when logging is enabled. Only the key's existence is checked here.
                RegKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler", g_bLogging);
                // OpenSubKey returns null when the key is absent, so reading Name throws and the
                // catch below clears the flag. An open key always has a name, so the flag only
                // ends up false through the catch.
                if (null != RegKey.Name)      // Main Key exists
                {
                    g_bIsMainRegKeyCreated = true;
                    RegKey.Close();
                }
                else
                    g_bIsMainRegKeyCreated = false;
            }
            catch (Exception exc)
            {
                Logger.LogMessageDebug("error in Application_Window.Application_Window() -- Cannot find the MainRegKey : " + exc.ToString(), g_bLogging);
                g_bIsMainRegKeyCreated = false;
            }
            g_bIsDefAppButtonClicked = false;
            // The list needs g_bIsMainRegKeyCreated from the block above. GetDefaultApp comes
            // after it and may write a default to the registry on a first run.
            InitializeApplicationListBox();
            GetDefaultApp(); // To Get Default App Info

            // Handlers are attached here rather than in InitializeComponent. The parameterless
            // constructor therefore leaves the buttons without click handlers.
            this.FormClosed += new FormClosedEventHandler(Application_Window_FormClosed);

            // Event Handlers for the Application Window accessed in the TvGpsApp Class
            this.App_Ok_Button.Click += this.App_Ok_Button_Click;
            this.App_Cancel_Button.Click += this.App_Cancel_Button_Click;
            this.App_Add_Button.Click += this.App_Add_Button_Click;
            this.App_Edit_Button.Click += this.App_Edit_Button_Click;
            this.App_Delete_Button.Click += this.App_Delete_Button_Click;
            this.Set_Default_Button.Click += this.Set_Default_Button_Click;
            this.Application_ListBox.SelectedIndexChanged += this.Application_ListBox_SelectedIndexChanged;

            // This flag is set to true only by Cancel; OK sets it back to false.
            g_bIsAppWndCancelBtnClicked = false;

        }

        private void Application_Window_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Method which Initializes the Resource strings used.
        /// </summary>
        private void InitializeAppWndResourceStrings()
        {
            System.Resources.ResourceManager resxResFileMan_Common = null;
            System.Resources.ResourceManager resxResFileMan = null;

            // If loading fails partway, the remaining captions keep their designer values and the
            // message strings remain empty.
            try
            {
                // Load Resource files to get the strings used on the window
                resxResFileMan_Common = new System.Resources.ResourceManager("TvGpsApp.Resx.Common_Strings", System.Reflection.Assembly.GetExecutingAssembly());
                // ResourceManager.GetString returns null for a name that is not in the resource
                // file. The caption or message is then blank.
                resxResFileMan = new System.Resources.ResourceManager("TvGpsApp.Resx.Application_Window", System.Reflection.Assembly.GetExecutingAssembly());

                #region Resource file data collection.

                // Common Strings
                App_Ok_Button.Text = resxResFileMan_Common.GetString("IDS_BUTTON_OK");
                App_Cancel_Button.Text = resxResFileMan_Common.GetString("IDS_BUTTON_CANCEL");
                g_strMainRegKeyPath = resxResFileMan_Common.GetString("IDS_GPSENABLER_SUBKEY");
                g_strMainRegKey_AppPath = resxResFileMan_Common.GetString("IDS_GPSENABLER_APP_SUBKEY");
                g_strTvtGps = resxResFileMan_Common.GetString("IDS_TITLE_ZALNERIA_GPS");

                // Application_Window Strings
                App_Add_Button.Text = resxResFileMan.GetString("IDS_BUTTON_ADD");
                App_Edit_Button.Text = resxResFileMan.GetString("IDS_BUTTON_EDIT");
                App_Delete_Button.Text = resxResFileMan.GetString("IDS_BUTTON_DELETE");
                Set_Default_Button.Text = resxResFileMan.GetString("IDS_BUTTON_SET_DEFAULT");
                g_strDeleteAppConfirm = resxResFileMan.GetString("IDS_DELETE_APP_CONFIRM");
                g_strDelInvalidItem = resxResFileMan.GetString("IDS_DELETE_INVALID_ITEM");
                g_strSelectDefApp = resxResFileMan.GetString("IDS_APP_SELECT_DEFAULT");
                g_strEditDefApp = resxResFileMan.GetString("IDS_APP_SELECT_EDIT");
                g_strCurrentDefault = resxResFileMan.GetString("IDS_BUTTON_TEXT_CURRENT_DEFAULT");
                g_strSetAsDefault = resxResFileMan.GetString("IDS_BUTTON_TEXT_SETASDEFAULT");
                this.Text = resxResFileMan.GetString("IDS_GROUPBOX_TITLE");
                
                #endregion

            }
            catch (Exception exc)
            {
                Logger.LogMessageDebug("error in Application_Window.InitializeAppWndResourceString() : " + exc.ToString(), g_bLogging);
            }
            finally
            {
                resxResFileMan_Common.ReleaseAllResources();
                resxResFileMan.ReleaseAllResources();
            }
        }

        /// <summary>
        /// This method is used to retrieve the Default App Information
        /// </summary>
        private void GetDefaultApp()
        {
            try
            {
                RegistryKey RegKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler", true);
                g_strDefAppName = Convert.ToString(RegKey.GetValue("Default_App_Name"));
                RegKey.Close();

                // Convert.ToString turns a missing value (null) into an empty string, so this
                // branch runs whenever no default has ever been stored. The built-in online map's
                // subkey then supplies the default name and path.
                if (g_strDefAppName == "")
                {
                    RegistryKey RegKey1 = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler\\" + g_strGoogleMapOnlineApp, true);
                    g_strDefAppName = Convert.ToString(RegKey1.GetValue("Name"));
                    g_strDefAppPath = Convert.ToString(RegKey1.GetValue("Path"));
                    RegKey1.Close();
                    // The commit writes the static TvGpsApp default values rather than the two
                    // fields read just above. On a first run the previous default read inside the
                    // commit is an empty string.
                    CommitDefaultAppSettings();
                }
            }
            catch (Exception exc)
            {
                // Errors here are logged through logmessage, which is not gated by g_bLogging,
                // unlike the LogMessageDebug call in the constructor.
                Logger.logmessage("error in Application_Window.GetDefaultApp() : " + exc.ToString());
            }
        }


        /// <summary>
        /// This method is invoked when the value of the index changes in the Application List Box.
        /// This Method is used for the following.
        /// Retrieve the Default App Information.
        /// Depending on the Application Selected in the ListBox.
        /// 1) Enable / Disable the Edit Button.
        /// 2) Enable / Disable the Delete Button.
        /// 3) Display "Set As Default" Button and allow the user to change the Default App Settngs.
        ///   OR
        /// 4) Display "Current Default" Button indicating that the Applicaiton Selected is the Default Application and allow no changes to the Default App Settings
        /// </summary>
        /// <param name="sender">Event Sender -- Application_Window ListBox</param>
        /// <param name="e">Event Arguments</param>
        private void Application_ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is null when the selection is cleared, for example by the Delete
                // handler. In that case the buttons keep their current state.
                if (null == Application_ListBox.SelectedItem) // If there are no Items in the Box is empty -- just return
                    return;

                // Items are matched by their text. The two built-in maps are recognised only when
                // their subkey names equal these fields, and neither is ever editable or
                // deletable.
                if (g_strGoogleMapOnlineApp == Convert.ToString(Application_ListBox.SelectedItem))
                {
                    App_Add_Button.Enabled = true;
                    App_Edit_Button.Enabled = false;
                    App_Edit_Button.BackColor = Color.LightGray;
                    App_Edit_Button.ForeColor = Color.Gray;
                    App_Delete_Button.Enabled = false;
                    App_Delete_Button.BackColor = Color.LightGray;
                    App_Delete_Button.ForeColor = Color.Gray;

                    if (g_strDefAppName == g_strGoogleMapOnlineApp)
                    {
                        Set_Default_Button.Text = g_strCurrentDefault;
                        Set_Default_Button.BackColor = Color.LightGray;
                        Set_Default_Button.ForeColor = Color.Black;
                        Set_Default_Button.Enabled = false;
                    }
                    else
                    {
                        Set_Default_Button.Text = g_strSetAsDefault;
                        Set_Default_Button.Enabled = true;
                        Set_Default_Button.BackColor = Color.Black;
                        Set_Default_Button.ForeColor = Color.White;
                    }
                }
                else if (g_strVirtualEarthApp == Convert.ToString(Application_ListBox.SelectedItem))
                {
                    App_Add_Button.Enabled = true;
                    App_Edit_Button.Enabled = false;
                    App_Edit_Button.BackColor = Color.LightGray;
                    App_Edit_Button.ForeColor = Color.Gray;
                    App_Delete_Button.Enabled = false;
                    App_Delete_Button.BackColor = Color.LightGray;
                    App_Delete_Button.ForeColor = Color.Gray;

                    if (g_strDefAppName == g_strVirtualEarthApp)
                    {
                        Set_Default_Button.Text = g_strCurrentDefault;
                        Set_Default_Button.BackColor = Color.LightGray;
                        Set_Default_Button.ForeColor = Color.Black;
                        Set_Default_Button.Enabled = false;
                    }
                    else
                    {
                        Set_Default_Button.Text = g_strSetAsDefault;
                        Set_Default_Button.Enabled = true;
                        Set_Default_Button.BackColor = Color.Black;
                        Set_Default_Button.ForeColor = Color.White;
                    }
                }
                else if (g_strDefAppName == Convert.ToString(Application_ListBox.SelectedItem))
                {
                    App_Add_Button.Enabled = true;
                    App_Edit_Button.Enabled = true;
                    App_Edit_Button.BackColor = Color.Black;
                    App_Edit_Button.ForeColor = Color.White;
                    App_Delete_Button.Enabled = false;
                    App_Delete_Button.BackColor = Color.LightGray;
                    App_Delete_Button.ForeColor = Color.Black;
                    Set_Default_Button.Text = g_strCurrentDefault;
                    Set_Default_Button.BackColor = Color.LightGray;
                    Set_Default_Button.ForeColor = Color.Black;
                    Set_Default_Button.Enabled = false;
                }
                else // if other than Default Application is Selected.
                {
                    App_Add_Button.Enabled = true;
                    App_Edit_Button.Enabled = true;
                    App_Edit_Button.BackColor = Color.Black;
                    App_Edit_Button.ForeColor = Color.White;
                    App_Delete_Button.Enabled = true;
                    App_Delete_Button.BackColor = Color.Black;
                    App_Delete_Button.ForeColor = Color.White;
                    Set_Default_Button.Text = g_strSetAsDefault;
                    Set_Default_Button.Enabled = true;
                    Set_Default_Button.BackColor = Color.Black;
                    Set_Default_Button.ForeColor = Color.White;
                }
                String strTempAppName = "";
                // This reads the default stored in the registry, not the in-memory one. The
                // committed default therefore stays undeletable even after Set Default has picked
                // another application that OK has not yet written. Example: the registry holds "A"
                // and the user clicks Set Default on "B", then selects "A". The branch above
                // enables Delete because "A" is no longer g_strDefAppName, and this block disables
                // it again. If the main key is missing, the open fails and the exception is
                // logged, while the button states chosen above remain in effect.
                RegistryKey RegKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler", RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.FullControl);
                strTempAppName = Convert.ToString(RegKey.GetValue("Default_App_Name"));
                if (strTempAppName == Convert.ToString(Application_ListBox.SelectedItem) && strTempAppName != g_strGoogleMapOnlineApp && strTempAppName != g_strVirtualEarthApp)
                {
                    App_Delete_Button.Enabled = false;
                    App_Delete_Button.BackColor = Color.LightGray;
                    App_Delete_Button.ForeColor = Color.Gray;
                    App_Add_Button.Enabled = true;
                    App_Edit_Button.Enabled = true;
                    App_Edit_Button.BackColor = Color.Black;
                    App_Edit_Button.ForeColor = Color.White;
                }
                RegKey.Close();
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.Application_ListBox_SelectedIndexChanged() : " + exc.ToString());
            }
        }


        /// <summary>
        /// This method is used to Set the Selected Application as the Default Application.
        /// If no Application is selected -- Error Handled Appropriately.
        /// The Default Information is written to the Registry when the OK button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Set_Default_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // The flag is set before the selection is examined, so OK will run the commit even
                // when this click found no selection.
                g_bIsDefAppButtonClicked = true;
                RegistryKey RegKey;
                // Change the Default App Name and Path in the Application Window.
                try
                {
                    // With no selection SelectedItem is null and this line throws. The warning is
                    // shown and g_strDefAppName keeps its previous value, so the registry read
                    // below uses that earlier name.
                    g_strDefAppName = Application_ListBox.SelectedItem.ToString();
                    Set_Default_Button.BackColor = Color.LightGray;
                    Set_Default_Button.ForeColor = Color.Black;
                    App_Delete_Button.Enabled = false;
                    Set_Default_Button.Text = g_strCurrentDefault;
                    App_Delete_Button.BackColor = System.Drawing.Color.LightGray;
                    App_Delete_Button.ForeColor = this.BackColor;
                }
                catch (Exception exc)
                {
                    Logger.logmessage("error in Application_Window.Set_Default_Button_Click() : " + exc.ToString());
                    MessageBox.Show(g_strSelectDefApp, g_strTvtGps, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // Name and Path come from the selected application's own subkey. g_strDefAppName
                // becomes the stored Name value, which is compared against list entries elsewhere.
                // Nothing is written to the registry here; the commit happens only when OK is
                // clicked.
                RegKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler\\" + g_strDefAppName, true);
                // These statics are what CommitDefaultAppSettings writes, so this handler must run
                // before OK for the new choice to be stored.
                TvGpsApp.g_strDefaultAppName = Convert.ToString(RegKey.GetValue("Name"));
                TvGpsApp.g_strDefaultAppPath = Convert.ToString(RegKey.GetValue("Path"));
                g_strDefAppName = Convert.ToString(RegKey.GetValue("Name"));
                g_strDefAppPath = Convert.ToString(RegKey.GetValue("Path"));
                RegKey.Close();
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.Set_Default_Button_Click() : " + exc.ToString());
            }
        }


        /// <summary>
        /// This method is used to Commit the Default Application Settings made by the user.
        /// Reset the Values in the Registry.
        /// </summary>
        /// <returns></returns>
        private bool CommitDefaultAppSettings()
        {
            string strTempValue = "";
            try
            {
                RegistryKey RegKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler", true);
                // The previous default is read before it is overwritten so that its IsDefApp flag
                // can be cleared afterwards. Example: the default is "A" and the user confirms
                // "B". Default_App_Name becomes "B", "B" gets IsDefApp 1 and "A" gets IsDefApp 0.
                strTempValue = Convert.ToString(RegKey.GetValue("Default_App_Name"));
                // The values written come from the static TvGpsApp.g_strDefaultAppName and
                // g_strDefaultAppPath, not from this window's g_strDefAppName and g_strDefAppPath.
                // Whatever last set those statics decides what is stored.
                RegKey.SetValue("Default_App_Name", TvGpsApp.g_strDefaultAppName);
                RegKey.SetValue("Default_App_Path", TvGpsApp.g_strDefaultAppPath);
                RegistryKey RegKey1 = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler\\" + TvGpsApp.g_strDefaultAppName, true);
                RegKey1.SetValue("IsDefApp", 1);

                // Without a previous default, or when it is the one just committed, there is no
                // application key to clear.
                if (strTempValue != "" && string.Compare(strTempValue, TvGpsApp.g_strDefaultAppName, true) != 0)
                {
                    RegistryKey RegKey2 = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler\\" + strTempValue, true);
                    RegKey2.SetValue("IsDefApp", 0);
                    RegKey2.Close();
                }
                RegKey.Close();
                RegKey1.Close();
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.CommitDefaultAppSettings() : " + exc.ToString());
                // Any registry failure returns false, and values written before the failure stay
                // in place.
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method is used to Initialize the items in the Application List Box
        /// </summary>
        /// <returns> Returns True or False</returns>
        public bool InitializeApplicationListBox()
        {
            try
            {
                // Create the TvGpsApplication
                if (this.g_bIsMainRegKeyCreated == true) // If There are GPS Enabler Key Create the List Box.
                {
                    String[] arrAppName;
                    RegistryKey RegKey = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler", true);
                    arrAppName = RegKey.GetSubKeyNames();
                    // Every subkey becomes an entry, including the two built-in maps. Items are
                    // appended without clearing, so callers clear the list before calling again.
                    // An entry shows its Name value, which keeps its case where the registry
                    // gives subkey names in lower case (Mono).
                    if (RegKey.SubKeyCount > 0)
                    {
                        for (uint uiCount = 0; uiCount < RegKey.SubKeyCount; uiCount++)
                        {
                            Application_ListBox.Items.Add(Convert.ToString(RegKey.OpenSubKey(arrAppName[uiCount]).GetValue("Name", arrAppName[uiCount])));
                        }
                    }
                    RegKey.Close();
                }
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.InitializeApplicationListBox() : " + exc.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Method to Change the Default Focus Color of the Controls in "Application.resx" file.
        /// </summary>
        /// <returns></returns>
        private bool ChangeControlFocusColorContext_App()
        {
            try
            {
                return true;
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.ChangeControlFocusColorContext_App() : " + exc.ToString());
                return false;
            }
        }

        /// <summary>
        /// This is the event handler method for App Window -- Invoked when OK button is Clicked is clicked in the Application_Window.
        /// This method invokes the method "CommitDefaultAppSettings" if the Default button is clicked.
        /// This method also invokes the "InitializeGPSAppList" -- To Intialize the Applicaion Window
        /// </summary>
        /// <param name="sender">Event Sender -- Application_Window OK Button</param>
        /// <param name="e">Event Arguments</param>
        private void App_Ok_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the default application is committed here. Deletions are written to the
                // registry at once by the Delete handler.
                if (g_bIsDefAppButtonClicked)
                {
                    this.CommitDefaultAppSettings();
                    // The caller's application list is refreshed after the registry holds the new
                    // default, so it reads the committed values.
                    this.oMainWindow.InitializeGPSAppList();
                    this.oMainWindow.Application_Menu.Enabled = true;
                }
                g_bIsAppWndCancelBtnClicked = false;
                this.Close();
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.App_Ok_Button_Click() : " + exc.ToString());
            }
        }

        /// <summary>
        /// This is the event handler method for App Window -- Invoked when Cancel button is Clicked is clicked in the Application_Window.
        /// This method does not revert back to the original Default Application Name and Path.
        /// </summary>
        /// <param name="sender">Event Sender -- Application_Window Cancel Button</param>
        /// <param name="e"> Event Args</param>
        private void App_Cancel_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // The flag lets the caller tell Cancel from OK after the window closes. Escape
                // closes the window through KeyPress without touching it.
                g_bIsAppWndCancelBtnClicked = true;
                this.oMainWindow.Application_Menu.Enabled = true;
                this.Close();
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.App_Cancel_Button_Click() : " + exc.ToString());
            }
        }
        
        /// <summary>
        /// This is the event handler method for App Window -- Invoked when Add button is Clicked is clicked in the Application_Window.
        /// This method is used to open the New_Application_Dialog Form and allow the user to add a new Application to the list.
        /// </summary>
        /// <param name="sender">Event Sender -- Application_Window Add Button</param>
        /// <param name="e"> Event Args</param>
        private void App_Add_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // changing color scheme for button to keep them gray when new window applicaion dialog is displayed
                this.App_Add_Button.Enabled = false; this.App_Add_Button.BackColor = System.Drawing.Color.DimGray; this.App_Add_Button.ForeColor = System.Drawing.Color.Gray;
                this.App_Edit_Button.Enabled = false; this.App_Edit_Button.BackColor = System.Drawing.Color.DimGray; this.App_Edit_Button.ForeColor = System.Drawing.Color.Gray;
                this.App_Delete_Button.Enabled = false; this.App_Delete_Button.BackColor = System.Drawing.Color.DimGray; this.App_Delete_Button.ForeColor = System.Drawing.Color.Gray;
                this.App_Ok_Button.Enabled = false; this.App_Ok_Button.BackColor = System.Drawing.Color.DimGray; this.App_Ok_Button.ForeColor = System.Drawing.Color.Gray;
                this.App_Cancel_Button.Enabled = false; this.App_Cancel_Button.BackColor = System.Drawing.Color.DimGray; this.App_Cancel_Button.ForeColor = System.Drawing.Color.Gray;
                this.Set_Default_Button.Enabled = false; this.Set_Default_Button.BackColor = System.Drawing.Color.DimGray; this.Set_Default_Button.ForeColor = System.Drawing.Color.Gray;

                // The add dialog receives the caller's instance, not oMainObj.
                New_Application_Dialog oNewAppDialog = new New_Application_Dialog(oMainWindow, this);
                oNewAppDialog.Owner = this.Owner;

                oNewAppDialog.StartPosition = FormStartPosition.Manual;
                oNewAppDialog.Location = this.Location;
                oNewAppDialog.TopLevel = true;
                oNewAppDialog.ActiveControl = oNewAppDialog.App_New_Name_TextBox;

                // ShowDialog blocks, so the reset below runs only after the new-application dialog
                // has closed.
                oNewAppDialog.ShowDialog();
                App_New_Edit_Dialog_OnClose();
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.App_Add_Button_Click() : " + exc.ToString());
            }
        }

        /// <summary>
        /// This is the method which reinitialized the AppWindow when the Window closes after adding a new application.
        /// This method is used to
        /// 1) Change the Button State from Gray to Black
        /// 2) Reinitialized the Application ListBox.
        /// </summary>
        /// <param name="sender">Eventsender-- New Application Dialog</param>
        /// <param name="e">Event Args</param>
        private void App_New_Dialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Enabled = true;
            this.App_Add_Button.Enabled = true; this.App_Add_Button.BackColor = System.Drawing.Color.Black; this.App_Add_Button.ForeColor = System.Drawing.Color.White;
            this.App_Edit_Button.Enabled = true; this.App_Edit_Button.BackColor = System.Drawing.Color.Black; this.App_Edit_Button.ForeColor = System.Drawing.Color.White;
            this.App_Delete_Button.Enabled = true; this.App_Delete_Button.BackColor = System.Drawing.Color.Black; this.App_Delete_Button.ForeColor = System.Drawing.Color.White;
            this.App_Ok_Button.Enabled = true; this.App_Ok_Button.BackColor = System.Drawing.Color.Black; this.App_Ok_Button.ForeColor = System.Drawing.Color.White;
            this.App_Cancel_Button.Enabled = true; this.App_Cancel_Button.BackColor = System.Drawing.Color.Black; this.App_Cancel_Button.ForeColor = System.Drawing.Color.White;
            this.Set_Default_Button.Enabled = true; this.Set_Default_Button.BackColor = System.Drawing.Color.Black; this.Set_Default_Button.ForeColor = System.Drawing.Color.White;
            this.Application_ListBox.Items.Clear();
            this.InitializeApplicationListBox();    // To Reintialize the Application Window's list box.
        }

        /// <summary>
        /// This is the method which reinitialized the AppWindow when the Window closes after adding or editing an application.
        /// This method is used to
        /// 1) Change the Button State of Add, OK and Cancel from Gray to Black
        /// 2) Reinitialized the Application ListBox.
        /// </summary>
        private void App_New_Edit_Dialog_OnClose()
        {
            this.Enabled = true;
            this.App_Add_Button.Enabled = true; this.App_Add_Button.BackColor = System.Drawing.Color.Black; this.App_Add_Button.ForeColor = System.Drawing.Color.White;
            // Edit, Delete and Set Default stay disabled because the reload drops the selection.
            // They come back through SelectedIndexChanged once an item is selected.
            this.App_Edit_Button.Enabled = false; this.App_Edit_Button.BackColor = System.Drawing.Color.DimGray; this.App_Edit_Button.ForeColor = System.Drawing.Color.Gray;
            this.App_Delete_Button.Enabled = false; this.App_Delete_Button.BackColor = System.Drawing.Color.DimGray; this.App_Delete_Button.ForeColor = System.Drawing.Color.Gray;
            this.App_Ok_Button.Enabled = true; this.App_Ok_Button.BackColor = System.Drawing.Color.Black; this.App_Ok_Button.ForeColor = System.Drawing.Color.White;
            this.App_Cancel_Button.Enabled = true; this.App_Cancel_Button.BackColor = System.Drawing.Color.Black; this.App_Cancel_Button.ForeColor = System.Drawing.Color.White;
            this.Set_Default_Button.Enabled = false; this.Set_Default_Button.BackColor = System.Drawing.Color.DimGray; this.Set_Default_Button.ForeColor = System.Drawing.Color.Gray;
            // The list is cleared first because InitializeApplicationListBox appends items.
            this.Application_ListBox.Items.Clear();
            this.InitializeApplicationListBox();    // To Reintialize the Application Window's list box.
        }

        /// <summary>
        /// This is the event handler method for App Window -- Invoked when Edit button is Clicked is clicked in the Application_Window.
        /// This method is used to open the Edit_Application_Dialog Form and allow the user to make changes to the selected Application in the List.
        /// </summary>
        /// <param name="sender">Event Sender -- Application_Window Edit Button</param>
        /// <param name="e"> Event Args</param>
        private void App_Edit_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selection SelectedItem is null and this comparison throws. The catch
                // then shows the message asking the user to select an application to edit.
                if (!Application_ListBox.SelectedItem.Equals(""))
                {
                    // changing color scheme for button to keep them gray when new window applicaion dialog is displayed
                    this.App_Add_Button.Enabled = false; this.App_Add_Button.BackColor = System.Drawing.Color.DimGray; this.App_Add_Button.ForeColor = System.Drawing.Color.Gray;
                    this.App_Edit_Button.Enabled = false; this.App_Edit_Button.BackColor = System.Drawing.Color.DimGray; this.App_Edit_Button.ForeColor = System.Drawing.Color.Gray;
                    this.App_Delete_Button.Enabled = false; this.App_Delete_Button.BackColor = System.Drawing.Color.DimGray; this.App_Delete_Button.ForeColor = System.Drawing.Color.Gray;
                    this.App_Ok_Button.Enabled = false; this.App_Ok_Button.BackColor = System.Drawing.Color.DimGray; this.App_Ok_Button.ForeColor = System.Drawing.Color.Gray;
                    this.App_Cancel_Button.Enabled = false; this.App_Cancel_Button.BackColor = System.Drawing.Color.DimGray; this.App_Cancel_Button.ForeColor = System.Drawing.Color.Gray;
                    this.Set_Default_Button.Enabled = false; this.Set_Default_Button.BackColor = System.Drawing.Color.DimGray; this.Set_Default_Button.ForeColor = System.Drawing.Color.Gray;
                    // The dialog is kept in a field because PopulateEditAppInfo fills its text
                    // boxes. It must be created before that call.
                    oEditWindow = new Edit_Application_Dialog(oMainWindow, this);
                    oEditWindow.Owner = this.Owner;

                    // Display the Name and Path of the Application
                    this.PopulateEditAppInfo();
                    oEditWindow.StartPosition = FormStartPosition.Manual;
                    oEditWindow.Location = this.Location;
                    oEditWindow.TopMost = true;
                    oEditWindow.ActiveControl = oEditWindow.App_Edit_Name_TextBox;
                    // ShowDialog blocks until the dialog closes, so the list reload below sees any
                    // changes the dialog made.
                    oEditWindow.ShowDialog();
                    App_New_Edit_Dialog_OnClose();
                }
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.app_edit_button_click() : " + exc.ToString());
                MessageBox.Show(g_strEditDefApp, g_strTvtGps, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

       
        /// <summary>
        /// This method is used to populate the TextBoxes in the "Edit_Application_Dialog" with the values
        /// Currently Selected for the Application -- Name and Path.
        /// </summary>
        public void PopulateEditAppInfo()
        {
            try
            {
                string strAppName = "";
                string strAppPath = "";
                strAppName = Application_ListBox.SelectedItem.ToString();
                // The name as it was selected is stored separately from the editable name text
                // box.
                this.oEditWindow.g_strEdit_SelectedAppName = Convert.ToString(Application_ListBox.SelectedItem);
                this.oEditWindow.App_Edit_Name_TextBox.Text = strAppName;
                
                // The key is opened writable and kept in g_RegKeyEditAppInfo; it is not closed in
                // this method.
                this.g_RegKeyEditAppInfo = Registry.CurrentUser.OpenSubKey("Software\\Evritra\\GpsEnabler\\" + strAppName, true);
                // If the Path value is missing, GetValue returns null and ToString throws. The
                // path box then stays empty and the error is logged.
                strAppPath = this.g_RegKeyEditAppInfo.GetValue("Path").ToString();
                this.oEditWindow.App_Edit_Path_TextBox.Text = strAppPath;
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in Application_Window.populateeditappinfo() : " + exc.ToString());
            }
        }


        /// <summary>
        /// This method is used to close the EditApp Dialog Window -- and Reset the colors of the buttons to be back the original color
        /// Black with White Text.
        /// Initialize the Application Window with the New Values Entered (if Any).
        /// </summary>
        /// <param name="sender">Event Sender -- EditApp Dialod Close Button</param>
        /// <param name="e">Event Arguments</param>
        private void App_Edit_Dialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Enabled = true;
            this.App_Add_Button.Enabled = true; this.App_Add_Button.BackColor = System.Drawing.Color.Black; this.App_Add_Button.ForeColor = System.Drawing.Color.White;
            this.App_Edit_Button.Enabled = true; this.App_Edit_Button.BackColor = System.Drawing.Color.Black; this.App_Edit_Button.ForeColor = System.Drawing.Color.White;
            this.App_Delete_Button.Enabled = true; this.App_Delete_Button.BackColor = System.Drawing.Color.Black; this.App_Delete_Button.ForeColor = System.Drawing.Color.White;
            this.App_Ok_Button.Enabled = true; this.App_Ok_Button.BackColor = System.Drawing.Color.Black; this.App_Ok_Button.ForeColor = System.Drawing.Color.White;
            this.App_Cancel_Button.Enabled = true; this.App_Cancel_Button.BackColor = System.Drawing.Color.Black; this.App_Cancel_Button.ForeColor = System.Drawing.Color.White;
            this.Set_Default_Button.Enabled = true; this.Set_Default_Button.BackColor = System.Drawing.Color.Black; this.Set_Default_Button.ForeColor = System.Drawing.Color.White;
            this.Application_ListBox.Items.Clear();
            this.InitializeApplicationListBox();    // To Reintialize the Application Window's list box.
        }


        /// <summary>
        /// This is the event handler method for App Window -- Invoked when Delete button is Clicked is clicked in the Application_Window.
        /// This method is used to Delete the selected Application from the List -- Giving an appropriate error message if an Application is not selected.
        /// </summary>
        /// <param name="sender">Event Sender - Application Window's Delete Button</param>
        /// <param name="e"> Event Args</param>
        private void App_Delete_Button_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult dResultYesNo = DialogResult.None;
                String strSelAppName = "";
                // With no selection SelectedItem is null and this throws. The catch below then
                // shows the invalid-item warning.
                strSelAppName = Application_ListBox.SelectedItem.ToString();

                dResultYesNo = MessageBox.Show(g_strDeleteAppConfirm, g_strTvtGps, MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Warning);
                if (DialogResult.No == dResultYesNo || DialogResult.Cancel == dResultYesNo)
                {
                    // Clearing the selection raises SelectedIndexChanged, which returns early on a
                    // null item. The button states set below therefore remain in effect.
                    Application_ListBox.SelectedItem = null;
                    App_Add_Button.Enabled = true;
                    App_Edit_Button.Enabled = false;
                    App_Edit_Button.BackColor = Color.LightGray;
                    App_Edit_Button.ForeColor = Color.Gray;
                    App_Delete_Button.Enabled = false;
                    App_Delete_Button.BackColor = Color.LightGray;
                    App_Delete_Button.ForeColor = Color.Gray;
                    Set_Default_Button.Enabled = false;
                    Set_Default_Button.BackColor = Color.LightGray;
                    Set_Default_Button.ForeColor = Color.Gray;
                }
                else if (DialogResult.Yes == dResultYesNo)
                {
                    // An empty name is not deleted; the invalid-item warning is shown instead.
                    if (strSelAppName.Length > 0)
                    {
                        // The entry is removed from the list box first and from the registry next,
                        // using oMainObj. The caller's instance is refreshed last so that it no
                        // longer lists the deleted application.
                        Application_ListBox.Items.Remove(strSelAppName);
                        oMainObj.DeleteApplicationInfoFromRegistry(strSelAppName);
                        this.oMainWindow.InitializeGPSAppList();
                    }
                    else
                    {
                        MessageBox.Show(g_strDelInvalidItem, g_strTvtGps,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    Application_ListBox.SelectedItem = null;
                    App_Add_Button.Enabled = true;
                    App_Edit_Button.Enabled = false;
                    App_Edit_Button.BackColor = Color.LightGray;
                    App_Edit_Button.ForeColor = Color.Gray;
                    App_Delete_Button.Enabled = false;
                    App_Delete_Button.BackColor = Color.LightGray;
                    App_Delete_Button.ForeColor = Color.Gray;
                    Set_Default_Button.Enabled = false;
                    Set_Default_Button.BackColor = Color.LightGray;
                    Set_Default_Button.ForeColor = Color.Gray;
                }
            }
            catch (Exception exc)
            {
                Logger.logmessage("error in application_window.app_delete_button_click() : " + exc.ToString());
                MessageBox.Show(g_strDelInvalidItem, g_strTvtGps, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// This is the method which resets the button states when the Window becomes active (default scenario).
        /// Edit, Delete and Set Default are grayed out until an Application is selected.
        /// </summary>
        /// <param name="sender">Eventsender-- Application Window</param>
        /// <param name="e">Event Args</param>
        private void Application_Window_Activated(object sender, System.EventArgs e)
        {
            // This runs each time the window becomes active, so selection-dependent buttons stay
            // greyed out until a new selection is made.
            this.App_Add_Button.Enabled = true;
            this.App_Edit_Button.Enabled = false; this.App_Edit_Button.BackColor = System.Drawing.Color.LightGray; this.App_Edit_Button.ForeColor = System.Drawing.Color.Gray;
            this.App_Delete_Button.Enabled = false; this.App_Delete_Button.BackColor = System.Drawing.Color.LightGray; this.App_Delete_Button.ForeColor = System.Drawing.Color.Gray;
            this.Set_Default_Button.BackColor = Color.LightGray;
            this.Set_Default_Button.ForeColor = Color.Black;
            this.Set_Default_Button.Enabled = false;
        }

        /// <summary>
        /// This is the event handler method for the Application Window.
        /// Invoked when "ESC" Key is pressed by the user on the Application Window.
        /// This method closes the Application Window.
        /// </summary>
        /// <param name="sender">Event Sender --- Application Window</param>
        /// <param name="e">Event Args</param>
        private void Application_Window_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview is on in the designer, so Escape reaches this handler even when the list
            // box has focus.
            if (e.KeyChar == (char)Keys.Escape)
                this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Application_Window));
            this.Set_Default_Button = new System.Windows.Forms.Button();
            this.Application_ListBox = new System.Windows.Forms.ListBox();
            this.App_Ok_Button = new System.Windows.Forms.Button();
            this.App_Cancel_Button = new System.Windows.Forms.Button();
            this.App_Delete_Button = new System.Windows.Forms.Button();
            this.App_Edit_Button = new System.Windows.Forms.Button();
            this.App_Add_Button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Set_Default_Button
            // 
            this.Set_Default_Button.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.Set_Default_Button, "Set_Default_Button");
            this.Set_Default_Button.Name = "Set_Default_Button";
            this.Set_Default_Button.UseVisualStyleBackColor = false;
            // 
            // Application_ListBox
            // 
            this.Application_ListBox.BackColor = System.Drawing.Color.Black;
            this.Application_ListBox.ForeColor = System.Drawing.Color.White;
            this.Application_ListBox.FormattingEnabled = true;
            resources.ApplyResources(this.Application_ListBox, "Application_ListBox");
            this.Application_ListBox.Name = "Application_ListBox";
            // 
            // App_Ok_Button
            // 
            this.App_Ok_Button.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.App_Ok_Button, "App_Ok_Button");
            this.App_Ok_Button.Name = "App_Ok_Button";
            this.App_Ok_Button.UseVisualStyleBackColor = false;
            // 
            // App_Cancel_Button
            // 
            this.App_Cancel_Button.BackColor = System.Drawing.Color.Black;
            this.App_Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.App_Cancel_Button, "App_Cancel_Button");
            this.App_Cancel_Button.Name = "App_Cancel_Button";
            this.App_Cancel_Button.UseVisualStyleBackColor = false;
            // 
            // App_Delete_Button
            // 
            this.App_Delete_Button.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.App_Delete_Button, "App_Delete_Button");
            this.App_Delete_Button.Name = "App_Delete_Button";
            this.App_Delete_Button.UseVisualStyleBackColor = false;
            // 
            // App_Edit_Button
            // 
            this.App_Edit_Button.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.App_Edit_Button, "App_Edit_Button");
            this.App_Edit_Button.Name = "App_Edit_Button";
            this.App_Edit_Button.UseVisualStyleBackColor = false;
            // 
            // App_Add_Button
            // 
            this.App_Add_Button.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.App_Add_Button, "App_Add_Button");
            this.App_Add_Button.Name = "App_Add_Button";
            this.App_Add_Button.UseVisualStyleBackColor = false;
            // 
            // Application_Window
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.Set_Default_Button);
            this.Controls.Add(this.Application_ListBox);
            this.Controls.Add(this.App_Ok_Button);
            this.Controls.Add(this.App_Cancel_Button);
            this.Controls.Add(this.App_Delete_Button);
            this.Controls.Add(this.App_Edit_Button);
            this.Controls.Add(this.App_Add_Button);
            this.ForeColor = System.Drawing.Color.White;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Application_Window";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Application_Window_KeyPress);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
