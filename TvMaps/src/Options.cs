/*
 * Options dialog for map style, refresh interval and navigation mode. The caller fills the public
 * fields, Load copies them into the controls, and OK writes the edited values back and closes with
 * DialogResult.OK. Localized strings are loaded in the constructor and passed to the refresh-time
 * spinner. Two hotkeys are registered each time the dialog gains focus and unregistered each time
 * it loses focus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;

namespace TvMaps
{
	/// <summary>
	/// This Class define the Option Dialog box components
	/// </summary>
	public class Options : System.Windows.Forms.Form
	{
        [DllImport("user32")]
        private extern static IntPtr RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, Keys vk);
        [DllImport("user32")]
        private extern static IntPtr UnregisterHotKey(IntPtr hWnd, int id);

        private System.Windows.Forms.GroupBox gb_mapstyle;
        private System.Windows.Forms.RadioButton rbtnMSVrtualEarth;
        private System.Windows.Forms.RadioButton rbtnGoogleMaps;
        private System.Windows.Forms.Label lb_refreshtime;
        private System.Windows.Forms.Label lb_sec;
        /// <summary>
        /// Holds the refresh interval in whole seconds. InitializeComponent limits it to 1–300,
        /// with 5 as the default.
        /// </summary>
        private GPSNumericUpDown nudRefreshTime;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chk_isnavigate;

        /// <summary>
        /// Disable Google Maps setting in this release
        /// </summary>
        private bool m_RemoveMapsTypeSetting = true;

        private string g_strRefreshIntvWarning = "";
        private string g_strZalneria = "";

        /// <summary>
        /// These public fields pass values in and out of the dialog. Only the exact string "Google
        /// Maps" selects that style; any other value, including "", selects the other button.
        /// </summary>
        public string mapStyle = "";
        /// <summary>
        /// Stored in milliseconds, while the spinner shows seconds. The default of 3000 is shown as
        /// 3.
        /// </summary>
        public int interval = 3000;
        public bool isNavigationMode = false;

		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the Options class.
        /// </summary>
		public Options()
		{
			InitializeComponent();

            // The resource strings must be loaded before InitializeGUIStrings copies them into the
            // spinner.
            InitializeMainWndResourceStrings();
            InitializeGUIStrings();

            if (m_RemoveMapsTypeSetting)
            {
                gb_mapstyle.Visible = false;
                // The form shrinks by the group's height, so every control below the group is
                // moved up by the same amount to stay in view.
                this.Height -= gb_mapstyle.Height;
                lb_refreshtime.Location = new Point(lb_refreshtime.Location.X, lb_refreshtime.Location.Y - gb_mapstyle.Height);
                nudRefreshTime.Location = new Point(nudRefreshTime.Location.X, nudRefreshTime.Location.Y - gb_mapstyle.Height);
                lb_sec.Location = new Point(lb_sec.Location.X, lb_sec.Location.Y - gb_mapstyle.Height);
                chk_isnavigate.Location = new Point(chk_isnavigate.Location.X, chk_isnavigate.Location.Y - gb_mapstyle.Height);
                // Load runs after the constructor and picks a radio button again from mapStyle.
                rbtnMSVrtualEarth.Checked = true;
            }
		}

        /// <summary>
        /// Loads the localized strings from the resources.
        /// </summary>
        private void InitializeMainWndResourceStrings()
        {
            ResourceManager tempMngr = null;
            try
            {
                tempMngr = new ResourceManager("TvMaps.Resx.Options", System.Reflection.Assembly.GetExecutingAssembly());
            
                g_strRefreshIntvWarning = tempMngr.GetString("IDS_REFRESHINTERVALWARNING");
                g_strZalneria = tempMngr.GetString("IDS_TITLE_ZALNERIA_MAP");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies the localized strings to the controls.
        /// </summary>
        private void InitializeGUIStrings()
        {
            nudRefreshTime.Title = g_strZalneria;
            nudRefreshTime.Warning = g_strRefreshIntvWarning;
        }

        private void Options_Activated(object sender, System.EventArgs e)
        {
            // Ids 109 and 110 bind the period and comma keys with no modifiers to this window. The
            // same ids must be passed when unregistering.
            RegisterHotKey(Handle, 109, 0, Keys.OemPeriod);
            RegisterHotKey(Handle, 110, 0, Keys.Oemcomma);
        }

        private void Options_Deactivate(object sender, System.EventArgs e)
        {
            // Because Activated registers these again, freeing them here ties the hotkeys to the
            // time the dialog has focus.
            UnregisterHotKey(Handle, 109);
            UnregisterHotKey(Handle, 110);
        }

        private void Options_Load(object sender, System.EventArgs e)
        {
            if (mapStyle == "Google Maps")
                rbtnGoogleMaps.Checked = true;
            else
                rbtnMSVrtualEarth.Checked = true;

            if (isNavigationMode)
                chk_isnavigate.Checked = true;
            else
                chk_isnavigate.Checked = false;

            // Integer division drops any fraction: 3500 ms becomes 3 seconds.
            nudRefreshTime.Value = interval / 1000;
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (rbtnGoogleMaps.Checked)
                    mapStyle = "Google Maps";
                else
                    mapStyle = "MS Virtual Earth";

                isNavigationMode = chk_isnavigate.Checked;
                // The decimal is cast to int before it is multiplied, so 5 seconds becomes 5000
                // ms.
                interval = (int)nudRefreshTime.Value * 1000;

                // If anything above throws, this line is skipped and the dialog stays open. Cancel
                // closes through the DialogResult set on its button.
                DialogResult = DialogResult.OK;
            }
            catch(Exception)
            {
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
            this.gb_mapstyle = new System.Windows.Forms.GroupBox();
            this.rbtnMSVrtualEarth = new System.Windows.Forms.RadioButton();
            this.rbtnGoogleMaps = new System.Windows.Forms.RadioButton();
            this.lb_refreshtime = new System.Windows.Forms.Label();
            this.lb_sec = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chk_isnavigate = new System.Windows.Forms.CheckBox();
            this.nudRefreshTime = new GPSNumericUpDown();
            this.gb_mapstyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRefreshTime)).BeginInit();
            this.SuspendLayout();
            // 
            // gb_mapstyle
            // 
            this.gb_mapstyle.AccessibleDescription = null;
            this.gb_mapstyle.AccessibleName = null;
            resources.ApplyResources(this.gb_mapstyle, "gb_mapstyle");
            this.gb_mapstyle.BackgroundImage = null;
            this.gb_mapstyle.Controls.Add(this.rbtnMSVrtualEarth);
            this.gb_mapstyle.Controls.Add(this.rbtnGoogleMaps);
            this.gb_mapstyle.Font = null;
            this.gb_mapstyle.Name = "gb_mapstyle";
            this.gb_mapstyle.TabStop = false;
            // 
            // rbtnMSVrtualEarth
            // 
            this.rbtnMSVrtualEarth.AccessibleDescription = null;
            this.rbtnMSVrtualEarth.AccessibleName = null;
            resources.ApplyResources(this.rbtnMSVrtualEarth, "rbtnMSVrtualEarth");
            this.rbtnMSVrtualEarth.BackgroundImage = null;
            this.rbtnMSVrtualEarth.Font = null;
            this.rbtnMSVrtualEarth.Name = "rbtnMSVrtualEarth";
            this.rbtnMSVrtualEarth.UseVisualStyleBackColor = true;
            // 
            // rbtnGoogleMaps
            // 
            this.rbtnGoogleMaps.AccessibleDescription = null;
            this.rbtnGoogleMaps.AccessibleName = null;
            resources.ApplyResources(this.rbtnGoogleMaps, "rbtnGoogleMaps");
            this.rbtnGoogleMaps.BackgroundImage = null;
            this.rbtnGoogleMaps.Checked = true;
            this.rbtnGoogleMaps.Font = null;
            this.rbtnGoogleMaps.Name = "rbtnGoogleMaps";
            this.rbtnGoogleMaps.TabStop = true;
            this.rbtnGoogleMaps.UseVisualStyleBackColor = true;
            // 
            // lb_refreshtime
            // 
            this.lb_refreshtime.AccessibleDescription = null;
            this.lb_refreshtime.AccessibleName = null;
            resources.ApplyResources(this.lb_refreshtime, "lb_refreshtime");
            this.lb_refreshtime.Font = null;
            this.lb_refreshtime.Name = "lb_refreshtime";
            // 
            // lb_sec
            // 
            this.lb_sec.AccessibleDescription = null;
            this.lb_sec.AccessibleName = null;
            resources.ApplyResources(this.lb_sec, "lb_sec");
            this.lb_sec.Font = null;
            this.lb_sec.Name = "lb_sec";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackgroundImage = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // chk_isnavigate
            // 
            this.chk_isnavigate.AccessibleDescription = null;
            this.chk_isnavigate.AccessibleName = null;
            resources.ApplyResources(this.chk_isnavigate, "chk_isnavigate");
            this.chk_isnavigate.BackgroundImage = null;
            this.chk_isnavigate.Font = null;
            this.chk_isnavigate.Name = "chk_isnavigate";
            this.chk_isnavigate.UseVisualStyleBackColor = true;
            // 
            // nudRefreshTime
            // 
            this.nudRefreshTime.AccessibleDescription = null;
            this.nudRefreshTime.AccessibleName = null;
            resources.ApplyResources(this.nudRefreshTime, "nudRefreshTime");
            this.nudRefreshTime.CausesValidation = false;
            this.nudRefreshTime.Font = null;
            this.nudRefreshTime.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
            this.nudRefreshTime.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudRefreshTime.Name = "nudRefreshTime";
            this.nudRefreshTime.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // Options
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.chk_isnavigate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lb_sec);
            this.Controls.Add(this.nudRefreshTime);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gb_mapstyle);
            this.Controls.Add(this.lb_refreshtime);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Deactivate += new System.EventHandler(this.Options_Deactivate);
            this.Load += new System.EventHandler(this.Options_Load);
            this.Activated += new System.EventHandler(this.Options_Activated);
            this.gb_mapstyle.ResumeLayout(false);
            this.gb_mapstyle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRefreshTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
