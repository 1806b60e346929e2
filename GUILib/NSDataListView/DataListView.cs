/*
 * Shows the latest decoded values of a chosen set of CAN signals in a read-only grid. The signal
 * list is turned by _UpdateSignalView into one CDataSignalItem per signal. Each item goes into the
 * base view-list buffer and into a grid row whose Tag points back to it. SendCANFrame writes
 * incoming frame data into matching items while holding the lock on _viewListBuffer, and sets
 * NewMessage. A 250 ms UI timer redraws the grid only when that flag or a clear request is set.
 * While on the bus, a background watch thread marks stale values as undefined, and the font size
 * is kept in the current user's registry.
 */
using System;
using System.Threading;
using DBCReader;
using CANLib;
using NSDataPresenter;
using System.Collections.Generic;
using CanCommon;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ComponentModel;
using System.Globalization;
using ConfXMLFileDef;
using J1939;

namespace GUILib.NSDataListView
{
    #region "CDataListView"
    /// <summary>
    /// Grid control that implements ICANDataGUIInterface, so the host drives it through frames, bus
    /// state, menus and the configuration load and save calls below.
    /// </summary>
    public class DataListView : ViewList.ViewListControl, ICANDataGUIInterface
    {
        /// <summary>
        /// Counts rows added through AddLine since the last rebuild of the view.
        /// </summary>
        private int signalCount;
        private ToolStripMenuItem _dataMenu;
        /// <summary>
        /// Signal selection dialog. It reads and writes this control's list through the delegates
        /// wired in SetDelegatesAndEvents.
        /// </summary>
        private SignalConfigurationView _signalConfigurationView = new SignalConfigurationView(SignalConfigurationView.SourceView.Data);
        /// <summary>
        /// Configured signals that the grid is rebuilt from. Saving, loading and the dialog all
        /// work on this list.
        /// </summary>
        private List<DBCSignal> _SignalArrayList = new List<DBCSignal>();
        private ToolStripMenuItem _normalFontMenuItem;
        private ToolStripMenuItem _largeFontMenuItem;
        public event NewCanMsgDelegate NewCanFrameToSendEvent;
        public event RequireChipStateDelegate RequireChipStateEvent;
        public event CopySignalsDelegate NewCopySignalsEvent;
        public event EventHandler FontChangedToLarge;
        public event EventHandler FontChangedToNormal;
        private Thread _lifeTimeThread;
        private DBCSignal _msgSignal;
        /// <summary>
        /// Stores the last bus state passed to SetCtrlOnOffBusState.
        /// </summary>
        private bool _onBus = false;
        /// <summary>
        /// Clear request set by the menus and by going on the bus. The next timer tick that runs
        /// blanks every value cell and then resets the flag.
        /// </summary>
        private bool isclearMessages;
        private string ControlName = "data";
        private string[] _availableChannels;
        /// <summary>
        /// Loop condition of the watch thread. It is set to false to let that thread end on its own
        /// instead of aborting it.
        /// </summary>
        private bool _lifeTimeWatchThreadIsRunning;

        private ModernDataGridView _dataGrid;
        private System.Windows.Forms.Timer _uiRefreshTimer;
        private ModernDataGridViewScrollHost _dataGridViewScrollHost;
        private IContainer components;


        #region "Font size configuration"
        /// <summary>
        /// Registry location under HKEY_CURRENT_USER where the chosen font size ("Normal" or
        /// "Large") is kept between runs.
        /// </summary>
        private string _GuiSizeRegistryPath = @"SOFTWARE\RenneRa\CANtrace\";
        private string _GuiSizeRegistryKey = "GuiSize";
        private string _guiSize = "Normal";
        #endregion

        /// <summary>
        /// Translates CAN identifiers, so that stored signal ids and incoming frame ids can be
        /// compared in the same form.
        /// </summary>
        J1939ProtocolLayer myJ1939ProtocolLayer = new J1939ProtocolLayer();

        public DataListView()
        {
            // The grid must exist before the stored font size is applied further down, so
            // MyInitialize runs before the registry read.
            InitializeComponent();
            MyInitialize();
            SetDelegatesAndEvents();

            _lifeTimeWatchThreadIsRunning = true;

            try
            {

                // A missing key is created with "Normal". A missing or unknown value falls through
                // to the last branch, so the view always starts at one of the two known sizes.
                RegistryKey Key = Registry.CurrentUser.OpenSubKey(_GuiSizeRegistryPath, RegistryKeyPermissionCheck.ReadSubTree);
                if (Key != null)
                {
                    _guiSize = Convert.ToString(Key.GetValue(_GuiSizeRegistryKey));
                }
                else
                {
                    Key = (Registry.CurrentUser.CreateSubKey(_GuiSizeRegistryPath));
                    Key.SetValue(_GuiSizeRegistryKey, "Normal");
                    _guiSize = "Normal";
                }
                Key.Close();

                if (_guiSize == "Normal")
                {
                    // Normal is 9 pt text with 22-pixel rows and Large is 12 pt with 28-pixel
                    // rows, the same pairs set by SelectNormalFont and SelectLargeFont.
                    _fontSize = 9;
                    _lineSpacing = 6;
                }
                else if (_guiSize == "Large")
                {
                    _fontSize = 12;
                    _lineSpacing = 8;
                }
                else
                {
                    _fontSize = 9;
                    _lineSpacing = 6;
                    _guiSize = "Normal";
                }

                font = new Font("Segoe UI", _fontSize);
                if (_dataGrid != null)
                {
                    _dataGrid.DefaultCellStyle.Font = font;
                    _dataGrid.AlternatingRowsDefaultCellStyle.Font = font;
                    _dataGrid.RowTemplate.Height = _guiSize == "Normal" ? 22 : 28;
                }
            }
            catch (Exception ex)
            {
                // Any registry or font error is shown to the user, and the control stays at its
                // default size.
                ModernMessageBox.Show(ex.ToString(), "Error saving Gui Size", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1, 0);
            }
        }

        private void SetDelegatesAndEvents()
        {
            // The dialog gets a copy of the signal list and the channels, and it hands edits back
            // through UpdateSignalList, which rebuilds the grid.
            _signalConfigurationView.GetSignalListFromParent = new SignalConfigurationView.GetSignalListDelegate(this.GetSignalList);
            _signalConfigurationView.GetAvailableChannelsFromParent = new SignalConfigurationView.GetAvailableChannelsDelegate(this.GetAvailableChannels);
            _signalConfigurationView.UpdateParentSignalList = new SignalConfigurationView.UpdateParenSignalListDelegate(this.UpdateSignalList);
            _signalConfigurationView.CopySignalsEvent += new CopySignalsDataDelegate(_dataConfForm_CopySignalsEvent);

        }


        /// <summary>
        /// Returns a new list with each signal passed through the DBCSignal copy constructor.
        /// Adding or removing entries in the dialog therefore does not change _SignalArrayList
        /// until UpdateSignalList is called.
        /// </summary>
        private List<DBCSignal> GetSignalList()
        {
            List<DBCSignal> CopyOfSignalList = new List<DBCSignal>();
            foreach (DBCSignal itemSignal in _SignalArrayList)
            {
                CopyOfSignalList.Add(new DBCSignal(itemSignal));
            }
            return CopyOfSignalList;
        }
        public void UpdateSignalList(List<DBCSignal> modifiedSignalList)
        {
            // Keeps a new list object rather than the caller's list, then rebuilds all rows from
            // it.
            _SignalArrayList = new List<DBCSignal>(modifiedSignalList);
            _UpdateSignalView();
        }

        private string[] GetAvailableChannels()
        {
            return _availableChannels;
        }

        /// <summary>
        /// Passes a copy request from the dialog on to whoever listens on NewCopySignalsEvent.
        /// </summary>
        private void _dataConfForm_CopySignalsEvent(List<DBCSignal> targetList)
        {
            NewCopySignalsEvent(this, targetList);
        }

        /// <summary>
        /// Builds the grid, its menus and the refresh timer. The column names "PhysicalValue" and
        /// "RawValue" are the keys RefreshGridData writes through.
        /// </summary>
        private void MyInitialize()
        {
            _SignalArrayList = new List<DBCSignal>();

            // Create the DataGridView
            _dataGrid = new ModernDataGridView();
            _dataGrid.Dock = DockStyle.Fill;
            _dataGrid.ReadOnly = true;
            _dataGrid.AllowUserToAddRows = false;
            _dataGrid.AllowUserToDeleteRows = false;
            _dataGrid.AllowUserToResizeRows = false;
            _dataGrid.RowHeadersVisible = false;
            _dataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _dataGrid.ColumnHeadersHeight = 20;
            _dataGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;

            _dataGrid.Columns.Add("Name", "Name");
            _dataGrid.Columns.Add("PhysicalValue", "Physical Value");
            _dataGrid.Columns.Add("RawValue", "Raw Value");
            _dataGrid.Columns.Add("Channel", "Channel");
            _dataGrid.Columns["Name"].Width = 243;
            _dataGrid.Columns["PhysicalValue"].Width = 184;
            _dataGrid.Columns["RawValue"].Width = 85;
            _dataGrid.Columns["Channel"].Width = 70;

            // The grid becomes the only child control and fills the view.
            this.Controls.Clear();
            this.Controls.Add(_dataGrid);

            _uiRefreshTimer = new System.Windows.Forms.Timer();
            // The 250 ms interval matches the refresh cycle reported by GetStatusBarInfo.
            _uiRefreshTimer.Interval = 250;
            _uiRefreshTimer.Tick += this.UiRefreshTimer_Tick;
            _uiRefreshTimer.Start();

            // The Normal and Large items are kept in fields so that DataMenu_DropDownOpening can
            // set their check marks.
            _normalFontMenuItem = new ToolStripMenuItem("Normal", null, SelectNormalFont);
            _largeFontMenuItem = new ToolStripMenuItem("Large", null, SelectLargeFont);
            _dataMenu = new ToolStripMenuItem("&Data", null, new ToolStripItem[]{new ToolStripMenuItem("Clear Values", null, new EventHandler(ClearValues)),
            new ToolStripMenuItem("Configure Signals...", null, new EventHandler(ConfigurateDatabase)),
            new ToolStripMenuItem("Font", null, new ToolStripItem[]{_normalFontMenuItem,
            _largeFontMenuItem})});
            _dataMenu.DropDownOpening += new EventHandler(DataMenu_DropDownOpening);
            // The context menu repeats the main-menu entries with the same handlers.
            // FontSizeContextMenu_Popup expects Normal at index 0 and Large at index 1, as built
            // here.
            MenuItem fontSizeMenu = new MenuItem("Font", new MenuItem[]{ new MenuItem("Normal", new EventHandler(SelectNormalFont)) { RadioCheck = true },
            new MenuItem("Large", new EventHandler(SelectLargeFont)) { RadioCheck = true }});
            fontSizeMenu.Popup += new EventHandler(FontSizeContextMenu_Popup);
            ContextMenu gridContextMenu = new ContextMenu(new MenuItem[]{new MenuItem("Clear Values", new EventHandler(ClearValues)),
            new MenuItem("Configure Signals...", new EventHandler(ConfigurateDatabase)),
            fontSizeMenu});
            this.ContextMenu = gridContextMenu;
            _dataGrid.ContextMenu = gridContextMenu;

            // Attaches the custom scroll host to the grid once, after all columns and menus are
            // set up.
            _dataGridViewScrollHost = ModernDataGridViewScrollHost.Attach(_dataGrid);
        }

        public void ConfigurateDatabase(object sender, EventArgs e)
        {
            AddRemoveSignal();
        }

        /// <summary>
        /// Shows the signal dialog and rebuilds the grid from _SignalArrayList only when the dialog
        /// returns OK.
        /// </summary>
        public void AddRemoveSignal()
        {
            if (_SignalArrayList == null)
            {
                _SignalArrayList = new List<DBCSignal>();
            }

            if (DialogResult.OK == _signalConfigurationView.ShowDialog(this) && (_SignalArrayList != null))
            {
                _UpdateSignalView();
            }
        }

        /// <summary>
        /// Returns the value-description text when the raw value has one, and otherwise the
        /// physical value followed by the unit. For example, a raw value of 3 with the description
        /// {3: "On"} gives "On", and with no description gives something like "12.5 V". The item's
        /// DisplayType is left set to Physical.
        /// </summary>
        private string GetFormattedPhysicalValue(CDataSignalItem data)
        {
            // Value descriptions are keyed by the raw value.
            data.DisplayType = ValueFormats.Decimal;
            string rawValue = data.GetPrintableValue();
            data.DisplayType = ValueFormats.Physical;
            string StringValue = data.GetPrintableValue();
            long longResult;
            if (Int64.TryParse(rawValue, out longResult))
            {
                if (data.SignalValueDesc.ContainsKey(longResult))
                {
                    return data.SignalValueDesc[longResult];
                }
            }
            return StringValue + " " + data.strUnit;
        }

        /// <summary>
        /// Base 16 gives a zero-padded "0x" string and any other base gives decimal. The width is
        /// one hex digit per started nibble of the signal length. For example, a 10-bit signal with
        /// value 5 gives (10+3)/4 = 3 digits, which is "0x005".
        /// </summary>
        private string GetFormattedRawValue(CDataSignalItem data, int numberBase)
        {
            data.DisplayType = numberBase == 16 ? ValueFormats.Hex : ValueFormats.Decimal;
            string ret = data.GetPrintableValue();
            // An IEEE float or double is printed in decimal in either base, and is kept as it is.
            if (numberBase == 16 && data.DataType != DataTypes.ieee_float && data.DataType != DataTypes.ieee_double)
            {
                int length = (data.iLength + 3) / 4;
                // The printable value was requested in hex format just above, so it is parsed back
                // as base 16.
                ulong dec = Convert.ToUInt64(ret, 16);
                ret = $"0x{dec.ToString($"X{length}")}";  //value printed in hexa format
            }
            return ret;
        }

        /// <summary>
        /// Matches an incoming frame against every configured signal item, while holding the lock
        /// that the watch thread and the UI tick also take. An item takes the frame when its stored
        /// id equals the primary or secondary translation of the frame id, and the frame's channel
        /// equals the item's channel or the item's channel is -1 (any channel). A multiplexed item
        /// also needs the multiplexor signal, decoded from this frame, to equal its own multiplexor
        /// value.
        /// </summary>
        public void SendCANFrame(CanMessageData newMsg)
        {
            CDataSignalItem data;
            DataPresenterPhysical presenter = new DataPresenterPhysical();

            try
            {
                lock (_viewListBuffer)
                {
                    for (int index = 0; index < _viewListBuffer.FixedViewListCount; index++)
                    {
                        data = (CDataSignalItem)_viewListBuffer.GetFixedViewListItemAt(index);

                        // Items assigned to channel -2 never take frames and do not mark the
                        // buffer as changed.
                        if (data.DatabaseAssignChannel == -2)
                            continue;

                        // any new message received
                        _viewListBuffer.NewMessage = true;
                        // Stored ids were translated with the primary translation in
                        // _UpdateSignalView, so the incoming id is tried in both translated forms.
                        if (data.canId_32bit == myJ1939ProtocolLayer.CanId_32_PrimaryDBCTranslation(newMsg.CanId_32bit) || data.canId_32bit == myJ1939ProtocolLayer.CanId_32_SecondaryDBCTranslation(newMsg.CanId_32bit)) // found message
                        {
                            if (data.isMultiplexed)
                            {
                                //is multiplex message

                                if (data.MultiplexorValue == Convert.ToUInt32(presenter.GetDataPresentated(data.MultiplexorSignal, newMsg.CanData, CultureInfo.InvariantCulture)))
                                {

                                    //correct multiplexer
                                    if ((newMsg.SoftwareChannel == data.DatabaseAssignChannel) || (data.DatabaseAssignChannel == -1))
                                    {
                                        //message from right channel

                                        data.ArriveTime = newMsg.ArriveTime;
                                        // Clearing FirstDataValue lets RefreshGridData show this
                                        // item's value instead of blanks.
                                        data.FirstDataValue = false;

                                        // CAN message can be < 8 bytes for normal CAN messages. 
                                        // For CANFD can be less.
                                        // Dlc can be used to check how many bytes. It should not be getting less than the configured signal bytes.

                                        data.SetNewData(newMsg.CanData);

                                    }
                                }
                            }
                            else
                            {
                                //not a multiplexer message
                                if ((newMsg.SoftwareChannel == data.DatabaseAssignChannel) || (data.DatabaseAssignChannel == -1))
                                {
                                    //message from right channel

                                    data.ArriveTime = newMsg.ArriveTime;
                                    // Same update as the multiplexed branch, without the
                                    // multiplexor check.
                                    data.FirstDataValue = false;

                                    // CAN message can be < 8 bytes for normal CAN messages. 
                                    // For CANFD can be less.
                                    // Dlc can be used to check how many bytes. It should not be getting less than the configured signal bytes.

                                    data.SetNewData(newMsg.CanData);
                                }
                            }
                        }
                    }
                }
            }
            catch (KeyNotFoundException) { }
        }

        /// <summary>
        /// Only sets the clear flag. The values are blanked on the next timer tick that runs while
        /// updates are enabled.
        /// </summary>
        public void ClearValues(object sender, EventArgs e)
        {
            ClearSignalValues();
        }

        private void ClearSignalValues()
        {
            isclearMessages = true;            
        }

        private void DataMenu_DropDownOpening(object sender, EventArgs e)
        {
            // The check marks come from the current font size, so they match no matter whether the
            // size was set from the menu, the toolbar or the registry.
            _normalFontMenuItem.Checked = font.Size == 9f;
            _largeFontMenuItem.Checked = font.Size == 12f;
        }

        private void FontSizeContextMenu_Popup(object sender, EventArgs e)
        {
            Menu.MenuItemCollection items = ((MenuItem)sender).MenuItems;
            items[0].Checked = font.Size == 9f;
            items[1].Checked = font.Size == 12f;
        }

        /// <summary>
        /// Writes the current size name to the registry, creating the key if needed. It is called
        /// when the configuration is saved, not when the size changes.
        /// </summary>
        private void UpdateFontSize()
        {
            try
            {
                RegistryKey Key = Registry.CurrentUser.OpenSubKey(_GuiSizeRegistryPath, true);
                if (Key != null)
                {
                    Key.SetValue(_GuiSizeRegistryKey, _guiSize);
                }
                else
                {
                    Key = (Registry.CurrentUser.CreateSubKey(_GuiSizeRegistryPath));
                    Key.SetValue(_GuiSizeRegistryKey, _guiSize);
                }
                Key.Close();
            }
            catch (Exception ex)
            {
                ModernMessageBox.Show(ex.ToString(), "Error saving Gui Size", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1, 0);
            }
        }

        /// <summary>
        /// Applies 9 pt text and resizes the row template and every existing row, then lets
        /// listeners react through FontChangedToNormal.
        /// </summary>
        protected void SelectNormalFont(object sender, EventArgs e)
        {

            _lineSpacing = 6;
            _fontSize = 9;
            _guiSize = "Normal";
            font = new Font("Segoe UI", _fontSize);
            if (_dataGrid != null)
            {
                _dataGrid.DefaultCellStyle.Font = font;
                _dataGrid.AlternatingRowsDefaultCellStyle.Font = font;
                _dataGrid.RowTemplate.Height = 22;
                foreach (DataGridViewRow row in _dataGrid.Rows)
                {
                    row.Height = 22;
                }
            }
            SetPrintLength();
            OnFontChangedToNormal(EventArgs.Empty);
        }
        /// <summary>
        /// Same as SelectNormalFont, with 12 pt text and 28-pixel rows.
        /// </summary>
        protected void SelectLargeFont(object sender, EventArgs e)
        {
            _lineSpacing = 8;
            _fontSize = 12;
            _guiSize = "Large";
            font = new Font("Segoe UI", _fontSize);
            if (_dataGrid != null)
            {
                _dataGrid.DefaultCellStyle.Font = font;
                _dataGrid.AlternatingRowsDefaultCellStyle.Font = font;
                _dataGrid.RowTemplate.Height = 28;
                foreach (DataGridViewRow row in _dataGrid.Rows)
                {
                    row.Height = 28;
                }
            }
            SetPrintLength();
            OnFontChangedToLarge(EventArgs.Empty);
        }

        /// <summary>
        /// Registers an item in the base buffer under a key built from its name. FirstDataValue is
        /// set so that the row shows blanks until a matching frame arrives.
        /// </summary>
        public void AddLine(CDataSignalItem inData)
        {
            inData.FirstDataValue = true;
            SignalNameKey key = new SignalNameKey(inData.Key);
            IComparable inMsg = key;
            base.AddLine(inMsg, inData, (long)1);
            signalCount++;
        }

        /// <summary>
        /// Runs on the UI thread every 250 ms and does nothing while _bUpdate is false.
        /// </summary>
        private void UiRefreshTimer_Tick(object sender, EventArgs e)
        {
            if (!_bUpdate) return;

            bool newMessageOrClearRequest = false;
            lock (_viewListBuffer)
            {
                // The flag is reset under the same lock that SendCANFrame sets it under, so a
                // frame arriving after this point causes the next tick to redraw.
                if (_viewListBuffer.NewMessage || isclearMessages)
                {
                    newMessageOrClearRequest = true;
                    _viewListBuffer.NewMessage = false;
                }
            }

            // Always refresh on clear; otherwise only refresh when new data arrived.
            if (newMessageOrClearRequest)
            {
                // isclearMessages is reset only after the redraw, because RefreshGridData reads it
                // to blank every row.
                RefreshGridData();
                isclearMessages = false;
            }
        }

        /// <summary>
        /// Redraws every row from the item in its Tag. A clear request or a signal that has never
        /// received data gives blanks. An expired value gives "--" once. Otherwise, any item with
        /// an arrival time gives formatted values.
        /// </summary>
        private void RefreshGridData()
        {
            if (_dataGrid == null || _dataGrid.IsDisposed)
                return;

            foreach (DataGridViewRow row in _dataGrid.Rows)
            {
                CDataSignalItem data = row.Tag as CDataSignalItem;
                if (data == null) continue;

                if (isclearMessages || data.FirstDataValue)
                {
                    row.Cells["PhysicalValue"].Value = "";
                    row.Cells["RawValue"].Value = "";
                }
                else if (data.isUndefined)
                {
                    row.Cells["PhysicalValue"].Value = "";
                    row.Cells["RawValue"].Value = "--";
                    // The expiry flag is used up here, so "--" is written once for each expiry
                    // found by CheckForExpiredSignals.
                    data.isUndefined = false;
                }
                else if (data.ArriveTime != 0)
                {
                    row.Cells["PhysicalValue"].Value = GetFormattedPhysicalValue(data);
                    row.Cells["RawValue"].Value = GetFormattedRawValue(data, NumberFormat);
                }
            }
        }
        /// <summary>
        /// Clears the base data and switches it to a fixed list, then adds one item and one grid
        /// row per configured signal in list order. Rows start with "--" in both value columns and
        /// carry their item in Tag, which is how RefreshGridData finds the data that SendCANFrame
        /// updates.
        /// </summary>
        private void _UpdateSignalView()
        {
            lock (this)
            {
                base.ClearDataValues();
                FixedView = true;
            }

            lock (this)
            {
                signalCount = 0;

                if (_dataGrid != null && !_dataGrid.IsDisposed)
                    _dataGrid.Rows.Clear();

                foreach (DBCSignal signal in _SignalArrayList)
                {
                    // The message id is stored already translated with the primary translation,
                    // which SendCANFrame relies on when comparing.
                    CDataSignalItem data = new CDataSignalItem(myJ1939ProtocolLayer.CanId_32_PrimaryDBCTranslation(signal.MessageCanIdentifier), signal.SignalFullName, signal.SignalName, signal.SignalShortName, signal.iStartBit, signal.iFormat,
                                                               signal.ValueFormat, signal.iLength, signal.strUnit, signal.dFactor, signal.dOffset, signal.SoftwareChannel, (DataTypes)signal.DataType, signal.MultiplexorValue, signal.isMultiplexed,
                                                               signal.dMinimum, signal.dMaximum, signal.SignalUniqueIdentifier, signal.DataValidityTime, signal.MultiplexorSignal, signal.SignalValueDesc, signal.SourceNode);

                    AddLine(data);

                    if (_dataGrid != null && !_dataGrid.IsDisposed)
                    {
                        int rowIndex = _dataGrid.Rows.Add(
                            data.ShortName,
                            "--",
                            "--",
                            data.DatabaseAssignChannel.ToString()
                        );
                        _dataGrid.Rows[rowIndex].Tag = data;
                    }
                }
            }
        }

        /// <summary>
        /// Restores column widths saved under "SP.Windows.HeaderSection" plus the header text, then
        /// rebuilds _SignalArrayList by looking up each saved signal in DataBasesManager by
        /// database, id, channel and name. The grid is not rebuilt here. RefreshControlData or the
        /// dialog's OK path does that from the list.
        /// </summary>
        public void SetLoadedConfigurationToControl(ref cantrace_config m_XMLConfigurations)
        {

            _SignalArrayList.Clear();
            try
            {
                if (m_XMLConfigurations._dataTabConfig._headerColumnList != null)
                {

                    // collect parameters from GUI
                    foreach (DataGridViewColumn column in _dataGrid.Columns)
                    {
                        string headertext = "SP.Windows.HeaderSection" + column.HeaderText;
                        if (m_XMLConfigurations._dataTabConfig._headerColumnList.ContainsKey(headertext))
                        {
                            HeaderColumn hc = m_XMLConfigurations._dataTabConfig._headerColumnList[headertext];
                            // Errors while restoring widths are ignored, so the signals are still
                            // loaded with the default widths.
                            column.Width = hc.COLUMNWIDTH;
                        }
                    }
                }
            }
            catch (Exception) { }

            foreach (ConfiguredSignalXml element in m_XMLConfigurations._cantraceDatabase.signalsInUseList)
            {
                CCanMessageObject selectedMsg = DataBasesManager.Instance.GetMessageFromMessageList(Convert.ToUInt32(element.MessageCanIdentifier), Convert.ToInt32(element.DatabaseAssignedChannel), element.DatabaseName);
                CSignalObject clickedSignal = DataBasesManager.Instance.GetSignal(element.DatabaseName, selectedMsg.STRMESSAGE, Convert.ToUInt32(element.MessageCanIdentifier), Convert.ToInt32(element.DatabaseAssignedChannel), element.SignalName);
                // The short name and validity time come from the saved configuration rather than
                // from the database lookup.
                _msgSignal = new DBCSignal(element.DatabaseName, element.DatabaseAssignedChannel, selectedMsg, clickedSignal);
                _msgSignal.SignalShortName = element.SignalShortName;
                _msgSignal.DataValidityTime = element.DataValidityTime;

                _SignalArrayList.Add(_msgSignal);
            }
        }

        /// <summary>
        /// Writes column widths under the same key format that SetLoadedConfigurationToControl
        /// reads. Each configured signal is appended with the fields needed to find it again in the
        /// databases, and the font size is stored in the registry.
        /// </summary>
        public void GetControlConfigurationToSave(ref cantrace_config m_XMLConfigurations)
        {
            m_XMLConfigurations._dataTabConfig._headerColumnList.Clear();
            // collect parameters from GUI
            foreach (DataGridViewColumn column in _dataGrid.Columns)
            {
                string headertext = "SP.Windows.HeaderSection" + column.HeaderText;
                // The width is the only value restored from this entry. The 0 is not read back by
                // SetLoadedConfigurationToControl.
                m_XMLConfigurations._dataTabConfig._headerColumnList.Add(headertext, new HeaderColumn(headertext, 0, column.Width));
            }

            foreach (DBCSignal element in _SignalArrayList)
            {
                ConfiguredSignalXml configuredSignalXml = new ConfiguredSignalXml();
                configuredSignalXml.SignalName = element.SignalName;
                configuredSignalXml.SignalFullName = element.SignalFullName;
                configuredSignalXml.SignalShortName = element.SignalShortName;
                configuredSignalXml.MessageName = element.MessageName;
                configuredSignalXml.DatabaseName = element.DatabaseName;
                configuredSignalXml.DatabaseAssignedChannel = element.SoftwareChannel;
                configuredSignalXml.MessageCanIdentifier = element.MessageCanIdentifier;
                configuredSignalXml.DataValidityTime = element.DataValidityTime;
                m_XMLConfigurations._cantraceDatabase.signalsInUseList.Add(configuredSignalXml);
            }
            UpdateFontSize();
            // Resets the dialog's legend selection to the first entry after each save.
            _signalConfigurationView.SelectedItemInLegend = 0;
        }

        //This is the thread that examines the current time and recurringly checks if some signal data has expired
        private void LifeTimeWatchThread()
        {
            // Checks about every 100 ms, so the thread ends within roughly one sleep after its
            // flag is cleared.
            while (_lifeTimeWatchThreadIsRunning)
            {
                Thread.Sleep(100);
                CheckForExpiredSignals();
            }
        }
        //This function checks if some signals has expired and then clears data on appropriate line
        private void CheckForExpiredSignals()
        {
            // Items are only changed under the lock that SendCANFrame and the UI tick also take.
            bool anythingChanged = false;
            // The items are cleared under the lock SendCANFrame takes to update them.
            lock (_viewListBuffer)
            {
                for (int index = 0; index < _viewListBuffer.FixedViewListCount; index++)
                {
                    CDataSignalItem data = (CDataSignalItem)_viewListBuffer.GetFixedViewListItemAt(index);
                    if (IsSignalValueExpired(data.ArriveTime, data.TimeToLive))
                    {
                        data.ClearData();
                        data.isUndefined = true;
                        anythingChanged = true;
                    }
                }
                // Marks the buffer as changed, so the UI timer redraws and shows "--" for the
                // items that expired.
                if (anythingChanged) _viewListBuffer.NewMessage = true;
            }
        }

        //Returns true if the given signal value has timed out
        //Attributes: ArriveTime - When the signal value arrived to the system
        //            LifeTime - In how many milliseconds the signal value expires
        private bool IsSignalValueExpired(int ArriveTime, int LifeTime)
        {
            // A life time of 0 means the value never expires.
            if (LifeTime == 0)
            {
                return false;
            }
            // Environment.TickCount is in milliseconds, the same clock as ArriveTime. For example,
            // a value that arrived at 1000 with a LifeTime of 500 counts as expired once TickCount
            // passes 1500. The difference stays right when the tick counter wraps.
            if (System.Environment.TickCount - ArriveTime > LifeTime)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Ends the watch thread by clearing its loop flag. The thread finishes after its current
        /// sleep and check.
        /// </summary>
        public void KillAllSendingThreads()
        {
            //Stopping problem CSS49219. Thread.Abort causes problem when trying to shut down CANtrace
            _lifeTimeWatchThreadIsRunning = false;
        }

        private void _StartLifeTimeThread()
        {
            // A new watch thread is started on each switch onto the bus, once the one of the last
            // time on bus has been told to stop and has ended.
            KillAllSendingThreads();
            // Join blocks the caller for up to about one 100 ms cycle. The flag is set back to
            // true only after the old thread has exited, so two watch threads never run at the
            // same time.
            if (_lifeTimeThread != null)
                _lifeTimeThread.Join();
            _lifeTimeWatchThreadIsRunning = true;
            _lifeTimeThread = new Thread(new ThreadStart(LifeTimeWatchThread));
            _lifeTimeThread.Name = "DataListView LifeTimeThread";
            _lifeTimeThread.Start();
        }

        public void SendCANBusStatistic(CanBusStatisticInfo CANBusStatisticInfo)
        {

        }

        public ToolStripMenuItem GetMainMenuItem()
        {
            return _dataMenu;
        }

        public void SetCtrlOnOffBusState(bool isOnBus)
        {
            // _bUpdate gates the UI timer, so the grid is refreshed while on the bus and once more
            // when it goes off, with what arrived since the last tick.
            _bUpdate = isOnBus;
            // Stores the bus state. The watch thread is started below when going on the bus and
            // told to stop when going off.
            _onBus = isOnBus;
            if (isOnBus)
            {
                // clear messages on arrived
                isclearMessages = true;

                // Expiry checking runs only while on the bus.
                _StartLifeTimeThread();
            }
            else
            {
                KillAllSendingThreads();
                // A clear asked for when going on bus comes before the frames shown here.
                isclearMessages = false;
                // Redraws right away, on the caller's thread, with whatever arrived since the last
                // tick.
                RefreshGridData();
            }
        }

        public void SetAvailableChannels(string[] availableChannels)
        {
            _availableChannels = availableChannels;
        }

        public void SetFDFormatindicator(bool[] setFDf)
        {

        }

        public void SetPause(bool isPaused)
        {
            return;
        }

        /// <summary>
        /// Returns true whenever the list object exists, even when it has no signals.
        /// </summary>
        public bool IsContainingDBCSignalList()
        {
            if (_SignalArrayList != null)
                return true;
            return false;
        }

        public void SetDBCSignalList(List<DBCSignal> signalList)
        {

        }
        public void SetControlListHandle(ControlListDelegate getControlList)
        {
            return;
        }
        public void SetMenuItemVisible(bool value)
        {
            _dataMenu.Visible = value;
        }
        public string GetStatusBarInfo()
        {
            // Matches the 250 ms refresh timer set in MyInitialize.
            return "Refresh cycle is 250ms";
        }
        public void RefreshControlData()
        {
            // Rebuilds the items and grid rows from _SignalArrayList, for example after
            // SetLoadedConfigurationToControl has filled it.
            _UpdateSignalView();
        }
        public void ClearData()
        {
            // Removes the signals, the buffered items and the grid rows together, so no row keeps
            // an item the buffer no longer holds.
            _SignalArrayList.Clear();
            _viewListBuffer.ClearFixedViewList();
            _viewListBuffer.ClearBuffer();
            if (_dataGrid != null && !_dataGrid.IsDisposed)
                _dataGrid.Rows.Clear();
        }
        public void SetNumberBase(int value)
        {
            // 16 makes GetFormattedRawValue print hex and any other value prints decimal. The grid
            // is redrawn at once rather than waiting for a tick.
            NumberFormat = value;
            if (_dataGrid != null && !_dataGrid.IsDisposed)
                RefreshGridData();
        }
        public void SetCounter(StatisticCounter _statisticCounter)
        {

        }
        public List<DBCSignal> GetDBCSignalList()
        {
            // Returns the live list, unlike GetSignalList, so changes made by the caller affect
            // what the next rebuild or save uses.
            return _SignalArrayList;
        }
        public string getName()
        {
            return ControlName;
        }

        public void OpenSignalConfigurationView()
        {
            // Unlike AddRemoveSignal, the dialog result is not used here.
            _signalConfigurationView.ShowDialog();
        }
        public void ToolbarClearValues()
        {
            ClearValues(this, EventArgs.Empty);
        }
        public void ChangeToNormalFont()
        {
            SelectNormalFont(this, EventArgs.Empty);
        }
        public void ChangeToLargeFont()
        {
            SelectLargeFont(this, EventArgs.Empty);
        }
        protected virtual void OnFontChangedToLarge(EventArgs e)
        {
            FontChangedToLarge?.Invoke(this, e);
        }
        protected virtual void OnFontChangedToNormal(EventArgs e)
        {
            FontChangedToNormal?.Invoke(this, e);
        }
        public int GetFontSize()
        {
            return _fontSize;
        }

        /// <summary>
        /// Clears the watch thread's loop flag before the base control is disposed. The thread is
        /// not joined, so it may run one more check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            KillAllSendingThreads();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets only the designer layout values. The grid and menus are built in MyInitialize.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Name = "DataListView";
            this.ResumeLayout(false);
        }
    }
    #endregion
}
