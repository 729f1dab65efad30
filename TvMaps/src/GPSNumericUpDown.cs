/*
 * A NumericUpDown that checks its typed text on each non-empty change against Minimum and Maximum.
 * An out-of-range entry is put back to the last in-range value, and a warning box shows the
 * Warning text with the Title caption.
 */
using System;
using System.Windows.Forms;

namespace TvMaps
{
    public class GPSNumericUpDown : NumericUpDown
    {
        private bool isValid = false;
        /// <summary>
        /// Last in-range value typed. 0 also stands for "none yet", so until a non-zero value is
        /// accepted an out-of-range entry is neither reverted nor warned about.
        /// </summary>
        private int previous = 0;
        /// <summary>
        /// Message-box text and caption, set only through the write-only Warning and Title
        /// properties.
        /// </summary>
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

        /// <summary>
        /// Reverts out-of-range text to the last accepted value and warns. A failed parse leaves
        /// userInput at 0, which is then checked like any other value.
        /// </summary>
        protected override void OnTextBoxTextChanged(object source, EventArgs e)
        {
            TextBox sourceTextBox = (TextBox)source;

            if (sourceTextBox.Text != "")
            {
                int userInput;

                System.Int32.TryParse(sourceTextBox.Text, out userInput);

                if ((userInput < Minimum) || (userInput > Maximum))
                {
                    if (previous != 0)
                    {
                        sourceTextBox.Text = previous.ToString();

                        MessageBox.Show(warning, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    previous = userInput;
                }
            }

            base.OnTextBoxTextChanged(source, e);
        }
     }
}
