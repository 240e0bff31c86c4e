/*
 * Paints a label over a caller-supplied bitmap, drawing the text with a caller-supplied font and
 * brush. OnPaintBackground does nothing, so OnPaint alone fills the client area. It stretches the
 * whole LabelBackground bitmap into a client-sized rectangle, then draws Text either centred or at
 * LabelLoc. LabelBackground, InputFont and InputFontBrush must all be set before the first paint,
 * because OnPaint reads them without checks. The file also declares rbCommand, a class with only
 * an empty constructor.
 */
using System.Drawing;
using System.Windows.Forms;
namespace torleVel
{
	public class TransparentLabelPlus:Control
	{
        Rectangle _Rect;

        public Brush InputFontBrush
        {
            set { inputFontBrush = value; }
            get { return inputFontBrush; }
        }
        public Font InputFont
        {
            set { inputFont = value; }
            get { return inputFont; }
        }
        public Rectangle Rect
        {
            set { _Rect = value; }
            get { return _Rect; }
        }
        
        
		private Bitmap background;
		private Point labelLoc;
		Brush inputFontBrush;
        Font inputFont;
 
        /// <summary>
        /// Only Center picks the centred branch in OnPaint; any other value, including this default
        /// Left, draws the text at LabelLoc.
        /// </summary>
        TextAlign textAlign = TextAlign.Left;
		public TransparentLabelPlus()
		{
			
		}      
		public Bitmap LabelBackground
		{
			get
			{
				return this.background;
			}
			set
			{
				this.background = value;
			}
		}
        public Point LabelLoc
        {
            get
            {
                return this.labelLoc;
            }
            set
            {
                this.labelLoc = value;
            }
        }
        public TextAlign TextAlign
		{     
			set
			{
				this.textAlign = value;
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e) 
		{

		}
			
		protected override void OnPaint(PaintEventArgs e)
		{		
			Graphics g = e.Graphics;
            
			
            if (this.textAlign == TextAlign.Center)
            {
                SizeF LabelTextSize = e.Graphics.MeasureString(this.Text, this.InputFont);

                float x = 0;
                float y = 0;
                // Centring example: a Width of 200 and a text width of 120 give x = (200 - 120) /
                // 2 = 40. Text wider than the control keeps x at 0, so it starts at the left edge.
                if (LabelTextSize.Width < this.Width)
                    x = (this.Width - LabelTextSize.Width ) / 2;
                if (LabelTextSize.Height < this.Height)
                    y = (this.Height - LabelTextSize.Height ) / 2;

                // Here LabelLoc shifts the stretched bitmap up and left, whereas the other branch
                // uses it as the text position.
                Rectangle dest = new Rectangle(-1 * this.LabelLoc.X, -1 * this.LabelLoc.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
      
                // Now get the portion of the background image corresponding to this button
                Rectangle src = new Rectangle(0, 0, this.LabelBackground.Width, this.LabelBackground.Height);

                // Draw the background image at the specified destination using the specified portion of the image
                g.DrawImage(this.LabelBackground, dest, src, GraphicsUnit.Pixel);


                g.DrawString(this.Text, this.InputFont, this.InputFontBrush, x, y);


            }
            else
            {
                // First, compute destination rectangle for this button
                Rectangle dest = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
                // Next, compute the rectangle that holds our background image.
                Rectangle src = new Rectangle(0, 0, this.LabelBackground.Width, this.LabelBackground.Height);
                // Finally Draw the background image at the specified destination using the specified portion of the image
                g.DrawImage(this.LabelBackground, dest, src, GraphicsUnit.Pixel);

                g.DrawString(this.Text, this.InputFont, this.InputFontBrush, this.LabelLoc.X, this.LabelLoc.Y);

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
				// Hiding the control around the change and showing it again makes it repaint with
				// the new text.
				if(this.Visible)
				{
					this.Visible = false;
					base.Text = value;
					this.Visible = true;
				}
				else
				{
					base.Text = value;
				}
			}
		}
	}
	class rbCommand
	{
		public rbCommand(){}
	}
}
