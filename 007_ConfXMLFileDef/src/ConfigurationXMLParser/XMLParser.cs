using ConfigurationXMLParser;
using ConfXMLFileDef;


namespace ConfigurationXMLParser
{
    /// <summary>
    /// Holds the loaded configuration in m_XMLConfigurations, which this constructor leaves null.
    /// </summary>
    public class XMLParser
    {
        #region Public and private members

        public ConfXMLFileDef.cantrace_config m_XMLConfigurations;

        #endregion

        public XMLParser()
        {
        }

        ~XMLParser()
        {
        }
        
        virtual public void Dispose()
        {
        }

    }
}
