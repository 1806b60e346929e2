using System.Linq;
using System.Xml;

namespace ConfXMLFileDef
{
    /// <summary>
    /// The statistic options carry no data. Saving writes nothing, loading only checks the element
    /// name, and any two instances compare equal.
    /// </summary>
    public class statistic
    {
        public statistic()
        {
        }

        ~statistic()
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
            return true;
        }

        /// <summary>
        /// Processes an element and fills member variables with values.
        /// </summary>
        /// <param name="myXmlElement">Xml element to process</param>
        /// <returns>Returns true on success</returns>
        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            if (myXmlElement.Name == "Statistic")
            {
                foreach (XmlElement item in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                }
                return true;
            }
            return false;
        }
        #endregion //All elements handling


        /// <summary>
        /// Implements method to check whether this statistic is the same as the given one 
        /// </summary>
        public bool isSameAs(statistic other)
        {
            return true;
        }
    }
}
