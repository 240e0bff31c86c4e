/*
 * Holds one shared set of layout sizes, fonts, brushes and pens that drawing code reads through
 * Common.Instance, plus a helper that fits text on one line. The private constructor runs once,
 * when Instance is initialised. It fixes row, header and footer heights, takes the screen's
 * working area, and sets ScreenFactor to 2 on screens whose longer side exceeds 400 pixels, which
 * doubles every pen width. ClientRectangle and bkRect keep whatever size they are given but are
 * moved to Y 0. The paint bitmaps and graphics are only stored here and stay null until some
 * caller assigns them.
 */
using System;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.Windows.Forms;


namespace torleVel
{
    sealed class Common
    {

        /// <summary>
        /// Built during type initialisation, so the screen size and platform are read once; values
        /// taken later from Instance reflect the device as it was at that moment.
        /// </summary>
        public readonly static Common Instance = new Common();

        public Color bgColor = Color.FromArgb(232, 232, 232);
        /// <summary>
        /// BackColor is the grey that TranslationDownloadList clears its rows to before drawing,
        /// and it matches BackColorBrush.
        /// </summary>
        public Color BackColor = Color.FromArgb(232, 232, 232);
        public Color LabelColor = Color.FromArgb(232, 232, 232);
        public SolidBrush BookBrush = new SolidBrush(Color.FromArgb(32, 32, 32));
        public SolidBrush BookBrushWhite = new SolidBrush(Color.FromArgb(251, 251, 251));

        private Common()
        {
            // These pixel heights are not multiplied by ScreenFactor; TranslationDownloadList
            // takes BookItemHeight as its row height, so rows stay 70 pixels on either screen
            // class.
            BookItemHeight = 70;
            HeaderHeight = 80;
            FooterHeight = 60;
            ScreenFactor = 1;
            ScreenFactorSuffix = string.Empty;
            // The setter keeps the working area's width and height but resets Y, so a working area
            // at Y 26 with height 268 becomes a rectangle at Y 0 with height 268.
            ClientRectangle = Screen.PrimaryScreen.WorkingArea;
            // A 480 by 640 screen gives 640, which is above 400, so ScreenFactor becomes 2 and the
            // suffix "2"; a 240 by 320 screen gives 320 and keeps factor 1 with an empty suffix.
            int maxResolution = Math.Max(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            if (maxResolution > 400)
            {
                ScreenFactor = 2;
                ScreenFactorSuffix = "2";
            }

            // True only when SystemSettings reports the PocketPC platform; any other Windows CE
            // platform leaves it false.
            TouchDevice = SystemSettings.Platform == WinCEPlatform.PocketPC;
            // Font sizes are fixed point sizes and do not use ScreenFactor.
            Font = new Font("Arial", 8.55f, FontStyle.Bold);
            InputFont = new Font("Arial", 11.15f, FontStyle.Regular);
            BookFont = new Font("Arial", 9.25f, FontStyle.Regular);
            SubFont = new Font("Arial", 7.45f, FontStyle.Regular);
            SmallFont = new Font("Arial", 7f, FontStyle.Regular);
            FontBrush = new SolidBrush(SystemColors.WindowText);
            InputFontBrush = new SolidBrush(Color.FromArgb(48, 48, 48));
            GrayBrush = new SolidBrush(SystemColors.ScrollBar);
           BackBrush = new SolidBrush(SystemColors.Window);
            BackColorBrush = new SolidBrush(Color.FromArgb(232, 232, 232));
            HighBrush = new SolidBrush(SystemColors.Highlight);
            HighTextBrush = new SolidBrush(SystemColors.HighlightText);
            BookHighlightBrushTop = new SolidBrush(Color.FromArgb(112, 112, 112));
            BookHighlightBrushBottom = new SolidBrush(Color.FromArgb(40, 40, 40));
            // Pen widths do use ScreenFactor: with factor 2, Pen and BookPen are 2 pixels wide and
            // Pen2 and both highlight pens are 4.
            Pen = new Pen(Color.FromArgb(32, 32, 32), ScreenFactor);
            Pen2 = new Pen(SystemColors.WindowText, 2 * ScreenFactor);
            BookPen = new Pen(Color.FromArgb(168, 171, 173), ScreenFactor);
            HighTextPenWhite = new Pen(Color.FromArgb(255, 255, 255), 2 * ScreenFactor);
            HighTextPen2 = new Pen(Color.FromArgb(32, 32, 32), 2 * ScreenFactor);
        }

        private Rectangle clientRectangle;
        public Rectangle ClientRectangle
        {
            get
            {
                return clientRectangle;
            }
            set
            {
                clientRectangle = value;
                clientRectangle.Y = 0;
            }
        }

        private Rectangle _bkRect;
        /// <summary>
        /// Same rule as ClientRectangle: Y is forced to 0. TranslationDownloadList sizes its back
        /// buffer from this rectangle's width and height when it is built, so bkRect needs a real
        /// size before such a list is created.
        /// </summary>
        public Rectangle bkRect
        {
            get
            {
                return _bkRect;
            }
            set
            {
                _bkRect = value;
                _bkRect.Y = 0;
            }
        }

        private int _headerHeight;
        public int HeaderHeight
        {
            get { return _headerHeight; }
            set { _headerHeight = value; }
        }
        private int _footerHeight;
        public int FooterHeight
        {
            get { return _footerHeight; }
            set { _footerHeight = value; }
        }
        private int _bookItemHeight;
        public int BookItemHeight
        {
            get { return _bookItemHeight; }
            set { _bookItemHeight = value; }
        }
        private int _screenFactor;
        public int ScreenFactor
        {
            get { return _screenFactor; }
            set { _screenFactor = value; }
        }
        private bool _touchDevice;
        public bool TouchDevice
        {
            get { return _touchDevice; }
            set { _touchDevice = value; }
        }
        private string _screenFactorSuffix;
        public string ScreenFactorSuffix
        {
            get { return _screenFactorSuffix; }
            set { _screenFactorSuffix = value; }
        }
        /// <summary>
        /// Nothing in this class creates or disposes the paint bitmaps or their graphics; they are
        /// plain slots shared through Instance.
        /// </summary>
        private Bitmap _paintBitmap;
        public Bitmap PaintBitmap
        {
            get { return _paintBitmap; }
            set { _paintBitmap = value; }
        }
        private Graphics _paintGraphics;
        public Graphics PaintGraphics
        {
            get { return _paintGraphics; }
            set { _paintGraphics = value; }
        }
        private Bitmap _paintCopyBitmap;
        public Bitmap PaintCopyBitmap
        {
            get { return _paintCopyBitmap; }
            set { _paintCopyBitmap = value; }
        }
        private Graphics _paintCopyGraphics;
        public Graphics PaintCopyGraphics
        {
            get { return _paintCopyGraphics; }
            set { _paintCopyGraphics = value; }
        }
        private Font _font;
        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }
        private Font _inputFont;
        public Font InputFont
        {
            get { return _inputFont; }
            set { _inputFont = value; }
        }
        private Font _bookFont;
        public Font BookFont
        {
            get { return _bookFont; }
            set { _bookFont = value; }
        }
        private Font _subFont;
        public Font SubFont
        {
            get { return _subFont; }
            set { _subFont = value; }
        }
        private Font _smallFont;
        public Font SmallFont
        {
            get { return _smallFont; }
            set { _smallFont = value; }
        }
        private Brush _fontBrush;
        public Brush FontBrush
        {
            get { return _fontBrush; }
            set { _fontBrush = value; }
        }
        private Brush _inputFontBrush;
        public Brush InputFontBrush
        {
            get { return _inputFontBrush; }
            set { _inputFontBrush = value; }
        }
        private Brush _grayBrush;
        public Brush GrayBrush
        {
            get { return _grayBrush; }
            set { _grayBrush = value; }
        }
        private Brush _backBrush;
        public Brush BackBrush
        {
            get { return _backBrush; }
            set { _backBrush = value; }
        }
        private Brush _backColorBrush;
        public Brush BackColorBrush
        {
            get { return _backColorBrush; }
            set { _backColorBrush = value; }
        }
        private Brush _highBrush;
        public Brush HighBrush
        {
            get { return _highBrush; }
            set { _highBrush = value; }
        }
        private Brush _highTextBrush;
        public Brush HighTextBrush
        {
            get { return _highTextBrush; }
            set { _highTextBrush = value; }
        }
        private Brush _bookHighlightBrushTop;
        public Brush BookHighlightBrushTop
        {
            get { return _bookHighlightBrushTop; }
            set { _bookHighlightBrushTop = value; }
        }
        private Brush _bookHighlightBrushBottom;
        public Brush BookHighlightBrushBottom
        {
            get { return _bookHighlightBrushBottom; }
            set { _bookHighlightBrushBottom = value; }
        }
        private Pen _pen;
        public Pen Pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        private Pen _pen2;
        public Pen Pen2
        {
            get { return _pen2; }
            set { _pen2 = value; }
        }
        private Pen _bookPen;
        public Pen BookPen
        {
            get { return _bookPen; }
            set { _bookPen = value; }
        }
        private Pen _highTextPen2;
        public Pen HighTextPen2
        {
            get { return _highTextPen2; }
            set { _highTextPen2 = value; }
        }
        private Pen _highTextPenWhite;
        public Pen HighTextPenWhite
        {
            get { return _highTextPenWhite; }
            set { _highTextPenWhite = value; }
        }


        /// <summary>
        /// Returns label unchanged when it measures strictly narrower than totalWidth; otherwise it
        /// removes the ellipsis width from the budget and cuts characters from the end until the
        /// text fits. Example: totalWidth 100, label 130 wide and "..." 12.4 wide give a budget of
        /// 88, and characters are removed until the text is no wider than 88. totalWidth must be
        /// larger than the ellipsis width for the loop to reach a fitting string.
        /// </summary>
        public string TruncateOneLine(Graphics g, string label, Font font, int totalWidth)
        {
            int lw = totalWidth;
            SizeF size = g.MeasureString(label, font);
            if (size.Width < lw) return label;

            string modified;
            // Adding 0.5 before the int cast rounds the ellipsis width to the nearest pixel rather
            // than always down, so 12.4 becomes 12 and 12.6 becomes 13.
            lw -= (int)(g.MeasureString("...", font).Width + 0.5);
            modified = label;
            while (g.MeasureString(modified, font).Width > lw)
            {
                modified = modified.Substring(0, modified.Length - 1);
            }
            // Trailing spaces are removed so the ellipsis sits right after a visible character;
            // the Length check keeps at least one character even if the cut text is all spaces.
            while (modified.Length > 1 && modified.EndsWith(" "))
            {
                modified = modified.Substring(0, modified.Length - 1);
            }
            return modified + "...";
        }
    }
}
