/*
 * Drives the whole program through App, tapping and dragging its controls and then checking the
 * title label, which panels are visible and what the lists hold. Each test builds a fresh App in a
 * using block, so its Dispose lets momentum run out, closes the connection and disposes the form
 * before the next test starts. The tests cover start-up, browsing the books list, typing a chapter
 * on the keypad, reading a chapter, going back, the settings panel and exit.
 */
using System.Linq;
using System.Windows.Forms;
using torleVel;
using Xunit;

namespace rbBible.Tests
{
    public class JobTests
    {
        [Fact]
        public void Start_FillsTheScreenAndListsTheBooks()
        {
            using (App app = new App())
            {
                Assert.Equal(Screen.PrimaryScreen.Bounds, app.Form.Bounds);
                Assert.Equal("Books - [KJV]", app.Title);
                BookScrollList books = app.Get<BookScrollList>("_myBooks");
                Assert.True(books.Visible);
                // The KJV list holds 66 books, so index 65 is the last row.
                Assert.Equal(66, books.Items.Count);
                Assert.Equal("Revelation", books.Items[65].Title);
                Panel bar = app.Get<Panel>("bottomMenuPnl");
                Assert.Equal(800, bar.Bottom);
                string[] buttons = { "books_lnk", "search_lnk", "settings_lnk", "back_lnk", "exit_lnk" };
                // Each of the five links must have the bar itself as its direct parent, not just
                // sit somewhere on the form.
                Assert.All(buttons, b => Assert.Same(bar, app.Get<PictureBox>(b).Parent));
                Assert.False(app.Get<PictureBox>("back_lnk").Visible);
            }
        }

        [Fact]
        public void BrowseBooks_TapOpensTheKeypadAndADragScrolls()
        {
            using (App app = new App())
            {
                // TapBook(0) taps at y 10, inside the first row; Genesis has 50 chapters, so the
                // range label reads 1 - 50.
                app.TapBook(0);
                Assert.Equal("Genesis - [KJV]", app.Title);
                Assert.Equal("Chapter range [1 - 50]", app.Get<Label>("verseRangeLabel").Text);
                Assert.True(app.Get<Panel>("chapterSelectPnl").Visible);

                app.Tap("books_lnk");
                BookScrollList books = app.Get<BookScrollList>("_myBooks");
                // The drag from y 400 to 100 moves 300 pixels in steps of 10, and the unchanged
                // title shows a drag is not taken as a tap.
                App.Drag(books, 50, 400, 100);
                Assert.Equal("Books - [KJV]", app.Title);
                // Refresh and DoEvents let the scrolled rows repaint, so the next tap hits the row
                // now at the top.
                app.Form.Refresh();
                Application.DoEvents();
                app.TapBook(0);
                // Row 0 now shows a later book, so the title is no longer Genesis but keeps the
                // translation suffix.
                Assert.NotEqual("Genesis - [KJV]", app.Title);
                Assert.EndsWith(" - [KJV]", app.Title);

                // A tap after Reset still opens the book.
                app.Tap("books_lnk");
                // The drag's momentum runs out first, so Reset(true) leaves the list still and row
                // 1 is Exodus again.
                App.Settle();
                books.Reset(true);
                app.TapBook(1);
                Assert.Equal("Exodus - [KJV]", app.Title);
            }
        }

        [Fact]
        public void PickChapter_RefusesDigitsPastTheRangeAndClears()
        {
            using (App app = new App())
            {
                app.TapBook(0);
                Control entry = app.Get<Control>("verseTextLabel");
                app.Key(5);
                // With a range of 1 - 50, a 1 after the 5 would make 51, so it is refused and the
                // entry stays "5".
                app.Key(1);
                Assert.Equal("5", entry.Text);
                app.Key(0);
                Assert.Equal("50", entry.Text);
                // Key 11 is clear, which empties the entry.
                app.Key(11);
                Assert.Equal("", entry.Text);

                app.Tap("books_lnk");
                app.TapBook(7);
                // This book's range is 1 - 4, so a lone 5 is refused while 4 is taken.
                Assert.Equal("Chapter range [1 - 4]", app.Get<Label>("verseRangeLabel").Text);
                app.Key(5);
                Assert.Equal("", entry.Text);
                app.Key(4);
                Assert.Equal("4", entry.Text);
            }
        }

        [Fact]
        public void ReadChapter_ShowsTheNumberedVerses()
        {
            using (App app = new App())
            {
                app.TapBook(0);
                // Done with nothing typed opens chapter 1, as the title shows.
                app.Key(12);
                Assert.Equal("Genesis 1 - [KJV]", app.Title);
                RBTextWebBrowser browser = app.Get<RBTextWebBrowser>("_myVersesBrowser");
                Assert.True(browser.Visible);
                // Splitting with None keeps any trailing empty line, so exactly 31 lines means
                // Genesis 1's 31 verses with no extra line break, each starting with its number.
                string[] lines = browser.Text.Split(new[] { "\r\n" }, System.StringSplitOptions.None);
                Assert.Equal(31, lines.Length);
                Assert.Equal("1 In the beginning God created the heaven and the earth.", lines[0]);
                Assert.StartsWith("31 And God saw every thing", lines[30]);
            }
        }

        [Fact]
        public void Back_GoesFromTheChapterToTheKeypadThenToTheBooks()
        {
            using (App app = new App())
            {
                app.TapBook(0);
                // Types 1 and presses done to open Genesis 1; the first back returns to the keypad
                // with its range, the second to the books with back_lnk hidden again.
                app.Key(1);
                app.Key(12);
                app.Tap("back_lnk");
                Assert.Equal("Genesis - [KJV]", app.Title);
                Assert.Equal("Chapter range [1 - 50]", app.Get<Label>("verseRangeLabel").Text);
                Assert.True(app.Get<Panel>("chapterSelectPnl").Visible);
                app.Tap("back_lnk");
                Assert.Equal("Books - [KJV]", app.Title);
                Assert.True(app.Get<BookScrollList>("_myBooks").Visible);
                Assert.False(app.Get<PictureBox>("back_lnk").Visible);
            }
        }

        [Fact]
        public void Settings_ShowsItsThreeButtonsAndAbout()
        {
            using (App app = new App())
            {
                app.Tap("settings_lnk");
                Panel settings = app.Get<Panel>("MainSettingsPnl");
                Assert.True(settings.Visible);
                // Sorting by Top gives the buttons in their on-screen order, whatever order the
                // Controls collection holds them in.
                RBButton[] buttons = settings.Controls.OfType<RBButton>().OrderBy(b => b.Top).ToArray();
                Assert.Equal(new[] { "Select Translation", "Downloadable Translations", "About rbBible" }, buttons.Select(b => b.Text));

                App.Tap(buttons[2], 5, 5);
                Assert.Equal("App info", app.Title);
                Panel info = app.Get<Panel>("infoPnl");
                Assert.True(info.Visible);
                // Single requires the info panel to hold exactly one Label.
                Assert.StartsWith("talmeren bible app BETA 0.2", info.Controls.OfType<Label>().Single().Text);
            }
        }

        [Fact]
        public void Exit_ClosesTheConnectionAndEnds()
        {
            using (App app = new App())
            {
                // Exit is pressed from a timer only after Application.Run has started the loop,
                // since exit has to end a running loop.
                Timer tap = new Timer { Interval = 100 };
                tap.Tick += (s, e) => { tap.Stop(); App.Press(app.Get<Control>("exit_lnk"), 5, 5); };
                Timer watchdog = new Timer { Interval = 10000 };
                watchdog.Tick += (s, e) => { watchdog.Stop(); app.Form.Close(); };
                tap.Start();
                watchdog.Start();
                Application.Run(app.Form);
                // The watchdog stops itself when it fires after 10 seconds, so Enabled still being
                // true means exit ended the loop first.
                Assert.True(watchdog.Enabled, "Exit did not end the program");
                watchdog.Stop();
                // The wrapper's inner SQLite connection must be closed after exit.
                Assert.Equal(System.Data.ConnectionState.Closed, app.Get<System.Data.SqlServerCe.SqlCeConnection>("_con").Inner.State);
            }
        }
    }
}
