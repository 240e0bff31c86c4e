using System.Drawing;

namespace torleVel
{
	/// <summary>
	/// Measures a text in the font RBTextBox draws it with, wrapped to the rectangle's width
	/// (or on one line when singleLine is set).
	/// </summary>
	public static class RBMeasureString
	{
		static Font textFont = new Font("Arial", 9, FontStyle.Regular);

		public static Size MeasureString(Graphics g, string text, Rectangle rect, bool singleLine)
		{
			return Size.Ceiling(g.MeasureString(text, textFont, singleLine ? int.MaxValue : rect.Width));
		}
	}
}
