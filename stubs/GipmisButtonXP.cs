// Stand-in for the Gipmis.Client.Controls library's ButtonXP, a skinned button that cannot be had
// here: a plain Button with the members the forms set.
using System.Windows.Forms;

namespace Gipmis.Client.Controls
{
    public class ButtonXP : Button
    {
        public enum Schemes
        {
            Blue = 0,
        }

        public bool DefaultScheme { get; set; }

        public string Hint { get; set; }

        public Schemes Scheme { get; set; }
    }
}
