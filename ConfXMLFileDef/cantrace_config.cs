/*
 * Represents the whole application configuration as one object tree, and saves it to XML, loads it
 * from XML and compares it with another tree. cantrace_config owns one sub-object per top-level
 * section. On save, each section writes itself into a child of the root; on load, each section
 * claims a child only if the child's name matches its own. cantrace_database holds the associated
 * databases and the signals in use as two untyped lists. Loading adds to the existing lists, so a
 * clean load needs a new instance or a clearData call first.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Drawing.Imaging;
using Microsoft.Win32;
using ConfigurationXMLParser;

namespace ConfXMLFileDef
{
	/// <summary>
	/// Root of the configuration. log is the only section built from constructor arguments and the
	/// only one that clearData leaves in place.
	/// </summary>
	public class cantrace_config
	{
        /////////////////////////////////////////
        // Top element of cantrace_config.xml
        /////////////////////////////////////////
        public ConfigurationXMLParser.ShowTabs					_showTabs;
		public xmlInfo										_xmlInformation; 
		public cantrace_database                            _cantraceDatabase;
		public send_tab_frame							    _sendtabframe;
		public trace_tab_config                             _traceTabConfig;
		public data_tab_config                              _dataTabConfig;
		public graph_tab_config                             _graphTabConfig;
        public canOpenNodeScanner_tab_config                _canopenNodeScannerTabConfig;
		public scripting_tab_config						    _scriptingTabConfig;
        public LoggingSettings                              log;
        public dbcLogger                                    _DBCLogger;
        public statistic                                    _Statistic;
		public hardware_interfaces						    _hardwareInterfases;
        public ConfigurationXMLParser.general_settings      _generalSettings;
        public ConfigurationXMLParser.floating_windows      _floatingWindows;
        public ConfigurationXMLParser.tab_grid              _tabGrid;
		/// <summary>
		/// Both constructors build log first and then call clearData, which gives every other
		/// section a new default instance.
		/// </summary>
		public cantrace_config(string theLogFilePath)
		{
			log = new LoggingSettings(theLogFilePath);
			clearData();
		}

		public cantrace_config(LoggingSettings settings)
		{
			log = new LoggingSettings(settings);
			clearData();
		}

		~cantrace_config()
		{

		}

		/// <summary>
		/// Replaces every section except log with a new default instance. Any references that
		/// callers held to the old sections keep pointing at the discarded objects.
		/// </summary>
		public void clearData()
		{
			_showTabs					= new ConfigurationXMLParser.ShowTabs(); 
			_xmlInformation						= new xmlInfo(); 
			_cantraceDatabase                   = new cantrace_database();
			_sendtabframe						= new send_tab_frame();
			_traceTabConfig                     = new trace_tab_config();
			_dataTabConfig                      = new data_tab_config();
			_graphTabConfig                     = new graph_tab_config();
			_scriptingTabConfig					= new scripting_tab_config();
			_DBCLogger							= new dbcLogger();
			_Statistic		                    = new statistic();
			_hardwareInterfases				    = new hardware_interfaces();
            _canopenNodeScannerTabConfig        = new canOpenNodeScanner_tab_config();
            _generalSettings                    = new ConfigurationXMLParser.general_settings();
            _floatingWindows                    = new ConfigurationXMLParser.floating_windows();
            _tabGrid                            = new ConfigurationXMLParser.tab_grid();
    }

		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Writes an empty root element to filename, overwriting any existing file, then closes the
		/// writer and reloads the file into a new XmlDocument. It then appends one child element
		/// per section to that document's root, each saved through the section's own
		/// ProcessSaveElements under the name that section's loader expects; their return values
		/// are ignored. Nothing here saves doc after the children are added; it is handed back
		/// through the out parameter.
		/// </summary>
		public Boolean ProcessSaveElements(string filename, out XmlDocument doc)
		{
			//First create a XmlTextWriter so that default xml elements (root node) are written.
			XmlTextWriter xmlWriter = new XmlTextWriter(filename, null);
			// The root is written without a prefix, so its Name is the plain cantrace_config that
			// ProcessLoadElements checks.
			xmlWriter.WriteStartElement("cantrace_config", "http://www.w3.org/2001/XMLSchema-instance");
			xmlWriter.WriteEndElement();
			// The writer must be closed before doc.Load, which reads the same file back.
			xmlWriter.Close();

			//Make the desired xml changes...
			doc = new XmlDocument();
			doc.Load(filename);
			XmlElement root = doc.DocumentElement;

			doc.CreateXmlDeclaration("1.0", "utf-8", "no");


			//Create a new element and add it to root.
			XmlElement m_cantraceXmlElement = doc.CreateElement("ShowTabs");
			_showTabs.ProcessSaveElements(m_cantraceXmlElement, doc);
			root.AppendChild(m_cantraceXmlElement);
			
			//Create a new element and add it to root.
			XmlElement m_informationXmlElement = doc.CreateElement("xmlInformation");
			_xmlInformation.ProcessSaveElements(m_informationXmlElement, doc);
			root.AppendChild(m_informationXmlElement);

			//Create a new element and add it to root.
			XmlElement m_cantraceDatabaseXmlElement = doc.CreateElement("cantraceDatabase");
			_cantraceDatabase.ProcessSaveElements(m_cantraceDatabaseXmlElement, doc);
			root.AppendChild(m_cantraceDatabaseXmlElement); 

            
			//Create a new element and add it to m_cantraceXmlElement.
			XmlElement l_sendtabframe = doc.CreateElement("sendtabframe");
			_sendtabframe.ProcessSaveElements(l_sendtabframe, doc);
			root.AppendChild(l_sendtabframe);
			
			//Create a new element and add it to m_cantraceXmlElement.
			XmlElement l_traceTabConfig = doc.CreateElement("traceTabConfig");
			_traceTabConfig.ProcessSaveElements(l_traceTabConfig, doc);
			root.AppendChild(l_traceTabConfig);

			//Create a new element and add it to m_cantraceXmlElement.
			XmlElement l_dataTabConfig = doc.CreateElement("dataTabConfig");
			_dataTabConfig.ProcessSaveElements(l_dataTabConfig, doc);
			root.AppendChild(l_dataTabConfig);

            //Create a new element and add it to m_cantraceXmlElement.
            XmlElement l_nodeScannerTabConfig = doc.CreateElement("canopenNodeScannerTabConfig");
            _canopenNodeScannerTabConfig.ProcessSaveElements(l_nodeScannerTabConfig, doc);
            root.AppendChild(l_nodeScannerTabConfig);

            //Create a new element and add it to m_cantraceXmlElement.
            XmlElement l_graphTabConfig = doc.CreateElement("graphTabConfig");
            _graphTabConfig.ProcessSaveElements(l_graphTabConfig, doc);
            root.AppendChild(l_graphTabConfig);

            //Create a new element and add it to m_cantraceXmlElement.
            XmlElement l_scriptingTabConfig = doc.CreateElement("scriptingTabConfig");
            _scriptingTabConfig.ProcessSaveElements(l_scriptingTabConfig, doc);
            root.AppendChild(l_scriptingTabConfig);

			//Create a new element and add it to m_cantraceXmlElement.
			XmlElement l_log = doc.CreateElement("Logging");
			log.ProcessSaveElements(l_log, doc);
			root.AppendChild(l_log);

            //Create a new element and add it to m_cantraceXmlElement.
            XmlElement l_DBCloggin = doc.CreateElement("dbcLogger");
            _DBCLogger.ProcessSaveElements(l_DBCloggin, doc);
            root.AppendChild(l_DBCloggin);

            //Create a new element and add it to m_cantraceXmlElement.
            XmlElement l_Statistic = doc.CreateElement("Statistic");
            _Statistic.ProcessSaveElements(l_Statistic, doc);
            root.AppendChild(l_Statistic);

			//Create a new element and add it to m_cantraceXmlElement.
			XmlElement l_hardwareInterfases = doc.CreateElement("hardwareInterfases");
			_hardwareInterfases.ProcessSaveElements(l_hardwareInterfases, doc);
			root.AppendChild(l_hardwareInterfases);

            //Create a new element and add it to m_cantraceXmlElement.
            XmlElement l_general = doc.CreateElement("generalSettings");
            _generalSettings.ProcessSaveElements(l_general, doc);
            root.AppendChild(l_general);

            //Create a new element and add it to m_cantraceXmlElement.
            XmlElement l_floatingWindows = doc.CreateElement("floatingWindows");
            _floatingWindows.ProcessSaveElements(l_floatingWindows, doc);
            root.AppendChild(l_floatingWindows);

            //Create a new element and add it to m_cantraceXmlElement.
            XmlElement l_tabGrid = doc.CreateElement("tabGrid");
            _tabGrid.ProcessSaveElements(l_tabGrid, doc);
            root.AppendChild(l_tabGrid);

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
			if (myXmlElement.Name == "cantrace_config")
			{
				// Each child goes to the first section whose ProcessLoadElements returns true.
				// Because every section accepts only its own element name, this chain does not
				// have to follow the save order. A child that no section accepts is skipped.
				// Sections built on lists append what they read, so a second call without
				// clearData duplicates database and signal entries and makes the node scanner
				// throw on a repeated key.
				foreach (XmlElement tmpXmlElement in myXmlElement.ChildNodes.OfType<XmlElement>())
				{
					//read every child Element.

					if (_showTabs.ProcessLoadElements(tmpXmlElement)) { }
					else if (_xmlInformation.ProcessLoadElements(tmpXmlElement)) { }
					else if (_cantraceDatabase.ProcessLoadElements(tmpXmlElement)) { }
					else if (_sendtabframe.ProcessLoadElements(tmpXmlElement)) { }
					else if (_traceTabConfig.ProcessLoadElements(tmpXmlElement)) { }
					else if (_dataTabConfig.ProcessLoadElements(tmpXmlElement)) { }
					else if (_graphTabConfig.ProcessLoadElements(tmpXmlElement)) { }
					else if (_canopenNodeScannerTabConfig.ProcessLoadElements(tmpXmlElement)) { }
					else if (_scriptingTabConfig.ProcessLoadElements(tmpXmlElement)) { }
					else if (log.ProcessLoadElements(tmpXmlElement)) { }
					else if (_DBCLogger.ProcessLoadElements(tmpXmlElement)) { }
					else if (_hardwareInterfases.ProcessLoadElements(tmpXmlElement)) { }
					else if (_Statistic.ProcessLoadElements(tmpXmlElement)) { }
                    else if (_generalSettings.ProcessLoadElements(tmpXmlElement)) { }
                    else if (_floatingWindows.ProcessLoadElements(tmpXmlElement)) { }
                    else if (_tabGrid.ProcessLoadElements(tmpXmlElement)) { }

				}

				// true once the root name has matched, even if no section recognised any child.
				return true;
			}

			return false;
		}

		#region Private methods

		#endregion ////////////////////////////////////////

		/// <summary>
		/// Implements cantrace_config equals method, comparing all members.
		/// </summary>
		public Boolean isSameAs(cantrace_config other)
		{
			// Compares section by section and stops at the first difference. log takes part too,
			// so two configurations that differ only in their logging settings are unequal.
			if (this._showTabs.isSameAs(other._showTabs) == false)
				return false;
			if (this._xmlInformation.isSameAs(other._xmlInformation) == false)
				return false;
			if (this._cantraceDatabase.isSameAs(other._cantraceDatabase) == false)
				return false;
			if (this._sendtabframe.isSameAs(other._sendtabframe) == false)
				return false;
			if (this._traceTabConfig.isSameAs(other._traceTabConfig) == false)
				return false;
			if (this._dataTabConfig.isSameAs(other._dataTabConfig) == false)
				return false;
			if (this._graphTabConfig.isSameAs(other._graphTabConfig) == false)
				return false;
            if (this._canopenNodeScannerTabConfig.isSameAs(other._canopenNodeScannerTabConfig) == false)
                return false;
            if (this._scriptingTabConfig.isSameAs(other._scriptingTabConfig) == false)
				return false;
			if (this.log.isSameAs(other.log) == false)
				return false;
			if (this._DBCLogger.isSameAs(other._DBCLogger) == false)
				return false;
			if (this._Statistic.isSameAs(other._Statistic) == false)
				return false;
			if (this._hardwareInterfases.isSameAs(other._hardwareInterfases) == false)
				return false;
            if (this._generalSettings.isSameAs(other._generalSettings) == false)
                return false;
            if (this._floatingWindows.isSameAs(other._floatingWindows) == false)
                return false;
            if (this._tabGrid.isSameAs(other._tabGrid) == false)
                return false;

            return true;
		}
	}

    /// <summary>
    /// Holds two untyped ArrayLists: associateDatabaseList must contain only associate_database
    /// items and signalsInUseList only ConfiguredSignalXml items. Saving and isSameAs cast every
    /// entry, and anything else throws InvalidCastException.
    /// </summary>
    public class cantrace_database
    {
        public ArrayList associateDatabaseList;
        public ArrayList signalsInUseList;
           
           #region Construction/Destruction

        /// Constructor
        public cantrace_database()
        {
            associateDatabaseList = new ArrayList();
            signalsInUseList = new ArrayList();
        }

        /// Destructor
        ~cantrace_database()
        {

        }

        #endregion
        public virtual void Dispose()
        {
        }

        public Boolean ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            // Writes every database before every signal. Each goes into its own child element,
            // named to match its branch in ProcessLoadElements.
            foreach (associate_database dbase in associateDatabaseList)
            {
                XmlElement l_associateDatabaseXmlElement = doc.CreateElement("associateDatabase");
                dbase.ProcessSaveElements(l_associateDatabaseXmlElement, doc);
                myXmlElement.AppendChild(l_associateDatabaseXmlElement);
            }
            foreach (ConfiguredSignalXml signal in signalsInUseList)
            {
                XmlElement l_associateDatabaseXmlElement = doc.CreateElement("signalsInUse");
                signal.ProcessSaveElements(l_associateDatabaseXmlElement, doc, "Data");
                myXmlElement.AppendChild(l_associateDatabaseXmlElement);
            }
            return true;
        }

        /// Load from an Xml element
        public Boolean ProcessLoadElements(XmlElement myXmlElement)
        {
            //Load the local elements from the passed in XmlElement.
            if (myXmlElement.Name == "cantraceDatabase")
            {
                foreach (XmlElement tmpXmlElement in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    // Each recognised child builds a new item through that item's loading
                    // constructor and appends it; existing entries are kept. An unrecognised name
                    // is skipped.
                    if (tmpXmlElement.Name == "associateDatabase")
                        associateDatabaseList.Add(new associate_database(tmpXmlElement));
                    else if(tmpXmlElement.Name == "signalsInUse")
                        signalsInUseList.Add(new ConfiguredSignalXml(tmpXmlElement));
                }	

                return true;
            }

            return false;
        }

		/// Compare this to another instance of cantrace_database
		public Boolean isSameAs(cantrace_database other)
		{
            // Checks both counts first, then compares items at equal indexes, so the same items in
            // a different order compare unequal. For example, databases [A, B] against [B, A] pass
            // the count check but fail at index 0.
            if (associateDatabaseList.Count != other.associateDatabaseList.Count)
                return false;
            if (signalsInUseList.Count != other.signalsInUseList.Count)
                return false;

            for (int i = 0; i < associateDatabaseList.Count; i++)
            {
                associate_database trace = (associate_database)associateDatabaseList[i];
                associate_database othertrace = (associate_database)other.associateDatabaseList[i];
                if (trace.isSameAs(othertrace) == false)
                    return false;
            }
            for (int i = 0; i < signalsInUseList.Count; i++)
            {
                ConfiguredSignalXml trace = (ConfiguredSignalXml)signalsInUseList[i];
                ConfiguredSignalXml othertrace = (ConfiguredSignalXml)other.signalsInUseList[i];
                if (trace.isSameAs(othertrace) == false)
                    return false;
            }
            return true;
		}
    }



}
