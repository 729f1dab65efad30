/*
 * Shows a black configuration form whose group box holds only an OK and a Cancel button, titled
 * from the shared Common_Strings resources. Both buttons do the same thing: they re-enable the
 * main object's Configuration_Menu and close the form, so no setting is read or stored here.
 */
using System;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;

namespace TvGpsApp {
	public class Configuration_Window : System.Windows.Forms.Form {

		#region private part

		// GENERATED PART

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox Config_GroupBox;
		private System.Windows.Forms.Button Conf_Ok_Button;
		private System.Windows.Forms.Button Conf_Cancel_Button;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configuration_Window));
			this.Config_GroupBox = new System.Windows.Forms.GroupBox();
			this.Conf_Cancel_Button = new System.Windows.Forms.Button();
			this.Conf_Ok_Button = new System.Windows.Forms.Button();
			this.Config_GroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// Config_GroupBox
			// 
			this.Config_GroupBox.Controls.Add(this.Conf_Cancel_Button);
			this.Config_GroupBox.Controls.Add(this.Conf_Ok_Button);
			resources.ApplyResources(this.Config_GroupBox, "Config_GroupBox");
			this.Config_GroupBox.ForeColor = System.Drawing.Color.White;
			this.Config_GroupBox.Name = "Config_GroupBox";
			this.Config_GroupBox.TabStop = false;
			// 
			// Conf_Cancel_Button
			// 
			this.Conf_Cancel_Button.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.Conf_Cancel_Button, "Conf_Cancel_Button");
			this.Conf_Cancel_Button.Name = "Conf_Cancel_Button";
			this.Conf_Cancel_Button.UseVisualStyleBackColor = false;
			// 
			// Conf_Ok_Button
			// 
			this.Conf_Ok_Button.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.Conf_Ok_Button, "Conf_Ok_Button");
			this.Conf_Ok_Button.Name = "Conf_Ok_Button";
			this.Conf_Ok_Button.UseVisualStyleBackColor = false;
			// 
			// Configuration_Window
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.Config_GroupBox);
			this.ForeColor = System.Drawing.Color.White;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Configuration_Window";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Config_GroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		// END

		private TvGpsApp oMainObj;
		#endregion

		/// <summary>
		/// Needs the live main object because both handlers write to its Configuration_Menu;
		/// InitializeComponent must run first since the handlers attach to buttons it creates.
		/// </summary>
		public Configuration_Window(TvGpsApp refTvApp) {
			InitializeComponent();

			// assign
			this.oMainObj = refTvApp;

			// events
			this.Conf_Ok_Button.Click += new EventHandler(Conf_Ok_Button_Click);
			this.Conf_Cancel_Button.Click += new EventHandler(Conf_Cancel_Button_Click);

			ResourceManager rm = new ResourceManager("TvGpsApp.Resx.Common_Strings", Assembly.GetExecutingAssembly());
			this.Text = rm.GetString("IDS_CONFIGURATION_MAIN_TITLE");
			rm.ReleaseAllResources();
		}

		private void Conf_Ok_Button_Click(object sender, EventArgs e)
		{
			oMainObj.Configuration_Menu.Enabled = true;
			this.Close();
		}

		private void Conf_Cancel_Button_Click(object sender, EventArgs e)
		{
			oMainObj.Configuration_Menu.Enabled = true;
			this.Close();
		}
	}
}
