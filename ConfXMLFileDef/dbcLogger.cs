/*
 * Holds three logger settings and round-trips them through XML. ProcessSaveElements writes three
 * children into an element that the caller creates. ProcessLoadElements reads them back, but only
 * from an element named "dbcLogger", so the caller must use that name when saving. isSameAs
 * compares two instances field by field, and the three properties are thin wrappers over the
 * private fields.
 */
using System.Linq;
using System.Xml;


namespace ConfXMLFileDef
{
    /// <summary>
    /// Settings for logging decoded bus messages, stored under a "dbcLogger" element.
    /// </summary>
    public class dbcLogger
    {
        /// <summary>
        /// A new instance has both flags false and a null directory until a setter or
        /// ProcessLoadElements changes them.
        /// </summary>
        public dbcLogger()
	    {
            
	    }//dbcLogger

        ~dbcLogger()
        {
        }//~dbcLogger

        public virtual void Dispose()
        {
        }//dispose
        public string DESTINATIONDIRECTORY
        {
            set
            {
                this.destinationDirectory = value;
            }
            get
            {
                return this.destinationDirectory;
            }
        }

        public bool ISACTIVATED
        {
            set
            {
                this.isActivated = value;
            }
            get
            {
                return this.isActivated;
            }
        }

        public bool ISLOGGINGALLKNOWNMESSAGES
        {
            set
            {
                this.isLoggingAllKnownMessages = value;
            }
            get
            {
                return this.isLoggingAllKnownMessages;
            }
        }

        /// <summary>
        /// The directory is written as is. A null directory gives an empty element, which reloads
        /// as "" rather than null.
        /// </summary>
        public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            // Flags are written in lowercase as "true" or "false", which matches what the loader
            // compares against after ToLower.
            XmlElement isActivated = doc.CreateElement("isActivated");
            if (this.ISACTIVATED == true)
            {
                isActivated.InnerText = "true";
            }
            else
            {
                isActivated.InnerText = "false";
            }
            myXmlElement.AppendChild(isActivated);


            XmlElement isLoggingAllKnownMessages = doc.CreateElement("isLoggingAllKnownMessages");
            if (this.ISLOGGINGALLKNOWNMESSAGES == true)
            {
                isLoggingAllKnownMessages.InnerText = "true";
            }
            else
            {
                isLoggingAllKnownMessages.InnerText = "false";
            }
            myXmlElement.AppendChild(isLoggingAllKnownMessages);


            // Unlike the flags, the directory string is not converted or checked, so any text,
            // including whitespace, is stored exactly.
            XmlElement destinationDirectory = doc.CreateElement("destinationDirectory");
            destinationDirectory.InnerText = this.DESTINATIONDIRECTORY;
            myXmlElement.AppendChild(destinationDirectory);

            return true;
		}//ProcessSaveElements


        /// <summary>
        /// Returns false, changing nothing, for any element name other than "dbcLogger". Flag text
        /// other than "true", in any case, reads as false. Missing children leave the current
        /// values untouched.
        /// </summary>
        public bool ProcessLoadElements(XmlElement myXmlElement)
        {

            // The name match is case-sensitive, so "DbcLogger" returns false.
            if (myXmlElement.Name == "dbcLogger")
            {
                foreach (XmlElement elem in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    // An unknown child name matches none of the branches and is skipped. A
                    // repeated child overwrites the earlier value.
                    if (elem.Name == "isActivated")
                    {
                        // InnerText is never null, so an empty element reads as false. For
                        // example, "True" and "TRUE" give true, while "1" or "yes" give false.
                        if (elem.InnerText.ToLower() == "true")
                        {
                            this.ISACTIVATED = true;
                        }
                        else
                        {
                            this.ISACTIVATED = false;
                        }
                    }
                    else if (elem.Name == "isLoggingAllKnownMessages")
                    {
                        if (elem.InnerText.ToLower() == "true")
                        {
                            this.ISLOGGINGALLKNOWNMESSAGES = true;
                        }
                        else
                        {
                            this.ISLOGGINGALLKNOWNMESSAGES = false;
                        }
                    }
                    else if (elem.Name == "destinationDirectory")
                    {
                        // The text is taken without trimming, so leading or trailing spaces become
                        // part of the path.
                        this.DESTINATIONDIRECTORY = elem.InnerText;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }//ProcessLoadElements


        /// <summary>
        /// Plain field comparison. The string compares by value, and other must not be null.
        /// </summary>
        public bool isSameAs(dbcLogger other)
        {
            // A null directory and an empty one count as different, so an instance saved with a
            // null directory no longer matches its reloaded copy.
            if (this.destinationDirectory != other.destinationDirectory)
                return false;

            if (this.isActivated != other.isActivated)
                return false;

            if (this.isLoggingAllKnownMessages != other.isLoggingAllKnownMessages)
                return false;

            return true;
        }//isSameAs

        /// <summary>
        /// These private fields hold the values behind the three properties, and isSameAs reads
        /// them directly.
        /// </summary>
        private string destinationDirectory;
        private bool isActivated;
        private bool isLoggingAllKnownMessages;

    }
}
