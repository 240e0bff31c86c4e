/*
 * Renders a touch-scrollable list of search hits into an off-screen bitmap that OnPaint copies to
 * the screen. Each hit shows its Content above a line made of BookTitle, ChapterID and ID. The
 * mouse handlers share scrollPosition, isAnimating and kineticScrollRate. A left-button drag past
 * a distance threshold moves the list directly, and on release a 10 ms timer keeps moving it by
 * the last drag step, shrinking that step each tick. A short tap selects the item under the
 * pointer and raises SelectedIndexChanged. CapScrollPosition keeps scrollPosition between zero and
 * a negative limit derived from parentBaseHeight.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

namespace torleVel
{
	public class RBSearchResultsListBox : Control 
	{
		private const int SCROLL_WIDTH = 20;
		private Bitmap bmpBackBuffer;
		private Brush brushScrollPosition;
		/// <summary>
		/// Pixels added to scrollPosition per timer tick; its sign gives the direction, and each
		/// tick divides it by scrollDecelerationRate.
		/// </summary>
		private float kineticScrollRate;
		private List<Text> allTextItems = new List<Text>();
				
		public List<Text> Items { get { return allTextItems; } }


		private int itemCount = 0;
		public int TotalHeight = 0;
		public int screenHeight = 300;
		private const int TitleHeight = 30;
		private const int itemHPadding = 4;
		/// <summary>
		/// Viewport height used for drawing cut-off, clamping and the scrollbar track, instead of
		/// ClientSize.Height.
		/// </summary>
		public int parentBaseHeight = 400;

		private Point lastMousePosition;

		private bool isAnimating = false;
		private bool mouseIsDown = false;
		private Point mouseDownPosition;
		/// <summary>
		/// Pointer-down point that OnMouseUp compares against to tell a tap from a long vertical
		/// move.
		/// </summary>
		private Point OLD_mouseDownPosition = new Point(-1, -1);
		private float dpiY;	// the dpi of this device 

		private int totalListHeight = 0;
		/// <summary>
		/// Y offset added to every item's position; zero shows the first item at the top, and more
		/// negative values show items further down.
		/// </summary>
		private int scrollPosition;
		private Timer kineticScrollAnimation;

		private int draggedDistance = 0;

		private const float scrollDecelerationRate = 1.2f;
		private const float scrollStartDistanceInches = 0.2f;


		public int ItemHeight = 110;
		public int LineHeight = 1;
		private const int vPadding = 1;
		
		public event EventHandler SelectedIndexChanged;

		/// <summary>
		/// Stays -1 until a tap selects an item; after that it holds the item's ID rather than its
		/// list position.
		/// </summary>
		private int selectedIndex = -1;
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set { selectedIndex = value; }
		}

		private Text selectedItem;
		public Text SelectedItem
		{
			get { return selectedItem; }
			set { selectedItem = value;  }
		}

		private string appPath = "";


		public RBSearchResultsListBox()
		{
			// Bitmap rejects zero sizes, so each side is at least 1 before layout; OnResize
			// replaces this buffer.
			bmpBackBuffer = new Bitmap(Math.Max(ClientSize.Width, 1), Math.Max(ClientSize.Height, 1));

			brushScrollPosition = new SolidBrush(Color.Gray);
			scrollPosition = 0;

			totalListHeight = 0;
			
			kineticScrollAnimation = new Timer();
			kineticScrollAnimation.Interval = 10;
			kineticScrollAnimation.Tick += new EventHandler(KineticScrollAnimation_Tick);
			// Read once here; OnMouseMove uses it to turn the drag threshold from inches into
			// pixels.
			using (Graphics g = CreateGraphics())
			{
				dpiY = g.DpiY;
			}

			APP_PATH = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
		}

		public string APP_PATH
		{
			get { return appPath; }
			set { appPath = value; }
		}


		protected int TotalListHeight
		{
			get
			{
				// Counts ItemHeight and the separator pixel of each item, as DrawItems lays them out.
				return allTextItems.Count * (ItemHeight + LineHeight); 
			}
		}


		protected int ItemCount
		{
			// Never returns zero, so an empty list counts as one item.
			get { return allTextItems.Count > 0 ? allTextItems.Count : 1; }
		}

		protected void SetItemCount()
		{
			itemCount++;
		}

		private Bitmap rightArrow;
		public Bitmap RightArrow
		{
			get { return rightArrow; }
			set { rightArrow = value; }
		}

		private Bitmap selectionBitmap;
		public Bitmap SelectionBitmap
		{
			get { return selectionBitmap; }
			set { selectionBitmap = value; }
		}


		// add an item to the listbox
		public void AddItem(Text item)
		{
			allTextItems.Add(item);
		}

		// clears all items from the listbox
		public void Clear()
		{
			allTextItems.Clear();
		}


		internal int GetItemWidth()
		{
			return (Width);
		}

		/// <summary>
		/// Left empty so the background is not erased before OnPaint covers the whole client area
		/// with the back buffer.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			CleanupBackBuffer();
			if (kineticScrollAnimation != null) kineticScrollAnimation.Dispose();
			kineticScrollAnimation = null;
			if (brushScrollPosition != null) brushScrollPosition.Dispose();
			brushScrollPosition = null;

			// RightArrow is only dropped, not disposed, unlike SelectionBitmap.
			RightArrow = null;
			if (SelectionBitmap != null) SelectionBitmap.Dispose();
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
			// Recreates the buffer at the new client size so later paints fill the whole control.
			UpdateBackBuffer();
			base.OnResize(e);
		}

		private void UpdateBackBuffer()
		{
			CleanupBackBuffer();
			bmpBackBuffer = new Bitmap(Math.Max(ClientSize.Width, 1), Math.Max(ClientSize.Height, 1));
		}


		private Bitmap bitmapSelectedImage = null;
		private Bitmap bitmapArrowImage = null;


		private void DrawItems(Graphics g)
		{
			int border_width = GetItemWidth();
			int item_height = ItemHeight;
			int yCenterL1 = item_height / 2;

			// With ItemHeight 110, the content box starts 10 px below the item top and is 80 px
			// tall, and the reference box starts 82 px down and is 30 px tall.
			int elementHeight = item_height - TitleHeight;
			int elementHeight2 = TitleHeight;

			// Running top of the current item, which advances by ItemHeight plus one separator
			// pixel per item, the same layout GetItemAt walks.
			int modifiedYAddress = scrollPosition;
			g.Clear(Common.Instance.BackColor);
			Font mainTextFont = new Font("Arial", 9f, FontStyle.Bold);
			
			Font moduleFont = new Font("Arial", 7f, FontStyle.Bold);

			SolidBrush textBrushD = new SolidBrush(Color.FromArgb(32, 32, 32));
			SolidBrush textBrushL = new SolidBrush(Color.FromArgb(251, 251, 251));

			StringFormat alignment = new StringFormat();
			alignment.Alignment = StringAlignment.Near;

			if (bitmapArrowImage != null)
				bitmapArrowImage.Dispose();

			if (bitmapSelectedImage != null)
				bitmapSelectedImage.Dispose();



			// Every item advances the running y whether or not it is drawn. Text is drawn only
			// while the item's top is above parentBaseHeight - 10.
			foreach (Text textItem in allTextItems)
			{

				//find an offset of a few pixles above the items so that they show but don't vanish completly until they are completly off the list


				if ((modifiedYAddress + (allTextItems.Count * ItemHeight)) > 0
					&& modifiedYAddress < parentBaseHeight - 10)
				{
					// top half row string box position default
					Rectangle boundsDrawing = new Rectangle(12, modifiedYAddress + 10, ClientSize.Width - 10, elementHeight);

					//bottom half row string box default
					Rectangle boundsModule = new Rectangle(12, modifiedYAddress + elementHeight + 2, ClientSize.Width - 10, elementHeight2);


					// For ItemHeight 110, yCenterL1 is 55, so the selected row gets a lighter
					// upper 55 px band and a darker lower one, with light text over both.
					if (textItem == SelectedItem)
					{
						SolidBrush aBrush = new SolidBrush(Color.FromArgb(112, 112, 112));
						SolidBrush aBrushD = new SolidBrush(Color.FromArgb(40, 40, 40));

						g.FillRectangle(aBrush, 0, modifiedYAddress, border_width, yCenterL1);
						g.FillRectangle(aBrushD, 0, modifiedYAddress + yCenterL1, border_width, yCenterL1);

						g.DrawString(textItem.Content, mainTextFont, textBrushL, boundsDrawing, alignment);
						g.DrawString(textItem.BookTitle + " " + textItem.ChapterID + ":" + textItem.ID, moduleFont, textBrushL, boundsModule, alignment);
						aBrush.Dispose();
						aBrushD.Dispose();
					}
					else
					{
						g.DrawString(textItem.Content, mainTextFont, textBrushD, boundsDrawing, alignment);
						g.DrawString(textItem.BookTitle + " " + textItem.ChapterID + ":" + textItem.ID, moduleFont, textBrushD, boundsModule, alignment);

					}
				}




				modifiedYAddress = modifiedYAddress + ItemHeight;

				// The separator sits ItemHeight below the item top; the following +1 starts the
				// next item just under it.
				using (Pen separatorPen = new Pen(Color.FromArgb(168, 171, 173)))
					g.DrawLine(separatorPen, 0, modifiedYAddress, border_width, modifiedYAddress);

				modifiedYAddress = modifiedYAddress + 1;
			}


			if (bitmapSelectedImage != null)
				bitmapSelectedImage = null;

			mainTextFont.Dispose();
			moduleFont.Dispose();
			textBrushD.Dispose();
			textBrushL.Dispose();
			alignment.Dispose();
		}

		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if (SelectedIndexChanged != null) SelectedIndexChanged(this, e);
		}

		private void DrawScrollPosition(Graphics g)
		{
			// The track runs over parentBaseHeight minus 2 pixels, not over the control's own
			// height.
			int scrollMinHeight = parentBaseHeight - 2;

			// With 10 items (1110) and parentBaseHeight 400, the thumb is 398*398/1110 = 143 px
			// tall. At scrollPosition -555 its top sits at 1 + 199 = 200.
			float positionRate = (TotalListHeight == 0) ? (0) : Math.Min(1, ((float)-scrollPosition / TotalListHeight));
			float sizeRate = (TotalListHeight == 0) ? (1) : Math.Min(1, ((float)scrollMinHeight / TotalListHeight));

			int scrollTop = 1 + (int)Math.Round(scrollMinHeight * positionRate);
			int height = (int)Math.Round(scrollMinHeight * sizeRate);

			g.FillRectangle(brushScrollPosition, new Rectangle(Width - 6 - 1, scrollTop, 8, height));
		}

		private void ScrollListBoxAnimation()
		{
			// Starting from a release step of 30, successive ticks move about 25, 20, 17, 14 and
			// so on. The timer stops once the step is within ±1.
			kineticScrollRate = kineticScrollRate / scrollDecelerationRate;
			scrollPosition = scrollPosition + (int)kineticScrollRate;
			CapScrollPosition();

			Invalidate();

			isAnimating = true;

			if (Math.Abs(kineticScrollRate) <= 1)
			{
				kineticScrollAnimation.Enabled = false;
				isAnimating = false;
			}
		}

		private void KineticScrollAnimation_Tick(Object sender, EventArgs e)
		{
			// While the button is held the drag moves the list directly, so ticks do nothing.
			if (!mouseIsDown)
			{
				ScrollListBoxAnimation();
			}
		}

		private void CapScrollPosition()
		{
			// limit the scroll position to bounds
			int scrollMax = parentBaseHeight - ItemHeight - TotalListHeight;

			// With 10 items, ItemHeight 110 and parentBaseHeight 400, scrollMax is 400 - 110 -
			// 1110 = -820. With 2 items it is +68, and the zero check below then pins short lists
			// at the top.
			if (scrollPosition <= scrollMax)
			{
				scrollPosition = scrollMax;
			}

			// Only the top bound zeroes the rate. At the bottom bound the timer keeps ticking
			// until the rate decays.
			if (scrollPosition > 0)
			{
				scrollPosition = 0;
				kineticScrollRate = 0f;
			}
		}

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
			Point mousePosition = new Point(e.X, e.Y);

			if (e.Button == MouseButtons.Left)
			{
				if (!isAnimating)
				{
					// At 96 dpi the threshold is 0.2 × 96 = 19.2 px, so a 20 px straight-line move
					// from the press point starts dragging.
					int downMoveX = (mouseDownPosition.X - mousePosition.X);
					int downMoveY = (mouseDownPosition.Y - mousePosition.Y);

					int distance = (int)Math.Sqrt((downMoveX * downMoveX) + (downMoveY * downMoveY));

					if (distance > scrollStartDistanceInches * dpiY)
					{
						isAnimating = true;
						kineticScrollRate = distance;
						mousePosition = mouseDownPosition;
					}
				}

				if (isAnimating)
				{
					// This is the delta since the previous move event, so the list follows the
					// pointer step by step. The last step becomes the release velocity.
					int moveY = (e.Y - lastMousePosition.Y);
				
					kineticScrollRate = moveY;
					scrollPosition = scrollPosition + moveY;

					Invalidate();
					CapScrollPosition();
				}

				lastMousePosition = new Point(e.X, e.Y);


				Invalidate();
			}

			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (isAnimating)
			{
				draggedDistance = e.Y - lastMousePosition.Y;
				// The timer continues from kineticScrollRate, which is the final move delta.
				kineticScrollAnimation.Enabled = true;
			}
			else
			{
				// A release less than one ItemHeight vertically from the press counts as a tap.
				if (Math.Abs(e.Y - OLD_mouseDownPosition.Y) < (ItemHeight))
				{
					Text item = GetItemAt(e.X, e.Y) as Text;

					if (item != null)
					{
						if (SelectedItem != null)
						{
							// Clears the flag on the previous selection so only one item is active
							// at a time.
							SelectedItem.IsActive = false;
						}
						item.IsActive = true;

						SelectedIndex = item.ID;
						SelectedItem = item;
						OnSelectedIndexChanged(EventArgs.Empty);
					}

					kineticScrollRate = 0f;
				}
			}

			// Capture is released and state is cleared so the next press starts fresh.
			lastMousePosition = new Point(-1, -1);
			Capture = false;
			mouseIsDown = false;

			Invalidate();
		}


		private void bookChapter_SELECTED(Text textItem)
		{
			rbBible.SearchResultEvt_Clicked(textItem);
		}

		private object GetItemAt(int x, int y)
		{
			// With scrollPosition -115, the first item spans -115 to -6 and the second starts at
			// -4, so y = 0 hits the second item. Separator pixels and points past the end return
			// null.
			int modifiedYAddress = scrollPosition;
			foreach (Text item in allTextItems)
			{
				int itemBottom = modifiedYAddress + ItemHeight;
				if ((y >= modifiedYAddress) && (y < itemBottom))
				{
					return item;
				}

				modifiedYAddress = itemBottom + 1;
			} //end for loop

			return null;
		}

		public void Reset(bool scrollReset)
		{
			if (scrollReset)
				scrollPosition = 0;

			// If the rate is already within ±1, the first tick repaints once and disables the
			// timer again.
			kineticScrollAnimation.Enabled = true;

			if (SelectedItem != null)
				SelectedItem = null;
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			// Items and scrollbar are drawn into the back buffer first, then copied to the screen
			// in one DrawImage.
			Graphics g = Graphics.FromImage(bmpBackBuffer);
			try
			{
				DrawItems(g);
				DrawScrollPosition(g);
			}
			finally
			{
				if (g != null) g.Dispose();
			}

			e.Graphics.DrawImage(bmpBackBuffer, 0, 0);
			base.OnPaint(e);

			// This runs on every repaint while SelectedItem is set, not only on the paint after a
			// tap.
			if (SelectedItem != null)
			{
				bookChapter_SELECTED(SelectedItem);
			}
		}


		private void UpdateTotalListHeight()
		{
			// Stores the same value TotalListHeight computes: items times ItemHeight plus one
			// LineHeight each.
			totalListHeight =	(allTextItems == null) ? 0 :
								(allTextItems.Count * ItemHeight) + (allTextItems.Count * LineHeight);
		}

	}
}
