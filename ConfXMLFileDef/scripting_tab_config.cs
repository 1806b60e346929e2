using System;
using System.Linq;
using System.Xml;

namespace ConfXMLFileDef
{
    /// <summary>
    /// Holds the text of the script on the scripting tab, stored as a single "mainscript" element.
    /// </summary>
    public class scripting_tab_config
    {
        public scripting_tab_config()
        {
        }

        ~scripting_tab_config()
        {
        }

        /// <summary>
        /// The script that gets executed.
        /// </summary>
        public String Script
        {
            get { return _mainScript; }
            set { _mainScript = value; }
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
            // Save script
            XmlElement element = doc.CreateElement("mainscript");
            element.InnerText = _mainScript;
            myXmlElement.AppendChild(element);
            return true;
        }

        /// <summary>
        /// Processes an element and fills member variables with values.
        /// </summary>
        /// <param name="myXmlElement">Xml element to process</param>
        /// <returns>Returns true on success</returns>
        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            if (myXmlElement.Name == "scriptingTabConfig")
            {
                foreach (XmlElement item in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    // mainscript
                    if (item.Name == "mainscript")
                    {
                        _mainScript = item.InnerText;
                    }
                }
                return true;
            }
            return false;
        }
        #endregion //All elements handling



        /// <summary>
        /// Implements method to check whether this scripting_tab_config is the same as the given one 
        /// </summary>
        public bool isSameAs(scripting_tab_config other)
        {
            if (!_mainScript.Equals(other._mainScript))
            {
                return false;
            }
            return true;
        }

        private String _mainScript = "";
    }
}
