/*
 * Holds one integer setting, a pause buffer size that defaults to 500000. Saving writes it as a
 * pause_buffer_size child element. Loading reads it back only from an element named
 * generalSettings; otherwise it returns false. isSameAs compares the value between two instances.
 */
using System;
using System.Linq;
using System.Xml;
using ConfigurationXMLParser;
using ConfXMLFileDef;


namespace ConfigurationXMLParser
{
    public class general_settings
    {
        #region Public and private members
     
        public int pause_buffer_size;

        #endregion

        public general_settings()
        {
            PAUSEBUFFERSIZE = 500000;
        }

        ~general_settings()
        {
        }

        virtual public void Dispose()
        {
        }
        
        #region Public methods

        public int PAUSEBUFFERSIZE
        {
            get { return pause_buffer_size; }
            set { pause_buffer_size = value; }
        }

        public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            XmlElement xmlTab_PAUSEBUFFERSIZE = doc.CreateElement("pause_buffer_size");
            // ToString() without a culture formats with the current culture. The loader parses
            // with Convert.ToInt32, which also uses the current culture.
            xmlTab_PAUSEBUFFERSIZE.InnerText = (this.PAUSEBUFFERSIZE).ToString();
            myXmlElement.AppendChild(xmlTab_PAUSEBUFFERSIZE);
            return true;
        }

        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            if (myXmlElement.Name == "generalSettings")
            {
                //Proccess every node
                foreach (XmlElement childNode in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    if (childNode.Name == "pause_buffer_size")
                    {

                        // The value is not range-checked, so 0 or a negative number is accepted.
                        // Convert.ToInt32 throws FormatException for text such as "" or "abc", and
                        // OverflowException for a number outside the Int32 range. Either exception
                        // leaves this method uncaught.
                        this.PAUSEBUFFERSIZE = Convert.ToInt32(childNode.InnerText);
                    }
                }

                // A generalSettings element without a pause_buffer_size child keeps the current
                // value and still returns true.
                return true;//Return TRUE if the node fits the requierements
            }

            return false;//Return FALSE since parameters are not as expected
        }

        public bool isSameAs(general_settings other)
        {

            if (this.pause_buffer_size != other.pause_buffer_size)
                return false;
            //return false if they are not
            return true;//Return true if all are the same
        }

        #endregion

    }
}
