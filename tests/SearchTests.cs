/*
 * Drives the app through its search screen and checks the results list, opening a result,
 * scrolling a long result list, and how rbUtilities.SearchStringLocator cuts a snippet around the
 * term. The UI tests share the Search helper to enter a term, and each builds its own App inside a
 * using block, so no screen state carries from one test to the next.
 */
using System.Linq;
using System.Windows.Forms;
using torleVel;
using Xunit;

namespace rbBible.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Opens the search screen, taps the label to reach the text box, types the term and
        /// submits. The assertion checks that the label already shows the typed text before
        /// submitting.
        /// </summary>
        static void Search(App app, string term)
        {
            app.Tap("search_lnk");
            app.Tap("SearchTextLabel");
            app.Get<TextBox>("SearchTextBox").Text = term;
            Assert.Equal(term, app.Get<Control>("SearchTextLabel").Text);
            app.Tap("searchSubmit_lnk");
        }

        [Fact]
        public void Search_ListsEveryMatchingVerseWithItsReference()
        {
            using (App app = new App())
            {
                SearchListBox results = app.Get<SearchListBox>("_mySearchResults");
                Search(app, "God said");
                Assert.Equal("Search Results", app.Title);
                Assert.True(results.Visible);
                // The results must be exactly these ten IDs, in this order.
                Assert.Equal(new[] { 3, 6, 9, 11, 14, 20, 24, 26, 28, 29 }, results.Items.Select(t => t.ID));
                Assert.All(results.Items, t => Assert.Equal("Genesis 1", t.BookTitle + " " + t.ChapterID));
                // The row content is the snippet from SearchStringLocator, the same string the
                // last test derives for "God said".
                Assert.Equal("And God said, Let there be light: and there was ligh...", results.Items[0].Content);

                Search(app, "God");
                Assert.Equal(28, results.Items.Count);

                // An empty term and a term with no match both leave the search panel open under
                // the title "Search" instead of showing an empty results screen.
                Search(app, "");
                Assert.Equal("Search", app.Title);
                Assert.True(app.Get<Panel>("searchPnl").Visible);

                Search(app, "Zebedee");
                Assert.Equal("Search", app.Title);
                Assert.True(app.Get<Panel>("searchPnl").Visible);
            }
        }

        [Fact]
        public void OpenSearchResult_OpensItsChapterAndBackLeadsToTheBook()
        {
            using (App app = new App())
            {
                Search(app, "God said");
                SearchListBox results = app.Get<SearchListBox>("_mySearchResults");
                int changes = 0;
                results.SelectedIndexChanged += (s, e) => changes++;
                // A tap 10 pixels down lands in the first row, and SelectedIndexChanged must fire
                // exactly once.
                App.Tap(results, 50, 10);
                Assert.Equal(1, changes);
                Assert.Equal("Genesis 1 - [KJV]", app.Title);
                Assert.StartsWith("1 In the beginning", app.Get<RBTextWebBrowser>("_myVersesBrowser").Text);

                // Back from a chapter opened through search leads to the book's chapter view, not
                // to the results.
                app.Tap("back_lnk");
                Assert.Equal("Genesis - [KJV]", app.Title);
                Assert.Equal("Chapter range [1 - 50]", app.Get<Label>("verseRangeLabel").Text);
            }
        }

        [Fact]
        public void SearchResults_ScrollDownToTheLastOfManyRows()
        {
            using (App app = new App())
            {
                Search(app, "God said");
                SearchListBox results = app.Get<SearchListBox>("_mySearchResults");
                // Appends 150 rows so the list is far taller than its view.
                for (int chapter = 1; chapter <= 150; chapter++)
                    results.AddItem(new Text(1, "Praise ye the LORD.", chapter, 19, "Psalm"));
                // The repeated drags push the list to its end, and Settle lets the scrolling stop
                // before the tap.
                for (int i = 0; i < 40; i++)
                    App.Drag(results, 50, 600, 100);
                App.Settle();
                // At the end of the list its last row lies a row above the bottom of the view.
                App.Tap(results, 50, results.parentBaseHeight - 170);
                Assert.Equal("Psalm 150 - [KJV]", app.Title);
            }
        }

        [Fact]
        public void SearchStringLocator_KeepsFortyCharactersEitherSideOfTheTerm()
        {
            // This 54-character verse has "God" at index 17, so 40 characters back passes the
            // start and 40 past the term passes the end, and the whole text returns with no "...".
            string first = "In the beginning God created the heaven and the earth.";
            Assert.Equal(first, rbUtilities.SearchStringLocator(rbUtilities.ReduceText(first, 76, ""), "God"));
            string third = "And God said, Let there be light: and there was light.";
            // "light" first occurs at index 28, so the window reaches both ends of the
            // 54-character text.
            Assert.Equal(third, rbUtilities.SearchStringLocator(third, "light"));
            // "God said" spans indexes 4 to 12, so the cut falls 40 characters later at index 52,
            // mid-"light", and "..." marks it.
            Assert.Equal("And God said, Let there be light: and there was ligh...", rbUtilities.SearchStringLocator(third, "God said"));

            string fifth = rbUtilities.ReduceText("And God called the light Day, and the darkness he called Night. And the evening and the morning were the first day.", 76, "");
            // "Night" sits at index 57, so the snippet starts at index 17 with "...". It stops at
            // "even", where the text reduced to 76 characters ends, with no trailing "...".
            Assert.Equal("...e light Day, and the darkness he called Night. And the even", rbUtilities.SearchStringLocator(fifth, "Night"));

            string middle = new string('a', 50) + "term" + new string('b', 50);
            // With 50 characters on each side, 10 are dropped from each end, so both ends get
            // "...".
            Assert.Equal("..." + new string('a', 40) + "term" + new string('b', 40) + "...", rbUtilities.SearchStringLocator(middle, "term"));

            // A term that is not found returns the whole text.
            Assert.Equal(third, rbUtilities.SearchStringLocator(third, "darkness"));
        }
    }
}
