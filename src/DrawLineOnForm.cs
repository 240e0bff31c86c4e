using System.Drawing;
using System.Windows.Forms;

namespace torleVel
{
	/// <summary>
	/// A separator: LinePen's line along the top of Rect, drawn through bmpLineBackground.
	/// </summary>
	public class DrawLineOnForm : Control
	{
		public Pen LinePen { get; set; }
		public Rectangle Rect { get; set; }
		public Bitmap bmpLineBackground { get; set; }

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (Graphics g = Graphics.FromImage(bmpLineBackground))
			{
				g.Clear(Common.Instance.BackColor);
				g.DrawLine(LinePen, Rect.Left, Rect.Top, Rect.Right, Rect.Top);
			}
			e.Graphics.DrawImage(bmpLineBackground, 0, 0);
			base.OnPaint(e);
		}
	}
}
