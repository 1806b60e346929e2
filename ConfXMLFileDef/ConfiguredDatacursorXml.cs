/*
 * Holds one data cursor's settings and moves them to and from a datacursor XML element. The
 * XmlElement constructor reads child elements by name into the properties, and ProcessSaveElements
 * appends them back as children of an element the caller supplies. Equals compares all six values.
 * Which children get written depends on DatacursorViewstate, so a cursor whose view state is not
 * "Single" reloads its two positions and its style at their defaults.
 */
using System.Linq;
using System.Xml;

namespace ConfXMLFileDef
{
	public class ConfiguredDatacursorXml
	{
	
		public string DatacursorName { get; set; }
		
		public string DatacursorViewstate { get; set; }
		
		public double DatacursorSingleViewPosition1 { get; set; } = 0.5;

		public double DatacursorSingleViewPosition2 { get; set; }

		public int DatacursorSingleViewStyle { get; set; }

		public bool DatacursorVisible { get; set; } = true;
		
		public ConfiguredDatacursorXml()
		{
		}

		/// <summary>
		/// An element not named "datacursor" leaves every property at its initializer value.
		/// Children are matched by exact name: unknown ones are skipped, and a repeated name
		/// overwrites the earlier value.
		/// </summary>
		public ConfiguredDatacursorXml(XmlElement xmlElement)
		{
            if (xmlElement.Name != "datacursor")
                return;

            foreach (XmlElement childNode in xmlElement.ChildNodes.OfType<XmlElement>())
            {
                if (childNode.Name == "DatacursorName")
                    this.DatacursorName = childNode.InnerText;

                if (childNode.Name == "DatacursorViewstate")
                    this.DatacursorViewstate = childNode.InnerText;

                if (childNode.Name == "DatacursorSingleViewPosition1")
                    this.DatacursorSingleViewPosition1 = double.Parse(childNode.InnerText);

                if (childNode.Name == "DatacursorSingleViewPosition2")
                    this.DatacursorSingleViewPosition2 = double.Parse(childNode.InnerText);

                if (childNode.Name == "DatacursorSingleViewStyle")
                    this.DatacursorSingleViewStyle = int.Parse(childNode.InnerText);

                // bool.Parse accepts "true" or "false" in any letter case and throws on anything
                // else.
                if (childNode.Name == "DatacursorVisible")
					this.DatacursorVisible = bool.Parse(childNode.InnerText);
			}
		}

		public bool ProcessSaveElements(XmlElement xmlElement, XmlDocument xmlDocument, string tabType)
		{
			this.AppendChildXmlElement(xmlElement, xmlDocument, "DatacursorName", this.DatacursorName.ToString());
			this.AppendChildXmlElement(xmlElement, xmlDocument, "DatacursorViewstate", this.DatacursorViewstate.ToString());
			
			// Only the "Single" view state writes the positions and style. For any other state
			// they are left out, so a reload brings back 0.5, 0 and 0 instead of the values the
			// object held.
			if (this.DatacursorViewstate == "Single")
			{
				this.AppendChildXmlElement(xmlElement, xmlDocument, "DatacursorSingleViewPosition1", this.DatacursorSingleViewPosition1.ToString());
				this.AppendChildXmlElement(xmlElement, xmlDocument, "DatacursorSingleViewPosition2", this.DatacursorSingleViewPosition2.ToString());
				this.AppendChildXmlElement(xmlElement, xmlDocument, "DatacursorSingleViewStyle", this.DatacursorSingleViewStyle.ToString());
				this.AppendChildXmlElement(xmlElement, xmlDocument, "DatacursorVisible", this.DatacursorVisible? "true":"false");
			}
			else
			{
				this.AppendChildXmlElement(xmlElement, xmlDocument, "DatacursorVisible", this.DatacursorVisible ? "true" : "false");
			}

			return true;
		}

		private void AppendChildXmlElement(XmlElement parentXmlElement, XmlDocument xmlDocument, string name, string innerText)
		{
			XmlElement xmlElement = xmlDocument.CreateElement(name);
			
			xmlElement.InnerText = innerText;
			parentXmlElement.AppendChild(xmlElement);
		}

		/// <summary>
		/// This is an overload, not an override of Object.Equals, so it runs only where the
		/// argument's static type is ConfiguredDatacursorXml. The doubles are compared exactly.
		/// </summary>
		public bool Equals(ConfiguredDatacursorXml other)
		{
			if (this.DatacursorName != other.DatacursorName)
				return false;

			if (this.DatacursorViewstate != other.DatacursorViewstate)
				return false;

			if (this.DatacursorSingleViewPosition1 != other.DatacursorSingleViewPosition1)
				return false;

			if (this.DatacursorSingleViewPosition2 != other.DatacursorSingleViewPosition2)
				return false;

			if (this.DatacursorSingleViewStyle != other.DatacursorSingleViewStyle)
				return false;

			if (this.DatacursorVisible != other.DatacursorVisible)
				return false;

			return true;

		}//Equals
		
	}
}
