/*
 * Subclasses the scrolling text control without changing its drawing: painting defers to the base
 * back-buffer paint, and background erasing stays suppressed. Each instance reads the primary
 * screen's size into fields.
 */
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;

namespace torleVel
{
    /// <summary>
    /// Text list box built on the scrolling text control.
    /// Includes finger-swipe scrolling.
    /// </summary>
    public class TextListBox : RBTextBox
    {
        #region Public Properties
        const int FONT_SIZE = 10;

        const int DRAW_OFFSET = 5;
        
        int screenX = Screen.PrimaryScreen.Bounds.Width;
        int screenY = Screen.PrimaryScreen.Bounds.Height;
        #endregion


        public TextListBox()
        {

            
        }

        

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e) {}

        
    }
}
