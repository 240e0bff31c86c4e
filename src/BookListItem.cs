/*
 * Holds one list row's data (id, title, sub-item count, type, parent id), its screen rectangle and
 * an active flag, and paints that row onto a Graphics. The constructor takes its scale factor and
 * a default rectangle from Common.Instance. DoPaint positions every mark relative to Rect, so Rect
 * must hold the row's position before it is called. IsActive decides which brush and pen DoPaint
 * uses.
 */
using System;
using System.Drawing;

namespace torleVel
{
    public class BookListItem
    {
        private bool isActive;
        private int _ID;
        private int _SubItemCount;
        private int _ParentID;
        /// <summary>
        /// Row bounds in the target Graphics' coordinates; DoPaint reads Left, Top, Width and
        /// Height from it.
        /// </summary>
        private Rectangle rect;
        /// <summary>
        /// Multiplies every pixel offset in DoPaint; with factor 2 the 8-pixel left indent becomes
        /// 16.
        /// </summary>
        private int screenFactor;
        public System.Drawing.Rectangle Rect
        {
            get { return rect; }
            set { rect = value; }
        }

        public int ScreenFactor
        {
            get { return screenFactor; }
            set { screenFactor = value; }
        }

        private string _Type = "";
        private string _Title = "";
  

        public BookListItem(int id, string title, int subItemCount, string type, int parentID)
        {
            Title = title;
            ID = id;
            SubItemCount = subItemCount;
            Type = type;
            ParentID = parentID;
            ScreenFactor = Common.Instance.ScreenFactor;
            // The default spans the full bkRect width and its height minus the footer, at the
            // origin, which is larger than one row until a caller replaces it.
            Rect = new Rectangle(0, 0, Common.Instance.bkRect.Width, Common.Instance.bkRect.Height - Common.Instance.FooterHeight);

        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                this.isActive = value;
            }
        }

        public string Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this._Type = value;
            }
        }

        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                this._Title = value;
            }
        }

        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

        public int SubItemCount
        {
            get
            {
                return this._SubItemCount;
            }
            set
            {
                this._SubItemCount = value;
            }
        }

        public int ParentID
        {
            get
            {
                return this._ParentID;
            }
            set
            {
                this._ParentID = value;
            }
        }



        /// <summary>
        /// Draws the title, a chapter-count line under it, a right-pointing chevron centred
        /// vertically, and a separator along the row's top edge.
        /// </summary>
        public void DoPaint(Graphics g)
        {
            Brush brush;
            Pen pen;
            if (!IsActive)
            { brush = Common.Instance.FontBrush;  pen = Common.Instance.Pen2; }
            else {brush = Common.Instance.BookBrushWhite; pen = Common.Instance.HighTextPenWhite; }
            
            // Text width is Rect.Width minus 10 minus 16 per factor step; a 480-wide row at factor
            // 2 allows 480 - 10 - 32 = 438 pixels.
            String txt = Common.Instance.TruncateOneLine(g, Title, Common.Instance.BookFont,
                (Rect.Width - 10 - 16 * ScreenFactor));
            // The title's measured height places the second line directly below the title,
            // whatever the font size.
            System.Drawing.Size stringSize1 = g.MeasureString(txt, Common.Instance.BookFont).ToSize();


            g.DrawString(txt, Common.Instance.BookFont, brush,
                Rect.Left + 8 * ScreenFactor, Rect.Top + 3 * ScreenFactor);

            // A count of 12 gives "12 chapters", drawn at Rect.Top + title height + 4 *
            // ScreenFactor.
            txt = Common.Instance.TruncateOneLine(g, SubItemCount + " chapters",
            Common.Instance.SubFont, (Rect.Width - 10 - 16 * ScreenFactor));

            g.DrawString(txt, Common.Instance.SubFont, brush,
            (Rect.Left + 8 * ScreenFactor),
            (Rect.Top + stringSize1.Height + 4 * ScreenFactor));

            // For Left 0, Width 480 and factor 2 the chevron's open end is at x 456 and its tip at
            // 464, with arms 8 pixels above and below the row's mid-height.
            int right_pos = Rect.Left + Rect.Width - 12 * ScreenFactor;
            int right_point = right_pos + 4 * ScreenFactor;
            int item_mid = Rect.Top + Rect.Height / 2;
            int item_mid_lt = item_mid - 4 * ScreenFactor;
            int item_mid_lb = item_mid + 4 * ScreenFactor;

            g.DrawLines(pen, new Point[] {
            new Point(right_pos, item_mid_lt),
            new Point(right_point, item_mid),
            new Point(right_pos, item_mid_lb)});

            // The separator runs from x 0 to Rect.Width on the row's top edge, and the using block
            // disposes its pen.
            using (Pen separator = new Pen(Color.FromArgb(168, 171, 173)))
                g.DrawLine(separator, 0,
                                Rect.Top, Rect.Width, Rect.Top);

        }
    }
}
