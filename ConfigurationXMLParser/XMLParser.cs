using System;
using System.Xml;
using ConfigurationXMLParser;
using ConfXMLFileDef;


namespace ConfigurationXMLParser
{
    /// <summary>
    /// Holds the loaded configuration in m_XMLConfigurations, which this constructor leaves null,
    /// and reads and writes it as a file.
    /// </summary>
    public class XMLParser
    {
        #region Public and private members

        public ConfXMLFileDef.cantrace_config m_XMLConfigurations;

        #endregion

        public XMLParser()
        {
        }

        /// <summary>
        /// Reads a configuration file into a fresh cantrace_config (the list sections append on
        /// load) and makes it the current one. Throws XMLParserException when the file is not a
        /// configuration file; the current configuration then stays as it was.
        /// </summary>
        public void Load(string filename, string logFilePath)
        {
            cantrace_config config = new cantrace_config(logFilePath);
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);
                if (!config.ProcessLoadElements(doc.DocumentElement))
                    throw new XMLParserException(filename + " is not a configuration file.");
            }
            catch (XMLParserException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new XMLParserException("Cannot read " + filename + ": " + ex.Message, ex);
            }
            m_XMLConfigurations = config;
        }

        /// <summary>
        /// Writes the current configuration to the file.
        /// </summary>
        public void Save(string filename)
        {
            XmlDocument doc;
            m_XMLConfigurations.ProcessSaveElements(filename, out doc);
            doc.Save(filename);
        }

        ~XMLParser()
        {
        }
        
        virtual public void Dispose()
        {
        }

    }
}
