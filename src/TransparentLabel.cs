using System.Drawing;
using System.Windows.Forms;

namespace torleVel
{
	public class TransparentLabel:Control
	{
		private Bitmap background;
		
		private Point labelLoc;
		private Align textAlign = Align.Left;
		public TransparentLabel()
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

		public Align TextAlign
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
            Font font = new Font("Arial", 12, FontStyle.Regular);
            SolidBrush textBrush = new SolidBrush(Color.FromArgb(236, 235, 232));
			
            if (this.textAlign == Align.Center)
            {
                SizeF LabelTextSize = e.Graphics.MeasureString(this.Text, font);

                float x = 0;
                float y = 0;

                if (LabelTextSize.Width < this.Width)
                    x = (this.Width - LabelTextSize.Width) / 2;
                if (LabelTextSize.Height < this.Height)
                    y = (this.Height - LabelTextSize.Height) / 2;

                Rectangle dest = new Rectangle(-1 * this.LabelLoc.X, -1 * this.LabelLoc.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
                // Now get the portion of the background image corresponding to this button
                Rectangle src = new Rectangle(0, 0, this.LabelBackground.Width, this.LabelBackground.Height);
                // Draw the background image at the specified destination using the specified portion of the image
                g.DrawImage(this.LabelBackground, dest, src, GraphicsUnit.Pixel);
                g.DrawString(this.Text, font, textBrush, x + 16, y + 18);
            }
            else
            {
                // First, compute destination rectangle for this button, in Form's coordinates

                Rectangle dest = new Rectangle(-1 * this.LabelLoc.X, -1 * this.LabelLoc.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
                // Next, compute the rectangle that holds our background image.
                Rectangle src = new Rectangle(0, 0, this.LabelBackground.Width, this.LabelBackground.Height);
           
               
                // Finally Draw the background image at the specified destination using the specified portion of the image
                g.DrawImage(this.LabelBackground, dest, src, GraphicsUnit.Pixel);
                g.DrawString(this.Text, font, textBrush, 16, 18);

            }                
			font.Dispose();
			textBrush.Dispose();
			base.OnPaint(e);
		}
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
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
}
