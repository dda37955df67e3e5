// Stand-in for the outside control External.controls.PictureBoxExtended: FormDiffEpub uses only the
// members of a plain PictureBox.
using System.Windows.Forms;

namespace External.controls
{
    public class PictureBoxExtended : PictureBox
    {
    }
}
