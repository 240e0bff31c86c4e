/*
 * Paints single rows and labels onto white bitmaps and inspects their pixels, counting a pixel as
 * ink when its red channel is below 100. One test checks that a long book title stops short of the
 * arrow column, the other that a centred label draws its text near its own middle.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using torleVel;
using Xunit;

namespace rbBible.Tests
{
    /// <summary>What the owner-drawn rows and labels put on the screen.</summary>
    public class PaintTests
    {
        static bool Dark(Bitmap bmp, int x, int y) { return bmp.GetPixel(x, y).R < 100; }

        [Fact]
        public void BookRow_CutsALongTitleShortOfTheArrow()
        {
            // Twelve repeats of "Wide title " are far wider than 480 pixels, so the title must be
            // truncated.
            BookListItem row = new BookListItem(1, string.Concat(Enumerable.Repeat("Wide title ", 12)), 50, "book", 0);
            row.Rect = new Rectangle(0, 0, 480, 70);
            using (Bitmap bmp = new Bitmap(480, 70))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                row.DoPaint(g);
                int arrowLeft = 480 - 12 * row.ScreenFactor;
                Assert.Contains(Enumerable.Range(0, 200), x => Dark(bmp, x, 14));
                // Scans y 1 to 20 from one column left of where the arrow starts to the right
                // edge; the arrow itself is centred at y 35, so any ink here would come from the
                // title.
                Assert.DoesNotContain(Enumerable.Range(arrowLeft - 1, 481 - arrowLeft).SelectMany(x => Enumerable.Range(1, 20).Select(y => new Point(x, y))), p => Dark(bmp, p.X, p.Y));
            }
        }

        [Fact]
        public void CentredLabel_DrawsItsTextInsideItself()
        {
            TransparentLabelPlus label = new TransparentLabelPlus();
            label.InputFont = Common.Instance.InputFont;
            label.InputFontBrush = Brushes.Black;
            label.Size = new Size(440, 44);
            label.LabelLoc = new Point(20, 300);
            label.LabelBackground = new Bitmap(440, 44);
            label.TextAlign = torleVel.TextAlign.Center;
            label.Text = "15";
            using (Bitmap bmp = new Bitmap(440, 44))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // OnPaint is protected, so it is called by reflection with the bitmap's Graphics.
                typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(label, new object[] { new PaintEventArgs(g, label.ClientRectangle) });
                Point[] ink = Enumerable.Range(0, 440).SelectMany(x => Enumerable.Range(0, 44).Select(y => new Point(x, y))).Where(p => Dark(bmp, p.X, p.Y)).ToArray();
                Assert.NotEmpty(ink);
                // Leftmost ink between 180 and 220 puts "15" around the middle of 440 pixels, not
                // shifted by LabelLoc's x of 20.
                Assert.InRange(ink.Min(p => p.X), 180, 220);
            }
        }
    }
}
