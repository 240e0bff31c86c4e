// Stand-in for OpenNETCF.Windows.Forms.WebBrowser, an HTML view on the phone.
// Mono's WebBrowser has no engine here, so this plain stand-in shows the document's text:
// each paragraph or line break becomes a line, the other tags are dropped.
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class WebBrowser : TextBox
    {
        string documentText = "";

        public WebBrowser()
        {
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Vertical;
        }

        public bool EnableContextMenu { get; set; }

        public bool EnableClearType { get; set; }

        public string DocumentText
        {
            get { return documentText; }
            set
            {
                documentText = value;
                string text = Regex.Replace(Regex.Replace(value, @"\s+", " "), @"</p>|<br\s*/?>", "\r\n", RegexOptions.IgnoreCase);
                Text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Replace("\r\n ", "\r\n").Trim();
            }
        }
    }
}
