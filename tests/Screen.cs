/*
 * Starts the program as Program.Main does and drives it from the test thread: mouse handlers are
 * called by reflection, the message loop is pumped with DoEvents, and the form's fields are read
 * by name. A 50 ms timer records and closes any message box, so no test blocks waiting on one. The
 * assembly attribute turns off parallel runs, since the tests share one message loop and
 * Application state.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using torleVel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace rbBible.Tests
{
    /// <summary>The program started as Program.Main starts it, and taps on its controls.</summary>
    public sealed class App : IDisposable
    {
        public readonly torleVel.rbBible Form;
        public readonly System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();
        readonly Timer messageWatch = new Timer { Interval = 50 };

        public static readonly string Dir = System.IO.Path.GetDirectoryName(typeof(torleVel.rbBible).Assembly.Location);

        public App()
        {
            // Notes and closes each message box the program shows, on whichever thread it runs.
            messageWatch.Tick += (s, e) =>
            {
                // Relies on the message box form's type name and its private text field; ToArray
                // copies the list so closing boxes does not change OpenForms mid-loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    // BeginInvoke queues Close to run on the box's own loop rather than inside
                    // this tick.
                    box.BeginInvoke(new MethodInvoker(box.Close));
                }
            };
            messageWatch.Start();
            Form = Program.Start();
            // Show and DoEvents let the form load and paint once before any test touches it.
            Form.Show();
            Application.DoEvents();
        }

        public void WaitFor(Func<bool> done)
        {
            // Polls up to 1000 times with 10 ms sleeps, about 10 seconds, then returns even if
            // done is still false.
            for (int i = 0; i < 1000 && !done(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public T Get<T>(string field)
        {
            // Looks up public and private instance fields; a wrong name makes GetField return
            // null, and the call then throws.
            return (T)typeof(torleVel.rbBible).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
        }

        public string Title { get { return Get<Control>("mainSectionLabel").Text; } }

        public static void Press(Control control, int x, int y)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            Invoke(control, "OnMouseDown", e);
            Invoke(control, "OnMouseUp", e);
        }

        public static void Tap(Control control, int x, int y)
        {
            // Refresh and DoEvents repaint the control and handle posted messages before the test
            // asserts.
            Press(control, x, y);
            control.Refresh();
            Application.DoEvents();
        }

        public static void Drag(Control control, int x, int fromY, int toY)
        {
            Invoke(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, fromY, 0));
            // Moves in steps of 10, so fromY and toY must differ by a multiple of 10 or toY is
            // never reached; 400 to 100 gives 30 moves.
            for (int y = fromY; y != toY; y += Math.Sign(toY - fromY) * 10)
                Invoke(control, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
            Invoke(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, toY, 0));
            control.Refresh();
            Application.DoEvents();
        }

        public void Tap(string field) { Tap(Get<Control>(field), 5, 5); }

        /// <summary>Runs the message loop for half a second, so that a list's momentum runs out.</summary>
        public static void Settle()
        {
            // 50 passes of 10 ms make the half second.
            for (int i = 0; i < 50; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        static void Invoke(Control control, string method, MouseEventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        /// <summary>Taps a book row: rows are ListItemHeight tall from the list's top.</summary>
        public void TapBook(int index)
        {
            BookScrollList books = Get<BookScrollList>("_myBooks");
            // Row index times ListItemHeight plus 10 hits a row only while the list is scrolled to
            // its top.
            Tap(books, 50, index * books.ListItemHeight + 10);
        }

        /// <summary>Taps a keypad key by its value: 0-9, 11 clear, 12 done.</summary>
        public void Key(int value)
        {
            // Key tags are boxed ints; Single throws unless exactly one key carries the value.
            Tap(Get<Panel>("chapterSelectPnl").Controls.OfType<PictureBox>().Single(k => (int)k.Tag == value), 5, 5);
        }

        public void Dispose()
        {
            // Lets a list's momentum run out before the form goes.
            Settle();
            messageWatch.Stop();
            // The exit test may already have closed and disposed the form.
            if (!Form.IsDisposed)
            {
                Form.CloseConnection();
                Form.Dispose();
            }
            // Handles messages posted while the form was disposed.
            Application.DoEvents();
        }
    }
}
