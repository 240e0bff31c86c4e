/*
 * A list control deriving from BookScrollList whose constructor and paint overrides only defer to
 * the base class, adding no behaviour.
 */
using System.Windows.Forms;

namespace torleVel
{
    public class BooksListBox:BookScrollList
    {
        public BooksListBox()
        {
            
            
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        } 
    }
}
