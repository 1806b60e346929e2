/*
 * Keeps the current configuration in an XMLParser, builds a menu and a grid of tab pages holding
 * five views, and carries CAN frames between devices and those views. New, Open and loading all
 * end in ConfigurationLoaded, which loads the databases, lays out the tabs and hands the
 * configuration to each view. Saving builds a fresh configuration from the views, the databases
 * and the layout, and a second one built the same way becomes the snapshot that IsModified
 * compares against. Going on bus creates one device per active channel entry, plus an optional
 * log-file playback device, and hooks their events. Frames then arrive on device threads in
 * OnCanFrame and go to every view and to FrameReceived, while changes to the window from those
 * threads go through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CANLib;
using CANopenLibrary;
using CanCommon;
using ConfigurationXMLParser;
using ConfXMLFileDef;
using GUILib;
using GraphControl;
using GUILib.NSDataListView;
using GUILib.NSTraceListView;
using LoadLogFileCANLib;

namespace MainProgram
{
    /// <summary>
    /// The main window. It holds the current configuration in an XMLParser, opens and saves it
    /// as a .cantrace file and shows that file's full path at the end of its title.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Used as the caption of every message box and as the start of the window title.
        /// </summary>
        public const string ProgramName = "CAN Bus Analyzer";
        /// <summary>
        /// Two filter entries: .cantrace files first, so the file dialogs open on them, then all
        /// files.
        /// </summary>
        public const string ConfigFileFilter = "Configuration files (*.cantrace)|*.cantrace|All files (*.*)|*.*";

        #region Public and private members

        /// <summary>
        /// m_XMLConfigurations is the current configuration. NewConfiguration replaces it, and
        /// SaveConfiguration overwrites it with a collected one before writing.
        /// </summary>
        private readonly XMLParser _parser = new XMLParser();
        // What the configuration looked like when it was last loaded or saved, collected the same
        // way as the current one, so the two can be compared with isSameAs.
        private cantrace_config _savedSnapshot;
        /// <summary>
        /// Set only by OpenConfiguration and SaveConfiguration, always as a full path, and reset to
        /// null by NewConfiguration. ConfigurationLoaded uses null to tell a new configuration from
        /// a loaded one.
        /// </summary>
        private string _configFileName;

        private MenuStrip _mainMenu;
        private ToolStripMenuItem _fileMenu;
        private ToolStripMenuItem _hardwareMenu;
        /// <summary>
        /// The Enabled and Checked states of these items follow _isOnBus and _isPaused through
        /// UpdateBusState.
        /// </summary>
        private ToolStripMenuItem _goOnBusItem;
        private ToolStripMenuItem _goOffBusItem;
        private ToolStripMenuItem _pauseItem;
        private StatusStrip _statusStrip;
        /// <summary>
        /// The three labels hold the bus state, the playback progress, and chip states or start
        /// failures.
        /// </summary>
        private ToolStripStatusLabel _busStatusLabel;
        private ToolStripStatusLabel _playbackStatusLabel;
        private ToolStripStatusLabel _chipStateLabel;
        /// <summary>
        /// Ticks every 250 ms on the UI thread to refresh the playback progress.
        /// </summary>
        private Timer _statusTimer;
        private ToolStripMenuItem _hexadecimalItem;
        private ToolStripMenuItem _decimalItem;
        /// <summary>
        /// _grid holds the docked pages in its sections, and _floatManager moves pages between the
        /// grid and floating windows.
        /// </summary>
        private TabGrid _grid;
        private TabFloatManager _floatManager;
        private ToolStripMenuItem _viewMenu;
        /// <summary>
        /// One item per grid mode: item i stands for TabGridMode value i + 1.
        /// </summary>
        private readonly ToolStripMenuItem[] _gridModeItems = new ToolStripMenuItem[4];
        // The tab pages in their order, and for each page of a view its ShowTabs flag.
        private readonly List<TabPage> _pages = new List<TabPage>();
        /// <summary>
        /// Maps each view's page to its View menu item, whose check mark UpdateViewMenu refreshes.
        /// </summary>
        private readonly Dictionary<TabPage, ToolStripMenuItem> _showTabItems = new Dictionary<TabPage, ToolStripMenuItem>();
        /// <summary>
        /// The page last selected, clicked or entered in any section. It may since have been
        /// floated or hidden, which CurrentDockedPage checks.
        /// </summary>
        private TabPage _currentPage;

        // The views, each on a tab page; every frame is handed to each of them.
        private readonly List<ICANDataGUIInterface> _views = new List<ICANDataGUIInterface>();
        /// <summary>
        /// Typed references to the views, which are also kept in _views for the loops.
        /// </summary>
        private CTraceListView _traceView;
        private DataListView _dataView;
        private CANopenNodeScanner _nodeScanner;
        private SendGridView _sendView;
        private PlotControl _graphView;

        // The devices on bus, indexed by nothing in particular; the playback device also stays
        // after going off bus so its final progress can still be shown.
        private readonly List<IDevice> _devices = new List<IDevice>();
        /// <summary>
        /// Set by GoOnBus when the channel setup has an active playback entry with a log file.
        /// GoOffBus closes it but does not dispose it, and DisposePlaybackDevice does that.
        /// </summary>
        private LoadLogFileDevice _playbackDevice;
        /// <summary>
        /// _isOnBus makes repeated GoOnBus and GoOffBus calls return at once. Both methods reset
        /// _isPaused.
        /// </summary>
        private bool _isOnBus;
        private bool _isPaused;
        /// <summary>
        /// ShutDown is called from both OnFormClosed and Dispose, and this flag makes it run once.
        /// </summary>
        private bool _shutDown;

        /// <summary>
        /// Raised for every frame a device delivers, on the device's thread.
        /// </summary>
        public event NewCanMsgDelegate FrameReceived;

        #endregion

        /// <summary>
        /// Starts with a new, untitled configuration.
        /// </summary>
        public MainForm()
            : this(null)
        {
        }

        /// <summary>
        /// The window and a new configuration are built first, so a file that fails to open leaves
        /// a usable untitled configuration. Only XMLParserException is caught here; other
        /// exceptions reach the caller.
        /// </summary>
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

        /// <summary>
        /// Builds the menus, the tab grid with its five views, the status strip and the timer.
        /// _viewMenu, _grid and _mainMenu must exist before AddView runs, and UpdateBusState needs
        /// the menu items and labels. The float menu lambdas read _floatManager only when clicked,
        /// after it has been created. Each grid mode item captures its own local mode, so each item
        /// sets its own mode.
        /// </summary>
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

            _hardwareMenu = new ToolStripMenuItem("&Hardware");
            _hardwareMenu.DropDownItems.Add(new ToolStripMenuItem("&Channel setup...", null, OnChannelSetupClick));
            _goOnBusItem = new ToolStripMenuItem("Go &on bus", null, (s, e) => GoOnBus(), Keys.F5);
            _goOffBusItem = new ToolStripMenuItem("Go o&ff bus", null, (s, e) => GoOffBus(), Keys.F6);
            _pauseItem = new ToolStripMenuItem("&Pause", null, (s, e) => SetPause(!_isPaused), Keys.F7);
            _hardwareMenu.DropDownItems.AddRange(new ToolStripItem[] { _goOnBusItem, _goOffBusItem, _pauseItem });
            _mainMenu.Items.Add(_hardwareMenu);

            ToolStripMenuItem databasesMenu = new ToolStripMenuItem("&Databases");
            databasesMenu.DropDownItems.Add(new ToolStripMenuItem("&Associate databases...", null, OnAssociateDatabasesClick));
            _mainMenu.Items.Add(databasesMenu);

            _viewMenu = new ToolStripMenuItem("&View");
            _hexadecimalItem = new ToolStripMenuItem("&Hexadecimal", null, (s, e) => SetNumberBase(16));
            _decimalItem = new ToolStripMenuItem("&Decimal", null, (s, e) => SetNumberBase(10));
            ToolStripMenuItem gridMenu = new ToolStripMenuItem("&Grid");
            for (int i = 0; i < _gridModeItems.Length; i++)
            {
                TabGridMode mode = (TabGridMode)(i + 1);
                _gridModeItems[i] = new ToolStripMenuItem((i + 1) + (i == 0 ? " section" : " sections"), null, (s, e) => SetGridMode(mode));
            }
            gridMenu.DropDownItems.AddRange(_gridModeItems);
            _viewMenu.DropDownItems.AddRange(new ToolStripItem[] {
                _hexadecimalItem, _decimalItem, new ToolStripSeparator(), gridMenu,
                new ToolStripMenuItem("&Float tab", null, (s, e) => _floatManager.Float(CurrentDockedPage())),
                new ToolStripMenuItem("D&ock tab", null, (s, e) => _floatManager.Dock(CurrentFloatingPage())),
                new ToolStripMenuItem("Float &all", null, (s, e) => _floatManager.FloatAll()),
                new ToolStripMenuItem("Dock a&ll", null, (s, e) => _floatManager.DockAll()),
                new ToolStripMenuItem("&Reset layout", null, (s, e) => _floatManager.ResetLayout()),
                new ToolStripSeparator() });
            _viewMenu.DropDownOpening += (s, e) => UpdateViewMenu();
            _mainMenu.Items.Add(_viewMenu);

            _grid = new TabGrid();
            _grid.Dock = DockStyle.Fill;
            foreach (TabControl section in _grid.Sections)
            {
                section.Selected += (s, e) => _currentPage = e.TabPage;
                // A click on a heading or into a page also makes an already selected tab current.
                section.MouseDown += (s, e) => _currentPage = section.SelectedTab;
                section.Enter += (s, e) => _currentPage = section.SelectedTab;
            }
            _traceView = new CTraceListView();
            AddView(_traceView, "Trace");
            _dataView = new DataListView();
            AddView(_dataView, "Data");
            _sendView = new SendGridView();
            AddView(_sendView, "Send");
            _nodeScanner = new CANopenNodeScanner();
            AddView(_nodeScanner, "CANopen Node Scanner");
            _graphView = new PlotControl();
            AddView(_graphView, "Graph");
            SetNumberBase(16);
            Controls.Add(_grid);
            _floatManager = new TabFloatManager(_grid, _pages, this);

            _statusStrip = new StatusStrip();
            _busStatusLabel = new ToolStripStatusLabel();
            _playbackStatusLabel = new ToolStripStatusLabel();
            _chipStateLabel = new ToolStripStatusLabel();
            _statusStrip.Items.AddRange(new ToolStripItem[] { _busStatusLabel, _playbackStatusLabel, _chipStateLabel });
            _statusTimer = new Timer();
            _statusTimer.Interval = 250;
            _statusTimer.Tick += (s, e) => UpdateStatus();
            _statusTimer.Start();

            MainMenuStrip = _mainMenu;
            Controls.Add(_statusStrip);
            Controls.Add(_mainMenu);
            UpdateBusState();
            ClientSize = new System.Drawing.Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
        }

        #region Configuration

        /// <summary>
        /// Gives access to the parser and, through it, to the current configuration.
        /// </summary>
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

        /// <summary>
        /// Handed to every new configuration and to XMLParser.Load.
        /// </summary>
        private static string DocumentsFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
        }

        public void NewConfiguration()
        {
            // The bus is left before the configuration that described the devices is replaced.
            GoOffBus();
            foreach (ICANDataGUIInterface view in _views)
                view.ClearData();
            // With the null file name below, ConfigurationLoaded skips
            // SetLoadedConfigurationToControl and the title reads Untitled.
            _parser.m_XMLConfigurations = new cantrace_config(DocumentsFolder);
            _configFileName = null;
            ConfigurationLoaded();
        }

        /// <summary>
        /// Opens a configuration file; throws XMLParserException when it cannot be read.
        /// </summary>
        public void OpenConfiguration(string fileName)
        {
            // Made absolute, so the title and later Save calls use the same path whatever the
            // working directory is.
            fileName = Path.GetFullPath(fileName);
            GoOffBus();
            // If Load throws, _configFileName and the views are not updated, though the bus has
            // already been left.
            _parser.Load(fileName, DocumentsFolder);
            _configFileName = fileName;
            ConfigurationLoaded();
        }

        /// <summary>
        /// Collects the current state into the parser before writing. If Save throws, the file name
        /// and the snapshot keep their old values.
        /// </summary>
        public void SaveConfiguration(string fileName)
        {
            fileName = Path.GetFullPath(fileName);
            _parser.m_XMLConfigurations = CollectConfiguration();
            _parser.Save(fileName);
            _configFileName = fileName;
            // A second collection becomes the snapshot, not the object just written, so IsModified
            // compares two objects built the same way.
            _savedSnapshot = CollectConfiguration();
            UpdateTitle();
        }

        /// <summary>
        /// True when the configuration differs from the one last loaded or saved.
        /// </summary>
        public bool IsModified
        {
            // Builds a complete configuration on each call, with a section from every view.
            // AskToSaveChanges reads this on New, Open and close.
            get { return !CollectConfiguration().isSameAs(_savedSnapshot); }
        }

        /// <summary>
        /// Order: databases first, then the tab layout, then each view gets its channels and, for a
        /// loaded file, its settings, and then refreshes. The snapshot is taken last, so changes
        /// the views make while loading do not count as modifications.
        /// </summary>
        private void ConfigurationLoaded()
        {
            LoadDatabases(_parser.m_XMLConfigurations._cantraceDatabase);
            cantrace_config config = _parser.m_XMLConfigurations;
            string[] channels = ChannelNames();
            ApplyTabLayout(config);
            // config is passed by ref, so if a view replaces it, later views get the replacement,
            // while the parser keeps the original.
            foreach (ICANDataGUIInterface view in _views)
            {
                // The Send view gets its channels through SetSendChannels, which leaves out "-1"
                // and adds FD and active flags.
                if (view == _sendView)
                    SetSendChannels();
                else
                    view.SetAvailableChannels(channels);
                // A new configuration leaves the views as ClearData set them.
                if (_configFileName != null)
                    view.SetLoadedConfigurationToControl(ref config);
                view.RefreshControlData();
            }
            // Taken only after every view has been loaded and refreshed.
            _savedSnapshot = CollectConfiguration();
            UpdateTitle();
        }

        /// <summary>
        /// Builds a fresh configuration from the current state: the views write theirs, and
        /// sections that nothing in the program edits are taken over as they are.
        /// </summary>
        private cantrace_config CollectConfiguration()
        {
            cantrace_config current = _parser.m_XMLConfigurations;
            // A new object, so the current configuration is not changed while the views write
            // their sections.
            cantrace_config config = new cantrace_config(current.log);
            config._xmlInformation = current._xmlInformation;
            // Rebuilt from the database manager's rows rather than taken from current, so
            // associations made in the databases dialog are saved.
            config._cantraceDatabase = new cantrace_database();
            foreach (DatabaseGridObj row in DataBasesManager.Instance.GetDatabaseGridObjList())
            {
                associate_database database = new associate_database();
                database.NAME = row.DatabaseName;
                database.DatabaseFilePath = row.DatabaseFilename;
                database.ASSIGNEDCHANNEL = Convert.ToInt32(row.SoftwareChannel);
                config._cantraceDatabase.associateDatabaseList.Add(database);
            }
            // The layout comes from the live grid and float manager. current only supplies the
            // flags of tabs this window has no page for.
            CollectTabLayout(current, config);
            // The views write their own sections into the fresh configuration.
            foreach (ICANDataGUIInterface view in _views)
                view.GetControlConfigurationToSave(ref config);
            config._scriptingTabConfig = current._scriptingTabConfig;
            config._DBCLogger = current._DBCLogger;
            config._Statistic = current._Statistic;
            config._hardwareInterfases = current._hardwareInterfases;
            config._generalSettings = current._generalSettings;
            return config;
        }

        private void UpdateTitle()
        {
            // For example "CAN Bus Analyzer - Untitled" before the first save.
            Text = ProgramName + " - " + (_configFileName ?? "Untitled");
        }

        /// <summary>
        /// Loads the databases a configuration associates with the channels.
        /// </summary>
        private void LoadDatabases(cantrace_database databases)
        {
            // The configuration rows give name, file and channel, and each row is made with
            // canProtocol.Unknown.
            List<DatabaseGridObj> list = new List<DatabaseGridObj>();
            foreach (associate_database database in databases.associateDatabaseList)
                list.Add(new DatabaseGridObj(database.NAME, database.DatabaseFilePath, database.ASSIGNEDCHANNEL, canProtocol.Unknown));
            DataBasesManager.Instance.LoadDatabases(list);
            ShowDatabaseLoadErrors();
        }

        private void ShowDatabaseLoadErrors()
        {
            // A single warning lists every database the manager could not read, one per line.
            // Nothing shows when the list is empty.
            List<string> errors = DataBasesManager.Instance.LoadErrors;
            if (errors.Count > 0)
                ModernMessageBox.Show("Cannot read these databases:\n\n" + string.Join("\n", errors), ProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The software channels a database can be assigned to: -1 (all), 0 (display only) and
        /// the buses of the channel setup.
        /// </summary>
        public string[] ChannelNames()
        {
            // A SOFTWARECHANNELCOUNT of 2 gives four names: "-1", "0", "1", "2". A count of 0 or
            // less is raised to 1, which gives "-1", "0", "1".
            int count = Math.Max(1, _parser.m_XMLConfigurations._hardwareInterfases.SOFTWARECHANNELCOUNT);
            string[] names = new string[count + 2];
            for (int i = 0; i < names.Length; i++)
                names[i] = (i - 1).ToString();
            return names;
        }

        private void OnAssociateDatabasesClick(object sender, EventArgs e)
        {
            // The dialog starts from the current channel names and rows. On Cancel, no errors are
            // shown.
            using (DataBasesForm dialog = new DataBasesForm(ChannelNames(), DataBasesManager.Instance.GetDatabaseGridObjList()))
            {
                // The dialog's OK loads the databases itself.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ShowDatabaseLoadErrors();
            }
        }

        #endregion

        #region File menu

        private void OnOpenClick(object sender, EventArgs e)
        {
            // If the save question is cancelled, the current configuration stays open.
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

        /// <summary>
        /// An unsaved configuration goes through Save As. The result is true only when the file was
        /// written, and AskToSaveChanges passes it on.
        /// </summary>
        private bool Save()
        {
            if (_configFileName == null)
                return SaveAs();
            return SaveTo(_configFileName);
        }

        /// <summary>
        /// The dialog starts on the current file, if there is one. Returns false when the dialog is
        /// cancelled or the write fails.
        /// </summary>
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

        /// <summary>
        /// Catches any exception, unlike opening, so a failed write shows a message and returns
        /// false to the New, Open or close that asked for it.
        /// </summary>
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
            // Yes saves, and a failed or cancelled save counts as a cancel. No discards the
            // changes. Cancel, or closing the box, returns false.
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
            // A cancelled question keeps the window open. The base call still runs, so FormClosing
            // handlers see e.Cancel.
            if (!AskToSaveChanges())
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Runs only once closing was not cancelled.
            ShutDown();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Covers a form disposed without being closed. Nothing runs from the finalizer path.
            if (disposing)
                ShutDown();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Goes off bus and ends the views' threads before the window goes away.
        /// </summary>
        private void ShutDown()
        {
            if (_shutDown)
                return;
            _shutDown = true;
            // The bus is left first, so no device delivers frames while the views' threads are
            // ended.
            GoOffBus();
            foreach (ICANDataGUIInterface view in _views)
                view.KillAllSendingThreads();
            // Floating windows are docked back before the form goes away.
            _floatManager.DockAllForShutdown();
            // GoOffBus leaves the playback device undisposed, so it is disposed here.
            DisposePlaybackDevice();
            _statusTimer.Stop();
        }

        #endregion

        #region Views

        /// <summary>
        /// Puts a view on a tab page (named after it, for the layout) and its menu in the main
        /// menu.
        /// </summary>
        private void AddView(ICANDataGUIInterface view, string title)
        {
            TabPage page = new TabPage(title);
            // Spaces are removed: "CANopen Node Scanner" becomes "CANopenNodeScanner", the key
            // that ShownInConfiguration and SECTIONS use.
            page.Name = title.Replace(" ", "");
            Control control = (Control)view;
            // A view's threads may post to it while its tab is hidden.
            IntPtr handle = control.Handle;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            _grid.InsertTab(page, 0, false);
            // _pages and _views grow together, so _pages[i] is the page of _views[i].
            // UpdateViewMenus and GoOnBus rely on that.
            _pages.Add(page);
            _mainMenu.Items.Add(view.GetMainMenuItem());
            _views.Add(view);
            view.NewCopySignalsEvent += OnCopySignals;
            // A frame a view wants to send goes to SendToChannel. The result is dropped here; a
            // failure reaches the frame through NotifySendFailed.
            view.NewCanFrameToSendEvent += msg => SendToChannel(msg);
            // Toggles the page. The item's check mark is refreshed when the View menu opens.
            ToolStripMenuItem showItem = new ToolStripMenuItem(title, null, (s, e) => SetTabShown(page, !IsTabShown(page)));
            _showTabItems[page] = showItem;
            _viewMenu.DropDownItems.Add(showItem);
        }

        public TabGrid Grid
        {
            get { return _grid; }
        }

        public TabFloatManager FloatManager
        {
            get { return _floatManager; }
        }

        public IList<TabPage> TabPages
        {
            get { return _pages; }
        }

        public void SetGridMode(TabGridMode mode)
        {
            _grid.Mode = mode;
        }

        /// <summary>
        /// The docked page last selected, or the first docked one.
        /// </summary>
        private TabPage CurrentDockedPage()
        {
            // _currentPage counts only while it sits in a grid section, not floating or hidden.
            // Returns null when no page is docked.
            if (_currentPage != null && _grid.SectionIndexOf(_currentPage) >= 0)
                return _currentPage;
            return _grid.DockedPages.FirstOrDefault();
        }

        /// <summary>
        /// The page of the active floating window, or the first floating one.
        /// </summary>
        private TabPage CurrentFloatingPage()
        {
            // When the active window is not a FloatingTabForm, the first floating page is used.
            // Returns null when no page floats.
            FloatingTabForm active = Form.ActiveForm as FloatingTabForm;
            return active != null ? active.Page : _floatManager.FloatingPages.FirstOrDefault();
        }

        public bool IsTabShown(TabPage page)
        {
            // A hidden page is neither in a section nor floating.
            return _grid.SectionIndexOf(page) >= 0 || _floatManager.IsFloating(page);
        }

        /// <summary>
        /// Shows a page in its section or hides it (a floating page's window closes).
        /// </summary>
        public void SetTabShown(TabPage page, bool show)
        {
            // Showing puts a hidden page into section 0, and a page already shown is left alone.
            // Hiding releases a floating page from its window and removes a docked page from the
            // grid.
            if (show && !IsTabShown(page))
                _grid.InsertTab(page, 0, true);
            else if (!show && _floatManager.IsFloating(page))
                _floatManager.Release(page);
            else if (!show)
                _grid.RemoveTab(page);
            UpdateViewMenus();
        }

        /// <summary>
        /// A view's menu shows while its tab does.
        /// </summary>
        private void UpdateViewMenus()
        {
            // Relies on _views[i] and _pages[i] belonging together.
            for (int i = 0; i < _views.Count; i++)
                _views[i].SetMenuItemVisible(IsTabShown(_pages[i]));
        }

        private void UpdateViewMenu()
        {
            // For example, mode 3 checks the third item and unchecks the others.
            for (int i = 0; i < _gridModeItems.Length; i++)
                _gridModeItems[i].Checked = (int)_grid.Mode == i + 1;
            foreach (KeyValuePair<TabPage, ToolStripMenuItem> item in _showTabItems)
                item.Value.Checked = IsTabShown(item.Key);
        }

        /// <summary>
        /// The ShowTabs flag of a view's page.
        /// </summary>
        private static bool ShownInConfiguration(ShowTabs showTabs, TabPage page)
        {
            // Matches the page names AddView makes. Any other name counts as shown.
            switch (page.Name)
            {
                case "Trace": return showTabs.TRACETAB;
                case "Data": return showTabs.DATATAB;
                case "CANopenNodeScanner": return showTabs.CANOPENNODESCANNER;
                case "Send": return showTabs.SENDTAB;
                case "Graph": return showTabs.GRAPHTAB;
                default: return true;
            }
        }

        private void SetShownInConfiguration(ShowTabs showTabs, TabPage page, bool shown)
        {
            // Any other name changes nothing.
            switch (page.Name)
            {
                case "Trace": showTabs.TRACETAB = shown; break;
                case "Data": showTabs.DATATAB = shown; break;
                case "CANopenNodeScanner": showTabs.CANOPENNODESCANNER = shown; break;
                case "Send": showTabs.SENDTAB = shown; break;
                case "Graph": showTabs.GRAPHTAB = shown; break;
            }
        }

        /// <summary>
        /// Puts the pages where a configuration keeps them: grid mode and splits, each shown
        /// page in its section, the floating windows.
        /// </summary>
        private void ApplyTabLayout(cantrace_config config)
        {
            // Floating pages are docked first, so the layout is built in the grid. ApplyLayout
            // then floats pages again as the configuration says.
            _floatManager.DockAll();
            _grid.BeginUpdate();
            // A MODE outside 1 to 4 is clamped: 0 gives 1, and 7 gives 4.
            _grid.Mode = (TabGridMode)Math.Max(1, Math.Min(4, config._tabGrid.MODE));
            _grid.SplitX = config._tabGrid.SPLITX;
            _grid.SplitY = config._tabGrid.SPLITY;
            foreach (TabPage page in _pages)
            {
                int section;
                // A page without a SECTIONS entry goes into section 0.
                if (!ShownInConfiguration(config._showTabs, page))
                    _grid.RemoveTab(page);
                else
                    _grid.InsertTab(page, config._tabGrid.SECTIONS.TryGetValue(page.Name, out section) ? section : 0, false);
            }
            _grid.EndUpdate();
            UpdateViewMenus();
            // Each saved floating window becomes a FloatingLayoutEntry for the float manager.
            _floatManager.ApplyLayout(config._floatingWindows.WINDOWS.Select(w => new FloatingLayoutEntry(w.PAGENAME, w.BOUNDS, w.MAXIMIZED, w.FLOATING)).ToList());
        }

        /// <summary>
        /// Writes the shown tabs, the grid and the floating windows into a configuration.
        /// </summary>
        private void CollectTabLayout(cantrace_config current, cantrace_config config)
        {
            ShowTabs showTabs = config._showTabs;
            // Flags of tabs this window has no page for are carried over from current, so saving
            // keeps them.
            showTabs.SCRIPTINGTAB = current._showTabs.SCRIPTINGTAB;
            showTabs.STATISTICTAB = current._showTabs.STATISTICTAB;
            showTabs.CANOPENEMCYTAB = current._showTabs.CANOPENEMCYTAB;
            config._tabGrid.MODE = (int)_grid.Mode;
            config._tabGrid.SPLITX = _grid.SplitX;
            config._tabGrid.SPLITY = _grid.SplitY;
            foreach (TabPage page in _pages)
            {
                SetShownInConfiguration(showTabs, page, IsTabShown(page));
                // A floating page records the section it would dock into. A hidden page has no
                // section, and a section below 0 is not written.
                int section = _floatManager.IsFloating(page) ? _floatManager.GetDockSection(page) : _grid.SectionIndexOf(page);
                if (section >= 0)
                    config._tabGrid.SECTIONS[page.Name] = section;
            }
            // The float manager's layout is appended to the WINDOWS list of config.
            foreach (FloatingLayoutEntry entry in _floatManager.GetLayout())
                config._floatingWindows.WINDOWS.Add(new floating_window(entry.PageName, entry.Bounds, entry.Maximized, entry.Floating));
        }

        public CTraceListView TraceView
        {
            get { return _traceView; }
        }

        public DataListView DataView
        {
            get { return _dataView; }
        }

        public CANopenNodeScanner NodeScanner
        {
            get { return _nodeScanner; }
        }

        public SendGridView SendView
        {
            get { return _sendView; }
        }

        public PlotControl GraphView
        {
            get { return _graphView; }
        }

        /// <summary>
        /// A view asks for signals of the other views that hold some: the chosen ones are
        /// added to targetList.
        /// </summary>
        private void OnCopySignals(object sender, List<DBCSignal> targetList)
        {
            // The sender's own list is left out.
            List<DBCSignal> source = new List<DBCSignal>();
            foreach (ICANDataGUIInterface view in _views)
                if (view != sender && view.IsContainingDBCSignalList() && view.GetDBCSignalList() != null)
                    // Copies, as the views give their dialogs: the dialog changes nothing before OK.
                    source.AddRange(view.GetDBCSignalList().Select(signal => new DBCSignal(signal)));
            using (CopySignalsForm form = new CopySignalsForm(source, ref targetList))
                form.ShowDialog(this);
        }

        /// <summary>
        /// Ids and data in base 16 or 10, in every view.
        /// </summary>
        public void SetNumberBase(int numberBase)
        {
            // Only 16 and 10 check a menu item. Any other value still reaches the views, with
            // neither item checked.
            foreach (ICANDataGUIInterface view in _views)
                view.SetNumberBase(numberBase);
            _hexadecimalItem.Checked = numberBase == 16;
            _decimalItem.Checked = numberBase == 10;
        }

        #endregion

        #region Hardware

        private void OnChannelSetupClick(object sender, EventArgs e)
        {
            // The dialog starts from the current hardware section.
            using (ChannelSetupForm dialog = new ChannelSetupForm(_parser.m_XMLConfigurations._hardwareInterfases))
            {
                // The section is replaced, never changed in place, so the saved snapshot keeps
                // the old values to compare against.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _parser.m_XMLConfigurations._hardwareInterfases = dialog.GetHardwareInterfaces();
                    // The Send view follows the new setup at once. Devices already on bus change
                    // only at the next GoOnBus.
                    SetSendChannels();
                }
            }
        }

        /// <summary>
        /// Gives the Send tab the FD capability and the active devices of each bus from the
        /// channel table, then the buses it can send on.
        /// </summary>
        private void SetSendChannels()
        {
            hardware_interfaces hardware = _parser.m_XMLConfigurations._hardwareInterfases;
            string[] channels = ChannelNames();
            // Indexed by APPLICATIONCHANNEL, and entries outside the arrays are skipped. With
            // names "-1" to "2", channel 1 marks slot 1, the position of "1" in the list handed
            // over below, which leaves out "-1".
            bool[] canFd = new bool[channels.Length];
            bool[] active = new bool[channels.Length];
            active_can_interface playback = ChannelSetupForm.FindPlayback(hardware);
            foreach (active_can_interface entry in hardware.activeCanInterfaseList)
            {
                int channel = entry.APPLICATIONCHANNEL;
                // The playback entry is skipped, so it never marks a bus as active or FD.
                if (entry == playback || channel < 0 || channel >= channels.Length)
                    continue;
                // |= lets any active entry on a bus mark it. FD is marked only when that entry is
                // also active.
                active[channel] |= entry.CHANNELACTIVE;
                canFd[channel] |= entry.CHANNELACTIVE && entry.CANFDACTIVE;
            }
            _sendView.SetFDFormatindicator(canFd);
            _sendView.SetActiveDevices(active);
            // A frame goes to one bus, so "-1" (all) is not offered.
            _sendView.SetAvailableChannels(channels.Skip(1).ToArray());
        }

        public bool IsOnBus
        {
            get { return _isOnBus; }
        }

        /// <summary>
        /// The log-file playback device of the last time on bus, or null.
        /// </summary>
        public LoadLogFileDevice PlaybackDevice
        {
            get { return _playbackDevice; }
        }

        /// <summary>
        /// Creates the devices of the channel setup and starts them.
        /// </summary>
        public void GoOnBus()
        {
            if (_isOnBus)
                return;
            // The previous playback device, kept until now for its progress, is disposed.
            DisposePlaybackDevice();
            foreach (active_can_interface entry in _parser.m_XMLConfigurations._hardwareInterfases.activeCanInterfaseList)
            {
                // Inactive entries, and entries that CreateDevice returns no device for, are
                // skipped.
                IDevice device = entry.CHANNELACTIVE ? ChannelSetupForm.CreateDevice(entry) : null;
                if (device == null)
                    continue;
                device.SoftwareChannel = entry.APPLICATIONCHANNEL;
                device.Bitrate = (uint)entry.CANBUSSPEED;
                device.SamplePoint = entry.SAMPLINGPOINT;
                device.isSilent = entry.SILENT;
                device.isCanFd = entry.CANFDACTIVE;
                if (entry.CANFDACTIVE)
                    SetFdRates(device, entry);
                // Locked because SendToChannel reads _devices from device threads.
                lock (_devices)
                    _devices.Add(device);
            }
            // The playback entry is found separately. Its device reads from
            // ChannelSetupForm.LogFileInstance and joins _devices like a hardware device.
            active_can_interface playback = ChannelSetupForm.FindPlayback(_parser.m_XMLConfigurations._hardwareInterfases);
            if (playback != null && playback.CHANNELACTIVE && !string.IsNullOrEmpty(playback.LOGFILENAME))
            {
                LoadLogFileDevice device = new LoadLogFileDevice(ChannelSetupForm.LogFileInstance);
                device.LogFileName = playback.LOGFILENAME;
                device.RealTimeLogPlayBack = playback.REALTIMELOGPLAYBACK;
                device.LoopPlayback = playback.LOOPPLAYBACK;
                device.PlaybackChannel = playback.PLAYBACKCHANNEL;
                _playbackDevice = device;
                lock (_devices)
                    _devices.Add(device);
            }
            // Set before the devices open, so GoOffBus also closes devices that failed to start.
            _isOnBus = true;
            _isPaused = false;
            // Views on hidden tabs stay off bus.
            for (int i = 0; i < _views.Count; i++)
                if (IsTabShown(_pages[i]))
                    _views[i].SetCtrlOnOffBusState(true);
            _chipStateLabel.Text = "";
            List<string> failures = new List<string>();
            foreach (IDevice device in _devices.ToList())
            {
                // Handlers are attached before the channel opens, so events raised while opening
                // already arrive.
                device.CanMessageEvent += OnCanFrame;
                device.forceCANtraceToGoOffBusHandle += OnDeviceRequestsOffBus;
                device.onCANChipStateChange += OnChipStateChange;
                device.onDeviceUnplugged += OnDeviceUnplugged;
                // A device that fails stays in _devices; its failure is collected and the other
                // devices still start.
                try
                {
                    device.OpenChannel();
                    device.GoOnBus();
                    device.StartListening();
                    if (device.HasWarnings)
                        failures.Add("Channel " + device.SoftwareChannel + ": " + device.Warnings);
                }
                catch (CANHardwareException ex)
                {
                    failures.Add("Channel " + device.SoftwareChannel + " (" + device.Name + "): " + ex.Message);
                }
            }
            // Failures and warnings show together in the chip state label, joined by "; ".
            if (failures.Count > 0)
                _chipStateLabel.Text = string.Join("; ", failures);
            // The playback thread is released only after every device has been started.
            if (_playbackDevice != null)
                _playbackDevice.PauseThread(false);
            UpdateBusState();
        }

        /// <summary>
        /// CAN FD: the arbitration rate is the bus speed; the data rate and its sample point come
        /// from the offered text such as "8 Mbit/s, 60%".
        /// </summary>
        private static void SetFdRates(IDevice device, active_can_interface entry)
        {
            // For "8 Mbit/s, 60%", parts are "8 Mbit/s" and " 60%", so the data rate becomes 8 and
            // the sample point "60". Null or text without a comma leaves both values as the device
            // had them, and so does a rate that is not a number.
            device.CanFdNominalBitrate = (uint)entry.CANBUSSPEED;
            string[] parts = (entry.SAMPLINGPOINTFD ?? "").Split(',');
            uint rate;
            if (parts.Length >= 2 && uint.TryParse(parts[0].Replace("Mbit/s", "").Trim(), out rate))
            {
                device.CanFdDataBitrate = rate;
                device.SamplePointFdData = string.Join(",", parts, 1, parts.Length - 1).Replace("%", "").Trim();
            }
        }

        /// <summary>
        /// Stops and closes the devices.
        /// </summary>
        public void GoOffBus()
        {
            if (!_isOnBus)
                return;
            _isOnBus = false;
            // Stopping errors are ignored below, so every device is still closed and unhooked.
            foreach (IDevice device in _devices)
            {
                try
                {
                    device.StopListening();
                    device.GoOffBus();
                }
                catch (CANHardwareException)
                {
                }
                device.Close();
                device.CanMessageEvent -= OnCanFrame;
                device.forceCANtraceToGoOffBusHandle -= OnDeviceRequestsOffBus;
                device.onCANChipStateChange -= OnChipStateChange;
                device.onDeviceUnplugged -= OnDeviceUnplugged;
                // The playback device stays undisposed so its PlaybackProgress can still be shown.
                if (device != _playbackDevice)
                    device.Dispose();
            }
            lock (_devices)
                _devices.Clear();
            // Every view is told to go off bus, including views on hidden tabs that never went on
            // bus.
            foreach (ICANDataGUIInterface view in _views)
                view.SetCtrlOnOffBusState(false);
            _isPaused = false;
            UpdateBusState();
        }

        /// <summary>
        /// Holds or resumes the playback.
        /// </summary>
        public void SetPause(bool pause)
        {
            if (!_isOnBus)
                return;
            // Pause is set only while on bus. GoOnBus and GoOffBus reset it.
            _isPaused = pause;
            if (_playbackDevice != null)
                _playbackDevice.PauseThread(pause);
            foreach (ICANDataGUIInterface view in _views)
                view.SetPause(pause);
            UpdateBusState();
        }

        private void DisposePlaybackDevice()
        {
            if (_playbackDevice != null)
                _playbackDevice.Dispose();
            _playbackDevice = null;
        }

        /// <summary>
        /// A controller reports its state, on the device's thread.
        /// </summary>
        private void OnChipStateChange(ChipInfo chipInfo)
        {
            // Built on the device's thread. The label is changed on the UI thread through
            // BeginInvoke.
            string text = "Ch" + chipInfo.CHANNEL + ": " + chipInfo.CHIPSTATE;
            // BeginInvoke needs a window handle; once the form is disposed, the report is dropped.
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new MethodInvoker(() => _chipStateLabel.Text = text));
        }

        private void OnDeviceUnplugged(IDevice device)
        {
            // The unplug message is shown and the bus left, both on the UI thread.
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new MethodInvoker(() => { _chipStateLabel.Text = device.Name + " unplugged"; GoOffBus(); }));
        }

        /// <summary>
        /// A device asks to go off bus, on a thread of its own.
        /// </summary>
        private void OnDeviceRequestsOffBus()
        {
            // Queued to the UI thread. If the program is already off bus when it runs, GoOffBus
            // returns at once.
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new MethodInvoker(GoOffBus));
        }

        /// <summary>
        /// Every received frame passes here, on the thread of its device.
        /// </summary>
        private void OnCanFrame(CanMessageData msg)
        {
            // Environment.TickCount, in milliseconds, taken when the frame reaches this window.
            msg.ArriveTime = Environment.TickCount;
            // A played frame that goes out on a device shows as that device's send confirmation.
            if (msg.IsPlayback && SendToChannel(msg))
                return;
            // A played frame that could not be sent, and every other frame, reaches each view and
            // then FrameReceived.
            foreach (ICANDataGUIInterface view in _views)
                view.SendCANFrame(msg);
            // Copied to a local, so a handler removed on another thread between the test and the
            // call does no harm.
            NewCanMsgDelegate handler = FrameReceived;
            if (handler != null)
                handler(msg);
        }

        /// <summary>
        /// Sends a frame on the device of its software channel; a failure is reported to the
        /// frame's producer, and false returned.
        /// </summary>
        public bool SendToChannel(CanMessageData msg)
        {
            // The last matching device in _devices wins. The playback device is never chosen, so a
            // played frame is not sent back to it.
            IDevice device = null;
            lock (_devices)
                foreach (IDevice d in _devices)
                    if (d != _playbackDevice && d.SoftwareChannel == msg.SoftwareChannel)
                        device = d;
            try
            {
                if (device == null)
                    throw new CANHardwareException("No device on channel " + msg.SoftwareChannel + ".");
                device.SendCan(msg);
                return true;
            }
            catch (CANHardwareException ex)
            {
                // BeginInvoke, because this runs on device threads as well as on the UI thread.
                BeginInvoke(new MethodInvoker(() => _chipStateLabel.Text = ex.Message));
                msg.NotifySendFailed();
                return false;
            }
        }

        private void UpdateBusState()
        {
            // Pause is enabled only on bus, and it is unchecked off bus because GoOffBus resets
            // _isPaused.
            _goOnBusItem.Enabled = !_isOnBus;
            _goOffBusItem.Enabled = _isOnBus;
            _pauseItem.Enabled = _isOnBus;
            _pauseItem.Checked = _isPaused;
            _busStatusLabel.Text = _isOnBus ? (_isPaused ? "On bus (paused)" : "On bus") : "Off bus";
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // The label is empty from start-up until playback first runs, and again after each
            // GoOnBus that sets no playback device.
            if (_playbackDevice == null)
            {
                _playbackStatusLabel.Text = "";
                return;
            }
            int progress = _playbackDevice.PlaybackProgress;
            // A negative progress shows as "Playback: -- %", and 42 shows as "Playback: 42 %".
            _playbackStatusLabel.Text = "Playback: " + (progress < 0 ? "--" : progress.ToString()) + " %";
        }

        #endregion
    }
}
