namespace TvGpsApp
{
    partial class SimLockCheck_Window
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimLockCheck_Window));
            this.Unlock_Status_Label_Value = new System.Windows.Forms.Label();
            this.UnlockStatus_Label = new System.Windows.Forms.Label();
            this.SimLockCheck_Close_Button = new System.Windows.Forms.Button();
            this.SimLockCheck_Unlock_Button = new System.Windows.Forms.Button();
            this.NumberRetries_Label = new System.Windows.Forms.Label();
            this.PIN_Label = new System.Windows.Forms.Label();
            this.PinRetriesLeft_TextBox = new System.Windows.Forms.TextBox();
            this.PIN_TextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //Unlock_Status_Label_Value
            //
            this.Unlock_Status_Label_Value.AccessibleDescription = null;
            this.Unlock_Status_Label_Value.AccessibleName = null;
            resources.ApplyResources(this.Unlock_Status_Label_Value, "Unlock_Status_Label_Value");
            this.Unlock_Status_Label_Value.Font = null;
            this.Unlock_Status_Label_Value.Name = "Unlock_Status_Label_Value";
            this.Unlock_Status_Label_Value.Tag = "";
            //
            //UnlockStatus_Label
            //
            this.UnlockStatus_Label.AccessibleDescription = null;
            this.UnlockStatus_Label.AccessibleName = null;
            resources.ApplyResources(this.UnlockStatus_Label, "UnlockStatus_Label");
            this.UnlockStatus_Label.Font = null;
            this.UnlockStatus_Label.Name = "UnlockStatus_Label";
            //
            //SimLockCheck_Close_Button
            //
            this.SimLockCheck_Close_Button.AccessibleDescription = null;
            this.SimLockCheck_Close_Button.AccessibleName = null;
            resources.ApplyResources(this.SimLockCheck_Close_Button, "SimLockCheck_Close_Button");
            this.SimLockCheck_Close_Button.BackColor = System.Drawing.Color.Black;
            this.SimLockCheck_Close_Button.BackgroundImage = null;
            this.SimLockCheck_Close_Button.Font = null;
            this.SimLockCheck_Close_Button.Name = "SimLockCheck_Close_Button";
            this.SimLockCheck_Close_Button.UseVisualStyleBackColor = false;
            //
            //SimLockCheck_Unlock_Button
            //
            this.SimLockCheck_Unlock_Button.AccessibleDescription = null;
            this.SimLockCheck_Unlock_Button.AccessibleName = null;
            resources.ApplyResources(this.SimLockCheck_Unlock_Button, "SimLockCheck_Unlock_Button");
            this.SimLockCheck_Unlock_Button.BackColor = System.Drawing.Color.Black;
            this.SimLockCheck_Unlock_Button.BackgroundImage = null;
            this.SimLockCheck_Unlock_Button.Font = null;
            this.SimLockCheck_Unlock_Button.Name = "SimLockCheck_Unlock_Button";
            this.SimLockCheck_Unlock_Button.UseVisualStyleBackColor = false;
            //
            //NumberRetries_Label
            //
            this.NumberRetries_Label.AccessibleDescription = null;
            this.NumberRetries_Label.AccessibleName = null;
            resources.ApplyResources(this.NumberRetries_Label, "NumberRetries_Label");
            this.NumberRetries_Label.Font = null;
            this.NumberRetries_Label.Name = "NumberRetries_Label";
            //
            //PIN_Label
            //
            this.PIN_Label.AccessibleDescription = null;
            this.PIN_Label.AccessibleName = null;
            resources.ApplyResources(this.PIN_Label, "PIN_Label");
            this.PIN_Label.Font = null;
            this.PIN_Label.Name = "PIN_Label";
            //
            //PinRetriesLeft_TextBox
            //
            this.PinRetriesLeft_TextBox.AccessibleDescription = null;
            this.PinRetriesLeft_TextBox.AccessibleName = null;
            resources.ApplyResources(this.PinRetriesLeft_TextBox, "PinRetriesLeft_TextBox");
            this.PinRetriesLeft_TextBox.BackColor = System.Drawing.Color.Black;
            this.PinRetriesLeft_TextBox.BackgroundImage = null;
            this.PinRetriesLeft_TextBox.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.PinRetriesLeft_TextBox.ForeColor = System.Drawing.Color.White;
            this.PinRetriesLeft_TextBox.HideSelection = false;
            this.PinRetriesLeft_TextBox.Name = "PinRetriesLeft_TextBox";
            this.PinRetriesLeft_TextBox.ReadOnly = true;
            this.PinRetriesLeft_TextBox.ShortcutsEnabled = false;
            this.PinRetriesLeft_TextBox.TabStop = false;
            //
            //PIN_TextBox
            //
            this.PIN_TextBox.AccessibleDescription = null;
            this.PIN_TextBox.AccessibleName = null;
            resources.ApplyResources(this.PIN_TextBox, "PIN_TextBox");
            this.PIN_TextBox.BackgroundImage = null;
            this.PIN_TextBox.Font = null;
            this.PIN_TextBox.Name = "PIN_TextBox";
            //
            //label1
            //
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            //
            //SimLockCheck_Window
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.BackgroundImage = null;
            this.ControlBox = false;
            this.Controls.Add(this.Unlock_Status_Label_Value);
            this.Controls.Add(this.UnlockStatus_Label);
            this.Controls.Add(this.SimLockCheck_Close_Button);
            this.Controls.Add(this.SimLockCheck_Unlock_Button);
            this.Controls.Add(this.NumberRetries_Label);
            this.Controls.Add(this.PIN_Label);
            this.Controls.Add(this.PinRetriesLeft_TextBox);
            this.Controls.Add(this.PIN_TextBox);
            this.Controls.Add(this.label1);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = null;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SimLockCheck_Window";
            this.ShowInTaskbar = false;
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SimLockCheck_Window_KeyPress);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
