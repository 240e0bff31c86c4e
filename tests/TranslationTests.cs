/*
 * Tests the translation download and selection screens against a local HTTP server run from
 * talmeren_service.py and reached through WebRequest.DefaultWebProxy. xUnit creates the Server
 * fixture once and shares it across the class. Each test instance snapshots data.xml when it is
 * constructed. Dispose then restores that file, deletes any downloaded ASV database and points the
 * proxy back at the fixture, because some tests redirect the proxy. Download outcomes arrive as
 * messages, so taps wait for the message count to grow.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using torleVel;
using Xunit;

namespace rbBible.Tests
{
    /// <summary>The talmeren service stand-in, reached as the program reaches it: through the proxy setting.</summary>
    public sealed class Server : IDisposable
    {
        readonly Process process;
        public readonly int Port;
        public readonly string Downloads;

        /// <summary>
        /// Walks up from the app directory until one contains "stubs". That directory is the
        /// script's working directory.
        /// </summary>
        public Server()
        {
            string root = App.Dir;
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root);
            // Binding port 0 lets the OS pick a free port. The listener is stopped at once so the
            // script can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            process = Process.Start(new ProcessStartInfo("python3", "stubs/server/talmeren_service.py " + Port) { WorkingDirectory = root, UseShellExecute = false });
            // Polls up to 100 times at 100 ms, about ten seconds, until a connection succeeds. If
            // none does, the loop just ends.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) break; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
            // The files the server hands out, which the tests compare byte for byte with what the
            // app saved.
            Downloads = Path.Combine(root, "stubs", "server", "data", "downloads");
            // Every WebRequest the program makes is now sent through the server's port.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Port);
        }

        public void Dispose()
        {
            // Waiting for exit lets the process end before the next fixture starts another one.
            process.Kill();
            process.WaitForExit();
        }
    }

    public class TranslationTests : IClassFixture<Server>, IDisposable
    {
        readonly Server server;
        readonly string settings = Path.Combine(App.Dir, "Res", "LocalData", "data.xml");
        readonly string asv = Path.Combine(App.Dir, "DBs", "wm_asv.sdf");
        readonly byte[] savedSettings;

        public TranslationTests(Server server)
        {
            this.server = server;
            // Read before any test runs so Dispose can restore the exact bytes.
            savedSettings = File.ReadAllBytes(settings);
        }

        public void Dispose()
        {
            File.WriteAllBytes(settings, savedSettings);
            // File.Delete does nothing when the file is absent, so tests that never downloaded ASV
            // pass through here too.
            File.Delete(asv);
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
        }

        static TranslationDownloadList OpenDownloads(App app)
        {
            app.Tap("settings_lnk");
            // Single throws unless exactly one settings button has this text. The tap at 5,5 lands
            // inside it.
            App.Tap(app.Get<Panel>("MainSettingsPnl").Controls.OfType<RBButton>().Single(b => b.Text == "Downloadable Translations"), 5, 5);
            return app.Get<TranslationDownloadList>("_myTranslationDownloadList");
        }

        /// <summary>
        /// Taps the row holding the code at index × ListItemHeight + 10, 10 pixels into that row.
        /// It then waits until a message beyond the count seen before the tap appears.
        /// </summary>
        static void Tap(App app, TranslationDownloadList list, string code)
        {
            int shown = app.Messages.Count;
            App.Tap(list, 50, list.Items.FindIndex(b => b.Code == code) * list.ListItemHeight + 10);
            app.WaitFor(() => app.Messages.Count > shown);
        }

        [Fact]
        public void Download_ListsTheServiceAndSavesTheFileIntoDBs()
        {
            using (App app = new App())
            {
                TranslationDownloadList list = OpenDownloads(app);
                Assert.Equal("Downloadable Translations", app.Title);
                Assert.Equal(new[] { "ASV", "KJV", "WEB" }, list.Items.Select(b => b.Code));
                Tap(app, list, "ASV");
                Assert.Equal(new[] { "Download Completed!" }, app.Messages);
                // The progress label keeps its last "Downloading" text after completion.
                Assert.Matches(@"^Downloading: \d+% Completed", app.Get<Control>("progressBarLabel").Text);
                Assert.Equal(File.ReadAllBytes(Path.Combine(server.Downloads, "wm_asv.sdf")), File.ReadAllBytes(asv));
            }
        }

        [Fact]
        public void Download_SaysWhenTheFileIsThereMissingOrTheServerDown()
        {
            using (App app = new App())
            {
                TranslationDownloadList list = OpenDownloads(app);
                Tap(app, list, "KJV");
                Assert.Equal("Database already exists!", app.Messages.Last());
                // After Reset the same row must still react and give the same message.
                list.Reset(true);
                Tap(app, list, "KJV");
                Assert.Equal(new[] { "Database already exists!", "Database already exists!" }, app.Messages);
                Tap(app, list, "WEB");
                // WEB is listed but the server cannot supply it. The failure leaves no file
                // behind.
                Assert.Equal("Could not download file", app.Messages.Last());
                Assert.False(File.Exists(Path.Combine(App.Dir, "DBs", "wm_web.sdf")));

                app.Messages.Clear();
                // Nothing listens on port 1, so the list cannot be fetched. The screen still
                // opens, empty, and shows no message.
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 1);
                list = OpenDownloads(app);
                Assert.Equal("Downloadable Translations", app.Title);
                Assert.Empty(list.Items);
                Assert.Empty(app.Messages);
            }
        }

        /// <summary>Answers the next request with the given bytes, then closes the connection, or resets it.</summary>
        static void AnswerOnce(byte[] answer, bool reset)
        {
            // Answers exactly one connection on a fresh loopback port that the proxy now points
            // at. The background thread reads until the blank line that ends the request headers,
            // sends the bytes and waits 500 ms. Then it half-closes to end the body normally, or
            // sets a zero linger so disposing the socket resets the connection.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            new System.Threading.Thread(() =>
            {
                using (Socket client = listener.AcceptSocket())
                {
                    byte[] request = new byte[4096];
                    string head = "";
                    while (!head.Contains("\r\n\r\n"))
                        head += System.Text.Encoding.ASCII.GetString(request, 0, client.Receive(request));
                    client.Send(answer);
                    System.Threading.Thread.Sleep(500);
                    if (reset)
                        client.LingerState = new LingerOption(true, 0);
                    else
                        client.Shutdown(SocketShutdown.Send);
                }
                listener.Stop();
            }) { IsBackground = true }.Start();
        }

        [Fact]
        public void Download_SurvivesAnAnswerWithNoLengthAndABrokenConnection()
        {
            byte[] file = File.ReadAllBytes(Path.Combine(server.Downloads, "wm_asv.sdf"));
            using (App app = new App())
            {
                TranslationDownloadList list = OpenDownloads(app);
                // An HTTP/1.0 answer with no Content-Length ends its body only when the connection
                // closes, so the download must read to end of stream.
                AnswerOnce(System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n\r\n").Concat(file).ToArray(), false);
                Tap(app, list, "ASV");
                Assert.Equal("Download Completed!", app.Messages.Last());
                Assert.Equal(file, File.ReadAllBytes(asv));

                File.Delete(asv);
                // Promises 1,000,000 bytes, sends 100,000, then resets. The failure message must
                // appear and no partial file may remain.
                AnswerOnce(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 1000000\r\n\r\n").Concat(new byte[100000]).ToArray(), true);
                Tap(app, list, "ASV");
                Assert.Equal("Could not download file", app.Messages.Last());
                Assert.False(File.Exists(asv));
                // The list still answers after the failed download.
                Tap(app, list, "KJV");
                Assert.Equal("Database already exists!", app.Messages.Last());
            }
        }

        [Fact]
        public void SelectTranslation_SavesTheChoiceAndReadsFromIt()
        {
            // Puts the ASV database in place so the select list offers it next to KJV.
            File.Copy(Path.Combine(server.Downloads, "wm_asv.sdf"), asv);
            using (App app = new App())
            {
                app.Tap("settings_lnk");
                App.Tap(app.Get<Panel>("MainSettingsPnl").Controls.OfType<RBButton>().Single(b => b.Text == "Select Translation"), 5, 5);
                TranslationSelectList list = app.Get<TranslationSelectList>("_myTranslationSelectList");
                // Sorted because the list order is not asserted.
                Assert.Equal(new[] { "ASV", "KJV" }, list.Items.Select(b => b.Code).OrderBy(c => c));
                App.Tap(list, 50, list.Items.FindIndex(b => b.Code == "KJV") * list.ListItemHeight + 10);
                Assert.Equal("Books - [KJV]", app.Title);

                // A tap after Reset is still taken.
                app.Tap("settings_lnk");
                App.Tap(app.Get<Panel>("MainSettingsPnl").Controls.OfType<RBButton>().Single(b => b.Text == "Select Translation"), 5, 5);
                list.Reset(true);
                App.Tap(list, 50, list.Items.FindIndex(b => b.Code == "ASV") * list.ListItemHeight + 10);
                Assert.Equal("Books - [ASV]", app.Title);
                XmlDocument saved = new XmlDocument();
                saved.Load(settings);
                // The choice is stored in data.xml as the file name at this path.
                Assert.Equal("wm_asv.sdf", saved.SelectSingleNode("/talmeren/settings/selectedbible/bible/@filename").Value);
                app.TapBook(0);
                app.Key(12);
                // The ASV text reads "heavens", where the KJV verse in the search tests reads
                // "heaven", so this confirms the verses come from the chosen database.
                Assert.StartsWith("1 In the beginning God created the heavens and the earth.", app.Get<RBTextWebBrowser>("_myVersesBrowser").Text);
            }
            // A fresh App reads the saved choice at startup.
            using (App app = new App())
                Assert.Equal("Books - [ASV]", app.Title);
        }
    }
}
