/*
 * Holds eight on/off flags that say which tabs to show, and moves them to and from XML.
 * ProcessSaveElements writes one child element per flag, with the text "true" or "false", into an
 * element that the caller supplies. ProcessLoadElements reads those children back, but only from
 * an element named ShowTabs. It matches each child by element name, so the names written and the
 * names read must stay identical. The constructor's defaults survive a load for every flag whose
 * child is absent. isSameAs compares the eight fields of two instances.
 */
using System;
using System.Linq;
using System.Xml;
using ConfigurationXMLParser;
using ConfXMLFileDef;


namespace ConfigurationXMLParser
{
    public class ShowTabs
    {

        #region Public and private members
        /// <summary>
        /// Each flag is saved under its own field name, except the statistic and scripting flags,
        /// which are written and read as m_statistics and m_scripting.
        /// </summary>
        private bool m_sendtab;
        private bool m_datatab;
        private bool m_graphtab;
        private bool m_tracetab;

        private bool m_canopenemcytab;
        private bool m_statistictab;

        private bool m_canopenNodeScanner;

        private bool m_scriptingtab;
        #endregion
        
        /// <summary>
        /// Six flags start true; the two CANopen flags, emergency and node scanner, start false.
        /// Loading replaces a default only when the matching child element is present, so a file
        /// that lacks a child keeps the value set here.
        /// </summary>
        public ShowTabs()
        {
            m_sendtab = true;
            m_datatab = true;
            m_graphtab = true;
            m_tracetab = true;
            m_statistictab = true;
            m_canopenemcytab = false;

            m_canopenNodeScanner = false;

            m_scriptingtab = true;

          
        }

        /// <summary>
        /// Neither the finalizer nor Dispose does any work, because the class holds only bool
        /// fields.
        /// </summary>
        ~ShowTabs()
        {
        }
        
        virtual public void Dispose()
        {
        }
        #region Public methods

        public bool SCRIPTINGTAB
        {
            get { return m_scriptingtab; }
            set { m_scriptingtab = value; }
        }
        public bool CANOPENNODESCANNER
        {
            get { return m_canopenNodeScanner; }
            set { m_canopenNodeScanner = value; }
        }
        public bool STATISTICTAB
        {
            get { return m_statistictab; }
            set { m_statistictab = value; }
        }

        public bool DATATAB
        {
            get { return m_datatab; }
            set { m_datatab = value; }
        }

        public bool GRAPHTAB
        {
            get { return m_graphtab; }
            set { m_graphtab = value; }
        }

        public bool CANOPENEMCYTAB
        {
            get { return m_canopenemcytab; }
            set { m_canopenemcytab = value; }
        }

        public bool TRACETAB
        {
            get { return m_tracetab; }
            set { m_tracetab = value; }
        }

        public bool SENDTAB
        {
            get { return m_sendtab; }
            set { m_sendtab = value; }
        }

        /// <summary>
        /// Every child is created through doc and appended to myXmlElement, so myXmlElement must
        /// belong to doc, because AppendChild rejects a node made by another XmlDocument. The
        /// method returns true on every path, and the caller decides what the parent element is
        /// called. For the result to load again, that parent must be named ShowTabs, since
        /// ProcessLoadElements accepts no other name.
        /// </summary>
        public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            // The literals are lowercase to match the loader, which lowercases the text before
            // comparing it with "true".
            XmlElement xmlTab_show_sendtab = doc.CreateElement("m_sendtab");
            if (this.SENDTAB)
            {
                xmlTab_show_sendtab.InnerText = "true";
            }
            else
            {
                xmlTab_show_sendtab.InnerText = "false";
            }
            myXmlElement.AppendChild(xmlTab_show_sendtab);

            XmlElement xmlTab_show_datatab = doc.CreateElement("m_datatab");
            if (this.DATATAB)
            {
                xmlTab_show_datatab.InnerText = "true";
            }
            else
            {
                xmlTab_show_datatab.InnerText = "false";
            }
            myXmlElement.AppendChild(xmlTab_show_datatab);

            XmlElement xmlTab_show_graphtab = doc.CreateElement("m_graphtab");
            if (this.GRAPHTAB)
            {
                xmlTab_show_graphtab.InnerText = "true";
            }
            else
            {
                xmlTab_show_graphtab.InnerText = "false";
            }
            myXmlElement.AppendChild(xmlTab_show_graphtab);

            XmlElement xmlTab_show_tracetab = doc.CreateElement("m_tracetab");
            if (this.TRACETAB)
            {
                xmlTab_show_tracetab.InnerText = "true";
            }
            else
            {
                xmlTab_show_tracetab.InnerText = "false";
            }
            myXmlElement.AppendChild(xmlTab_show_tracetab);


            // The emergency tab flag defaults to false, so a saved "false" and a missing element
            // load to the same value.
            XmlElement xmlTab_show_canopenemcytab = doc.CreateElement("m_canopenemcytab");
            if (this.CANOPENEMCYTAB)
            {
                xmlTab_show_canopenemcytab.InnerText = "true";
            }
            else
            {
                xmlTab_show_canopenemcytab.InnerText = "false";
            }
            myXmlElement.AppendChild(xmlTab_show_canopenemcytab);
            myXmlElement.AppendChild(xmlTab_show_tracetab);

            XmlElement xmlTab_m_canopenNodeScanner = doc.CreateElement("m_canopenNodeScanner");
            if (this.CANOPENNODESCANNER)
            {
                xmlTab_m_canopenNodeScanner.InnerText = "true";
            }
            else
            {
                xmlTab_m_canopenNodeScanner.InnerText = "false";
            }
            myXmlElement.AppendChild(xmlTab_m_canopenNodeScanner);

            // The element name here differs from the field name; the loader looks for the same
            // m_statistics string, so a rename must change both places.
            XmlElement xmlTab_show_statisticstab = doc.CreateElement("m_statistics");
            if (this.STATISTICTAB)
            {
                xmlTab_show_statisticstab.InnerText = "true";
            }
            else
            {
                xmlTab_show_statisticstab.InnerText = "false";
            }
            myXmlElement.AppendChild(xmlTab_show_statisticstab);

            // As with statistics, the loader must check for m_scripting, not m_scriptingtab.
            XmlElement xmlTab_show_scriptingtab = doc.CreateElement("m_scripting");
            if (this.SCRIPTINGTAB)
            {
                xmlTab_show_scriptingtab.InnerText = "true";
            }
            else
            {
                xmlTab_show_scriptingtab.InnerText = "false";
            }
            myXmlElement.AppendChild(xmlTab_show_scriptingtab);


            return true;
        }

        /// <summary>
        /// If the name check fails, the method returns false and changes no flag. Otherwise each
        /// child element sets at most one flag, and a flag with no matching child keeps its current
        /// value. Unknown children are ignored. If the same name appears twice, the last occurrence
        /// wins, because each assignment overwrites the one before.
        /// </summary>
        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            if (myXmlElement.Name == "ShowTabs")
            {
                //Proccess every node
                foreach (XmlElement childNode in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    // OfType drops text, whitespace and comment nodes, so only elements reach
                    // these name checks. The check is case-sensitive, which means a child called
                    // M_SENDTAB matches nothing.
                    if (childNode.Name == "m_sendtab")
                    {
                        // The text is lowercased before the comparison, so "True" and "TRUE" both
                        // give true. Any other text, such as "1", "yes" or an empty element, sets
                        // the flag to false rather than leaving it as it was.
                        if (childNode.InnerText.ToLower() == "true")
                        {
                            this.SENDTAB = true;
                        }
                        else
                        {
                            this.SENDTAB = false;
                        }
                    }
                    if (childNode.Name == "m_canopenNodeScanner")
                    {
                        if (childNode.InnerText.ToLower() == "true")
                        {
                            this.CANOPENNODESCANNER = true;
                        }
                        else
                        {
                            this.CANOPENNODESCANNER = false;
                        }
                    }
                    else if (childNode.Name == "m_datatab")
                    {
                        if (childNode.InnerText.ToLower() == "true")
                        {
                            this.DATATAB = true;
                        }
                        else
                        {
                            this.DATATAB = false;
                        }

                    }
                    else if (childNode.Name == "m_graphtab")
                    {
                        if (childNode.InnerText.ToLower() == "true")
                        {
                            this.GRAPHTAB = true;
                        }
                        else
                        {
                            this.GRAPHTAB = false;
                        }

                    }
                    else if (childNode.Name == "m_tracetab")
                    {
                        if (childNode.InnerText.ToLower() == "true")
                        {
                            this.TRACETAB = true;
                        }
                        else
                        {
                            this.TRACETAB = false;
                        }
                    }
                    else if (childNode.Name == "m_canopenemcytab")
                    {
                        if (childNode.InnerText.ToLower() == "true")
                        {
                            this.CANOPENEMCYTAB = true;
                        }
                        else
                        {
                            this.CANOPENEMCYTAB = false;
                        }
                    }
                    else if (childNode.Name == "m_statistics")
                    {
                        if (childNode.InnerText.ToLower() == "true")
                        {
                            this.STATISTICTAB = true;
                        }
                        else
                        {
                            this.STATISTICTAB = false;
                        }
                    }
                    else if (childNode.Name == "m_scripting")
                    {
                        if (childNode.InnerText.ToLower() == "true")
                        {
                            this.SCRIPTINGTAB = true;
                        }
                        else
                        {
                            this.SCRIPTINGTAB = false;
                        }
                    }
                }

                // The method still returns true when no child matched. For example, an empty
                // ShowTabs element reports success and leaves all eight flags unchanged.
                return true;//Return TRUE if the node fits the requierements
            }

            return false;//Return FALSE since parameters are not as expected
        }

        /// <summary>
        /// The fields are compared directly, in declaration-like order, and the method returns
        /// false at the first difference. other must not be null; otherwise reading its first field
        /// throws NullReferenceException.
        /// </summary>
        public bool isSameAs(ShowTabs other)
        {
          
            if (this.m_sendtab != other.m_sendtab)
                return false;
            //return false if they are not

            if (this.m_datatab != other.m_datatab)
                return false;
            //return false if they are not

            if (this.m_graphtab != other.m_graphtab)
                return false;
            //return false if they are not

            if (this.m_tracetab != other.m_tracetab)
                return false;
            //return false if they are not

            if (this.m_statistictab != other.m_statistictab)
                return false;
            //return false if they are not

            if (this.m_canopenemcytab != other.m_canopenemcytab)
                return false;
            //return false if they are not

            if (this.m_canopenNodeScanner != other.m_canopenNodeScanner)
                return false;
            //return false if they are not

            if (this.m_scriptingtab != other.m_scriptingtab)
                return false;
            //return false if they are not

            return true;//Return true if all are the same
       
            
        }

        #endregion

    }
}
