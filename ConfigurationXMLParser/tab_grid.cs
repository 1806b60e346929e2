/*
 * Stores a tab layout: a mode, two split fractions, and a map from page name to section number.
 * The mode and fractions are saved as attributes of the given element, and each map entry becomes
 * a tab child. Loading reads back only from an element named tabGrid and repairs bad input instead
 * of failing. A mode outside 1 to 4 keeps the current mode, a fraction outside 0 to 1 becomes 0.5,
 * and a tab with no page or a section outside 0 to 3 is skipped. The doubles are saved in
 * round-trip form so that a reloaded layout compares equal in isSameAs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace ConfigurationXMLParser
{
    public class tab_grid
    {
        /// <summary>
        /// Section numbers are valid from 0 up to and including this value, which allows four
        /// sections.
        /// </summary>
        private const int MaximumSection = 3;

        public tab_grid()
        {
            MODE = 1;
            SPLITX = 0.5;
            SPLITY = 0.5;
            SECTIONS = new Dictionary<string, int>();
        }

        public int MODE { get; set; }
        public double SPLITX { get; set; }
        public double SPLITY { get; set; }
        public Dictionary<string, int> SECTIONS { get; private set; }

        public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            myXmlElement.SetAttribute("mode", MODE.ToString(CultureInfo.InvariantCulture));
            // The "R" format writes enough digits for the double to parse back to exactly the same
            // value. isSameAs compares splits with ==, so it depends on this.
            myXmlElement.SetAttribute("splitX", SPLITX.ToString("R", CultureInfo.InvariantCulture));
            myXmlElement.SetAttribute("splitY", SPLITY.ToString("R", CultureInfo.InvariantCulture));

            // Sorting the keys ordinally makes the saved order independent of the order in which
            // the dictionary was filled.
            foreach (KeyValuePair<string, int> entry in SECTIONS.OrderBy(t => t.Key, StringComparer.Ordinal))
            {
                XmlElement xmlTab = doc.CreateElement("tab");
                xmlTab.SetAttribute("page", entry.Key);
                xmlTab.SetAttribute("section", entry.Value.ToString(CultureInfo.InvariantCulture));
                myXmlElement.AppendChild(xmlTab);
            }
            return true;
        }

        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            if (myXmlElement.Name != "tabGrid")
                return false;

            int mode;
            // An unparsable or out-of-range mode, such as "5" or "abc", leaves MODE unchanged,
            // which is 1 on a fresh instance.
            if (int.TryParse(myXmlElement.GetAttribute("mode"), NumberStyles.Integer,
                    CultureInfo.InvariantCulture, out mode) && mode >= 1 && mode <= 4)
            {
                MODE = mode;
            }
            // Unlike the mode, an invalid split does not keep its previous value; it is reset. For
            // example, "1.5" or a missing attribute gives 0.5, while "0.25" stays 0.25.
            SPLITX = ReadFraction(myXmlElement.GetAttribute("splitX"));
            SPLITY = ReadFraction(myXmlElement.GetAttribute("splitY"));

            foreach (XmlNode node in myXmlElement.ChildNodes)
            {
                XmlElement xmlTab = node as XmlElement;
                int section;
                if (xmlTab == null || xmlTab.Name != "tab" || xmlTab.GetAttribute("page").Length == 0
                    || !int.TryParse(xmlTab.GetAttribute("section"), NumberStyles.Integer,
                        CultureInfo.InvariantCulture, out section) || section < 0 || section > MaximumSection)
                {
                    continue;
                }
                // The indexer overwrites, so a duplicate page keeps the last valid section.
                // Entries already in SECTIONS that do not appear in the file remain.
                SECTIONS[xmlTab.GetAttribute("page")] = section;
            }
            return true;
        }

        public bool isSameAs(tab_grid other)
        {
            // Matching counts, plus every key found in other with the same value, means both maps
            // have the same pairs regardless of order. other must not be null.
            return MODE == other.MODE
                && SPLITX == other.SPLITX
                && SPLITY == other.SPLITY
                && SECTIONS.Count == other.SECTIONS.Count
                && SECTIONS.All(t => other.SECTIONS.ContainsKey(t.Key) && other.SECTIONS[t.Key] == t.Value);
        }

        /// <summary>
        /// Both bounds are inclusive, so 0 and 1 are kept. Anything unparsable, or outside the
        /// range, returns the 0.5 default.
        /// </summary>
        private static double ReadFraction(string text)
        {
            double value;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && value >= 0.0 && value <= 1.0)
            {
                return value;
            }
            return 0.5;
        }
    }
}
