/*
 * Keeps the header columns of a data tab in a SortedList keyed by each column's HeaderSectionId
 * and converts them to and from XML. Loading adds one HeaderColumn per HeaderColumn child of a
 * "dataTabConfig" element. Saving writes one HeaderColumn child per entry in key order, and
 * isSameAs compares two lists entry by entry in that same order.
 */
using System.Collections.Generic;

using System.Linq;
using System.Xml;



namespace ConfXMLFileDef
{
    public class data_tab_config
    {
        public data_tab_config()
        {
            this._headerColumnList = new SortedList<string, HeaderColumn>();
        }//data_tab_config()

        ~data_tab_config()
        {
        }//~data_tab_config()

        public virtual void Dispose()
        {
        }//dispose

       
        public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            foreach(HeaderColumn headerColumn in this._headerColumnList.Values)
            {
                XmlElement el_headerColumn = doc.CreateElement("HeaderColumn");
                headerColumn.ProcessSaveElements(el_headerColumn, doc);
                myXmlElement.AppendChild(el_headerColumn);
            }

            return true;
        }//ProcessSaveElements


        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            if (myXmlElement.Name == "dataTabConfig")
            {
                foreach (XmlElement elem in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    if (elem.Name == "HeaderColumn")
                    {
                        HeaderColumn headerColumn = new HeaderColumn(elem);
                        // SortedList.Add throws ArgumentException on a key already present. Two
                        // children with the same HeaderSectionId fail here, and so does loading
                        // twice into the same object without clearing the list.
                        _headerColumnList.Add(headerColumn.HeaderSectionId, headerColumn); 
                    }
                }

                return true;
            }

            return false;            
        }//ProcessLoadElements


        public bool isSameAs(data_tab_config other)
        {
            if (_headerColumnList.Count != other._headerColumnList.Count)
                return false;

            // Columns are paired by position in sorted key order. Two configs match only when they
            // hold the same number of columns and the columns at each index compare equal.
            for (int i = 0; i < _headerColumnList.Count; i++)
            {
                HeaderColumn thisHeaderColumnList = _headerColumnList.Values[i];
                HeaderColumn otherheaderColumnList = other._headerColumnList.Values[i];
                if(!thisHeaderColumnList.isSameAs(otherheaderColumnList))
                    return false;
            }

            return true;

        }//isSameAs
       
        
        public SortedList<string, HeaderColumn> _headerColumnList;
        
    }
}
