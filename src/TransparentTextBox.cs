/*
 * A TextBox subclass that adds no members of its own.
 */
using System.Windows.Forms;

namespace torleVel
{
    public class TransparentTextBox : TextBox
    {
    }
}
