/*
 * Static helpers for a Windows Forms program. They fetch XML from a remote web service and run
 * XPath queries on it, and turn byte-array values into strings or ints. They also map control
 * coordinates and wire mouse handlers through a control tree for drag and drop, dispose objects,
 * and trim, filter or excerpt text. The class holds no fields, so the methods share no state and
 * can be called in any order.
 */
namespace torleVel
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Text.RegularExpressions;
    using System.Drawing;

    internal class rbUtilities
    {

        #region TRANSLATION FUNCTION - REMOTE XML

        public static String FileFullPath_TRANS_Remote_XML(String xmlfile)
        {
            String fullPath = "";
            try
            {
                // Any exception from creating or calling the service is swallowed, so the caller
                // gets an empty string instead of an error.
                using (com.talmeren.www.torleVel_WM_Service trans = new com.talmeren.www.torleVel_WM_Service())
                {
                    fullPath = trans.fileFullPath(xmlfile);
                }
            }
            catch (System.Exception)
            {
            }
            return fullPath;
        }

        public static XmlNodeList getBIBLE_TRANS_Remote_XML(String xPath, String xmlfile)
        {
            XmlNode rootNode = null;
            XmlNodeList selectedNodes = null;
            // A null or empty file name skips the service call, and the method returns null.
            if (!String.IsNullOrEmpty(xmlfile))
            {
                try
                {
                    using (com.talmeren.www.torleVel_WM_Service trans = new com.talmeren.www.torleVel_WM_Service())
                    {
                        rootNode = trans.getRBBibleWebXmlFileCache(xmlfile);
                        XmlDocument bibleDoc = new XmlDocument();
                        // The returned node is imported into a new XmlDocument so the XPath query
                        // runs against a document owned here. If the fetch or the query throws,
                        // selectedNodes stays null.
                        bibleDoc.AppendChild(bibleDoc.ImportNode(rootNode, true));
                        selectedNodes = bibleDoc.SelectNodes(xPath);
                    }
                }
                catch (System.Exception)
                {
                }
            }
            return selectedNodes;
        }
        #endregion
        #region byte
        public static bool IsByte(object value)
        {
            try
            {
                System.Type type = value.GetType();

                // Only an exact byte[] matches, checked by the type's name.
                if (type.Name == "Byte[]")
                {
                    return true;
                }

                return false;
            }
            catch (FormatException ex)
            {
                return false;
            }
        }

        public static string ConvertToString(object value)
        {
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;

            try
            {
                if (value != null)
                {
                    // Byte arrays are decoded as UTF-8 text, other values use their ToString
                    // result, and null yields an empty string.
                    if (IsByte(value))
                    {
                        return encoding.GetString((byte[]) value, 0, ((byte[]) value).Length);
                    }

                    return value.ToString();
                }

                return "";
            }
            catch (FormatException ex)
            {
                return "";
            }
        }

        public static int ConvertToInt(object value)
        {
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;

            try
            {
                if (value != null)
                {
                    // The value is read as a byte[] holding UTF-8 digits; for example, the bytes
                    // of "42" give 42. Null gives 0, and text that int.Parse rejects is caught as
                    // FormatException and also gives 0.
                    return int.Parse(encoding.GetString((byte[]) value, 0, ((byte[]) value).Length));
                }

                return 0;
            }
            catch (FormatException ex)
            {
                return 0;
            }
        }
        #endregion byte
        #region DRAG AND DROP
        // Determines the absolut position of a point on a control in 
        // relation to another parent control
        public static Point GetAbsolute(Point point, Control sourceControl, Control rootControl)
        {
            // This adds Left/Top of each control from sourceControl up to, but not including,
            // rootControl, then adds the point. Example: point (3,4) in a button at (10,5) inside
            // a panel at (100,50) under the root gives (113,59).
            Point absPoint = new Point();

            // going upwards to the root projection
            for (Control current = sourceControl; current != rootControl; current = current.Parent)
            {
                absPoint.Offset(current.Left, current.Top);
            }

            // adding position from the point itself
            absPoint.Offset(point.X, point.Y);
            return absPoint;
        }

        // Helper method to adjust a control's mouse event handlers
        public static void SetHandlers(Control control, MouseEventHandler mouseDownEventHandler,
            MouseEventHandler mouseUpEventHandler, MouseEventHandler mouseMoveEventHandler)
        {
            // Add mouse event handlers to control
            control.MouseDown -= mouseDownEventHandler;
            control.MouseUp -= mouseUpEventHandler;
            control.MouseMove -= mouseMoveEventHandler;
            // Each handler is removed before it is added, so calling this again on the same tree
            // does not subscribe it twice. Removing a handler that was never attached does
            // nothing.
            control.MouseDown += mouseDownEventHandler;
            control.MouseUp += mouseUpEventHandler;
            control.MouseMove += mouseMoveEventHandler;
            // The method recurses into every child control, so drags that start on nested controls
            // raise the same handlers.
            foreach (Control c in control.Controls)
            {
                // Add mouse event handlers to control's child controls
                SetHandlers(c, mouseDownEventHandler, mouseUpEventHandler, mouseMoveEventHandler);
            }
        }

        public static void RemoveHandlers(Control control, MouseEventHandler mouseDownEventHandler,
            MouseEventHandler mouseUpEventHandler, MouseEventHandler mouseMoveEventHandler)
        {
            // Remove mouse event handlers from control
            control.MouseDown -= mouseDownEventHandler;
            control.MouseUp -= mouseUpEventHandler;
            control.MouseMove -= mouseMoveEventHandler;
            foreach (Control c in control.Controls)
            {
                // Remove mouse event handlers from child controls
                RemoveHandlers(c, mouseDownEventHandler, mouseUpEventHandler, mouseMoveEventHandler);
            }
        }
        #endregion
        #region DISPOSE
        public static void SafeDispose<T>(ref T obj) where T : IDisposable
        {
            if (obj != null)
            {
                obj.Dispose();
                // The caller's variable is reset through ref, so a second call on it does nothing.
                obj = default(T);
            }
        }
        #endregion
        #region STOP WORD REMOVAL:wordsRemoval
        public static string StopWordsRemoval(string text)
        {
            String stopWords = "I, a, an, are, as, at, be, by, for, from, in, is, it, la, of, on, or, that, the, this, to, was, and, the, how, am";
            String reducedText = text;
            if (!String.IsNullOrEmpty(text))
            {
                //strip out spaces
                stopWords = Regex.Replace(stopWords, @"\s", "");
                String[] stopwordsList = stopWords.Split(',');
                String wordPattern = "";
                foreach (String stopWord in stopwordsList)
                {
                    wordPattern = @"\b" + stopWord + @"\b";
                    // The \b anchors remove only whole words, ignoring case. For example, "How is
                    // the Word" becomes "  Word", and "theory" is kept.
                    reducedText = Regex.Replace(reducedText, wordPattern, "", RegexOptions.IgnoreCase);
                }
                // Every character that is not an ASCII letter or digit becomes a space, and the
                // final Trim drops the spaces at the ends.
                reducedText = Regex.Replace(reducedText, "[^a-zA-Z0-9]", " ", RegexOptions.IgnoreCase);
            }
            return reducedText.Trim();
        }
        #endregion StopWordsRemoval
        #region REDUCE TEXT
        public static string ReduceText(string text, int num, string hellip)
        {
            string reducedText = "";

            // Text longer than num is cut to its first num characters and hellip is appended; for
            // example, ("Genesis", 3, "...") gives "Gen...". Text of length num or shorter is
            // returned unchanged.
            if (text.Length > num)
            {
                reducedText = text.Substring(0, num) + hellip;
            }
            else
            {
                reducedText = text;
            }
            return reducedText;
        }
        #endregion reduce text
        #region SEARCH STRING LOCATOR
        public static string SearchStringLocator(string text, string textToFind)
        {
            int padfront = 40;
            int padback = 40;
            string result = "";
            string padF = "";
            string padB = "";
            int textLength = text.Length;

            //location of first instance of our needle
            int ipos = text.IndexOf(textToFind);
            if (ipos != -1)
            {
                if ((ipos - padfront) > 0) { padF = "..."; padfront = ipos - padfront; } else { padfront = 0; }
                // Example: for 200 characters with a 5-character match at 100, the start is 60 and
                // the length is 145-60=85. Each side gets "..." because text was cut off there.
                if ((ipos + textToFind.Length + padback) < textLength) { padB = "..."; padback = ipos + textToFind.Length + padback - padfront; } else { padback = textLength - padfront; }
                result = padF + text.Substring(padfront, padback) + padB;
            }
            else
            {
                result = text;
            }
            return result;

        }
        #endregion search string locator
    }
}
