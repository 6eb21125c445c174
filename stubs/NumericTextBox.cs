// Stand-in for the Gipmis.Client.Controls library's NumericTextBox: a TextBox that takes digits
// only and gives its text as an integer.
using System.Windows.Forms;

namespace Gipmis.Client.Controls
{
    public class NumericTextBox : TextBox
    {
        public int FloatCount { get; set; }

        public int Value
        {
            get
            {
                int value = 0;
                int.TryParse(Text, out value);
                return value;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }
    }
}
