/*
 * Hosts a grid of CAN frames to transmit above a grid of the signals in the selected frame, and
 * keeps each row's editable cells consistent with its channel, DLC and FD flags. Rows are
 * SendCanMessageDataGridItem objects in a BindingList bound to the upper grid. Adding from the
 * database dialog, loading a configuration and rebinding all end in the same helpers
 * (MultiplexorIndicator, CheckFDFandRTR, TextBoxGreyOut, setSendButtonStates), which recompute
 * per-cell read-only flags and colours from the data. The host drives the control through the
 * ICANDataGUIInterface methods: it supplies the channel list, the per-channel FD table, the
 * active-device table and the on-bus state, which together decide whether a row's Send button
 * works. Pressing Send starts that row's own sending, with NewCanFrameToSendEvent as its outlet,
 * and frames from the bus are passed to every row's protocol engine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CanCommon;
using CANLib;
using System.Globalization;

using VisualStyles = System.Windows.Forms.VisualStyles;
using System.Reflection;
using log4net;

namespace GUILib
{
    public partial class SendGridView : UserControl, ICANDataGUIInterface
    {
        /// <summary>
        /// Number base for entry and display: 16 makes the ID, data and raw-value cells parse and
        /// show hex, and any other value makes the parsers read decimal. SetNumberBase is the only
        /// writer, so it stays 0 (decimal parsing) until that is called.
        /// </summary>
        private int _numBase;
        private ToolStripMenuItem _sendMenu;
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Backing list for the upper grid; every row other than the new-row line is bound to one
        /// item here, and rows are added or removed through this list rather than through the
        /// grid's Rows.
        /// </summary>
        private BindingList<SendCanMessageDataGridItem> _sendCanMessageList;
        /// <summary>
        /// Per-channel flag saying whether CAN FD frames are allowed, indexed by the numeric
        /// software channel. CheckFDFandRTR maps out-of-range channels to entry 0, but the
        /// channel-change handler indexes it directly.
        /// </summary>
        private bool[] _setFDF;
        /// <summary>
        /// Values offered by the DLC combo column. It starts as 0..8, and DLCs found in the
        /// database or in a loaded configuration are appended and the list is re-sorted, so the
        /// combo can show larger values too.
        /// </summary>
        private List<uint> _dlcList;
        /// <summary>
        /// Set by SetCtrlOnOffBusState; no Send button is enabled while this is false.
        /// </summary>
        private bool _isOnBus = false;
        /// <summary>
        /// Per-channel flag for whether a device is active, indexed by the numeric software
        /// channel; setSendButtonStates checks its length and null before indexing.
        /// </summary>
        private bool[] _isActiveDevices;
        /// <summary>
        /// Scroll hosts returned by ModernDataGridViewScrollHost.Attach for the two grids; they are
        /// kept in fields and not read again in this class.
        /// </summary>
        ModernDataGridViewScrollHost _sendDataGridViewScrollHost;
        ModernDataGridViewScrollHost _signalsGridViewScrollHost;
        /// <summary>
        /// True while SelectionChanged has switched the message grid from EditOnEnter to
        /// EditOnKeystrokeOrF2 because a whole row was selected; it lets the handler restore
        /// EditOnEnter only when it was the one that changed it.
        /// </summary>
        bool _dataGridViewEditsuspended = false;

        /// <summary>
        /// Designer setup must run before MyInitializeComponent, which reads the grids and binding
        /// sources it creates.
        /// </summary>
        public SendGridView()
        {
            log.Debug("Initializing");
            InitializeComponent();
            MyInitializeComponent();
        }

        /// <summary>
        /// Attaches the scroll hosts, binds the message grid to _sendCanMessageList with column
        /// generation off so only the designer columns appear, and turns on the new-row line. The
        /// same three actions (add, remove, remove all) are offered twice: as the Send drop-down
        /// returned by GetMainMenuItem and as the control's context menu. DlcInitialize then swaps
        /// the DLC binding source onto _dlcList, and AllowNew lets later code call Add on that
        /// binding source.
        /// </summary>
        private void MyInitializeComponent()
        {
            _sendDataGridViewScrollHost = ModernDataGridViewScrollHost.Attach(ui_senddataGridView);
            _signalsGridViewScrollHost = ModernDataGridViewScrollHost.Attach(ui_dgSignalsGridView);

            _sendCanMessageList = new BindingList<SendCanMessageDataGridItem>();
            _sendCanMessageList.AllowNew = true;

            ui_senddataGridView.AutoGenerateColumns = false;
            ui_senddataGridView.DataSource = _sendCanMessageList;
            ui_senddataGridView.AllowUserToAddRows = true;
            ui_senddataGridView.ClearSelectionOnOutsideClick = false;
            ui_senddataGridView.ClearSelectionOnEmptyAreaClick = true;

            ui_dgSignalsGridView.AutoGenerateColumns = false;

            _sendMenu = new ToolStripMenuItem("&Send");

            _sendMenu.DropDownItems.Add(new ToolStripMenuItem("Add Message...", null, AddMessage));
            _sendMenu.DropDownItems.Add(new ToolStripMenuItem("Remove", null, RemoveMessage));
            _sendMenu.DropDownItems.Add(new ToolStripMenuItem("Remove All", null, RemoveAll));
            this.ContextMenu = new System.Windows.Forms.ContextMenu();
            this.ContextMenu.MenuItems.Add(new MenuItem("Add Message...",AddMessage));
            this.ContextMenu.MenuItems.Add(new MenuItem("Remove",RemoveMessage));
            this.ContextMenu.MenuItems.Add(new MenuItem("Remove All", RemoveAll));
            DlcInitialize();
            dlcListBindingSource.AllowNew = true;

        }

        /// <summary>
        /// Rebuilds the DLC choices from scratch, which also drops any extra DLCs added from a
        /// database or configuration; ClearData calls this for that reason.
        /// </summary>
        private void DlcInitialize()
        {
            _dlcList = new List<uint> { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
            // The literal is already ascending; the Sort only matters as the same step the other
            // DLC-adding paths repeat after appending.
            _dlcList.Sort();
            dlcListBindingSource.DataSource = _dlcList;
        }

        /// <summary>
        /// Shows the database message picker, and when it returns exactly one message, appends a
        /// new row built from it. The dialog writes its picks into messageList, which is passed in
        /// empty; closing it with nothing picked, or with more than one, adds no row but the
        /// row-state refresh below still runs.
        /// </summary>
        protected void AddMessage(object sender, System.EventArgs e)
        {
            log.Debug("AddMessage");
            List<DBCMessage> messageList = new List<DBCMessage>();

            try
            {
                // The dialog takes the channel names as a plain array, so the binding source is
                // copied item by item; every item is expected to be a string, or the foreach cast
                // throws.
                string[] availablechannels = new string[softwareChannelsListBindingSource.Count];
                int i = 0;
                foreach (string str in softwareChannelsListBindingSource)
                {
                    availablechannels[i++] = str;
                }

                Form addDBCSignalForm = new AddSignalDBCForm(availablechannels, null, null, null, messageList, true, false, SignalConfigurationView.SourceView.SendView);
                addDBCSignalForm.StartPosition = FormStartPosition.CenterParent;
                addDBCSignalForm.ShowDialog();

                // Only one DBCMessage is created when adding a single message
                if (messageList.Count == 1)
                {
                    // Each row gets its own J1939ProtocolEngine instance; SendCANFrame later feeds
                    // received frames to it through ProtocolEngine.
                    IProtocolEngine transportProtocol = new J1939.J1939ProtocolEngine();
                    SendCanMessageDataGridItem tempMessage = new SendCanMessageDataGridItem(transportProtocol);
                    DBCMessage dbcMessage = messageList[0];

                    tempMessage.SoftwareChannel = dbcMessage.SoftwareChannel;
                    tempMessage.CanId_32bit = dbcMessage.ICANID_32bit;
                    tempMessage.isExtended = dbcMessage.IsExtendedId;
                    tempMessage.MessageName = dbcMessage.STRMESSAGE;
                    tempMessage.Comments = dbcMessage.STRCOMMENT;
                    tempMessage.Dlc = dbcMessage.Dlc;
                    // CreateSignalList must come after ID, channel and DLC are set, since the
                    // signal list is built from those; UpdateData then runs once the signal list
                    // exists.
                    tempMessage.CreateSignalList();
                    tempMessage.UpdateData();

                    // The open edit is cancelled and the grid detached before the list changes, so
                    // the grid does not react to the Add while bound; it is rebound once the list,
                    // DLC choices and channels are updated.
                    ui_senddataGridView.CancelEdit();
                    ui_senddataGridView.DataSource = null;
                    // A DLC missing from the combo list would make the bound DLC cell fail
                    // validation when shown, so it is appended and the list re-sorted first.
                    // Example: a database message with DLC 12 adds 12 after 8.
                    if (!dlcListBindingSource.Contains(dbcMessage.Dlc))
                    {
                        dlcListBindingSource.Add(dbcMessage.Dlc);
                        _dlcList.Sort();
                    }
                    _sendCanMessageList.Add(tempMessage);

                    // Refreshing the channel source makes the channel combo cells reread their
                    // items before the grid is rebound.
                    this.softwareChannelsListBindingSource.ResetBindings(true);
                    ui_senddataGridView.DataSource = _sendCanMessageList;
                }

                // These calls re-derive colours and read-only flags for all rows, because
                // rebinding recreates the rows and the per-cell settings made earlier are not
                // kept.
                MultiplexorIndicator(ui_senddataGridView.RowCount);

                CheckFDFandRTR();
                TextBoxGreyOut();
                setSendButtonStates();
                disableSoftwareChannelDropDownMenu();

            }
            catch (NullReferenceException ex)
            {
                // Only null references are caught and logged; any other exception from the dialog
                // or the item passes to the caller.
                log.Error("AddMessage", ex);
            }
        }

        /// <summary>
        /// Paints the data-byte cells covered by each multiplexor signal light blue, for rows 0 to
        /// rowCount-1. The signals come from the database entry matched by the row's ID and
        /// channel. Colours are only set here; AddDataBaseData clears one row's data cells before
        /// calling this again.
        /// </summary>
        protected void MultiplexorIndicator(int rowCount)
        {
            for (int row = 0; row < rowCount; row++)
            {
                // The new-row line has no SendCanMessageDataGridItem bound, so it fails the
                // pattern and is skipped.
                if (ui_senddataGridView.Rows[row].DataBoundItem is SendCanMessageDataGridItem tempCANObject)
                {
                    foreach (DBCReader.CSignalObject signal in DataBasesManager.Instance.GetMessageFromMessageList(tempCANObject.CanId_32bit, tempCANObject.SoftwareChannel).SIGNALOBJLIST)
                    {
                        if (signal.isMultiPlextor)
                        {
                            // The first data column is the one right after the DLC column, so the
                            // start cell is that index plus the signal's start byte. With the
                            // designer order the DLC column is index 7, so a start bit of 19 gives
                            // 7 + 2 + 1 = 10, the D2 column.
                            int startCell = ui_senddataGridView.Columns["ui_dlcColumn"].Index + signal.iStartBit / 8 + 1;
                            int startBitIndex;
                            // The start position inside the first byte depends on iFormat. For
                            // iFormat 0 the index is (startBit + 9 - length % 8) % 8; for example,
                            // start bit 7 and length 4 give (7 + 9 - 4) % 8 = 4. Any other iFormat
                            // uses startBit % 8.
                            if (signal.iFormat == 0)
                            {
                                startBitIndex = (signal.iStartBit + 8 + 1 - (signal.iLength % 8)) % 8;
                            }
                            else
                            {
                                startBitIndex = signal.iStartBit % 8;
                            }

                            // Cells touched equals bits from the start index to the end, rounded
                            // up to whole bytes. Example: start index 7 and length 8 give 15 / 8 =
                            // 1 with remainder 7, so 2 cells are coloured.
                            int cellAmount = (startBitIndex + signal.iLength) / 8;
                            if (((startBitIndex + signal.iLength) % 8) != 0)
                            {
                                cellAmount++;
                            }

                            for (int i = 0; i < cellAmount; i++)
                            {
                                ui_senddataGridView.Rows[row].Cells[startCell + i].Style.BackColor = ColorTranslator.FromHtml("#64BAFF");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every message that has a selected cell; selecting several cells in one row
        /// removes that row once, since the HashSet keeps each row a single time.
        /// </summary>
        protected void RemoveMessage(object sender, System.EventArgs e)
        {
            log.Debug("RemoveMessage");
            HashSet<DataGridViewRow> rowsToDelete = new HashSet<DataGridViewRow>();

            foreach (DataGridViewCell cell in ui_senddataGridView.SelectedCells)
            {
                // The new-row line has no message behind it and cannot be removed, so it is left
                // out.
                if (cell.OwningRow.IsNewRow == false)
                {
                    rowsToDelete.Add(cell.OwningRow);
                }
            }

            // The current cell leaves the rows first, so the grid does not move it onto the
            // new-row line while they go. No row is selected then, so the signal grid is emptied.
            ui_senddataGridView.CurrentCell = null;
            // The signal grid may be showing a removed message's signals, so it is unbound before
            // the removal.
            ui_dgSignalsGridView.DataSource = null;
            foreach (DataGridViewRow row in rowsToDelete)
            {
                if (row.DataBoundItem is SendCanMessageDataGridItem message)
                {
                    // Sending is stopped before the item leaves the list, so no row that is gone
                    // keeps transmitting.
                    message.StopSend();
                    _sendCanMessageList.Remove(message);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation first; only a Yes answer goes on to ClearData, which also stops
        /// all sending.
        /// </summary>
        protected void RemoveAll(object sender, System.EventArgs e)
        {
            if (ModernMessageBox.Show("Are you sure you want to remove all messages ?", "Warning!",
                                      MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ClearData();
            }
        }


// ICANDataGUIInterface 
        public event CANLib.NewCanMsgDelegate NewCanFrameToSendEvent;
        public event CanCommon.CopySignalsDelegate NewCopySignalsEvent;
        /// <summary>
        /// Passes every received frame that did not come from this application to the protocol
        /// engine of each row, so each engine sees the bus traffic.
        /// </summary>
        public void SendCANFrame(CANLib.CanMessageData CANMessage)
        {
            // SendGridView isn't interested in CAN frames that originate from the control itself
            if (CANMessage.IsInternal) { return; }

            foreach (SendCanMessageDataGridItem message in _sendCanMessageList)
            {
                message.ProtocolEngine.ProcessNewCanFrame(CANMessage);
            }
        }
        public void SendCANBusStatistic(CanCommon.CanBusStatisticInfo CANBusStatisticInfo)
        {
            // Do nothing
        }

        public ToolStripMenuItem GetMainMenuItem()
        {
            return _sendMenu;
        }

        /// <summary>
        /// Going off bus stops all rows first; then every row's Send button is re-evaluated against
        /// the new state and the grid repainted so locked buttons are drawn greyed.
        /// </summary>
        public void SetCtrlOnOffBusState(bool isOnBus)
        {
            if (!isOnBus)
            {
                KillAllSendingThreads();
            }
            _isOnBus = isOnBus;
            setSendButtonStates();
            ui_senddataGridView.Invalidate();
        }

        /// <summary>
        /// The array is kept by reference and read later by CheckFDFandRTR and the channel-change
        /// handler; nothing is recomputed here, so callers follow up with something that refreshes
        /// rows, such as SetAvailableChannels.
        /// </summary>
        public void SetFDFormatindicator(bool[] setFDf)
        {
            _setFDF = setFDf;
        }

        /// <summary>
        /// Kept by reference for setSendButtonStates and the channel-change handler; a null here
        /// disables every Send button in setSendButtonStates.
        /// </summary>
        public void SetActiveDevices(bool[] isActiveDevices)
        {
            _isActiveDevices = isActiveDevices;
        }

        /// <summary>
        /// Replaces the channel choices with the given names, in order, then rebinds the grid and
        /// recomputes FD, DLC and Send-button states for every row, since these depend on the
        /// channel.
        /// </summary>
        public void SetAvailableChannels(string[] availableChannels)
        {
            // Cancelling the open edit first keeps a half-edited channel combo from committing a
            // value that is about to disappear from its list.
            ui_senddataGridView.CancelEdit();
            softwareChannelsListBindingSource.Clear();

            for (int i = 0; i < availableChannels.Length; i++)
            {
                softwareChannelsListBindingSource.Add(availableChannels[i]);
            }
            this.softwareChannelsListBindingSource.ResetBindings(true);
            // Reassigning DataSource rebinds the grid, which recreates rows; the following calls
            // restore their per-cell states.
            ui_senddataGridView.DataSource = _sendCanMessageList;
            CheckFDFandRTR();            
            TextBoxGreyOut();
            setSendButtonStates();
        }

        public void SetPause(bool isPaused)
        {
            // Do nothing
        }

        /// <summary>
        /// Writes one header entry per column, keyed by column type name plus column name, then one
        /// send-frame entry per message. The Description column fills the remaining width, so a
        /// fixed 200 is stored in place of its current width.
        /// </summary>
        public void GetControlConfigurationToSave(ref ConfXMLFileDef.cantrace_config conf)
        {
            for (int i = 0; i < ui_senddataGridView.Columns.Count; i++)
            {
                string id = ui_senddataGridView.Columns[i].GetType().ToString() + ui_senddataGridView.Columns[i].Name;
                int columnWidth = ui_senddataGridView.Columns[i].Width;
                if (ui_senddataGridView.Columns[i].Name == "ui_CommentsColumn")
                {
                    columnWidth = 200;
                }
                conf._sendtabframe._headerColumnList.Add(id,
                new ConfXMLFileDef.HeaderColumn(id, 0, columnWidth));
            }

            for (int i = 0; i < _sendCanMessageList.Count; i++)
            {
                ConfXMLFileDef.can_send_frame tempSendFrame = new ConfXMLFileDef.can_send_frame();

                SendCanMessageDataGridItem sendMsg = _sendCanMessageList[i];
                tempSendFrame.ChannelNumber = sendMsg.SoftwareChannel;
                tempSendFrame.Id_32bit = sendMsg.CanId_32bit;
                // Convert.ToByte throws OverflowException for a DLC above 255; values up to 255
                // are stored as they are.
                tempSendFrame.DLC = Convert.ToByte(sendMsg.Dlc);
                tempSendFrame.Extended = sendMsg.isExtended;
                tempSendFrame.RTR = sendMsg.isRemoteFrame;
                tempSendFrame.FDF = sendMsg.isFDFormatIndicator;
                tempSendFrame.BRS = sendMsg.isBitRateSwitch;
                tempSendFrame.Burst = sendMsg.Burst;
                tempSendFrame.Comment = sendMsg.Comments;
                tempSendFrame.Intervall = sendMsg.Intervall;
                // All eight data bytes are saved whatever the DLC, so bytes beyond the DLC are
                // kept as well.
                tempSendFrame._data.DATA_0 = sendMsg.CanData[0];
                tempSendFrame._data.DATA_1 = sendMsg.CanData[1];
                tempSendFrame._data.DATA_2 = sendMsg.CanData[2];
                tempSendFrame._data.DATA_3 = sendMsg.CanData[3];
                tempSendFrame._data.DATA_4 = sendMsg.CanData[4];
                tempSendFrame._data.DATA_5 = sendMsg.CanData[5];
                tempSendFrame._data.DATA_6 = sendMsg.CanData[6];
                tempSendFrame._data.DATA_7 = sendMsg.CanData[7];
                tempSendFrame.Channel = sendMsg.SoftwareChannel;
                tempSendFrame.TXRX = sendMsg.TXRX;

                conf._sendtabframe.cansendframeList.Add(tempSendFrame);
            }
        }

        /// <summary>
        /// Clears the grid, restores the Message Name column width, then rebuilds every message
        /// from the configuration and recomputes all row states.
        /// </summary>
        public void SetLoadedConfigurationToControl(ref ConfXMLFileDef.cantrace_config conf)
        {
            this.ClearData();

            try
            {
                // Only the Message Name column takes its saved width; the other entries are looked
                // up and left unused. The first missing key ends the loop, so columns after it
                // keep their default widths.
                for (int i = 0; i < ui_senddataGridView.Columns.Count; i++)
                {
                    string id = ui_senddataGridView.Columns[i].GetType().ToString() + ui_senddataGridView.Columns[i].Name;
                    ConfXMLFileDef.HeaderColumn temp = conf._sendtabframe._headerColumnList[id];

                    if (ui_senddataGridView.Columns[i].Name == "ui_MessageNameColumn")
                    {
                        ui_senddataGridView.Columns[i].Width = temp.COLUMNWIDTH;
                    }
                }
            }

            catch (KeyNotFoundException)
            {
                // Do nothing, headers stay default
            }
            catch (IndexOutOfRangeException)
            {
            }

            // As in AddMessage, the grid is detached while the list changes.
            ui_senddataGridView.DataSource = null;
            // Each saved frame gets a fresh J1939ProtocolEngine and item, just as in AddMessage.
            for (int i = 0; conf._sendtabframe.cansendframeList.Count > i; i++)
            {
                IProtocolEngine transportProtocol = new J1939.J1939ProtocolEngine();
                SendCanMessageDataGridItem tempMessage = new SendCanMessageDataGridItem(transportProtocol);
                ConfXMLFileDef.can_send_frame tempSendFrame = (ConfXMLFileDef.can_send_frame)conf._sendtabframe.cansendframeList[i];
               
                // SoftwareChannel is assigned from ChannelNumber here and again from Channel
                // further down, so the Channel value is the one the item ends with.
                tempMessage.SoftwareChannel = tempSendFrame.ChannelNumber;
                tempMessage.CanId_32bit = Convert.ToUInt32(tempSendFrame.Id_32bit);
                tempMessage.Dlc = Convert.ToUInt32(tempSendFrame.DLC);
                tempMessage.CanData[0] = tempSendFrame._data.DATA_0;
                tempMessage.CanData[1] = tempSendFrame._data.DATA_1;
                tempMessage.CanData[2] = tempSendFrame._data.DATA_2;
                tempMessage.CanData[3] = tempSendFrame._data.DATA_3;
                tempMessage.CanData[4] = tempSendFrame._data.DATA_4;
                tempMessage.CanData[5] = tempSendFrame._data.DATA_5;
                tempMessage.CanData[6] = tempSendFrame._data.DATA_6;
                tempMessage.CanData[7] = tempSendFrame._data.DATA_7;
                tempMessage.isExtended = tempSendFrame.Extended;
                tempMessage.isRemoteFrame = tempSendFrame.RTR;
                tempMessage.isFDFormatIndicator = tempSendFrame.FDF;
                tempMessage.isBitRateSwitch = tempSendFrame.BRS;
                tempMessage.Burst = tempSendFrame.Burst;
                tempMessage.Comments = tempSendFrame.Comment;
                tempMessage.Intervall = tempSendFrame.Intervall;
                tempMessage.SoftwareChannel = tempSendFrame.Channel;
                tempMessage.TXRX = tempSendFrame.TXRX;
                // The name comes from the database, matched by ID and channel; a frame with no
                // match gets whatever STRMESSAGE that lookup returns.
                tempMessage.MessageName = DataBasesManager.Instance.GetMessageFromMessageList(tempMessage.CanId_32bit, tempMessage.SoftwareChannel).STRMESSAGE;

                // A saved DLC not in the combo list is appended first, so the bound DLC cell has a
                // valid item when the grid is rebound.
                if (!dlcListBindingSource.Contains(tempMessage.Dlc))
                {
                    dlcListBindingSource.Add(tempMessage.Dlc);
                    _dlcList.Sort();
                }
                // CreateSignalList runs after ID, channel, DLC and data are set, so the signals
                // reflect the loaded bytes; UpdateData follows.
                tempMessage.CreateSignalList();
                tempMessage.UpdateData();
                _sendCanMessageList.Add(tempMessage);
            }
            // One rebind after all frames are added; the calls after it restore per-cell states
            // that the rebind drops.
            ui_senddataGridView.DataSource = _sendCanMessageList;
            MultiplexorIndicator(ui_senddataGridView.RowCount);
            CheckFDFandRTR();
            TextBoxGreyOut();
            setSendButtonStates();
        }
        /// <summary>
        /// This view keeps no DBC signal list, so the three list members are empty: this setter
        /// ignores its input, the getter returns null and the check returns false.
        /// </summary>
        public void SetDBCSignalList(List<DBCSignal> signalList)
        { }

        public List<DBCSignal> GetDBCSignalList()
        {
            return null;
        }

        public bool IsContainingDBCSignalList()
        {
            return false;
        }

        /// <summary>
        /// Hides or shows the Send drop-down returned by GetMainMenuItem; the context menu is not
        /// affected.
        /// </summary>
        public void SetMenuItemVisible(bool value)
        {
            _sendMenu.Visible = value;
        }

        public string GetStatusBarInfo()
        {
            return string.Empty;
        }

        public void SetCounter(CanCommon.StatisticCounter _statisticCounter)
        {
            //do nothing
        }

        public void RefreshControlData()
        {
            //do nothing
        }

        /// <summary>
        /// Stops sending for every message, then empties the list, resets the DLC choices to 0..8
        /// and unbinds the signal grid.
        /// </summary>
        public void ClearData()
        {
            foreach (SendCanMessageDataGridItem item in _sendCanMessageList)
            {
                item.StopSend();
            }
            _sendCanMessageList.Clear();
            DlcInitialize();
            // After the clear, row 0 is the new-row line, and its Send button is locked like any
            // new row in UserAddedRow.
            ui_senddataGridView.Rows[0].Cells["ui_sendButtonColumn"].ReadOnly = true;
            ui_dgSignalsGridView.DataSource = null;
        }

        public void SetControlListHandle(ControlListDelegate getControlList)
        {
            // Do nothing
        }

        /// <summary>
        /// Changes only display formats here; the parsers read _numBase on each edit, so setting it
        /// below switches input parsing as well. The grids are repainted so cells show the new
        /// format.
        /// </summary>
        public void SetNumberBase(int value)
        {
            if (value == 16)
            {
                ui_IdentifierColumn.DefaultCellStyle.Format = "X";
                ui_data00Column.DefaultCellStyle.Format = "X";
                ui_data01Column.DefaultCellStyle.Format = "X";
                ui_data02Column.DefaultCellStyle.Format = "X";
                ui_data3Column.DefaultCellStyle.Format = "X";
                ui_data4Column.DefaultCellStyle.Format = "X";
                ui_data05Column.DefaultCellStyle.Format = "X";
                ui_data06Column.DefaultCellStyle.Format = "X";
                ui_data07Column.DefaultCellStyle.Format = "X";
                ui_RawValueColumn.DefaultCellStyle.Format = "X";
            }
            else
            {
                ui_IdentifierColumn.DefaultCellStyle.Format = "D";
                ui_data00Column.DefaultCellStyle.Format = "D";
                ui_data01Column.DefaultCellStyle.Format = "D";
                ui_data02Column.DefaultCellStyle.Format = "D";
                ui_data3Column.DefaultCellStyle.Format = "D";
                ui_data4Column.DefaultCellStyle.Format = "D";
                ui_data05Column.DefaultCellStyle.Format = "D";
                ui_data06Column.DefaultCellStyle.Format = "D";
                ui_data07Column.DefaultCellStyle.Format = "D";
                ui_RawValueColumn.DefaultCellStyle.Format = "D";
            }
            _numBase = value;
            ui_senddataGridView.Invalidate();
            ui_dgSignalsGridView.Invalidate();
        }

        public string getName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Stops sending for every message in the list; the list itself and the rows are left
        /// unchanged.
        /// </summary>
        public void KillAllSendingThreads()
        {
            foreach (SendCanMessageDataGridItem item in _sendCanMessageList)
            {
                item.StopSend();
            }
        }

        /// <summary>
        /// Makes a right-click move the current cell to the clicked cell, so Remove from the
        /// context menu acts on that row. Header and row-header clicks have an index of -1 and are
        /// ignored.
        /// </summary>
        private void ui_senddataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                    ui_senddataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
                    ui_senddataGridView.CurrentCell = ui_senddataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            }          
        }

        /// <summary>
        /// Toggles sending for a row when its Send button cell is clicked.
        /// </summary>
        private void ui_senddataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            //Ignore header row and new row
            if (e.RowIndex == -1) { return; }
            // The new-row line has no message behind it to send.
            if (e.RowIndex == ui_senddataGridView.NewRowIndex) { return; }

            try
            {
                // Looking the column up by name keeps this working whatever the column's position.
                if (e.ColumnIndex == ui_senddataGridView.Columns["ui_sendButtonColumn"].Index)
                {
                    SendCanMessageDataGridItem tempMessage = ui_senddataGridView.CurrentRow.DataBoundItem as SendCanMessageDataGridItem;

                    // A read-only button means sending is not allowed for this row (off bus,
                    // channel 0 or inactive device), so the click does nothing.
                    if (ui_senddataGridView.Rows[e.RowIndex].Cells["ui_sendButtonColumn"].ReadOnly)
                    { return; }

                    // Stopping changes no cells here; the Send text and the channel unlock come
                    // back through MessageStoppedSending, the callback handed to StartSend below.
                    if (tempMessage.SendingActivated)
                    {
                        tempMessage.StopSend();
                    }
                    else
                    {
                        // The button reads Stop and the channel cell is locked while sending, so
                        // the channel cannot change under a running transmission.
                        ui_senddataGridView.Rows[e.RowIndex].Cells["ui_sendButtonColumn"].Value = "Stop";
                        ui_senddataGridView.Rows[e.RowIndex].Cells["ui_sendButtonColumn"].Selected = false;
                        ui_senddataGridView.Rows[e.RowIndex].Cells["ui_SoftwareChannelColmun"].ReadOnly = true;
                        ui_senddataGridView.Rows[e.RowIndex].Cells["ui_SoftwareChannelColmun"].Style.BackColor = Color.Empty;
                        ui_senddataGridView.Rows[e.RowIndex].Cells["ui_SoftwareChannelColmun"].Style.SelectionBackColor = ModernColors.LightGray;
                        ui_senddataGridView.Rows[e.RowIndex].Cells["ui_SoftwareChannelColmun"].Style.SelectionForeColor = SystemColors.WindowText;
                        // MessageStoppedSending is handed over as the stop callback, and the
                        // current subscribers of NewCanFrameToSendEvent are where the item sends
                        // its frames.
                        tempMessage.StartSend(MessageStoppedSending, NewCanFrameToSendEvent);
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                log.Error("CellContent Click", ex);
            }
        }

        /// <summary>
        /// Stop callback for a running message: finds the row whose bound item is this node, by
        /// reference, and restores its Send text and editable channel cell.
        /// </summary>
        private void MessageStoppedSending(SendCanMessage node)
        {
            for (int i = 0; i < ui_senddataGridView.Rows.Count; i++)
            {
                if (ui_senddataGridView.Rows[i].DataBoundItem as SendCanMessage == node)
                {
                    ui_senddataGridView.Rows[i].Cells["ui_sendButtonColumn"].Selected = false;
                    ui_senddataGridView.InvalidateCell(ui_sendButtonColumn.Index, i);
                    ui_senddataGridView.Rows[i].Cells["ui_sendButtonColumn"].Value = "Send";
                    ui_senddataGridView.Rows[i].Cells["ui_SoftwareChannelColmun"].ReadOnly = false;
                    ui_senddataGridView.Rows[i].Cells["ui_SoftwareChannelColmun"].Style.BackColor = Color.Empty;
                }
            }
        }

        /// <summary>
        /// Turns typed ID and data-byte text into uint and byte values in the current number base;
        /// text that does not parse becomes 0, so the grid's own parsing is never reached for these
        /// columns.
        /// </summary>
        private void ui_senddataGridView_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            // TrimStart removes every leading '0', 'x' or 'X', so "0x1F" becomes "1F" and parses
            // as 31. "00" trims to an empty string, fails to parse and becomes 0.
            char[] trimChar = { '0', 'x', 'X' };
            CultureInfo provider = CultureInfo.InvariantCulture;
            if (e.Value != null)
            {
                try
                {
                    if ((ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_IdentifierColumn"))
                    {
                        if (_numBase == 16)
                        {
                            // Invariant culture keeps hex parsing independent of the user's
                            // regional settings.
                            if (uint.TryParse(e.Value.ToString().TrimStart(trimChar), NumberStyles.HexNumber, provider, out uint tempId))
                            {
                                e.Value = tempId;
                            }
                            else
                            {
                                // A value that does not parse or does not fit a uint, such as
                                // "1FFFFFFFFF", becomes 0.
                                e.Value = (uint)0;
                            }
                        }
                        else
                        {
                            if (uint.TryParse(e.Value.ToString(), NumberStyles.Integer, provider, out uint tempId))
                            {
                                e.Value = tempId;
                            }
                            else
                            {
                                e.Value = (uint)0;
                            }
                        }
                        // Setting ParsingApplied stops the grid from parsing the text itself with
                        // its format string, which would fail on hex input.
                        e.ParsingApplied = true;
                    }
                    if ((ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data00Column") ||
                        (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data01Column") ||
                        (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data02Column") ||
                        (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data3Column") ||
                        (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data4Column") ||
                        (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data05Column") ||
                        (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data06Column") ||
                        (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data07Column"))
                    {
                        if (_numBase == 16)
                        {
                            // Byte parsing also limits the range: hex "1FF" or decimal "300" do
                            // not fit a byte and become 0.
                            if (byte.TryParse(e.Value.ToString().TrimStart(trimChar), NumberStyles.HexNumber, provider, out byte tempData))
                            {
                                e.Value = tempData;
                            }
                            else
                            {
                                e.Value = (byte)0;
                            }
                        }
                        else
                        {
                            if (byte.TryParse(e.Value.ToString(), NumberStyles.Integer, provider, out byte tempData))
                            {
                                e.Value = tempData;
                            }
                            else
                            {
                                e.Value = (byte)0;
                            }
                        }
                        e.ParsingApplied = true;
                    }
                    if ((ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_burstColmun"))
                    {
                        // Only non-numeric burst text is replaced, by 1; a number that parses is
                        // left for the grid to parse, and its range is checked later in
                        // CellValueChanged.
                        if (!int.TryParse(e.Value.ToString(), out int tempData))
                        {
                            e.Value = 1;
                            e.ParsingApplied = true;
                        }

                    }
                    if ((ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_CycleTimeColumn"))
                    {
                        // Non-numeric period text becomes 0, which the Period column's tooltip
                        // calls disabled; numeric text goes to the grid's own parsing and is
                        // checked in CellValueChanged.
                        if (!int.TryParse(e.Value.ToString(), out int tempData))
                        {
                            e.Value = 0;
                            e.ParsingApplied = true;
                        }
                    }
                }
                catch (FormatException ex)
                {
                    log.Error("CellParsing " + e.Value, ex);
                    e.ParsingApplied = false;
                }
            }
        }

        /// <summary>
        /// Handles two things: edit mode while whole rows are selected, and which message's signals
        /// the lower grid shows.
        /// </summary>
        private void ui_senddataGridView_SelectionChanged(object sender, EventArgs e)
        {
            SendCanMessageDataGridItem tempMessage = null;
            DataGridViewRow currentRow = ui_senddataGridView.CurrentRow;

            if (currentRow != null)
            {
                // With a whole row selected, EditOnEnter would open an editor at once; switching
                // to EditOnKeystrokeOrF2 and ending the edit keeps the row selected. The flag lets
                // the mode be restored only when this handler changed it.
                if (currentRow.Selected)
                {
                    if (ui_senddataGridView.EditMode == DataGridViewEditMode.EditOnEnter)
                    {
                        _dataGridViewEditsuspended = true;
                        ui_senddataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
                        ui_senddataGridView.EndEdit();
                    }
                }
                else
                {
                    if (_dataGridViewEditsuspended)
                    {
                        ui_senddataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
                        _dataGridViewEditsuspended = false;
                    }
                }
            }


            // The signal grid follows the selection only when exactly one cell or one row is
            // selected; other selections leave it as it was. The new-row line has no message, so
            // the signal grid is unbound and emptied.
            if (ui_senddataGridView.SelectedCells.Count == 1)
            {
                tempMessage = ui_senddataGridView.Rows[ui_senddataGridView.SelectedCells[0].RowIndex].DataBoundItem as SendCanMessageDataGridItem;
                if (tempMessage != null)
                {
                    ui_dgSignalsGridView.DataSource = tempMessage.SignalList;
                }
                else
                {
                    ui_dgSignalsGridView.DataSource = null;
                    ui_dgSignalsGridView.Rows.Clear();
                }
            }
            else if (ui_senddataGridView.SelectedRows.Count == 1)
            {
                tempMessage = ui_senddataGridView.Rows[ui_senddataGridView.SelectedRows[0].Index].DataBoundItem as SendCanMessageDataGridItem;
                if (tempMessage != null)
                {
                    ui_dgSignalsGridView.DataSource = tempMessage.SignalList;
                }
                else
                {
                    ui_dgSignalsGridView.DataSource = null;
                    ui_dgSignalsGridView.Rows.Clear();
                }
            }
            // The signal values are refreshed from the message each time its signals are shown.
            if (ui_senddataGridView.SelectedRows.Count == 1 || ui_senddataGridView.SelectedCells.Count == 1)
            {
                if ((ui_dgSignalsGridView.DataSource != null) && tempMessage != null)
                {
                    tempMessage.UpdateData();
                }
            }
        }

        /// <summary>
        /// Runs after a cell's value is committed, and dispatches on the column name to keep
        /// dependent cells and the message consistent.
        /// </summary>
        private void ui_senddataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // End Edit On Enter changes are made here
            if (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_FDFormatIndicator")
            {
                if (ui_senddataGridView.Rows[e.RowIndex].Cells["ui_FDFormatIndicator"].Value != null)
                {
                    // FD frames and remote frames exclude each other here: FDF on locks and clears
                    // RTR and unlocks BRS; FDF off unlocks RTR and locks and clears BRS.
                    if ((bool)ui_senddataGridView.Rows[e.RowIndex].Cells["ui_FDFormatIndicator"].Value == true)
                    {
                        SetRTREnabled(e.RowIndex, false);
                        SetBRSEnabled(e.RowIndex, true);
                    }
                    else
                    {
                        SetRTREnabled(e.RowIndex, true);
                        SetBRSEnabled(e.RowIndex, false);
                    }
                    ui_senddataGridView.InvalidateCell(ui_senddataGridView["ui_remoteFrame", e.RowIndex]);
                    ui_senddataGridView.InvalidateCell(ui_senddataGridView["ui_BitRateSwitch", e.RowIndex]);
                }
            }

            if (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_SoftwareChannelColmun")
            {
                // Column 0 is the channel column; its value indexes the FD table, so FDF is locked
                // and cleared on channels where FD is off. BRS is locked either way until FDF is
                // set again.
                if (_setFDF[Convert.ToInt32(ui_senddataGridView[0, e.RowIndex].Value)] == false)
                {
                    SetFDFEnabled(e.RowIndex, false);
                }
                else
                {
                    SetFDFEnabled(e.RowIndex, true);
                }
                SetBRSEnabled(e.RowIndex, false);
                ui_senddataGridView.InvalidateCell(ui_senddataGridView["ui_FDFormatIndicator", e.RowIndex]);

                // The Send button works only when on bus, the channel parses as an integer other
                // than 0, and that channel's device is active.
                bool isInt = int.TryParse(ui_senddataGridView[0, e.RowIndex].Value?.ToString(), out int channel);
                bool buttonState = _isOnBus && channel != 0 && _isActiveDevices[channel] && isInt;
                toggleSendButtonState(e.RowIndex, buttonState);
                ui_senddataGridView.InvalidateCell(ui_senddataGridView["ui_sendButtonColumn", e.RowIndex]);
            }


            // Byte, burst and period edits change the message itself, so its signals are
            // recomputed and the signal grid repainted.
            if ((ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data00Column") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data01Column") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data02Column") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data3Column") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data4Column") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data05Column") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data06Column") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_data07Column") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_burstColmun") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_CycleTimeColumn")
                )
            {
                SendCanMessageDataGridItem tempMessage = ui_senddataGridView.Rows[e.RowIndex].DataBoundItem as SendCanMessageDataGridItem;

                if (tempMessage != null)
                {
                    if ((ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_burstColmun"))
                    {
                        // Burst is limited to 1..100: a value above 100 becomes 100 and 0 or below
                        // becomes 1, after a warning. The cell is written too, so the grid shows
                        // the clamped value.
                        if (tempMessage.Burst <= 0 || tempMessage.Burst > 100)
                        {
                            ModernMessageBox.Show("Burst must have a value between 1 and 100.",
                                          "Warning!",
                                          MessageBoxButtons.OK,
                                          MessageBoxIcon.Warning);
                            if (tempMessage.Burst > 100)
                            {
                                tempMessage.Burst = 100;
                                ui_senddataGridView[e.ColumnIndex, e.RowIndex].Value = 100;
                            }
                            if (tempMessage.Burst <= 0)
                            {
                                tempMessage.Burst = 1;
                                ui_senddataGridView[e.ColumnIndex, e.RowIndex].Value = 1;
                            }
                        }
                    }
                    if ((ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_CycleTimeColumn"))
                    {
                        // The period is limited to 0..5000000: larger values are set to 5000000
                        // and negative ones to 0, after a warning.
                        if (tempMessage.Intervall < 0 || tempMessage.Intervall > 5000000)
                        {
                            ModernMessageBox.Show("Cycle must have a value between 0 and 5000000.",
                                          "Warning!",
                                          MessageBoxButtons.OK,
                                          MessageBoxIcon.Warning);
                            if (tempMessage.Intervall > 5000000)
                            {
                                tempMessage.Intervall = 5000000;
                                ui_senddataGridView[e.ColumnIndex, e.RowIndex].Value = 5000000;
                            }
                            if (tempMessage.Intervall < 0)
                            {
                                tempMessage.Intervall = 0;
                                ui_senddataGridView[e.ColumnIndex, e.RowIndex].Value = 0;
                            }
                        }
                    }
                    tempMessage.UpdateData();
                    ui_dgSignalsGridView.Invalidate();
                }
            }
            // Changing channel, ID, EXT, FDF or BRS can change the database match, so a notice
            // (which the user can suppress) is shown when the row already has signals, and then
            // the row is matched again.
            if ((ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_SoftwareChannelColmun") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_IdentifierColumn") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_ExtendedIdentifierColumn") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_FDFormatIndicator") ||
                (ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_BitRateSwitch"))

            {
                SendCanMessageDataGridItem tempMessage = ui_senddataGridView.Rows[e.RowIndex].DataBoundItem as SendCanMessageDataGridItem;
                if (tempMessage != null && tempMessage.SignalList.Count > 0)
                {
                    new MessageBoxCheck().Show("SOFTWARE\\JalviTor Oy\\CANtrace\\dbcBindingCanBeLost",
                                               "DontShowAgain",
                                               DialogResult.OK,
                                               "Don't show this message again",
                                               "Changing the ID or software channel may result in the loss of message database information. Please ensure the database is connected to the software channel.",
                                               "Database Information",
                                               MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                    // Runs whether or not the notice was shown, including for rows with no signals
                    // yet.
                    AddDataBaseData(e.RowIndex);
            }
            if ((ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_dlcColumn"))
            {
                // The data columns follow the DLC column directly, so DLC column index + 1 is the
                // D0 column.
                int highestIndex = e.ColumnIndex + 1;
                int DLC = Convert.ToInt32(ui_senddataGridView["ui_dlcColumn", e.RowIndex].Value);
                // Only eight data columns exist, so any larger DLC, such as an FD length from the
                // database, unlocks all eight. Example: DLC 3 unlocks D0 to D2 and locks D3 to D7.
                if (DLC > 8)
                { DLC = 8; }

                for (int i = 0; i < 8; i++)
                {
                    if (i < DLC)
                    {
                        ui_senddataGridView[(highestIndex + i), e.RowIndex].ReadOnly = false;
                    }
                    else
                    {
                        ui_senddataGridView[(highestIndex + i), e.RowIndex].ReadOnly = true;
                    }
                }
                ui_senddataGridView.InvalidateRow(e.RowIndex);
            }

        }


#region dataSignalGridHandlers
        /// <summary>
        /// Logs the error and reports its column and row; returning without setting e.Cancel leaves
        /// the grid's default handling of the bad value in place.
        /// </summary>
        private void ui_dgSignalsGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            log.Error("Data error " + e.Context.ToString());
            MessageBox.Show(e.Exception.Message, "Error in Signal Grid Column: " + e.ColumnIndex + " Row: " + e.RowIndex);
        }

        private void ui_senddataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            log.Error("Data error " + e.Context.ToString());

            // A channel value missing from the current channel list raises an ArgumentException in
            // the combo cell; the cell is set to "0" and no message box is shown.
            if (e.Exception is ArgumentException && ui_senddataGridView.Columns[e.ColumnIndex].Name == "ui_SoftwareChannelColmun")
            {
                //Binding list change, set value to first software channel available.
                ui_senddataGridView[e.ColumnIndex, e.RowIndex].Value = "0";
                return;
            }
            MessageBox.Show(e.Exception.Message, "Error in Message grid Column: " + e.ColumnIndex + " Row: " + e.RowIndex);
        }

        /// <summary>
        /// Raw and physical values are two views of one signal, so an edit to one repaints the
        /// other column, and the message grid is repainted so the data bytes show the change.
        /// </summary>
        private void ui_dgSignalsGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
             // Trigger message cell to invalidate when this signal is changed
            if (ui_dgSignalsGridView.Columns[e.ColumnIndex].Name == "ui_RawValueColumn")
            {
                this.ui_senddataGridView.Invalidate();
                this.ui_dgSignalsGridView.InvalidateColumn(2);
                return;
                
            }
            if (ui_dgSignalsGridView.Columns[e.ColumnIndex].Name == "ui_physValueColumn")
            {             
                this.ui_senddataGridView.Invalidate();
                this.ui_dgSignalsGridView.InvalidateColumn(1);          
            }
        }

        /// <summary>
        /// Turns typed raw values of integer signals into UInt64 in the current number base; any
        /// text that does not parse becomes 0.
        /// </summary>
        private void ui_dgSignalsGridView_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            char[] trimChar = { '0', 'x', 'X' };
            // This grid parses with the current culture, while the message grid uses invariant
            // culture.
            CultureInfo provider = CultureInfo.CurrentCulture;

            if (e.Value != null)
            {
                try
                {
                    if ((ui_dgSignalsGridView.Columns[e.ColumnIndex].Name == "ui_RawValueColumn"))
                    {
                        // For float or double signals the typed text is left in e.Value and marked
                        // as parsed, so the grid does not convert it with the cell's D or X
                        // format.
                        if (((SendCanSignalDataGridItem)ui_dgSignalsGridView.Rows[e.RowIndex].DataBoundItem).ValueType == typeof(double) ||
                            ((SendCanSignalDataGridItem)ui_dgSignalsGridView.Rows[e.RowIndex].DataBoundItem).ValueType == typeof(float))
                        {
                            e.ParsingApplied = true;
                        }
                        else
                        {
                            if (_numBase == 16)
                            {
                                // The same leading-'0'/'x'/'X' trim as the message grid: "0x00FF"
                                // becomes "FF", giving 255.
                                if (UInt64.TryParse(e.Value.ToString().TrimStart(trimChar), NumberStyles.HexNumber, provider, out UInt64 tempValue))
                                {
                                    e.Value = tempValue;
                                }
                                else
                                {
                                    e.Value = (UInt64)0;
                                }
                            }
                            else
                            {
                                if (UInt64.TryParse(e.Value.ToString(), NumberStyles.Integer, provider, out UInt64 tempValue))
                                {
                                    e.Value = tempValue;
                                }
                                else
                                {
                                    e.Value = (UInt64)0;
                                }
                            }
                            e.ParsingApplied = true;
                        }
                    }
                }
                catch (FormatException ex)

                {
                    log.Debug("Cell parsing" + e.Value,ex);
                    e.ParsingApplied = false;
                }
            }
        }

        /// <summary>
        /// Column 1 is the raw-value column: float and double signals use the general G format,
        /// since D and X apply only to integers, and other signals use decimal when the base is 10
        /// or hex otherwise.
        /// </summary>
        private void ui_dgSignalsGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 1)
            {
                if (((SendCanSignalDataGridItem)ui_dgSignalsGridView.Rows[e.RowIndex].DataBoundItem).ValueType == typeof(double) ||
                            ((SendCanSignalDataGridItem)ui_dgSignalsGridView.Rows[e.RowIndex].DataBoundItem).ValueType == typeof(float))
                {
                    e.CellStyle.Format = "G";
                }
                else
                {
                    if (_numBase == 10) { e.CellStyle.Format = "D"; }
                    else { e.CellStyle.Format = "X"; }
                }
            }
        }
#endregion
        /// <summary>
        /// Matches the row's ID and channel against the databases and, when a message is found,
        /// copies its EXT flag, name, comment and DLC into the row and rebuilds its signals; when
        /// not found, the name and signals are cleared.
        /// </summary>
        private void AddDataBaseData(int rowIndex)
        {
            // Data cells lose any multiplexor colour first; MultiplexorIndicator below colours
            // them again only if the new match has multiplexor signals.
            int highestIndex = ui_senddataGridView.Columns["ui_data00Column"].Index;
            for (int i = highestIndex; i < highestIndex + 8; i++)
            {
                ui_senddataGridView.Rows[rowIndex].Cells[i].Style.BackColor = Color.Empty;
            }

            if (ui_senddataGridView.Rows[rowIndex].DataBoundItem is SendCanMessageDataGridItem tempCANObject)
            {
                var message = DataBasesManager.Instance.GetMessageFromMessageList(tempCANObject.CanId_32bit, tempCANObject.SoftwareChannel);

                // An empty STRMESSAGE is the lookup's way of saying no database message matched.
                if (message.STRMESSAGE != string.Empty)
                {
                    if (!dlcListBindingSource.Contains(message.Dlc))
                    {
                        // The DLC combo column is detached while its list grows and reattached
                        // after sorting, so it reads the whole list again.
                        ui_dlcColumn.DataSource = null;
                        dlcListBindingSource.Add(message.Dlc);
                        _dlcList.Sort();
                        ui_dlcColumn.DataSource = dlcListBindingSource;
                    }

                    // SetCellValue writes only changed values; each write raises CellValueChanged,
                    // and some of these columns lead back here.
                    SetCellValue(ui_senddataGridView["ui_ExtendedIdentifierColumn", rowIndex], message.IsExtendedId);
                    SetCellValue(ui_senddataGridView["ui_MessageNameColumn", rowIndex], message.STRMESSAGE);
                    SetCellValue(ui_senddataGridView["ui_CommentsColumn", rowIndex], message.STRCOMMENT);
                    SetCellValue(ui_senddataGridView["ui_dlcColumn", rowIndex], message.Dlc);
                    tempCANObject.CreateSignalList();
                    tempCANObject.UpdateData();
                    MultiplexorIndicator(ui_senddataGridView.RowCount);
                    ui_dgSignalsGridView.DataSource = tempCANObject.SignalList;

                    // Marks the current cell dirty so the grid treats the row as edited after the
                    // values were set from code.
                    ui_senddataGridView.NotifyCurrentCellDirty(true);
                }
                else
                {
                    // The row keeps its ID, bytes and DLC, but shows no name and no signals.
                    tempCANObject.MessageName = "";
                    tempCANObject.SignalList = new BindingList<SendCanSignalDataGridItem>();
                    ui_senddataGridView.InvalidateRow(rowIndex);
                }
            }
        }

        private void CheckDbcBindings()
        {

        }

        /// <summary>
        /// Double-clicking a Message Name cell opens the database picker and, when exactly one
        /// message comes back, writes its channel, ID and EXT flag into the row and matches it
        /// against the database.
        /// </summary>
        private void ui_senddataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            //Ignore header row
            if (e.RowIndex == -1) { return; }
            List<DBCMessage> returnMessage = new List<DBCMessage>();
            try
            {
                // Other columns are ignored; clicks on the header have a row index of -1 and
                // return earlier.
                if (e.ColumnIndex == ui_senddataGridView.Columns["ui_MessageNameColumn"].Index)
                {
                    string[] availableChannels = new string[softwareChannelsListBindingSource.Count];
                    int i = 0;
                    foreach (string str in softwareChannelsListBindingSource)
                    {
                        availableChannels[i++] = str;
                    }

                    // Passing this as owner keeps the dialog above the control while it is open.
                    Form addDBCSignalForm = new AddSignalDBCForm(availableChannels, null, null, null, returnMessage, true, false, SignalConfigurationView.SourceView.SendView);
                    addDBCSignalForm.ShowDialog(this);

                    if (returnMessage.Count == 1)
                    {
                        DBCMessage dbcMessage = returnMessage[0];

                        // The channel cell is a combo of strings, so the numeric channel is
                        // written as text; each write raises CellValueChanged.
                        ui_senddataGridView["ui_SoftwareChannelColmun", e.RowIndex].Value = dbcMessage.SoftwareChannel.ToString();
                        ui_senddataGridView["ui_IdentifierColumn", e.RowIndex].Value = dbcMessage.ICANID_32bit;
                        ui_senddataGridView["ui_ExtendedIdentifierColumn", e.RowIndex].Value = dbcMessage.IsExtendedId;

                        ui_senddataGridView.CurrentCell = ui_senddataGridView[0, e.RowIndex];//set current cell to software channel so channel change triggers below
                        ui_senddataGridView.NotifyCurrentCellDirty(true);
                        // The database data is copied once the channel, ID and EXT cells hold the
                        // picked values.
                        AddDataBaseData(e.RowIndex);                    
                        
                        ui_senddataGridView.CurrentCell = ui_senddataGridView[0, e.RowIndex];//Select channel column so focus doesn't change
                        ui_senddataGridView.NotifyCurrentCellDirty(true);
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                log.Error("Cell mouse click", ex);
            }
        }

    public event CanCommon.RequireChipStateDelegate RequireChipStateEvent;

        /// <summary>
        /// A row deleted with the Delete key has its sending stopped before the grid removes its
        /// item.
        /// </summary>
        private void ui_senddataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            log.Debug("Send grid view deleting row");
            (e.Row.DataBoundItem as SendCanMessageDataGridItem).StopSend();
        }

        /// <summary>
        /// Writes a cell only when its value differs: Mono raises CellValueChanged for every
        /// write, and the handler's own writes of an equal value would start it again.
        /// </summary>
        private static void SetCellValue(DataGridViewCell cell, object value)
        {
            if (!Equals(cell.Value, value))
                cell.Value = value;
        }

        /// <summary>
        /// The three Set...Enabled helpers share one rule: enabling only unlocks the check box, and
        /// disabling clears it through SetCellValue before locking it, so a locked flag is never
        /// left set.
        /// </summary>
        private void SetFDFEnabled(int row, bool enabled)
        {
            if (enabled)
            {
                ui_senddataGridView.Rows[row].Cells["ui_FDFormatIndicator"].ReadOnly = false;
            }
            else
            {
                SetCellValue(ui_senddataGridView.Rows[row].Cells["ui_FDFormatIndicator"], false);
                ui_senddataGridView.Rows[row].Cells["ui_FDFormatIndicator"].ReadOnly = true;
            }
        }

        private void SetRTREnabled(int row, bool enabled)
        {
            if (enabled)
            {
                ui_senddataGridView.Rows[row].Cells["ui_remoteFrame"].ReadOnly = false;
            }
            else
            {
                SetCellValue(ui_senddataGridView.Rows[row].Cells["ui_remoteFrame"], false);
                ui_senddataGridView.Rows[row].Cells["ui_remoteFrame"].ReadOnly = true;
            }
        }

        private void SetBRSEnabled(int row, bool enabled)
        {
            if (enabled)
            {
                ui_senddataGridView.Rows[row].Cells["ui_BitRateSwitch"].ReadOnly = false;
            }
            else
            {
                SetCellValue(ui_senddataGridView.Rows[row].Cells["ui_BitRateSwitch"], false);
                ui_senddataGridView.Rows[row].Cells["ui_BitRateSwitch"].ReadOnly = true;
            }
        }

        /// <summary>
        /// Runs over every data row and reapplies the FD rules from the channel's FD flag and the
        /// row's FDF value; it reads _setFDF without a null check, so SetFDFormatindicator must
        /// have been called first.
        /// </summary>
        private void CheckFDFandRTR()
        {
            // Check if RTR can be toggled and set read-only-areas
            /*
             * possibilities:
             * setFDF[channel] == false -> gray fdf & brs, otherwise normal
             * fdft == true -> gray rtr
             * fdft == false -> gray brs
             */

            int TotalRows = ui_senddataGridView.Rows.Count - 1; //One extra row, new row, skip it
            for (int i = 0; i < TotalRows; i++)
            {
                // Convert.ToInt32 of the channel text; an empty value converts to 0.
                int channelNum = Convert.ToInt32(ui_senddataGridView.Rows[i].Cells["ui_SoftwareChannelColmun"].Value);

                // A channel outside the FD table, such as -1 of a message from a database on all
                // channels, falls back to entry 0.
                if (channelNum < 0 || _setFDF.Length <= channelNum)
                {
                    channelNum = 0;//Default to no FDF
                }
                // On a channel without FD, FDF and BRS are cleared and locked and RTR is free.
                if (_setFDF[channelNum] == false)
                {
                    SetFDFEnabled(i, false);
                    SetBRSEnabled(i, false);
                    SetRTREnabled(i, true);

                }
                else //normal situation where both RTR and FDF are allowed and BRS needed
                {
                    SetFDFEnabled(i, true);
                    // With FD allowed, the FDF value decides: set locks RTR and frees BRS, clear
                    // frees RTR and locks BRS. The cast expects a bool in the cell.
                    if ((bool)ui_senddataGridView.Rows[i].Cells["ui_FDFormatIndicator"].Value == true)
                    {
                        SetRTREnabled(i, false);
                        SetBRSEnabled(i, true);                       
                    }
                    else if ((bool)ui_senddataGridView.Rows[i].Cells["ui_FDFormatIndicator"].Value == false)
                    {
                        SetRTREnabled(i, true);
                        SetBRSEnabled(i, false);                        
                    }                  
                }
            }
        }

        /// <summary>
        /// Applies the same DLC rule as the DLC column change in CellValueChanged to every data
        /// row, locking data cells beyond the DLC and repainting each row.
        /// </summary>
        private void TextBoxGreyOut()
        {
        // Textboxes are greyed out based on the DLC
            int TotalRows = ui_senddataGridView.Rows.Count - 1; //One extra row, new row, skip it
            // The last row is the new-row line, so one row fewer is visited.
            for (int i = 0; i < TotalRows; i++)
            {
                // The DLC is read from the cell, not from the item, so it matches what the combo
                // shows.
                int DLC = Convert.ToInt32(ui_senddataGridView.Rows[i].Cells["ui_dlcColumn"].Value);
                int highestIndex = ui_senddataGridView.Rows[i].Cells["ui_dlcColumn"].ColumnIndex + 1;

                if (DLC > 8)
                { DLC = 8; }

                for (int j = 0; j < 8; j++)
                {
                    if (j < DLC)
                    {
                        ui_senddataGridView[(highestIndex + j), i].ReadOnly = false;
                    }
                    else
                    {
                        ui_senddataGridView[(highestIndex + j), i].ReadOnly = true;
                    }
                }
                ui_senddataGridView.InvalidateRow(i);
            }
        }

        /// <summary>
        /// Read-only is the Send button's disabled state; CellContentClick ignores clicks on it and
        /// ButtonPaint draws it greyed.
        /// </summary>
        private void toggleSendButtonState(int row, bool buttonState)
        {
                ui_senddataGridView.Rows[row].Cells["ui_sendButtonColumn"].ReadOnly = !buttonState;
        }

        /// <summary>
        /// Recomputes every Send button, the new-row line included; a channel value that does not
        /// parse (such as the empty new row) disables it.
        /// </summary>
        private void setSendButtonStates()
        {
            foreach (DataGridViewRow row in ui_senddataGridView.Rows)
            {
                bool parseSuccess = int.TryParse(row.Cells["ui_SoftwareChannelColmun"].Value?.ToString(), out int channel);

                if (!parseSuccess)
                {
                    toggleSendButtonState(row.Index, false);
                }
                else
                {
                    // Example: on bus with _isActiveDevices = {false, true, true} enables channels
                    // 1 and 2, while channel 0 and channel 3 (out of range) stay disabled.
                    bool buttonState = _isActiveDevices != null && channel >= 0 && channel < _isActiveDevices.Length && _isOnBus && _isActiveDevices[channel] && channel != 0;
                    toggleSendButtonState(row.Index, buttonState);
                }
            }

        }

        /// <summary>
        /// Rows already sending (button text Stop) get their channel cell locked and greyed and
        /// their button coloured, but only while on bus.
        /// </summary>
        private void disableSoftwareChannelDropDownMenu()
        {
            // If send tab sending the dropdown menu is disabled to avoid sending
            // to a channel that doesn't exist
            if (_isOnBus)
            {
                foreach (DataGridViewRow row in ui_senddataGridView.Rows)
                {
                    if (Convert.ToString(row.Cells["ui_sendButtonColumn"].Value) == "Stop")
                    {
                        row.Cells["ui_SoftwareChannelColmun"].ReadOnly = true;
                        row.Cells["ui_SoftwareChannelColmun"].Style.BackColor = SystemColors.ButtonFace;
                        row.Cells["ui_SoftwareChannelColmun"].Style.SelectionBackColor = SystemColors.ButtonFace;
                        row.Cells["ui_SoftwareChannelColmun"].Style.SelectionForeColor = SystemColors.WindowText;
                        row.Cells["ui_sendButtonColumn"].Style.BackColor = ColorTranslator.FromHtml("#80B361");
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the default painting of locked check boxes and Send buttons; setting e.Handled
        /// to true means the grid does not paint those cells itself.
        /// </summary>
        private void ui_senddataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Row -1 is the header. Locked check boxes and send buttons are drawn greyed.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            if (ui_senddataGridView.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
                e.Handled = CheckBoxPaint(e.ColumnIndex, e.RowIndex, e);
            else if (ui_senddataGridView.Columns[e.ColumnIndex] == ui_sendButtonColumn)
                e.Handled = ButtonPaint(e.ColumnIndex, e.RowIndex, e);
        }

        /// <summary>
        /// Draws a read-only check box cell as a centred disabled, unchecked 16x16 box on a light
        /// grey background and returns true; editable cells return false and are painted normally.
        /// </summary>
        private bool CheckBoxPaint(int columnIndex, int rowIndex, DataGridViewCellPaintingEventArgs e)
        {
            Rectangle cellRectangle = ui_senddataGridView.GetCellDisplayRectangle(columnIndex, rowIndex, false);
            DataGridViewCell cell = ui_senddataGridView[columnIndex, rowIndex];

            if (cell.ReadOnly)
            {
                //Redefining cell rectangle to be centered
                cellRectangle.X += (cellRectangle.Width - 16) / 2;//buttonsize is 16x16
                cellRectangle.Y += (cellRectangle.Height - 16) / 2;
                cellRectangle.Width = 16;
                cellRectangle.Height = 16;

                // Without visual styles the older ControlPaint inactive check box is drawn in its
                // place.
                if (VisualStyles.VisualStyleRenderer.IsSupported)
                {
                    e.CellStyle.BackColor = ColorTranslator.FromHtml("#F2F2F2");
                    // The background is painted first with the replaced colour, so the box and
                    // border go on top of it.
                    e.Paint(Rectangle.Round(e.Graphics.ClipBounds), DataGridViewPaintParts.Background);
                    if (cell.GetType() == typeof(DataGridViewCheckBoxCell))
                    {
                        VisualStyles.VisualStyleRenderer renderer = new VisualStyles.VisualStyleRenderer(VisualStyles.VisualStyleElement.Button.CheckBox.UncheckedDisabled);
                        renderer.DrawBackground(e.Graphics, cellRectangle);
                    }
                }
                else
                {
                    ControlPaint.DrawCheckBox(e.Graphics, cellRectangle, System.Windows.Forms.ButtonState.Inactive);
                }
                e.Paint(Rectangle.Round(e.Graphics.ClipBounds), DataGridViewPaintParts.Border);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws a read-only button cell as an inactive button with grey "Send" text and returns
        /// true; editable buttons return false and keep default painting.
        /// </summary>
        private bool ButtonPaint(int columnIndex, int rowIndex, DataGridViewCellPaintingEventArgs e)
        {
            Rectangle cellRectangle = ui_senddataGridView.GetCellDisplayRectangle(columnIndex, rowIndex, false);
            DataGridViewCell cell = ui_senddataGridView[columnIndex, rowIndex];


            if (cell.ReadOnly)
            {
                if (cell.GetType() == typeof(DataGridViewButtonCell))
                {
                    // The fixed "Send" text is drawn whatever the cell's value is.
                    ControlPaint.DrawButton(e.Graphics, cellRectangle, System.Windows.Forms.ButtonState.Inactive);
                    TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    using (Font font = new Font("Segoe UI", 8F))
                        TextRenderer.DrawText(e.Graphics, "Send", font, cellRectangle, SystemColors.GrayText, flags);
                }
                e.Paint(Rectangle.Round(e.Graphics.ClipBounds), DataGridViewPaintParts.Border);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A combo or check box change stays pending until the cell is left, so its commit is
        /// forced here; CellValueChanged then runs right away and the FD and Send-button locks
        /// follow the click.
        /// </summary>
        private void ui_senddataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (!ui_senddataGridView.IsCurrentCellDirty)
                return;

            DataGridViewCell dataGridViewCell = ui_senddataGridView.CurrentCell;
            if (dataGridViewCell == null)
                return;

            int currentColumnIndex = dataGridViewCell.ColumnIndex;
            if (currentColumnIndex < 0 || currentColumnIndex >= ui_senddataGridView.Columns.Count)
                return;
            DataGridViewColumn dataGridViewColumn = ui_senddataGridView.Columns[currentColumnIndex];
            if (dataGridViewColumn == null)
                return;
            // Text columns are not committed here; they commit when the edit ends, after
            // CellParsing.
            if ((dataGridViewColumn.Name == "ui_SoftwareChannelColmun") || (dataGridViewColumn is DataGridViewCheckBoxColumn))
            {
                ui_senddataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Rebinding creates new rows without the per-cell colours and read-only flags, so all four
        /// row-state helpers run again.
        /// </summary>
        private void ui_senddataGridView_BindingContextChanged(object sender, EventArgs e)
        {
            MultiplexorIndicator(ui_senddataGridView.RowCount);
            CheckFDFandRTR();
            TextBoxGreyOut();
            setSendButtonStates();
        }

        /// <summary>
        /// A row the user has just started typing into has no usable channel yet, so its Send
        /// button starts locked.
        /// </summary>
        private void ui_senddataGridView_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            ui_senddataGridView.Rows[e.Row.Index].Cells["ui_sendButtonColumn"].ReadOnly = true;
        }

        /// <summary>
        /// The three toolbar methods run the same handlers as the menus, with this control as
        /// sender.
        /// </summary>
        public void ToolBarAddMessage()
        {
            AddMessage(this, EventArgs.Empty);
        }
        public void ToolBarRemoveMessage()
        {
            RemoveMessage(this, EventArgs.Empty);
        }
        public void ToolBarRemoveAll()
        {
            RemoveAll(this, EventArgs.Empty);
        }
    }
}
