/*
 * Holds one column's number, width and header section id, and moves them to and from XML.
 * ProcessSaveElements writes the three values as child elements under a parent element supplied by
 * the caller. ProcessLoadElements reads them back from an element named "HeaderColumn", and the
 * XmlElement constructor calls it directly. isSameAs compares the three values field by field.
 */
using System;
using System.Linq;
using System.Xml;

namespace ConfXMLFileDef
{
    public class HeaderColumn
    {
        /// <summary>
        /// The load result is discarded, so an element with any other name leaves the fields at
        /// their defaults (0, 0, null) without an error.
        /// </summary>
        public HeaderColumn(XmlElement aXmlElement)
        {
            ProcessLoadElements(aXmlElement);
        }

        public HeaderColumn(String headerSectionId, int columnNr, int columnWidth)
        {
            _headerSectionId = headerSectionId;
            _columnNr = columnNr;
            _columnWidth = columnWidth;
        }

        public HeaderColumn()
        {
        }

        ~HeaderColumn()
        {
        }

        public virtual void Dispose()
        {
        }

        public String HeaderSectionId
        {
            set
            {
                _headerSectionId = value;
            }
            get
            {
                return _headerSectionId;
            }
        }

        public int COLUMNNR
        {
            set
            {
                _columnNr = value;
            }
            get
            {
                return _columnNr;
            }
        }

        public int COLUMNWIDTH
        {
            set
            {
                _columnWidth = value;
            }
            get
            {
                return _columnWidth;
            }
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
            // Children are written in the order columnNr, column_width, headerSectionId; the
            // loader matches them by name, so their order does not matter on reading.
            XmlElement element = doc.CreateElement("columnNr");
            element.InnerText = COLUMNNR.ToString();
            myXmlElement.AppendChild(element);

            XmlElement element2 = doc.CreateElement("column_width");
            element2.InnerText = COLUMNWIDTH.ToString();
            myXmlElement.AppendChild(element2);

            XmlElement element3 = doc.CreateElement("headerSectionId");
            element3.InnerText = _headerSectionId;
            myXmlElement.AppendChild(element3);

            return true;
        }

        /// <summary>
        /// Processes an element and fills member variables with values.
        /// </summary>
        /// <param name="myXmlElement">Xml element to process</param>
        /// <returns>Returns true on success</returns>
        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            if (myXmlElement.Name == "HeaderColumn")
            {
                // Unknown child elements are skipped, and if a name appears twice the later value
                // overwrites the earlier one.
                foreach (XmlElement item in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    // A non-numeric value such as "12a" or "" throws FormatException, which is
                    // caught, so that field keeps its previous value and the next child is
                    // processed. An out-of-range value such as "99999999999" throws
                    // OverflowException, which is not caught and leaves the method.
                    try
                    {
                        if (item.Name == "columnNr")
                        {
                            COLUMNNR = Convert.ToInt32(item.InnerText);
                        }
                        else if (item.Name == "column_width")
                        {
                            COLUMNWIDTH = Convert.ToInt32(item.InnerText);
                        }
                        else if (item.Name == "headerSectionId")
                        {
                            _headerSectionId = item.InnerText;
                        }
                    }
                    catch (System.FormatException)
                    {
                    }
                }
                // Returns true whenever the element name matches, even if no child was read.
                return true;
            }
            return false;
        }
        #endregion //All elements handling


        /// <summary>
        /// Implements method to check whether this HeaderColumn is the same as the given one 
        /// </summary>
        public bool isSameAs(HeaderColumn other)
        {
            // other is dereferenced without a null check, so callers must pass an instance.
            if (_columnNr != other._columnNr)
            {
                return false;
            }
            if (_columnWidth != other._columnWidth)
            {
                return false;
            }
            // String inequality compares by value, so ids loaded separately still match; a null id
            // equals only another null id.
            if (_headerSectionId != other._headerSectionId)
            {
                return false;
            }
            return true;
        }

        private int _columnNr;
        private int _columnWidth;
        private String _headerSectionId;
    }
}
