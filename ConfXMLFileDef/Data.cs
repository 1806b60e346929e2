/*
 * Holds eight payload bytes and moves them to and from XML. ProcessSaveElements writes them as
 * decimal text under a parent element that the caller creates, and ProcessLoadElements reads them
 * back from an element named "data". can_send_frame builds that "data" wrapper when saving and
 * offers each child to ProcessLoadElements when loading. The DATA_n properties and the data_n
 * fields reach the same storage, so isSameAs and MakeCopyTo use the fields directly, while load
 * and save go through the properties with the same effect.
 */
using System;
using System.Linq;
using System.Xml;

namespace ConfXMLFileDef
{
    /// <summary>
    /// Eight payload bytes of a frame, held in public fields and also exposed as properties.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// All eight bytes start at zero. can_send_frame creates its payload through this
        /// constructor before it loads any XML.
        /// </summary>
        public Data()
        {
        }


        ~Data()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Each of DATA_0 to DATA_7 only reads and writes its matching public field, with no
        /// checks, so setting the property or the field has the same effect.
        /// </summary>
        public byte DATA_0
        {
            set
            {
                this.data_0 = value;
            }
            get
            {
                return this.data_0;
            }
        }

        public byte DATA_1
        {
            set
            {
                this.data_1 = value;
            }
            get
            {
                return this.data_1;
            }
        }

        public byte DATA_2
        {
            set
            {
                this.data_2 = value;
            }
            get
            {
                return this.data_2;
            }
        }

        public byte DATA_3
        {
            set
            {
                this.data_3 = value;
            }
            get
            {
                return this.data_3;
            }
        }

        public byte DATA_4
        {
            set
            {
                this.data_4 = value;
            }
            get
            {
                return this.data_4;
            }
        }

        public byte DATA_5
        {
            set
            {
                this.data_5 = value;
            }
            get
            {
                return this.data_5;
            }
        }

        public byte DATA_6
        {
            set
            {
                this.data_6 = value;
            }
            get
            {
                return this.data_6;
            }
        }

        public byte DATA_7
        {
            set
            {
                this.data_7 = value;
            }
            get
            {
                return this.data_7;
            }
        }

      
        /// <summary>
        /// Writes all eight bytes as decimal text in "data_0" to "data_7". The caller names the
        /// parent element.
        /// </summary>
        public bool ProcessSaveElements(System.Xml.XmlElement myXmlElement, System.Xml.XmlDocument doc)
        {
            
            // A byte is written as plain decimal digits, for example 31 as "31", never in hex.
            // This is the form that Convert.ToByte reads back on load.
            XmlElement el_data_0 = doc.CreateElement("data_0");
            el_data_0.InnerText = this.DATA_0.ToString();
            myXmlElement.AppendChild(el_data_0);

            XmlElement el_data_1 = doc.CreateElement("data_1");
            el_data_1.InnerText = this.DATA_1.ToString();
            myXmlElement.AppendChild(el_data_1);

            XmlElement el_data_2 = doc.CreateElement("data_2");
            el_data_2.InnerText = this.DATA_2.ToString();
            myXmlElement.AppendChild(el_data_2);

            XmlElement el_data_3 = doc.CreateElement("data_3");
            el_data_3.InnerText = this.DATA_3.ToString();
            myXmlElement.AppendChild(el_data_3);

            XmlElement el_data_4 = doc.CreateElement("data_4");
            el_data_4.InnerText = this.DATA_4.ToString();
            myXmlElement.AppendChild(el_data_4);

            XmlElement el_data_5 = doc.CreateElement("data_5");
            el_data_5.InnerText = this.DATA_5.ToString();
            myXmlElement.AppendChild(el_data_5);

            XmlElement el_data_6 = doc.CreateElement("data_6");
            el_data_6.InnerText = this.DATA_6.ToString();
            myXmlElement.AppendChild(el_data_6);

            XmlElement el_data_7 = doc.CreateElement("data_7");
            el_data_7.InnerText = this.DATA_7.ToString();
            myXmlElement.AppendChild(el_data_7);
           
            return true;

        }//End of function ProcessSaveElements



        /// <summary>
        /// Returns false only when the element name is not "data". can_send_frame relies on this to
        /// tell whether a child belonged to the payload. Missing bytes keep their old values. Text
        /// outside 0 to 255 throws OverflowException.
        /// </summary>
        public bool ProcessLoadElements(System.Xml.XmlElement myXmlElement)
        {

            // The name match is case-sensitive, so an element named "Data" is rejected.
            // can_send_frame then goes on to test the same child against its remaining names.
            if (myXmlElement.Name == "data")
            {              
                // Only element children are read, so a comment node inside "data" is passed over.
                foreach (System.Xml.XmlElement elem in myXmlElement.ChildNodes.OfType<System.Xml.XmlElement>())
                {
                    // The else-if chain ignores unknown names such as "data_8". If the same name
                    // appears twice, the later value wins.
                    if (elem.Name == "data_0")
                    {
                        // Empty text throws FormatException. Surrounding whitespace such as " 12 "
                        // still parses. If one byte throws, the bytes already assigned earlier in
                        // the loop keep their new values.
                        this.DATA_0 = Convert.ToByte(elem.InnerText);
                    }
                    else if (elem.Name == "data_1")
                    {
                        this.DATA_1 = Convert.ToByte(elem.InnerText);
                    }
                    else if (elem.Name == "data_2")
                    {
                        this.DATA_2 = Convert.ToByte(elem.InnerText);
                    }
                    else if (elem.Name == "data_3")
                    {
                        this.DATA_3 = Convert.ToByte(elem.InnerText);
                    }
                    else if (elem.Name == "data_4")
                    {
                        this.DATA_4 = Convert.ToByte(elem.InnerText);
                    }
                    else if (elem.Name == "data_5")
                    {
                        this.DATA_5 = Convert.ToByte(elem.InnerText);
                    }
                    else if (elem.Name == "data_6")
                    {
                        this.DATA_6 = Convert.ToByte(elem.InnerText);
                    }
                    else if (elem.Name == "data_7")
                    {
                        this.DATA_7 = Convert.ToByte(elem.InnerText);
                    }
                }
            }
            else
            {
                // Nothing is read here, so every byte keeps its current value.
                return false;
            } 

            return true;
        }//End of function ProcessLoadElements


        /// <summary>
        /// Byte-by-byte comparison. other must not be null.
        /// </summary>
        public bool isSameAs( Data other)
        {
            // The fields are read directly. A null other throws NullReferenceException at this
            // first access, before any comparison.
            if (this.data_0 != other.data_0)
                return false;

            if (this.data_1 != other.data_1)
                return false;

            if (this.data_2 != other.data_2)
                return false;

            if (this.data_3 != other.data_3)
                return false;

            if (this.data_4 != other.data_4)
                return false;

            if (this.data_5 != other.data_5)
                return false;

            if (this.data_6 != other.data_6)
                return false;

            if (this.data_7 != other.data_7)
                return false;


            return true;

        }//isSameAs

             
        /// <summary>
        /// Copies all eight bytes into an existing instance. Returns false, copying nothing, when
        /// copy is null.
        /// </summary>
        public bool MakeCopyTo(Data copy)
        {
                         
            // The caller must supply the target instance, because this method never creates one.
            if (copy == null)
                return false;

            // The bytes are written into the existing object, so any other reference to copy sees
            // the new payload. The source is left unchanged.
            copy.data_0 = this.data_0;
            copy.data_1 = this.data_1;
            copy.data_2 = this.data_2;
            copy.data_3 = this.data_3;
            copy.data_4 = this.data_4;
            copy.data_5 = this.data_5;
            copy.data_6 = this.data_6;
            copy.data_7 = this.data_7;
   
            return true;
        }//MakeCopyTo

        /// <summary>
        /// These public fields are the real storage behind DATA_0 to DATA_7. Code that writes them
        /// directly bypasses the properties, but the result is the same.
        /// </summary>
        public byte data_0;
        public byte data_1;
        public byte data_2;
        public byte data_3;
        public byte data_4;
        public byte data_5;
        public byte data_6;
        public byte data_7;     

    }
}
