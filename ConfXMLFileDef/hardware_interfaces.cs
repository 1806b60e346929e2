/*
 * Holds a software channel count and a list of active CAN interface settings, and converts them to
 * and from a "hardwareInterfases" XML element. Saving writes softwareChannelCount first, then one
 * activeCanInterfase child per active_can_interface in list order. Loading reads children by name
 * and builds each interface from its element. isSameAs compares the count, then the interfaces
 * pairwise in order.
 */
using System;
using System.Collections;

using System.Linq;
using System.Xml;


namespace ConfXMLFileDef
{
    public class hardware_interfaces
    {
        public hardware_interfaces()
        {
            activeCanInterfaseList = new ArrayList();
        }//hardware_interfaces
   
        ~hardware_interfaces()
        {
        }//~hardware_interfaces

        public int SOFTWARECHANNELCOUNT
        {
            set
            {
                this.softwareChannelCount = value;
            }
            get
            {
                return this.softwareChannelCount;
            }
        }

        public virtual void Dispose()
        {
        }//dispose

       

        public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            XmlElement el_softwareChannelCount = doc.CreateElement("softwareChannelCount");
            el_softwareChannelCount.InnerText = this.SOFTWARECHANNELCOUNT.ToString();
            myXmlElement.AppendChild(el_softwareChannelCount);

            // The foreach casts each ArrayList item to active_can_interface, so any other object
            // in the list throws InvalidCastException.
            foreach (active_can_interface settingInUse in this.activeCanInterfaseList)
            {
                XmlElement el_activeCanInterfase = doc.CreateElement("activeCanInterfase");
                settingInUse.ProcessSaveElements(el_activeCanInterfase, doc);
                myXmlElement.AppendChild(el_activeCanInterfase);
            }
           
            return true;
        }//ProcessSaveElements


        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            // Other element names return false with nothing changed. The count is overwritten, but
            // interfaces are appended to the existing list, so loading a second element into the
            // same object keeps the earlier interfaces in front of the new ones.
            if (myXmlElement.Name == "hardwareInterfases")
            {

                foreach (XmlElement elem in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    if (elem.Name == "softwareChannelCount")
                    {
                        // Empty or non-numeric text throws FormatException from Convert.ToInt32.
                        this.SOFTWARECHANNELCOUNT = Convert.ToInt32(elem.InnerText);
                    }
                    else if (elem.Name == "activeCanInterfase")
                    {
                        activeCanInterfaseList.Add(new active_can_interface(elem));
                    }
                }
            }
            else
            {
                return false;
            } 

            return true;
        }//ProcessLoadElements


        public bool isSameAs(hardware_interfaces other)
        {
            if (this.softwareChannelCount != other.softwareChannelCount)
                return false;

            //check all elements of the active interface lists are equal and in the same order.
            if (this.activeCanInterfaseList.Count != other.activeCanInterfaseList.Count)
                return false;

            for (int i = 0; i < this.activeCanInterfaseList.Count; i++)
            {
                active_can_interface thisDisSig = (active_can_interface) this.activeCanInterfaseList[i];
                active_can_interface otherDisSig = (active_can_interface)other.activeCanInterfaseList[i];
                if (!thisDisSig.isSameAs(otherDisSig))
                    return false;
            }

            return true;

        }//isSameAs

        public ArrayList activeCanInterfaseList;
        /// <summary>
        /// Reachable from outside only through SOFTWARECHANNELCOUNT. It stays 0 until it is loaded
        /// or set.
        /// </summary>
        private int softwareChannelCount;
    }
}
