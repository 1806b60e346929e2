/*
 * Shows live CANopen node states in a grid built from received frames with identifiers 0x701 to
 * 0x77F, and lets the user send a command to each node. Frames arrive through SendCANFrame,
 * possibly on another thread, where they are filtered and queued. While the control is on bus, one
 * worker thread drains the queue every 2 ms and another checks node lifetimes every 100 ms, and
 * both hand their work to the UI thread before touching the binding list behind the grid. Each
 * frame creates or updates one node entry, which is marked timed out when no frame arrives within
 * its editable timeout. Button clicks become two-byte frames raised through
 * NewCanFrameToSendEvent, and column widths are saved to and restored from the configuration
 * object.
 */
using CANLib;
using CanCommon;
using ConfigurationXMLParser;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace CANopenLibrary
{
    public partial class CANopenNodeScanner : UserControl, ICANDataGUIInterface
    {
        private String ControlName = "CANopenNodeScanner";
        /// <summary>
        /// Number base for the Node-ID column, 10 or 16; CellFormatting reads it to decide whether
        /// to show the 0x-prefixed hex text.
        /// </summary>
        private int _numBase = 10;

        /// <summary>
        /// Raised with the command frames built in CellContentClick; nothing is sent when no
        /// handler is attached.
        /// </summary>
        public event CANLib.NewCanMsgDelegate NewCanFrameToSendEvent;
        public event CopySignalsDelegate NewCopySignalsEvent;
        public event RequireChipStateDelegate RequireChipStateEvent;

        private ToolStripMenuItem _CANopenNodeScannerMenu;
        private String[] _availableChannels;
        private Thread _lifeTimeThread, _updateIncommingDataThread;
        /// <summary>
        /// Loop flags for the two worker threads; SetCtrlOnOffBusState sets and clears them, and
        /// each loop checks its flag once per pass.
        /// </summary>
        private bool _lifeTimeThreadRunning, _updateIncommingDataRunning;
        /// <summary>
        /// Frames handed over from SendCANFrame to the UI-thread processing; both sides lock on the
        /// queue object itself.
        /// </summary>
        private Queue<CanMessageData> _incommingCANMessage;
        /// <summary>
        /// Grid data source with one entry per node, as judged by the item type's equality; the
        /// marshalled processing and timeout checks change it on the UI thread.
        /// </summary>
        private BindingList<CANopenNodeScannerGridViewItem> _nodeScannerList;
        /// <summary>
        /// Replaces the designer grid at run time and carries all the columns, events and menus
        /// that are actually shown.
        /// </summary>
        private ModernDataGridView _dataGrid;

        public CANopenNodeScanner()
        {
            // The designer layout must exist first, because MyInitialize then removes it from
            // Controls and puts _dataGrid in its place.
            InitializeComponent();
            MyInitialize();
        }

        private void MyInitialize()
        {
            _nodeScannerList = new BindingList<CANopenNodeScannerGridViewItem>();
            _incommingCANMessage = new Queue<CanMessageData>();
            _availableChannels = new String[1];

            // Create the modern data grid and replace the default one.
            _dataGrid = new ModernDataGridView();
            _dataGrid.Dock = DockStyle.Fill;
            // Columns come only from SetupGridColumns; with auto-generation on, the bound item's
            // public properties would add extra columns.
            _dataGrid.AutoGenerateColumns = false;
            _dataGrid.AllowUserToAddRows = false;
            _dataGrid.AllowUserToDeleteRows = false;
            _dataGrid.RowHeadersVisible = false;
            _dataGrid.DataSource = _nodeScannerList;
            _dataGrid.ColumnHeadersHeight = 20;   // 20 px header
            _dataGrid.RowTemplate.Height = 22;     // 22 px rows
            _dataGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            Font gridFont = new Font("Segoe UI", 9F, FontStyle.Regular);
            _dataGrid.DefaultCellStyle.Font = gridFont;
            _dataGrid.AlternatingRowsDefaultCellStyle.Font = gridFont;

            // The designer wired these handlers to the grid that is removed below, so they are
            // wired again here for the grid that is shown.
            _dataGrid.CellBeginEdit += ui_canOpenNodeScannerGridView_CellBeginEdit;
            _dataGrid.CellEndEdit += ui_canOpenNodeScannerGridView_CellEndEdit;
            _dataGrid.CellContentClick += ui_canOpenNodeScannerGridView_CellContentClick;
            _dataGrid.CellFormatting += ui_canOpenNodeScannerGridView_CellFormatting;

            // Setup columns manually since modern grid needs manual column creation
            SetupGridColumns();

            // Removes the designer grid; its column fields stay alive, and only their Name values
            // are still used, as lookup keys into _dataGrid.Columns.
            this.Controls.Clear();
            this.Controls.Add(_dataGrid);

            // The main-menu entry and the right-click menu both end in Reset, which empties the
            // node list.
            _CANopenNodeScannerMenu = new ToolStripMenuItem("&CANopenNode Scanner", null, new ToolStripItem[] { new ToolStripMenuItem("Reset", null, Reset) });
            ContextMenu _contextMenu = new ContextMenu(new MenuItem[] { new MenuItem("Reset", new EventHandler(Reset)) });
            ContextMenu = _contextMenu;
            _dataGrid.ContextMenu = _contextMenu;
        }

        /// <summary>
        /// Column names here must match the designer field names and the literal names checked in
        /// CellContentClick and CellFormatting, and together with the column type they form the
        /// keys under which widths are saved. DataPropertyName binds the first four columns to item
        /// properties, and the button columns always show their own text. State Timeout is the only
        /// bound column left editable, so it is where a user gives a node its lifetime.
        /// </summary>
        private void SetupGridColumns()
        {
            _dataGrid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "ui_canOpenNodeScannerChnColumn",
                HeaderText = "Channel",
                DataPropertyName = "SoftwareChannel",
                Width = 65,
                ReadOnly = true
            });
            _dataGrid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "ui_canOpenNodeScannerIdColumn",
                HeaderText = "Node-ID",
                DataPropertyName = "Id",
                Width = 70,
                ReadOnly = true
            });
            _dataGrid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "ui_canOpenNodeScannerStateColumn",
                HeaderText = "State",
                DataPropertyName = "State",
                Width = 150,
                ReadOnly = true
            });
            _dataGrid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "ui_canOpenNodeScannerStateTimeout",
                HeaderText = "State Timeout (ms)",
                DataPropertyName = "StateTimeOut",
                Width = 125
            });
            _dataGrid.Columns.Add(new DataGridViewButtonColumn
            {
                Name = "ui_setStoppedColumn",
                HeaderText = "Set Stopped",
                Text = "Set Stopped",
                UseColumnTextForButtonValue = true,
                Width = 120
            });
            _dataGrid.Columns.Add(new DataGridViewButtonColumn
            {
                Name = "ui_setPreOpColumn",
                HeaderText = "Set Pre-operational",
                Text = "Set Pre-operational",
                UseColumnTextForButtonValue = true,
                Width = 140
            });
            _dataGrid.Columns.Add(new DataGridViewButtonColumn
            {
                Name = "ui_setOperationalColumn",
                HeaderText = "Set Operational",
                Text = "Set Operational",
                UseColumnTextForButtonValue = true,
                Width = 120
            });
            _dataGrid.Columns.Add(new DataGridViewButtonColumn
            {
                Name = "ui_rebootColumn",
                HeaderText = "Reset Node",
                Text = "Reset Node",
                UseColumnTextForButtonValue = true,
                Width = 120
            });
            // Fills the remaining width so the fixed-width columns keep their sizes when the
            // control grows.
            _dataGrid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Empty",
                HeaderText = "",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = true
            });
        }

        private void Reset(object sender, EventArgs e)
        {
            ClearData();
        }

        #region CANMesssageHandling
        /// <summary>
        /// Only filters and queues, because it may run off the UI thread; all grid work happens
        /// later in ProcessIncommingMessages.
        /// </summary>
        public void SendCANFrame(CanMessageData CANMessage)
        {
            // Only data frames are kept; error and remote frames are dropped before the identifier
            // check.
            if (CANMessage.isErrorFrame ||
                CANMessage.isRemoteFrame)
            {
                return;
            }

            // Only standard identifiers from 0x701 to 0x77F pass. For example 0x705 is queued,
            // while 0x700, 0x780 and any extended frame are ignored, so node 0 never appears.
            if (!CANMessage.isExtended && CANMessage.CanId_29bit >= 0x701 && CANMessage.CanId_29bit <= 0x77F)
            {
                lock (_incommingCANMessage)
                {
                    // The queued entry is a new CanMessageData built from the received one, not
                    // the caller's reference.
                    _incommingCANMessage.Enqueue(new CanMessageData(CANMessage));
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread: a call from the worker posts itself with BeginInvoke and returns
        /// at once, so the worker never waits on the UI. Several posts may pile up; the first
        /// drains everything under the lock, and later ones only handle what arrived since.
        /// </summary>
        private void ProcessIncommingMessages()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { ProcessIncommingMessages(); }));
                return;
            }

            //Process Incomming CAN Messages
            if (_incommingCANMessage.Count > 0)
            {
                // Taken before the list changes, so KeepSelectionCleared only clears a current
                // cell that did not exist before this update.
                bool noCurrentCell = _dataGrid.CurrentCell == null;
                lock (_incommingCANMessage)
                {
                    while (_incommingCANMessage.Count > 0)
                    {
                        // New data arrived in CAN-Buffer / local copy updateTime
                        CanMessageData newRecord = _incommingCANMessage.Dequeue();
                        // The node ID is the low byte of the identifier, e.g. 0x705 & 0xFF = 5 and
                        // 0x77F gives 127; the first data byte is passed on as the state value.
                        CANopenNodeScannerGridViewItem node = new CANopenNodeScannerGridViewItem(newRecord.SoftwareChannel, newRecord.CanId_32bit & 0xFF, newRecord.CanData[0]);
                        // Arrival time in TickCount milliseconds, later compared against
                        // StateTimeOut by the lifetime check.
                        node.ArriveTime = Environment.TickCount;
                        // check if the node is already in the node scanner list
                        int index = _nodeScannerList.IndexOf(node);
                        if (index == -1)
                        {
                            _nodeScannerList.Add(node);
                        }
                        else
                        {
                            // Existing entries are updated in place rather than replaced, so a
                            // StateTimeOut the user typed into the row is kept. State and
                            // IsTimedOut take the fresh item's values, which drops any " [Timed
                            // out]" suffix.
                            _nodeScannerList[index].SoftwareChannel = node.SoftwareChannel;
                            _nodeScannerList[index].Id = node.Id;
                            _nodeScannerList[index].State = node.State;
                            _nodeScannerList[index].IsTimedOut = node.IsTimedOut;
                            _nodeScannerList[index].ArriveTime = node.ArriveTime;
                        }
                    }
                }
                KeepSelectionCleared(noCurrentCell);
            }
        }

        /// <summary>
        /// Clears selection after data update as long as the current cell (blue frame) is hidden (editing mode not activated)
        /// </summary>
        /// <param name="noCurrentCell"></param>
        private void KeepSelectionCleared(bool noCurrentCell)
        {
            if (noCurrentCell && _dataGrid.CurrentCell != null)
            {
                _dataGrid.ClearSelection();
                _dataGrid.CurrentCell = null;
            }
        }

        // UpdateIncommingDataThread
        // handles the incomming CAN-Messages (_incommingCANMessage)
        //
        private void UpdateIncommingDataThread()
        {
            // A ThreadAbortException from KillAllSendingThreads is caught here, so an aborted loop
            // ends quietly.
            try
            {
                while (_updateIncommingDataRunning)
                {
                    // The 2 ms pause limits how often work is posted; each pass posts one
                    // BeginInvoke whether or not frames are waiting.
                    Thread.Sleep(2);
                    ProcessIncommingMessages();
                }
            }
            catch (ThreadAbortException) { }
        }
        #endregion CANMesssageHandling

        #region Watcher Thread
        // LifeTimeWatchThread
        // handles the signal timeout. It runs as long as the control is on bus.
        // 
        private void LifeTimeWatchThread()
        {
            try
            {
                while (_lifeTimeThreadRunning)
                {
                    // One timeout check is posted every 100 ms, so a node is flagged roughly up to
                    // 100 ms after its timeout has passed.
                    Thread.Sleep(100);
                    CheckForExpiredSignals();
                }
            }
            catch (ThreadAbortException) { }
        }

        /// <summary>
        /// Marshals itself to the UI thread like ProcessIncommingMessages, then scans every node. A
        /// StateTimeOut of 0 turns the check off for that node, and IsTimedOut keeps the suffix
        /// from being appended on every pass. Example: last frame at 50000, timeout 2000, check at
        /// 52100 appends " [Timed out]" once; the next check finds IsTimedOut set and leaves it.
        /// </summary>
        private void CheckForExpiredSignals()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { CheckForExpiredSignals(); }));
                return;
            }

            bool noCurrentCell = _dataGrid.CurrentCell == null;
            for (int i = 0; i < _nodeScannerList.Count; i++)
            {
                CANopenNodeScannerGridViewItem nodeScannerData = _nodeScannerList[i];
                if (nodeScannerData.StateTimeOut != 0 &&
                    IsSignalValueExpired(nodeScannerData.ArriveTime, nodeScannerData.StateTimeOut) &&
                    !nodeScannerData.IsTimedOut)
                {
                    nodeScannerData.State = nodeScannerData.State + " [Timed out]";
                    nodeScannerData.IsTimedOut = true;
                }
            }
            KeepSelectionCleared(noCurrentCell);
        }

        private bool IsSignalValueExpired(int ArriveTime, int LifeTime)
        {
            // ArriveTime and LifeTime are in milliseconds. With ArriveTime 10000 and LifeTime 500,
            // the node counts as expired once TickCount passes 10500. The difference stays right
            // when the tick counter wraps.
            if (Environment.TickCount - ArriveTime > LifeTime)
            {
                return true;
            }

            return false;
        }

        #endregion Watcher Thread

        /// <summary>
        /// Bus statistics play no part in this control.
        /// </summary>
        public void SendCANBusStatistic(CanBusStatisticInfo CANBusStatisticInfo)
        {
        }

        #region User Interface

        public ToolStripMenuItem GetMainMenuItem()
        {
            return _CANopenNodeScannerMenu;
        }

        public void SetCtrlOnOffBusState(bool isOnBus)
        {
            if (isOnBus)
            {
                // The flags are set before the threads start, so their loops run at once. Going
                // off-bus only clears the flags, and each loop ends after its current sleep.
                // Threads of an earlier on-bus period that have not yet seen their flag cleared
                // are ended first.
                KillAllSendingThreads();
                _lifeTimeThreadRunning = true;
                _updateIncommingDataRunning = true;

                _lifeTimeThread = new System.Threading.Thread(new ThreadStart(LifeTimeWatchThread));
                _lifeTimeThread.Name = "CANopenNodeScanner LifeTimeThread";
                _lifeTimeThread.Start();
                _updateIncommingDataThread = new System.Threading.Thread(new ThreadStart(UpdateIncommingDataThread));
                _updateIncommingDataThread.Name = "Update Incomming Data Thread";
                _updateIncommingDataThread.Start();
            }
            else
            {
                _lifeTimeThreadRunning = false;
                _updateIncommingDataRunning = false;
            }
        }

        /// <summary>
        /// Keeps its own copy of the array, so later changes by the caller do not reach this
        /// control; a null argument throws on Length.
        /// </summary>
        public void SetAvailableChannels(String[] availableChannels)
        {
            _availableChannels = new String[availableChannels.Length];
            availableChannels.CopyTo(_availableChannels, 0);
        }

        public void SetPause(bool isPaused) { }

        public void SetFDFormatindicator(bool[] setFDf) { }

        /// <summary>
        /// Saves all configurations to the configuration File.
        /// Stores all custom GUI configuration 
        /// </summary>
        /// <param name="conf"></param>
        public void GetControlConfigurationToSave(ref ConfXMLFileDef.cantrace_config conf)
        {
            // Nothing is saved before the grid exists.
            if (_dataGrid == null) return;
            for (int i = 0; i < _dataGrid.Columns.Count; i++)
            {
                // The key is the column's full type name joined to its Name, e.g.
                // System.Windows.Forms.DataGridViewButtonColumn followed by ui_rebootColumn, so
                // restoring matches by column and not by position. Only the width is stored, with
                // 0 passed as the other value.
                string columnRef = _dataGrid.Columns[i].GetType().ToString() + _dataGrid.Columns[i].Name;
                int width = _dataGrid.Columns[i].Width;
                conf._canopenNodeScannerTabConfig._headerColumnList.Add(columnRef, new ConfXMLFileDef.HeaderColumn(columnRef, 0, width));
            }
        }

        /// <summary>
        /// Restores the configuration from the Configuration File for the DataGridView.
        /// Restores Column widths.
        /// </summary>
        /// <param name="conf"></param>
        public void SetLoadedConfigurationToControl(ref ConfXMLFileDef.cantrace_config conf)
        {
            if (_dataGrid == null) return;
            // Widths are restored only when the saved list has exactly as many entries as the grid
            // has columns, so a set saved for a different column layout is ignored as a whole.
            // When the counts match, a column whose key is missing keeps the width given in
            // SetupGridColumns.
            if (_dataGrid.Columns.Count == conf._canopenNodeScannerTabConfig._headerColumnList.Count)
            {
                for (int i = 0; i < _dataGrid.Columns.Count; i++)
                {
                    string columnRef = _dataGrid.Columns[i].GetType().ToString() + _dataGrid.Columns[i].Name;
                    if (conf._canopenNodeScannerTabConfig._headerColumnList.ContainsKey(columnRef))
                    {
                        ConfXMLFileDef.HeaderColumn hc = conf._canopenNodeScannerTabConfig._headerColumnList[columnRef];
                        _dataGrid.Columns[i].Width = hc.COLUMNWIDTH;
                    }
                }
            }
        }

        public bool IsContainingDBCSignalList()
        {
            return false;
        }

        /// <summary>
        /// Returns null rather than an empty list, in line with IsContainingDBCSignalList returning
        /// false.
        /// </summary>
        public List<DBCSignal> GetDBCSignalList()
        {
            return null;
        }

        public void SetDBCSignalList(List<DBCSignal> signalList)
        {
            // no processing of this method
        }

        public void SetMenuItemVisible(bool value)
        {
            _CANopenNodeScannerMenu.Visible = value;
        }

        public string GetStatusBarInfo()
        {
            return "";
        }

        public void SetCounter(StatisticCounter _statisticCounter)
        {
            // no processing of this method
        }

        public void RefreshControlData()
        {
        }

        /// <summary>
        /// Interface definition ICANDataGUIInterface
        /// </summary>
        public void ClearData()
        {
            // Removes every node; frames still waiting in the queue add their nodes again on the
            // next processing pass.
            _nodeScannerList.Clear();
            if (_dataGrid != null)
                _dataGrid.Invalidate();
        }

        public void SetControlListHandle(ControlListDelegate getControlList)
        {
            // not used in this control
        }

        /// <summary>
        /// Only 10 and 16 are accepted, and any other value throws ArgumentException. The column
        /// format D or X is set here, but in base 16 the text actually shown comes from
        /// CellFormatting, which reads _numBase.
        /// </summary>
        public void SetNumberBase(int value)
        {
            _numBase = value;
            // The designer field is used only for its Name, which matches the column of the same
            // name in _dataGrid.
            if (_dataGrid != null && _dataGrid.Columns.Contains(ui_canOpenNodeScannerIdColumn.Name))
            {
                if (value == 10)
                {
                    _dataGrid.Columns[ui_canOpenNodeScannerIdColumn.Name].DefaultCellStyle.Format = "D";
                }
                else if (value == 16)
                {
                    _dataGrid.Columns[ui_canOpenNodeScannerIdColumn.Name].DefaultCellStyle.Format = "X";
                }
                else
                    throw new ArgumentException("Invalid number base: " + value);
            }
        }

        public String getName()
        {
            return ControlName;
        }

        /// <summary>
        /// Aborts both worker threads if they are still running; their loops catch
        /// ThreadAbortException and end.
        /// </summary>
        public void KillAllSendingThreads()
        {
            if (_lifeTimeThread != null && _lifeTimeThread.IsAlive)
            {
                _lifeTimeThread.Abort();
            }
            if (_updateIncommingDataThread != null && _updateIncommingDataThread.IsAlive)
            {
                _updateIncommingDataThread.Abort();
            }
        }

        #region Data Grid Events

        private void ui_canOpenNodeScannerGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // While a cell is being edited, list changes from incoming frames raise no events, so
            // the grid is not refreshed from the list under the editor.
            _nodeScannerList.RaiseListChangedEvents = false;
        }

        private void ui_canOpenNodeScannerGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Nodes added and state changes made during the edit raised no events, so the grid is
            // bound to the list again and the State column is repainted here.
            _nodeScannerList.RaiseListChangedEvents = true;
            _nodeScannerList.ResetBindings();
            if (_dataGrid.Columns.Contains(ui_canOpenNodeScannerStateColumn.Name))
                _dataGrid.InvalidateColumn(_dataGrid.Columns[ui_canOpenNodeScannerStateColumn.Name].Index);
        }

        private void ui_canOpenNodeScannerGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on headers come with index -1 and send nothing.
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
            {
                return;
            }

            CANopenNodeScannerGridViewItem nodeScannerItem = _dataGrid.Rows[e.RowIndex].DataBoundItem as CANopenNodeScannerGridViewItem;
            if (nodeScannerItem != null && NewCanFrameToSendEvent != null)
            {
                CanMessageData cmd = new CanMessageData();
                cmd.SoftwareChannel = nodeScannerItem.SoftwareChannel;
                // Commands go out on identifier 0 with two data bytes: byte 0 holds the command
                // and byte 1 the node ID. For example, Set Operational on node 5 sends the data 01
                // 05.
                cmd.CanId_32bit = 0x00;
                cmd.Dlc = 2;
                cmd.CanData[1] = (byte)nodeScannerItem.Id;
                string columnName = _dataGrid.Columns[e.ColumnIndex].Name;

                if (columnName.Equals("ui_setStoppedColumn"))
                {
                    cmd.CanData[0] = 2; //stop device
                }
                else if (columnName.Equals("ui_setPreOpColumn"))
                {
                    cmd.CanData[0] = 128; //set device to preOp               
                }
                else if (columnName.Equals("ui_setOperationalColumn"))
                {
                    cmd.CanData[0] = 1; //set device opertional
                }
                else if (columnName.Equals("ui_rebootColumn"))
                {
                    cmd.CanData[0] = 129; //reset
                }
                else
                    return;

                // Text columns never get here, because they fall through to the return above and
                // send nothing.
                NewCanFrameToSendEvent(cmd);
            }
        }

        private void ui_canOpenNodeScannerGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;
            // Only the Node-ID column in base 16 is rewritten: the value is parsed as UInt32 and
            // shown with a 0x prefix, so 127 becomes 0x7F. Setting FormattingApplied stops the
            // grid from applying the column's X format on top.
            if (_dataGrid.Columns[e.ColumnIndex].Name == "ui_canOpenNodeScannerIdColumn" &&
                _numBase == 16 &&
                e.Value != null &&
                UInt32.TryParse(Convert.ToString(e.Value), out UInt32 nodeId))
            {
                e.Value = "0x" + Convert.ToString(nodeId, 16).ToUpper();
                e.FormattingApplied = true;
            }
        }
        #endregion

        #endregion User Interface

        /// <summary>
        /// Does the same as the Reset menu entries and clears all nodes.
        /// </summary>
        public void ToolbarReset()
        {
            Reset(this, EventArgs.Empty);
        }
    }
}
