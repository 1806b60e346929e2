/*
 * Shows the loaded CAN databases as a tree of databases, messages and signals, and lets the user
 * pick signals to hand back to the caller. In message-only mode the user picks a single message
 * instead. FillTreeView builds the tree from DataBasesManager and, when the "only seen" filter is
 * on, narrows it through GetSeenMessages to the frames reported by SeenMessagesProvider. The
 * search and checkbox handlers clear the tree, rebuild it and then prune it with
 * FilterTreeBySignal. Selecting a node fills the grid from that node's DBCSignal list, and the Add
 * handler matches the selected grid rows back to the tree's Signals lists and appends new signals
 * to the list the caller passed in. The caller's signal list, colour stack and random source are
 * shared state that this form changes.
 */
using CANLib;
using DBCReader;
using log4net;
using NSDataPresenter;
using System.Globalization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace CanCommon
{
    public class AddSignalDBCForm : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Supplies the frames seen in Trace when the "only seen" checkbox is checked. If it is
        /// unset or returns null, an empty list is used, so every database is skipped and only the
        /// placeholder node remains.
        /// </summary>
        public static Func<List<CanMessageData>> SeenMessagesProvider { get; set; }

        /// <summary>
        /// Invoked after every Add that had selected rows, whether or not anything was actually
        /// added, so the owner can refresh its view of the signal list.
        /// </summary>
        public UpdateUiDelegate UpdateParentUi;
        /// <summary>
        /// When false, the next FormClosing is cancelled. btnAssDB_Click clears it and the closing
        /// handler sets it back, so only one close attempt is blocked.
        /// </summary>
        private bool _canClose;
        /// <summary>
        /// This is the caller's list; Add appends new DBCSignal instances to this same list, so the
        /// caller sees them without any return value. A null argument is replaced by a private
        /// empty list.
        /// </summary>
        private List<DBCSignal> _SignalList;
        private string[] _availableChannels;
        /// <summary>
        /// Backing field for ASSDBCLICKED. It becomes true once a database association was
        /// confirmed and is never reset in this form.
        /// </summary>
        private bool m_assDBClicked;
        /// <summary>
        /// In message-only mode the Signals group is not built, the Add button is hidden, and Add
        /// replaces the contents of _messageList with the selected message.
        /// </summary>
        private bool _selectOnlyMessage;
        private bool _showInternal;
        /// <summary>
        /// Last message chosen in the tree, either directly or through one of its signal leaves. It
        /// is read only by message-only Add and is reset when the seen filter changes.
        /// </summary>
        private MessageNode _selectedMessageNode;
        private List<DBCMessage> _messageList;
        /// <summary>
        /// Caller-owned pool of colours that AddColorToSignal pops from; once it is empty, random
        /// colours are used instead.
        /// </summary>
        private Stack<Color> _signalColorStack;
        private Random _random;
        private SignalConfigurationView.SourceView _currentSourceView;
        /// <summary>
        /// Trimmed, lower-cased search text stored by ui_Searchbtn_Click.
        /// MessagestreeView_AfterSelect applies it when a Signals group is selected.
        /// </summary>
        private string _searchFilter = string.Empty;

        private System.ComponentModel.IContainer components;
        private ImageList DatabaseImageList;
        private Panel ui_gridBorderPanel;
        private ModernButtonDefault Closebutton;
        private ModernButtonDefault AddSignalbutton;
        private ModernButtonDefault ui_addCloseBtn;
        private ModernButtonDefault btnAssDB;
        private ModernButtonDefault helpbutton;
        private TreeView MessagestreeView;
        private ModernDataGridView SignallistView;
        private Label WarningLabel;
        private ModernTextBox ui_SearchTextBox;
        private Label ui_clearSearchLabel;
        private ModernButtonDefault ui_Searchbtn;
        private ModernCheckBox ui_onlySeenCheckBox;

        /// <summary>
        /// Columns are defined here in code, and their order matters: AfterSelect builds rows in
        /// this order and AddSignalbutton_Click reads cells 0, 1 and 6. The hidden Channel column
        /// keeps the software channel, which tells apart equally named signals on different
        /// channels. The tree is filled before the warning label's visibility is set, and _canClose
        /// starts true so the form closes normally.
        /// </summary>
        public AddSignalDBCForm(string[] availableChannels, List<DBCSignal> SignalList, Stack<Color> SignalColorStack, Random random, List<DBCMessage> MessageList, bool onlyMessage, bool showInternal, SignalConfigurationView.SourceView currentSourceView)
        {
            log.Debug("Initializing");
            InitializeComponent();
            SignallistView.Columns.Clear();
            SignallistView.Columns.Add("SignalName", "Signal name");
            SignallistView.Columns.Add("MessageName", "Message name");
            SignallistView.Columns.Add("SourceNode", "Source Node");
            SignallistView.Columns.Add("StartBit", "Start bit");
            SignallistView.Columns.Add("Comment", "Comment");
            SignallistView.Columns.Add("Identifier", "Identifier");
            SignallistView.Columns.Add("Channel", "Channel");
            SignallistView.Columns["SignalName"].Width = 220;
            SignallistView.Columns["MessageName"].Width = 110;
            SignallistView.Columns["SourceNode"].Width = 95;
            SignallistView.Columns["StartBit"].Width = 65;
            SignallistView.Columns["Comment"].Width = 220;
            SignallistView.Columns["Identifier"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            SignallistView.Columns["Channel"].Visible = false;
            _selectOnlyMessage = onlyMessage;
            // _showInternal is set to false here, so FillTreeView skips every database whose name
            // contains "Internal".
            _showInternal = false;
            if (_selectOnlyMessage)
            {
                // A null message list becomes an empty one so that Add can clear and fill it. With
                // the Add button hidden, Add & close is the way to pick a message.
                if (MessageList == null) { MessageList = new List<DBCMessage>(); }
                _messageList = MessageList;
                AddSignalbutton.Hide();
            }
            _availableChannels = availableChannels;
            if (SignalList == null) { SignalList = new List<DBCSignal>(); }
            _SignalList = SignalList;
            _signalColorStack = SignalColorStack;
            _random = random;
            _currentSourceView = currentSourceView;
            FillTreeView();
            _canClose = true;
            SettingWarningLabelVisibility();
        }

        /// <summary>
        /// Appends nodes without clearing the tree unless no database is loaded, so callers clear
        /// MessagestreeView first. Each database node, labelled with its name and software channel,
        /// gets a "Signals" group holding every signal flat (omitted in message-only mode). It also
        /// gets a "Messages" group with one MessageNode per message and one SignalLeafNode per
        /// signal, whose Tag points back to that MessageNode.
        /// </summary>
        private void FillTreeView()
        {
            if (DataBasesManager.Instance.DataBaseListGetCount() == 0)
            {
                MessagestreeView.Nodes.Clear();
            }

            // When "Show only signals seen in Trace" is checked, only messages that were
            // actually received on the bus are shown, and among those only the signals
            // that were seen in Trace.
            bool showOnlySeen = ui_onlySeenCheckBox.Checked;
            // Fetched once per rebuild and shared by every database. It stays null when the filter
            // is off, so GetSeenMessages is not called.
            List<CanMessageData> seenFrames = showOnlySeen
                ? (SeenMessagesProvider?.Invoke() ?? new List<CanMessageData>())
                : null;

            for (int databaseCount = 0; databaseCount < DataBasesManager.Instance.DataBaseListGetCount(); databaseCount++)
            {
                Database db = DataBasesManager.Instance.DataBaseGetItem(databaseCount);
                if (db == null) { continue; }
                if ((db.DatabaseName.Contains("Internal") && !_showInternal)) { continue; }

                // Collect, per message defined in this database, the multiplexor values that
                // were actually seen in Trace. A null set means every signal of the message is
                // included (no multiplexor filter).
                Dictionary<CCanMessageObject, HashSet<uint>> seenMessages = null;
                if (showOnlySeen)
                {
                    seenMessages = GetSeenMessages(db, seenFrames);
                    // A database with no seen message is left out entirely; if every database is
                    // left out, the placeholder node is added at the end.
                    if (seenMessages.Count == 0) { continue; }
                }

                TreeNode dbNode = MessagestreeView.Nodes.Add((db.DatabaseName + " ch: " + db.SoftwareChannel.ToString()));
                SignalNode signalNode = new SignalNode("Signals");
                signalNode.ImageIndex = 2;
                signalNode.SelectedImageIndex = 2;
                TreeNode MessageNodes = new TreeNode("Messages");
                MessageNodes.ImageIndex = 1;
                MessageNodes.SelectedImageIndex = 1;
                if (showOnlySeen)
                {
                    MessageNodes.Expand();
                }

                // The hashtable enumerates messages in no set order, which is why the Messages
                // group is sorted afterwards.
                IDictionaryEnumerator idic = DataBasesManager.Instance.GetHashtable(db.DatabaseName).GetEnumerator();
                while (idic.MoveNext())
                {
                    try
                    {
                        CCanMessageObject mo = (CCanMessageObject)idic.Value;

                        // Skip messages that were never received in Trace.
                        HashSet<uint> seenSignals = null;
                        // Messages without an entry are skipped. An entry yields either null,
                        // meaning all signals, or the set of seen multiplexor values.
                        if (seenMessages != null && !seenMessages.TryGetValue(mo, out seenSignals))
                        {
                            continue;
                        }

                        MessageNode messageNode = new MessageNode(mo.STRMESSAGE, db.DatabaseName, mo.ICANID_32bit, mo.IsExtendedId, db.SoftwareChannel);
                        messageNode.ImageIndex = 1;
                        messageNode.SelectedImageIndex = 1;

                        for (int signalCount = 0; signalCount < mo.getSignalCount(); signalCount++)
                        {
                            try
                            {
                                // A multiplexed signal survives only if its MultiplexorValue was
                                // seen; for example, with the seen set {1, 3}, a signal for value
                                // 2 is dropped. Signals not flagged as multiplexed are kept.
                                CSignalObject signalObject = mo.getSignalObjectIndexAt(signalCount);

                                // For multiplexed signals show only the ones of the
                                // multiplexed values that were actually seen in Trace.
                                if (seenSignals != null && signalObject.isMultiplexed
                                    && !seenSignals.Contains(signalObject.MultiplexorValue))
                                {
                                    continue;
                                }

                                // The same DBCSignal instance goes into both the message's list
                                // and the database-wide Signals list, so changes Add makes to it
                                // show through either.
                                DBCSignal signal = new DBCSignal(db.DatabaseName, db.SoftwareChannel, mo, signalObject);

                                messageNode.SignalList.Add(signal);
                                if (!_selectOnlyMessage)
                                {
                                    signalNode.SignalList.Add(signal);
                                }

                                // The leaf stores its MessageNode in Tag so that selecting a
                                // signal can show its whole message in the grid.
                                SignalLeafNode nsLeafNode = new SignalLeafNode(signalObject.SignalName);
                                nsLeafNode.Tag = messageNode;
                                nsLeafNode.ImageIndex = 2;
                                nsLeafNode.SelectedImageIndex = 2;

                                messageNode.Nodes.Add(nsLeafNode);
                            }
                            catch (KeyNotFoundException exp)
                            {
                                // A lookup failure for one signal is logged, and only that signal
                                // is skipped.
                                log.Error("Fill tree view", exp);
                            }
                        }
                        // Signal leaves are ordered by name before the message is added to the
                        // group.
                        messageNode = SortMessageNode(messageNode);
                        MessageNodes.Nodes.Add(messageNode);
                    }
                    catch (KeyNotFoundException exp)
                    {
                        // A failure for one message drops that message and continues with the
                        // next.
                        log.Error("Fill tree view", exp);
                    }
                }

                // The Signals group is placed before Messages; FilterTreeBySignal prunes only the
                // Messages group.
                if (!_selectOnlyMessage) { dbNode.Nodes.Add(signalNode); }
                MessageNodes = SortNode(MessageNodes);
                dbNode.Nodes.Add(MessageNodes);
                dbNode.Expand();
            }

            if (showOnlySeen)
            {
                // Runs after all databases so the placeholder is added only when none of them
                // produced a node.
                ShowNoSeenMessagesNode();
            }
        }

        /// <summary>
        /// Maps every database message, for which at least one frame was seen on the bus,
        /// to the set of multiplexor values that actually showed up in Trace.
        /// A null entry means the whole message (e.g. no multiplexor, or a multiplexor
        /// that could not be decoded) should be shown.
        /// </summary>
        private Dictionary<CCanMessageObject, HashSet<uint>> GetSeenMessages(Database database, List<CanMessageData> seenFrames)
        {
            // Example: three frames of a multiplexed message with multiplexor values 1, 3 and 1
            // yield {1, 3}. A frame whose multiplexor cannot be decoded turns the entry into null,
            // and later frames never replace that null.
            Dictionary<CCanMessageObject, HashSet<uint>> seenMessages = new Dictionary<CCanMessageObject, HashSet<uint>>();
            // One decoder is reused for every frame.
            DataPresenterPhysical signalReader = new DataPresenterPhysical();

            foreach (CanMessageData seenFrame in seenFrames)
            {
                // Frames from other channels are ignored unless the database's software channel is
                // -1, which accepts frames from any channel.
                if (seenFrame.SoftwareChannel != database.SoftwareChannel && database.SoftwareChannel != -1) { continue; }

                // Looks up the message by 32-bit CAN id, the frame's channel and this database's
                // name.
                CCanMessageObject messageObject = DataBasesManager.Instance.GetMessageFromMessageList(seenFrame.CanId_32bit, seenFrame.SoftwareChannel, database.DatabaseName);
                // Messages without signals are ignored, so they never appear in the only-seen
                // tree.
                if (messageObject.getSignalCount() == 0) { continue; }

                HashSet<uint> multiplexedSignals;
                bool hasSignals = seenMessages.TryGetValue(messageObject, out multiplexedSignals);
                // A null signal set means "all signals" and must not be overwritten.
                if (hasSignals && multiplexedSignals == null) { continue; }

                // Only the first signal flagged as multiplexor is used.
                CSignalObject multiplexor = messageObject.SIGNALOBJLIST.Find(signal => signal.isMultiPlextor);
                uint multiplexorValue = 0;
                bool decoded = false;
                if (multiplexor != null)
                {
                    try
                    {
                        // Any exception from decoding or from the uint conversion is logged at
                        // debug level and leaves decoded false.
                        multiplexorValue = Convert.ToUInt32(signalReader.GetDataPresentated(multiplexor, seenFrame.CanData, CultureInfo.InvariantCulture));
                        decoded = true;
                    }
                    catch (Exception exp)
                    {
                        log.Debug("Could not decode multiplexor of " + messageObject.STRMESSAGE, exp);
                    }
                }

                if (!decoded)
                {
                    // Not a (simple resolvable) multiplexed message: show all of its signals.
                    seenMessages[messageObject] = null;
                    continue;
                }

                // The first decoded frame of a message creates its set; later frames add to the
                // same set, and repeated values collapse.
                if (!hasSignals)
                {
                    multiplexedSignals = new HashSet<uint>();
                    seenMessages[messageObject] = multiplexedSignals;
                }
                multiplexedSignals.Add(multiplexorValue);
            }

            return seenMessages;
        }

        /// <summary>
        /// Informs the user that no database messages are part of the Trace.
        /// </summary>
        private void ShowNoSeenMessagesNode()
        {
            // Acts only when no database node was added at all. The placeholder is a plain
            // TreeNode that matches no branch in AfterSelect, so selecting it only re-sorts the
            // grid.
            if (MessagestreeView.Nodes.Count == 0)
            {
                SignallistView.Rows.Clear();
                MessagestreeView.Nodes.Add("No database messages seen in Trace");
            }
        }

        /// <summary>
        /// The grid and the selected message are cleared first because the nodes they came from are
        /// discarded. Rebuilding goes through the search handler so the tree reflects both the
        /// checkbox and the current search text.
        /// </summary>
        private void ui_onlySeenCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SignallistView.Rows.Clear();
            _selectedMessageNode = null;
            // Re-apply the current signal search on top of the filter change.
            ui_Searchbtn_Click(sender, e);
        }

        /// <summary>
        /// Re-orders a message's signal leaves by text: it copies the children out, sorts them with
        /// myReverserClass, clears the node and re-adds them.
        /// </summary>
        MessageNode SortMessageNode(MessageNode myMessagesNodes)
        {
            ArrayList myArray = new ArrayList(myMessagesNodes.Nodes.Count);
            foreach (TreeNode tn in myMessagesNodes.Nodes)
            {
                myArray.Add(tn);
            }
            myArray.Sort(new myReverserClass());
            myMessagesNodes.Nodes.Clear();

            foreach (TreeNode tn in myArray)
            {
                myMessagesNodes.Nodes.Add(tn);
            }
            return myMessagesNodes;
        }

        /// <summary>
        /// Same reordering as SortMessageNode, applied to a Messages group.
        /// </summary>
        TreeNode SortNode(TreeNode myMessagesNodes)
        {
            ArrayList myArray = new ArrayList(myMessagesNodes.Nodes.Count);
            foreach (TreeNode tn in myMessagesNodes.Nodes)
            {
                myArray.Add(tn);
            }
            myArray.Sort(new myReverserClass());
            myMessagesNodes.Nodes.Clear();

            foreach (TreeNode tn in myArray)
            {
                myMessagesNodes.Nodes.Add(tn);
            }
            return myMessagesNodes;
        }
        /// <summary>
        /// Orders TreeNodes by Text, ascending and case-insensitive under current culture rules;
        /// for example, "Rpm" comes before "speed".
        /// </summary>
        public class myReverserClass : IComparer
        {
            int IComparer.Compare(Object x, Object y)
            {
                TreeNode tx = (TreeNode)x;
                TreeNode ty = (TreeNode)y;

                return string.Compare(tx.Text, ty.Text, StringComparison.CurrentCultureIgnoreCase);
            }
        }
        /// <summary>
        /// Refills the grid from the selected node. A Signals group shows its whole list narrowed
        /// by _searchFilter, and a MessageNode shows its signals. A SignalLeafNode shows the
        /// signals of the message in its Tag and then selects its own row. Other nodes leave the
        /// rows as they were.
        /// </summary>
        private void MessagestreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node is SignalNode)
            {
                SignallistView.SuspendLayout();
                SignallistView.Rows.Clear();

                foreach (DBCSignal signal in (e.Node as SignalNode).SignalList)
                {
                    // The filter matches either the signal name or the message name, lower-cased,
                    // against the already lower-cased search text; an empty filter keeps all rows.
                    if (_searchFilter.Length > 0 && !signal.SignalName.ToLower().Contains(_searchFilter) && !signal.MessageName.ToLower().Contains(_searchFilter)) { continue; }
                    // The row order must match the constructor's columns. The identifier is shown
                    // in hexadecimal, so 419 becomes "0x1A3", and the last, hidden cell holds the
                    // software channel.
                    string[] row = new string[] { signal.SignalName,
                        signal.MessageName,
                        signal.SourceNode,
                        signal.iStartBit.ToString(),
                        signal.strSignalComment,
                        "0x" + signal.MessageCanIdentifier.ToString("X"),signal.SoftwareChannel.ToString()};
                    SignallistView.Rows.Add(row);
                }
                SignallistView.ResumeLayout();
            }
            if (e.Node is MessageNode)
            {
                SignallistView.SuspendLayout();
                SignallistView.Rows.Clear();
                MessageNode node = (e.Node as MessageNode);
                foreach (DBCSignal signal in node.SignalList)
                {
                    string[] row = new string[] { signal.SignalName,
                        signal.MessageName,
                        signal.SourceNode,
                        signal.iStartBit.ToString(),
                        signal.strSignalComment,
                        "0x" + signal.MessageCanIdentifier.ToString("X"),signal.SoftwareChannel.ToString()};
                    SignallistView.Rows.Add(row);
                }
                SignallistView.ResumeLayout();
                // Remembered for message-only Add.
                _selectedMessageNode = node;
            }
            else if (e.Node is SignalLeafNode)
            {
                SignallistView.SuspendLayout();
                SignallistView.Rows.Clear();
                MessageNode node = (MessageNode)e.Node.Tag;
                foreach (DBCSignal signal in node.SignalList)
                {
                    string[] row = new string[] { signal.SignalName,
                        signal.MessageName,
                        signal.SourceNode,
                        signal.iStartBit.ToString(),
                        signal.strSignalComment,
                        "0x" + signal.MessageCanIdentifier.ToString("X"),signal.SoftwareChannel.ToString()};
                    SignallistView.Rows.Add(row);
                }
                _selectedMessageNode = node;
                SignallistView.ResumeLayout();
            }

            if (SignallistView.Columns.Count > 0)
            {
                // Rows are sorted by signal name, ascending, as text.
                SignallistView.Sort(this.SignallistView.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
            }

            // Selects the first row whose name equals the leaf's text and makes it the current
            // cell so the grid scrolls to it.
            if (e.Node is SignalLeafNode)
            {
                SignallistView.ClearSelection();
                foreach (DataGridViewRow row in SignallistView.Rows)
                {
                    if (row.Cells[0].Value?.ToString() == e.Node.Text)
                    {
                        row.Selected = true;
                        SignallistView.CurrentCell = row.Cells[0];
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// For each selected row, finds the matching signals by message name, signal name and
        /// channel in every database's Signals group. Each match is appended unless its
        /// SignalUniqueIdentifier is already in _SignalList. The Add button, the Add &amp; close
        /// button and a grid double-click all land here.
        /// </summary>
        private void AddSignalbutton_Click(object sender, EventArgs e)
        {
            if (_selectOnlyMessage)
            {
                // Add Message specific
                if (_selectedMessageNode == null) return;
                // The list is cleared first so it holds exactly the one selected message, fetched
                // by CAN id and channel, with its channel set from the node.
                DBCMessage tmpMessageObj = new DBCMessage(DataBasesManager.Instance.GetMessageFromMessageList(_selectedMessageNode.CanId_32bit,_selectedMessageNode.SoftwareChannel));
                tmpMessageObj.SoftwareChannel = _selectedMessageNode.SoftwareChannel;
                _messageList.Clear();
                _messageList.Add(tmpMessageObj);
                return;
            }

            bool duplicates = false;
            bool limitReached = false;
            if (SignallistView.SelectedRows.Count > 0)
            {
                int channelCount = 0;
                int signalsAlreadyAdded = _SignalList.Count;
                // channelCount counts processed rows. Once it reaches the Y-axis limit, signals
                // added afterwards have their single-graph-view Y axis disabled.
                int graphViewLimit = SignalConfigurationView.NUMBER_OF_Y_AXIS_IN_SINGLE_VIEW;
                int amountOfSelectedRows = SignallistView.SelectedRows.Count;
                foreach (DataGridViewRow row in SignallistView.SelectedRows)
                {
                    // Checked once per row before any matching. When the limit is reached, the
                    // remaining rows are skipped, and the limit message takes precedence over the
                    // duplicate message.
                    if (_SignalList.Count >= SignalConfigurationView.MAX_SIGNAL_COUNT) { limitReached = true; break; }
                    // Example with a limit of 8, 5 signals already added and 5 rows selected: rows
                    // one to three keep the axis (5+0, 5+1 and 5+2 are below 8). At the fourth
                    // row, 5+3 reaches 8, so channelCount jumps to 8, and that row and the fifth
                    // have the axis disabled, leaving 8 axes in total.
                    if ((amountOfSelectedRows + signalsAlreadyAdded) > graphViewLimit && (signalsAlreadyAdded + channelCount) >= graphViewLimit) { channelCount = graphViewLimit; }
                    // If the list is already at or above the limit, every new signal has its axis
                    // disabled.
                    if (signalsAlreadyAdded >= graphViewLimit) { channelCount = graphViewLimit; }
                    foreach (TreeNode dbGroupNode in MessagestreeView.Nodes)
                    {
                        foreach (TreeNode innerNode in dbGroupNode.Nodes)
                        {
                            if (innerNode.Text == "Signals")
                            {
                                foreach (DBCSignal privSignal in (innerNode as SignalNode).SignalList)
                                {
                                    // Cells 0, 1 and 6 hold the signal name, message name and
                                    // hidden channel as text, so the channel is compared as a
                                    // string.
                                    string signalName = row.Cells[0].Value?.ToString();
                                    string signalMessageName = row.Cells[1].Value?.ToString();
                                    string signalSoftwareChannel = row.Cells[6].Value?.ToString();
                                    if (privSignal.MessageName == signalMessageName && privSignal.SignalName == signalName && privSignal.SoftwareChannel.ToString() == signalSoftwareChannel)
                                    {
                                        bool isDuplicate = false;
                                        foreach (DBCSignal alreadyAddedSignal in _SignalList)
                                        {
                                            if (privSignal.SignalUniqueIdentifier == alreadyAddedSignal.SignalUniqueIdentifier) { isDuplicate = true; break; }
                                        }
                                        // A duplicate stops the scan of that Signals list only;
                                        // other databases are still searched, and the row still
                                        // counts toward channelCount.
                                        if (isDuplicate) { duplicates = true; break; }
                                        if (channelCount >= graphViewLimit)
                                        {
                                            privSignal.YAxisEnabledSingleGraphView = false;
                                        }
                                        // Colours are assigned only in the database view.
                                        if (_currentSourceView == SignalConfigurationView.SourceView.DATABASEVIEW)
                                        {
                                            AddColorToSignal(privSignal);
                                        }
                                        // Range correction and colour are applied to the tree's
                                        // signal before a new DBCSignal is built from it and
                                        // appended.
                                        CorrectingMinMax(privSignal);
                                        _SignalList.Add(new DBCSignal(privSignal));
                                    }
                                }
                            }
                        }
                    }
                    channelCount++;
                }
                if (limitReached)
                {
                    ModernMessageBox.Show(string.Format("Maximum count [{0}] of signals reached", SignalConfigurationView.MAX_SIGNAL_COUNT), "Error in adding signals", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, 0);
                }
                else if (duplicates)
                {
                    // The wording depends on how many rows were selected, not on how many of them
                    // were duplicates.
                    if (amountOfSelectedRows == 1)
                    {
                        ModernMessageBox.Show("Selected signal is already added", "Error in adding signals", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, 0);
                    }
                    else
                    {
                        ModernMessageBox.Show("Selected duplicate signals were not added", "Error in adding signals", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, 0);
                    }
                }
                UpdateParentUi();
            }
        }
        /// <summary>
        /// Colours come from the shared stack first. Once it is empty, each channel is drawn from 0
        /// to 129, because Next's upper bound is exclusive, which gives darker colours.
        /// </summary>
        private void AddColorToSignal(DBCSignal signal)
        {
            if (_signalColorStack.Count > 0)
            {
                signal.SignalColor = _signalColorStack.Pop();
            }
            else
            {
                signal.SignalColor = Color.FromArgb(_random.Next(0, 130), _random.Next(0, 130), _random.Next(0, 130));
            }
        }

        private void SignallistView_DoubleClick(object sender, EventArgs e)
        {
            AddSignalbutton_Click(sender, e);
        }

        private void helpbutton_Click(object sender, EventArgs e)
        {
            // The help page is looked up next to the application. Shell execution opens it with
            // the system's default handler for HTML files.
            string documentationPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documentation", "site", "Database", "addsignal.html");

            if (File.Exists(documentationPath))
            {
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = documentationPath,
                        UseShellExecute = true
                    });
                }
                catch (Exception ex)
                {
                    ModernMessageBox.Show("Unable to open help file: " + ex.Message, "Help Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                ModernMessageBox.Show("The Add Signal documentation could not be located.", "Help Missing",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens the database management dialog with the current database list. On OK, the manager
        /// loads the returned list, the tree is cleared and rebuilt from it, and ASSDBCLICKED is
        /// set. _canClose is cleared whatever the dialog result, so the next close of this form is
        /// cancelled once.
        /// </summary>
        private void btnAssDB_Click(object sender, EventArgs e)
        {
            // Use the current list of available DBCs for representation in the Manage DBCs window
            DataBasesForm openDbc = new DataBasesForm(_availableChannels, DataBasesManager.Instance.GetDatabaseGridObjList());
            if (openDbc.ShowDialog() == DialogResult.OK)
            {
                DataBasesManager.Instance.LoadDatabases(openDbc.GetDBCList());
                if (MessagestreeView.Nodes.Count > 0) { MessagestreeView.Nodes.Clear(); }
                FillTreeView();
                ASSDBCLICKED = true;
            }
            openDbc.Dispose();
            _canClose = false;
        }

        public bool ASSDBCLICKED
        {
            get { return m_assDBClicked; }
            set { m_assDBClicked = value; }
        }
        private void AddSignalDBCForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!_canClose)
            {
                e.Cancel = true;
            }
            // Resetting here means only one cancellation follows each btnAssDB_Click.
            _canClose = true;
        }

        /// <summary>
        /// Empties the message list (the caller's, in message-only mode), the grid and the tree.
        /// The tree stays empty until something calls FillTreeView again.
        /// </summary>
        internal void Clear()
        {
            if (_messageList != null) { _messageList.Clear(); }
            SignallistView.Rows.Clear();
            MessagestreeView.Nodes.Clear();
        }

        /// <summary>
        /// KeyPreview lets F1 reach this handler even when a child control has focus.
        /// </summary>
        private void AddSignalDBCForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.F1))
            {
                helpbutton_Click(sender, e);
            }
        }

        /// <summary>
        /// Draws a one-pixel dark grey border. The width and height are reduced by one so the right
        /// and bottom edges fall inside the client area.
        /// </summary>
        private void SignallistView_Paint(object sender, PaintEventArgs e)
        {
            Color borderColor = Color.FromArgb(70, 70, 70);

            Rectangle rect = SignallistView.ClientRectangle;
            rect.Width -= 1;
            rect.Height -= 1;

            using (Pen pen = new Pen(borderColor, 1))
            {
                e.Graphics.DrawRectangle(pen, rect);
            }
        }

        private void SignallistView_Scroll(object sender, ScrollEventArgs e)
        {
            // Forces a full repaint so the border from SignallistView_Paint is drawn again along
            // the edges.
            SignallistView.Invalidate();
        }

        /// <summary>
        /// Runs only when the database gives no usable range, that is, when dMinimum is not below
        /// dMaximum. It then derives the Y-axis range from the raw bit length: min is the offset
        /// and max is 2^iLength times the factor plus the offset. Example: length 8, factor 0.5 and
        /// offset -10 give 256 × 0.5 − 10 = 118, so the axis spans −10 to 118. A max beyond
        /// ±MIN_MAX_BORDER_VALUE becomes the border, a min beyond it becomes minus the border, and
        /// any exception falls back to 0 to 100.
        /// </summary>
        private void CorrectingMinMax(DBCSignal selectedSignal)
        {
            try
            {
                if (selectedSignal.dMinimum < selectedSignal.dMaximum) { return; }
                double borderValue = SignalConfigurationView.MIN_MAX_BORDER_VALUE;
                long valueRange = (long)Math.Pow(2, selectedSignal.iLength);
                double min = selectedSignal.dOffset;
                double max = valueRange * selectedSignal.dFactor + selectedSignal.dOffset;

                if (max > borderValue || max < -borderValue) { max = borderValue; }
                if (min < -borderValue || min > borderValue) { min = -borderValue; }

                selectedSignal.YAxisMinimumValue = min;
                selectedSignal.YAxisMaximumValue = max;
            }
            catch (Exception)
            {
                selectedSignal.YAxisMinimumValue = 0;
                selectedSignal.YAxisMaximumValue = 100;
            }
        }

        /// <summary>
        /// The Y-axis warning is shown only when the form is opened from the database view, the
        /// same mode in which Add assigns colours.
        /// </summary>
        private void SettingWarningLabelVisibility()
        {
            if (_currentSourceView == SignalConfigurationView.SourceView.DATABASEVIEW)
            {
                WarningLabel.Visible = true;
            }
            else
            {
                WarningLabel.Visible = false;
            }
        }

        /// <summary>
        /// Filters the tree so only messages and signals matching the filter are shown.
        /// Nodes that are filtered out are removed from the tree entirely.
        /// </summary>
        private void FilterTreeBySignal(string filter)
        {
            // Indexes run backwards so RemoveAt does not shift nodes still to be visited. Database
            // nodes and the Signals group are never removed. Example with filter "speed": message
            // "Engine" with signals "VehSpeed" and "Rpm" keeps only "VehSpeed", while message
            // "SpeedInfo" keeps all its signals because its own name matches.
            for (int databaseIndex = MessagestreeView.Nodes.Count - 1; databaseIndex >= 0; databaseIndex--)
            {
                TreeNode dbNode = MessagestreeView.Nodes[databaseIndex];
                bool databaseHasMatch = false;

                foreach (TreeNode group in dbNode.Nodes)
                {
                    if (group.Text != "Messages") { continue; }

                    for (int messageIndex = group.Nodes.Count - 1; messageIndex >= 0; messageIndex--)
                    {
                        // FillTreeView puts only MessageNodes under the Messages group.
                        MessageNode messageNode = group.Nodes[messageIndex] as MessageNode;

                        bool messageHasMatch = false;
                        if (messageNode.Text.ToLower().Contains(filter))
                        {
                            messageHasMatch = true;
                        }

                        // Filter the signals within the message (child nodes).
                        for (int signalIndex = messageNode.Nodes.Count - 1; signalIndex >= 0; signalIndex--)
                        {
                            TreeNode signalNode = messageNode.Nodes[signalIndex];
                            if (signalNode.Text.ToLower().Contains(filter))
                            {
                                messageHasMatch = true;
                            }
                            else if (!messageNode.Text.ToLower().Contains(filter))
                            {
                                // Neither the message nor the signal match - remove it.
                                messageNode.Nodes.RemoveAt(signalIndex);
                            }
                        }

                        if (!messageHasMatch)
                        {
                            group.Nodes.RemoveAt(messageIndex);
                        }
                        else
                        {
                            databaseHasMatch = true;
                            messageNode.Expand();
                        }
                    }

                    // Groups and databases with matches are expanded so the surviving nodes are
                    // visible without clicking.
                    if (group.Nodes.Count > 0) { group.Expand(); }
                }

                if (databaseHasMatch) { dbNode.Expand(); }
            }
        }

        /// <summary>
        /// Stores the filter for AfterSelect, then clears and rebuilds the tree so earlier pruning
        /// is undone; a non-blank filter is then applied. BeginUpdate and EndUpdate keep the tree
        /// from redrawing between these steps.
        /// </summary>
        private void ui_Searchbtn_Click(object sender, EventArgs e)
        {
            string filter = ui_SearchTextBox.Text.Trim().ToLower();
            _searchFilter = filter;

            MessagestreeView.BeginUpdate();
            if (string.IsNullOrWhiteSpace(filter))
            {
                MessagestreeView.Nodes.Clear();
                FillTreeView();
            }
            else
            {
                MessagestreeView.Nodes.Clear();
                FillTreeView();
                FilterTreeBySignal(filter);
            }
            MessagestreeView.EndUpdate();
        }

        private void ui_SearchTextBox_TextChanged(object sender, EventArgs e)
        {
            // The clear label is shown only while the box holds text.
            ui_clearSearchLabel.Visible = ui_SearchTextBox.TextLength > 0;
        }

        /// <summary>
        /// Reruns the search with empty text, restoring the full tree, and then returns focus to
        /// the search box.
        /// </summary>
        private void ui_clearSearchLabel_Click(object sender, EventArgs e)
        {
            ui_SearchTextBox.Clear();
            ui_Searchbtn_Click(sender, e);
            ui_SearchTextBox.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // The container owns the image list created in InitializeComponent.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the controls. The Add and Add &amp; close buttons both run
        /// AddSignalbutton_Click; Add &amp; close also carries DialogResult.OK. Close is the
        /// CancelButton with DialogResult.Cancel, and the search button is the AcceptButton, so
        /// Enter runs a search. Image indices 0, 1 and 2 are the database, message and signal
        /// images used in FillTreeView.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddSignalDBCForm));
            this.Closebutton = new ModernButtonDefault();
            this.AddSignalbutton = new ModernButtonDefault();
            this.ui_addCloseBtn = new ModernButtonDefault();
            this.btnAssDB = new ModernButtonDefault();
            this.helpbutton = new ModernButtonDefault();
            this.SignallistView = new ModernDataGridView();
            this.ui_gridBorderPanel = new Panel();
            this.DatabaseImageList = new ImageList(this.components);
            this.MessagestreeView = new TreeView();
            this.WarningLabel = new Label();
            this.ui_onlySeenCheckBox = new ModernCheckBox();
            this.ui_gridBorderPanel.SuspendLayout();
            this.ui_SearchTextBox = new ModernTextBox();
            this.ui_clearSearchLabel = new Label();
            this.ui_Searchbtn = new ModernButtonDefault();
            this.SuspendLayout();
            // 
            // btnAssDB
            // 
            this.btnAssDB.BackColor = SystemColors.Control;
            this.btnAssDB.Location = new Point(10, 402);
            this.btnAssDB.Name = "btnAssDB";
            this.btnAssDB.Padding = new Padding(0);
            this.btnAssDB.Size = new Size(165, 25);
            this.btnAssDB.TabIndex = 3;
            this.btnAssDB.Text = "Associate Database...";
            this.btnAssDB.UseVisualStyleBackColor = false;
            this.btnAssDB.Click += new EventHandler(this.btnAssDB_Click);
            // 
            // WarningLabel
            // 
            this.WarningLabel.AutoSize = true;
            this.WarningLabel.ForeColor = GUILib.ModernColors.Red;
            this.WarningLabel.Location = new Point(185, 407);
            this.WarningLabel.Name = "WarningLabel";
            this.WarningLabel.Size = new Size(600, 21);
            this.WarningLabel.TabIndex = 5;
            this.WarningLabel.Text = "Note: Adding more than 8 signals in Single Graph View disables the Y-axis automatically for clarity.";
            // 
            // AddSignalbutton
            // 
            this.AddSignalbutton.BackColor = SystemColors.Control;
            this.AddSignalbutton.Location = new Point(927, 402);
            this.AddSignalbutton.Name = "AddSignalbutton";
            this.AddSignalbutton.Padding = new Padding(0);
            this.AddSignalbutton.Size = new Size(80, 25);
            this.AddSignalbutton.TabIndex = 1;
            this.AddSignalbutton.Text = "Add";
            this.AddSignalbutton.UseVisualStyleBackColor = false;
            this.AddSignalbutton.Click += new EventHandler(this.AddSignalbutton_Click);
            // 
            // ui_addCloseBtn
            // 
            this.ui_addCloseBtn.BackColor = SystemColors.Control;
            this.ui_addCloseBtn.DialogResult = DialogResult.OK;
            this.ui_addCloseBtn.Location = new Point(1013, 402);
            this.ui_addCloseBtn.Padding = new Padding(0);
            this.ui_addCloseBtn.Name = "ui_addCloseBtn";
            this.ui_addCloseBtn.Size = new Size(100, 25);
            this.ui_addCloseBtn.TabIndex = 4;
            this.ui_addCloseBtn.Text = "Add && close";
            this.ui_addCloseBtn.UseVisualStyleBackColor = false;
            this.ui_addCloseBtn.IsMainButton = true;
            this.ui_addCloseBtn.Click += new EventHandler(this.AddSignalbutton_Click);
            // 
            // Closebutton
            // 
            this.Closebutton.BackColor = SystemColors.Control;
            this.Closebutton.DialogResult = DialogResult.Cancel;
            this.Closebutton.Location = new Point(1119, 402);
            this.Closebutton.Padding = new Padding(0);
            this.Closebutton.Name = "Closebutton";
            this.Closebutton.Size = new Size(80, 25);
            this.Closebutton.TabIndex = 0;
            this.Closebutton.Text = "Close";
            this.Closebutton.UseVisualStyleBackColor = false;
            // 
            // helpbutton
            // 
            this.helpbutton.BackColor = SystemColors.Control;
            this.helpbutton.Location = new Point(1205, 402);
            this.helpbutton.Padding = new Padding(0);
            this.helpbutton.Name = "helpbutton";
            this.helpbutton.Size = new Size(80, 25);
            this.helpbutton.TabIndex = 2;
            this.helpbutton.Text = "Help";
            this.helpbutton.UseVisualStyleBackColor = false;
            this.helpbutton.Click += new EventHandler(this.helpbutton_Click);
            // 
            // DatabaseImageList
            // 
            // The three tree images are blank placeholders: database, message and signal.
            this.DatabaseImageList.Images.AddRange(new Image[] { new Bitmap(16, 16), new Bitmap(16, 16), new Bitmap(16, 16) });
            this.DatabaseImageList.TransparentColor = Color.Transparent;
            this.DatabaseImageList.Images.SetKeyName(0, "database.png");
            this.DatabaseImageList.Images.SetKeyName(1, "email.png");
            this.DatabaseImageList.Images.SetKeyName(2, "chart_line.png");
            // 
            // MessagestreeView
            // 
            this.MessagestreeView.HideSelection = false;
            this.MessagestreeView.ImageIndex = 0;
            this.MessagestreeView.ImageList = this.DatabaseImageList;
            this.MessagestreeView.BorderStyle = BorderStyle.FixedSingle;
            this.MessagestreeView.Location = new Point(10, 62);
            this.MessagestreeView.Margin = new Padding(0);
            this.MessagestreeView.Name = "MessagestreeView";
            this.MessagestreeView.SelectedImageIndex = 0;
            this.MessagestreeView.Size = new Size(380, 328);
            this.MessagestreeView.TabIndex = 0;
            this.MessagestreeView.AfterSelect += new TreeViewEventHandler(this.MessagestreeView_AfterSelect);
            // 
            // ui_onlySeenCheckBox
            // 
            this.ui_onlySeenCheckBox.BackColor = SystemColors.Window;
            this.ui_onlySeenCheckBox.Location = new Point(10, 38);
            this.ui_onlySeenCheckBox.Name = "ui_onlySeenCheckBox";
            this.ui_onlySeenCheckBox.Size = new Size(380, 18);
            this.ui_onlySeenCheckBox.TabIndex = 8;
            this.ui_onlySeenCheckBox.Text = "Show only signals seen in Trace";
            this.ui_onlySeenCheckBox.TooltipText = "Show only the database signals of messages currently in the Trace fixed view and select them all, so they can be added at once.";
            this.ui_onlySeenCheckBox.CheckedChanged += new EventHandler(this.ui_onlySeenCheckBox_CheckedChanged);
            // 
            // ui_gridBorderPanel
            // 
            this.ui_gridBorderPanel.BorderStyle = BorderStyle.None;
            this.ui_gridBorderPanel.Controls.Add(this.SignallistView);
            this.ui_gridBorderPanel.Location = new Point(400, 10);
            this.ui_gridBorderPanel.Name = "ui_gridBorderPanel";
            this.ui_gridBorderPanel.Size = new Size(885, 380);
            this.ui_gridBorderPanel.TabIndex = 6;
            this.ui_gridBorderPanel.ForeColor = Color.FromArgb(70, 70, 70);
            // 
            // SignallistView
            // 
            this.SignallistView.AllowUserToAddRows = false;
            this.SignallistView.AllowUserToDeleteRows = false;
            this.SignallistView.AllowUserToResizeRows = false;
            this.SignallistView.AutoGenerateColumns = false;
            this.SignallistView.Dock = DockStyle.Fill;
            this.SignallistView.Location = new Point(0, 0);
            this.SignallistView.Margin = new Padding(0);
            this.SignallistView.ColumnHeadersHeight = 20;
            this.SignallistView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.SignallistView.RowTemplate.Height = 22;
            this.SignallistView.Name = "SignallistView";
            this.SignallistView.MultiSelect = true;
            this.SignallistView.ClearSelectionOnOutsideClick = false;
            this.SignallistView.ReadOnly = true;
            this.SignallistView.RowHeadersVisible = false;
            this.SignallistView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.SignallistView.Size = new Size(883, 376);
            this.SignallistView.TabIndex = 2;
            this.SignallistView.BorderStyle = BorderStyle.None;
            this.SignallistView.DoubleClick += new EventHandler(this.SignallistView_DoubleClick);
            this.SignallistView.Paint += new PaintEventHandler(this.SignallistView_Paint);
            this.SignallistView.Scroll += new ScrollEventHandler(this.SignallistView_Scroll);
            // 
            // ui_SearchTextBox
            // 
            this.ui_SearchTextBox.Location = new Point(10, 10);
            this.ui_SearchTextBox.Name = "ui_SearchTextBox";
            this.ui_SearchTextBox.PlaceholderText = "Search...";
            this.ui_SearchTextBox.Size = new Size(310, 22);
            this.ui_SearchTextBox.TabIndex = 6;
            this.ui_SearchTextBox.TextPaddingRight = 24;
            this.ui_SearchTextBox.Controls.Add(this.ui_clearSearchLabel);
            this.ui_SearchTextBox.TextChanged += new EventHandler(this.ui_SearchTextBox_TextChanged);
            // 
            // ui_clearSearchLabel
            // 
            this.ui_clearSearchLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ui_clearSearchLabel.BackColor = Color.Transparent;
            this.ui_clearSearchLabel.Cursor = Cursors.Hand;
            this.ui_clearSearchLabel.ForeColor = Color.Gray;
            this.ui_clearSearchLabel.Location = new Point(288, 2);
            this.ui_clearSearchLabel.Name = "ui_clearSearchLabel";
            this.ui_clearSearchLabel.Size = new Size(20, 18);
            this.ui_clearSearchLabel.Text = "✕";
            this.ui_clearSearchLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.ui_clearSearchLabel.Visible = false;
            this.ui_clearSearchLabel.Click += new EventHandler(this.ui_clearSearchLabel_Click);
            // 
            // ui_Searchbtn
            // 
            this.ui_Searchbtn.BackColor = SystemColors.Control;
            this.ui_Searchbtn.Location = new Point(326, 9);
            this.ui_Searchbtn.Name = "ui_Searchbtn";
            this.ui_Searchbtn.Padding = new Padding(0);
            this.ui_Searchbtn.Size = new Size(64, 24);
            this.ui_Searchbtn.TabIndex = 7;
            this.ui_Searchbtn.Text = "Search";
            this.ui_Searchbtn.UseVisualStyleBackColor = false;
            this.ui_Searchbtn.Click += new EventHandler(this.ui_Searchbtn_Click);
            // 
            // AddSignalDBCForm
            // 
            this.AutoScaleBaseSize = new Size(6, 16);
            this.AcceptButton = this.ui_Searchbtn;
            this.BackColor = SystemColors.Window;
            this.CancelButton = this.Closebutton;
            this.ClientSize = new Size(1295, 437);
            this.Controls.Add(this.ui_gridBorderPanel);
            this.Controls.Add(this.ui_Searchbtn);
            this.Controls.Add(this.ui_SearchTextBox);
            this.Controls.Add(this.WarningLabel);
            this.Controls.Add(this.helpbutton);
            this.Controls.Add(this.ui_addCloseBtn);
            this.Controls.Add(this.Closebutton);
            this.Controls.Add(this.btnAssDB);
            this.Controls.Add(this.AddSignalbutton);
            this.Controls.Add(this.MessagestreeView);
            this.Controls.Add(this.ui_onlySeenCheckBox);
            this.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddSignalDBCForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Signals";
            this.FormClosing += new FormClosingEventHandler(this.AddSignalDBCForm_FormClosing);
            this.KeyDown += new KeyEventHandler(this.AddSignalDBCForm_KeyDown);
            this.ui_gridBorderPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
