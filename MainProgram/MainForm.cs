using System;
using System.IO;
using System.Windows.Forms;
using ConfigurationXMLParser;
using ConfXMLFileDef;

namespace MainProgram
{
    /// <summary>
    /// The main window. It holds the current configuration in an XMLParser, opens and saves it
    /// as a .cantrace file and shows that file's full path at the end of its title.
    /// </summary>
    public class MainForm : Form
    {
        public const string ProgramName = "CAN Bus Analyzer";
        public const string ConfigFileFilter = "Configuration files (*.cantrace)|*.cantrace|All files (*.*)|*.*";

        #region Public and private members

        private readonly XMLParser _parser = new XMLParser();
        // What the configuration looked like when it was last loaded or saved, collected the same
        // way as the current one, so the two can be compared with isSameAs.
        private cantrace_config _savedSnapshot;
        private string _configFileName;

        private MenuStrip _mainMenu;
        private ToolStripMenuItem _fileMenu;

        #endregion

        public MainForm()
            : this(null)
        {
        }

        public MainForm(string configFileName)
        {
            InitializeComponent();
            NewConfiguration();
            if (!string.IsNullOrEmpty(configFileName))
            {
                try
                {
                    OpenConfiguration(configFileName);
                }
                catch (XMLParserException ex)
                {
                    MessageBox.Show(ex.Message, ProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void InitializeComponent()
        {
            _mainMenu = new MenuStrip();
            _fileMenu = new ToolStripMenuItem("&File");
            _fileMenu.DropDownItems.Add(new ToolStripMenuItem("&New", null, (s, e) => { if (AskToSaveChanges()) NewConfiguration(); }, Keys.Control | Keys.N));
            _fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, OnOpenClick, Keys.Control | Keys.O));
            _fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Save", null, (s, e) => Save(), Keys.Control | Keys.S));
            _fileMenu.DropDownItems.Add(new ToolStripMenuItem("Save &As...", null, (s, e) => SaveAs()));
            _fileMenu.DropDownItems.Add(new ToolStripSeparator());
            _fileMenu.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (s, e) => Close()));
            _mainMenu.Items.Add(_fileMenu);

            MainMenuStrip = _mainMenu;
            Controls.Add(_mainMenu);
            ClientSize = new System.Drawing.Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
        }

        #region Configuration

        public XMLParser Parser
        {
            get { return _parser; }
        }

        /// <summary>
        /// Full path of the open configuration file, or null while it has never been saved.
        /// </summary>
        public string ConfigFileName
        {
            get { return _configFileName; }
        }

        private static string DocumentsFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
        }

        public void NewConfiguration()
        {
            _parser.m_XMLConfigurations = new cantrace_config(DocumentsFolder);
            _configFileName = null;
            ConfigurationLoaded();
        }

        /// <summary>
        /// Opens a configuration file; throws XMLParserException when it cannot be read.
        /// </summary>
        public void OpenConfiguration(string fileName)
        {
            fileName = Path.GetFullPath(fileName);
            _parser.Load(fileName, DocumentsFolder);
            _configFileName = fileName;
            ConfigurationLoaded();
        }

        public void SaveConfiguration(string fileName)
        {
            fileName = Path.GetFullPath(fileName);
            _parser.m_XMLConfigurations = CollectConfiguration();
            _parser.Save(fileName);
            _configFileName = fileName;
            _savedSnapshot = CollectConfiguration();
            UpdateTitle();
        }

        /// <summary>
        /// True when the configuration differs from the one last loaded or saved.
        /// </summary>
        public bool IsModified
        {
            get { return !CollectConfiguration().isSameAs(_savedSnapshot); }
        }

        private void ConfigurationLoaded()
        {
            _savedSnapshot = CollectConfiguration();
            UpdateTitle();
        }

        /// <summary>
        /// Builds a fresh configuration from the current state. Sections that nothing in the
        /// program edits are taken over from the current configuration as they are.
        /// </summary>
        private cantrace_config CollectConfiguration()
        {
            cantrace_config current = _parser.m_XMLConfigurations;
            cantrace_config config = new cantrace_config(current.log);
            config._showTabs = current._showTabs;
            config._xmlInformation = current._xmlInformation;
            config._cantraceDatabase = current._cantraceDatabase;
            config._sendtabframe = current._sendtabframe;
            config._traceTabConfig = current._traceTabConfig;
            config._dataTabConfig = current._dataTabConfig;
            config._graphTabConfig = current._graphTabConfig;
            config._canopenNodeScannerTabConfig = current._canopenNodeScannerTabConfig;
            config._scriptingTabConfig = current._scriptingTabConfig;
            config._DBCLogger = current._DBCLogger;
            config._Statistic = current._Statistic;
            config._hardwareInterfases = current._hardwareInterfases;
            config._generalSettings = current._generalSettings;
            config._floatingWindows = current._floatingWindows;
            config._tabGrid = current._tabGrid;
            return config;
        }

        private void UpdateTitle()
        {
            Text = ProgramName + " - " + (_configFileName ?? "Untitled");
        }

        #endregion

        #region File menu

        private void OnOpenClick(object sender, EventArgs e)
        {
            if (!AskToSaveChanges())
                return;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = ConfigFileFilter;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    OpenConfiguration(dialog.FileName);
                }
                catch (XMLParserException ex)
                {
                    MessageBox.Show(this, ex.Message, ProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private bool Save()
        {
            if (_configFileName == null)
                return SaveAs();
            return SaveTo(_configFileName);
        }

        private bool SaveAs()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = ConfigFileFilter;
                dialog.DefaultExt = "cantrace";
                if (_configFileName != null)
                    dialog.FileName = _configFileName;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return false;
                return SaveTo(dialog.FileName);
            }
        }

        private bool SaveTo(string fileName)
        {
            try
            {
                SaveConfiguration(fileName);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Cannot save " + fileName + ": " + ex.Message, ProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Asks to save a changed configuration. False means the user cancelled.
        /// </summary>
        private bool AskToSaveChanges()
        {
            if (!IsModified)
                return true;
            switch (MessageBox.Show(this, "The configuration has changed. Save it?", ProgramName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    return Save();
                case DialogResult.No:
                    return true;
                default:
                    return false;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!AskToSaveChanges())
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        #endregion
    }
}
