/*
 * Draws a vertically scrolling list of BookTranslation rows into an off-screen bitmap and copies
 * that bitmap to the screen in OnPaint. AddItem fills ListItems, and DrawItems paints only the
 * rows visible at scrollPosition, setting each row's Rect before its DoPaint. On mouse up,
 * GetItemAt hit-tests the tap, the row becomes active, its Code becomes SelectedIndex,
 * SelectedIndexChanged fires and the control invalidates. The next OnPaint passes the selected
 * item to rbBible.TranslationSelectEvt_Clicked, and the ItemClicked flag limits that to once per
 * tap. Reset clears the selection and can zero the scroll.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using OpenNETCF.Windows.Forms;

namespace torleVel
{
    public class TranslationSelectList : UserControl
    {
        
        const int SCROLL_WIDTH = 20;
        const int itemHPadding = 4;
        const float scrollDecelerationRate = 1.2f;
        const float scrollStartDistanceInches = 0.2f;
        const int vPadding = 1;
        const int TitleHeight = 30;
        public int ScrollTop { get; set; }
        /// <summary>
        /// Row height used by DrawItems and GetItemAt, set from Common.Instance.BookItemHeight in
        /// the constructor.
        /// </summary>
        public int ListItemHeight { get; set; }
        
        /// <summary>
        /// FooterHeight is subtracted from bkRect's height to size Rect and the back buffer.
        /// </summary>
        public int HeaderHeight=80,FooterHeight=70, parentBaseHeight=400;
        private int itemCount=0;
        public int TotalHeight=0, screenHeight=300;
        /// <summary>
        /// True once OnPaint has forwarded the current selection; OnMouseUp clears it so the next
        /// tap is forwarded again.
        /// </summary>
        bool ItemClicked = false;
        bool isAnimating = false;
        bool mouseIsDown = false;
        public int ScreenFactor { get; set; }
        public Brush HighBrush { get; set; }
        

      

        public Brush GrayBrush { get; set; }

        public Brush BookHighlightBrushTop { get; set; }
        public Brush BookHighlightBrushBottom { get; set; }

       
        
         /// <summary>
         /// List order is both the drawing order and the hit-test order.
         /// </summary>
         private List<BookTranslation> ListItems;
        private Bitmap bmpBackBuffer;
        private Brush brushScrollPosition;
        private float kineticScrollRate;
        
        private Point lastMousePosition;
        private Point mouseDownPosition;
        private Point OLD_mouseDownPosition = new Point(-1, -1);
        private float dpiY;
        /// <summary>
        /// Added to each row's y; negative values move rows up, so the first visible index grows as
        /// the value falls.
        /// </summary>
        private int scrollPosition;
        private int totalListHeight = 0;
        private Timer kineticScrollAnimation;
       
        #region Properties

        public int SelectedLine { get; set; }


        public Rectangle Rect
        {
            get { return _Rect; }
            set { _Rect = value; }
        }
        


        public List<BookTranslation> Items
        {
            get { return ListItems; }
        }

        /// <summary>
        /// Used only by TotalListHeight and UpdateTotalListHeight; drawing and hit-testing use
        /// ListItemHeight instead.
        /// </summary>
        public int ItemHeight = 70;

        public int LineHeight = 1;

        int draggedDistance = 0;

        private Rectangle _Rect;

        public event EventHandler SelectedIndexChanged;

        public TranslationSelectList()
        {
            SelectedLine = -1;
            SelectedIndex = "-1";
            this.ListItemHeight = Common.Instance.BookItemHeight;
            ListItems = new List<BookTranslation>();
            // Rect has to be set before the back buffer, because the bitmap takes its size from
            // Rect.
            Rect = new Rectangle(0, 0, Common.Instance.bkRect.Width, Common.Instance.bkRect.Height - FooterHeight);

            
            bmpBackBuffer = new Bitmap(Rect.Width, Rect.Height);
            brushScrollPosition =new SolidBrush(Color.Gray);
            
            scrollPosition = 0;
            totalListHeight = 0;
            kineticScrollAnimation = new Timer();
            
            // The vertical DPI is read once from a temporary Graphics that is disposed straight
            // away.
            using(Graphics g=this.CreateGraphics())
            this.dpiY = g.DpiY;
            APP_PATH = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);

        }

        String appPath = "";
        public String APP_PATH
        {
            get
            {
                return appPath;
            }
            set
            {
                appPath = value;
            }
        }

        /// <summary>
        /// calculates the total height of list
        /// </summary>
        protected int TotalListHeight
        {
            get
            {
                // Five rows of 70 give 350.
                return this.ListItems.Count * this.ItemHeight;
            }
        }

        protected int ItemCount
        {
            get
            {
                // An empty list still reports 1, so dividing by this value cannot divide by zero.
                return ListItems.Count > 0 ? ListItems.Count : 1;
            }
        }

        /// <summary>
        /// Advances its own counter and has no link to ListItems.Count.
        /// </summary>
        protected void SetItemCount()
        {
            itemCount++;
        }

        public String SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
            }
        }

        public BookTranslation SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
            }
        }

        BookTranslation selectedItem;
        string selectedIndex="-1";

        Bitmap bitmapArrowImage;

        public Bitmap RightArrow
        {
            get { return rightArrow; }
            set { rightArrow = value; }
        }
        Bitmap bitmapSelectedImage;
        Bitmap rightArrow, selectionBitmap;

        public Bitmap SelectionBitmap
        {
            get { return selectionBitmap; }
            set { selectionBitmap = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Requests no repaint, so the new row appears on the next paint.
        /// </summary>
        public void AddItem(BookTranslation item)
        {
            this.ListItems.Add(item);
        }

        public void Clear()
        {
            // Leaves SelectedItem and scrollPosition unchanged; Reset clears those.
            this.ListItems.Clear();
        }

        internal int GetItemWidth()
        {
            return this.Width;
        }

        /// <summary>
        /// Left empty so the background is not erased before OnPaint copies the back buffer over
        /// it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            this.CleanupBackBuffer();
            if (this.kineticScrollAnimation != null) this.kineticScrollAnimation.Dispose();
            this.kineticScrollAnimation = null;

            if (this.brushScrollPosition != null) this.brushScrollPosition.Dispose();
            this.brushScrollPosition = null;

            // RightArrow is only released here, while SelectionBitmap is disposed before being
            // released.
            this.RightArrow = null;
            if (SelectionBitmap != null) SelectionBitmap.Dispose();
            this.SelectionBitmap = null;

            base.Dispose(disposing);
        }

        private void CleanupBackBuffer()
        {
            if (this.bmpBackBuffer != null)
            {
                this.bmpBackBuffer.Dispose();
                this.bmpBackBuffer = null;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            this.UpdateBackBuffer();
            base.OnResize(e);
        }

        /// <summary>
        /// The new bitmap takes its size from Rect, which a resize does not change, so the buffer
        /// keeps the same size.
        /// </summary>
        private void UpdateBackBuffer()
        {
            this.CleanupBackBuffer();
            this.bmpBackBuffer = new Bitmap(Rect.Width, Rect.Height);
        
        }

        private void DrawItems(Graphics g)
        {
            g.Clear(Common.Instance.BackColor);

            // Half-height highlight bands; a row 61 high gives two 30-pixel bands, leaving its
            // last pixel row unfilled.
            int item_half = ListItemHeight / 2;
            
            // Example: ListItemHeight 50, scrollPosition -120 and Rect.Height 400 give first =
            // -(-120 / 50) = 2, since integer division truncates. Last is then min(2 + 8 + 2,
            // Count), and the extra 2 covers partly visible rows at the top and bottom.
            int first = Math.Max(-(this.scrollPosition / this.ListItemHeight), 0);
            int last = Math.Min(first + Rect.Height / this.ListItemHeight + 2, this.ListItems.Count);
            // This is a carefully crafted little bit of code to calculate the 
            // indicies of the first and last items that we need to draw in the
            // list based on the scrollPosition.  Spend a little time on it to 
            // see how it works!

            int yPos = 0;
            for (int idx = first; idx < last; idx++)
            {
                // For idx 2 in that example, yPos is 100 - 120 = -20, so the row starts partly above
                // the view.
                yPos = Rect.Top + (this.ListItemHeight * idx) + this.scrollPosition;

                    // Compares references, so only the exact object stored as SelectedItem is
                    // highlighted.
                    if (this.ListItems[idx] == this.SelectedItem)
                    {
                                // fill the rectangle with the highlight
                                g.FillRectangle(this.BookHighlightBrushTop, new Rectangle(0, yPos, Rect.Width, item_half));

                                g.FillRectangle(this.BookHighlightBrushBottom, new Rectangle(0, yPos + item_half, Rect.Width, item_half));
                    }
                    else
                    {
                        // Rows other than the selection lose their active look on every paint, so
                        // after Reset clears SelectedItem each visible row draws inactive.
                        this.ListItems[idx].IsActive = false;
                    }
                    
                   // Uses the same y as yPos, and it must be set before DoPaint because DoPaint
                   // draws relative to Rect.
                   this.ListItems[idx].Rect = new Rectangle(0,
                    Rect.Top + (this.ListItemHeight * idx) + this.scrollPosition, 
                        Rect.Width, ListItemHeight);
                
                    this.ListItems[idx].DoPaint(g);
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

        private void ScrollListBoxAnimation()
        {
        }

        private void KineticScrollAnimation_Tick(object sender, EventArgs e)
        {
        }

        private void CapScrollPosition()
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {

            // Other buttons skip base.OnMouseDown entirely, and the stored positions keep their
            // earlier values.
            if (e.Button == MouseButtons.Left)
            {
                this.mouseIsDown = true;
                this.mouseDownPosition = new Point(e.X, e.Y);
                this.lastMousePosition = this.mouseDownPosition;
                this.OLD_mouseDownPosition = lastMousePosition;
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
            // The hit test uses only the y coordinate; x is ignored.
            BookTranslation Item = (BookTranslation)this.GetItemAt(e.X, e.Y);

            if (Item != null)
            {
                if (this.SelectedItem != null)
                {
                    // The old row is deactivated first, so only one row stays active when a
                    // different row is tapped.
                    this.SelectedItem.IsActive = false;
                }
                // Clearing ItemClicked lets the next OnPaint report the new selection, even
                // when the same item is tapped again or Reset has cleared the selection.
                ItemClicked = false;
                Item.IsActive = true;
                // SelectedIndex holds the item's Code string, not a position in the list.
                this.SelectedIndex = Item.Code;
                this.SelectedItem = Item;
                OnSelectedIndexChanged(EventArgs.Empty);

            }


            this.Capture = false;
            this.mouseIsDown = false;
            // The repaint this requests is what forwards the new selection through
            // BookTranslation_SELECTED.
            this.Invalidate();
        }

        void BookTranslation_SELECTED(BookTranslation bk)
        {
            rbBible.TranslationSelectEvt_Clicked(bk);
        }

        

        private object GetItemAt(int xPos, int yPos)
        {
            // Rows are walked downward from scrollPosition in ListItemHeight steps. With height 50
            // and scroll -120, row 0 covers -120 to -70 and row 2 covers -20 to 30, so y 10 hits
            // row 2. Unlike DrawItems, Rect.Top is not added, and the two agree while Rect.Top
            // stays 0 as the constructor sets it.
            int yOffset = scrollPosition;


            foreach (object o in this.ListItems)
            {
                int yBottom = yOffset + this.ListItemHeight;

                if (yPos >= yOffset && yPos < yBottom)
                {

                    return o;
                }

                yOffset = yBottom;
            }
            // Taps above the first row or below the last one find nothing.
            return null;
        }

        public void Reset(bool scrollReset)
        {
            if(scrollReset)
            this.scrollPosition = 0;
            // Clearing SelectedItem leaves SelectedIndex and the old row's IsActive as they were;
            // the next DrawItems deactivates the visible rows.
            this.kineticScrollAnimation.Enabled = true;
            if(SelectedItem!=null)
            this.SelectedItem = null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            
            // The Graphics is disposed in finally, so the bitmap is released for the DrawImage
            // below even if drawing throws.
            Graphics g = Graphics.FromImage(this.bmpBackBuffer);
            try
            {
                this.DrawItems(g);
                DrawScrollPosition(g);
            }
            finally
            {
                if (g != null) g.Dispose();
            }

            e.Graphics.DrawImage(this.bmpBackBuffer, 0, 0);

            base.OnPaint(e);

            // Runs after the screen is updated, so the tapped highlight is shown before the
            // selection is passed on.
            if (this.SelectedItem != null)
            {
                if (!ItemClicked)
                {
                    ItemClicked = true;

                    BookTranslation_SELECTED(SelectedItem);
                }
            }


        }

        #endregion

        /// <summary>
        /// updates the totalList height
        /// </summary>
        private void UpdateTotalListHeight()
        {
            // Adds one pixel per row on top of ItemHeight, so five rows of 70 give 355; a null
            // list gives 0.
            totalListHeight = ListItems == null ? 0 : ListItems.Count * ItemHeight + ListItems.Count;
        }

    }
}
