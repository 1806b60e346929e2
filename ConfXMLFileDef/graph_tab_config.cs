/*
 * Holds the layout settings of a graph tab plus its signals and data cursors, and converts them to
 * and from a "graphTabConfig" XML element. Saving writes the five scalar values first, then one
 * signalsInUse child per ConfiguredSignalXml and one datacursor child per ConfiguredDatacursorXml.
 * Loading reads children by name and builds those objects from their elements. The upper-case
 * properties are plain wrappers over the public fields, so code may use either, and isSameAs
 * compares the fields and then both lists in order.
 */
using System;
using System.Linq;
using System.Collections;

using System.Xml;


namespace ConfXMLFileDef
{
	public class graph_tab_config
	{
		public graph_tab_config()
		{
			GraphSignalsInUseList = new ArrayList();
			GraphDatacursorList = new ArrayList();
		}//graph_tab_config()

		~graph_tab_config()
		{
		}//~graph_tab_config()

		public virtual void Dispose()
		{
		}//dispose

      	
		public int VIEWSTATE
		{
			set
			{
				this.ViewState = value;
			}
			get
			{
				return this.ViewState;
			}
		}

		public bool COLLAPSEDSTATE
		{
			set
			{
				this.Collapsedstate = value;
			}
			get
			{
				return this.Collapsedstate;
			}
		}

		public int LEGENDWIDTH
		{
			set
			{
				this.Legendwidth = value;
			}
			get
			{
				return this.Legendwidth;
			}
		}

		public int LEGENDNAMECOLUMNWIDTH
		{
			set
			{
				this.LegendNameColumnWidth = value;
			}
			get
			{
				return this.LegendNameColumnWidth;
			}
		}

		public int TARGET_MULTIVIEW_SCROLLSIZE
		{
			set
			{
				this.TargetMultiViewScrollSize = value;
			}
			get
			{
				return this.TargetMultiViewScrollSize;
			}
		}

		public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
		{
			XmlElement el_viewState = doc.CreateElement("ViewState");
			el_viewState.InnerText = this.VIEWSTATE.ToString();
			myXmlElement.AppendChild(el_viewState);


			XmlElement el_collapsedstate = doc.CreateElement("CollapsedState");
			if (this.COLLAPSEDSTATE == true)
			{
				el_collapsedstate.InnerText = "true";
			}
			else
			{
				el_collapsedstate.InnerText = "false";
			}
			myXmlElement.AppendChild(el_collapsedstate);

			XmlElement el_legendwidth = doc.CreateElement("LegendWidth");
			el_legendwidth.InnerText = this.LEGENDWIDTH.ToString();
			myXmlElement.AppendChild(el_legendwidth);

			XmlElement el_legendNameColumnWidth = doc.CreateElement("LegendNameColumnWidth");
			el_legendNameColumnWidth.InnerText = this.LEGENDNAMECOLUMNWIDTH.ToString();
			myXmlElement.AppendChild(el_legendNameColumnWidth);

			
			XmlElement el_targetMultiViewScrollSize = doc.CreateElement("TargetMultiViewScrollSize");
			el_targetMultiViewScrollSize.InnerText = this.TARGET_MULTIVIEW_SCROLLSIZE.ToString();
			myXmlElement.AppendChild(el_targetMultiViewScrollSize);


			// The lists are untyped ArrayLists, and the foreach casts each item. An object of any
			// other type in GraphSignalsInUseList or GraphDatacursorList throws
			// InvalidCastException here and in isSameAs.
			foreach (ConfiguredSignalXml configuredSignal in this.GraphSignalsInUseList)
			{
				XmlElement signalsInUse = doc.CreateElement("signalsInUse");
				configuredSignal.ProcessSaveElements(signalsInUse, doc, "Graph");
				myXmlElement.AppendChild(signalsInUse);
			}

			foreach (ConfiguredDatacursorXml configuredDatacursor in this.GraphDatacursorList)
			{
				XmlElement signalsInUse = doc.CreateElement("datacursor");
				configuredDatacursor.ProcessSaveElements(signalsInUse, doc,"Graph");
				myXmlElement.AppendChild(signalsInUse);
			}

			return true;
		}//ProcessSaveElements


		public bool ProcessLoadElements(System.Xml.XmlElement myXmlElement)
		{

			// Returns false and leaves everything unchanged for any other element name. With the
			// right name it returns true even if no child is recognized. Scalars that are absent
			// keep their current values, and signal and cursor entries are appended to the
			// existing lists, so loading twice into one object doubles the list contents.
			if (myXmlElement.Name == "graphTabConfig")
			{

				foreach (System.Xml.XmlElement elem in myXmlElement.ChildNodes.OfType<System.Xml.XmlElement>())
				{
					if (elem.Name == "ViewState")
					{
						this.VIEWSTATE = Convert.ToInt32(elem.InnerText);
					}
					else if (elem.Name == "CollapsedState")
					{
						// Only "true" in any letter case sets the collapsed state. Any other text,
						// even empty, clears it.
						if (elem.InnerText.ToLower() == "true")
						{
							this.COLLAPSEDSTATE = true;
						}
						else
						{
							this.COLLAPSEDSTATE = false;
						}
					}
					else if (elem.Name == "LegendWidth")
					{
						this.LEGENDWIDTH = Convert.ToInt32(elem.InnerText);
					}
					else if (elem.Name == "LegendNameColumnWidth")
					{
						this.LEGENDNAMECOLUMNWIDTH = Convert.ToInt32(elem.InnerText);
					}
					else if (elem.Name == "TargetMultiViewScrollSize")
					{
						this.TARGET_MULTIVIEW_SCROLLSIZE = Convert.ToInt32(elem.InnerText);
					}
					else if (elem.Name == "signalsInUse")
					{
						GraphSignalsInUseList.Add(new ConfiguredSignalXml(elem));
					}
					else if (elem.Name == "datacursor")
					{
						// The child is named "datacursor", which is exactly the name the
						// ConfiguredDatacursorXml constructor requires before it reads anything.
						GraphDatacursorList.Add(new ConfiguredDatacursorXml(elem));
					}
				}
			}
			else
			{
				return false;
			}

			return true;
		}//End of function ProcessLoadElements


		public bool isSameAs(graph_tab_config other)
		{
			if (this.ViewState != other.ViewState)
				return false;

			if (this.Collapsedstate != other.Collapsedstate)
				return false;

			if (this.Legendwidth != other.Legendwidth)
				return false;

			if (this.LegendNameColumnWidth != other.LegendNameColumnWidth)
				return false;

			if (this.TargetMultiViewScrollSize != other.TargetMultiViewScrollSize)
				return false;


			//check all elements of signal lists signalsInUse are equal and in the same order.
			if (this.GraphSignalsInUseList.Count != other.GraphSignalsInUseList.Count)
				return false;

			for (int i = 0; i < this.GraphSignalsInUseList.Count; i++)
			{
				ConfiguredSignalXml thisDisSig = (ConfiguredSignalXml)this.GraphSignalsInUseList[i];
				ConfiguredSignalXml otherDisSig = (ConfiguredSignalXml)other.GraphSignalsInUseList[i];
				if (!thisDisSig.isSameAs(otherDisSig))
					return false;
			}

			//check all elements of the datacursor lists are equal and in the same order.
			if (this.GraphDatacursorList.Count != other.GraphDatacursorList.Count)
				return false;

			for (int i = 0; i < this.GraphDatacursorList.Count; i++)
			{
				ConfiguredDatacursorXml thisDis = (ConfiguredDatacursorXml)this.GraphDatacursorList[i];
				ConfiguredDatacursorXml otherDis = (ConfiguredDatacursorXml)other.GraphDatacursorList[i];
				// The variables are typed ConfiguredDatacursorXml, so this call binds to that
				// class's field-by-field Equals overload rather than to Object.Equals.
				if (!thisDis.Equals(otherDis))
					return false;
			}

			return true;
		}//isSameAs

		/// <summary>
		/// These initial values hold until a load or a setter replaces them. A fresh object has
		/// ViewState 0, Collapsedstate true and the three widths at 454, 180 and 34.
		/// </summary>
		public int ViewState;
		public bool Collapsedstate = true;
		public int Legendwidth = 454;
		public int LegendNameColumnWidth = 180;
		public int TargetMultiViewScrollSize = 34;

		public ArrayList GraphSignalsInUseList;
		public ArrayList GraphDatacursorList;
	}
}
