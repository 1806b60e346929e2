/*
 * Holds two configuration records, one for a CAN hardware channel and one for an associated
 * database file, and moves each to and from XML. Each type writes its values as child elements
 * into an element that the caller has already created and named. It reads them back only from an
 * element whose name matches the one it expects, and returns false otherwise so that a parent can
 * offer the same element to another reader. Loading matches child names case-sensitively, skips
 * unknown children and lets a repeated child overwrite an earlier one. isSameAs compares the
 * private fields one by one and stops at the first difference.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using Microsoft.Win32;

namespace ConfXMLFileDef
{
	#region Hardware interfaces

    /// <summary>
    /// Settings for one CAN channel, kept as plain fields behind get/set properties that do no
    /// checking. Out-of-range numbers and free-form strings are stored as given, and the values are
    /// only parsed when they are read back from XML.
    /// </summary>
    public class active_can_interface
    {
        #region class members

        /// <summary>
        /// Backing fields for the upper-case properties below. isSameAs reads these fields directly
        /// rather than going through the properties.
        /// </summary>
        private Boolean channel_active;
        private int application_channel;
        private int can_bus_speed;
        private int canfd_bus_speed;
        private string instancename;
        private string logfilename;
        private bool realTimeLogPlayBack;
        private bool LoopPlayback;
        private bool silent;
        private bool canfdactive;
        private string vendorName;
        private string SerialNumber;
        /// <summary>
        /// Both sampling-point strings start as the literal text "String" rather than null. A new
        /// instance therefore saves that text, and isSameAs treats it as a real value.
        /// </summary>
        private string samplingpoint = "String";
        private string samplingpointfd = "String";
        private int canspeedconstants;
        private int driverchannel;
        private bool open_exclusive;
        /// <summary>
        /// Starts at -1, the only numeric field without a zero default. It is saved as "-1", which
        /// Convert.ToInt32 reads back, so it survives a round trip.
        /// </summary>
        private int playbackChannel = -1;
        /// <summary>
        /// The unsigned fields are saved with ToString and loaded with Convert.ToUInt32. Text such
        /// as "-1", or any number above 4294967295, raises OverflowException during the load.
        /// </summary>
        private UInt32 nosamp;
        private UInt32 sjw;
        private UInt32 tseg1;
        private UInt32 tseg2;
        private bool confirmsuccessfultransmission;
        private bool enableerrorframe;
        private string outputcontrol;
        private UInt32 cardnumber;
        private UInt32 channelnumberoncard;
        private UInt32 synkmode;
        private int hwchannel;
        #endregion

        #region Construction/Destruction

        /// <summary>
        /// Loads at once from aXmlElement but drops the result of ProcessLoadElements. An element
        /// with another name therefore leaves every field at its initial value without raising an
        /// error.
        /// </summary>
        public active_can_interface(XmlElement aXmlElement)
        {
            ProcessLoadElements(aXmlElement);
        }
        public active_can_interface()
        {

        }
        /// <summary>
        /// The finalizer and Dispose have empty bodies; this class holds no handles of its own.
        /// </summary>
        ~active_can_interface()
        {
        }

        #endregion
        public virtual void Dispose()
        {
        }

        public Boolean CHANNELACTIVE
        {
            get { return channel_active; }
            set { channel_active = value; }
        }
        public int HWCHANNEL
        {
            get { return hwchannel; }
            set { hwchannel = value; }
        }
        public int APPLICATIONCHANNEL
        {
            get { return application_channel; }
            set { application_channel = value; }
        }

        public int CANBUSSPEED
        {
            get { return can_bus_speed; }
            set { can_bus_speed = value; }
        }

        public int CANFDBUSSPEED
        {
            get { return canfd_bus_speed; }
            set { canfd_bus_speed = value; }
        }

        public int CANSPEEDCONSTANTS
        {
            get { return canspeedconstants; }
            set { canspeedconstants = value; }
        }

        public int DRIVERCHANNEL
        {
            get { return driverchannel; }
            set { driverchannel = value; }
        }

        public string INSTANCENAME
        {
            get { return instancename; }
            set { instancename = value; }
        }

        public bool OPEN_EXCLUSIVE
        {
            get { return open_exclusive; }
            set { open_exclusive = value; }
        }

        public bool SILENT
        {
            get { return silent; }
            set { silent = value; }
        }

        public bool CANFDACTIVE
        {
            get { return canfdactive; }
            set { canfdactive = value; }
        }

        public string SAMPLINGPOINT
        {
            get { return samplingpoint; }
            set { samplingpoint = value; }
        }

        public string SAMPLINGPOINTFD
        {
            get { return samplingpointfd; }
            set { samplingpointfd = value; }
        }

        public UInt32 NOSAMP
        {
            get { return nosamp; }
            set { nosamp = value; }
        }

        public UInt32 SJW
        {
            get { return sjw; }
            set { sjw = value; }
        }

        public UInt32 TSEG1
        {
            get { return tseg1; }
            set { tseg1 = value; }
        }

        public UInt32 TSEG2
        {
            get { return tseg2; }
            set { tseg2 = value; }
        }

        public bool CONFIRMSUCCESSFULTRANSMISSION
        {
            get { return confirmsuccessfultransmission; }
            set { confirmsuccessfultransmission = value; }
        }

        public bool ENABLEERRORFRAME
        {
            get { return enableerrorframe; }
            set { enableerrorframe = value; }
        }

        public string OUTPUTCONTROL
        {
            get { return outputcontrol; }
            set { outputcontrol = value; }
        }

        public string VENDORNAME
        {
            get { return vendorName; }
            set { vendorName = value; }
        }

        public string LOGFILENAME
        {
            get { return logfilename; }
            set { logfilename = value; }
        }

        public bool REALTIMELOGPLAYBACK
        {
            get { return realTimeLogPlayBack; }
            set { realTimeLogPlayBack = value; }
        }

        public bool LOOPPLAYBACK
        {
            get { return LoopPlayback; }
            set { LoopPlayback = value; }
        }

        public int PLAYBACKCHANNEL
        {
            get { return playbackChannel; }
            set { playbackChannel = value; }
        }

        public UInt32 CARDNUMBER
        {
            get { return cardnumber; }
            set { cardnumber = value; }
        }

        public UInt32 CHANNELNUMBERONCARD
        {
            get { return channelnumberoncard; }
            set { channelnumberoncard = value; }
        }

        public UInt32 SYNKMODE
        {
            get { return synkmode; }
            set { synkmode = value; }
        }

        public string SERIALNUMBER
        {
            get { return SerialNumber; }
            set { SerialNumber = value; }
        }



        /// <summary>
        /// Appends one child element per field to myXmlElement, which must belong to doc because
        /// every child is created with doc.CreateElement. The caller chooses where myXmlElement
        /// sits in the tree and what it is named, and ProcessLoadElements only accepts the element
        /// back if that name is activeCanInterfase. Exceptions from the XML calls propagate to the
        /// caller.
        /// </summary>
        public Boolean ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            //Write all the local elements on the passed in XmlElement.
            //Add child elements to the myXmlElement.

            //Create a new element and add it to myXmlElement.
            XmlElement m_grXmlElement = doc.CreateElement("channel_active");
            // The booleans in the if/else blocks are written as lowercase "true" or "false". The
            // load side lowercases the text before comparing, so any casing reads back.
            if (CHANNELACTIVE)
            {
                m_grXmlElement.InnerText = "true";
            }
            else
            {
                m_grXmlElement.InnerText = "false";
            }
            myXmlElement.AppendChild(m_grXmlElement);
            

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("hw_channel");
            m_grXmlElement.InnerText = HWCHANNEL.ToString();
            myXmlElement.AppendChild(m_grXmlElement);
            
            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("application_channel");
            // Integers are written with int.ToString and read back by Convert.ToInt32. For
            // example, a speed of 500000 becomes the text "500000" and returns as 500000.
            m_grXmlElement.InnerText = APPLICATIONCHANNEL.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("can_bus_speed");
            m_grXmlElement.InnerText = CANBUSSPEED.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("samplingpoint");
            m_grXmlElement.InnerText = SAMPLINGPOINT;
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("canfdactive");
            // The FD elements canfd_bus_speed and samplingpointfd are written only when
            // CANFDACTIVE is true. With FD off they are absent from the XML, so a later load
            // leaves CANFDBUSSPEED and SAMPLINGPOINTFD at whatever the loading instance already
            // holds (0 and "String" on a new instance), even though isSameAs still compares both.
            if (CANFDACTIVE)
            {
                m_grXmlElement.InnerText = "true";
                myXmlElement.AppendChild(m_grXmlElement);

                //Create a new element and add it to myXmlElement.
                m_grXmlElement = doc.CreateElement("canfd_bus_speed");
                m_grXmlElement.InnerText = CANFDBUSSPEED.ToString();
                myXmlElement.AppendChild(m_grXmlElement);

                m_grXmlElement = doc.CreateElement("samplingpointfd");
                m_grXmlElement.InnerText = SAMPLINGPOINTFD;
                myXmlElement.AppendChild(m_grXmlElement);
            }
            else
            {
                m_grXmlElement.InnerText = "false";
                myXmlElement.AppendChild(m_grXmlElement);
            }

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("canspeedconstants");
            m_grXmlElement.InnerText = CANSPEEDCONSTANTS.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("driverchannel");
            m_grXmlElement.InnerText = DRIVERCHANNEL.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("instancename");
            // String fields are assigned through InnerText, which escapes characters such as < and
            // &. The load side copies InnerText back unchanged, so such characters and any
            // surrounding spaces survive the round trip.
            m_grXmlElement.InnerText = INSTANCENAME;
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("open_exclusive");
            m_grXmlElement.InnerText = OPEN_EXCLUSIVE ? "true" : "false";
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("silent");
            if (SILENT)
            {
                m_grXmlElement.InnerText = "true";
            }
            else
            {
                m_grXmlElement.InnerText = "false";
            }
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("nosamp");
            // UInt32 values are written as unsigned decimal text; for example, the largest value
            // appears as 4294967295, which Convert.ToUInt32 reads back exactly.
            m_grXmlElement.InnerText = NOSAMP.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("sjw");
            m_grXmlElement.InnerText = SJW.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("tseg1");
            m_grXmlElement.InnerText = TSEG1.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("tseg2");
            m_grXmlElement.InnerText = TSEG2.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("confirmsuccessfultransmission");
            if (CONFIRMSUCCESSFULTRANSMISSION)
            {
                m_grXmlElement.InnerText = "true";
            }
            else
            {
                m_grXmlElement.InnerText = "false";
            }
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("enableerrorframe");
            if (ENABLEERRORFRAME)
            {
                m_grXmlElement.InnerText = "true";
            }
            else
            {
                m_grXmlElement.InnerText = "false";
            }
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("outputcontrol");
            m_grXmlElement.InnerText = OUTPUTCONTROL;
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("vendorName");
            m_grXmlElement.InnerText = VENDORNAME;
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("LogFileName");
            // Element names are case-sensitive on load. LogFileName, vendorName,
            // RealTimeLogPlayBack, LoopPlayBack, PlaybackChannel and SerialNumber must keep
            // exactly this casing here and in ProcessLoadElements.
            m_grXmlElement.InnerText = LOGFILENAME;
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("RealTimeLogPlayBack");
            // bool.ToString writes "True" or "False" with a capital letter, unlike the other
            // boolean elements. The load side lowercases the text, so both spellings read back
            // correctly.
            m_grXmlElement.InnerText = REALTIMELOGPLAYBACK.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("LoopPlayBack");
            // Same capitalised form as RealTimeLogPlayBack; the load side accepts it through
            // ToLower.
            m_grXmlElement.InnerText = LOOPPLAYBACK.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("PlaybackChannel");
            m_grXmlElement.InnerText = PLAYBACKCHANNEL.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("cardnumber");
            // cardnumber is written before channelnumberoncard, while the load chain tests them in
            // the opposite order. The order makes no difference because each branch tests one
            // exact name.
            m_grXmlElement.InnerText = CARDNUMBER.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("channelnumberoncard");
            m_grXmlElement.InnerText = CHANNELNUMBERONCARD.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("synkmode");
            m_grXmlElement.InnerText = SYNKMODE.ToString();
            myXmlElement.AppendChild(m_grXmlElement);

            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("SerialNumber");
            m_grXmlElement.InnerText = SERIALNUMBER;
            myXmlElement.AppendChild(m_grXmlElement);



            // No path returns false, so the result cannot signal a failed save; a failure surfaces
            // only as an exception.
            return true;
        }

        /// <summary>
        /// Load from an Xml element
        /// </summary>
        /// <param name="myXmlElement">Xml document to be read from</param>
        /// <returns> true if processed ok, other false </returns>
        public Boolean ProcessLoadElements(XmlElement myXmlElement)
        {
            //Load the local elements from the passed in XmlElement.
            if (myXmlElement.Name == "activeCanInterfase")
            {
                // Only element children are read; a comment or a whitespace text node is passed
                // over.
                foreach (XmlElement tmpXmlElement in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    // Each known name sets one field. A name that matches no branch is skipped,
                    // and a name that occurs twice keeps the later value. Numeric children go
                    // through Convert.ToInt32 or Convert.ToUInt32: empty or non-numeric text
                    // throws FormatException and an out-of-range value throws OverflowException.
                    // Either exception ends the loop with the fields read so far already set.
                    if (tmpXmlElement.Name == "channel_active")
                    {
                        // The text is compared after ToLower, so "true", "True" and "TRUE" all
                        // give true. Every other text, including an empty string or "1", gives
                        // false rather than an error.
                        if (tmpXmlElement.InnerText.ToLower() == "true")
                            CHANNELACTIVE = true;
                        else
                            CHANNELACTIVE = false;
                    }
                    else if (tmpXmlElement.Name == "hw_channel")
                        HWCHANNEL = Convert.ToInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "application_channel")
                        APPLICATIONCHANNEL = Convert.ToInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "can_bus_speed")
                        CANBUSSPEED = Convert.ToInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "canfd_bus_speed")
                        CANFDBUSSPEED = Convert.ToInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "canspeedconstants")
                        CANSPEEDCONSTANTS = Convert.ToInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "driverchannel")
                        DRIVERCHANNEL = Convert.ToInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "open_exclusive")
                        OPEN_EXCLUSIVE = tmpXmlElement.InnerText.ToLower() == "true";
                    else if (tmpXmlElement.Name == "silent")
                    {
                        // Same lenient parse as channel_active: only text that lowercases to
                        // "true" sets the flag.
                        if (tmpXmlElement.InnerText.ToLower() == "true")
                            SILENT = true;
                        else
                            SILENT = false;
                    }
                    else if (tmpXmlElement.Name == "canfdactive")
                    {
                        // Only CANFDACTIVE is set here. The FD speed and sampling point are read
                        // from their own elements whenever those are present, whatever this flag
                        // says.
                        if (tmpXmlElement.InnerText.ToLower() == "true")
                            CANFDACTIVE = true;
                        else
                            CANFDACTIVE = false;
                    }
                    else if (tmpXmlElement.Name == "instancename")
                        INSTANCENAME = tmpXmlElement.InnerText;
                    else if (tmpXmlElement.Name == "samplingpoint")
                        SAMPLINGPOINT = tmpXmlElement.InnerText;
                    else if (tmpXmlElement.Name == "samplingpointfd")
                        SAMPLINGPOINTFD = tmpXmlElement.InnerText;
                    else if (tmpXmlElement.Name == "nosamp")
                        NOSAMP = Convert.ToUInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "sjw")
                        SJW = Convert.ToUInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "tseg1")
                        TSEG1 = Convert.ToUInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "tseg2")
                        TSEG2 = Convert.ToUInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "confirmsuccessfultransmission")
                    {
                        // Same rule as the other flags: anything other than a case-insensitive
                        // "true" reads as false.
                        if (tmpXmlElement.InnerText.ToLower() == "true")
                            CONFIRMSUCCESSFULTRANSMISSION = true;
                        else
                            CONFIRMSUCCESSFULTRANSMISSION = false;
                    }
                    else if (tmpXmlElement.Name == "enableerrorframe")
                    {
                        if (tmpXmlElement.InnerText.ToLower() == "true")
                            ENABLEERRORFRAME = true;
                        else
                            ENABLEERRORFRAME = false;
                    }
                    else if (tmpXmlElement.Name == "outputcontrol")
                        OUTPUTCONTROL = tmpXmlElement.InnerText;
                    else if (tmpXmlElement.Name == "vendorName")
                        VENDORNAME = tmpXmlElement.InnerText;
                    else if (tmpXmlElement.Name == "LogFileName")
                        LOGFILENAME = tmpXmlElement.InnerText;
                    else if (tmpXmlElement.Name == "RealTimeLogPlayBack")
                    {
                        // Accepts the capitalised "True" that ProcessSaveElements writes for this
                        // element.
                        if (tmpXmlElement.InnerText.ToLower() == "true")
                            REALTIMELOGPLAYBACK = true;
                        else
                            REALTIMELOGPLAYBACK = false;
                    }
                    else if (tmpXmlElement.Name == "LoopPlayBack")
                        LOOPPLAYBACK = tmpXmlElement.InnerText.ToLower() == "true";
                    else if (tmpXmlElement.Name == "PlaybackChannel")
                        PLAYBACKCHANNEL = Convert.ToInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "channelnumberoncard")
                        CHANNELNUMBERONCARD = Convert.ToUInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "cardnumber")
                        CARDNUMBER = Convert.ToUInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "synkmode")
                        SYNKMODE = Convert.ToUInt32(tmpXmlElement.InnerText);
                    else if (tmpXmlElement.Name == "SerialNumber")
                        SERIALNUMBER = tmpXmlElement.InnerText;

                }

                // Returns true once the element name has matched, even if no child was recognised,
                // so an empty activeCanInterfase element counts as loaded.
                return true;
            }

            // false tells the caller that the element belongs to some other reader; no field has
            // been changed.
            return false;
        }
        /// <summary>
        /// Compare this to another instance of active_can_interface
        /// </summary>
        /// <param name="other">Other instance of active_can_interface</param>
        /// <returns>true if equal, otherwise false</returns>
        public Boolean isSameAs(active_can_interface other)
        {
            // A null other throws NullReferenceException.
            if (this.channel_active != other.channel_active)
                return false;
            if (this.hwchannel != other.hwchannel)
                return false;
            if (this.application_channel != other.application_channel)
                return false;
            if (this.can_bus_speed != other.can_bus_speed)
                return false;
            // canfd_bus_speed and samplingpointfd are compared even when canfdactive is false on
            // both sides.
            if (this.canfd_bus_speed != other.canfd_bus_speed)
                return false;
            // Strings compare by value with the string != operator, which is ordinal and
            // case-sensitive. Two nulls are equal, but null and "" are not.
            if (this.samplingpoint != other.samplingpoint)
                return false;
            if (this.samplingpointfd != other.samplingpointfd)
                return false;
            if (this.canspeedconstants != other.canspeedconstants)
                return false;
            if (this.driverchannel != other.driverchannel)
                return false;
            if (this.instancename != other.instancename)
                return false;
            if (this.open_exclusive != other.open_exclusive)
                return false;
            if (this.silent != other.silent)
                return false;
            if (this.canfdactive != other.canfdactive)
                return false;
            if (this.nosamp != other.nosamp)
                return false;
            if (this.sjw != other.sjw)
                return false;
            if (this.tseg1 != other.tseg1)
                return false;
            if (this.tseg2 != other.tseg2)
                return false;
            if (this.confirmsuccessfultransmission != other.confirmsuccessfultransmission)
                return false;
            if (this.enableerrorframe != other.enableerrorframe)
                return false;
            if (this.outputcontrol != other.outputcontrol)
                return false;
            if (this.vendorName != other.vendorName)
                return false;
            if (this.logfilename != other.logfilename)
                return false;
            if (this.realTimeLogPlayBack != other.realTimeLogPlayBack)
                return false;
            if (this.LoopPlayback != other.LoopPlayback)
                return false;
            if (this.playbackChannel != other.playbackChannel)
                return false;
            if (this.cardnumber != other.cardnumber)
                return false;
            if (this.channelnumberoncard != other.channelnumberoncard)
                return false;
            if (this.synkmode != other.synkmode)
                return false;
            if (this.SerialNumber != other.SerialNumber)
                return false;
            // Reached only when all 29 fields match, including the two FD fields that
            // ProcessSaveElements may leave out.
            return true;
        }
    }
    #endregion

    #region Configurable Database
    /// <summary>
    /// Implements a database definition class.
    /// </summary>
    public class associate_database
    {
        #region Attributes

        /// <summary>
        /// _name and _fileName stay null until they are set or loaded; isSameAs treats two nulls as
        /// equal.
        /// </summary>
        private string _name;
        private string _fileName;
        private int _assignedchannel;
        #endregion
        #region Construction/Destruction

        /// <summary>
        /// Follows the same pattern as active_can_interface: it loads immediately and ignores a
        /// false result, so a wrongly named element yields an empty record.
        /// </summary>
        public associate_database(XmlElement myXmlElement)
        {
            ProcessLoadElements(myXmlElement);
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public associate_database()
        {

        }
        /// <summary>
        /// Destructor
        /// </summary>
        ~associate_database()
        {

        }
        #endregion
        public virtual void Dispose()
        {

        }
        #region Properties
        /// <summary>
        /// The path is stored without any checks; nothing in this class opens or tests the file.
        /// </summary>
        public string DatabaseFilePath
        {
            set
            {
                _fileName = value;
            }
            get
            {
                return _fileName;
            }
        }

        public string NAME
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public int ASSIGNEDCHANNEL
        {
            get
            {
                return _assignedchannel;
            }
            set
            {
                _assignedchannel = value;
            }
        }
        #endregion
        /// <summary>
        /// Stores the associate_database object information into an XML document element.
        /// </summary>
        /// <param name="myXmlElement">XML document which stores the information.</param>
        /// <param name="doc">XmlDocument</param>
        public Boolean ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            //Write all the local elements on the passed in XmlElement.
            //Add child elements to the myXmlElement.

            //Create a new element and add it to myXmlElement.
            XmlElement m_grXmlElement = doc.CreateElement("m_fileName");
            // The XML names (m_fileName, m_name, m_assignedchannel) differ from the property
            // names. Each must match its branch in ProcessLoadElements exactly, so both sides have
            // to change together.
            m_grXmlElement.InnerText = DatabaseFilePath;
            myXmlElement.AppendChild(m_grXmlElement);
            
            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("m_name");
            m_grXmlElement.InnerText = NAME;
            myXmlElement.AppendChild(m_grXmlElement);
            
            //Create a new element and add it to myXmlElement.
            m_grXmlElement = doc.CreateElement("m_assignedchannel");
            // Written with int.ToString and read back with Convert.ToInt32. Empty or non-numeric
            // text in a hand-edited file throws FormatException at load time.
            m_grXmlElement.InnerText = ASSIGNEDCHANNEL.ToString();
            myXmlElement.AppendChild(m_grXmlElement);


            // Always true; this method has no failure result.
            return true;
        }
        /// <summary>
        /// Load from an Xml element
        /// </summary>
        /// <param name="myXmlElement">Xml document to be read from</param>
        /// <returns> true if processed ok, other false </returns>
        public Boolean ProcessLoadElements(XmlElement myXmlElement)
        {
            //Load the local elements from the passed in XmlElement.
            if (myXmlElement.Name == "associateDatabase")
            {
                // Children may come in any order. Unknown names are skipped, and a repeated m_name
                // or m_fileName keeps the last value.
                foreach (XmlElement tmpXmlElement in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    if (tmpXmlElement.Name == "m_name")
                        NAME = tmpXmlElement.InnerText;
                    else if (tmpXmlElement.Name == "m_fileName")
                        DatabaseFilePath = tmpXmlElement.InnerText;
                    else if (tmpXmlElement.Name == "m_assignedchannel")
                        ASSIGNEDCHANNEL = Convert.ToInt32(tmpXmlElement.InnerText);

                }

                // true as soon as the name matched, even if the element had no recognised
                // children.
                return true;
            }

            return false;
        }
        /// <summary>
        /// Compare this to another instance of associate_database
        /// </summary>
        /// <param name="other">Other instance of associate_database</param>
        /// <returns>true if equal, otherwise false</returns>
        public Boolean isSameAs(associate_database other)
        {
            // All three fields must match. Strings compare ordinally and case-sensitively, so file
            // paths that differ only in letter case count as different, and a null other throws
            // NullReferenceException.
            if (this._name != other._name)
                return false;
            if (this._fileName != other._fileName)
                return false;
            if (this._assignedchannel != other._assignedchannel)
                return false;
            return true;
        }
    }
    #endregion
}
