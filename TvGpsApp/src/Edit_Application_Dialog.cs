/*
 * Lets the user change the name and executable path of an existing application entry. The
 * constructor keeps the main window and the owning Application_Window, creates a separate TvGpsApp
 * for the file picker and the stored edit, and loads visible text from resources. Browse fills the
 * path box from that object's picked path. OK validates, passes old name, new name and path to
 * EditApplicationInfoInRegistry, reloads the main window's GPS application list, re-enables the
 * Application_Window's edit button and closes.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;

namespace TvGpsApp
{
	public class Edit_Application_Dialog : Form
	{
		/// <summary>
		/// Static, so all dialog instances share these two references and each constructor call
		/// replaces them.
		/// </summary>
		private static TvGpsApp oMainObj;
		private static TvGpsApp oMainWindow;
		private Application_Window oApp_Window;
		public string g_strEdit_SelectedAppName;
		public bool g_bIsDefAppDeleted;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button App_Edit_Cancel_Button;
		private System.Windows.Forms.Button App_Edit_OK_Button;
		public System.Windows.Forms.TextBox App_Edit_Path_TextBox;
		public System.Windows.Forms.TextBox App_Edit_Name_TextBox;
		public System.Windows.Forms.Button App_Edit_Path_Button;
		private System.Windows.Forms.Label App_Edit_Path_Label;
		private System.Windows.Forms.Label App_Edit_Name_Label;
		public string g_strDefAppChanged_OldAppName = "";
		public string g_strDefAppChanged_NewAppName = "";
		public string g_strDefAppChanged_NewAppPath = "";
		private string g_strTvtGps = "";
		private string g_strEditApp_EnterValidPath = "";
		private string g_strEditApp_EnterAppName = "";
		private string g_strEditApp_NoAppSelected = "";

		/// <summary>
		/// Builds the controls only; no click handlers are attached and the resource strings stay
		/// empty.
		/// </summary>
		public Edit_Application_Dialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// oMainObj is a new TvGpsApp rather than refTvApp, so the picked path and the edit go
		/// through that object while only the list refresh goes to the real main window.
		/// </summary>
		public Edit_Application_Dialog(TvGpsApp refTvApp, Application_Window refAppWindow)
		{
			oMainWindow = refTvApp;

			InitializeComponent();
			InitializeAppWndResourceStrings();

			// assign 
			oMainObj = new TvGpsApp();
			oApp_Window = refAppWindow;
			g_strEdit_SelectedAppName = "";

			// events
			App_Edit_Path_Button.Click += new EventHandler(App_Edit_Path_Button_Click);
			App_Edit_Cancel_Button.Click += new EventHandler(App_Edit_Cancel_Button_Click);
			App_Edit_OK_Button.Click += new EventHandler(App_Edit_OK_Button_Click);
		}

		/// <summary>
		/// If a lookup throws, the error is logged and the strings not yet assigned keep their
		/// empty defaults; both managers are released in finally.
		/// </summary>
		private void InitializeAppWndResourceStrings()
		{
			ResourceManager Common_Rm = null;
			ResourceManager Rm = null;

			try {
				Common_Rm = new ResourceManager("TvGpsApp.Resx.Common_Strings", Assembly.GetExecutingAssembly());
				Rm = new ResourceManager("TvGpsApp.Resx.Edit_Application_Dialog", Assembly.GetExecutingAssembly());

				App_Edit_OK_Button.Text = Common_Rm.GetString("IDS_BUTTON_OK");
				App_Edit_Cancel_Button.Text = Common_Rm.GetString("IDS_BUTTON_CANCEL");
				App_Edit_Name_Label.Text = Common_Rm.GetString("IDS_LABEL_APP_NAME");
				App_Edit_Path_Label.Text = Common_Rm.GetString("IDS_LABEL_APP_PATH");
				this.Text = Rm.GetString("IDS_GROUPBOX_EDIT_APP_TITLE");

				g_strTvtGps = Common_Rm.GetString("IDS_TITLE_ZALNERIA_GPS");
				g_strEditApp_NoAppSelected = Rm.GetString("IDS_EDIT_APP_NO_APP_SELECTED");
				g_strEditApp_EnterValidPath = Rm.GetString("IDS_EDIT_APP_ENTER_VALID_PATH");
				g_strEditApp_EnterAppName = Rm.GetString("IDS_EDIT_APP_ENTER_APP_NAME");

			} catch (Exception ex) {
				Logger.logmessage("edit_application_dialog.initializeappwndresourcestring() : " + ex.ToString());
			} finally {
				Common_Rm.ReleaseAllResources();
				Rm.ReleaseAllResources();
			}
		}

		/// <summary>
		/// After the picker returns, oMainObj.g_strEditAppPath is copied into the path box; that
		/// same field also takes priority over typed text in the OK handler.
		/// </summary>
		private void App_Edit_Path_Button_Click(object sender, EventArgs e)
		{
			try {
				oMainObj.OpenSelectAppExeDialog(false);

				// path name
				App_Edit_Path_TextBox.Text = oMainObj.g_strEditAppPath;

			} catch (Exception ex) {
				Logger.logmessage("edit_application_dialog.app_edit_path_button_click() : " + ex.ToString());
			}
		}

		private void App_Edit_Cancel_Button_Click(object sender, EventArgs e)
		{
			try {
				Close();

			} catch (Exception ex) {
				Logger.logmessage("edit_application_dialog.app_edit_cancel_button_click() : " + ex.ToString());
			}
		}

		/// <summary>
		/// An empty name is rejected; otherwise the path box text must end in exactly .exe or .EXE,
		/// a case-sensitive test, so a path ending .Exe is refused. The form closes only when
		/// bIsAppInfoEdited is still true.
		/// </summary>
		private void App_Edit_OK_Button_Click(object sender, EventArgs e)
		{
			try {
				string strAppNameTmp = "";
				string strAppPathTmp = "";
				bool bIsAppInfoEdited = true;


				if (App_Edit_Name_TextBox.Text.Length > 0) {

					if (false == App_Edit_Path_TextBox.Text.EndsWith(".exe") && false == App_Edit_Path_TextBox.Text.EndsWith(".EXE")) {
						bIsAppInfoEdited = false;
						MessageBox.Show(g_strEditApp_EnterValidPath, g_strTvtGps, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					} else if (true == App_Edit_Path_TextBox.Text.EndsWith(".exe") || (null != oMainObj.g_strEditAppPath && true == oMainObj.g_strEditAppPath.EndsWith(".exe"))) {
						// app name
						strAppNameTmp = App_Edit_Name_TextBox.Text;

						// app path
						if (null == oMainObj.g_strEditAppPath) {
							// Used only when nothing was picked with Browse; otherwise the picked
							// path wins, e.g. picked D:\Nav\a.exe with typed E:\b.exe saves
							// D:\Nav\a.exe and overwrites the box with it.
							strAppPathTmp = App_Edit_Path_TextBox.Text;
						} else {
							strAppPathTmp = oMainObj.g_strEditAppPath;
						}


						// app path
						if (App_Edit_Path_TextBox.Text.Length == 0) {
							MessageBox.Show(g_strEditApp_NoAppSelected, g_strTvtGps, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						App_Edit_Path_TextBox.Text = strAppPathTmp;

						// The previous name goes first so that entry is the one changed; the list
						// is then rebuilt through oMainWindow, not the private oMainObj.
						oMainObj.EditApplicationInfoInRegistry(g_strEdit_SelectedAppName, strAppNameTmp, strAppPathTmp);
						oMainWindow.InitializeGPSAppList();
						bIsAppInfoEdited = true;

					} else if (true == App_Edit_Path_TextBox.Text.EndsWith(".EXE") || true == oMainObj.g_strEditAppPath.EndsWith(".EXE")) {
						// app name
						strAppNameTmp = App_Edit_Name_TextBox.Text;

						// app path
						if (null == oMainObj.g_strEditAppPath) {
							// Reached only for an upper-case .EXE ending; the text box test
							// short-circuits, so the picked path is not read there when it is
							// null.
							strAppPathTmp = App_Edit_Path_TextBox.Text;
						} else {
							strAppPathTmp = oMainObj.g_strEditAppPath;
						}

						// app path
						if (App_Edit_Path_TextBox.Text.Length == 0) {
							MessageBox.Show(g_strEditApp_NoAppSelected, g_strTvtGps, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						App_Edit_Path_TextBox.Text = strAppPathTmp;

						oMainObj.EditApplicationInfoInRegistry(g_strEdit_SelectedAppName, strAppNameTmp, strAppPathTmp);
						oMainWindow.InitializeGPSAppList();
						bIsAppInfoEdited = true;

					} else {
						bIsAppInfoEdited = false;
						MessageBox.Show(g_strEditApp_EnterValidPath, g_strTvtGps, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				} else if (App_Edit_Name_TextBox.Text.Length == 0) {
					bIsAppInfoEdited = false;
					MessageBox.Show(g_strEditApp_EnterAppName, g_strTvtGps, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				if (bIsAppInfoEdited == true) {
					oApp_Window.App_Edit_Button.BackColor = Color.Black;
					oApp_Window.App_Edit_Button.Enabled = true;
					Close();
				}

			} catch (Exception ex) {
				Logger.logmessage("edit_application_dialog.app_edit_ok_button_click() : " + ex.ToString());
			}
		}


		/// <summary>
		/// Gets Escape even while a text box has focus because KeyPreview is set to true.
		/// </summary>
		private void Edit_Application_Dialog_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.Escape) {
				Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Edit_Application_Dialog));
			this.App_Edit_Cancel_Button = new System.Windows.Forms.Button();
			this.App_Edit_OK_Button = new System.Windows.Forms.Button();
			this.App_Edit_Path_TextBox = new System.Windows.Forms.TextBox();
			this.App_Edit_Name_TextBox = new System.Windows.Forms.TextBox();
			this.App_Edit_Path_Button = new System.Windows.Forms.Button();
			this.App_Edit_Path_Label = new System.Windows.Forms.Label();
			this.App_Edit_Name_Label = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// App_Edit_Cancel_Button
			// 
			this.App_Edit_Cancel_Button.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.App_Edit_Cancel_Button, "App_Edit_Cancel_Button");
			this.App_Edit_Cancel_Button.ForeColor = System.Drawing.Color.White;
			this.App_Edit_Cancel_Button.Name = "App_Edit_Cancel_Button";
			this.App_Edit_Cancel_Button.UseVisualStyleBackColor = false;
			// 
			// App_Edit_OK_Button
			// 
			this.App_Edit_OK_Button.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.App_Edit_OK_Button, "App_Edit_OK_Button");
			this.App_Edit_OK_Button.ForeColor = System.Drawing.Color.White;
			this.App_Edit_OK_Button.Name = "App_Edit_OK_Button";
			this.App_Edit_OK_Button.UseVisualStyleBackColor = false;
			// 
			// App_Edit_Path_TextBox
			// 
			this.App_Edit_Path_TextBox.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.App_Edit_Path_TextBox, "App_Edit_Path_TextBox");
			this.App_Edit_Path_TextBox.Name = "App_Edit_Path_TextBox";
			// 
			// App_Edit_Name_TextBox
			// 
			this.App_Edit_Name_TextBox.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.App_Edit_Name_TextBox, "App_Edit_Name_TextBox");
			this.App_Edit_Name_TextBox.Name = "App_Edit_Name_TextBox";
			// 
			// App_Edit_Path_Button
			// 
			this.App_Edit_Path_Button.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.App_Edit_Path_Button, "App_Edit_Path_Button");
			this.App_Edit_Path_Button.ForeColor = System.Drawing.Color.White;
			this.App_Edit_Path_Button.Name = "App_Edit_Path_Button";
			this.App_Edit_Path_Button.UseVisualStyleBackColor = false;
			// 
			// App_Edit_Path_Label
			// 
			resources.ApplyResources(this.App_Edit_Path_Label, "App_Edit_Path_Label");
			this.App_Edit_Path_Label.ForeColor = System.Drawing.Color.White;
			this.App_Edit_Path_Label.Name = "App_Edit_Path_Label";
			this.App_Edit_Path_Label.Tag = "";
			// 
			// App_Edit_Name_Label
			// 
			resources.ApplyResources(this.App_Edit_Name_Label, "App_Edit_Name_Label");
			this.App_Edit_Name_Label.ForeColor = System.Drawing.Color.White;
			this.App_Edit_Name_Label.Name = "App_Edit_Name_Label";
			// 
			// Edit_Application_Dialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.App_Edit_Cancel_Button);
			this.Controls.Add(this.App_Edit_OK_Button);
			this.Controls.Add(this.App_Edit_Path_TextBox);
			this.Controls.Add(this.App_Edit_Name_TextBox);
			this.Controls.Add(this.App_Edit_Path_Button);
			this.Controls.Add(this.App_Edit_Path_Label);
			this.Controls.Add(this.App_Edit_Name_Label);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Edit_Application_Dialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Edit_Application_Dialog_KeyPress);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
