/*
 * Tests the scrolling list controls on their own, without the form. Neither test asserts anything:
 * each passes when no exception surfaces, including from timer ticks that Settle pumps after
 * disposal.
 */
using System.Drawing;
using System.Windows.Forms;
using torleVel;
using Xunit;

namespace rbBible.Tests
{
    /// <summary>The scrolling lists' own upkeep: their size and their momentum timer.</summary>
    public class ListTests
    {
        [Fact]
        public void Lists_TakeAZeroSize()
        {
            foreach (Control list in new Control[] { new TextListBox(), new SearchListBox(), new ChaptersListBox() })
            {
                // A real size first makes the change to Size.Empty an actual resize.
                list.Size = new Size(10, 10);
                list.Size = Size.Empty;
                list.Dispose();
            }
        }

        [Fact]
        public void Lists_StopTheirMomentumWhenDisposed()
        {
            SearchListBox results = new SearchListBox();
            TextListBox verses = new TextListBox();
            foreach (Control list in new Control[] { results, verses })
            {
                list.Size = new Size(480, 600);
                App.Drag(list, 50, 500, 100);
                list.Dispose();
            }
            App.Settle();
        }
    }
}
