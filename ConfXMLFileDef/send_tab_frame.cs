using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml;

namespace ConfXMLFileDef
{
    /// <summary>
    /// Holds the frames to send, in list order, together with the column layout of the send table
    /// keyed by header section id.
    /// </summary>
    public class send_tab_frame
    {
        public ArrayList cansendframeList;
        public SortedList<String, HeaderColumn> _headerColumnList;

        public send_tab_frame()
        {
            cansendframeList = new ArrayList();
            _headerColumnList = new SortedList<String, HeaderColumn>();
        }

        ~send_tab_frame()
        {
        }

        public virtual void Dispose()
        {
        }


        #region All elements handling
        /// <summary>
        /// Saves all member variables of this object as child 
        /// xml elements under the given parent xml element.
        /// </summary>
        /// <param name="myXmlElement">Parent xml element</param>
		/// <param name="doc">Xml document to create new xml elements</param>
	    public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            // Save all CAN Send Frame Elements
            foreach (can_send_frame item in cansendframeList)
            {
                XmlElement element = doc.CreateElement("cansendframe");
                item.ProcessSaveElements(element, doc);
                myXmlElement.AppendChild(element);
            }
            // Save all Header Columns
            foreach (HeaderColumn item in _headerColumnList.Values)
            {
                XmlElement element = doc.CreateElement("HeaderColumn");
                item.ProcessSaveElements(element, doc);
                myXmlElement.AppendChild(element);
            }
            return true;
        }

		/// <summary>
        /// Processes an element and fills member variables with values.
		/// </summary>
        /// <param name="myXmlElement">Xml element to process</param>
        /// <returns>Returns true on success</returns>
        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            if (myXmlElement.Name == "sendtabframe")
            {
                foreach (XmlElement item in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    // Load cansendframe
                    if (item.Name == "cansendframe")
                    {
                        cansendframeList.Add(new can_send_frame(item));
                    }
                    // Load HeaderColumn element
                    else if (item.Name == "HeaderColumn")
                    {
                        HeaderColumn aHeaderColumn = new HeaderColumn(item);
                        _headerColumnList.Add(aHeaderColumn.HeaderSectionId, aHeaderColumn);
                    }
                }
                return true;
            }
            return false;
        }
        #endregion //All elements handling


        /// <summary>
        /// Implements method to check whether this send_tab_frame is the same as the given one 
        /// </summary>
        public bool isSameAs(send_tab_frame other)
        {
            if (cansendframeList.Count != other.cansendframeList.Count)
            {
                return false;
            }
            if (_headerColumnList.Count != other._headerColumnList.Count)
            {
                return false;
            }

            for (int i = 0; i < cansendframeList.Count; i++)
            {
                can_send_frame local = (can_send_frame)cansendframeList[i];
                can_send_frame currentJob = (can_send_frame)other.cansendframeList[i];
                if (!local.isSameAs(currentJob))
                {
                    return false;
                }
            }
            for (int i = 0; i < _headerColumnList.Count; i++)
            {
                HeaderColumn local = (HeaderColumn)_headerColumnList.Values[i];
                HeaderColumn currentJob = (HeaderColumn)other._headerColumnList.Values[i];
                if (!local.isSameAs(currentJob))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
