/*
 * Wraps the OpenNETCF WebBrowser so that each instance starts with its context menu off and
 * ClearType on. WriteDocumentText shows a Text item's Content as the page. It also declares
 * window-message and GetWindow constants alongside a preset parent height.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using OpenNETCF.Windows.Forms;

namespace torleVel
{
    public class RBTextWebBrowser : OpenNETCF.Windows.Forms.WebBrowser
    {
        Control prevParent = null;
        public const int GWL_WNDPROC = (-4);
        public const uint WM_CONTEXTMENU = 0x7b;
        private bool bLButtonUpHandled = false;
        private bool bFound = false;
        private enum GetWindowFlags : int
        {
            GW_HWNDFIRST = 0,
            GW_HWNDLAST = 1,
            GW_HWNDNEXT = 2,
            GW_HWNDPREV = 3,
            GW_OWNER = 4,
            GW_CHILD = 5,
            GW_MAX = 5
        }
        public const uint GW_HWNDFIRST = 0;
        public const uint GW_HWNDLAST = 1;
        public const uint GW_HWNDNEXT = 2;
        public const uint GW_HWNDPREV = 3;
        public const uint GW_OWNER = 4;
        public const uint GW_CHILD = 5;

        public int parentBaseHeight = 400;
        public RBTextWebBrowser()
        {
            EnableContextMenu = false;
            EnableClearType = true;
            


        }
        private void RBTextWebBrowser_MouseDown(object sender, MouseEventArgs e)
        {
            Debug.WriteLine("DrawItems: " + DateTime.Now.Millisecond);
            
        }
       
        /// <summary>
        /// Assigning DocumentText replaces the whole page with this markup rather than appending to
        /// it.
        /// </summary>
        public void WriteDocumentText(Text item)
        {


            DocumentText = item.Content;
        }
    }
}
