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

        public Server()
        {
            string root = App.Dir;
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root);
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            process = Process.Start(new ProcessStartInfo("python3", "stubs/server/talmeren_service.py " + Port) { WorkingDirectory = root, UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) break; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
            Downloads = Path.Combine(root, "stubs", "server", "data", "downloads");
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Port);
        }

        public void Dispose()
        {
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
            savedSettings = File.ReadAllBytes(settings);
        }

        public void Dispose()
        {
            File.WriteAllBytes(settings, savedSettings);
            File.Delete(asv);
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
        }

        static TranslationDownloadList OpenDownloads(App app)
        {
            app.Tap("settings_lnk");
            App.Tap(app.Get<Panel>("MainSettingsPnl").Controls.OfType<RBButton>().Single(b => b.Text == "Downloadable Translations"), 5, 5);
            return app.Get<TranslationDownloadList>("_myTranslationDownloadList");
        }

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
                Tap(app, list, "WEB");
                Assert.Equal("Could not download file", app.Messages.Last());
                Assert.False(File.Exists(Path.Combine(App.Dir, "DBs", "wm_web.sdf")));

                app.Messages.Clear();
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 1);
                list = OpenDownloads(app);
                Assert.Equal("Downloadable Translations", app.Title);
                Assert.Empty(list.Items);
                Assert.Empty(app.Messages);
            }
        }

        [Fact]
        public void SelectTranslation_SavesTheChoiceAndReadsFromIt()
        {
            File.Copy(Path.Combine(server.Downloads, "wm_asv.sdf"), asv);
            using (App app = new App())
            {
                app.Tap("settings_lnk");
                App.Tap(app.Get<Panel>("MainSettingsPnl").Controls.OfType<RBButton>().Single(b => b.Text == "Select Translation"), 5, 5);
                TranslationSelectList list = app.Get<TranslationSelectList>("_myTranslationSelectList");
                Assert.Equal(new[] { "ASV", "KJV" }, list.Items.Select(b => b.Code).OrderBy(c => c));
                App.Tap(list, 50, list.Items.FindIndex(b => b.Code == "ASV") * list.ListItemHeight + 10);
                Assert.Equal("Books - [ASV]", app.Title);
                XmlDocument saved = new XmlDocument();
                saved.Load(settings);
                Assert.Equal("wm_asv.sdf", saved.SelectSingleNode("/talmeren/settings/selectedbible/bible/@filename").Value);
                app.TapBook(0);
                app.Key(12);
                Assert.StartsWith("1 In the beginning God created the heavens and the earth.", app.Get<RBTextWebBrowser>("_myVersesBrowser").Text);
            }
            using (App app = new App())
                Assert.Equal("Books - [ASV]", app.Title);
        }
    }
}
