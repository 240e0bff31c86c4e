using System.Drawing;
using System.Windows.Forms;

namespace torleVel
{
	/// <summary>
	/// A settings row: its background image, the pressed image while it is held down, and its
	/// text on the left, centred vertically.
	/// </summary>
	public class RBButton : Control
	{
		private bool pressed = false;

		public Image PressedImage { get; set; }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			pressed = true;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (pressed && PressedImage != null)
				e.Graphics.DrawImage(PressedImage, 0, 0);
			Font font = Common.Instance.BookFont;
			SizeF size = e.Graphics.MeasureString(Text, font);
			Brush brush = pressed ? Common.Instance.BookBrushWhite : new SolidBrush(ForeColor);
			e.Graphics.DrawString(Text, font, brush, 8 * Common.Instance.ScreenFactor, (Height - size.Height) / 2);
			base.OnPaint(e);
		}
	}
}
