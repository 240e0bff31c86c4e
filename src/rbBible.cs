/*
 * A Windows CE Bible reader form that keeps one SQL Server Compact connection to the current
 * translation's .sdf database, chosen from an XML settings file at load. Static click handlers
 * reach the single form through newBible, call hideAllPanel, then show one page: the book list, a
 * chapter keypad, chapter text rendered as HTML, search results, info or settings. Searching binds
 * the typed term into a LIKE query on the bible table. Switching translation rewrites the
 * selected-bible node in the XML and reopens the connection. Downloads stream an .sdf file in 64
 * KB blocks on callback threads, posting progress back with Invoke while a timer redraws a
 * percentage label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.IO;  
using System.Data;
using System.Data.SqlServerCe;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Net.Sockets;
using Microsoft.WindowsCE.Forms;

namespace torleVel
{
	/// <summary>
	/// One form holds all pages as panels it shows and hides. The constructor stores the instance
	/// in the static newBible, and every static handler works on that field, so each construction
	/// takes over what those handlers act on.
	/// </summary>
	public class rbBible : Form {
		//Initial Form Load Business
		Panel menuPnl = new Panel();
		/// <summary>
		/// Footer strip for the navigation buttons; initAppSettings pins it FooterHeight pixels
		/// high to the bottom of the form.
		/// </summary>
		Panel bottomMenuPnl = new Panel();
		/// <summary>
		/// Page with the numeric keypad for typing a chapter number; BookChapterEvt_Clicked shows
		/// it after a book is picked.
		/// </summary>
		Panel chapterSelectPnl = new Panel();
		/// <summary>
		/// Shared host for the book list, chapter list, verse list, search results and verse
		/// browser; a list is only seen while this panel is also visible.
		/// </summary>
		Panel contentPnl = new Panel();
		Panel infoPnl = new Panel();
		Panel searchPnl = new Panel();
		/// <summary>
		/// settingsPnl is the parent of the three settings sub-panels below. hideAllPanel hides
		/// only settingsPnl, and hideAllSettingsPanel hides the three children, so settings pages
		/// call both before showing one child.
		/// </summary>
		Panel settingsPnl = new Panel();
		Panel MainSettingsPnl = new Panel();
		Panel TranslationSelectionSettingsPnl = new Panel();
		Panel TranslationDownloadSettingsPnl = new Panel();
		//-----------------------------------------------//
		Panel ProgressBarPnl = new Panel();
		PictureBox menuBG = new PictureBox();
		PictureBox bottomMenuBG = new PictureBox();
		PictureBox lnkbooks = new PictureBox();
		PictureBox books_lnk = new PictureBox();
		PictureBox search_lnk = new PictureBox();
		PictureBox previous_lnk = new PictureBox();
		PictureBox back_lnk = new PictureBox();
		PictureBox info_lnk = new PictureBox();
		PictureBox settings_lnk = new PictureBox();
		PictureBox exit_lnk = new PictureBox();
		PictureBox pictureBoxLabel = new PictureBox();

		PictureBox previous_lnk_Control = new PictureBox();
		PictureBox btnShowKeyboard = new PictureBox();

		Label sectionTitleLabel = new Label();
		/// <summary>
		/// Shows the download percentage; it is created in setupSettingsPanel, so the progress
		/// timer must not tick before that runs.
		/// </summary>
		TransparentLabelNoBG progressBarLabel;

		TextBox SearchTextBox= new TextBox();
		TransparentLabelPlus SearchTextLabel;
		/// <summary>
		/// Set false while SearchBible runs its query and true again afterwards.
		/// </summary>
		bool SearchTextLabelEnabled = true;
		/// <summary>
		/// hideAllPanel and the search button give this box the focus before the view changes.
		/// </summary>
		TextBox BlankSearchTextBox= new TextBox();
		/// <summary>
		/// Text typed into the hidden SearchTextBox is mirrored into SearchTextLabel by
		/// SearchTextBox_TextChanged, so the label is what the user sees.
		/// </summary>
		TransparentTextBox SearchTextBoxPlus;
		PictureBox SearchTextPictureBox;
		TextBox VerseTextBox = new TextBox();
		TransparentLabelPlus verseTextLabel;
		PictureBox searchSubmit_lnk = new PictureBox();
		PictureBox saveSubmit_lnk = new PictureBox();
		ComboBox ComboBoxBibleVersions = new ComboBox();
		/// <summary>
		/// Full title of the current translation; the settings combo box is set to this text and
		/// matched against BookTranslation.Title.
		/// </summary>
		string CurrentTranslationTitle = "";
		/// <summary>
		/// Shown after the section title. rbBible_Load and TranslationSelectEvt_Clicked store it
		/// wrapped in brackets, so a shorttitle of X appears as "Books - [X]".
		/// </summary>
		string CurrentTranslationCode = "";
		Label selectedBibleLabel = new Label();
		Label verseRangeLabel = new Label();
		Label settingsMsgLabel = new Label();
		PictureBox settingsSaveSubmit_lnk = new PictureBox();
		TransparentLabel mainSectionLabel;
		BookScrollList _myBooks;
		/// <summary>
		/// In-memory copy of the settings XML. Translation changes null it, save the file, then
		/// loadXml puts a fresh copy back; setupComboBoxBibleVersions and
		/// LoadTranslationSelection_MouseUp query it for biblelist entries.
		/// </summary>
		XmlDocument doc = null;
		/// <summary>
		/// Translations whose .sdf file is present in DB_PATH and listed in the settings XML;
		/// rebuilt from scratch each time the select list or combo box is filled.
		/// </summary>
		List<BookTranslation> availableTranslationList = new List<BookTranslation>();
		ChaptersListBox _myChapters = new ChaptersListBox();
		SearchListBox _mySearchResults = new SearchListBox();
		TextListBox _myVerses = new TextListBox();
		RBTextWebBrowser  _myVersesBrowser = new RBTextWebBrowser();
		//Titles List
		TranslationSelectList _myTranslationSelectList;
		TranslationDownloadList _myTranslationDownloadList;
		//Download Business
		BookDownload BookDownloading;
		// Const for block size count
		const int DataBlockSize = (64 * 1024);
		DateTime start;
		DateTime stop;
		/// <summary>
		/// Taken from the primary screen in rbBible_Load before any setup method runs, since the
		/// search, info and settings layouts size their labels and lists from screenX and screenY.
		/// </summary>
		int screenX;
		int screenY;

		Bitmap backBufferBitmap;
		Graphics backBuffer;

		/// <summary>
		/// Ticks every 30 ms while enabled to redraw progressBarLabel; it is enabled when a
		/// download starts and disabled by AllDone, DownloadFailed, or when the bar reaches its
		/// maximum.
		/// </summary>
		private Timer _myProgressTimer = new Timer();

		/// <summary>
		/// Chapter last opened, from the list, keypad or a search hit.
		/// </summary>
		public BookListItem lastChapterSELECTED;
		/// <summary>
		/// Book whose keypad was last shown. The keypad's done key builds the chapter from its
		/// Title and ID, and the back button reopens its keypad, so a book must have been chosen
		/// before either runs.
		/// </summary>
		public BookListItem lastBookSELECTED;
		/// <summary>
		/// The single form instance that every static handler reads and writes.
		/// </summary>
		public static rbBible newBible;

		/// <summary>
		/// Folder of the running assembly, set in rbBible_Load; DBs, Res and the settings file are
		/// all found beneath it.
		/// </summary>
		private string App_LOCAL_PATH = "";
		private string App_LOCAL_DBSTRING = "";
		private string App_LOCAL_DBSTRING_SQLce = "";
		/// <summary>
		/// File name of the .sdf database in use. It starts as "wm_kjv.sdf" in rbBible_Load and is
		/// replaced by the selected bible's filename attribute; updateConnectionString builds the
		/// data source from it.
		/// </summary>
		private string DefaultBIBLE = "";
		private string settingsXML_FILE  = "data.xml";
		/// <summary>
		/// App_LOCAL_PATH + "/Res/LocalData/data.xml", read at startup and rewritten when the
		/// translation changes.
		/// </summary>
		private string settingsXML_PATH = "";
		/// <summary>
		/// App_LOCAL_PATH + "/DBs"; both the translation lists and the duplicate-file check
		/// enumerate the *.sdf files here.
		/// </summary>
		private string DB_PATH = "";
		/// <summary>
		/// Set by LoadBookContent on its first call so the book list is filled once.
		/// </summary>
		private bool firstRUN = false;

		/// <summary>
		/// Set true just before a download request starts and cleared by AllDone or DownloadFailed;
		/// while it is true BookDownloadSelectEvt_Clicked does nothing, so a second download click
		/// is ignored.
		/// </summary>
		private bool Download_LOCKED = false;

		/// <summary>
		/// Client rectangle from Common.Instance, copied in the constructor; most page layouts are
		/// sized from it.
		/// </summary>
		Rectangle rect;
		Size realSize;

		/// <summary>
		/// One connection shared by every query; OpenConnection replaces it, and LoadVersesBrowser
		/// and SearchBible read through whatever it holds.
		/// </summary>
		SqlCeConnection _con = null;

		/// <summary>
		/// Size of the drawn input fields (search entry, chapter entry, progress label).
		/// </summary>
		int inputWidth = 440;
		int inputHeight = 44;
		/// <summary>
		/// Subtracted from the client height to give each list its parentBaseHeight in
		/// rbBible_Load.
		/// </summary>
		public int screenSubArea = 146;

		public enum ListType
		{
			Books = 0,
			Verses = 1,
		}

		/// <summary>
		/// Upper bound for keypad entry, copied from the chosen book's SubItemCount, which is its
		/// chapter count from LoadBookContent.
		/// </summary>
		public int TotalChapterRange = 0;
		/// <summary>
		/// Drives the back button: BookChapterEvt_Clicked sets 2 and ChapterEvt_Clicked or the
		/// keypad's done key set 3; lnkbooksLOAD sets 1.
		/// </summary>
		public int lastNavSpot = 1;
		//1 = lnkbooks, 2 = booksList, 3 = versesList, 

		int HeaderHeight = 0;
		/// <summary>
		/// Height of the bottom menu; the constructor takes it off the list area in
		/// Common.Instance.bkRect.
		/// </summary>
		int FooterHeight = 80;

		/// <summary>
		/// Request, response and file stream shared between the asynchronous download callbacks,
		/// which run off the UI thread.
		/// </summary>
		HttpWebRequest m_req;
		HttpWebResponse m_resp;
		FileStream m_fs = null;
		private byte[] dataBuffer;
		string m_Status;
		string UpdateUrl;
		/// <summary>
		/// Bytes written so far; OnDataRead adds each block and UpdateProgressValue copies it into
		/// the bar.
		/// </summary>
		int pbVal = 0;  // Current value 
		/// <summary>
		/// Response ContentLength, or 0 when the server gives none; becomes the bar's Maximum.
		/// </summary>
		int maxVal = 0; //The max value  

		/// <summary>
		/// Soft input panel; the search box's focus handlers and the search label's tap turn it on
		/// and off.
		/// </summary>
		Microsoft.WindowsCE.Forms.InputPanel textInputPanel = new Microsoft.WindowsCE.Forms.InputPanel();

		private StatusBar statusBar1;
		private ToolBar toolBar1;
		private ProgressBar dlProgressBar;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// InitializeComponent must run first because it creates dlProgressBar and the status bar.
		/// The timer is wired here but left disabled until a download starts.
		/// </summary>
		public rbBible() {
			InitializeComponent();
			newBible = this;
			rect = Common.Instance.ClientRectangle;
			Common.Instance.bkRect = new Rectangle(0, 0, rect.Width, rect.Height  - FooterHeight);

			_myProgressTimer.Interval = 30;
			_myProgressTimer.Tick += new EventHandler(UpdateProgressBarLabel);
			_myProgressTimer.Enabled = false;
		}

		/// <summary>
		/// Percentage is the ceiling of Value / maxVal * 100: 32768 of 65536 bytes gives 50, and 1
		/// of 1000 gives ceil(0.1) = 1. When maxVal is 0 the division is skipped and 0 is shown.
		/// The bar is only a value holder, since it stays hidden.
		/// </summary>
		public void UpdateProgressBarLabel(object sender, EventArgs e) {
			int percentCompleted = maxVal > 0 ? (int)(Math.Ceiling((double)dlProgressBar.Value / maxVal * 100)) : 0;
			progressBarLabel.Text = "Downloading: " + percentCompleted;
			progressBarLabel.Text = progressBarLabel.Text + "% Completed";
			progressBarLabel.Text = progressBarLabel.Text + "\nDo not exit application";
			// UpdateProgressValue clamps Value to Maximum, so once pbVal reaches maxVal the two
			// are equal and the timer stops itself.
			if (dlProgressBar.Value == dlProgressBar.Maximum) {
				_myProgressTimer.Enabled = false;
			}
		}
		/// <summary>
		/// Value is capped at Maximum because a ProgressBar throws ArgumentOutOfRangeException for
		/// a value above its Maximum, and pbVal can pass maxVal when the length was unknown (maxVal
		/// 0).
		/// </summary>
		public void UpdateProgressValue(object sender, EventArgs e) {
			// Called through Invoke so that it runs on the UI thread
			dlProgressBar.Value = Math.Min(pbVal, dlProgressBar.Maximum);
			                
			// Lets pending paint messages run so the bar and label redraw between blocks.
			Application.DoEvents();
		}
		/// <summary>
		/// Invoked by ResponseReceived before the first read, so Maximum is in place before any
		/// Value is set.
		/// </summary>
		public void SetProgressMax(object sender, EventArgs e) {
			// Called through Invoke so that it runs on the UI thread
			dlProgressBar.Maximum = maxVal;
			                
			Application.DoEvents();
		}
		/// <summary>
		/// Entry point from the download list. It shows the progress panel, refuses a file whose
		/// name already exists in DBs or is not a plain file name, copies the chosen item into
		/// BookDownloading, starts the timer and begins the request. It returns at once;
		/// ResponseReceived and OnDataRead carry on on callback threads, and AllDone or
		/// DownloadFailed finish on the UI thread.
		/// </summary>
		public static void BookDownloadSelectEvt_Clicked(BookDownload bkDownload) {
			if (newBible.Download_LOCKED == false) {
				try {
					string filePath = bkDownload.DownloadURL;

					//run prgress bar windows headsup
					newBible.ProgressBarPnl.Visible = true;
					newBible.ProgressBarPnl.Show();

					// Only *.sdf names come back, so the duplicate check below can only match
					// files with that extension. A missing DBs folder makes GetFiles throw here,
					// outside the inner try, and the outer catch reports it through
					// DownloadFailed.
					Array filesArray = getFileInFolder(newBible.DB_PATH);
					// find all files that reside in the DB_PATH.. which is the C:\Program files\..\DBS Folder
					// if downloaded file does not already exist, then download file to the DBS Folder
					bool bSkip = false;
					try {
						foreach (FileInfo fi in filesArray) {
							if (fi.Name == bkDownload.Filename) {
								bSkip = true;
								MessageBox.Show("Database already exists!");
								break;
							}
						}

					} catch (Exception exc) {

					}
					// The name is joined to the DBs folder to build the target path, so it is
					// checked only after the duplicate test passes; a rejected name ends the click
					// with an error message and no request.
					if (bSkip == false && !IsPlainFileName(bkDownload.Filename)) {
						bSkip = true;
						MessageBox.Show("Could not download file", "Error");
					}
					if (bSkip == false) {
						// The lock is taken before the request starts so a second tap during the
						// wait for a response is ignored.
						newBible.Download_LOCKED = true;
						//Create book download object
						newBible.BookDownloading =
                        new BookDownload(bkDownload.ID, bkDownload.Code, bkDownload.Title, bkDownload.Filename, bkDownload.DownloadURL);

						Cursor.Current = Cursors.WaitCursor;

						//prepare the progress bar
						newBible._myProgressTimer.Enabled = true;

						newBible.progressBarLabel.Text = "";

						// The response arrives on a callback thread and calls ResponseReceived; no
						// state object is passed, so the callback works from the fields on
						// newBible.
						newBible.m_req = (HttpWebRequest)WebRequest.Create(filePath);
						newBible.m_req.BeginGetResponse(new System.AsyncCallback(newBible.ResponseReceived), null);		
					}
				} catch (Exception exc) {
					newBible.DownloadFailed(null, EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Accepts a name only if it is non-empty, has no directory part and is not made only of
		/// dots. "x.sdf" passes; "sub/x.sdf" fails because GetFileName returns "x.sdf"; ".." fails
		/// because trimming dots leaves an empty string.
		/// </summary>
		private static bool IsPlainFileName(string fileName) {
			return !string.IsNullOrEmpty(fileName)
				&& fileName == Path.GetFileName(fileName)
				&& fileName.Trim('.').Length > 0;
		}
		/// <summary>
		/// Runs on a callback thread. A WebException from EndGetResponse is handed to
		/// DownloadFailed on the UI thread, before any file has been created. Otherwise it sets up
		/// the buffer and progress maximum, creates the target file under DBs and starts the first
		/// read.
		/// </summary>
		private void ResponseReceived(IAsyncResult res) {
			string filePath = newBible.App_LOCAL_PATH + "/DBs/" + BookDownloading.Filename;
			try {
				m_req.Credentials = System.Net.CredentialCache.DefaultCredentials;
				m_resp = (HttpWebResponse)m_req.EndGetResponse(res);
			} catch (WebException err) {
				this.Invoke(new EventHandler(DownloadFailed));
				return;
			}

			dataBuffer = new byte[DataBlockSize];
			// ContentLength is -1 when the server sends no length; Math.Max turns that into a
			// maximum of 0.
			long imageSize = m_resp.ContentLength;
			maxVal = (int)Math.Max(imageSize, 0);
			pbVal = 0;
			// Invoke blocks this thread until the UI thread has set the bar's Maximum.
			dlProgressBar.Invoke(new EventHandler(SetProgressMax)) ;

			// FileMode.Create truncates any existing file of that name.
			m_fs = new FileStream(filePath, FileMode.Create);

			// The first read; each completion goes to OnDataRead, which starts the next one, so
			// only one read is outstanding at a time.
			m_resp.GetResponseStream().
				BeginRead(dataBuffer, 0, DataBlockSize , new System.AsyncCallback(OnDataRead), this);
		}
		/// <summary>
		/// Each completion writes the bytes just read, adds them to pbVal and posts the new value
		/// to the bar. A positive count chains another read into the same buffer; a count of 0
		/// marks the end of the stream. Any exception, from the read or the write, sends control to
		/// DownloadFailed.
		/// </summary>
		private void OnDataRead(IAsyncResult res) {
			try {
				int iSize =	m_resp.GetResponseStream().EndRead(res);
				m_fs.Write(dataBuffer, 0, iSize);
				pbVal += iSize;
				dlProgressBar.Invoke(new EventHandler(UpdateProgressValue)) ;

				// A 150000-byte file can arrive as 65536, 65536 and 18928 bytes followed by a 0
				// read, leaving pbVal at 150000; reads may return fewer bytes than asked, so the
				// block count can differ.
				if (iSize > 0) {
					m_resp.GetResponseStream().
						BeginRead(dataBuffer, 0, DataBlockSize , new System.AsyncCallback(OnDataRead), this);
				}
				else {
					// Clearing m_fs after closing it keeps a later DownloadFailed from deleting
					// the finished file, because that method only deletes while a stream is still
					// open.
					m_fs.Close();
					m_fs = null;
					m_resp.Close();
					// AllDone must run on the UI thread because it shows a message box and changes
					// the cursor.
					this.Invoke(new EventHandler(AllDone));
				}
			} catch (Exception exc) {
				this.Invoke(new EventHandler(DownloadFailed));
			}
		}		
		/// <summary>
		/// Always runs on the UI thread. The partial file is deleted only when a stream is still
		/// open, which means the failure came after ResponseReceived created it; a failure before
		/// that leaves the folder untouched.
		/// </summary>
		private void DownloadFailed(object sender, EventArgs e) {
			// Runs on the UI thread: drops the partial file, then frees the download for another try.
			if (m_fs != null) {
				m_fs.Close();
				m_fs = null;
				File.Delete(App_LOCAL_PATH + "/DBs/" + BookDownloading.Filename);
			}
			// m_resp is a field, so it can still refer to a response from an earlier download when
			// this runs.
			if (m_resp != null) m_resp.Close();
			Cursor.Current = Cursors.Default;
			_myProgressTimer.Enabled = false;
			Download_LOCKED = false;
			MessageBox.Show("Could not download file", "Error");
		}
		/// <summary>
		/// Clears the lock and stops the timer. The new file shows up in the translation list the
		/// next time that list is built, because LoadTranslationSelection_MouseUp reads the DBs
		/// folder each time.
		/// </summary>
		private void AllDone(object sender, EventArgs e) {
			Cursor.Current = Cursors.Default;
			MessageBox.Show("Download Completed!");
			Download_LOCKED = false;
			newBible._myProgressTimer.Enabled = false;
		}
		/// <summary>
		/// Switches translation from the select list. Fields are set first, then the selected-bible
		/// node is overwritten with the biblelist entry whose shorttitle matches, the file is saved
		/// and reloaded, and the connection is rebuilt. If no biblelist entry matches, the file is
		/// left unchanged but DefaultBIBLE already points at the new file, so this session reads it
		/// while the next start goes back to the saved choice.
		/// </summary>
		public static void TranslationSelectEvt_Clicked(BookTranslation bkTrans) {
			hideAllPanel();
			hideAllSettingsPanel();
			//Set Bible Version
			string BOOK_DB_CODE = bkTrans.Code;
			newBible.CurrentTranslationTitle = bkTrans.Title;
			newBible.CurrentTranslationCode = "[" + bkTrans.Code + "]";
			newBible.DefaultBIBLE = bkTrans.Filename;
			try {
				// doc is cleared before the file is rewritten and loaded again by loadXml below,
				// so readers of doc see the saved version.
				newBible.doc = null;
				XmlDocument mydoc = new XmlDocument();
				mydoc.Load(newBible.settingsXML_PATH);
				//Change XML Settings
				string xpathSelectedBible = "//talmeren/settings/selectedbible/bible";
				string xpathBibleToBeSaved = "//talmeren/settings/biblelist/bible[@shorttitle='" + BOOK_DB_CODE + "']";
				XmlNode node = mydoc.SelectSingleNode(xpathSelectedBible);
				XmlNode newSelection = mydoc.SelectSingleNode(xpathBibleToBeSaved);
				// Title, shorttitle and filename are copied from the biblelist entry into the
				// selectedbible node, which rbBible_Load reads on the next start.
				if (node != null && newSelection != null) {
					XmlElement element = (XmlElement)node;
					element.SetAttribute("title", newSelection.Attributes["title"].Value);
					element.SetAttribute("shorttitle", newSelection.Attributes["shorttitle"].Value);
					element.SetAttribute("filename", newSelection.Attributes["filename"].Value);

					mydoc.Save(newBible.settingsXML_PATH);
					mydoc = null;
				}

				newBible.settingsMsgLabel.Text = "Settings successfully saved";
				loadXml(newBible.settingsXML_PATH);
				Cursor.Current = Cursors.WaitCursor;
				// The connection string must be rebuilt after DefaultBIBLE changes and before
				// OpenConnection, or the old database would be reopened.
				newBible.CloseConnection();
				newBible.updateConnectionString();
				newBible.OpenConnection();
				Cursor.Current = Cursors.Default;
			} catch (Exception exc) {
				newBible.settingsMsgLabel.Text = "Error saving your settings";
			}
			// The book list is shown whether the save succeeded or not.
			newBible.lnkbooksLOAD(true); // scroll list to start options
		}

		/// <summary>
		/// Called from the book list. It shows the chapter keypad for that book, sets the range
		/// text (Genesis with 50 chapters shows "Chapter range [1 - 50]") and sets the bound the
		/// keypad checks against.
		/// </summary>
		public static void BookChapterEvt_Clicked(BookListItem bk, bool scrollReset) {
			newBible._myBooks.Visible = false;
			newBible._myBooks.Hide();
			hideAllPanel();
			newBible.updateMainTitle(bk.Title + " - " + newBible.CurrentTranslationCode);
			// LoadChapterSelect sets the same title, book, navigation spot and panel state as the
			// lines after this call.
			LoadChapterSelect(bk);
			newBible.verseRangeLabel.Text = "Chapter range [1 - " + bk.SubItemCount + "]";
			newBible.TotalChapterRange = bk.SubItemCount;
			newBible.lastBookSELECTED = bk;
			newBible.lastNavSpot = 2;
			// Clears any digits typed for the previous book.
			newBible.verseTextLabel.Text = "";
			newBible.back_lnk.Visible = true;
			newBible.chapterSelectPnl.Visible = true;
			                
			newBible.chapterSelectPnl.Show();
		}

		private static void LoadChapterSelect(BookListItem bk) {
			hideAllPanel();
			newBible.updateMainTitle(bk.Title + " - " + newBible.CurrentTranslationCode);
			newBible.lastBookSELECTED = bk;
			newBible.lastNavSpot = 2;
			newBible.back_lnk.Visible = true;
			newBible.chapterSelectPnl.Visible = true;
			                
			newBible.chapterSelectPnl.Show();
		}

		/// <summary>
		/// chptr.ID is the chapter number and chptr.ParentID the book ID, and LoadVersesBrowser
		/// puts both in its query. lastNavSpot 3 makes the back button return to this book's
		/// keypad.
		/// </summary>
		public static void ChapterEvt_Clicked(BookListItem chptr, bool scrollReset) {
			hideAllPanel();
			newBible.updateMainTitle(chptr.Title + " - " + newBible.CurrentTranslationCode);
			newBible.LoadVersesBrowser(chptr);
			newBible.lastChapterSELECTED = chptr;
			newBible.lastNavSpot = 3;
			newBible.back_lnk.Visible = true;
			newBible.contentPnl.Visible = true;
			                
			newBible.contentPnl.Show();
		}

		/// <summary>
		/// Opens the chapter of a search hit. lastBookSELECTED is looked up in the book list by
		/// bookid so back returns to that book's keypad. A hit with BookID 43, ChapterID 3 and
		/// BookTitle "John" opens BookListItem(3, "John 3", 0, "chapter", 43).
		/// </summary>
		public static void SearchResultEvt_Clicked(Text textItem) {
			newBible.lastBookSELECTED = newBible._myBooks.Items.Find(bk => bk.ID == textItem.BookID);
			ChapterEvt_Clicked(new BookListItem(textItem.ChapterID, textItem.BookTitle + " " + textItem.ChapterID, 0, "chapter", textItem.BookID), true);
		}

		public static void hideAllSettingsPanel() {
			newBible.MainSettingsPnl.Visible = false;
			                
			newBible.MainSettingsPnl.Hide();
			newBible.TranslationSelectionSettingsPnl.Visible = false;
			                
			newBible.TranslationSelectionSettingsPnl.Hide();
			newBible.TranslationDownloadSettingsPnl.Visible = false;
			                
			newBible.TranslationDownloadSettingsPnl.Hide();
		}

		/// <summary>
		/// Hides every page, list and the progress panel, plus the back button; callers then show
		/// the one page they want and set back_lnk visible again when back applies. The header and
		/// footer are not touched.
		/// </summary>
		public static void hideAllPanel() {
			// Focus goes to BlankSearchTextBox before anything is hidden.
			newBible.BlankSearchTextBox.Focus();
			newBible.searchPnl.Visible = false;
			                
			newBible.searchPnl.Hide();
			newBible.infoPnl.Visible = false;
			                
			newBible.infoPnl.Hide();
			newBible.contentPnl.Visible = false;
			                
			newBible.contentPnl.Hide();
			newBible.back_lnk.Visible = false;
			// hide all lists
			newBible._myBooks.Visible = false;
			                
			newBible._myBooks.Hide();
			newBible._myChapters.Visible = false;
			                
			newBible._myChapters.Hide();
			                
			newBible._myVerses.Visible = false;
			                
			newBible._myVerses.Hide();
			                
			newBible._myVersesBrowser.Visible = false;
			                
			newBible._myVersesBrowser.Hide();
			                
			newBible._mySearchResults.Visible = false;
			                
			newBible._mySearchResults.Hide();
			                
			newBible.settingsPnl.Visible = false;
			                
			newBible.settingsPnl.Hide();
			                
			newBible.chapterSelectPnl.Visible = false;
			                
			newBible.chapterSelectPnl.Hide();
			                
			newBible.ProgressBarPnl.Visible = false;
			                
			newBible.ProgressBarPnl.Hide();
			                
			// The progress bar is only marked invisible here.
			newBible.dlProgressBar.Visible = false;
		}

		/// <summary>
		/// Runs only for a non-empty term and when the wait cursor is not already up, so a second
		/// request during a search is ignored. Each hit's content is shortened with ReduceText at
		/// 76 and passed through SearchStringLocator with the term before it goes into the list.
		/// Results replace the current page only when at least one row came back.
		/// </summary>
		private void SearchBible(string queryString) {
			if (!string.IsNullOrEmpty(queryString) && Cursor.Current != Cursors.WaitCursor) {
				SearchTextBox.Enabled = false;
				SearchTextLabelEnabled = false;
				Cursor.Current = Cursors.WaitCursor;
				if (_mySearchResults != null)
					_mySearchResults.Clear();
				string myQueryString = mySimpleSearchSQL(queryString);
				SqlCeDataReader dr = null;
				int myCounter = 0;
				try {
					SqlCeCommand cmd = new SqlCeCommand(myQueryString, _con);
					cmd.CommandType = CommandType.Text;
					// The term is bound as a parameter inside % wildcards: "God said" becomes
					// "%God said%", which matches verses containing that phrase anywhere. A % or _
					// typed by the user acts as a LIKE wildcard too.
					cmd.Parameters.AddWithValue("@query", "%" + queryString + "%");

					dr = cmd.ExecuteReader();
					int myVerse = 0;
					int myBookId = 0;
					int myChapter = 0;
					string myContent = "";
					string myBook = "";
					while (dr.Read()) {
						myVerse = Convert.ToInt32(dr["verse"]); 
						myBookId = Convert.ToInt32(dr["bookid"]); 
						myChapter = Convert.ToInt32(dr["chapter"]); 
						myContent = dr["content"].ToString(); 
						if (!string.IsNullOrEmpty(myContent))
							myContent = rbUtilities.SearchStringLocator(rbUtilities.ReduceText(myContent, 76, ""), queryString);
						myBook = dr["book"].ToString(); 
						_mySearchResults.AddItem(new Text(myVerse, myContent, myChapter, myBookId, myBook));
						myCounter ++;
					}
					dr.Close();
					cmd.Dispose();
				} catch (Exception exc) {
					MessageBox.Show("Exception: " + exc.Message);
				} finally {
				}
				if (myCounter > 0) {
					hideAllPanel();
					if (_mySearchResults != null) {
						_mySearchResults.Reset(true);
						_mySearchResults.Visible = true;
						                
						_mySearchResults.Show();
						contentPnl.Visible = true;
						                
						contentPnl.Show();
						updateMainTitle("Search Results");
					}
				}
				// Bounds are set even when nothing was found; the search page stays visible in
				// that case.
				_mySearchResults.Bounds = new Rectangle(0, Common.Instance.HeaderHeight, screenX, screenY);
				Cursor.Current = Cursors.Default;
				SearchTextBox.Enabled = true;
				SearchTextLabelEnabled = true;
			}
		}
		private List<Text> mySearchResult() {
			List<Text> result = new List<Text>();
			return result;
		}
		// return a plain full sql text matching against text in the bible table; the search term is passed as @query
		private string mySimpleSearchSQL(string Query) {
			// The Query argument is not used in the text; the caller must add the @query
			// parameter, as SearchBible does.
			string mySQL =
            "SELECT a.bookid, a.chapter, a.verse, a.content, b.book FROM bible a INNER JOIN books b ON a.bookid = b.id " + 
            "WHERE content LIKE @query";
			return mySQL;
		}
		/// <summary>
		/// Builds a ranked search. After stop-word removal, scored subqueries are joined with
		/// UNION: a whole-content match on the full query scores 10, a prefix match on it 7, and
		/// for each word an exact match 10 and a prefix match 2. Scores are summed per verse,
		/// joined to books and sorted highest first. UNION drops identical rows, so identical score
		/// rows for the same verse from two subqueries count once.
		/// </summary>
		private string mySearchSQL(string Query) {
			Query = rbUtilities.StopWordsRemoval(Query);
			StringBuilder mySQL = new StringBuilder();
			mySQL.Append("SELECT b.bookid, b.chapter, b.verse, b.content, c.book, y.pt from bible b, " + Environment.NewLine);
			mySQL.Append("(SELECT bookid, chapter, verse, sum(pt) pt from ( " + Environment.NewLine);
			string stringtoReplace = Query;
			string[] stringsToReplace = stringtoReplace.Split(' ');
			string unionStr = "union";
			if (Query != "") {
				if (stringsToReplace.Length < 1) unionStr = "";
				mySQL.Append(" SELECT 10 pt, bookid, chapter, verse, content FROM bible where content = '" + Query + "' union" + Environment.NewLine);
				mySQL.Append(" SELECT 7 pt, bookid, chapter, verse, content FROM bible where content like '" + Query + "%'" + unionStr + " " + Environment.NewLine);
			}
			int counter = 0;
			int maxCharacter = 2; //use the first three words only
			foreach (string stringToReplace in stringsToReplace) {
				if (counter > maxCharacter) break;
				// The last word's prefix subquery leaves off the trailing union so the list closes
				// before ") as x".
				if (counter == stringsToReplace.Length - 1) unionStr = "";
				mySQL.Append(" SELECT 10 pt, bookid, chapter, verse, content FROM bible where content = '" + stringToReplace + "' union " + Environment.NewLine);
				mySQL.Append(" SELECT 2 pt, bookid, chapter, verse, content FROM bible where content like '" + stringToReplace + "%' " + unionStr + " " + Environment.NewLine);
				counter++;
			}
			mySQL.Append(" ) as x GROUP by x.bookid, x.chapter, x.verse" + Environment.NewLine);
			mySQL.Append(" ) as y INNER JOIN books c ON y.bookid = c.id WHERE y.pt > 0 and y.bookid = b.bookid and y.chapter = b.chapter and y.verse = b.verse" + Environment.NewLine);
			mySQL.Append(" ORDER BY " + Environment.NewLine);
			mySQL.Append(" y.pt DESC " + Environment.NewLine);
			return mySQL.ToString();
		}
		/// <summary>
		/// Shows the input panel and lightens the box while it has focus; the lost-focus handler
		/// below turns both back.
		/// </summary>
		private void SearchTextBox_OnGotFocus(Object sender, EventArgs e) {
			textInputPanel.Enabled = true;
			SearchTextBox.BackColor = Color.WhiteSmoke;
		}
		/// <summary>
		/// Mirrors the typed text into the drawn label, which is what the user sees.
		/// </summary>
		private void SearchTextBox_TextChanged(Object sender, EventArgs e) {
			SearchTextLabel.Text = SearchTextBox.Text;
		}
		private void SearchTextBox_OnLostFocus(Object sender, EventArgs e) {
			textInputPanel.Enabled = false;
			SearchTextBox.BackColor = Common.Instance.BackColor;
		}
		/// <summary>
		/// Focus leaves the search box before the query runs.
		/// </summary>
		private void searchButton_MouseUp(object sender, MouseEventArgs e) {
			BlankSearchTextBox.Focus();
			SearchBible(SearchTextBox.Text);
		}
		/// <summary>
		/// Switches translation from the combo box by matching its text against
		/// availableTranslationList titles. When no title matches, BOOK_DB_CODE stays empty, the
		/// XPath finds no entry, the file is left as it was, and the connection is reopened on the
		/// unchanged DefaultBIBLE. This path stores CurrentTranslationCode without the brackets the
		/// other paths add.
		/// </summary>
		private void settingsSaveBtn_MouseUp(object sender, MouseEventArgs e) {
			settingsMsgLabel.Text = "";
			settingsMsgLabel.Text = "Please wait... updating your selection";
			string BOOK_DB_NAME = ComboBoxBibleVersions.Text;
			string BOOK_DB_CODE = "";
			try {
				foreach (BookTranslation bookT in this.availableTranslationList) {
					if (bookT.Title == BOOK_DB_NAME) {
						BOOK_DB_CODE = bookT.Code;
						CurrentTranslationTitle = bookT.Title;
						CurrentTranslationCode = bookT.Code;
						DefaultBIBLE = bookT.Filename;
						break;
					}
				}
				doc = null;
				XmlDocument mydoc = new XmlDocument();
				mydoc.Load(settingsXML_PATH);
				//Change XML Settings
				string xpathSelectedBible = "//talmeren/settings/selectedbible/bible";
				string xpathBibleToBeSaved = "//talmeren/settings/biblelist/bible[@shorttitle='" + BOOK_DB_CODE + "']";
				XmlNode node = mydoc.SelectSingleNode(xpathSelectedBible);
				XmlNode newSelection = mydoc.SelectSingleNode(xpathBibleToBeSaved);
				if (node != null && newSelection != null) {
					XmlElement element = (XmlElement)node;
					element.SetAttribute("title", newSelection.Attributes["title"].Value);
					element.SetAttribute("shorttitle", newSelection.Attributes["shorttitle"].Value);
					element.SetAttribute("filename", newSelection.Attributes["filename"].Value);

					mydoc.Save(settingsXML_PATH);
					mydoc = null;
				}

				settingsMsgLabel.Text = "Settings successfully saved";
				loadXml(settingsXML_PATH);
				Cursor.Current = Cursors.WaitCursor;
				CloseConnection();
				updateConnectionString();
				OpenConnection();
				Cursor.Current = Cursors.Default;
			} catch (Exception exc) {
				settingsMsgLabel.Text = "Error saving your settings";
			}
		}

		/// <summary>
		/// Back goes from a chapter's text (spot 3) to that book's keypad and from the keypad (spot
		/// 2) to the book list. At spot 1 the button is already hidden by hideAllPanel, so no case
		/// is needed.
		/// </summary>
		private void previousBtn_MouseUp(object sender, MouseEventArgs e) {
			hideAllPanel();
			//  1 = lnkbooks, 2 = booksList, 3 = versesList, 
			switch (lastNavSpot) {
				case 2:
					lnkbooksLOAD(false);
					                
					break;
				case 3:
					BookChapterEvt_Clicked(lastBookSELECTED, false);
					                
					break;
			}
		}

		/// <summary>
		/// Wired to the search label's tap: focusing the search box sends keystrokes into it while
		/// the label mirrors them, and the input panel is turned on.
		/// </summary>
		private void btnSHowSIP_Click(object sender, MouseEventArgs e) {
			SearchTextBox.Focus();
				textInputPanel.Enabled = true;

		}
		private void btnHideSIP_Click(object sender, MouseEventArgs e) {
			textInputPanel.Enabled = false;
		}
		private void btnShowKeyboard_Click(object sender, MouseEventArgs e) {
		}
		/// <summary>
		/// Each footer page handler follows the same order: hide everything, set the header title,
		/// then show the page so it is not covered by the previous one.
		/// </summary>
		private void searchBtn_MouseUp(object sender, MouseEventArgs e) {
			hideAllPanel();
			updateMainTitle("Search");
			searchPnl.Visible = true;
			                
			searchPnl.Show();
		}

		/// <summary>
		/// The settings sub-panels are reset so the main settings page shows instead of whichever
		/// sub-page was last open.
		/// </summary>
		private void settingsBtn_MouseUp(object sender, MouseEventArgs e) {
			hideAllPanel();
			hideAllSettingsPanel();
			updateMainTitle("App settings");
			MainSettingsPnl.Visible = true;
			                
			MainSettingsPnl.Show();
			settingsPnl.Visible = true;
			                
			settingsPnl.Show();
		}
		private void infoBtn_MouseUp(object sender, MouseEventArgs e) {
			hideAllPanel();
			updateMainTitle("App info");
			infoPnl.Visible = true;
			                
			infoPnl.Show();
		}

		private void lnkbooks_MouseUp(object sender, MouseEventArgs e) {
			lnkbooksLOAD(true);
		}		
		/// <summary>
		/// Shows the book list inside contentPnl; both have to be visible. lastNavSpot 1 marks the
		/// top level for the back button.
		/// </summary>
		private void lnkbooksLOAD(bool scrollReset) {
			hideAllPanel();
			_myBooks.Visible = true;
			updateMainTitle("Books - " + CurrentTranslationCode);
			previous_lnk.Visible = false;
			lastNavSpot = 1;
			_myBooks.Show();
			contentPnl.Visible = true;
			                
			contentPnl.Show();
		}
		/// <summary>
		/// doc is replaced only after Load succeeds; a missing or malformed file throws to the
		/// caller and leaves doc unchanged.
		/// </summary>
		public static void loadXml(string filePath) {
			// Load the data from the XML file.
			XmlDocument mydoc = new XmlDocument();
			mydoc.Load(filePath);
			newBible.doc = mydoc;
		}

		/// <summary>
		/// Returns the FileInfo[] from GetFiles as Array; callers cast each element back to
		/// FileInfo in their foreach. A missing folder throws DirectoryNotFoundException.
		/// </summary>
		public static Array getFileInFolder(string UploadDir) {
			DirectoryInfo d = new DirectoryInfo(UploadDir);
			Array filesInADirectory = d.GetFiles("*.sdf");
			return filesInADirectory;
		}

		/// <summary>
		/// For each .sdf file in DB_PATH, looks up the biblelist entry with that filename in doc.
		/// Files with no entry or with an empty title are skipped, so iCounter numbers only the
		/// added translations. An exception ends the loop but keeps what was added, and the combo
		/// then shows the current title.
		/// </summary>
		private void setupComboBoxBibleVersions() {
			//load all files in specified dir
			Array filesArray = getFileInFolder(DB_PATH);
			string filenameTosearch = "";
			string xpath = "";
			XmlNode node = null;
			ComboBoxBibleVersions.Items.Clear();
			availableTranslationList.Clear();
			try {
				int iCounter = 0;
				foreach (FileInfo fi in filesArray) {
					filenameTosearch = fi.Name;
					xpath = "/talmeren/settings/biblelist/bible[@filename='" + filenameTosearch + "']";
					node = doc.SelectSingleNode(xpath);
					if (node != null && !string.IsNullOrEmpty(node.Attributes["title"].Value)) {
						availableTranslationList.Add(new BookTranslation(iCounter, node.Attributes["shorttitle"].Value, node.Attributes["title"].Value, node.Attributes["filename"].Value));
						ComboBoxBibleVersions.Items.Add(node.Attributes["title"].Value);
						iCounter += 1;
					}
				}
			} catch (Exception exc) {

			}
			ComboBoxBibleVersions.Text = CurrentTranslationTitle;
		}
		/// <summary>
		/// Builds the settings pages: a title and a note, a separator line, and three 70-pixel
		/// button rows starting at y 260 (260, 330, 400), followed by the translation select list
		/// and the download page with its progress label. screenX, rect and the form's colours must
		/// be set first.
		/// </summary>
		private void setupSettingsPanel() {
			int leftManager = 8;
			int distY;
			settingsPnl.Parent = this;
			MainSettingsPnl.Visible = true;
            MainSettingsPnl.Dock = DockStyle.Fill;
			MainSettingsPnl.BackColor = Common.Instance.BackColor;
			MainSettingsPnl.Parent = settingsPnl;

			distY = 155;
			Label settingsTitleLabel = new Label();
			settingsTitleLabel.Font = new Font("Arial", 9.55F, FontStyle.Regular);
			settingsTitleLabel.ForeColor = this.ForeColor;
			settingsTitleLabel.Text = "Manage bibles and more";
			settingsTitleLabel.Bounds = new Rectangle(0, 0, screenX - 20, 35);
			settingsTitleLabel.Location = new Point(leftManager + 2, distY);
			settingsTitleLabel.Parent = MainSettingsPnl;

			Label ST = new Label();
			ST.Font = new Font("Arial", 7.55F, FontStyle.Regular);
			ST.ForeColor = this.ForeColor;
			ST.Text = "Please do not exit the application while download is \nin progress.";
			ST.Bounds = new Rectangle(0, 0, screenX - 20, 45);
			// The note sits directly under the title, at the title's Y plus its client height.
			ST.Location = new Point(leftManager + 2, settingsTitleLabel.Location.Y + settingsTitleLabel.ClientSize.Height);
			ST.Parent = MainSettingsPnl;

			distY = 260;
			int widthMaxAvailable = screenX;
			int heightMaxAvailable = 70;

			DrawLineOnForm line = new DrawLineOnForm();
			line.LinePen = Common.Instance.BookPen;
			line.Rect = new Rectangle(0, 0, widthMaxAvailable, 1);
			line.Parent = MainSettingsPnl;
			line.Bounds = new Rectangle(0, 0, widthMaxAvailable, 1);
			// The line sits one pixel above the first button, at 259.
			line.Location = new Point(0, distY - 1);
			line.bmpLineBackground = new Bitmap(widthMaxAvailable, 1);

			RBButton btnManageBibleVersions = new RBButton();
			btnManageBibleVersions.Parent = MainSettingsPnl;
			btnManageBibleVersions.Bounds = new Rectangle(0, 0, widthMaxAvailable, heightMaxAvailable);
			btnManageBibleVersions.Location = new Point(0, distY);
			btnManageBibleVersions.ForeColor = Color.Gray;
			btnManageBibleVersions.BackgroundImage = MakeBitmap(btnManageBibleVersions.Width, btnManageBibleVersions.Height);
			btnManageBibleVersions.PressedImage = MakeBitmapHighlight(btnManageBibleVersions.Width, btnManageBibleVersions.Height);
			btnManageBibleVersions.Text = "Select Translation";
			btnManageBibleVersions.MouseUp += new MouseEventHandler(LoadTranslationSelection_MouseUp);

			// Each row starts where the previous ended: 260 + 70 = 330, then 400.
			distY += heightMaxAvailable;

			RBButton btnDownloadableBibles = new RBButton();
			btnDownloadableBibles.Parent = MainSettingsPnl;
			btnDownloadableBibles.Bounds = new Rectangle(0, 0, widthMaxAvailable, heightMaxAvailable);
			btnDownloadableBibles.Location = new Point(0, distY);
			btnDownloadableBibles.ForeColor = Color.Gray;
			btnDownloadableBibles.BackgroundImage = MakeBitmap(btnDownloadableBibles.Width, btnDownloadableBibles.Height);
			btnDownloadableBibles.PressedImage = MakeBitmapHighlight(btnDownloadableBibles.Width, btnDownloadableBibles.Height);
			btnDownloadableBibles.Text = "Downloadable Translations";
			btnDownloadableBibles.MouseUp += new MouseEventHandler(LoadTranslationDOWNLOAD_MouseUp);

			distY += heightMaxAvailable;

			RBButton btnInfoSection = new RBButton();
			btnInfoSection.Parent = MainSettingsPnl;
			btnInfoSection.Bounds = new Rectangle(0, 0, widthMaxAvailable, heightMaxAvailable);
			btnInfoSection.Location = new Point(0, distY);
			btnInfoSection.ForeColor = Color.Gray;
			btnInfoSection.BackgroundImage = MakeBitmap(btnInfoSection.Width, btnInfoSection.Height);
			btnInfoSection.PressedImage = MakeBitmapHighlight(btnInfoSection.Width, btnInfoSection.Height);
			btnInfoSection.Text = "About rbBible";
			btnInfoSection.MouseUp += new MouseEventHandler(infoBtn_MouseUp);

			// The pages are sized to the full client rectangle after their children are in place.
			settingsPnl.Bounds = rect;
			MainSettingsPnl.Bounds = rect;
			TranslationSelectionSettingsPnl.Bounds = rect;
			TranslationSelectionSettingsPnl.Parent = settingsPnl;
			_myTranslationSelectList = new TranslationSelectList();
			_myTranslationSelectList.ListItemHeight = Common.Instance.BookItemHeight;
			_myTranslationSelectList.ScreenFactor = Common.Instance.ScreenFactor;
			_myTranslationSelectList.HighBrush = Common.Instance.HighBrush;
			_myTranslationSelectList.GrayBrush = Common.Instance.GrayBrush;
			_myTranslationSelectList.BookHighlightBrushTop = Common.Instance.BookHighlightBrushTop;
			_myTranslationSelectList.BookHighlightBrushBottom = Common.Instance.BookHighlightBrushBottom;
			_myTranslationSelectList.Parent = TranslationSelectionSettingsPnl;

			//START TranslationDownloadSettingsPnl
			TranslationDownloadSettingsPnl.Dock = DockStyle.Fill;
			TranslationDownloadSettingsPnl.BackColor = Common.Instance.BackColor;
			TranslationDownloadSettingsPnl.Bounds = new Rectangle(0, 0, rect.Width, rect.Height);
			TranslationDownloadSettingsPnl.Parent = settingsPnl;
			progressBarLabel = new TransparentLabelNoBG();
			progressBarLabel.InputFontBrush = Common.Instance.InputFontBrush;
			progressBarLabel.InputFont = Common.Instance.InputFont;
			progressBarLabel.Rect = new Rectangle(0, 0, inputWidth, inputHeight);
			progressBarLabel.Font = new Font("Arial", 10.45F, FontStyle.Regular);
			progressBarLabel.ForeColor = Color.FromArgb(48, 48, 48);
			progressBarLabel.Text = "";
			// The label draws over a plain background bitmap the width of the client area and 80
			// high, so its text shows on the page colour.
			progressBarLabel.LabelBackground = MakeBitmap_PLAIN(rect.Width, 80);
			progressBarLabel.Bounds = new Rectangle(0, 0, rect.Width - 10, 80);
			progressBarLabel.Size = new Size(rect.Width - 10, 80);
			progressBarLabel.Location = new Point(10, 340);
			progressBarLabel.Parent = TranslationDownloadSettingsPnl;
			progressBarLabel.Visible = true;
			progressBarLabel.BringToFront();
			_myTranslationDownloadList = new TranslationDownloadList();
			_myTranslationDownloadList.Rect = new Rectangle(0, HeaderHeight, rect.Width, rect.Height - FooterHeight);
			_myTranslationDownloadList.ListItemHeight = Common.Instance.BookItemHeight;
			_myTranslationDownloadList.ScreenFactor = Common.Instance.ScreenFactor;
			_myTranslationDownloadList.HighBrush = Common.Instance.HighBrush;
			_myTranslationDownloadList.GrayBrush = Common.Instance.GrayBrush;
			_myTranslationDownloadList.BookHighlightBrushTop = Common.Instance.BookHighlightBrushTop;
			_myTranslationDownloadList.BookHighlightBrushBottom = Common.Instance.BookHighlightBrushBottom;
			_myTranslationDownloadList.Parent = TranslationDownloadSettingsPnl;
			// The progress bar stays hidden; its Value and Maximum are still read by
			// UpdateProgressBarLabel to compute the percentage.
			dlProgressBar.Visible = false;
			dlProgressBar.Bounds = new Rectangle(0, 320, 184, 20);
			dlProgressBar.Parent = this;
			//END TranslationDownloadSettingsPnl
		}

		/// <summary>
		/// Clears the status message once a different translation is chosen.
		/// </summary>
		private void ComboBoxBibleVersions_Changed(object sender, EventArgs e) {
			settingsMsgLabel.Text = "";
		}

		/// <summary>
		/// Lays the search page out top to bottom: the hint at y 120 and 65 high, the input label
		/// 10 below (195), and the search button 30 below that (195 + 44 + 30 = 269). Images load
		/// from App_LOCAL_PATH, so it must run after rbBible_Load sets that path.
		/// </summary>
		private void setupSearchPanel() {
			RBButton searchButton = new RBButton();
			searchPnl.Parent = this;
			Label searchHintLabel = new Label();
			searchHintLabel.Font = new Font("Arial", 9F, FontStyle.Regular);
			searchHintLabel.ForeColor = Color.FromArgb(100, 100, 100);
			searchHintLabel.Text = "Please enter your search term.\ne.g. God said";
			searchHintLabel.Bounds = new Rectangle(20, 120, screenX - 20, 65);
			searchHintLabel.Parent = searchPnl;

			SearchTextLabel = new TransparentLabelPlus();
			SearchTextLabel.InputFontBrush = Common.Instance.InputFontBrush;
			SearchTextLabel.InputFont = Common.Instance.InputFont;
			SearchTextLabel.Rect = new Rectangle(0, 0, inputWidth, inputHeight);
			SearchTextLabel.Size = new Size(inputWidth, inputHeight);
			SearchTextLabel.Location = new Point(20, searchHintLabel.Location.Y + searchHintLabel.Height + 10);
			SearchTextLabel.Parent = searchPnl;
			SearchTextLabel.LabelLoc = new Point(4, 6);
			SearchTextLabel.LabelBackground = new Bitmap(App_LOCAL_PATH + "/Res/input_bg.jpg");
			SearchTextLabel.MouseUp += new MouseEventHandler(btnSHowSIP_Click);
			SearchTextBox.Parent = searchPnl;

			searchSubmit_lnk.Location = new Point(SearchTextLabel.Location.X, SearchTextLabel.Location.Y + SearchTextLabel.Height + 30);
			Bitmap bmp = new Bitmap(App_LOCAL_PATH + "/Res/scripture_search.jpg");
			searchSubmit_lnk.Image = bmp;
			searchSubmit_lnk.Size = new Size(searchSubmit_lnk.Image.Width, searchSubmit_lnk.Image.Height);
			searchSubmit_lnk.Parent = searchPnl;
			bmp = null;
			searchSubmit_lnk.MouseUp += new MouseEventHandler(searchButton_MouseUp);
		}

		/// <summary>
		/// Static page with one label of app information.
		/// </summary>
		private void setupInfoPanel() {
			infoPnl.Parent = this;
			Label infoLabel = new Label();
			infoLabel.Font = new Font("Arial", 9F, FontStyle.Regular);
			infoLabel.ForeColor = Color.FromArgb(100, 100, 100);
			infoLabel.Text = "talmeren bible app BETA 0.2\n\nThis bible application was developed for talmeren [www.talmeren.example]\nby Sam Carter.\n\n\rLook out for the next update.";
			infoLabel.Bounds = new Rectangle(20, 120, screenX - 20, 360);
			infoLabel.Parent = infoPnl;
		}

		/// <summary>
		/// The Tag holds the key's value: 11 clears the entry, 12 opens the typed chapter, and any
		/// other key is a digit to append.
		/// </summary>
		private void ChapterSelectButton_Click(object sender, MouseEventArgs e) {
			int keyValue = (int)((PictureBox)sender).Tag;
			int enteredChapter = 0;
			switch (keyValue) {
				case 11:
					// clear
					verseTextLabel.Text = "";
					break;
				case 12:
					// done
					hideAllPanel();
					// An empty entry or 0 opens chapter 1; otherwise the typed digits are the
					// chapter number.
					int chapterNumber = !string.IsNullOrEmpty(verseTextLabel.Text) ? Convert.ToInt32(verseTextLabel.Text) : 1;
					chapterNumber = chapterNumber > 0 ? chapterNumber : 1;
					// Done repeats the steps of ChapterEvt_Clicked with a chapter built from
					// lastBookSELECTED.
					BookListItem chapter = new BookListItem(chapterNumber, lastBookSELECTED.Title + " " + chapterNumber, 0, "chapter", lastBookSELECTED.ID);
					lastChapterSELECTED = chapter;
					newBible.updateMainTitle(chapter.Title + " - " + newBible.CurrentTranslationCode);
					newBible.LoadVersesBrowser(chapter);
					newBible.lastChapterSELECTED = chapter;
					newBible.lastNavSpot = 3;
					newBible.back_lnk.Visible = true;
					newBible.contentPnl.Visible = true;
					newBible.contentPnl.Show();
					break;
				default:
					string typedNumber = verseTextLabel.Text + keyValue.ToString();
					enteredChapter = !string.IsNullOrEmpty(verseTextLabel.Text) ? Convert.ToInt32(typedNumber) : 1;
					// A digit is kept only if the resulting number is within the book's range. For
					// Genesis (50), typing 4 then 5 gives 45, and a following 0 would give 450 and
					// is dropped. With an empty entry, enteredChapter is forced to 1, so only the
					// key value is checked: for Ruth (4) a first 7 is dropped.
					if (!(enteredChapter > TotalChapterRange || keyValue > TotalChapterRange)) {
						verseTextLabel.Text = verseTextLabel.Text + keyValue;
					}
					break;
			}
		}

		/// <summary>
		/// Builds the chapter entry and a 4×3 keypad anchored to the bottom of the client area.
		/// Rows are 55 high with 15 between, so with rect.Height 640 the keypad starts at 280, rows
		/// sit at 280, 350, 420 and 490, and the entry label is 60 above it at 220.
		/// </summary>
		private void chapterSelectSetup() {
			int leftMargin = 15;
			int rowSpacing = 15;
			int keyHeight = 55;
			int keypadAreaHeight = 360;
			int keypadTop = rect.Height - keypadAreaHeight;
			int rowTop = keypadTop;

			verseRangeLabel.Font = new Font("Arial", 11.25F, FontStyle.Regular);
			verseRangeLabel.ForeColor = Color.FromArgb(100, 100, 100);
			verseRangeLabel.Text = "";
			verseRangeLabel.Bounds = new Rectangle(leftMargin, 120, rect.Width - 20, 40);
			verseRangeLabel.Parent = chapterSelectPnl;

			verseTextLabel = new TransparentLabelPlus();
			verseTextLabel.InputFontBrush = Common.Instance.InputFontBrush;
			verseTextLabel.InputFont = Common.Instance.InputFont;
			verseTextLabel.Rect = new Rectangle(0, 0, inputWidth, inputHeight);
			verseTextLabel.Size = new Size(inputWidth, inputHeight);
			verseTextLabel.Location = new Point(leftMargin, keypadTop - 60);
			verseTextLabel.Parent = chapterSelectPnl;
			verseTextLabel.LabelLoc = new Point(4, 6);
			verseTextLabel.LabelBackground = new Bitmap(App_LOCAL_PATH + "/Res/input_bg.jpg");

			// keypad: three keys per row, 11 = clear, 12 = done
			string[] keyImages = {
				"keypad_1", "keypad_2", "keypad_3",
				"keypad_4", "keypad_5", "keypad_6",
				"keypad_7", "keypad_8", "keypad_9",
				"keypad_clear", "keypad_0", "keypad_done"
			};
			// Values match keyImages by index; 11 and 12 are the clear and done keys
			// ChapterSelectButton_Click tests for.
			int[] keyValues = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 0, 12 };
			PictureBox previousKey = null;
			for (int i = 0; i < keyValues.Length; i++) {
				if (i > 0 && i % 3 == 0)
					rowTop += keyHeight + rowSpacing;
				PictureBox key = new PictureBox();
				// A key that is not first in its row is placed at 15 + previous X + previous
				// width; with 140-pixel images the columns fall at 15, 170 and 325. previousKey is
				// set whenever this branch is taken, because i is at least 1 there.
				int keyLeft = (i % 3 == 0) ? leftMargin : leftMargin + previousKey.Location.X + previousKey.Image.Width;
				key.Location = new Point(keyLeft, rowTop);
				key.Image = new Bitmap(App_LOCAL_PATH + "/Res/numberpadd/" + keyImages[i] + ".jpg");
				key.Size = new Size(key.Image.Width, key.Image.Height);
				key.Tag = keyValues[i];
				key.MouseUp += new MouseEventHandler(ChapterSelectButton_Click);
				key.Parent = chapterSelectPnl;
				previousKey = key;
			}
		}

		/// <summary>
		/// Lays out the header and footer at the form's current size. mainSectionLabel must already
		/// exist, which rbBible_Load arranges. Footer buttons sit 16 pixels down, each 12 pixels
		/// after the previous image; exit is placed 75 pixels from the right edge.
		/// </summary>
		private void initAppSettings() {
			int formWidth = base.Width;
			int formHeight = base.Height;
			string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			menuPnl.Size = new Size(formWidth, Common.Instance.HeaderHeight);
			menuBG.Size = new Size(formWidth, Common.Instance.HeaderHeight);
			menuBG.Parent = menuPnl;
			mainSectionLabel.Size = new Size(formWidth, Common.Instance.HeaderHeight);
			mainSectionLabel.Location = new Point(0, 0);
			mainSectionLabel.Parent = menuPnl;
			mainSectionLabel.LabelLoc = new Point(menuPnl.Location.X, menuPnl.Location.Y);
			mainSectionLabel.LabelBackground = new Bitmap(appPath + "/Res/menu_bg.jpg");
			menuBG.SendToBack();

			bottomMenuPnl.Size = new Size(formWidth, FooterHeight);
			bottomMenuPnl.Parent = this;
			bottomMenuPnl.BringToFront();
			Bitmap bottomBar = new Bitmap(appPath + "/Res/bottom_bar.jpg");
			Bitmap bottomBackground = new Bitmap(formWidth, FooterHeight);
			using (Graphics g = Graphics.FromImage(bottomBackground)) {
				// The bar image is stretched to formWidth × FooterHeight by drawing from its full
				// source rectangle into the new bitmap.
				g.DrawImage(bottomBar, new Rectangle(0, 0, bottomBackground.Width, bottomBackground.Height), new Rectangle(0, 0, bottomBar.Width, bottomBar.Height), GraphicsUnit.Pixel);
			}
			bottomMenuBG.Image = bottomBackground;
			bottomMenuBG.Size = new Size(formWidth, FooterHeight);
			bottomMenuBG.Parent = bottomMenuPnl;
			bottomMenuPnl.Location = new Point(0, formHeight - bottomMenuPnl.Height);

			int buttonTop = 16;
			int buttonSpacing = 12;
			int nextLeft = 0;

			books_lnk.Location = new Point(12, buttonTop);
			Bitmap bmp = new Bitmap(appPath + "/Res/books_btn.jpg");
			books_lnk.Image = bmp;
			books_lnk.Size = new Size(books_lnk.Image.Width, books_lnk.Image.Height);
			books_lnk.Parent = bottomMenuPnl;
			bmp = null;
			books_lnk.MouseUp += new MouseEventHandler(lnkbooks_MouseUp);

			// The next button starts at the previous image's right edge plus 12.
			nextLeft = books_lnk.Location.X + books_lnk.Image.Width;
			search_lnk.Location = new Point(nextLeft + buttonSpacing, buttonTop);
			bmp = new Bitmap(appPath + "/Res/search_btn.jpg");
			search_lnk.Image = bmp;
			search_lnk.Size = new Size(search_lnk.Image.Width, search_lnk.Image.Height);
			search_lnk.Parent = bottomMenuPnl;
			search_lnk.MouseUp += new MouseEventHandler(searchBtn_MouseUp);
			bmp = null;

			nextLeft = search_lnk.Location.X + search_lnk.Image.Width;
			settings_lnk.Location = new Point(nextLeft + buttonSpacing, buttonTop);
			bmp = new Bitmap(appPath + "/Res/settings_btn.jpg");
			settings_lnk.Image = bmp;
			settings_lnk.Size = new Size(settings_lnk.Image.Width, settings_lnk.Image.Height);
			settings_lnk.Parent = bottomMenuPnl;
			settings_lnk.MouseUp += new MouseEventHandler(settingsBtn_MouseUp);
			bmp = null;

			// Back leaves a gap one settings-button wide plus 14: settings at x 200 and 80 wide
			// puts back at 200 + 160 + 14 + 12 = 386.
			nextLeft = settings_lnk.Location.X + settings_lnk.Image.Width * 2 + 14;
			back_lnk.Visible = false;
			back_lnk.Location = new Point(nextLeft + buttonSpacing, buttonTop);
			bmp = new Bitmap(appPath + "/Res/previous_btn.jpg");
			back_lnk.Image = bmp;
			back_lnk.Size = new Size(back_lnk.Image.Width, back_lnk.Image.Height);
			back_lnk.Parent = bottomMenuPnl;
			back_lnk.MouseUp += new MouseEventHandler(previousBtn_MouseUp);
			back_lnk.BringToFront();
			bmp = null;

			exit_lnk.Location = new Point(formWidth - 75, buttonTop);
			bmp = new Bitmap(appPath + "/Res/exit_btn.jpg");
			exit_lnk.Image = bmp;
			exit_lnk.Size = new Size(exit_lnk.Image.Width, exit_lnk.Image.Height);
			exit_lnk.Parent = bottomMenuPnl;
			exit_lnk.MouseUp += new MouseEventHandler(exitBtn_Click);
			bmp = null;

			// The background goes behind the buttons and the header is brought in front of the
			// pages.
			bottomMenuBG.SendToBack();
			menuPnl.BringToFront();
		}

		/// <summary>
		/// Rebuilds the header background by stretching menu_bg.jpg to the form width and header
		/// height.
		/// </summary>
		private void updateMainMenuBG() {
			int formWidth = base.Width;
			int formHeight = base.Height;
			string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
			Bitmap menuBackground = new Bitmap(appPath + "\\Res\\menu_bg.jpg");
			Bitmap scaledBackground = new Bitmap(formWidth, Common.Instance.HeaderHeight);
			using (Graphics g = Graphics.FromImage(scaledBackground)) {
				g.DrawImage(menuBackground, new Rectangle(0, 0, scaledBackground.Width, scaledBackground.Height), new Rectangle(0, 0, menuBackground.Width, menuBackground.Height), GraphicsUnit.Pixel);
			}
			menuBG.Image = scaledBackground;
		}

		private void updateMainTitle(string title) {
			mainSectionLabel.Text = title;
		}

		/// <summary>
		/// Fills the verse list with one item per row of the chapter. chptr.ID is the chapter and
		/// chptr.ParentID the book. Errors are ignored and the list is shown with whatever rows
		/// loaded.
		/// </summary>
		private void LoadVerses(BookChapter chptr) {
			hideAllPanel();
			if (_myVerses != null)
				_myVerses.Clear();
			string myQueryString = "SELECT a.bookid, a.chapter, a.verse, a.content, b.book FROM bible a INNER JOIN books b ON a.bookid = b.id WHERE a.chapter = " + chptr.ID + " AND bookid = " + chptr.ParentID;
			SqlCeDataReader dr = null;
			try {
				SqlCeCommand cmd = new SqlCeCommand(myQueryString, _con);
				cmd.CommandType = CommandType.Text;
				dr = cmd.ExecuteReader();
				int myVerse = 0;
				int myBookId = 0;
				int myChapter = 0;
				string myContent = "";
				string myBook = "";
				Cursor.Current = Cursors.WaitCursor;
				while (dr.Read()) {
					myVerse = Convert.ToInt32(dr["verse"]);
					myBookId = Convert.ToInt32(dr["bookid"]);
					myChapter = Convert.ToInt32(dr["chapter"]);
					myContent = dr["content"].ToString();
					myBook = dr["book"].ToString();
					_myVerses.AddItem(new Text(myVerse, myContent, myChapter, myBookId, myBook));
				}
				dr.Close();
				cmd.Dispose();
				Cursor.Current = Cursors.Default;
			} catch (Exception exc) {

			}
			if (_myVerses != null) {
				_myVerses.Reset();
				_myVerses.Visible = true;
				_myVerses.Show();
			}
			_myVerses.Bounds = new Rectangle(0, Common.Instance.HeaderHeight, screenX, screenY);
		}

		/// <summary>
		/// Renders a chapter as one HTML page, one paragraph per verse with its number in bold. The
		/// whole page goes to the browser as a single Text item with verse 0, carrying the book and
		/// chapter IDs of the last row read. When there are no rows those stay 0 and the page has
		/// an empty content div.
		/// </summary>
		private void LoadVersesBrowser(BookListItem chptr) {
			hideAllPanel();
			string myQueryString = "SELECT a.bookid, a.chapter, a.verse, a.content, b.book FROM bible a INNER JOIN books b ON a.bookid = b.id WHERE a.chapter = " + chptr.ID + " AND bookid = " + chptr.ParentID;
			SqlCeDataReader dr = null;
			try {
				SqlCeCommand cmd = new SqlCeCommand(myQueryString, _con);
				cmd.CommandType = CommandType.Text;
				dr = cmd.ExecuteReader();
				int myVerse = 0;
				int myBookId = 0;
				int myChapter = 0;
				string myContent = "";
				string myBook = "";
				StringBuilder sb = new StringBuilder();
				sb.Append("<html>\n");
				sb.Append("<body>\n");
				sb.Append("<div id=\"content\">\n");
				Cursor.Current = Cursors.WaitCursor;
				while (dr.Read()) {
					myVerse = Convert.ToInt32(dr["verse"]);
					myBookId = Convert.ToInt32(dr["bookid"]);
					myChapter = Convert.ToInt32(dr["chapter"]);
					myContent = dr["content"].ToString();
					myBook = dr["book"].ToString();
					sb.Append("<p><b>" + myVerse.ToString() + "</b> " + myContent + "</p>\n");
				}
				sb.Append("</div>\n");
				sb.Append("</body></html>\n");
				_myVersesBrowser.WriteDocumentText(new Text(0, sb.ToString(), myChapter, myBookId, myBook));
				dr.Close();
				cmd.Dispose();
				Cursor.Current = Cursors.Default;
			} catch (Exception exc) {
				MessageBox.Show("Exception: " + exc.Message);
			}
			if (_myVersesBrowser != null) {
				_myVersesBrowser.Visible = true;
				_myVersesBrowser.Show();
			}
			// Height leaves room for the footer and header: with rect.Height 640 and a header of
			// 80, this is 640 - (80 + 0 + 80) = 480.
			_myVersesBrowser.Bounds = new Rectangle(0, Common.Instance.HeaderHeight, screenX, rect.Height - (FooterHeight + HeaderHeight + Common.Instance.HeaderHeight));
		}

		/// <summary>
		/// Must run after DefaultBIBLE changes and before OpenConnection, since OpenConnection only
		/// reads the string built here.
		/// </summary>
		private void updateConnectionString() {
			App_LOCAL_DBSTRING_SQLce = "Data Source=" + App_LOCAL_PATH + "/DBs/" + DefaultBIBLE + "; Password=YOUR_DB_PASSWORD";
		}

		/// <summary>
		/// Closes any existing connection, then creates and opens a new one. On failure the message
		/// and any inner message are shown and _con is left closed, so later queries throw into
		/// their own catch blocks.
		/// </summary>
		private void OpenConnection() {
			try {
				if (null != _con) {
					_con.Close();
				}
				_con = new SqlCeConnection(App_LOCAL_DBSTRING_SQLce);
				_con.Open();
			} catch (Exception exc) {
				MessageBox.Show("Exception: " + exc.Message);
				if (exc.InnerException != null)
					MessageBox.Show("InnerException: " + exc.InnerException.Message);
			}
		}

		/// <summary>
		/// Closes without discarding the object, so OpenConnection can close it again safely.
		/// </summary>
		public void CloseConnection() {
			if (null != _con) {
				_con.Close();
			}
		}

		/// <summary>
		/// Only clears and shows the chapter list; nothing is added to it here.
		/// </summary>
		private void LoadChapters(BookListItem bk, bool scrollReset) {
			hideAllPanel();
			if (_myChapters != null)
				_myChapters.Clear();
			if (_myChapters != null) {
				_myChapters.Visible = true;
				_myChapters.Show();
			}
		}

		/// <summary>
		/// Fills the book list once, with IDs 1 to 66 in the order of bookNames. Each chapterCounts
		/// entry at the same index becomes that book's SubItemCount and so the keypad bound.
		/// SearchResultEvt_Clicked matches database bookid values against these IDs.
		/// </summary>
		private void LoadBookContent() {
			if (!firstRUN) {
				firstRUN = true;
				string[] bookNames = {
					"Genesis", "Exodus", "Leviticus", "Numbers", "Deuteronomy", "Joshua", "Judges", "Ruth",
					"1 Samuel", "2 Samuel", "1 Kings", "2 Kings", "1 Chronicles", "2 Chronicles", "Ezra", "Nehemiah",
					"Esther", "Job", "Psalm", "Proverbs", "Ecclesiastes", "Song of Solomon", "Isaiah", "Jeremiah",
					"Lamentations", "Ezekiel", "Daniel", "Hosea", "Joel", "Amos", "Obadiah", "Jonah",
					"Micah", "Nahum", "Habakkuk", "Zephaniah", "Haggai", "Zechariah", "Malachi",
					"Matthew", "Mark", "Luke", "John", "Acts", "Romans", "1 Corinthians", "2 Corinthians",
					"Galatians", "Ephesians", "Philippians", "Colossians", "1 Thessalonians", "2 Thessalonians", "1 Timothy", "2 Timothy",
					"Titus", "Philemon", "Hebrews", "James", "1 Peter", "2 Peter", "1 John", "2 John",
					"3 John", "Jude", "Revelation"
				};
				int[] chapterCounts = {
					50, 40, 27, 36, 34, 24, 21, 4,
					31, 24, 22, 25, 29, 36, 10, 13,
					10, 42, 150, 31, 12, 8, 66, 52,
					5, 48, 12, 14, 3, 9, 1, 4,
					7, 3, 3, 3, 2, 14, 4,
					28, 16, 24, 21, 28, 16, 16, 13,
					6, 6, 4, 4, 5, 3, 6, 4,
					3, 1, 13, 5, 5, 3, 5, 1,
					1, 1, 22
				};
				for (int i = 0; i < bookNames.Length; i++) {
					_myBooks.AddItem(new BookListItem(i + 1, bookNames[i], chapterCounts[i], "book", 0));
				}
				_myBooks.Bounds = new Rectangle(0, Common.Instance.HeaderHeight, rect.Width, rect.Height - FooterHeight);
				updateMainTitle("Books - " + CurrentTranslationCode);
			}
		}

		/// <summary>
		/// Builds the download list from the remote XML through rbUtilities. Entries with an empty
		/// title are skipped but still advance counter, so IDs can have gaps. If no node list comes
		/// back, the foreach throws, the error is ignored, and the empty list is shown.
		/// </summary>
		private void LoadTranslationDOWNLOAD_MouseUp(object sender, MouseEventArgs e) {
			hideAllPanel();
			hideAllSettingsPanel();
			if (_myTranslationDownloadList != null)
				_myTranslationDownloadList.Clear();
			string xmlPath;
			string xpathLocation;
			XmlNodeList nodeList;
			int counter;

			xpathLocation = "/talmeren/settings/availabletranslations/bible";
			Cursor.Current = Cursors.WaitCursor;
			//online
			xmlPath = rbUtilities.FileFullPath_TRANS_Remote_XML("/xmlConfig/WM_data.xml");
			nodeList = rbUtilities.getBIBLE_TRANS_Remote_XML(xpathLocation, xmlPath);
			counter = 0;
			try {
				foreach (XmlNode node in nodeList) {
					if (!string.IsNullOrEmpty(node.Attributes["title"].Value)) {
						_myTranslationDownloadList.AddItem(new BookDownload(counter, node.Attributes["shorttitle"].Value, node.Attributes["title"].Value, node.Attributes["filename"].Value, node.Attributes["downloadurl"].Value));
					}
					counter += 1;
				}
				_myTranslationDownloadList.Bounds = new Rectangle(0, Common.Instance.HeaderHeight, screenX, 300);
			} catch (Exception exc) {

			}
			Cursor.Current = Cursors.Default;
			if (_myTranslationDownloadList != null) {
				_myTranslationDownloadList.Visible = true;
				_myTranslationDownloadList.Show();
				TranslationDownloadSettingsPnl.Visible = true;
				TranslationDownloadSettingsPnl.Show();
				settingsPnl.Visible = true;
				settingsPnl.Show();
				updateMainTitle("Downloadable Translations");

			}
		}
		/// <summary>
		/// Lists translations that are both on disk and described in the settings XML, filling
		/// availableTranslationList and the select list with matching entries. counter advances for
		/// every matched node, including ones skipped for an empty title.
		/// </summary>
		private void LoadTranslationSelection_MouseUp(object sender, MouseEventArgs e) {
			hideAllPanel();
			hideAllSettingsPanel();
			if (_myTranslationSelectList != null)
				_myTranslationSelectList.Clear();
			Array filesArray = getFileInFolder(DB_PATH);
			string filenameTosearch = "";
			string xpath = "";
			XmlNode node = null;
			int counter = 0;
			availableTranslationList.Clear();
			try {
				foreach (FileInfo fi in filesArray) {
					filenameTosearch = fi.Name;
					xpath = "/talmeren/settings/biblelist/bible[@filename='" + filenameTosearch + "']";
					node = doc.SelectSingleNode(xpath);
					if (node != null) {
						if (!string.IsNullOrEmpty(node.Attributes["title"].Value)) {
							availableTranslationList.Add(new BookTranslation(counter, node.Attributes["shorttitle"].Value, node.Attributes["title"].Value, node.Attributes["filename"].Value));
							_myTranslationSelectList.AddItem(new BookTranslation(counter, node.Attributes["shorttitle"].Value, node.Attributes["title"].Value, node.Attributes["filename"].Value));
						}
						counter += 1;
					}
				}
				_myTranslationSelectList.Bounds = new Rectangle(0, Common.Instance.HeaderHeight, screenX, screenY);
			} catch (Exception exc) {

			}
			if (_myTranslationSelectList != null) {
				_myTranslationSelectList.Visible = true;
				                
				_myTranslationSelectList.Show();
				TranslationSelectionSettingsPnl.Visible = true;
				                
				TranslationSelectionSettingsPnl.Show();
				settingsPnl.Visible = true;
				                
				settingsPnl.Show();
				updateMainTitle("Available Translations");
			}
		}

		/// <summary>
		/// Draws a label's text by hand in one of three ways. TopCenter draws in the label's own
		/// bounds. TopRight centres the text on the midpoint between the label's left edge and the
		/// form's right edge: a form 480 wide with Left 20 centres on 250. Any other alignment
		/// right-aligns inside the label: Left 20, Width 200 and text 80 wide start at 140.
		/// </summary>
		private void DrawLabel(Label label, Graphics gfx) {
			if (label.TextAlign == ContentAlignment.TopCenter) {
				gfx.DrawString(label.Text, label.Font, new SolidBrush(label.ForeColor), label.Bounds);
			} else if (label.TextAlign == ContentAlignment.TopRight) {
				SizeF sf = gfx.MeasureString(label.Text, label.Font);
				float x = ((this.Width + label.Left) / 2) - sf.Width / 2;
				RectangleF newRectangle = new RectangleF(x, label.Top, sf.Width, label.Height);
				gfx.DrawString(label.Text, label.Font, new SolidBrush(label.ForeColor), newRectangle);
			} else {
				SizeF sf = gfx.MeasureString(label.Text, label.Font);
				float x = label.Width - sf.Width + label.Left;
				RectangleF newRectangle = new RectangleF(x, label.Top, sf.Width, label.Height);
				gfx.DrawString(label.Text, label.Font, new SolidBrush(label.ForeColor), newRectangle);
			}
		}
		/// <summary>
		/// Draws the form's Text, not the sender's, in bold Verdana 8 at (10, 10).
		/// </summary>
		private void sectionTitleLabel_Paint(Object sender, PaintEventArgs e) {
			System.Drawing.Graphics formGraphics = e.Graphics;

			System.Drawing.Font drawFont = new System.Drawing.Font("Verdana", 8, System.Drawing.FontStyle.Bold);
			System.Drawing.SolidBrush drawBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

			formGraphics.DrawString(this.Text, drawFont, drawBrush, 10, 10);
		}
		protected override void OnClosed(EventArgs e) {
			base.OnClosed(e);
		}
		/// <summary>
		/// Startup order matters. _myBooks must exist before anything calls hideAllPanel, and
		/// screen sizes and paths must be set before the setup methods. The settings XML is read
		/// before the connection string is built, and setupSettingsPanel creates the progress label
		/// the timer writes to.
		/// </summary>
		private void rbBible_Load(object sender, EventArgs e) {

			textInputPanel.Enabled = false;

			_myBooks = new BookScrollList();
			_myBooks.ListItemHeight = Common.Instance.BookItemHeight;
			_myBooks.ScreenFactor = Common.Instance.ScreenFactor;
			_myBooks.HighBrush = Common.Instance.HighBrush;
			_myBooks.GrayBrush = Common.Instance.GrayBrush;
			_myBooks.BookHighlightBrushTop = Common.Instance.BookHighlightBrushTop;
			_myBooks.BookHighlightBrushBottom = Common.Instance.BookHighlightBrushBottom;
			menuPnl.Parent = this;
			statusBar1.Visible = false;
			infoPnl.Visible = false;
			searchPnl.Visible = false;
			// Sizes come from the whole primary screen, not from the form's client area.
			screenX = Screen.PrimaryScreen.Bounds.Width;
			screenY = Screen.PrimaryScreen.Bounds.Height;

			mainSectionLabel = new TransparentLabel();

			contentPnl.Visible = true;
			contentPnl.Dock = DockStyle.Fill;
			contentPnl.BackColor = Common.Instance.BackColor;
			contentPnl.Parent = this;
			contentPnl.Location = new Point(0, Common.Instance.HeaderHeight);

			chapterSelectPnl.Visible = true;
			chapterSelectPnl.Dock = DockStyle.Fill;
			chapterSelectPnl.BackColor = Common.Instance.BackColor;
			chapterSelectPnl.Parent = this;
			chapterSelectPnl.Location = new Point(0, Common.Instance.HeaderHeight);

			infoPnl.Visible = true;
			infoPnl.Dock = DockStyle.Fill;
			infoPnl.BackColor = Common.Instance.BackColor;
			infoPnl.Parent = this;
			infoPnl.Location = new Point(0, Common.Instance.HeaderHeight);

			searchPnl.Visible = true;
			searchPnl.Dock = DockStyle.Fill;
			searchPnl.BackColor = Common.Instance.BackColor;
			searchPnl.Parent = this;
			searchPnl.Location = new Point(0, Common.Instance.HeaderHeight);

			settingsPnl.Visible = true;
			settingsPnl.Dock = DockStyle.Fill;
			settingsPnl.BackColor = Common.Instance.BackColor;
			settingsPnl.Parent = this;
			settingsPnl.Location = new Point(0, Common.Instance.HeaderHeight);

			ProgressBarPnl.Parent = this;
			ProgressBarPnl.Visible = true;
			ProgressBarPnl.BackColor = Common.Instance.BackColor;
			ProgressBarPnl.Location = new Point(0, Common.Instance.HeaderHeight);

			_myBooks.Parent = contentPnl;

			_myChapters.Parent = contentPnl;
			_myVerses.Parent = contentPnl;
			_mySearchResults.Parent = contentPnl;

			// The browser is added through Controls.Add, where the other lists set Parent.
			contentPnl.Controls.Add(_myVersesBrowser);

			// Each list gets the client height minus screenSubArea (146) as its base height.
			_myBooks.parentBaseHeight = base.ClientSize.Height - screenSubArea;
			_myChapters.parentBaseHeight = base.ClientSize.Height - screenSubArea;
			_myVersesBrowser.parentBaseHeight = base.ClientSize.Height - screenSubArea;
			_mySearchResults.parentBaseHeight = base.ClientSize.Height - screenSubArea;

			App_LOCAL_PATH = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			// Fallback database used when the settings file has no selected bible with a non-empty
			// shorttitle.
			DefaultBIBLE = "wm_kjv.sdf";
			settingsXML_PATH = App_LOCAL_PATH + "/Res/LocalData/" + settingsXML_FILE;
			DB_PATH = App_LOCAL_PATH + "/DBs";

			// This call is outside any try, so a missing or malformed settings file throws out of
			// the Load handler.
			loadXml(newBible.settingsXML_PATH);

			string xpath = "/talmeren/settings/selectedbible/bible";
			XmlNode titleNode = doc.SelectSingleNode(xpath);
			// The saved choice replaces the defaults field by field inside the try. If the
			// filename attribute is missing, the code and title are already set but DefaultBIBLE
			// stays "wm_kjv.sdf".
			if (titleNode != null && (!string.IsNullOrEmpty(titleNode.Attributes["shorttitle"].Value))) {
				try {
					CurrentTranslationCode = "[" + titleNode.Attributes["shorttitle"].Value + "]";
					CurrentTranslationTitle = titleNode.Attributes["title"].Value;
					DefaultBIBLE = titleNode.Attributes["filename"].Value;

				} catch (Exception exc) { }
			}

			// The connection opens before the UI is built, so an open failure shows its message
			// boxes first.
			updateConnectionString();
			OpenConnection();
			//Set the necessary sizes of all controls + appSettings
			initAppSettings();
			chapterSelectSetup();
			setupInfoPanel();
			setupSearchPanel();
			setupSettingsPanel();

			//Load Book Content
			LoadBookContent();

			// Setup events
			SearchTextBox.GotFocus += new EventHandler(SearchTextBox_OnGotFocus);
			SearchTextBox.LostFocus += new EventHandler(SearchTextBox_OnLostFocus);
			SearchTextBox.TextChanged += new EventHandler(SearchTextBox_TextChanged);
		}

		private void rbBible_Closed(Object sender, System.ComponentModel.CancelEventArgs e) {
			System.Diagnostics.Debug.WriteLine("Closing... ");
		}
		/// <summary>
		/// Closes the shared connection and calls SaveLastLocation before the application exits.
		/// </summary>
		private void exitBtn_Click(object sender, EventArgs e) {
			this.CloseConnection();
			this.SaveLastLocation();
			Application.Exit();
		}

		private void SaveLastLocation() {

		}

		private void inputPanel1_EnabledChanged(object sender, EventArgs e) {

		}

		private void downloadAdditionalTranslation() {

		}

		/// <summary>
		/// Bitmap filled with the app's background brush, used as the progress label's backdrop.
		/// </summary>
		private Bitmap MakeBitmap_PLAIN(int width, int height) {
			Bitmap bitmap = new Bitmap(width, height);
			Graphics g = System.Drawing.Graphics.FromImage(bitmap);
			g.FillRectangle(Common.Instance.BackColorBrush, 0, 0, bitmap.Width, bitmap.Height);
			g.Dispose();
			return bitmap;
		}		
		/// <summary>
		/// Button background with a "&gt;" chevron near the right edge, scaled by ScreenFactor.
		/// With width 480, height 70 and scale 2, the points are (456, 27), (464, 35) and (456,
		/// 43), and a separator is drawn along the bottom.
		/// </summary>
		private Bitmap MakeBitmap(int width, int height) {
			Bitmap bitmap = new Bitmap(width, height);
			Graphics g = System.Drawing.Graphics.FromImage(bitmap);
			g.FillRectangle(Common.Instance.BackColorBrush, 0, 0, bitmap.Width, bitmap.Height);
			int scale = Common.Instance.ScreenFactor;

			//Draw a ">" .. right arrow
			int xRightPost = width - 12  * scale;
			int xLeftPost = xRightPost + 4 * scale;
			int yVerticalPost = height / 2;
			int yVerticalLeftPostBound = yVerticalPost - 4  * scale;
			int yVerticalRightPostBound = yVerticalPost + 4  * scale;
			g.DrawLines(Common.Instance.Pen2, new Point[] {
				new Point(xRightPost, yVerticalLeftPostBound), 
				new Point(xLeftPost, yVerticalPost), new Point(xRightPost, yVerticalRightPostBound),
			});

			g.DrawLine(Common.Instance.BookPen, 0, bitmap.Height, bitmap.Width, bitmap.Height);
			g.Dispose();
			return bitmap;
		}
		/// <summary>
		/// Pressed-state image: the top half uses one highlight brush and the bottom half the
		/// other. For height 70, rows 0–34 and 35–69 are filled. The chevron is drawn with a white
		/// pen at the same positions as MakeBitmap.
		/// </summary>
		private Bitmap MakeBitmapHighlight(int width, int height) {
			int middleHeightToNotFill = (height / 2);
			Bitmap bitmap = new Bitmap(width, height);
			Graphics g = System.Drawing.Graphics.FromImage(bitmap);
			g.FillRectangle(Common.Instance.BookHighlightBrushTop, 0, 0, bitmap.Width, middleHeightToNotFill);
			g.FillRectangle(Common.Instance.BookHighlightBrushBottom, 0, middleHeightToNotFill, bitmap.Width, middleHeightToNotFill);
			int scale = Common.Instance.ScreenFactor;

			//Draw a ">" .. right arrow
			int xRightPost = width - 12  * scale;
			int xLeftPost = xRightPost + 4 * scale;

			int yVerticalPost = height / 2;
			int yVerticalLeftPostBound = yVerticalPost - 4  * scale;
			int yVerticalRightPostBound = yVerticalPost + 4  * scale;
			g.DrawLines(Common.Instance.HighTextPenWhite, new Point[] {
				new Point(xRightPost, yVerticalLeftPostBound), 
				new Point(xLeftPost, yVerticalPost), new Point(xRightPost, yVerticalRightPostBound),
			});

			g.DrawLine(Common.Instance.BookPen, 0, bitmap.Height, bitmap.Width, bitmap.Height);

			g.Dispose();
			return bitmap;
		}

		/// <summary>
		/// Disposes the designer container when one exists, then the form.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup for a 240×294 layout: it creates the status bar, toolbar and progress
		/// bar, adds only the bar and status bar to the form, and wires Load to rbBible_Load.
		/// rbBible_Load later hides the status bar and setupSettingsPanel moves the progress bar.
		/// </summary>
		private void InitializeComponent() {
			this.statusBar1 = new StatusBar();
			this.toolBar1 = new ToolBar();
			this.dlProgressBar = new ProgressBar();
			this.SuspendLayout();
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new Point(0, 272);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new Size(240, 22);
			this.statusBar1.Text = "statusBar1";
			// 
			// toolBar1
			// 
			this.toolBar1.Name = "toolBar1";
			// 
			// dlProgressBar
			// 
			this.dlProgressBar.Location = new Point(0, 262);
			this.dlProgressBar.Name = "dlProgressBar";
			this.dlProgressBar.Size = new Size(240, 13);
			this.dlProgressBar.Visible = false;
			// 
			// rbBible
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.dlProgressBar);
			this.Controls.Add(this.statusBar1);
			this.Name = "rbBible";
			this.Text = "rbBible";
			this.TopMost = true;
			this.Load += new EventHandler(this.rbBible_Load);
			this.ResumeLayout(false);
		}
	}
}
