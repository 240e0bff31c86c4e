using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.Web.Services;
using torleVel;

namespace torleVel
{
    /// <summary>
    /// The information of a translation:
    /// ID
    /// Full Title of the translation
    /// Code e.g. in NIV the code is 11C5 this is used in the db. But the original text file has the same number
    /// Filename is retrived from the file that use the Code.txt. E.g. for Code 11C5 that file is in NewCC/11C5.txt
    /// </summary>
    public class BookTranslation
    {
        private int _ID;
        private bool isActive = false;
        private string _Title = "";
        private string _Code = "";
        private string _Filename = "";
        private Rectangle rect;

        /// <summary>
        /// Constructor. Needs four elements in the sequence described in the class description
        /// </summary>
        /// <param name="id"></param>
        /// <param name="code"></param>
        /// <param name="title"></param>
        /// <param name="filename"></param>
        public BookTranslation(int id, string code, string title, string filename)
        {
            // The argument order is id, code, title, filename, with code before title.
            Title = title;
            Code = code;
            ID = id;
            Filename = filename;
            // ScreenFactor is copied once. Later changes in Common do not affect existing rows.
            ScreenFactor = Common.Instance.ScreenFactor;
            // A full-area default, which a list replaces with the row's band before painting.
            this.Rect = new Rectangle(0, 0, Common.Instance.bkRect.Width, Common.Instance.bkRect.Height - Common.Instance.FooterHeight);
        }


        public Rectangle Rect { get => rect; set => rect = value; }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public int ScreenFactor { get; set; } = 0;

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }
        public string Filename
        {
            get { return _Filename; }
            set { _Filename = value; }
        }
        public void DoPaint(Graphics g)
        {
            Brush brush;
            Pen p;
            // Active rows are painted over the highlight bands, so they use white text and arrow.
            if (!IsActive)
            {
                brush = Common.Instance.FontBrush;
                p = Common.Instance.Pen2;
            }
            else
            {
                brush = Common.Instance.BookBrushWhite;
                p = Common.Instance.HighTextPenWhite;
            }

            // Draw text
            string displayText = Common.Instance.TruncateOneLine(g, Title, Common.Instance.BookFont, Rect.Width - 10 - 16 * ScreenFactor);
            Size dim = g.MeasureString(displayText, Common.Instance.BookFont).ToSize();
            g.DrawString(displayText, Common.Instance.BookFont, brush, Rect.Left + 8 * ScreenFactor,
               Rect.Top + 3 * ScreenFactor);

            // Draw text
            displayText = Common.Instance.TruncateOneLine(g, Code, Common.Instance.SubFont, Rect.Width - 10 - 16 * ScreenFactor);
            // The code goes on a second line, below the measured title height plus 4 *
            // ScreenFactor. With ScreenFactor 2 and width 480, it may take 480 - 10 - 32 = 438 px.
            g.DrawString(displayText, Common.Instance.SubFont, brush, Rect.Left + 8 * ScreenFactor,
                Rect.Top + dim.Height + 4 * ScreenFactor);

            // Arrow
            int xPos = Rect.Left + Rect.Width - 12 * ScreenFactor;
            int xPos2 = (xPos + 4 * ScreenFactor);
            int yPos = Rect.Top + (Rect.Height / 2);
            int topPos = yPos - 4 * ScreenFactor;
            int bottomPos = yPos + 4 * ScreenFactor;
            g.DrawLines(p, new Point[] { new Point(xPos, topPos), new Point(xPos2, yPos), new Point(xPos, bottomPos) });

            // Bottom border
            using (Pen border = new Pen(Color.FromArgb(255, 168, 171, 173)))
                g.DrawLine(border, 0, Rect.Bottom, Rect.Width, Rect.Bottom);

        }
    }

    /// <summary>
    /// The information of a book
    /// ID
    /// Full title of the translation
    /// Code
    /// Filename
    /// DownloadURL, where to downlod the file
    /// </summary>
    public class BookDownload
    {
        private int _ID;
        private bool isActive = false;
        private string _Title = "";
        private string _Code = "";
        private string _Filename = "";
        private string _DownloadURL = "";
        private Rectangle rect;

        public BookDownload(int id, string code, string title, string filename, string downloadurl)
        {
            Title = title;
            Code = code;
            ID = id;
            Filename = filename;
            DownloadURL = downloadurl;
            // ScreenFactor is copied once. Later changes in Common do not reach this row.
            ScreenFactor = Common.Instance.ScreenFactor;
            // A full-area default. TranslationDownloadList sets the real row band on every paint.
            Rect = new Rectangle(0, 0, Common.Instance.bkRect.Width, Common.Instance.bkRect.Height - Common.Instance.FooterHeight);
        }

        public Rectangle Rect { get => rect; set => rect = value; }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public int ScreenFactor { get; set; } = 0;

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }
        public string Filename
        {
            get { return _Filename; }
            set { _Filename = value; }
        }
        public string DownloadURL
        {
            get { return _DownloadURL; }
            set { _DownloadURL = value; }
        }

        public void DoPaint(Graphics g)
        {
            Brush brush;
            Pen p;
            // Active rows are painted over the highlight bands, so they use white text and arrow.
            if (!IsActive)
            {
                brush = Common.Instance.FontBrush;
                p = Common.Instance.Pen2;
            }
            else
            {
                brush = Common.Instance.BookBrushWhite;
                p = Common.Instance.HighTextPenWhite;
            }

            // Draw text
            string displayText = Common.Instance.TruncateOneLine(g, Title, Common.Instance.BookFont, Rect.Width - 10 - 16 * ScreenFactor);
            Size dim = g.MeasureString(displayText, Common.Instance.BookFont).ToSize();
            g.DrawString(displayText, Common.Instance.BookFont, brush, Rect.Left + 8 * ScreenFactor,
               Rect.Top + 3 * ScreenFactor);

            // Draw text
            displayText = Common.Instance.TruncateOneLine(g, Code, Common.Instance.SubFont, Rect.Width - 10 - 16 * ScreenFactor);
            // The second line sits under the measured title height plus 4 * ScreenFactor.
            g.DrawString(displayText, Common.Instance.SubFont, brush, Rect.Left + 8 * ScreenFactor,
                Rect.Top + dim.Height + 4 * ScreenFactor);

            // Arrow
            int xPos = Rect.Left + Rect.Width - 12 * ScreenFactor;
            int xPos2 = (xPos + 4 * ScreenFactor);
            int yPos = Rect.Top + (Rect.Height / 2);
            int topPos = yPos - 4 * ScreenFactor;
            int bottomPos = yPos + 4 * ScreenFactor;
            g.DrawLines(p, new Point[] { new Point(xPos, topPos), new Point(xPos2, yPos), new Point(xPos, bottomPos) });

            // Bottom border
            using (Pen border = new Pen(Color.FromArgb(255, 168, 171, 173)))
                g.DrawLine(border, 0, Rect.Bottom, Rect.Width, Rect.Bottom);

        }
    }

    /// <summary>
    /// The information of a combo list. 
    /// Title
    /// Code
    /// Filename
    /// </summary>
    public class BookCombo
    {
        private string _Title = "";
        private string _Code = "";
        private string _Filename = "";

        public BookCombo() { }

        public BookCombo(string title, string code, string filename)
        {
            Title = title;
            Code = code;
            Filename = filename;
        }

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }
        public string Filename
        {
            get { return _Filename; }
            set { _Filename = value; }
        }
    }

    /// <summary>
    /// The information of a chapter or a book. Since in the Roma Bible a book is just a super chapter.
    /// isActive:: if it has been selected. Using .NET grid
    /// ID::the db ID
    /// SubItemCount:: the chapters in a book or the verses in a chapter
    /// Title:: The name of the book or the chapter's name
    /// Type::"Chapter" or "Book"
    /// ParentID:: The db ID for a chapter's parent
    /// </summary>
    public class BookChapter
    {
        private bool isActive = false;
        private int _ID;
        private int _SubItemCount;
        private string _Type = "";
        private string _Title = "";

        //if type is chapter then parentID is useless 
        private int _ParentID;

        public BookChapter()
        {
        }
        public BookChapter(int id, string title, int subItemCount, string type, int parentID)
        {
            Title = title;
            ID = id;
            SubItemCount = subItemCount;
            Type = type;
            ParentID = parentID;
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public int SubItemCount
        {
            get { return _SubItemCount; }
            set { _SubItemCount = value; }
        }

        public int ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        /// <summary>
        /// Each Get method returns the matching property unchanged.
        /// </summary>
        public int GetID()
        {
            return ID;
        }

        public int GetSubItemCount()
        {
            return SubItemCount;
        }

        public string GetTitle()
        {
            return Title;
        }

        public int GetParentID()
        {
            return ParentID;
        }
    }
}
