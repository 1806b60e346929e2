/*
 * Turns one signal's display settings into child XML elements and reads them back. The element
 * constructor loads from a "signalsInUse" element by matching child names. ProcessSaveElements
 * writes the seven identity values and then a group that depends on the tab type, and isSameAs
 * compares two instances property by property. Save and load share element names that often differ
 * from the property names, so renaming an element means changing both sides. A value that the
 * chosen tab type does not write is absent on reload and keeps its property initializer.
 */
using System;
using System.Linq;
using System.Xml;

namespace ConfXMLFileDef
{
    /// <summary>
    /// Display settings for one signal. The identity fields are always saved, and the rest depend
    /// on the tab type passed to ProcessSaveElements.
    /// </summary>
    public class ConfiguredSignalXml
    {
        /// <summary>
        /// Leaves every property at its initializer: the two visibility flags and the two Y axis
        /// flags true, DataValidityTime 1000, the strings null, the numbers and colours 0, and both
        /// plot styles at the enum's zero value.
        /// </summary>
        public ConfiguredSignalXml()
        {
        }

        /// <summary>
        /// Reads only an element named "signalsInUse" and leaves the defaults for any other name.
        /// Numbers and booleans use Parse, so malformed text throws, while an unknown plot style is
        /// skipped.
        /// </summary>
        public ConfiguredSignalXml(XmlElement xmlElement)
        {
            if (xmlElement.Name == "signalsInUse")
            {
            // Each child is tested against every name. An unknown name is ignored, and a repeated
            // name overwrites the earlier value, so the last one wins. A missing child leaves the
            // property as initialised, so reading what a "Data" tab saved keeps the colours at 0
            // and the visibility flags true.
            foreach (XmlElement item in xmlElement.ChildNodes.OfType<XmlElement>())
            {
                if (item.Name == "signalName")
                {
                SignalName = item.InnerText;
                }
                if (item.Name == "m_fullname")
                {
                SignalFullName = item.InnerText;
                }
                if (item.Name == "m_signalShortName")
                {
                SignalShortName = item.InnerText;
                }
                if (item.Name == "_messageName")
                {
                MessageName = item.InnerText;
                }
                if (item.Name == "m_databasename")
                {
                DatabaseName = item.InnerText;
                }
                if (item.Name == "_DatabaseAssignedToChannel")
                {
                // int.Parse throws FormatException for non-numeric text and OverflowException
                // outside the int range. Nothing here catches either, so one bad child ends the
                // constructor and the caller gets no object.
                DatabaseAssignedChannel = int.Parse(item.InnerText);
                }
                if (item.Name == "m_signalID")
                {
                // The "m_signalID" element fills MessageCanIdentifier, and uint.Parse refuses text
                // such as "-1" with OverflowException.
                MessageCanIdentifier = uint.Parse(item.InnerText);
                }
                if (item.Name == "m_graphcolora")
                {
                // Each colour channel must lie in 0 to 255: "256" throws OverflowException and
                // "ff" throws FormatException.
                SignalColorA = byte.Parse(item.InnerText);
                }
                if (item.Name == "m_graphcolorb")
                {
                SignalColorB = byte.Parse(item.InnerText);
                }
                if (item.Name == "m_graphcolorg")
                {
                SignalColorG = byte.Parse(item.InnerText);
                }
                if (item.Name == "m_graphcolorr")
                {
                SignalColorR = byte.Parse(item.InnerText);
                }
                if (item.Name == "VisibleInSingleGraphView")
                {
                // bool.Parse ignores case and surrounding white space, so the "true" and "false"
                // written by save read back, while "1" or "yes" throws FormatException.
                VisibleInSingleGraphView = bool.Parse(item.InnerText);
                }
                if (item.Name == "VisibleInMultipleGraphView")
                {
                    VisibleInMultipleGraphView = bool.Parse(item.InnerText);
                }
                if (item.Name == "YAxisMinimumValue")
                {
                // Double.Parse uses the current culture, as does the ToString on save, so a file
                // written under one decimal separator may fail to read under another.
                YAxisMinimumValue = Double.Parse(item.InnerText);
                }
                if (item.Name == "YAxisMaximumValue")
                {
                YAxisMaximumValue = Double.Parse(item.InnerText);
                }
                if (item.Name == "m_yAxisVisible")
                {
                // The "m_yAxisVisible" element carries YAxisEnabledSingleGraphView. Save writes
                // the same name, so the two must change together.
                YAxisEnabledSingleGraphView = bool.Parse(item.InnerText);
                }
                if (item.Name == "YAxisDragZoomEnabled")
                {
                YAxisDragZoomEnabled = bool.Parse(item.InnerText);
                }
                // The && limits TryParse to this one element. TryParse here is case-sensitive and
                // also accepts a number, so a member name in other casing leaves the style
                // unchanged.
                if (item.Name == "SinglePlotStyle" && Enum.TryParse(item.InnerText, out SignalPlotStyle spStyle))
                {
                    SinglePlotStyle = spStyle;
                }
                if (item.Name == "MultiPlotStyle" && Enum.TryParse(item.InnerText, out SignalPlotStyle mpStyle))
                {
                    MultiPlotStyle = mpStyle;
                }
                if (item.Name == "_timeToLive")
                {
                // _timeToLive is written only for a "Data" tab, so after a "Graph" save
                // DataValidityTime comes back as 1000.
                DataValidityTime = int.Parse(item.InnerText);
                }
            }
            }
        }

        /// <summary>
        /// "Graph" adds colour, visibility, axis and plot-style elements, and "Data" adds only
        /// "_timeToLive". Any other tab type writes just the identity fields.
        /// </summary>
        public bool ProcessSaveElements(XmlElement xmlElement, XmlDocument xmlDocument,string tabType)
        {
            // Children are appended in this order, but the reader matches by name, so the order
            // can change without breaking loading. Counting the calls, a "Graph" save writes 19
            // children, a "Data" save 8, and any other tab type 7.
            AppendChildXmlElement(xmlElement, xmlDocument, "signalName", SignalName);
            AppendChildXmlElement(xmlElement, xmlDocument, "m_fullname", SignalFullName);
            AppendChildXmlElement(xmlElement, xmlDocument, "m_signalShortName", SignalShortName);
            AppendChildXmlElement(xmlElement, xmlDocument, "_messageName", MessageName);
            AppendChildXmlElement(xmlElement, xmlDocument, "m_databasename", DatabaseName);
            AppendChildXmlElement(xmlElement, xmlDocument, "_DatabaseAssignedToChannel", DatabaseAssignedChannel.ToString());
            AppendChildXmlElement(xmlElement, xmlDocument, "m_signalID", MessageCanIdentifier.ToString());
            
            // The comparison is ordinal and case-sensitive, so "graph" falls through to the
            // identity-only case.
            if (tabType == "Graph")
            {
            AppendChildXmlElement(xmlElement, xmlDocument, "m_graphcolora", SignalColorA.ToString());
            AppendChildXmlElement(xmlElement, xmlDocument, "m_graphcolorb", SignalColorB.ToString());
            AppendChildXmlElement(xmlElement, xmlDocument, "m_graphcolorg", SignalColorG.ToString());
            AppendChildXmlElement(xmlElement, xmlDocument, "m_graphcolorr", SignalColorR.ToString());
            AppendChildXmlElement(xmlElement, xmlDocument, "VisibleInSingleGraphView", VisibleInSingleGraphView ? "true" : "false");
            AppendChildXmlElement(xmlElement, xmlDocument, "VisibleInMultipleGraphView", VisibleInMultipleGraphView ? "true" : "false");
            AppendChildXmlElement(xmlElement, xmlDocument, "YAxisMinimumValue", YAxisMinimumValue.ToString());
            AppendChildXmlElement(xmlElement, xmlDocument, "YAxisMaximumValue", YAxisMaximumValue.ToString());
            AppendChildXmlElement(xmlElement, xmlDocument, "m_yAxisVisible", (YAxisEnabledSingleGraphView ? "true" : "false"));
            AppendChildXmlElement(xmlElement, xmlDocument, "YAxisDragZoomEnabled", YAxisDragZoomEnabled ? "true" : "false");
            // Enum ToString writes the member name, which Enum.TryParse reads back. A value
            // without a named member is written as its number, which TryParse also accepts.
            AppendChildXmlElement(xmlElement, xmlDocument, "SinglePlotStyle", SinglePlotStyle.ToString());
            AppendChildXmlElement(xmlElement, xmlDocument, "MultiPlotStyle", MultiPlotStyle.ToString());
            }
            else if (tabType == "Data")
            {
             AppendChildXmlElement(xmlElement, xmlDocument, "_timeToLive", DataValidityTime.ToString());
            }

            // Every path returns true, so the result carries no failure information.
            return true;
        }

        /// <summary>
        /// The child is created by the document passed in. XmlNode.AppendChild throws
        /// ArgumentException for a node from a different document, so that document must be the
        /// parent's owner.
        /// </summary>
        private void AppendChildXmlElement(XmlElement parentXmlElement, XmlDocument xmlDocument, string name, string innerText)
        {
            XmlElement child = xmlDocument.CreateElement(name);
            child.InnerText = innerText;
            parentXmlElement.AppendChild(child);
        }

        /// <summary>
        /// Compares every property, including those not saved for the given tab type. Y axis values
        /// use exact double equality.
        /// </summary>
        public bool isSameAs(ConfiguredSignalXml other)
        {
            // Strings compare by value, ordinally, and two nulls count as equal. A null other
            // throws NullReferenceException here, before any comparison.
            if (SignalName != other.SignalName)
            {
                return false;
            }
            if (SignalFullName != other.SignalFullName)
            {
                return false;
            }
            if (SignalShortName != other.SignalShortName)
            {
                return false;
            }
            if (MessageName != other.MessageName)
            {
                return false;
            }
            if (DatabaseName != other.DatabaseName)
            {
                return false;
            }
            if (DatabaseAssignedChannel != other.DatabaseAssignedChannel)
            {
                return false;
            }
            if (MessageCanIdentifier != other.MessageCanIdentifier)
            {
                return false;
            }
            if (SignalColorA != other.SignalColorA)
            {
                return false;
            }
            if (SignalColorR != other.SignalColorR)
            {
                return false;
            }
            if (SignalColorG != other.SignalColorG)
            {
                return false;
            }
            if (SignalColorB != other.SignalColorB)
            {
                return false;
            }
            if (VisibleInSingleGraphView != other.VisibleInSingleGraphView)
            {
                return false;
            }
            if (VisibleInMultipleGraphView != other.VisibleInMultipleGraphView)
            {
                return false;
            }
            // This comparison is exact. A NaN never equals itself, so an instance holding NaN
            // never matches its own copy.
            if (YAxisMinimumValue != other.YAxisMinimumValue)
            {
                return false;
            }
            if (YAxisMaximumValue != other.YAxisMaximumValue)
            {
                return false;
            }
            if (YAxisEnabledSingleGraphView != other.YAxisEnabledSingleGraphView)
            {
                return false;
            }
            if (YAxisDragZoomEnabled != other.YAxisDragZoomEnabled)
            {
                return false;
            }
            if (DataValidityTime != other.DataValidityTime)
            {
                return false;
            }
            if (SinglePlotStyle != other.SinglePlotStyle)
            {
                return false;
            }
            if (MultiPlotStyle != other.MultiPlotStyle)
            {
                return false;
            }

            // Reached only when all twenty properties matched.
            return true;
        }

        public String SignalName { get; set; }
        public String SignalFullName { get; set; }
        public String SignalShortName { get; set; }
        public String MessageName { get; set; }
        public String DatabaseName { get; set; }
        public int DatabaseAssignedChannel { get; set; }
        /// <summary>
        /// Saved and loaded under "m_signalID" as unsigned decimal text.
        /// </summary>
        public uint MessageCanIdentifier { get; set; }

        /// <summary>
        /// Saved under "m_graphcolora", "m_graphcolorr", "m_graphcolorg" and "m_graphcolorb", and
        /// only for a "Graph" tab.
        /// </summary>
        public byte SignalColorA { get; set; }
        public byte SignalColorR { get; set; }
        public byte SignalColorG { get; set; }
        public byte SignalColorB { get; set; }
        public bool VisibleInSingleGraphView { get; set; } = true;
        /// <summary>
        /// Will signal be plotted on graph
        /// </summary>
        public bool VisibleInMultipleGraphView { get; set; } = true;
        /// <summary>
        /// Both bounds start at 0, and nothing here orders them against each other.
        /// </summary>
        public double YAxisMinimumValue { get; set; }
        public double YAxisMaximumValue { get; set; }
        public bool YAxisEnabledSingleGraphView { get; set; } = true;
        public bool YAxisDragZoomEnabled { get; set; } = true;
        /// <summary>
        /// Written and read as "_timeToLive". The initial 1000 is what survives any save that is
        /// not for a "Data" tab.
        /// </summary>
        public int DataValidityTime { get; set; } = 1000;



        /// <summary>
        /// Saved as "SinglePlotStyle" and "MultiPlotStyle" for a "Graph" tab only, and both start
        /// at the enum's zero value.
        /// </summary>
        public SignalPlotStyle SinglePlotStyle { get; set; }

        public SignalPlotStyle MultiPlotStyle { get; set; }


    }
}
