/*
 * Holds five version and edit-date strings for a configuration file, writes them as child elements
 * under a caller-given element, and reads them back by element name. ProcessSaveElements uses the
 * same child names that ProcessLoadElements matches, so a saved block round-trips once its parent
 * is named "xmlInformation". isSameAs compares the stored values of two instances.
 */
#region Using directives

using System.IO.Ports;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using ConfXMLFileDef;


#endregion

namespace ConfXMLFileDef
{
		public class xmlInfo
		{
        	
			public string m_cantracepcversion ;
			public string m_configfileversion ;
			public string m_xmlrevision ;
			public string m_cantracewmversion;
			public string m_lastdayedited;
			
			/// <summary>
			/// Only the two version fields start at "0"; the revision, WM version and last-edited
			/// fields stay null until they are set or loaded.
			/// </summary>
			public xmlInfo()
			{
				this.CANTRACEPCVERSION = "0" ;
				this.CONFIGFILEVERSION = "0" ;
				
			}
			~xmlInfo()
			{
	
			}
			
			public virtual void Dispose()
			{
	
				
			}
			
			
		public string CANTRACEPCVERSION
		{
			get
			{
				return m_cantracepcversion ;
			}
			set
			{
				m_cantracepcversion = value ;
			}
		}
		public string CONFIGFILEVERSION
		{
			get
			{
				return m_configfileversion ;
			}
			set
			{
				m_configfileversion = value ;
			}
		}
		
		
		
		public string CANTRACEWMVERSION
		{
			get
			{
				return m_cantracewmversion ;
			}
			set
			{
				m_cantracewmversion = value ;
			}
		}
		
		public string LASTDAYEDITED
		{
			get
			{
				return m_lastdayedited ;
			}
			set
			{
				m_lastdayedited = value ;
			}
		}
		
		public string XMLREVISION
		{
			get
			{
				return m_xmlrevision ;
			}
			set
			{
				m_xmlrevision = value ;
			}
		}
		
		/// <summary>
		/// Children must be created through doc, the document that owns myXmlElement, because
		/// XmlNode.AppendChild throws for a node created by another document. The write order is
		/// fixed, but loading matches by name, so order does not matter on read.
		/// </summary>
		public bool ProcessSaveElements(XmlElement myXmlElement , XmlDocument doc)
		{
			
			
			//Save identification for the parser purposes
			XmlElement ElementVersionNumber = doc.CreateElement("m_xmlrevision");
			ElementVersionNumber.InnerText = this.XMLREVISION ;
			myXmlElement.AppendChild(ElementVersionNumber);
			
			ElementVersionNumber = doc.CreateElement("m_cantracepcversion");
			ElementVersionNumber.InnerText = this.CANTRACEPCVERSION ;
			myXmlElement.AppendChild(ElementVersionNumber);
	
			ElementVersionNumber = doc.CreateElement("m_configfileversion");
			ElementVersionNumber.InnerText = this.CONFIGFILEVERSION ;
			myXmlElement.AppendChild(ElementVersionNumber);
			
			ElementVersionNumber = doc.CreateElement("m_cantracewmversion");
			ElementVersionNumber.InnerText = this.CANTRACEWMVERSION ;
			myXmlElement.AppendChild(ElementVersionNumber);
			
			ElementVersionNumber = doc.CreateElement("m_lastdayedited");
			ElementVersionNumber.InnerText = this.LASTDAYEDITED ;
			myXmlElement.AppendChild(ElementVersionNumber);
				
			// The result is true on every path that returns.
			return true ;
			
		}
		
		public bool ProcessLoadElements(XmlElement myXmlElement)
		{
			// Any other element name returns false and leaves every field untouched; children with
			// unknown names are skipped, and absent ones keep their prior values.
			if (myXmlElement.Name == "xmlInformation")
			{
				// Only element children are read; a comment or text node is passed over.
				foreach (XmlElement el in myXmlElement.ChildNodes.OfType<XmlElement>() )
					if (el.Name == "m_cantracepcversion" )
					{
						this.CANTRACEPCVERSION = el.InnerText;
					}
					else if (el.Name == "m_configfileversion" )
					{
						this.CONFIGFILEVERSION = el.InnerText;
					}
					else if (el.Name == "m_xmlrevision" )
					{
						this.XMLREVISION = el.InnerText;
					}
					else if (el.Name == "m_cantracewmversion" )
					{
						this.CANTRACEWMVERSION = el.InnerText;
					}
					else if (el.Name == "m_lastdayedited" )
					{
						this.LASTDAYEDITED = el.InnerText;
					}
					
					
				return true;
				
			}
			return false ;
		}
	
		/// <summary>
		/// Compares four fields by string value but leaves out m_lastdayedited, so instances that
		/// differ only in edit date count as the same; other must not be null.
		/// </summary>
		public bool isSameAs(xmlInfo other)
		{
			
			if (this.m_cantracepcversion != other.m_cantracepcversion)
				return false;
				
			if (this.m_cantracewmversion != other.m_cantracewmversion)
				return false;
			
			if (this.m_configfileversion != other.m_configfileversion)
				return false;
				
			if (this.m_xmlrevision != other.m_xmlrevision)
				return false;
			
			return true;
		
		
		}
		
		}
		
		public enum SignalPlotStyle
		{
			Line = 0,
			Points = 1,
			LinePoints = 2,
		}
	}
