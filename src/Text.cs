/*
 * Holds one scripture text entry: its content, its own ID, the chapter and book IDs it belongs to,
 * the book title and an active flag. The five-argument constructor fills every field except
 * IsActive. The parameterless constructor leaves Content empty, the IDs at zero and BookTitle
 * null. GetTextID and GetContent return the same values as ID and Content.
 */
namespace torleVel
{
	using System;
	using Microsoft.WindowsCE.Forms;
    using System.Data.SqlServerCe;
    using System.Web.Services;
    using System.Windows.Forms;

	/// <summary>
    /// Text Object - Scripture Text type
	/// </summary>
	public class Text : UserControl
	{
		public Text()
		{ }

		public Text(int _id, string _text, int _chapterID, int _bookID, string _bookTitle)
		{
			Content = _text;
			ID = _id;
			ChapterID = _chapterID;
			BookID = _bookID;
			BookTitle = _bookTitle;
		}

        public int GetTextID()
        {
            return ID;
        }

        public string GetContent()
        {
            return Content;
        }

		private string _Content = "";

		public string Content
		{
			get { return _Content; }
			set { _Content = value; }
		}
		
		private int _ID;

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		private int _ChapterID;

		public int ChapterID
		{
			get { return _ChapterID; }
			set { _ChapterID = value; }
		}

		private int _BookID;
		
		public int BookID
		{
			get { return _BookID; }
			set { _BookID = value; }
		}

		private string _BookTitle;

		public string BookTitle
		{
			get { return _BookTitle; }
			set { _BookTitle = value; }
		}

		private Boolean isActive = false;

		public Boolean IsActive
		{
			get { return isActive; }
			set { isActive = value; }
		}
	}
}
