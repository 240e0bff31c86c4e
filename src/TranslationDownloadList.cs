/*
 * Shows BookDownload rows in a user control, painting the visible ones into an off-screen bitmap
 * that is then copied to the screen, and lets a tap select a row. Callers fill the list through
 * AddItem; OnPaint calls DrawItems, which gives each visible item its rectangle and asks it to
 * paint itself. OnMouseUp finds the tapped row by its Y position, marks it active, stores it and
 * its Code, raises SelectedIndexChanged and invalidates. The following OnPaint then hands the
 * selected item once to rbBible.BookDownloadSelectEvt_Clicked, with ItemClicked recording that
 * this has been done. Row positions everywhere are offset by scrollPosition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace torleVel
{
    [DesignTimeVisible(true)]
    public class TranslationDownloadList : System.Windows.Forms.UserControl
    {
        public TranslationDownloadList()
        {
            // Both start at -1 before anything is chosen; SelectedIndex later holds the chosen
            // item's Code as text.
            SelectedLine = -1;
            SelectedIndex = "-1";
            // ListItemHeight drives drawing and hit testing, while the separate ItemHeight field
            // drives the list height calculations.
            this.ListItemHeight = Common.Instance.BookItemHeight;

            this.ListItems = new List<BookDownload>();

            // Field initialisers run before this body, so FooterHeight here is this class's 70,
            // not the 60 held by Common; the back buffer is made the same size as Rect.
            this.Rect = new Rectangle(0, 0, Common.Instance.bkRect.Width, Common.Instance.bkRect.Height - FooterHeight);
            this.bmpBackBuffer = new Bitmap(this.Rect.Width, this.Rect.Height);
            this.brushScrollPosition = new SolidBrush(Color.Gray);
            this.scrollPosition = 0;
            this.totalListHeight = 0;
            this.kineticScrollAnimation = new Timer();
            // Vertical DPI is read once from a Graphics created for this control.
            using (System.Drawing.Graphics g = this.CreateGraphics())
            {
                this.dpiY = g.DpiY;
            }
            // APP_PATH becomes the directory part of the executing assembly's CodeBase.
            this.APP_PATH = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
        }

        #region properties
        public string APP_PATH
        {
            get { return appPath; }
            set { appPath = value; }
        }
        #endregion

        #region private
        private const int SCROLL_WIDTH = 20;
        private bool ItemClicked = false;
        private bool isAnimating = false;
        private List<BookDownload> ListItems;
        private const int TitleHeight = 30;
        public int HeaderHeight = 80;
        public int FooterHeight = 70;
        public int parentBaseHeight = 400;
        private bool mouseIsDown = false;
        private int itemCount = 0;

        public int TotalHeight = 0;

        public int ScrollTop { get; set; } = 0;

        public int ListItemHeight { get; set; }

        public int ItemHeight = 70;

        public int LineHeight = 1;

        public int screenHeight = 300;

        public int ScreenFactor { get; set; } = 0;

        public Brush HighBrush { get; set; }

        public Brush GrayBrush { get; set; }

        public Brush BookHighlightBrushTop { get; set; }

        public Brush BookHighlightBrushBottom { get; set; }
        #endregion

        #region events
        public int SelectedLine { get; set; }

        private Bitmap bmpBackBuffer;
        private Brush brushScrollPosition;
        private float kineticScrollRate;
        private Point lastMousePosition;
        private const float scrollDecelerationRate = 1.2f; // Larger numbers slow it faster
        private const float scrollStartDistanceInches = 0.2f; // Distance it takes to count as a drag start
        private int totalListHeight;
        private Point mouseDownPosition;
        /// <summary>
        /// Stays at -1,-1 until the first left-button press copies the press position into it.
        /// </summary>
        private Point OLD_mouseDownPosition = new Point(-1, -1);
        private float dpiY;
        private int draggedDistance = 0;
        private int scrollPosition;
        private Timer kineticScrollAnimation;
        private Rectangle _Rect;
        private const int vPadding = 1;
        private const int itemHPadding = 4;
        private string selectedIndex = "-1";
        private BookDownload selectedItem;
        private Bitmap bitmapArrowImage;
        private Bitmap bitmapSelectedImage;
        public Rectangle Rect
        {
            get { return _Rect; }
            set { _Rect = value; }
        }

        public List<BookDownload> Items => ListItems;

        public event EventHandler SelectedIndexChanged;


        private string appPath = "";


        #endregion

        #region property
        /// <summary>
        /// Counts rows at ItemHeight with no spacing, so 5 items give 350; ItemCount never reports
        /// fewer than 1, so an empty list counts as one.
        /// </summary>
        protected int TotalListHeight
        {
            get { return (ListItems.Count * ItemHeight); }
        }

        protected int ItemCount
        {
            get
            {
                return ListItems.Count > 0 ? ListItems.Count : 1;
            }
        }

        protected void SetItemCount()
        {
            itemCount++;
        }
        #endregion

        /// <summary>
        /// Adding or clearing items does not repaint; the caller invalidates to show the change.
        /// </summary>
        public void AddItem(BookDownload item)
        {
            ListItems.Add(item);
        }

        public void Clear()
        {
            ListItems.Clear();
        }

        public Bitmap RightArrow { get; set; } = null;

        public Bitmap SelectionBitmap { get; set; } = null;

        public string SelectedIndex
        {
            get { return selectedIndex; }
            set { selectedIndex = value; }
        }

        public BookDownload SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        #region internal/override
        internal int GetItemWidth()
        {
            return this.Width;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Prevent WM_ERASEBKGND from erasing screen.
            // Perform background fill in OnPaint instead
        }

        /// <summary>
        /// Releases the back buffer, timer, brush and SelectionBitmap; RightArrow is only set to
        /// null here, not disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            CleanupBackBuffer();
            if (kineticScrollAnimation != null) kineticScrollAnimation.Dispose();
            kineticScrollAnimation = null;
            if (brushScrollPosition != null) brushScrollPosition.Dispose();
            brushScrollPosition = null;
            RightArrow = null;
            if (SelectionBitmap != null)
                SelectionBitmap.Dispose();
            SelectionBitmap = null;
            base.Dispose(disposing);
        }

        private void CleanupBackBuffer()
        {
            if (bmpBackBuffer != null)
            {
                bmpBackBuffer.Dispose();
                bmpBackBuffer = null;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            UpdateBackBuffer();
            base.OnResize(e);
        }

        /// <summary>
        /// The buffer is rebuilt from Rect, not from the control's new Width and Height, so its
        /// size follows Rect.
        /// </summary>
        private void UpdateBackBuffer()
        {
            CleanupBackBuffer();
            bmpBackBuffer = new Bitmap(this.Rect.Width, this.Rect.Height);
        }
        #endregion
        #region draw

        private void DrawItems(Graphics g)
        {
            g.Clear(Common.Instance.BackColor);

            // The selected row's highlight is drawn as two bands, so a 70-pixel row gets a
            // 35-pixel top band and a 35-pixel bottom band.
            int halfHeight = ListItemHeight / 2;

            // first is the first visible row and last is one past the last. With ListItemHeight 70,
            // scrollPosition -150 and Rect.Height 330: first = 2 and last = min(2 + 4 + 2, Count) = 8.
            // The extra 2 covers rows cut off at the top and bottom. ListItemHeight must not be 0.
            int first = Math.Max(-(scrollPosition / ListItemHeight), 0);
            int last = Math.Min(first + (this.Rect.Height / ListItemHeight) + 2, ListItems.Count);
            int yPos = 0;

            for (int i = first; i < last; i++)
            {
                // Row 3 with Rect.Top 0 and scrollPosition -150 lands at 0 + 210 - 150 = 60.
                yPos = Rect.Top + ListItemHeight * i + scrollPosition;

                // Items are compared by reference; every other visible row has IsActive cleared,
                // so an earlier selection stops showing as active once it is drawn again.
                if (ListItems[i] == this.SelectedItem)
                {
                    g.FillRectangle(this.BookHighlightBrushTop, new Rectangle(0, yPos, Rect.Width, halfHeight));
                    g.FillRectangle(this.BookHighlightBrushBottom, new Rectangle(0, yPos + halfHeight, Rect.Width, halfHeight));
                }
                else
                {
                    ListItems[i].IsActive = false;
                }
                // The rectangle matches yPos and is set on every paint before DoPaint, so it
                // follows the current scroll offset.
                ListItems[i].Rect = new Rectangle(0, Rect.Top + ListItemHeight * i + scrollPosition, Rect.Width, ListItemHeight);
                ListItems[i].DoPaint(g);
            }
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, e);
        }

        private void DrawScrollPosition(Graphics g)
        {
        }

        #endregion

        #region animation
        private void ScrollListBoxAnimation()
        {
        }

        private void KineticScrollAnimation_Tick(object sender, EventArgs e)
        {
        }

        private void CapScrollPosition()
        {
        }
        #endregion

        #region mouse
        /// <summary>
        /// Only the left button records the press position, and only then is the base handler
        /// called.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouseIsDown = true;
                mouseDownPosition = new Point(e.X, e.Y);
                lastMousePosition = mouseDownPosition;
                OLD_mouseDownPosition = lastMousePosition;
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // The hit test uses only the Y coordinate, so a tap anywhere across a row selects it.
            BookDownload hit = GetItemAt(e.X, e.Y) as BookDownload;
            if (hit != null)
            {
                // Clearing ItemClicked lets the next OnPaint send the notification, even when the
                // same row is tapped again or Reset has cleared the selection.
                if (SelectedItem != null) { SelectedItem.IsActive = false; }
                this.ItemClicked = false;
                hit.IsActive = true;
                SelectedIndex = hit.Code;
                SelectedItem = hit;
                OnSelectedIndexChanged(EventArgs.Empty);
            }
            // Prevent issue where the mouse capture is lost
            this.Capture = false;
            mouseIsDown = false;
            this.Invalidate();
        }

        /// <summary>
        /// Hands the selected item to rbBible.BookDownloadSelectEvt_Clicked; OnPaint is the only
        /// caller here.
        /// </summary>
        private void BookDownload_SELECTED(BookDownload bk)
        {
            rbBible.BookDownloadSelectEvt_Clicked(bk);
        }

        /// <summary>
        /// Rows are stacked from scrollPosition in steps of ListItemHeight without adding Rect.Top,
        /// which matches DrawItems while Rect.Top is 0. With scrollPosition -150 and yPos 60, rows
        /// 0 to 2 end at -80, -10 and 60, so row 3 is returned; a Y above the first row or below
        /// the last returns null.
        /// </summary>
        private object GetItemAt(int xPos, int yPos)
        {
            int yBottom = 0;
            int yOffset = scrollPosition;
            foreach (object item in ListItems)
            {
                yBottom = yOffset + ListItemHeight;
                if (yPos >= yOffset && yPos < yBottom)
                {
                    return item;
                }
                yOffset = yBottom;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Clears SelectedItem but leaves SelectedIndex and the item's IsActive flag as they were,
        /// and always enables the timer.
        /// </summary>
        public void Reset(bool scrollReset)
        {
            if (scrollReset) scrollPosition = 0;
            kineticScrollAnimation.Enabled = true;
            if (SelectedItem != null) SelectedItem = null;
        }

        /// <summary>
        /// Everything is drawn into bmpBackBuffer first and then copied to the screen in one call.
        /// The selection notification comes after base.OnPaint, and ItemClicked is set before the
        /// call so each selection is passed on only once.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (Graphics g = Graphics.FromImage(bmpBackBuffer))
            {
                DrawItems(g);
                DrawScrollPosition(g);
            }
            e.Graphics.DrawImage(bmpBackBuffer, 0, 0);
            base.OnPaint(e);

            if ((SelectedItem != null) && !ItemClicked) { ItemClicked = true; BookDownload_SELECTED(SelectedItem); }
        }

        /// <summary>
        /// Adds one pixel per row on top of ItemHeight, so 5 items give 5 × 70 + 5 = 355, unlike
        /// TotalListHeight, which gives 350.
        /// </summary>
        private void UpdateTotalListHeight()
        {
            if (ListItems != null)
                totalListHeight = ((ListItems.Count) * ItemHeight) + ListItems.Count;
            else
                totalListHeight = 0;
        }
    }
}
