using System;
using System.Windows.Forms;
using Microsoft.Win32;
namespace TvGpsApp
{
	/// <summary>
	/// Dialog to add a new GPS application.
	/// </summary>
	public class New_Application_Dialog : System.Windows.Forms.Form
	{
		//Main Application Object                
		private static TvGpsApp oMainObj;
		/// <summary>
		/// Holds the caller's object, whose application list is refreshed after saving. Both fields
		/// are static, so the most recently constructed dialog sets them for every instance.
		/// </summary>
		private static TvGpsApp oMainWindow; 
		
		/// <summary>
		/// To handle Cancel button clicks.
		/// </summary>
		private System.Windows.Forms.Button App_New_Cancel_Button;
		/// <summary>
		/// To handle OK Button clicks.
		/// </summary>
		private System.Windows.Forms.Button App_New_OK_Button;
		/// <summary>
		/// To be typed in by the user to enter the path of the application.
		/// </summary>
		public System.Windows.Forms.TextBox App_New_Path_TextBox;
		/// <summary>
		///To be typed in by the user to enter the name of the GPS Application.
		/// </summary>
	    public System.Windows.Forms.TextBox App_New_Name_TextBox;
		/// <summary>
		/// To handle new application dialog's path name button clicks. 
		/// </summary>
		public System.Windows.Forms.Button App_New_Path_Button;
		/// <summary>
		/// To provide information to the user about the Application Path TextBox.
		/// </summary>
		private System.Windows.Forms.Label App_New_Path_Label;
		/// <summary>
		/// To provide information to the user about the Application Name TextBox.
		/// </summary>
		private System.Windows.Forms.Label App_New_Name_Label;

		/// <summary>
		/// The Application window that opened this dialog; its Add button is re-enabled after saving.
		/// </summary>
		private Application_Window oApp_Window;
		
		private string g_strNewApp_EnterPath = "";
		private string	g_strMainRegKeyPath = "";
		private string g_strMainRegKey_AppPath = "";
		private string g_strTvtGps = "";
		private string g_strNewApp_EnterName = "";
		private string g_strNewApp_EnterValidPath = "";
		private string g_strNewApp_NoAppSelected = "";
		private string g_strNewApp_AlreadyExist = "";
        public bool g_bLogging;
		private System.ComponentModel.IContainer components = null;

		//Constructor
		public New_Application_Dialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		public New_Application_Dialog(TvGpsApp refTvApp, Application_Window refAppWindow)
		{
            // The caller's object is kept for the list refresh, while registry writes and the file
            // picker go through the separate instance created below.
            oMainWindow = refTvApp;
            InitializeComponent();
            InitializeNewAppWndResourceStrings();        
            oMainObj = new TvGpsApp();
            oApp_Window = refAppWindow;
            App_New_Path_Button.Click += new System.EventHandler(App_New_Path_Button_Click);
            App_New_Cancel_Button.Click += new System.EventHandler(App_New_Cancel_Button_Click);
            App_New_OK_Button.Click += new System.EventHandler(App_New_OK_Button_Click);
            // The logging flag is read once, when the dialog is constructed.
            g_bLogging = oMainObj.IsGpsLoggingEnabled();	
		}
		
		///<summary>
		/// Method to initialize New Application Dialog resources needed for this window
		/// </summary>
		private void InitializeNewAppWndResourceStrings()
		{
			System.Resources.ResourceManager objStrResMgr=null;			//For common_strings
			System.Resources.ResourceManager objStrResMgrForNewApp=null;//For new application dialog
			try
			{
				// The base names must match the embedded resource files. A key that is absent
				// yields null rather than an exception.
				objStrResMgr = new System.Resources.ResourceManager("TvGpsApp.Resx.Common_Strings",System.Reflection.Assembly.GetExecutingAssembly());
				objStrResMgrForNewApp = new System.Resources.ResourceManager("TvGpsApp.Resx.New_Application_Dialog",System.Reflection.Assembly.GetExecutingAssembly());
				//Common_Strings
				App_New_OK_Button.Text = objStrResMgr.GetString("IDS_BUTTON_OK");
				App_New_Cancel_Button.Text = objStrResMgr.GetString("IDS_BUTTON_CANCEL");
				App_New_Name_Label.Text = objStrResMgr.GetString("IDS_LABEL_APP_NAME");
				App_New_Path_Label.Text = objStrResMgr.GetString("IDS_LABEL_APP_PATH");
				g_strMainRegKeyPath = objStrResMgr.GetString("IDS_GPSENABLER_SUBKEY");
				g_strMainRegKey_AppPath = objStrResMgr.GetString("IDS_GPSENABLER_APP_SUBKEY");
				g_strTvtGps = objStrResMgr.GetString("IDS_TITLE_ZALNERIA_GPS");
				//New_Application_Dialog
                this.Text = objStrResMgrForNewApp.GetString("IDS_GROUPBOX_NEW_APP_TITLE");
				g_strNewApp_EnterPath = objStrResMgrForNewApp.GetString("IDS_NEW_APP_ENTER_PATH");
				g_strNewApp_EnterName = objStrResMgrForNewApp.GetString("IDS_NEW_APP_ENTER_NAME");
				g_strNewApp_EnterValidPath = objStrResMgrForNewApp.GetString("IDS_NEW_APP_ENTER_VALID_PATH");
				g_strNewApp_NoAppSelected = objStrResMgrForNewApp.GetString("IDS_NEW_APP_NO_APP_SELECTED");
				g_strNewApp_AlreadyExist = objStrResMgrForNewApp.GetString("IDS_SAME_NAME_APP_EXIST_OVERWRITE");
			}
			catch(Exception excp)
			{
				Logger.logmessage("error in new_application_dialog.initializenewappwndresource() : " + excp.ToString());
			}
			finally
			{
				//to release all the resources
				objStrResMgr.ReleaseAllResources();
				objStrResMgrForNewApp.ReleaseAllResources();
			}
		}

		/// <summary>
		/// Event handler to update the UI when you click on '...' button in New Application dialog.
		/// </summary>
		private void App_New_Path_Button_Click(object sender, System.EventArgs e)
		{
			try
			{				
				// Passing true selects new-application mode. The chosen path is read back from
				// g_strNewAppPath on the same instance.
				oMainObj.OpenSelectAppExeDialog(true);   // true for new application
                App_New_Path_TextBox.Text = oMainObj.g_strNewAppPath;
			}
			catch(Exception excp)
			{
				Logger.logmessage("error in new_application_dialog.app_new_path_button_click() : " + excp.ToString());
			}
		}

		/// <summary>
		/// Event handler to close the dialog window if the Cancel button is clicked
		/// </summary>
		private void App_New_Cancel_Button_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Close();
			}
			catch(Exception excp)
			{
				Logger.logmessage("error in new_application_dialog.app_new_cancel_button_click() : " + excp.ToString());
			}
		}

		/// <summary>
		/// Event handler to save the entered data.
		/// </summary>
        private void App_New_OK_Button_Click(object sender, System.EventArgs e)
		{		
			try
			{
				String ExistingAppName, ExistingAppPath;
                string[] strAppName = new string[32];
                bool bSameNameAppExist = false;

				//Read the registered applications and the default application
				RegistryKey gpsRegistryKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler",true);
				// Each subkey is one application entry. The loop below indexes this array up to
				// SubKeyCount of the same open key, so both counts describe one snapshot.
				strAppName = gpsRegistryKey.GetSubKeyNames();
				// Convert.ToString turns a missing value into an empty string, so a missing
				// default never matches a non-empty name.
				ExistingAppName = Convert.ToString(gpsRegistryKey.GetValue("Default_App_Name"));
				ExistingAppPath = Convert.ToString(gpsRegistryKey.GetValue("Default_App_Path"));
					
				// With no subkeys, the name is always treated as new.
				if(gpsRegistryKey.SubKeyCount > 0)
				{
					for(uint i=0; i < gpsRegistryKey.SubKeyCount; i++)
					{
                        // The comparison ignores case, so "Maps" and "maps" count as the same
                        // entry.
                        if (string.Compare(App_New_Name_TextBox.Text, strAppName[i], true) == 0)
							bSameNameAppExist = true;
					}
				}
				gpsRegistryKey.Close();

				if(0 == App_New_Name_TextBox.Text.Length)
				{
					MessageBox.Show(g_strNewApp_EnterName,g_strTvtGps,MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				if(0==App_New_Path_TextBox.Text.Length)
				{
					// No path was ever picked when the picker's result is empty. Otherwise a path
					// was picked and the box was cleared afterwards.
					if ("" == oMainObj.g_strNewAppPath  || oMainObj.g_strNewAppPath == null)
					{	
						MessageBox.Show(g_strNewApp_NoAppSelected,g_strTvtGps,MessageBoxButtons.OK,MessageBoxIcon.Warning);
					}
					else
					{
						MessageBox.Show(g_strNewApp_EnterPath,g_strTvtGps,MessageBoxButtons.OK,MessageBoxIcon.Warning);
					}
					return;
				}
				// Only a lowercase ".exe" or an uppercase ".EXE" passes. Mixed case such as ".Exe"
				// is rejected.
				if(!App_New_Path_TextBox.Text.EndsWith(".exe") && !App_New_Path_TextBox.Text.EndsWith(".EXE"))
				{
					MessageBox.Show(g_strNewApp_EnterValidPath,g_strTvtGps,MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
				// Answering No writes nothing and leaves the dialog open for another name.
				if(bSameNameAppExist == true)
				{
					DialogResult dlgResult = DialogResult.None;
					
					dlgResult = MessageBox.Show(g_strNewApp_AlreadyExist, g_strTvtGps, MessageBoxButtons.YesNo,MessageBoxIcon.Question);
					if(dlgResult == DialogResult.Yes)
					{
                        // When the duplicate is the current default, the default name and path
                        // values are rewritten first. The entry is then re-added with true, which
                        // keeps its default status.
                        if (string.Compare(App_New_Name_TextBox.Text, ExistingAppName, true) == 0)
						{
							// Opened for the whole subtree with full rights so that SetValue can
							// write the default values.
							RegistryKey gpsKey = Registry.CurrentUser.OpenSubKey(@"Software\Evritra\GpsEnabler", RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.FullControl);
							gpsKey.SetValue("Default_App_Name", App_New_Name_TextBox.Text);
							gpsKey.SetValue("Default_App_Path", App_New_Path_TextBox.Text);					
							TvGpsApp.g_strDefaultAppName = App_New_Name_TextBox.Text;
							TvGpsApp.g_strDefaultAppPath = App_New_Path_TextBox.Text;					
							gpsKey.Close();	

							// The old entry is deleted first so that the add writes a fresh entry
							// under the same name.
							oMainObj.DeleteApplicationInfoFromRegistry(App_New_Name_TextBox.Text);
							//Add the application as the default application
							oMainObj.AddApplicationInfoToRegistry(App_New_Name_TextBox.Text,App_New_Path_TextBox.Text,true);
						}
						else
						{
							//Remove Application from Registry
							oMainObj.DeleteApplicationInfoFromRegistry(App_New_Name_TextBox.Text);
							//Add the application to the ZalneRia GPS Application list
							oMainObj.AddApplicationInfoToRegistry(App_New_Name_TextBox.Text,App_New_Path_TextBox.Text,false);
						}
					}
					else
						return;
				}
				else
				{
					// A new name is always added as a non-default entry.
					oMainObj.AddApplicationInfoToRegistry(App_New_Name_TextBox.Text,App_New_Path_TextBox.Text,false);
				}
										
				//Reinitalize the list control
				oMainWindow.InitializeGPSAppList();
		
				// Restores the Add button's colour and re-enables it once the entry has been
				// saved.
				oApp_Window.App_Add_Button.BackColor = System.Drawing.Color.Black;
				oApp_Window.App_Add_Button.Enabled=true;

				// The dialog closes only after every step succeeds. Any exception is logged in the
				// catch below, and the dialog stays open.
				this.Close();
			}
			catch(Exception excp)
			{
				Logger.LogMessageDebug("error in new_application_dialog.app_new_ok_button_click() : " + excp.ToString(),true);
			}
		}

		/// <summary>
		/// Event handler to close the dialog window if the Esc key is pressed
		/// </summary>
		private void New_Application_Dialog_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// KeyPreview is set to true, so the form receives the key before the focused control
			// does.
			if (e.KeyChar == (char)Keys.Escape)
			{
				this.Close();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(New_Application_Dialog));
            this.App_New_Cancel_Button = new System.Windows.Forms.Button();
            this.App_New_OK_Button = new System.Windows.Forms.Button();
            this.App_New_Path_TextBox = new System.Windows.Forms.TextBox();
            this.App_New_Name_TextBox = new System.Windows.Forms.TextBox();
            this.App_New_Path_Button = new System.Windows.Forms.Button();
            this.App_New_Path_Label = new System.Windows.Forms.Label();
            this.App_New_Name_Label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // App_New_Cancel_Button
            // 
            this.App_New_Cancel_Button.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.App_New_Cancel_Button, "App_New_Cancel_Button");
            this.App_New_Cancel_Button.Name = "App_New_Cancel_Button";
            this.App_New_Cancel_Button.UseVisualStyleBackColor = false;
            // 
            // App_New_OK_Button
            // 
            this.App_New_OK_Button.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.App_New_OK_Button, "App_New_OK_Button");
            this.App_New_OK_Button.Name = "App_New_OK_Button";
            this.App_New_OK_Button.UseVisualStyleBackColor = false;
            // 
            // App_New_Path_TextBox
            // 
            this.App_New_Path_TextBox.AllowDrop = true;
            this.App_New_Path_TextBox.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.App_New_Path_TextBox, "App_New_Path_TextBox");
            this.App_New_Path_TextBox.Name = "App_New_Path_TextBox";
            // 
            // App_New_Name_TextBox
            // 
            resources.ApplyResources(this.App_New_Name_TextBox, "App_New_Name_TextBox");
            this.App_New_Name_TextBox.Name = "App_New_Name_TextBox";
            // 
            // App_New_Path_Button
            // 
            this.App_New_Path_Button.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.App_New_Path_Button, "App_New_Path_Button");
            this.App_New_Path_Button.Name = "App_New_Path_Button";
            this.App_New_Path_Button.UseVisualStyleBackColor = false;
            // 
            // App_New_Path_Label
            // 
            resources.ApplyResources(this.App_New_Path_Label, "App_New_Path_Label");
            this.App_New_Path_Label.Name = "App_New_Path_Label";
            // 
            // App_New_Name_Label
            // 
            resources.ApplyResources(this.App_New_Name_Label, "App_New_Name_Label");
            this.App_New_Name_Label.Name = "App_New_Name_Label";
            // 
            // New_Application_Dialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.App_New_Cancel_Button);
            this.Controls.Add(this.App_New_OK_Button);
            this.Controls.Add(this.App_New_Path_TextBox);
            this.Controls.Add(this.App_New_Name_TextBox);
            this.Controls.Add(this.App_New_Path_Button);
            this.Controls.Add(this.App_New_Path_Label);
            this.Controls.Add(this.App_New_Name_Label);
            this.ForeColor = System.Drawing.Color.White;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "New_Application_Dialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.New_Application_Dialog_KeyPress);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		# endregion
	}
}
