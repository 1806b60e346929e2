/*
 * Holds the trace view's display flags and column layout and moves them to and from XML.
 * ProcessSaveElements appends seven true/false elements and then one "HeaderColumn" element per
 * column under the caller's element. ProcessLoadElements accepts only an element named
 * "traceTabConfig", sets flags by child name and adds each column to the sorted list under its
 * HeaderSectionId. isSameAs checks the flags and then walks both column lists by position. The
 * list is keyed and sorted by id, and that order is what ties saving, loading and comparison
 * together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ConfXMLFileDef
{
    /// <summary>
    /// Trace view options: grid, fixed view, delta time, colours, the protocol interpretation
    /// flags, and the column layout keyed by header section id.
    /// </summary>
    public class trace_tab_config
    {
        /// <summary>
        /// Keys are header section ids ordered by the default string comparer, so Values always
        /// come back in key order. A null or repeated key makes Add throw.
        /// </summary>
        public SortedList<String, HeaderColumn> _headerColumnList;
        /// <summary>
        /// Starts with an empty column list, and the flags take their field initialisers.
        /// </summary>
        public trace_tab_config()
        {
            _headerColumnList = new SortedList<String, HeaderColumn>();
        }

        ~trace_tab_config()
        {
        }

        /// <summary>
        /// Saved and loaded as "canOpenInterpretation", whose spelling differs from this
        /// property's.
        /// </summary>
        public bool CANopenInterpretation
        {
            set
            {
                this._cANopenInterpretation = value;
            }
            get
            {
                return _cANopenInterpretation;
            }
        }

        public bool J1939Interpretation
        {
            set
            {
                this._j1939Interpretation = value;
            }
            get
            {
                return _j1939Interpretation;
            }
        }

        /// <summary>
        /// This class does not keep the three interpretation flags exclusive, so any mix of them is
        /// saved, loaded and compared as it is.
        /// </summary>
        public bool NoneInterpretation
        {
            set
            {
                _noneInterpretation = value;
            }
            get
            {
                return _noneInterpretation;
            }
        }



        /// <summary>
        /// Saved and loaded as "fixedview", and the load sets it through this setter.
        /// </summary>
        public bool FIXEDVIEW
        {
            set
            {
                fixedview = value;
            }
            get
            {
                return fixedview;
            }
        }

        public bool DELTATIME
        {
            set
            {
                deltatime = value;
            }
            get
            {
                return deltatime;
            }
        }

        /// <summary>
        /// The property and its element share the name "isColorsShown".
        /// </summary>
        public bool isColorsShown
        {
            set
            {
                _isColorsShown = value;
            }
            get
            {
                return _isColorsShown;
            }
        }

        public bool SHOWGRIDS
        {
            set
            {
                showgrids = value;
            }
            get
            {
                return showgrids;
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
            // The seven flags are written first in a fixed order and the columns after them. The
            // loader matches by name and re-sorts columns by key, so this order does not affect
            // what is read back.
            XmlElement element = doc.CreateElement("showgrids");
            // Written as literal lowercase text, so load's lowercase comparison reads it back
            // unchanged.
            if (showgrids)
            {
                element.InnerText = "true";
            }
            else
            {
                element.InnerText = "false";
            }
            myXmlElement.AppendChild(element);

            XmlElement element2 = doc.CreateElement("fixedview");
            if (fixedview)
            {
                element2.InnerText = "true";
            }
            else
            {
                element2.InnerText = "false";
            }
            myXmlElement.AppendChild(element2);
            XmlElement element3 = doc.CreateElement("deltatime");
            if (deltatime)
            {
                element3.InnerText = "true";
            }
            else
            {
                element3.InnerText = "false";
            }
            myXmlElement.AppendChild(element3);
            XmlElement element4 = doc.CreateElement("noneInterpretation");
            if (_noneInterpretation)
            {
                element4.InnerText = "true";
            }
            else
            {
                element4.InnerText = "false";
            }
            myXmlElement.AppendChild(element4);
            XmlElement element5 = doc.CreateElement("canOpenInterpretation");
            if (_cANopenInterpretation)
            {
                element5.InnerText = "true";
            }
            else
            {
                element5.InnerText = "false";
            }
            myXmlElement.AppendChild(element5);
            XmlElement element6 = doc.CreateElement("J1939Interpretation");
            if (_j1939Interpretation)
            {
                element6.InnerText = "true";
            }
            else
            {
                element6.InnerText = "false";
            }
            myXmlElement.AppendChild(element6);

            XmlElement element7 = doc.CreateElement("isColorsShown");
            // Reads through the property, which returns the same field the other flags read
            // directly.
            if (isColorsShown)
            {
                element7.InnerText = "true";
            }
            else
            {
                element7.InnerText = "false";
            }
            myXmlElement.AppendChild(element7);

            // Save all Header Columns
            foreach (HeaderColumn item in _headerColumnList.Values)
            {
                // Columns come out in key order, not in the order they were added: ids "Time" and
                // "Data" are written with "Data" first. Each gets its own "HeaderColumn" element,
                // filled by HeaderColumn.ProcessSaveElements.
                XmlElement element8 = doc.CreateElement("HeaderColumn");
                item.ProcessSaveElements(element8, doc);
                myXmlElement.AppendChild(element8);
            }
            // Always true.
            return true;
        }

        /// <summary>
        /// Processes an element and fills member variables with values.
        /// </summary>
        /// <param name="myXmlElement">Xml element to process</param>
        /// <returns>Returns true on success</returns>
        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            // The name check is case-sensitive, and any other element returns false with nothing
            // changed.
            if (myXmlElement.Name == "traceTabConfig")
            {
                foreach (XmlElement item in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    if (item.Name == "fixedview")
                    {
                        // The text is lowercased before comparing, so "TRUE" sets the flag while
                        // "yes", "1" or an empty element clears it.
                        if (item.InnerText.ToLower() == "true")
                        {
                            FIXEDVIEW = true;
                        }
                        else
                        {
                            FIXEDVIEW = false;
                        }
                    }
                    if (item.Name == "deltatime")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            DELTATIME = true;
                        }
                        else
                        {
                            DELTATIME = false;
                        }
                    }
                    if (item.Name == "showgrids")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            SHOWGRIDS = true;
                        }
                        else
                        {
                            SHOWGRIDS = false;
                        }
                    }
                    if (item.Name == "isColorsShown")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            isColorsShown = true;
                        }
                        else
                        {
                            isColorsShown = false;
                        }
                    }
                    if (item.Name == "noneInterpretation")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            _noneInterpretation = true;
                        }
                        else
                        {
                            _noneInterpretation = false;
                        }
                    }
                    if (item.Name == "canOpenInterpretation")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            _cANopenInterpretation = true;
                        }
                        else
                        {
                            _cANopenInterpretation = false;
                        }
                    }
                    // The else below belongs to this if alone, so a "HeaderColumn" element is also
                    // reached when an earlier flag name matched. Because the names differ, each
                    // element still takes one branch.
                    if (item.Name == "J1939Interpretation")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            _j1939Interpretation = true;
                        }
                        else
                        {
                            _j1939Interpretation = false;
                        }
                    }
                    // Load HeaderColumn element
                    else if (item.Name == "HeaderColumn")
                    {
                        // The column reads its own children, and any number missing from them
                        // stays 0.
                        HeaderColumn aHeaderColumn = new HeaderColumn(item);
                        // Added to whatever the list already holds, since it is not cleared first.
                        // A second "HeaderColumn" with the same id, or loading the same element
                        // twice into one instance, throws ArgumentException and ends the load
                        // partway through.
                        _headerColumnList.Add(aHeaderColumn.HeaderSectionId, aHeaderColumn);
                    }
                }
                // Returns true once the name matched, even if no child was recognised.
                return true;
            }
            return false;
        }
        #endregion //All elements handling

        /// <summary>
        /// Implements method to check whether this trace_tab_config is the same as the given one 
        /// </summary>
        public bool isSameAs(trace_tab_config other)
        {
            // A null other throws NullReferenceException here.
            if (showgrids != other.showgrids)
            {
                return false;
            }
            if (fixedview != other.fixedview)
            {
                return false;
            }
            if (deltatime != other.deltatime)
            {
                return false;
            }
            if (_isColorsShown != other._isColorsShown)
            {
                return false;
            }
            if (_cANopenInterpretation != other._cANopenInterpretation)
            {
                return false;
            }
            if (_noneInterpretation != other._noneInterpretation)
            {
                return false;
            }
            if (_j1939Interpretation != other._j1939Interpretation)
            {
                return false;
            }
            // Equal counts keep the index into other's Values in range in the loop below.
            if (_headerColumnList.Count != other._headerColumnList.Count)
            {
                return false;
            }
            // Pairs columns by position, which lines up because both lists are sorted by the same
            // comparer. Ids {"A","B"} against {"A","C"} pair B with C, and HeaderColumn.isSameAs
            // then fails on the id.
            for (int i = 0; i < _headerColumnList.Count; i++)
            {
                HeaderColumn local = (HeaderColumn)_headerColumnList.Values[i];
                HeaderColumn currentJob = (HeaderColumn)other._headerColumnList.Values[i];
                if (!local.isSameAs(currentJob))
                {
                    return false;
                }
            }
            // Reached only when all seven flags and every column pair match.
            return true;
        }

        /// <summary>
        /// Set through SHOWGRIDS and saved as "showgrids".
        /// </summary>
        private bool showgrids;
        private bool fixedview;
        private bool deltatime;
        /// <summary>
        /// Colours start shown. The other flags start off.
        /// </summary>
        private bool _isColorsShown = true;
        private bool _cANopenInterpretation;
        private bool _noneInterpretation;
        private bool _j1939Interpretation;
    }
}
