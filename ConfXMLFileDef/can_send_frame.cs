/*
 * Represents one CAN frame to transmit, together with its send settings, and converts it to and
 * from XML. ProcessLoadElements fills the fields from the children of a "cansendframe" element and
 * hands payload children to the Data object held in _data. ProcessSaveElements writes the same
 * fields as children of an element the caller creates, with the payload nested under a "data"
 * child. isSameAs compares every field and the payload. Both constructors create _data first,
 * since loading and saving call into it.
 */
using System;
using System.Linq;
using System.Xml;



namespace ConfXMLFileDef
{
    public class can_send_frame
    {
        /// <summary>
        /// ChannelNumber, Channel and uiChannel are three separate values. They are stored under
        /// the element names channelnumber, channel and uichannel and are never derived from one
        /// another.
        /// </summary>
        private Int32 _channelnumber;
        private UInt32 _id_32bit;
        private byte _dlc;

        /// <summary>
        /// Set by both constructors and dereferenced by load, save and isSameAs.
        /// </summary>
        public Data _data;

        private bool _isextended;
        private bool _isRtr;
        private bool _isFdf;
        private bool _isBrs;

        private bool _isCyclic;
        private Int32 _burst;
        private Int32 _intervall;

        private Int32 _channel;

        private String _txrx;
        private UInt32 _uichannel;
        private UInt32 _uiflags;

        /// <summary>
        /// A frame built by either constructor carries the text "String" as its comment until a
        /// comment child is loaded or Comment is set.
        /// </summary>
        private String _comment = "String";

        /// <summary>
        /// The return value of ProcessLoadElements is dropped here. An element with another name
        /// therefore yields a frame with default fields and a freshly constructed Data, rather than
        /// an error.
        /// </summary>
        public can_send_frame(System.Xml.XmlElement myXmlElement)
        {
            _data = new Data();
            ProcessLoadElements(myXmlElement);
        }//can_send_frame

        public can_send_frame()
        {
            _data = new Data();
          
        }//can_send_Frame

        ~can_send_frame()
        {
        }//~can_send_Frame


        public Int32 ChannelNumber
        {
            set
            {
                _channelnumber = value;
            }
            get
            {
                return _channelnumber;
            }
        }

        public bool isCyclic
        {
            set
            {
                _isCyclic = value;
            }
            get
            {
                return _isCyclic;
            }
        }

        public Int32 Burst
        {
            set
            {
                _burst = value;
            }
            get
            {
                return _burst;
            }
        }

        public Int32 Intervall
        {
            set
            {
                _intervall = value;
            }
            get
            {
                return _intervall;
            }
        }

        public UInt32 Id_32bit
        {
            set
            {
                _id_32bit = value;
            }
            get
            {
                return _id_32bit;
            }
        }
        
        public byte DLC
        {
            set
            {
                _dlc = value;
            }
            get
            {
                return _dlc;
            }
        }
        public bool Extended
        {
            set
            {
                _isextended = value;
            }
            get
            {
                return _isextended;
            }
        }
        public bool RTR
        {
            set
            {
                _isRtr = value;
            }
            get
            {
                return _isRtr;
            }
        }
        public bool FDF
        {
            set
            {
                _isFdf = value;
            }
            get
            {
                return _isFdf;
            }
        }
        public bool BRS
        {
            set
            {
                _isBrs = value;
            }
            get
            {
                return _isBrs;
            }
        }

        public String Comment
        {
            set
            {
                _comment = value;
            }
            get
            {
                return _comment;
            }
        }

        public Int32 Channel
        {
            set
            {
                _channel = value;
            }
            get
            {
                return _channel;
            }
        }

        public String TXRX
        {
            set
            {
                _txrx = value;
            }
            get
            {
                return _txrx;
            }
        }

        public UInt32 uiChannel
        {
            set
            {
                _uichannel = value;
            }
            get
            {
                return _uichannel;
            }
        }

        public UInt32 uiFlags
        {
            set
            {
                _uiflags = value;
            }
            get
            {
                return _uiflags;
            }
        }

        /// <summary>
        /// Appends children in a fixed order to the element passed in; the caller must create that
        /// element and, for the result to load again, name it "cansendframe". Numbers are written
        /// with ToString, so id 0x123 is saved as the decimal text "291". Returns true whenever no
        /// exception is thrown.
        /// </summary>
        public Boolean ProcessSaveElements(System.Xml.XmlElement myXmlElement, System.Xml.XmlDocument doc)
        {
           
            XmlElement el_channelnumber = doc.CreateElement("channelnumber");
            el_channelnumber.InnerText = this.ChannelNumber.ToString();
            myXmlElement.AppendChild(el_channelnumber);

            XmlElement el_id = doc.CreateElement("id");
            el_id.InnerText = this.Id_32bit.ToString();
            myXmlElement.AppendChild(el_id);

            XmlElement el_dlc = doc.CreateElement("dlc");
            el_dlc.InnerText = this.DLC.ToString();
            myXmlElement.AppendChild(el_dlc);

            // The payload is written by Data into its own "data" child. On load, children that
            // fail the first three name tests are offered to Data, so both sides depend on the
            // element names Data handles.
            XmlElement el_data = doc.CreateElement("data");
            _data.ProcessSaveElements(el_data, doc);
            myXmlElement.AppendChild(el_data);

            XmlElement el_extended = doc.CreateElement("extended");
            if (this.Extended == true)
            {
                el_extended.InnerText = "true";
            }
            else
            {
                el_extended.InnerText = "false";
            }
            myXmlElement.AppendChild(el_extended);

            XmlElement el_rtr = doc.CreateElement("rtr");
            if (_isRtr == true)
            {
                el_rtr.InnerText = "true";
            }
            else
            {
                el_rtr.InnerText = "false";
            }
            myXmlElement.AppendChild(el_rtr);

            XmlElement el_fdf = doc.CreateElement("fdf");
            if (_isFdf == true)
            {
                el_fdf.InnerText = "true";

                // brs is written only when FDF is true, and it is appended before the fdf element.
                // A frame with FDF false and BRS true therefore reloads with BRS false, and
                // isSameAs then reports it as different from the frame that was saved.
                XmlElement el_brs = doc.CreateElement("brs");
                if (_isBrs == true)
                {
                    el_brs.InnerText = "true";
                }
                else 
                {
                    el_brs.InnerText = "false";
                }
                myXmlElement.AppendChild(el_brs);
            }
            else
            {
                el_fdf.InnerText = "false";
            }
            myXmlElement.AppendChild(el_fdf);

            XmlElement el_cyclic = doc.CreateElement("cyclic");
            if (this.isCyclic == true)
            {
                el_cyclic.InnerText = "true";
            }
            else
            {
                el_cyclic.InnerText = "false";
            }
            myXmlElement.AppendChild(el_cyclic);

            XmlElement el_burst = doc.CreateElement("burst");
            el_burst.InnerText = this.Burst.ToString();
            myXmlElement.AppendChild(el_burst);

            XmlElement el_intervall = doc.CreateElement("intervall");
            el_intervall.InnerText = this.Intervall.ToString();
            myXmlElement.AppendChild(el_intervall);

            // Comment and TXRX are stored as raw text. InnerText escapes characters such as < and
            // & on output, and loading reads them back unescaped.
            XmlElement el_comment = doc.CreateElement("comment");
            el_comment.InnerText = this.Comment;
            myXmlElement.AppendChild(el_comment);

            XmlElement el_channel = doc.CreateElement("channel");
            el_channel.InnerText = this.Channel.ToString();
            myXmlElement.AppendChild(el_channel);

            XmlElement el_txrx = doc.CreateElement("txrx");
            el_txrx.InnerText = this.TXRX;
            myXmlElement.AppendChild(el_txrx);

            XmlElement el_uichannel = doc.CreateElement("uichannel");
            el_uichannel.InnerText = this.uiChannel.ToString();
            myXmlElement.AppendChild(el_uichannel);

            XmlElement el_uiflags = doc.CreateElement("uiflags");
            el_uiflags.InnerText = this.uiFlags.ToString();
            myXmlElement.AppendChild(el_uiflags);
            return true;
        }



        /// <summary>
        /// Returns false and changes nothing when the element is not named "cansendframe". Fields
        /// are not reset first, so a child that is absent keeps the value already in the frame, and
        /// when a name appears twice the last one read wins. Names are compared case-sensitively.
        /// </summary>
        public Boolean ProcessLoadElements(System.Xml.XmlElement myXmlElement)
        {
           
            if(myXmlElement.Name == "cansendframe")
            {
                // Only element children are read. A comment or text node directly under the
                // frame element is passed over.
                foreach (System.Xml.XmlElement elem in myXmlElement.ChildNodes.OfType<System.Xml.XmlElement>())
                {
                   // Each child runs through one else-if chain. After the channelnumber, id and
                   // dlc tests, the child is offered to _data.ProcessLoadElements. A true result
                   // counts as handled and skips every later test, so a name that Data also
                   // accepted would never reach the extended through uiflags branches. Children
                   // that no branch accepts are ignored.
                   if (elem.Name == "channelnumber")
                        {
                            // Convert.ToInt32 throws FormatException for empty or non-numeric text
                            // and OverflowException outside the Int32 range. The same holds for
                            // the other numeric children, each within its own range.
                            this.ChannelNumber = Convert.ToInt32(elem.InnerText);
                        }
                   else if (elem.Name == "id")
                        {
                            this.Id_32bit = Convert.ToUInt32(elem.InnerText);
                        }
                    else if (elem.Name == "dlc")
                        {
                            // DLC is a byte, so text above 255 or below 0 throws OverflowException
                            // rather than being clipped.
                            this.DLC = Convert.ToByte(elem.InnerText);
                        }
                   else if (_data.ProcessLoadElements(elem))
                   {
                   }
                   else if (elem.Name == "extended")
                   {
                       // Case is ignored, so "TRUE" and "True" give true. Any other text,
                       // including empty, gives false instead of an error. The rtr, fdf, brs and
                       // cyclic branches follow the same rule.
                       if (elem.InnerText.ToLower() == "true")
                        {
                            this.Extended = true;
                        }
                        else
                        {
                            this.Extended = false;
                        }
                   }
                   else if (elem.Name == "rtr")
                   {
                       if (elem.InnerText.ToLower() == "true")
                        {
                            this.RTR = true;
                        }
                        else
                        {
                            this.RTR = false;
                        }
                   }
                   else if (elem.Name == "fdf")
                   {
                        if (elem.InnerText.ToLower() == "true")
                        {
                            this.FDF = true;
                        }
                        else
                        {
                            this.FDF = false;
                        }
                   }
                   else if (elem.Name == "brs")
                   {
                        if (elem.InnerText.ToLower() == "true")
                        {
                            this.BRS = true;
                        }
                        else
                        {
                            this.BRS = false;
                        }
                   }
                   else if (elem.Name == "cyclic")
                   {
                       if (elem.InnerText.ToLower() == "true")
                        {
                            this.isCyclic = true;
                        }
                        else
                        {
                            this.isCyclic = false;
                        }
                   }
                  else if (elem.Name == "burst")
                  {
                        this.Burst = Convert.ToInt32(elem.InnerText);
                  }
                  else if (elem.Name == "intervall")
                  {
                        this.Intervall = Convert.ToInt32(elem.InnerText);
                  }
                  else if (elem.Name == "comment")
                  {
                        this.Comment = elem.InnerText;
                  }
                  else if (elem.Name == "channel")
                  {
                        this.Channel = Convert.ToInt32(elem.InnerText);
                  }
                  else if (elem.Name == "txrx")
                  {
                     this.TXRX = elem.InnerText;
                  }
                  else if (elem.Name == "uichannel")
                  {
                        // Convert.ToUInt32 rejects negative text such as "-1" with
                        // OverflowException.
                        this.uiChannel = Convert.ToUInt32(elem.InnerText);
                  }
                   else if (elem.Name == "uiflags")
                   {
                        this.uiFlags = Convert.ToUInt32(elem.InnerText);
                   }
                }
                return true;
            }
            else
            {
                return false;
            } 
           
        }//End of function ProcessLoadElements
        /// <summary>
        /// Compares every field, including BRS when FDF is false and the comment text by ordinal
        /// string equality, and delegates the payload to Data.isSameAs. The first mismatch returns
        /// false.
        /// </summary>
        public bool isSameAs(can_send_frame other)
        {
            if (_channelnumber != other._channelnumber)
                return false;

            if (_id_32bit != other._id_32bit)
                return false;

            if (_dlc != other._dlc)
                return false;

            if (!_data.isSameAs(other._data))
                return false;           
           
            if (_isextended != other._isextended)
                return false;

            if (_isRtr != other._isRtr)
                return false;

            if (_isFdf != other._isFdf)
                return false;

            if (_isBrs != other._isBrs)
                return false;

            if (_isCyclic != other._isCyclic)
                return false;

            if (_burst != other._burst)
                return false;

            if (_intervall != other._intervall)
                return false;

            if (_comment != other._comment)
                return false;

            if (_channel != other._channel)
                return false;

            if (_txrx != other._txrx)
                return false;

            if (_uichannel != other._uichannel)
                return false;

            if (_uiflags != other._uiflags)
                return false;
                       

            return true;

        }//isSameAs
  

    }
}
