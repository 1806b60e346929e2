/*
 * Keeps the column headers of one tab as HeaderColumn objects in a SortedList keyed by each
 * column's HeaderSectionId, and moves them to and from XML under a canopenNodeScannerTabConfig
 * element. Saving and comparing both walk the list in sorted key order, so the order in which
 * columns were added does not matter.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

namespace ConfXMLFileDef
{
    public class canOpenNodeScanner_tab_config
    {
        //Attributes
        public SortedList<String, HeaderColumn> _headerColumnList;

        /// CONSTRUCTOR
        public canOpenNodeScanner_tab_config()
        {
            _headerColumnList = new SortedList<string, HeaderColumn>();
        }

        /// Destructor
        ~canOpenNodeScanner_tab_config()
        {

        }

        public Boolean ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            foreach (HeaderColumn col in _headerColumnList.Values)
            {
                XmlElement l_headerColumnXmlElement = doc.CreateElement("HeaderColumn");
                col.ProcessSaveElements(l_headerColumnXmlElement, doc);
                myXmlElement.AppendChild(l_headerColumnXmlElement);
            }
            return true;
        }

        /// Load from an Xml element
        public Boolean ProcessLoadElements(XmlElement myXmlElement)
        {
            //Load the local elements from the passed in XmlElement.
            if (myXmlElement.Name == "canopenNodeScannerTabConfig")
            {
                foreach (XmlElement tmpXmlElement in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                        if (tmpXmlElement.Name == "HeaderColumn")
                        {
                            HeaderColumn column = new HeaderColumn(tmpXmlElement);
                            // SortedList.Add throws ArgumentException on a key that is already
                            // present. A duplicate HeaderSectionId in the XML, or a second load
                            // into the same instance, therefore aborts the load.
                            _headerColumnList.Add(column.HeaderSectionId, column);
                        }
                }

                return true;
            }

            return false;
        }

        /// Compare this to another instance of canOpenNodeScanner_tab_config
        public Boolean isSameAs(canOpenNodeScanner_tab_config other)
        {
            if (_headerColumnList.Count != other._headerColumnList.Count)
                return false;
            // Pairs the two lists position by position in sorted key order. The keys themselves
            // are not compared here; only each HeaderColumn pair is compared, through its own
            // isSameAs.
            for (int i = 0; i< _headerColumnList.Count; i++)
            {
                HeaderColumn o = _headerColumnList.Values[i];
                HeaderColumn t = other._headerColumnList.Values[i];
                if (o.isSameAs(t) == false)
                    return false;
            }
            return true;
        }
    }
}
