/*
 * A drag-to-scroll list of BookListItem rows that keeps gliding after release, slowing until it
 * stops. A mouse press captures the mouse and records where it started. A drag moves the vertical
 * offset by the distance dragged and sets the velocity to half of it. On release, the list either
 * stops or starts the timer, which applies and decays that velocity. Changes to items, size or row
 * height go through Reset, which clears selection and scroll, rebuilds the back buffer and raises
 * SelectedItemChanged. BeginUpdate and EndUpdate hold off Reset between them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;


namespace torleVel
{
    public class RBListBox : UserControl
    {
        public RBListBox()
        {
            // The buffer is sized to the current client area, at least 1 by 1, and is rebuilt on
            // every Reset.
            CreateBackBuffer();

            // The timer ticks every 10 ms once enabled, and each tick moves the glide one step.
            m_timer.Interval = 10;
            m_timer.Tick += new EventHandler(m_timer_Tick);
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is disabled here so no further tick can scroll or invalidate the control.
            CleanupBackBuffer();
            m_timer.Enabled = false;
            base.Dispose(disposing);
        }

        public event EventHandler SelectedItemChanged;
        public event EventHandler SelectedItemClicked;

        #region Methods

        public BookListItem this[int index]
        {
            get
            {
                // An out-of-range index throws, as List indexing does.
                return m_items[index];
            }
        }

        public int SelectedIndex
        {
            get
            {
                // Every Reset sets this to -1, but it starts at 0.
                return m_selectedIndex;
            }
        }

        public BookListItem SelectedItem
        {
            get
            {
                return m_selectedItem;
            }
        }

        public int Count
        {
            get
            {
                return m_items.Count;
            }
        }

        public int MaxVelocity
        {
            get
            {
                return m_maxVelocity;
            }
            set
            {
                m_maxVelocity = value;
            }
        }

        public int ItemHeight
        {
            get
            {
                return m_itemHeight;
            }
            set
            {
                m_itemHeight = value;
                // Row offsets depend on the row height, so a new height resets scroll and
                // selection.
                Reset();
            }
        }

        public void AddItem(BookListItem item)
        {
            // Each added item is marked inactive.
            item.IsActive = false;
            m_items.Add(item);
            Reset();
        }

        public void RemoveItem(BookListItem item)
        {
            // If the item is not in the list, nothing is removed, but Reset still runs.
            m_items.Remove(item);
            Reset();
        }

        public void Clear()
        {
            m_items.Clear();
            Reset();
        }

        public void Invalidate(BookListItem item)
        {
            // For an item not in the list, IndexOf gives -1, so the rectangle lies one row above
            // the first.
            Rectangle rect = ItemBounds(m_items.IndexOf(item));
            if (this.Bounds.IntersectsWith(rect))
                this.Invalidate(rect);
        }

        public void BeginUpdate()
        {
            // While this is set, Reset returns at once, so a batch of adds does not clear and
            // redraw after each one.
            m_updating = true;
        }

        public void EndUpdate()
        {
            m_updating = false;
            // One Reset covers every change made since BeginUpdate.
            Reset();
        }

        #endregion

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Reset();
        }

        private void m_timer_Tick(object sender, EventArgs e)
        {
            // Gliding pauses while the mouse is held, because a press sets Capture, so a tap
            // freezes a glide in place.
            if (Capture || m_velocity == 0)
                return;

            m_yOffset += m_velocity;
            ClipScrollPosition();

            // The speed drops by one every fifth tick: a speed of 15 stops after 75 ticks, about
            // 750 ms at the 10 ms interval.
            if ((++m_timerCount % 5) == 0)
            {
                // m_timerCount is never reset, so a new glide's first slowdown may come sooner
                // than five ticks.
                if (m_velocity < 0)
                    m_velocity++;
                else if (m_velocity > 0)
                    m_velocity--;
            }

            // ClipScrollPosition may already have zeroed the velocity at either end, which also
            // ends the glide here.
            if (m_velocity == 0)
                m_timer.Enabled = false;

            this.Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Prevent flicker
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);


        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Capture = true;
            m_oldX = e.X;
            m_oldY = e.Y;
            m_mouseDownY = e.Y;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                // Dragging from 200 up to 180 gives deltaY 20, a velocity of 10 and an offset 20
                // further down the list.
                int deltaY = m_oldY - e.Y;
                // Integer division means a 1 pixel move gives velocity 0.
                m_velocity = deltaY / 2;
                ClipVelocity(ref m_velocity);

                m_yOffset += deltaY;
                ClipScrollPosition();

                m_oldX = e.X;
                m_oldY = e.Y;

                this.Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // With a row height of 40, a release 30 pixels from the press stops the list, while
            // one 60 away starts the glide.
            if (Math.Abs(e.Y - m_mouseDownY) < m_itemHeight)
                m_velocity = 0;
            else
                m_timer.Enabled = true;

            // Storing -1 marks that no press is in progress.
            m_mouseDownY = -1;
            Capture = false;
            this.Invalidate();
        }

        private void Reset()
        {
            if (m_updating)
                return;

            m_timer.Enabled = false;
            m_selectedItem = null;
            m_selectedIndex = -1;
            Capture = false;

            m_velocity = 0;
            m_yOffset = 0;

            CreateBackBuffer();
            this.Invalidate();

            // This is raised on every Reset that is not held off, even if nothing was selected.
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, new EventArgs());
        }

        private void CleanupBackBuffer()
        {
            if (m_backBufferBitmap != null)
            {
                m_backBufferBitmap.Dispose();
                m_backBufferBitmap = null;
                m_backBuffer.Dispose();
                m_backBuffer = null;
            }
        }

        private void CreateBackBuffer()
        {
            CleanupBackBuffer();
            // Math.Max avoids a zero-sized Bitmap, which would throw.
            m_backBufferBitmap = new Bitmap(Math.Max(ClientSize.Width, 1), Math.Max(ClientSize.Height, 1));
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        /// <summary>
        /// Hitting either end also zeroes velocity so a glide stops there. The lowest offset is
        /// rows minus visible space: 20 rows of 40 is 800, and a 300 high control with a 30 header
        /// leaves 300 - 70 = 230, so the offset stops at 570. A list shorter than the space stays at 0.
        /// </summary>
        private void ClipScrollPosition()
        {
            if (m_yOffset < 0)
            {
                m_yOffset = 0;
                m_velocity = 0;
            }
            else if (m_yOffset > m_items.Count * m_itemHeight - (Bounds.Height - (ItemHeight + Common.Instance.HeaderHeight)))
            {
                m_yOffset = Math.Max(0, m_items.Count * m_itemHeight - (Bounds.Height - (ItemHeight + Common.Instance.HeaderHeight)));
                m_velocity = 0;
            }
        }

        private void ClipVelocity(ref int velocity)
        {
            // With the default maximum of 15, the velocity is held within -15 to 15.
            velocity = Math.Min(velocity, m_maxVelocity);
            velocity = Math.Max(velocity, -m_maxVelocity);
        }

        private Rectangle ItemBounds(int index)
        {
            // With row height 40, index 2 and offset 50, the row's top is Bounds.Top + 30.
            int top = Bounds.Top + ((m_itemHeight * index) - m_yOffset);
            return new Rectangle(Bounds.Left, top, Bounds.Width, m_itemHeight);
        }

        private int FindIndex(int y)
        {
            // This is the inverse of ItemBounds: y - Bounds.Top of 30 with offset 50 and height 40
            // gives 80 / 40 = 2.
            return (y + m_yOffset - Bounds.Top) / m_itemHeight;
        }

        private bool m_selected;

        private bool Selected
        {
            get
            {
                return m_selected;
            }

            set
            {
                m_selected = value;
            }
        }

        public int parentBaseHeight = 400;

        private int itemCount = 0;
        public int TotalHeight = 0;

        public int screenHeight = 300;
        private bool isAnimating = false;
        List<BookListItem> m_items = new List<BookListItem>();

        int m_maxVelocity = 15;
        /// <summary>
        /// This is read from Common.Instance when the control is constructed.
        /// </summary>
        int m_itemHeight = Common.Instance.BookItemHeight;
        const int TitleHeight = 30;
        bool m_updating = false;
        int m_oldX = 0;
        int m_oldY = 0;
        int m_yOffset = 0;
        int m_selectedIndex = 0;
        BookListItem m_selectedItem = null;
        int m_velocity = 0;
        int m_mouseDownY = -1;

        Bitmap m_backBufferBitmap;
        Graphics m_backBuffer;

        Timer m_timer = new Timer();
        /// <summary>
        /// This counts ticks across all glides and drives the every-fifth-tick slowdown.
        /// </summary>
        int m_timerCount = 0;
    }
}
