/*
 * Draws a list of text items into an off-screen bitmap and lets the user drag it vertically with
 * kinetic scrolling. OnPaint calls DrawItems, which measures every item and draws the visible
 * ones, and then DrawScrollPosition, which draws a scroll thumb. Both draw into the back buffer,
 * which OnResize recreates at the client size, and the buffer is then copied to the screen. Mouse
 * down records the press point. Mouse move starts a drag once the pointer travels past a DPI-based
 * distance, then shifts scrollPosition by each vertical delta. Mouse up hands the last delta to a
 * 10 ms timer that decays it, with CapScrollPosition clamping against the height measured at the
 * last paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;


namespace torleVel
{    
    public class RBTextBox : Control
    {
        #region Public Properties

        const int SCROLL_WIDTH = 20;
        const int TitleHeight = 30;
        const int itemHPadding = 4;
        /// <summary>
        /// Each animation tick divides the fling rate by this, so a rate of 30 becomes 25, then
        /// about 20.8, until it falls to 1 or below.
        /// </summary>
        const float scrollDecelerationRate = 1.2f;
        /// <summary>
        /// Drag threshold in inches, multiplied by dpiY; at 96 DPI a drag starts once the pointer
        /// is more than 19.2 pixels from the press point.
        /// </summary>
        const float scrollStartDistanceInches = 0.2f;
        const int vPadding = 1;

        /// <summary>
        /// Off-screen image every paint draws into before copying to the screen; sized to the
        /// client area with a 1x1 minimum, since Bitmap rejects zero dimensions.
        /// </summary>
        Bitmap bmpBackBuffer;

        Brush brushScrollPosition;

        bool isScrolling = false;

        /// <summary>
        /// Pixels added to scrollPosition per animation tick; set from the last mouse-move delta
        /// and shrunk by ScrollListBoxAnimation.
        /// </summary>
        float kineticScrollRate;

        Point lastMousePosition;
        Point mouseDownPosition;

        /// <summary>
        /// Vertical resolution read once in the constructor, used to turn the drag threshold from
        /// inches into pixels.
        /// </summary>
        float dpiY;

        /// <summary>
        /// Vertical offset of the first item from the control's top; 0 shows the top of the list
        /// and more negative values show content further down.
        /// </summary>
        int scrollPosition;

        Timer kineticScrollAnimation;
        #endregion

        private List<Text> allTextItems = new List<Text>();
        private int itemCount = 0;

        public List<Text> Items
        {
            get
            {
                return allTextItems;
            }
        }
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// The setter raises SelectedIndexChanged on every assignment, including when the new value
        /// equals the old one.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

   

        /// <summary>
        /// True while a drag is in progress or the fling timer is still moving the list; mouse-move
        /// only looks for a new drag when this is false.
        /// </summary>
        private bool isAnimating = false;

        /// <summary>
        /// While true, timer ticks skip their scroll step, so holding the button freezes a fling.
        /// </summary>
        private bool mouseIsDown = false;

        Point OLD_mouseDownPosition = new Point(-1, -1);

        private int totalListHeight = 0;



        public int TotalHeight = 0;

        /// <summary>
        /// Fixed row height used by GetItemAt for hit testing; painting measures each item's text
        /// instead.
        /// </summary>
        public int ItemHeight = 70;

        public int screenHeight = 300;

        public int LineHeight = 1;


        WebBrowser document = new WebBrowser();

        private int selectedIndex = -1;

        /// <summary>
        /// The back buffer starts at 1x1 and is replaced by OnResize once the control is sized;
        /// CreateGraphics here only reads the display DPI.
        /// </summary>
        public RBTextBox()
        {
            this.bmpBackBuffer = new Bitmap(Math.Max(this.ClientSize.Width, 1), Math.Max(this.ClientSize.Height, 1));            
            this.brushScrollPosition = new SolidBrush(Color.Gray);
            this.scrollPosition = 0;
            this.totalListHeight = 0;
            kineticScrollAnimation = new Timer();
            kineticScrollAnimation.Interval = 10;
            kineticScrollAnimation.Tick += new EventHandler(KineticScrollAnimation_Tick);
            using (Graphics g = this.CreateGraphics())
            {
                this.dpiY = g.DpiY;
            }
        }

        protected int TotalListHeight
        {
            get
            {
                return totalListHeight;
            }
            set
            {
                totalListHeight = value;
            }
        }

        /// <summary>
        /// Returns 1 for an empty list, otherwise the number of items.
        /// </summary>
        protected int ItemCount
        {
            get
            {
                return allTextItems.Count > 0 ? allTextItems.Count : 1;
            }
        }
        protected void SetItemCount() {
            this.itemCount += 1;
        }
        /// <summary>
        /// Adding or clearing does not repaint; the change and the new TotalListHeight appear on
        /// the next paint.
        /// </summary>
        public void AddItem(Text item)
        {
            allTextItems.Add(item);
        }
        public void Clear()
        {
            allTextItems.Clear();
        }

       
       
        internal int GetItemWidth()
        {
            return this.Width;
        }
        /// <summary>
        /// Left empty so the background is not erased before OnPaint covers the whole client area
        /// with the back buffer, which avoids flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) { }
        /// <summary>
        /// Releases the back buffer, timer and brush whatever the value of disposing, and nulls
        /// them so a repeated call skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            CleanupBackBuffer();
            if (this.kineticScrollAnimation != null) this.kineticScrollAnimation.Dispose();
            this.kineticScrollAnimation = null;
            if (this.brushScrollPosition != null) this.brushScrollPosition.Dispose();
            this.brushScrollPosition = null;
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

        /// <summary>
        /// Recreates the back buffer at the new client size before the base raises Resize, so the
        /// next paint draws into a matching bitmap.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            UpdateBackBuffer();
            base.OnResize(e);
        }

        /// <summary>
        /// Rebuilds the whole list and thumb on each paint, which also refreshes TotalListHeight,
        /// then copies the buffer to the screen in one call.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (Graphics g = Graphics.FromImage(this.bmpBackBuffer)) {
                DrawItems(g);
                DrawScrollPosition(g);
            }
            e.Graphics.DrawImage(this.bmpBackBuffer, 0, 0);
            base.OnPaint(e);
        }
        private void UpdateBackBuffer()
        {
            CleanupBackBuffer();
            this.bmpBackBuffer = new Bitmap(Math.Max(this.ClientSize.Width, 1), Math.Max(this.ClientSize.Height, 1));	
        }
        /// <summary>
        /// Each item's height is its text measured against rbBible.newBible's client width minus
        /// 25, plus 12 pixels, and the heights are summed into TotalListHeight. Example: items
        /// measuring 40 and 60 give heights 52 and 72. From scrollPosition 0, in a control taller
        /// than 53 pixels, the second item is drawn at top 53 and the total becomes 124.
        /// </summary>
        private void DrawItems(Graphics g)
        {
            int height = 0;
            int numofitemheight = 0;
            int top = this.scrollPosition;
            g.Clear(Color.FromArgb(225, 225, 225));
            Font font1 = new Font("Arial", 9, System.Drawing.FontStyle.Regular);
            SolidBrush textGray = new SolidBrush(Color.FromArgb(29, 29, 29));
            StringFormat sFormat = new StringFormat();
            Rectangle mMeasuredRect;
            
            foreach (Text item in allTextItems)
            {
                mMeasuredRect = new Rectangle(rbBible.newBible.ClientRectangle.Left, rbBible.newBible.ClientRectangle.Top, rbBible.newBible.ClientRectangle.Width - 25, rbBible.newBible.ClientRectangle.Height);
                height = RBMeasureString.MeasureString(g, item.Content, mMeasuredRect,false).Height + 12;
                Debug.WriteLine(string.Concat("height ", height));
                numofitemheight += height;
                // An item is drawn when top + TotalListHeight > 0 and top < Height;
                // TotalListHeight here still holds the value from the previous paint.
                if (!((top + this.TotalListHeight <= 0 || !(top < this.Height))))
                {
                    Rectangle rect = new Rectangle(4, top, base.ClientSize.Width, height);
                    // The clip covers the full row from x 4, while the text box is inset to x 12
                    // and 15 pixels below the row's top.
                    Rectangle clipRectText = new Rectangle(12, top + 15, base.ClientSize.Width - 25, height);
                    using (Region clip = new Region(rect))
                        g.Clip = clip;
                    g.DrawString(item.Content,font1, textGray, clipRectText, sFormat);
                    g.ResetClip();
                    top += height;
                }
                top += 1; // line height
            }
            // Stores the summed heights, excluding the 1-pixel gaps, for CapScrollPosition and
            // DrawScrollPosition.
            TotalListHeight = numofitemheight;
            Debug.WriteLine ("DrawItems - TotalHeight: " + TotalListHeight);
            font1.Dispose();
            textGray.Dispose();
            sFormat.Dispose();
        }
        /// <summary>
        /// Like DrawItems, but adds 10 pixels per item instead of 12 and starts TotalListHeight at
        /// 1. It accumulates the total while drawing, so each visibility test sees the running sum,
        /// and it advances top by 1 pixel per item.
        /// </summary>
        private void DrawSingleItem(Graphics g)
        {
            int height = ItemHeight;
            int top = scrollPosition;
            TotalListHeight = 1;
            g.Clear(Color.FromArgb(225, 225, 225));
            Font font1 = new Font("Arial", 9, System.Drawing.FontStyle.Regular);            
            SolidBrush textGray = new SolidBrush(Color.FromArgb(29, 29, 29));
            StringFormat sFormat = new StringFormat();
            Rectangle mMeasuredRect;


            foreach (Text item in allTextItems)
            {
                mMeasuredRect = new Rectangle(rbBible.newBible.ClientRectangle.Left, rbBible.newBible.ClientRectangle.Top, rbBible.newBible.ClientRectangle.Width - 25, rbBible.newBible.ClientRectangle.Height);
                height = RBMeasureString.MeasureString(g, item.Content, mMeasuredRect,false).Height + 10;
                TotalListHeight += height;
                if (!((top + this.TotalListHeight <= 0 || !(top < this.Height))))
                {
                    Rectangle rect = new Rectangle(4, top, base.ClientSize.Width, height);
                    Rectangle clipRectText = new Rectangle(12, top + 15, base.ClientSize.Width - 25, height);
                    g.Clip = new Region(rect);
                    
                    g.DrawString(item.Content,font1, textGray, clipRectText, sFormat);
                    g.ResetClip();
                }
                top += 1; // line height
            }
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, e);
        }
        /// <summary>
        /// Maps the visible window onto the control height: the thumb starts at the fraction of the
        /// list scrolled past and spans the fraction that fits. Example: Height 302 gives a
        /// 300-pixel track. With TotalListHeight 1200 and scrollPosition -600, the thumb starts at
        /// 1 + 150 = 151 and is 75 pixels long.
        /// </summary>
        private void DrawScrollPosition(Graphics g)
        {
            int yPadding = 1;
            int totalHeight = base.Height - (yPadding * 2);

            // A zero TotalListHeight, as before the first paint, puts the thumb at the top
            // spanning the whole track instead of dividing by zero.
            float yScrollPos = this.TotalListHeight == 0 ? 0 : Math.Min(1, -this.scrollPosition / (float)this.TotalListHeight);
            float yScrollLength = this.TotalListHeight == 0 ? 1 : Math.Min(1, totalHeight / (float)this.TotalListHeight);
            int scrollStart = yPadding + (int)Math.Round(totalHeight * yScrollPos);
            int scrollLength = (int)Math.Round(totalHeight * yScrollLength);



            // The thumb starts 7 pixels left of the control's right edge and is 8 pixels wide.
            g.FillRectangle(brushScrollPosition, new Rectangle(this.Width - (vPadding + 5) - 1, scrollStart, 8, scrollLength));
        }

        /// <summary>
        /// One fling step: divides the rate by 1.2, moves by its truncated integer part, clamps and
        /// repaints. Once the rate's magnitude is 1 or less, the timer stops and isAnimating
        /// clears. Example: a rate of 2 moves 1, 1, 1, then 0 pixels, and the timer stops on that
        /// fourth tick because 0.96 is at most 1.
        /// </summary>
        private void ScrollListBoxAnimation()
        {
            kineticScrollRate /= scrollDecelerationRate;            
            this.scrollPosition += (int)kineticScrollRate;
            
            CapScrollPosition();
            Invalidate();
            
            this.isAnimating = true;
            if (Math.Abs(kineticScrollRate) <= 1)
            {
                kineticScrollAnimation.Enabled = false;
                this.isAnimating = false;
            }
        }

        /// <summary>
        /// Ticks arriving while the button is held do nothing, so a new press halts visible motion
        /// without stopping the timer.
        /// </summary>
        void KineticScrollAnimation_Tick(object sender, EventArgs e)
        {
            if (!mouseIsDown)
            {
                ScrollListBoxAnimation();
            }
        }

        /// <summary>
        /// Clamps scrollPosition to Height - TotalListHeight through 0, and 0 wins when the list is
        /// shorter than the control. Only hitting the top zeroes the fling rate; at the bottom the
        /// rate keeps decaying. Example: Height 300 and TotalListHeight 1000 allow -700 to 0.
        /// </summary>
        private void CapScrollPosition()
        {
            int minScrollPosition = this.Height - TotalListHeight;
            if (this.scrollPosition <= minScrollPosition)
            {
                this.scrollPosition = minScrollPosition;
            }

            if (this.scrollPosition > 0)
            {
                this.scrollPosition = 0;
                kineticScrollRate = 0;
            }
        }

        /// <summary>
        /// Only left presses are tracked, and base.OnMouseDown, with its MouseDown event, runs only
        /// for them.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouseIsDown = true;
                this.mouseDownPosition = new Point(e.X, e.Y);
                this.lastMousePosition = this.mouseDownPosition;
                // save old mouseDownPosition value so you can know if anything was scrolled
                this.OLD_mouseDownPosition = this.lastMousePosition;

                base.OnMouseDown(e);
            }
        }
        /// <summary>
        /// While the left button is down and isAnimating is false, this waits for the pointer to
        /// pass the threshold from the press point. Once a drag is active, it scrolls by each
        /// vertical delta from the previous move and keeps that delta as the fling rate.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point mouseMovePosition = new Point(e.X, e.Y);

	        if (e.Button == MouseButtons.Left)	//	if the left mouse button is currently down AND...
	        {
		        if (this.isAnimating == false )	//	if we're not currently scrolling
		        {
                    int xDistFromMouseDown = this.mouseDownPosition.X - mouseMovePosition.X;
                    int yDistFromMouseDown = this.mouseDownPosition.Y - mouseMovePosition.Y;
                    // Straight-line distance in both axes, truncated to an integer, so a sideways
                    // swipe also starts a drag.
                    int mouseDistFromMouseDown = (int)Math.Sqrt(xDistFromMouseDown * xDistFromMouseDown + yDistFromMouseDown * yDistFromMouseDown);

                    // When the mouse moves past a set point (along the X&Y axis), set scroll function to true
                    if (mouseDistFromMouseDown > scrollStartDistanceInches * dpiY)
                    {
                        this.isAnimating = true;
                        // On this same move, the block below replaces this starting rate with the
                        // vertical delta.
                        this.kineticScrollRate = mouseDistFromMouseDown;
                        mouseMovePosition = this.mouseDownPosition;
                    }
		        }

		        if (this.isAnimating)	//	if we're currently scrolling
		        {
                    // Measured from the previous move, not the press point; moving from y 120 to
                    // 112 shifts the list up by 8.
                    int delta = e.Y - this.lastMousePosition.Y;

			        this.kineticScrollRate = delta;
			        this.scrollPosition += delta;
                    Invalidate();
                    this.CapScrollPosition();
		        }
		
		        // Set the current mouse position in case touch-and-hold and scroll(s)
                this.lastMousePosition = new Point(e.X, e.Y);
		
		        // Invalidate our window to force a re-draw based on the current scroll position
		        this.Invalidate();	
	        }

	        base.OnMouseMove(e);	
        }

        /// <summary>
        /// The timer starts only if a drag or fling is active; a press and release within the
        /// threshold from rest starts no motion.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (isAnimating)
            {
                this.kineticScrollAnimation.Enabled = true;
                this.isScrolling = false;
            }

           
            this.lastMousePosition = new Point(-1, -1);
            this.Capture = false;
            this.mouseIsDown = false;
            this.Invalidate();

        }
        /// <summary>
        /// Hit-tests with the fixed ItemHeight and a 1-pixel gap, returning the item whose row
        /// contains y, or null; x is not read. Example: with scrollPosition 0 and ItemHeight 70,
        /// the rows are 0-69 and 71-140, so y 75 hits the second item.
        /// </summary>
        private object GetItemAt(int x, int y)
        {
        
            int top = this.scrollPosition;
            foreach (Text item in this.allTextItems)
            {
                int bottom = top + this.ItemHeight;
                if (!(y < top || !(y < bottom)))
                {
                    return item;
                }
                //This is the next item's starting position
                top = bottom + 1;
            }
            return null;
        }

        /// <summary>
        /// Jumps to the top and re-enables the timer; the next tick applies whatever fling rate
        /// remains and repaints, and a rate of 1 or less stops the timer after that step.
        /// </summary>
        public void Reset()
        {
            this.scrollPosition = 0;
            kineticScrollAnimation.Enabled = true;

        }
        /// <summary>
        /// Keeps the stored height as it is, or sets 0 when allTextItems is null.
        /// </summary>
        private void UpdateTotalListHeight()
        {
            int totalListHeight;
            if (this.allTextItems == null)
            {
                totalListHeight = 0;
            }
            else
            {
                totalListHeight = this.TotalListHeight;
            }
            
            this.totalListHeight = totalListHeight;
        }
    }
}
