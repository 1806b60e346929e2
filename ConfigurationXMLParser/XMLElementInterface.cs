#region Using directives

using System.IO.Ports;
using System.Xml;
using System.Xml.Schema;
using ConfXMLFileDef;

#endregion

namespace ConfigurationXMLParser
{
	/// <summary>
	/// Implementers return whether they recognised the element and read their values from it.
	/// </summary>
	public interface XMLElementInterface
	{
		// When callled this function will look at the XML element and get its properties.
		bool ProcessLoadElements(XmlElement myXmlElement) ;
	}
}
