using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TvGpsApp
{
  public partial class OptionDialog : System.Windows.Forms.Form 
	{	
		#region Designer Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lb_interval;
        private System.Windows.Forms.Label lb_speed;
		private System.Windows.Forms.CheckBox chk_autotracking;
        private CustCtrl.GPSNumericUpDown ud_interval;
		private System.Windows.Forms.ComboBox cb_speed;
		private System.Windows.Forms.Button bt_details;
		private System.Windows.Forms.Button bt_ok;
		private System.Windows.Forms.Button bt_cancel;

        private System.Windows.Forms.Label lb_sec;
        private System.Windows.Forms.CheckBox checkShowWarning;
        private System.Windows.Forms.CheckBox checkBoxDownloadXtraData;
        #endregion
        
        #region Designer Generated Code

        #region dispose form
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionDialog));
            this.lb_interval = new System.Windows.Forms.Label();
            this.lb_speed = new System.Windows.Forms.Label();
            this.chk_autotracking = new System.Windows.Forms.CheckBox();
            this.cb_speed = new System.Windows.Forms.ComboBox();
            this.bt_details = new System.Windows.Forms.Button();
            this.bt_ok = new System.Windows.Forms.Button();
            this.bt_cancel = new System.Windows.Forms.Button();
            this.lb_sec = new System.Windows.Forms.Label();
            this.checkShowWarning = new System.Windows.Forms.CheckBox();
            this.checkBoxDownloadXtraData = new System.Windows.Forms.CheckBox();
            this.ud_interval = new CustCtrl.GPSNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.ud_interval)).BeginInit();
            this.SuspendLayout();
            // 
            // lb_interval
            // 
            resources.ApplyResources(this.lb_interval, "lb_interval");
            this.lb_interval.Name = "lb_interval";
            // 
            // lb_speed
            // 
            resources.ApplyResources(this.lb_speed, "lb_speed");
            this.lb_speed.Name = "lb_speed";
            // 
            // chk_autotracking
            // 
            resources.ApplyResources(this.chk_autotracking, "chk_autotracking");
            this.chk_autotracking.Name = "chk_autotracking";
            this.chk_autotracking.UseVisualStyleBackColor = true;
            // 
            // cb_speed
            // 
            this.cb_speed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_speed.FormattingEnabled = true;
            this.cb_speed.Items.AddRange(new object[] {
            resources.GetString("cb_speed.Items"),
            resources.GetString("cb_speed.Items1"),
            resources.GetString("cb_speed.Items2")});
            resources.ApplyResources(this.cb_speed, "cb_speed");
            this.cb_speed.Name = "cb_speed";
            // 
            // bt_details
            // 
            resources.ApplyResources(this.bt_details, "bt_details");
            this.bt_details.Name = "bt_details";
            this.bt_details.UseVisualStyleBackColor = true;
            this.bt_details.Click += new System.EventHandler(this.bt_details_Click);
            // 
            // bt_ok
            // 
            resources.ApplyResources(this.bt_ok, "bt_ok");
            this.bt_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bt_ok.Name = "bt_ok";
            this.bt_ok.UseVisualStyleBackColor = true;
            this.bt_ok.Click += new System.EventHandler(this.bt_ok_Click);
            // 
            // bt_cancel
            // 
            resources.ApplyResources(this.bt_cancel, "bt_cancel");
            this.bt_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_cancel.Name = "bt_cancel";
            this.bt_cancel.UseVisualStyleBackColor = true;
            this.bt_cancel.Click += new System.EventHandler(this.bt_cancel_Click);
            // 
            // lb_sec
            // 
            resources.ApplyResources(this.lb_sec, "lb_sec");
            this.lb_sec.Name = "lb_sec";
            // 
            // checkShowWarning
            // 
            resources.ApplyResources(this.checkShowWarning, "checkShowWarning");
            this.checkShowWarning.Name = "checkShowWarning";
            this.checkShowWarning.UseVisualStyleBackColor = true;
            // 
            // checkBoxDownloadXtraData
            // 
            resources.ApplyResources(this.checkBoxDownloadXtraData, "checkBoxDownloadXtraData");
            this.checkBoxDownloadXtraData.Name = "checkBoxDownloadXtraData";
            this.checkBoxDownloadXtraData.UseVisualStyleBackColor = true;
            this.checkBoxDownloadXtraData.CheckedChanged += new System.EventHandler(this.checkBoxDownloadXtraData_CheckedChanged);
            // 
            // ud_interval
            // 
            resources.ApplyResources(this.ud_interval, "ud_interval");
            this.ud_interval.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.ud_interval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ud_interval.Name = "ud_interval";
            this.ud_interval.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // OptionDialog
            // 
            this.AcceptButton = this.bt_ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.bt_cancel;
            this.Controls.Add(this.checkBoxDownloadXtraData);
            this.Controls.Add(this.checkShowWarning);
            this.Controls.Add(this.lb_sec);
            this.Controls.Add(this.bt_cancel);
            this.Controls.Add(this.bt_ok);
            this.Controls.Add(this.bt_details);
            this.Controls.Add(this.cb_speed);
            this.Controls.Add(this.ud_interval);
            this.Controls.Add(this.chk_autotracking);
            this.Controls.Add(this.lb_speed);
            this.Controls.Add(this.lb_interval);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OptionDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ud_interval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
	}
}
