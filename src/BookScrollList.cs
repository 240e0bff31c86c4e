/*
 * Shows a vertical list of BookListItem entries in a user control with drag scrolling and a
 * gliding scroll after release. Pressing records the start point. Moving past a distance threshold
 * turns the gesture into a drag that shifts scrollPosition by each vertical mouse delta. Releasing
 * either selects the tapped item or starts a timer that slows the remaining scroll rate each tick.
 * OnPaint draws the items and a position bar into an offscreen bitmap and copies it to the screen.
 * On the first paint after a new selection, it passes the selected item on by its Type.
 */
namespace torleVel
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;
	using System.IO;
	using System.Reflection;
	
	public class BookScrollList : UserControl
	{
		#region Members
		private const int SCROLL_WIDTH = 20;
		private const int TitleHeight = 30;
		private const int itemHPadding = 4;
		private const float scrollDecelerationRate = 1.2f;
		private const float scrollStartDistanceInches = .2f;
		private const int vPadding = 1;

		private List<BookListItem> ListItems;
		private Rectangle _Rect;
		public int HeaderHeight = 80;
		public int FooterHeight = 70;
		//panel height (base)
		public int parentBaseHeight = 400;
		/// <summary>
		/// Counter advanced only by SetItemCount; rendering and hit testing work from
		/// ListItems.Count instead.
		/// </summary>
		private int itemCount = 0;
        public int TotalHeight = 0;
		//PDA screen 
		public int screenHeight = 300;
		private Bitmap bmpBackBuffer;
		private Brush brushScrollPosition;
		private Boolean ItemClicked = false;
		/// <summary>
		/// Set both while a drag is in progress and while the release glide runs; while it is set,
		/// a release restarts the glide rather than selecting an item.
		/// </summary>
		private Boolean isAnimating = false;
		private Boolean mouseIsDown = false;
		/// <summary>
		/// Pixels added to scrollPosition per timer tick, taken from the last mouse-move delta and
		/// divided by 1.3 on each tick.
		/// </summary>
		private float kineticScrollRate;
		private Point lastMousePosition;
		private Point mouseDownPosition;
		private Point OLD_mouseDownPosition = new Point(-1, -1);
		private int totalListHeight = 0;
		public int ItemHeight = 70;
		private float dpiY;
		private int draggedDistance = 0;
		/// <summary>
		/// Zero shows the first item at the top; scrolling down makes it negative, and
		/// CapScrollPosition keeps it at or below zero.
		/// </summary>
		private int scrollPosition;
		public int LineHeight = 1;

		private Timer kineticScrollAnimation;
		private int selectedIndex = -1;

		public event EventHandler SelectedIndexChanged;

		private BookListItem selectedItem;

		#endregion

        #region Constructor
        public BookScrollList()
		{
			// Minus one in SelectedLine and SelectedIndex means nothing is selected yet.
			SelectedLine = -1;
			SelectedIndex = -1;
			ListItemHeight = Common.Instance.BookItemHeight;
			ListItems = new List<BookListItem>();
			// The list area takes the shared book rectangle minus the footer, so the back buffer
			// and all item layout use this size rather than the control's own size.
			Rect = new Rectangle(0, 0, Common.Instance.bkRect.Width, Common.Instance.bkRect.Height - FooterHeight);
			bmpBackBuffer = new Bitmap(Rect.Width, Rect.Height);
			brushScrollPosition = new SolidBrush(Color.Gray);
			scrollPosition = 0;
			totalListHeight = 0;
			kineticScrollAnimation = new Timer();
			kineticScrollAnimation.Interval = 10;
			kineticScrollAnimation.Tick += new EventHandler(KineticScrollAnimation_Tick);
			using (Graphics g = CreateGraphics())
			{
				// Read once here so the drag threshold in OnMouseMove can scale with screen
				// density.
				dpiY = g.DpiY;
			}
			APP_PATH = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
        }
        #endregion

        #region Properties
		string appPath = "";
		public string APP_PATH
		{
			get { return appPath; }
			set { appPath = value; }
		}

		#region Property - TotalListHeight
		protected int TotalListHeight
		{
			get
			{
				return ListItems.Count * ItemHeight;
			}
		}
		#endregion

		#region Property - ItemCount
		protected int ItemCount
		{
			get
			{
				// Gives 1 for an empty list, so it never returns zero.
				return ListItems.Count > 0 ? ListItems.Count : 1;
			}
		}
        #endregion

		#region Property - Items
		public List<BookListItem> Items
		{
			get
			{
				return ListItems;
			}
		}
		#endregion

        protected void SetItemCount()
        {
            itemCount++;
        }
                
        private int scrollTop;
        public int ScrollTop
        {
            get { return scrollTop; }
            set { scrollTop = value; }
        }

        private int listItemHeight;
        public int ListItemHeight
        {
            get { return listItemHeight; }
            set { listItemHeight = value; }
        }

        private int screenFactor;
        public int ScreenFactor
        {
            get { return screenFactor; }
            set { screenFactor = value; }
        }

        public Bitmap RightArrow
        {
            get { return rightArrow; }
            set { rightArrow = value; }
        }

        public Bitmap SelectionBitmap
        {
            get { return selectionBitmap; }
            set { selectionBitmap = value; }
        }

        private Brush highBrush;
        public Brush HighBrush
        {
            get { return highBrush; }
            set { highBrush = value; }
        }

        private Brush grayBrush;
        public Brush GrayBrush
        {
            get { return grayBrush; }
            set { grayBrush = value; }
        }

        private Brush bookHighlightBrushTop;
        public Brush BookHighlightBrushTop
        {
            get { return bookHighlightBrushTop; }
            set { bookHighlightBrushTop = value; }
        }

        private Brush bookHighlightBrushBottom;
        public Brush BookHighlightBrushBottom
        {
            get { return bookHighlightBrushBottom; }
            set { bookHighlightBrushBottom = value; }
        }
		#endregion

		public void AddItem(BookListItem item)
		{
			ListItems.Add(item);
		}

		public void Clear()
		{
			ListItems.Clear();
		}

		internal int GetItemWidth()
		{
			return Width;
		}

		#region Events

		private int selectedLine;
		public int SelectedLine
		{
			get { return selectedLine; }
			set { selectedLine = value; }
		}

		#region Event - OnPaintBackground
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		#endregion

		#region Event - OnDispose
		/// <summary>
		/// The selection bitmap is disposed here, but RightArrow is only set to null, so this
		/// control releases just the selection bitmap.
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
		#endregion

		#region Draw
		private void CleanupBackBuffer()
		{
			if (bmpBackBuffer != null)
			{
				bmpBackBuffer.Dispose();
				bmpBackBuffer = null;
			}
		}
		#endregion

		#region Event - OnResize
		protected override void OnResize(EventArgs e)
		{
			UpdateBackBuffer();
			base.OnResize(e);
		}
		#endregion

		#region Method - UpdateBackBuffer
		/// <summary>
		/// Rebuilds the buffer from Rect, so Rect has to hold the new size before a resize reaches
		/// this method.
		/// </summary>
		private void UpdateBackBuffer()
		{
			CleanupBackBuffer();
			bmpBackBuffer = new Bitmap(Rect.Width, Rect.Height);
		}
		#endregion

		#region Method - DrawItems
		private void DrawItems(Graphics g)
		{
			g.Clear(Common.Instance.BackColor);
			int halfHeight = ListItemHeight / 2;
			int drawingWidth = Rect.Width;
			// Integer division truncates toward zero: at scrollPosition -150 and item height 70,
			// -150/70 is -2, so drawing starts at item 2, which sits 10 pixels above the top edge.
			int firstVisibleIndex = Math.Max(-(scrollPosition / ListItemHeight), 0);
			// The extra two rows cover the partly hidden rows at the top and bottom; with a 330
			// pixel area and 70 pixel items, items 2 through 7 are drawn, capped at the item
			// count.
			int lastVisibleIndex = Math.Min(firstVisibleIndex + (Rect.Height / ListItemHeight) + 2, ListItems.Count);
			int yPosition = 0;
			for (int currentIndex = firstVisibleIndex; currentIndex < lastVisibleIndex; currentIndex++)
			{
				yPosition = Rect.Top + ListItemHeight * currentIndex + scrollPosition;
				// The selected item gets a two-band fill, with the bottom band starting at the
				// integer half height; every other visible item has its active flag cleared.
				if (ListItems[currentIndex] == SelectedItem)
				{
					//highlight:
					g.FillRectangle(BookHighlightBrushTop, new Rectangle(0, yPosition, Rect.Width, halfHeight));
					g.FillRectangle(BookHighlightBrushBottom, new Rectangle(0, yPosition + halfHeight, Rect.Width, halfHeight));
				}
				else
				{
					ListItems[currentIndex].IsActive = false;
				}
				// Each visible item's Rect is recomputed on every paint so that DoPaint and the
				// item agree on its on-screen position at the current scroll.
				ListItems[currentIndex].Rect = new Rectangle(0,                                      
											 Rect.Top + ListItemHeight * currentIndex + scrollPosition,
											 Rect.Width,
											 ListItemHeight);

				ListItems[currentIndex].DoPaint(g);
			}
		}
		#endregion

		#region OnSelectedIndexChanged
		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, e);
		}
		#endregion

		#region Properties - Rect

		public Rectangle Rect
		{
			get { return _Rect; }
			set { _Rect = value; }
		}
		#endregion

		private void DrawScrollPosition(Graphics g)
		{
			int displayHeight = Rect.Height - 2;
			// With a 330 pixel area (328 display), 10 items of 70 pixels (700) and scrollPosition
			// -140, the bar starts at 1 + round(328 × 0.2) = 67 and is round(328 × 0.469) = 154
			// pixels tall.
			float startPercentage = TotalListHeight == 0 ? 0.0f : Math.Min(1.0f, (float)-scrollPosition / TotalListHeight);
			float visiblePercentage = TotalListHeight == 0 ? 1.0f : Math.Min(1.0f, (float)displayHeight / TotalListHeight);
			int y2 = 1 + (int)Math.Round(displayHeight * startPercentage);
			int height = (int)Math.Round(displayHeight * visiblePercentage);
			g.FillRectangle(brushScrollPosition, new Rectangle(Width - 6 - 1, y2, 15, height));
		}

		private void ScrollListBoxAnimation()
		{
			// Dividing by 1.3 each 10 ms tick makes a rate of 20 go to 15, 11, 9, 7, 5, 4, 3, 2, 1
			// pixels, and so on; the casts truncate, and the glide stops once the rate is at or
			// below 1.
			kineticScrollRate /= 1.3f;
			scrollPosition += (int)kineticScrollRate;
			CapScrollPosition();
			Invalidate();
			isAnimating = true;
			if (Math.Abs(kineticScrollRate) <= 1.0f)
			{
				kineticScrollAnimation.Enabled = false;
				isAnimating = false;
			}
		}

		private void KineticScrollAnimation_Tick(object sender, EventArgs e)
		{
			// The timer keeps running while the mouse is held, but the glide only moves once the
			// button is up.
			if (!mouseIsDown)
			{
				ScrollListBoxAnimation();
			}
		}

		#region CapScrollPosition
		private void CapScrollPosition()
		{
			// With a 330 pixel area, LineHeight 1 and a 700 pixel list, the lowest allowed
			// position is 330 - 7 - 700 = -377.
			int minScroll = Rect.Height - (LineHeight * 7) - TotalListHeight;
			if (scrollPosition <= minScroll)
			{
				scrollPosition = minScroll;
			}
			// This check runs after the lower bound, so a list shorter than the area has a
			// positive minScroll and still ends at 0, aligned to the top; reaching the top also
			// stops the glide.
			if (scrollPosition > 0)
			{
				scrollPosition = 0;
				kineticScrollRate = 0;
			}
		}
		#endregion

		#region OnMouseDown
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				mouseIsDown = true;
				mouseDownPosition = new Point(e.X, e.Y);
				lastMousePosition = mouseDownPosition;
				// The press point is kept here because OnMouseUp compares the release point
				// against it after lastMousePosition has been reset.
				OLD_mouseDownPosition = lastMousePosition;
				base.OnMouseDown(e);
			}
		}
		#endregion

		#region OnMouseMove
		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point currentPoint = new Point(e.X, e.Y);
			if (e.Button == MouseButtons.Left)
			{
				if (!isAnimating)
				{
					#region Calculations
					int X = mouseDownPosition.X - currentPoint.X;
					int Y = mouseDownPosition.Y - currentPoint.Y;
					int dragDistance = (int)Math.Sqrt(X * X + Y * Y);
					// At 96 dpi the threshold is 19.2 pixels of straight-line movement from the
					// press point; smaller movements still count as a tap.
					if (dragDistance > scrollStartDistanceInches * dpiY)
					{
						isAnimating = true;
						kineticScrollRate = dragDistance;
						currentPoint = mouseDownPosition;
					}
					#endregion
				}
				if (isAnimating)
				{
					// The delta comes from the previous move event, not from the press, so
					// scrolling follows the finger by increments; the last delta becomes the glide
					// rate on release.
					int speed = e.Y - lastMousePosition.Y;
					kineticScrollRate = speed;
					scrollPosition += speed;
					Invalidate();
					// Invalidate only queues a repaint, so this clamp still takes effect before
					// the new position is drawn.
					CapScrollPosition();
				}
				lastMousePosition = new Point(e.X, e.Y);
				Invalidate();
			}
			
			base.OnMouseMove(e);

		}
		#endregion

        #region OnMouseUp
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			BookListItem item;

			if (!isAnimating)
			{

				// A release within one item height (70 pixels) of the press row counts as a tap on
				// the item under the pointer.
				if (Math.Abs(e.Y - OLD_mouseDownPosition.Y) < ItemHeight)
				{
					item = GetItemAt(e.X, e.Y) as BookListItem;
					if (item != null)
					{
						if (SelectedItem != null)
						{
							SelectedItem.IsActive = false;
						}
						// Clearing ItemClicked makes the next OnPaint open the newly selected
						// item, also after Reset has cleared the selection.
						ItemClicked = false;
						item.IsActive = true;
						SelectedIndex = item.ID;							
						SelectedItem = item;
						OnSelectedIndexChanged(EventArgs.Empty);
                    }
					// Zeroing the rate stops any leftover glide on the timer's next tick.
					kineticScrollRate = 0;
				}

			}
			else
			{
				// On release after a drag, the timer continues from the last move delta still held
				// in kineticScrollRate.
				draggedDistance = e.Y - lastMousePosition.Y;
				kineticScrollAnimation.Enabled = true;
			}
			lastMousePosition = new Point(-1, -1);
			Capture = false;
			mouseIsDown = false;
			Invalidate();
		}
		#endregion
	
		#region Selection

		/// <summary>
		/// Only the "book" and "chapter" Type values are passed to rbBible, each with true; any
		/// other Type does nothing.
		/// </summary>
		private void BookListItem_SELECTED(BookListItem bk)
		{
			switch (bk.Type)
			{
				case "book":
					rbBible.BookChapterEvt_Clicked(bk, true);
					break;
				case "chapter":
					rbBible.ChapterEvt_Clicked(bk, true);
					break;
			}
		}
		
		#endregion 

		#region GetItemAt

		private object GetItemAt(int xPos, int yPos)
		{
			// Item bands start at scrollPosition and each is ListItemHeight tall: at
			// scrollPosition -150 with 70 pixel items, a y of 30 falls in item 2's band, from -10
			// to 60.
			int y = scrollPosition;
			foreach (BookListItem item in ListItems)
			{
				int itemY = y + ListItemHeight;
				if (yPos >= y && yPos < itemY)
				{
					return item;
				}
				y = itemY;
			}
			return null;
		}
		#endregion

		#region Reset

		public void Reset(Boolean scrollReset)
		{ 
			if(scrollReset == true) scrollPosition = 0;
			// Starting the timer applies one more decaying step of any leftover rate; clearing
			// SelectedItem lets the next tap select and open an item again.
			kineticScrollAnimation.Enabled = true;
            if (SelectedItem != null) SelectedItem = null;
		}
		#endregion

		#region OnPaint

		protected override void OnPaint(PaintEventArgs e)
		{
			// Everything is drawn into the back buffer first and copied to the screen in one call,
			// and the empty OnPaintBackground keeps the screen from being erased in between.
			Graphics g = Graphics.FromImage(bmpBackBuffer);
			try
			{
				DrawItems(g);
				DrawScrollPosition(g);
			}
			finally
			{
				if (g != null)
					g.Dispose();
			}
			e.Graphics.DrawImage(bmpBackBuffer, 0, 0);
			base.OnPaint(e);

			// ItemClicked is set before the handler runs, so each selection is passed on only
			// once, on the paint that follows the tap's Invalidate.
			if (SelectedItem != null && !ItemClicked)
			{
				ItemClicked = true;
				BookListItem_SELECTED(SelectedItem);
			}
		}
		#endregion

        #region Method - UpdateTotalListHeight
        private void UpdateTotalListHeight()
		{
			// For 10 items of 70 pixels, this gives 710, adding one pixel per item; drawing and
			// clamping read the TotalListHeight property instead of this field.
			totalListHeight = (ListItems == null ? 0 : (ListItems.Count * ItemHeight) + ListItems.Count);
		}
		#endregion

		#region Property - SelectedIndex
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set { selectedIndex = value;  }
		}
		#endregion

		#region Property - SelectedItem
		public BookListItem SelectedItem
		{
			get { return selectedItem; }
			set
			{
				selectedItem = value;
			}
		}
		#endregion
        #endregion
        private Bitmap bitmapArrowImage;
        private Bitmap bitmapSelectedImage;
        private System.Drawing.Bitmap rightArrow;
        private System.Drawing.Bitmap selectionBitmap;
    }
}
