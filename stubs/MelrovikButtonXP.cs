// Stand-in for the Melrovik.Client.Controls library's ButtonXP: the same skinned button under a
// second name, so it derives from the Gipmis stand-in.
namespace Melrovik.Client.Controls
{
    public class ButtonXP : Gipmis.Client.Controls.ButtonXP
    {
    }
}
