/*
 * Keeps an ordered list of window records and moves it to and from XML. Each record holds a page
 * name, a screen rectangle and maximized and floating flags. Saving writes one window element per
 * record with every value as an attribute, and numbers use the invariant culture. Loading appends
 * the window children of a floatingWindows element to WINDOWS, so records already in the list stay
 * there. isSameAs compares the two lists position by position, so the same windows in a different
 * order count as different.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace ConfigurationXMLParser
{
    public class floating_window
    {
        /// <summary>
        /// The values are stored without checks. A record with an empty page name or a zero-size
        /// rectangle can therefore exist and be saved, but the next load drops it.
        /// </summary>
        public floating_window(string pageName, Rectangle bounds, bool maximized, bool floating)
        {
            PAGENAME = pageName;
            BOUNDS = bounds;
            MAXIMIZED = maximized;
            FLOATING = floating;
        }

        public string PAGENAME { get; set; }
        public Rectangle BOUNDS { get; set; }
        public bool MAXIMIZED { get; set; }
        public bool FLOATING { get; set; }

        /// <summary>
        /// Rectangle equality compares X, Y, Width and Height. The page name comparison is ordinal
        /// and case-sensitive. other must not be null.
        /// </summary>
        public bool isSameAs(floating_window other)
        {
            return PAGENAME == other.PAGENAME
                && BOUNDS == other.BOUNDS
                && MAXIMIZED == other.MAXIMIZED
                && FLOATING == other.FLOATING;
        }
    }

    public class floating_windows
    {
        public floating_windows()
        {
            WINDOWS = new List<floating_window>();
        }

        /// <summary>
        /// Because the setter is private, the list object itself can't be replaced, but callers can
        /// add and remove records.
        /// </summary>
        public List<floating_window> WINDOWS { get; private set; }

        public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            foreach (floating_window window in WINDOWS)
            {
                XmlElement xmlTab = doc.CreateElement("window");
                xmlTab.SetAttribute("page", window.PAGENAME);
                SetBoundsAttributes(xmlTab, window.BOUNDS);
                xmlTab.SetAttribute("maximized", window.MAXIMIZED ? "true" : "false");
                xmlTab.SetAttribute("floating", window.FLOATING ? "true" : "false");
                myXmlElement.AppendChild(xmlTab);
            }
            return true;
        }

        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            if (myXmlElement.Name != "floatingWindows")
                return false;

            foreach (XmlNode node in myXmlElement.ChildNodes)
            {
                XmlElement xmlTab = node as XmlElement;
                Rectangle bounds;
                // A node is skipped when any of these holds: it is not an element, its bounds fail
                // to parse or have a size of zero or less, its name is not window, or its page
                // attribute is empty. For example, a window element with page="Data" and width="0"
                // is skipped.
                if (xmlTab == null || !TryGetBounds(xmlTab, out bounds) || xmlTab.Name != "window"
                    || xmlTab.GetAttribute("page").Length == 0)
                {
                    continue;
                }

                // GetAttribute returns an empty string for a missing attribute, so a missing
                // maximized or floating attribute reads as false.
                WINDOWS.Add(new floating_window(
                    xmlTab.GetAttribute("page"),
                    bounds,
                    xmlTab.GetAttribute("maximized").ToLower() == "true",
                    xmlTab.GetAttribute("floating").ToLower() == "true"));
            }
            return true;
        }

        public bool isSameAs(floating_windows other)
        {
            if (WINDOWS.Count != other.WINDOWS.Count)
                return false;

            for (int i = 0; i < WINDOWS.Count; i++)
            {
                if (!WINDOWS[i].isSameAs(other.WINDOWS[i]))
                    return false;
            }
            return true;
        }

        private static void SetBoundsAttributes(XmlElement element, Rectangle bounds)
        {
            element.SetAttribute("x", bounds.X.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("y", bounds.Y.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("width", bounds.Width.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("height", bounds.Height.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// All four attributes must parse as invariant-culture integers. Negative x and y are
        /// accepted, but width and height must be greater than zero. On failure, bounds is
        /// Rectangle.Empty and the method returns false.
        /// </summary>
        private static bool TryGetBounds(XmlElement element, out Rectangle bounds)
        {
            bounds = Rectangle.Empty;
            int x, y, width, height;
            if (!int.TryParse(element.GetAttribute("x"), NumberStyles.Integer, CultureInfo.InvariantCulture, out x)
                || !int.TryParse(element.GetAttribute("y"), NumberStyles.Integer, CultureInfo.InvariantCulture, out y)
                || !int.TryParse(element.GetAttribute("width"), NumberStyles.Integer, CultureInfo.InvariantCulture, out width)
                || !int.TryParse(element.GetAttribute("height"), NumberStyles.Integer, CultureInfo.InvariantCulture, out height)
                || width <= 0 || height <= 0)
            {
                return false;
            }

            bounds = new Rectangle(x, y, width, height);
            return true;
        }
    }
}
