/*
 * Paints a WinForms control that skips its own background fill: each paint stretches a
 * caller-supplied bitmap over the whole client area, then draws the control text on it with a
 * caller-supplied font and brush. LabelBackground, InputFont and InputFontBrush must be set before
 * the first paint. Setting Text while the control is visible hides and reshows it around the
 * change.
 */
using System.Windows.Forms;
using System.Drawing;

namespace torleVel
{
    public enum Align { Left, Center };
    public enum TextAlign { Left, Center };
    public class TransparentLabelNoBG : Control
    {
        private Rectangle _Rect;
        private Bitmap background;
        private Point labelLoc;
        private Brush _InputFontBrush;
        private Font _InputFont;


        public Brush InputFontBrush
        {
            get { return _InputFontBrush; }
            set { _InputFontBrush = value; }
        }

        public Font InputFont
        {
            get { return _InputFont; }
            set { _InputFont = value; }
        }

        public Rectangle Rect
        {
            get
            {
                return _Rect;
            }
            set
            {
                _Rect = value;
            }
        }

        private TextAlign textAlign = TextAlign.Left;


        public TransparentLabelNoBG()
        {
        }

        public Bitmap LabelBackground
        {
            get { return background; }
            set { background = value; }
        }

        public Point LabelLoc
        {
            get { return labelLoc; }
            set { labelLoc = value; }
        }

        public TextAlign TextAlign
        {
            set { textAlign = value; }
        }

        /// <summary>
        /// Left empty so no background fill runs before OnPaint covers the client area with the
        /// bitmap.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            {
                Rectangle destRect = new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height);
                // The whole bitmap maps onto the whole client area, so a 50x20 bitmap on a 200x40
                // control is scaled 4x across and 2x down.
                Rectangle srcRect = new Rectangle(
                 0, 0, background.Width, background.Height);

                g.DrawImage(background, destRect, srcRect, GraphicsUnit.Pixel);

                // LabelLoc is relative to the control's top-left corner.
                g.DrawString(Text, InputFont, InputFontBrush, LabelLoc.X, LabelLoc.Y);
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // A hidden control is only given the new text and stays hidden.
                if (Visible)
                {
                    Visible = false;
                    base.Text = value;
                    Visible = true;
                }
                else
                {
                    base.Text = value;
                }
            }
        }
    }
}
