/*
 * A NumericUpDown that checks each edit of its inner text box against Minimum and Maximum. An
 * in-range value is remembered, and an out-of-range one is replaced by the remembered value with a
 * warning box. Callers set that box's text and caption through Warning and Title. The base handler
 * runs afterwards in every case.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace CustCtrl
{
    public class GPSNumericUpDown : NumericUpDown
    {
        private bool isValid = false;
        /// <summary>
        /// Last in-range value typed; stays 0 until one is seen, and while it is 0 out-of-range
        /// text is left in place without a warning.
        /// </summary>
        private int previous = 0;
        private string warning = "";
        private string title = "";

        public bool IsValid
        {
            get { return isValid; }
        }

        public string Warning
        {
            set { warning = value; }
        }

        public string Title
        {
            set { title = value; }
        }

        protected override void OnTextBoxTextChanged(System.Object source, EventArgs e)
        {
            TextBox t = (TextBox)source;

            if (t.Text != "")
            {
               int user_input=0;            
               int.TryParse(t.Text, out user_input);
               if (user_input < this.Minimum ||
                   user_input > this.Maximum)
               {
                  /* if invalid number is directly typed,
                   * nned to revert the textbox to previously set value
                   */
                  if (previous != 0)
                  {
                     t.Text = previous.ToString();
                     System.Windows.Forms.MessageBox.Show(warning, title,
                     MessageBoxButtons.OK,
                     MessageBoxIcon.Exclamation);
                  }
               } 
               else
               {
                  this.previous = user_input;
               }
            }
            base.OnTextBoxTextChanged(source, e);
        }
    }
}
