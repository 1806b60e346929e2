/*
 * Shows CAN frames as a scrolling list or as one entry per key (fixed view), with expandable rows
 * that list each frame's database signals and an optional CANopen or J1939 interpretation column.
 * SendCANFrame copies each incoming frame into the shared _viewListBuffer under a lock, keyed by
 * an IdKey that carries the multiplexor value and a running count. OnPaint takes the same lock,
 * reads the buffer back, turns each entry into column strings through GetPrintableData and draws
 * them into an off-screen buffer. In fixed view each paint also rebuilds the sort order from the
 * key type chosen by a header click and records each message's row span, which mouse clicks then
 * use to expand, collapse and highlight rows. View flags, the interpretation choice and column
 * widths live in fields or the base class and can be saved to and restored from a configuration
 * object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using CanCommon;
using SP.Windows;

using System.Linq;
using GUILib.Properties;
using System.Globalization;
using CANLib;
using ListViewControl;
using System.Collections.Generic;

namespace GUILib.NSTraceListView
{
    /// <summary>
    /// trace list view control
    /// </summary>
    /// 
    public class CTraceListView : ViewList.ViewListControl, ICANDataGUIInterface
    {
        #region Trace Menu
        /// <summary>
        /// Main-menu copy of the trace commands, handed out by GetMainMenuItem; its check marks are
        /// not kept in step as settings change but are refreshed in TraceMenu_DropDownOpening just
        /// before it opens.
        /// </summary>
        private ToolStripMenuItem _traceMenu;
        private ToolStripMenuItem _showGridsMenuItem;
        private ToolStripMenuItem _fixedViewMenuItem;
        private ToolStripMenuItem _deltaTimeMenuItem;
        private ToolStripMenuItem _copyToClipboardMenuItem;
        private ToolStripMenuItem _showColorsMenuItem;

        /// <summary>
        /// These three items behave as a radio group only because TraceMenu_DropDownOpening checks
        /// the one whose position matches GetInterpretationIndex.
        /// </summary>
        private ToolStripMenuItem _interpretationNoneMenuItem;
        private ToolStripMenuItem _interpretationCANopenMenuItem;
        private ToolStripMenuItem _interpretationJ1939MenuItem;

        /// <summary>
        /// Set by SetCtrlOnOffBusState; while true, both menus disable Copy To Clipboard.
        /// </summary>
        private bool _OnBus = false;
        /// <summary>
        /// Last mouse-down location, used to find the clicked row in fixed view.
        /// </summary>
        private Point _mousePoint;
        /// <summary>
        /// Mirrors the title of the first header column: false goes with "+", true with the minus
        /// sign, and each click on that column flips it.
        /// </summary>
        private bool _isAllExpanded = false;
        /// <summary>
        /// Null means no interpretation; otherwise the concrete type decides the menu index, the
        /// saved configuration flags and whether GetPrintableData fills the interpretation string.
        /// </summary>
        private IProtocolInterpretation _protocolInterpretation = null;

        /// <summary>
        /// Header sections are added in InitializeComponent in the order expand column, ID, Ch,
        /// Flag, DLC, Data, Time, Count, Dir, Name; ClearData and the drawing code rely on those
        /// positions.
        /// </summary>
        private HeaderSection headerSectionId;
        private HeaderSection headerSectionChn;
        private HeaderSection headerSectionDlc;
        private HeaderSection headerSectionData;
        private HeaderSection headerSectionTime;
        private HeaderSection headerSectionCount;
        private HeaderSection headerSectionDirection;
        /// <summary>
        /// Presenters turn a signal plus the raw frame bytes into text; the physical one is also
        /// parsed back to a number to read multiplexor and J1939 values.
        /// </summary>
        private NSDataPresenter.DataPresenterPhysical _PhysicalDataPresenter;
        private NSDataPresenter.DataPresenterSymbolic _SymbolicDataPresenter;
        private HeaderSection headerSectionMessageName;
        private HeaderSection headerSection1;
        private HeaderSection headerSectionFlg;

        /// <summary>
        /// Raised after the interpretation field and the Interpretation column have been updated,
        /// whether the change came from a menu, an IGUILIB call or a loaded configuration.
        /// </summary>
        public event EventHandler InterpretationChangedToNone;
        public event EventHandler InterpretationChangedToCANopen;
        public event EventHandler InterpretationChangedToJ1939;
        /// <summary>
        /// Raised at the end of SetLoadedConfigurationToControl, after flags, interpretation and
        /// column widths are applied.
        /// </summary>
        public event EventHandler LoadedNewControls;

        /// <summary>
        /// Builds two menus over the same base handlers: a ToolStrip main menu and a ContextMenu.
        /// Neither keeps its check marks current; popup handlers refresh them just before they are
        /// shown. The presenters are created here, so this has to run before any frame arrives or
        /// any paint happens.
        /// </summary>
        private void InitializeTraceMenu()
        {
            // Sorting starts by ID; header_SectionClick replaces _key, and updateSortedColumnList
            // checks only its type.
            _key = new IdKey();
            // InitializeComponent runs after this method and sets BackColor again, so its value is
            // the one that remains.
            this.BackColor = Color.White;
            this.ShowGrids = true;
            // context menu
            this.MouseDown += this.Form_MouseDown;

            // main menu
            _showGridsMenuItem = new ToolStripMenuItem("Show Grids", null, new EventHandler(base.ShowGridsEh));
            // Fixed View goes through ChangeFixedView instead of the base handler so that leaving
            // fixed view also switches delta time off.
            _fixedViewMenuItem = new ToolStripMenuItem("Fixed View", null, (s, e) => ChangeFixedView());
            _deltaTimeMenuItem = new ToolStripMenuItem("Delta Time", null, new EventHandler(base.DeltaTimeEh));
            _copyToClipboardMenuItem = new ToolStripMenuItem("Copy To Clipboard", null, new EventHandler(base.CopyToClipBoardEh));
            _showColorsMenuItem = new ToolStripMenuItem("Show Colors", null, new EventHandler(base.ShowColorsEh));

            _interpretationNoneMenuItem = new ToolStripMenuItem("None", null, new EventHandler(SelectInterPretationNone));
            _interpretationCANopenMenuItem = new ToolStripMenuItem("CANopen", null, new EventHandler(SelectInterPretationCANopen));
            _interpretationJ1939MenuItem = new ToolStripMenuItem("J1939", null, new EventHandler(SelectInterPretationJ1939));

            // The main-menu handler reads named fields, so the item order here can change freely,
            // unlike the context menu below, which is addressed by position.
            this._traceMenu = new ToolStripMenuItem("&Trace", null, new ToolStripItem[]
                {
                    _showGridsMenuItem,
                    _fixedViewMenuItem,
                    _deltaTimeMenuItem,
                    new ToolStripMenuItem("Clear Data", null, new EventHandler(base.ClearDataEh)),
                    _copyToClipboardMenuItem,
                    _showColorsMenuItem,
                    new ToolStripMenuItem("Interpretation", null, new ToolStripItem[]{
                    _interpretationNoneMenuItem, _interpretationCANopenMenuItem, _interpretationJ1939MenuItem})
                });
            // Check and enabled states are computed from the current settings each time the menu
            // opens.
            this._traceMenu.DropDownOpening += TraceMenu_DropDownOpening;


            // RadioCheck only changes the glyph; InterpretationContextMenu_Popup checks items by
            // position, so the None, CANopen, J1939 order must match GetInterpretationIndex.
            MenuItem interpretationMenuItem = new MenuItem("Interpretation", new MenuItem[]
            {
                new MenuItem("None", new EventHandler(SelectInterPretationNone)) {RadioCheck = true},
                new MenuItem("CANopen", new EventHandler(SelectInterPretationCANopen)) {RadioCheck = true},
                new MenuItem("J1939", new EventHandler(SelectInterPretationJ1939)) {RadioCheck = true}
            });
            interpretationMenuItem.Popup += InterpretationContextMenu_Popup;

            // context menu
            ContextMenu contextMenu = new ContextMenu(new MenuItem[]
            {
                new MenuItem("Show Grids", new EventHandler(base.ShowGridsEh)),
                new MenuItem("Fixed View", (s, e) => ChangeFixedView()),
                new MenuItem("Delta Time", new EventHandler(base.DeltaTimeEh)),
                new MenuItem("Clear Data", new EventHandler(base.ClearDataEh)),
                new MenuItem("Copy To Clipboard", new EventHandler(base.CopyToClipBoardEh)),
                new MenuItem("Show Colors", new EventHandler(base.ShowColorsEh)),
                interpretationMenuItem
            });
            // ContextMenu_Popup addresses these items by index (0 grids, 1 fixed view, 2 delta
            // time, 4 copy, 5 colours), so inserting an item above them shifts every index.
            contextMenu.Popup += ContextMenu_Popup;
            this.ContextMenu = contextMenu;
            // Both presenters live as long as the control and are used by SendCANFrame,
            // updateSortedColumnList and the signal drawing.
            _PhysicalDataPresenter = new NSDataPresenter.DataPresenterPhysical();
            _SymbolicDataPresenter = new NSDataPresenter.DataPresenterSymbolic();
            base.ShowColor = true;
        }

        /// <summary>
        /// Delta Time is enabled only in fixed view, matching ChangeDeltaTime, and copying is
        /// disabled while on bus.
        /// </summary>
        private void TraceMenu_DropDownOpening(object sender, EventArgs e)
        {
            _showGridsMenuItem.Checked = base.ShowGrids;
            _fixedViewMenuItem.Checked = base.FixedView;
            _deltaTimeMenuItem.Enabled = base.FixedView;
            _deltaTimeMenuItem.Checked = base.DeltaTime;
            _copyToClipboardMenuItem.Enabled = !_OnBus;
            _showColorsMenuItem.Checked = base.ShowColor;

            // 0, 1 and 2 stand for None, CANopen and J1939; exactly one of the three items ends up
            // checked.
            int interpretationIndex = GetInterpretationIndex();
            _interpretationNoneMenuItem.Checked = interpretationIndex == 0;
            _interpretationCANopenMenuItem.Checked = interpretationIndex == 1;
            _interpretationJ1939MenuItem.Checked = interpretationIndex == 2;
        }

        /// <summary>
        /// Same refresh as the main menu, but by position; Clear Data (3) needs no state and
        /// Interpretation (6) has its own Popup handler.
        /// </summary>
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            var items = ((ContextMenu)sender).MenuItems;
            items[0].Checked = base.ShowGrids;
            items[1].Checked = base.FixedView;
            items[2].Enabled = base.FixedView;
            items[2].Checked = base.DeltaTime;
            items[4].Enabled = !_OnBus;
            items[5].Checked = base.ShowColor;
        }

        /// <summary>
        /// Checks only the item whose position equals the interpretation index and clears the rest.
        /// </summary>
        private void InterpretationContextMenu_Popup(object sender, EventArgs e)
        {
            var items = ((MenuItem)sender).MenuItems;
            int idx = GetInterpretationIndex();
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Checked = (i == idx);
            }
        }

        /// <summary>
        /// Maps the interpretation object to its menu position by type; null or any other type
        /// yields 0, the None item.
        /// </summary>
        private int GetInterpretationIndex()
        {
            if (_protocolInterpretation is CANopenLibrary.CANopenInterpretation)
            {
                return 1;
            }
            if (_protocolInterpretation is J1939.J1939Interpretation)
            {
                return 2;
            }
            return 0;
        }
        #endregion
        #region parameters
        /// <summary>
        /// datalinesize
        /// </summary>
        int DataLineSize = 10;
        /// <summary>
        /// True walks the sorted fixed-view list upward from index 0 in OnPaint, false walks it
        /// downward. A repeat click on the same header flips it; a click on another header or going
        /// on bus resets it to true.
        /// </summary>
        bool isAscending = true;
        // color
        Brush _white = Brushes.White;
        /// <summary>
        /// Message rows alternate between these two brushes by row parity. _white is also compared
        /// by reference in DrawPlusMinusImage to decide whether to fill.
        /// </summary>
        Brush _rowDefaultColor = ModernColors.DataRowDefaultColor;
        Brush _rowAlternativeColor = ModernColors.DataRowAlternativeColor;
        Brush _backgroundColor = Brushes.White;
        /// <summary>
        /// Expanded signal rows alternate between these two brushes by their own counter.
        /// </summary>
        Brush _signalDarkGray = ModernColors.DataDropdownRowDefaultColor;
        Brush _signalLightGrey = ModernColors.DataDropdownRowAlternativeColor;
        /// <summary>
        /// Replaces the row brush when the message's highlight key is in the buffer's
        /// HighlightedList.
        /// </summary>
        Brush _highlightColor = ModernColors.DataRowHiglightColor;
        /// <summary>
        /// Returned by getName.
        /// </summary>
        string ControlName = "trace";

        #endregion
        /// <summary>
        /// Menus and presenters are set up before the header sections.
        /// AddSignalDBCForm.SeenMessagesProvider is a single slot assigned through the type, so
        /// each new CTraceListView replaces the provider of the previous one.
        /// </summary>
        public CTraceListView()
        {
            this.InitializeTraceMenu();
            this.InitializeComponent();
            CanCommon.AddSignalDBCForm.SeenMessagesProvider = () => GetSeenMessagesSnapshot();
        }

        /// <summary>
        /// Returns a snapshot of the messages held in the fixed view,
        /// leaving out error frames.
        /// </summary>
        private List<CANLib.CanMessageData> GetSeenMessagesSnapshot()
        {
            // Holding the buffer lock keeps SendCANFrame from adding entries during the walk; the
            // returned copy can then be used without the lock. Entries that are not CanMessageData
            // are skipped too, so the list may be shorter than its initial capacity.
            lock (_viewListBuffer)
            {
                List<CANLib.CanMessageData> snapshot = new List<CANLib.CanMessageData>(
                    _viewListBuffer.FixedViewListCount);
                foreach (object v in _viewListBuffer.FixedViewList.Values)
                {
                    CANLib.CanMessageData m = v as CANLib.CanMessageData;
                    if (m == null)
                    {
                        continue;
                    }
                    if (m.isErrorFrame)
                    {
                        continue;
                    }
                    snapshot.Add(m);
                }
                return snapshot;
            }
        }
        /// <summary>
        /// The Interpretation column is shown while an interpretation is chosen.
        /// </summary>
        private void ShowInterpretationColumn(bool show)
        {
            // FindColumnByText gives a negative index when the column is absent, so repeated calls
            // with the same flag change nothing: the column is appended once after the existing
            // sections and removed once. Invalidate runs in every case so rows redraw with or
            // without the interpretation text.
            int index = FindColumnByText("Interpretation");
            if (show && index < 0)
            {
                this.header.Sections.Add(new HeaderSection { Text = "Interpretation", MinWidth = 50, Width = 250 });
            }
            else if (!show && index >= 0)
            {
                this.header.Sections.Remove(this.header.Sections[index]);
            }
            Invalidate();
        }

        /// <summary>
        /// Each CANopen selection creates a new interpretation object, while J1939 reuses the
        /// object from GetInstance. The column is shown before the field changes and the event is
        /// raised last, so handlers see the new state.
        /// </summary>
        protected void SelectInterPretationCANopen(object sender, System.EventArgs e)
        {
            ShowInterpretationColumn(true);
            _protocolInterpretation = new CANopenLibrary.CANopenInterpretation();
            OnInterpretationChangedToCANopen(EventArgs.Empty);
        }
        protected void SelectInterPretationJ1939(object sender, System.EventArgs e)
        {
            ShowInterpretationColumn(true);
            _protocolInterpretation = J1939.J1939Interpretation.GetInstance();
            OnInterpretationChangedToJ1939(EventArgs.Empty);
        }

        /// <summary>
        /// With the field null, GetPrintableData leaves the interpretation string unset and sorting
        /// by Interpretation uses an empty string.
        /// </summary>
        protected void SelectInterPretationNone(object sender, System.EventArgs e)
        {
            ShowInterpretationColumn(false);
            _protocolInterpretation = null;
            OnInterpretationChangedToNone(EventArgs.Empty);
        }

        /// <summary>
        /// Uses the same names as the menu labels; an interpretation of any other type also reports
        /// "None".
        /// </summary>
        public string GetProtocolInterpretation()
        {
            if (_protocolInterpretation == null)
            {
                return "None";
            }
            if (_protocolInterpretation is J1939.J1939Interpretation)
            {
                return "J1939";
            }
            else if (_protocolInterpretation is CANopenLibrary.CANopenInterpretation)
            {
                return "CANopen";
            }
            return "None";
        }

        /// <summary>
        /// Flags come in the order FixedView, ShowGrids, DeltaTime, ShowColor; callers read them by
        /// position.
        /// </summary>
        public bool[] GetTraceViewControls()
        {
            return new bool[] {this.FixedView, this.ShowGrids, this.DeltaTime, this.ShowColor};
        }

        #region ICanReceivedDataInterface Members
        /// <summary>
        /// Stores one frame in the view buffer. The frame is copied into a new object before it is
        /// stored. Its IdKey starts with count 1 and multiplexor 0; for database messages the first
        /// multiplexor signal supplies the multiplexor value, so frames of one ID with different
        /// multiplexor values get separate fixed-view entries. An ArgumentOutOfRangeException
        /// raised anywhere here is caught and the frame is not added.
        /// </summary>
        public void SendCANFrame(CanMessageData inData)
        {
            try
            {
                CanMessageData newMsg = new CanMessageData();
                newMsg.Copy(inData);
                // TXRX is assigned again after Copy; the Dir column text comes from this field.
                newMsg.TXRX = inData.TXRX;

                int num = 1;
                IdKey idKey = new IdKey(newMsg.isErrorFrame, newMsg.CanId_32bit,
                         newMsg.SoftwareChannel, num, newMsg.IsTx, 0);
                // The same lock guards OnPaint, the mouse handler, header clicks and the snapshot,
                // so a paint never sees a half-added entry.
                lock (_viewListBuffer)
                {
                    // Reset first so frames without a database message get no expand icon.
                    newMsg.isDefinedInDataBase = false;
                    DBCReader.CCanMessageObject messageObj =
                        CanCommon.DataBasesManager.Instance.GetMessageFromMessageList(inData.CanId_32bit, inData.SoftwareChannel);
                    if (messageObj != null)
                    {

                        foreach (DBCReader.CSignalObject signalObj in messageObj.SIGNALOBJLIST)
                        {
                            if (signalObj.isMultiPlextor) //get the mux value
                            {
                                idKey.MUX_VALUE =
                                    Convert.ToUInt32(_PhysicalDataPresenter.GetDataPresentated(
                                        signalObj, newMsg.CanData, CultureInfo.InvariantCulture));

                                break;
                            }
                        }
                        // When an entry for the same key already exists, its expanded state and
                        // row span are carried over, so a new frame does not collapse a row the
                        // user opened.
                        CanMessageData keyinValue = (CanMessageData)_viewListBuffer.GetFixedViewObject(idKey);
                        if (keyinValue != null)
                        {
                            newMsg.isExpanded = keyinValue.isExpanded;
                            newMsg.Lower = keyinValue.Lower;
                            newMsg.Upper = keyinValue.Upper;
                        }
                        // Only messages with at least one signal, and only frames that are not
                        // error frames, are marked as defined; only defined messages can be
                        // expanded or show the icon.
                        if (messageObj.getSignalCount() > 0 && !newMsg.isErrorFrame)
                        {
                            newMsg.isDefinedInDataBase = true;
                        }
                        newMsg.MessageName = messageObj.STRMESSAGE;
                    }

                    // COUNT lives on the stored key and is raised in place. E.g. the third frame
                    // of an ID finds COUNT 2, raises it to 3 and passes 3; a key seen for the
                    // first time keeps num at 1.
                    IdKey tempIdKey =
                        (IdKey)_viewListBuffer.GetMessageKeyInFixedViewList(idKey);
                    if (tempIdKey != null)
                    {
                        tempIdKey.COUNT++;
                        num = tempIdKey.COUNT;
                    }
                    base.AddLine(idKey, newMsg, num);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }
        #endregion

        //------------------------------------------------------------------------------
        private void Form_MouseDown(object sender, MouseEventArgs e)
        {
            // Left clicks act only in fixed view, where each row belongs to one message through
            // the row spans recorded by MessageProsessing.
            _mousePoint = e.Location;

            if (e.Button == MouseButtons.Left && base.FixedView)
            {
                int itemAtPoint = GetItemAtPoint(_mousePoint);
                CanMessageData dataObj;
                // The frame path changes the fixed-view list under the same lock.
                lock (_viewListBuffer)
                {
                    dataObj = _viewListBuffer.GetCANMessageFromFixedView(itemAtPoint);
                }
                // A click below the last row hits no message.
                if (dataObj == null)
                {
                    return;
                }
                // Switches the clicked message between expanded and collapsed.
                _viewListBuffer.SetCollapsedOrExpanded(dataObj);

                // After a collapse, when the scroll maximum lies at or below the message's first
                // row minus the visible row count, the scroll value is pulled back by the
                // message's span. E.g. Maximum 20 and Upper − Lower of 4 give Value 16; a negative
                // result is clamped to 0.
                if (!dataObj.isExpanded && this.vScrollBar1.Maximum <= (dataObj.Lower - _iPrintLength))
                {
                    this.vScrollBar1.Value = Math.Max(this.vScrollBar1.Maximum - (dataObj.Upper - dataObj.Lower), 0);
                }

                // With Ctrl held the existing highlight list is kept and the clicked message is
                // added through SetHighlightedOrNot; without Ctrl the list is replaced by an empty
                // one first, so only this message is passed on.
                if (((Control.ModifierKeys & Keys.Control) == Keys.Control))
                {
                    _viewListBuffer.SetHighlightedOrNot(dataObj);
                }
                else
                {
                    _viewListBuffer.HighlightedList = new List<string>();
                    _viewListBuffer.SetHighlightedOrNot(dataObj);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Builds the column strings for one row: 0 ID, 1 Ch, 2 Flag, 3 DLC, 4 Data, 5 Time, 6
        /// Count, 7 Dir, 8 Name, 9 Interpretation, which is the header order after the expand
        /// column. Returns null when the buffer has no entry at dataAt; strings that are never set
        /// stay null.
        /// </summary>
        protected override string[] GetPrintableData(int dataAt, int numberBase)
        {
            if (_viewListBuffer.GetDataAt(dataAt, base.FixedView) != null)
            {
                CanMessageData dataObj = (CanMessageData)_viewListBuffer.GetDataAt(dataAt, base.FixedView);
                // A fixed en-US format with four decimals keeps the time text independent of the
                // user's culture; e.g. 1234.5 becomes "1,234.5000".
                NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
                nfi.NumberDecimalDigits = 4;

                string[] resultStr = new string[DataLineSize];
                // Error and remote frames show a label in the Data column instead of bytes.
                if (dataObj.isErrorFrame)
                {
                    resultStr[4] = "Error Frame";
                }
                else if (dataObj.isRemoteFrame)
                {
                    resultStr[4] = "Remote Frame";
                }
                else
                {
                    // Each byte is padded to a fixed width: hex to two digits, decimal to three.
                    // E.g. byte 7 gives "07" in base 16 and "007" in base 10, and 171 gives "AB"
                    // or "171". Other bases stay unpadded. Every byte is followed by a space.
                    for (int j = 0; j < dataObj.Dlc; j++)
                    {
                        string tsBuffer = Convert.ToString(dataObj.CanData[j], numberBase);
                        //16
                        if (numberBase == 16)
                        {
                            if (tsBuffer.Length < 2)
                            {
                                tsBuffer = "0" + tsBuffer;
                            }
                        }
                        else if (numberBase == 10)
                        {
                            if (tsBuffer.Length < 2)
                            {
                                tsBuffer = "00" + tsBuffer;
                            }
                            else if (tsBuffer.Length < 3)
                            {
                                tsBuffer = "0" + tsBuffer;
                            }
                        }
                        resultStr[4] += tsBuffer.ToUpper() + " ";
                    }
                }

                resultStr[1] = Convert.ToString(dataObj.SoftwareChannel, 10);
                // The ID is blank for error frames; hex IDs get a "0x" prefix and extended frames
                // a trailing "x", so an extended 0x123 in hex reads "0x123x".
                if (dataObj.isErrorFrame)
                {
                    resultStr[0] = " ";
                }
                else if (numberBase == 16)
                {
                    resultStr[0] = "0x" + (Convert.ToString(dataObj.CanId_29bit, numberBase).ToUpper());
                }
                else if (numberBase == 10)
                {
                    resultStr[0] = (Convert.ToString(dataObj.CanId_29bit, numberBase).ToUpper());
                }
                if (dataObj.isExtended)
                {
                    resultStr[0] += "x";
                }
                // FD frames show "F" plus "B" for bit-rate switch and "E" for the error-state
                // indicator, e.g. "FB"; classic frames show an empty string.
                if (dataObj.isFDFormatIndicator)
                {
                    resultStr[2] = "F";
                    if (dataObj.isBitRateSwitch)
                    {
                        resultStr[2] += "B";
                    }
                    if (dataObj.isFDErrorStateIndicator)
                    {
                        resultStr[2] += "E";
                    }
                }
                else
                {
                    resultStr[2] = "";
                }
                resultStr[5] = dataObj.Time.ToString("N", nfi);
                resultStr[3] = Convert.ToString(dataObj.Dlc);

                resultStr[7] = dataObj.TXRX;

                // Error frames get no name and no interpretation text.
                if (!dataObj.isErrorFrame)
                {
                    resultStr[8] = dataObj.MessageName;
                    if (_protocolInterpretation != null)
                    {
                      resultStr[9] = _protocolInterpretation.GetInterpretation(dataObj);
                    }
                }
                // In fixed view Count is the running total on the stored IdKey, and Time is
                // replaced by the delta time when delta mode is on and DeltaTimeList has an entry
                // for the key; otherwise the absolute timestamp stays.
                if (base.FixedView)
                {
                    IdKey idkey = (IdKey)_viewListBuffer.GetKeyFromSpecificLocation(dataAt);
                    int num = idkey.COUNT;
                    resultStr[6] = num.ToString();

                    ViewList.CDeltaTime delTime;
                    if (base.DeltaTime && _viewListBuffer.DeltaTimeList.TryGetValue(idkey, out delTime))
                    {
                        resultStr[5] = delTime.DeltaTime.ToString("N", nfi);
                    }

                }
                else
                {
                    // In scrolling view the count comes from the buffer for that row index.
                    resultStr[6] = Convert.ToString(_viewListBuffer.GetMessageCount(dataAt));
                }
                return resultStr;
            }
            return null;
        }





        /// <summary>
        /// Draws into the off-screen memGraphics and copies it to the screen at the end; when
        /// CanDoubleBuffer is false nothing is drawn. Row walking runs under the buffer lock, so
        /// SendCANFrame waits while it happens. A ListViewException ends the pass without
        /// rendering.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int count = -1;
            try
            {
                int MessageCount = 0;
                if (memGraphics.CanDoubleBuffer())
                {
                    memGraphics.g.FillRectangle(SystemBrushes.Window,
                        e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height);

                    // The header and printRegion move left by the horizontal scroll value so cells
                    // line up with the header; printRegion starts one font height tall, directly
                    // under the header.
                    header.Location = new Point(-hScrollBar1.Value, 0);
                    printRegion.Y = header.Bottom;
                    printRegion.Height = font.Height;
                    printRegion.X = -hScrollBar1.Value;

                    lock (_viewListBuffer)
                    {
                        string[] LineData;
                        Brush currentBrush;
                        // Recounted from zero on every paint; in fixed view MessageProsessing and
                        // the signal drawing add one per message and per shown signal.
                        _viewListBuffer.TotalRowCount = 0;

                        if (base.FixedView)
                        {
                            // The sort order is rebuilt from the current key type before drawing,
                            // so new frames and changed counts land in the right place.
                            updateSortedColumnList();
                            CanMessageData temp;

                            // Descending order walks the indices from the top down to 0; a null
                            // entry or line makes MessageProsessing skip that index.
                            if (!isAscending)
                            {
                                for (int i = _viewListBuffer.FixedViewListCount; i >= 0; i--)
                                {
                                    temp = (CanMessageData)_viewListBuffer.GetDataAt(i, base.FixedView);
                                    LineData = GetPrintableData(i, base.NumberFormat);
                                    MessageProsessing(temp, LineData, MessageCount);

                                    MessageCount++;
                                }
                            }
                            else
                            {
                                for (int i = 0; i < _viewListBuffer.FixedViewListCount; i++)
                                {
                                    temp = (CanMessageData)_viewListBuffer.GetDataAt(i, base.FixedView);
                                    LineData = GetPrintableData(i, base.NumberFormat);
                                    MessageProsessing(temp, LineData, MessageCount);

                                    MessageCount++;
                                }
                            }
                            // The vertical bar is shown only once the counted rows, including
                            // expanded signals, exceed the rows that fit.
                            base.SetScrollBarSize();
                            if (_viewListBuffer.TotalRowCount > _iPrintLength)
                            {
                                vScrollBar1.Visible = true;
                            }
                            else
                            {
                                vScrollBar1.Visible = false;
                            }
                        }
                        else
                        {
                            base.SetScrollBarSize();

                            // While updating live the bar is hidden and drawing starts from the
                            // maximum scroll position, keeping the newest frames in view; when
                            // paused, drawing starts from the user's scroll value.
                            if (base.bUpdate || vScrollBar1.Maximum < 1)
                            {
                                vScrollBar1.Visible = false;
                            }
                            else if (vScrollBar1.Maximum > 0)
                            {
                                vScrollBar1.Visible = true;
                            }
                            if (base.bUpdate)
                            {
                                count = _viewListBuffer.GetFirstRow(vScrollBar1.Maximum, _iPrintLength, base.FixedView);
                            }
                            else
                            {
                                count = _viewListBuffer.GetFirstRow(vScrollBar1.Value, _iPrintLength, base.FixedView);
                            }
                            // Draws at most _iPrintLength rows and stops early when GetNextRow
                            // returns -1.
                            for (int i = 0; i < _iPrintLength && count != -1; i++)
                            {
                                LineData = GetPrintableData(count, base.NumberFormat);
                                if (base.ShowColor)
                                {
                                    // Stripes follow the number of rows drawn in this pass, not
                                    // the buffer index, so the top visible row always gets the
                                    // default colour.
                                    currentBrush = (MessageCount % 2 == 0) ? _rowDefaultColor : _rowAlternativeColor;
                                }
                                else
                                {
                                    currentBrush = _white;
                                }
                                // The row top is captured before DrawLine; the grid line runs from
                                // it one font height down at the left edge of printRegion.
                                int rowTop = (int)printRegion.Top;
                                DrawLine(LineData, currentBrush);
                                if (base.ShowGrids)
                                {
                                    memGraphics.g.DrawLine(_gridColor,
                                        printRegion.Left,
                                        rowTop,
                                        printRegion.Left,
                                        rowTop + font.Height);
                                }
                                MessageCount++;
                                count = _viewListBuffer.GetNextRow(count, base.FixedView);
                            }
                        }
                        // With colours on, the area below the last row is filled with the
                        // background brush across the full scrollable width.
                        if (base.ShowColor)
                        {
                            printRegion.Width = this.ClientRectangle.Width + this.hScrollBar1.Maximum;
                            printRegion.Height = this.ClientRectangle.Height - printRegion.Y;
                            memGraphics.g.FillRectangle(_backgroundColor, printRegion);
                        }
                        else
                        {
                            currentBrush = _white;
                        }
                    }

                    // When drawRectangle is not null its rectangles are outlined in black over the
                    // rows.
                    if (drawRectangle != null)
                    {
                        memGraphics.g.DrawRectangles(Pens.Black, drawRectangle);
                    }
                    // The finished buffer is copied to the screen, then the header is invalidated
                    // and repainted at once.
                    memGraphics.Render(e.Graphics);
                    header.Invalidate();
                    header.Update();
                }
            }
            catch (ListViewControl.ListViewException)
            {
            }
        }

        /// <summary>
        /// Draws one fixed-view message row plus its expanded signals and records the rows they
        /// span. Rows before the scroll value are counted but not drawn. E.g. a message reached at
        /// TotalRowCount 3 with two shown signals gets Lower 3 and Upper 5 and leaves TotalRowCount
        /// at 6, where the next message starts.
        /// </summary>
        private void MessageProsessing(CanMessageData inData, string[] line, int MessageCount)
        {
            List<string> tempHighLightedList = _viewListBuffer.HighlightedList;
            // A null entry or null line draws nothing and takes no row.
            if (inData == null || line == null)
            {
                return;
            }
            int Lower = _viewListBuffer.TotalRowCount;
            if (_viewListBuffer.TotalRowCount >= this.vScrollBar1.Value)
            {
                Brush currentBrush;
                if (base.ShowColor)
                {
                    currentBrush = ((MessageCount % 2) == 0) ? _rowDefaultColor : _rowAlternativeColor;
                }
                else
                {
                    currentBrush = _white;
                }
                // A highlighted message uses the highlight brush regardless of stripes or the
                // colour setting.
                if (tempHighLightedList.Contains(ViewList.ViewListBuffer.GetHighlightKey(inData)))
                {
                    currentBrush = _highlightColor;
                }

                DrawPlusMinusImage(inData, currentBrush);
                DrawLine(line, currentBrush);

                MessageCount++;
            }
            if (inData.isExpanded)
            {
                SignalProsessingForExpandedMessage(inData);
            }
            int Upper = _viewListBuffer.TotalRowCount;
            _viewListBuffer.TotalRowCount++;

            if (_viewListBuffer != null)
            {
                _viewListBuffer.SetCANMessageLocation(inData, Lower, Upper);
            }
        }

        /// <summary>
        /// Draws one line per shown signal under an expanded, database-defined message, moving
        /// printRegion.Y down after each drawn line. Column widths are fixed pixel values: a 25
        /// indent, name 230, symbolic 200, physical 140 and unit 100, each followed by a 25 gap.
        /// </summary>
        private void SignalProsessingForExpandedMessage(CanMessageData inData)
        {
            bool isDataShown;
            NSDataPresenter.DataPresenterPhysical dataPresenterPhysical = new NSDataPresenter.DataPresenterPhysical();
            DBCReader.CSignalObject signalObj;
            int signalCount = 0; //signal local count
            if (inData.isExpanded == true && inData.isDefinedInDataBase)
            {
                // draw signals
                int sigCount = CanCommon.DataBasesManager.Instance.GetSignalCount(inData.CanId_32bit, inData.SoftwareChannel);
                int gapLength1 = 25, gapLength2 = 25,
                    widthName = 230, widthlogical = 200,
                    widthphysical = 140, widthunit = 100;
                for (int p = 0; p < sigCount; p++)
                {
                    isDataShown = true;
                    signalObj =
                        CanCommon.DataBasesManager.Instance.GetSignal(
                                inData.CanId_32bit, inData.SoftwareChannel, p);
                    // A multiplexed signal is shown only when its multiplexor's current physical
                    // value equals the signal's MultiplexorValue; without a multiplexor signal it
                    // stays hidden.
                    if (signalObj.isMultiplexed)
                    {
                        isDataShown = false;
                        if (signalObj.MultiplexorSignal != null)
                        {
                            if (signalObj.MultiplexorValue ==
                                Convert.ToUInt32(dataPresenterPhysical.GetDataPresentated(signalObj.MultiplexorSignal, inData.CanData, CultureInfo.InvariantCulture)))
                            {
                                isDataShown = true;
                            }
                        }
                    }

                    // Signals whose SigType attribute is "7" are treated as J1939 SPN fields;
                    // their physical value has to parse as an unsigned integer.
                    if ((signalObj._Attributes.ContainsKey("SigType")) &&
                        (signalObj._Attributes["SigType"] == "7")) //J1939_SPN
                    {
                        uint signalValue = uint.Parse(_PhysicalDataPresenter.GetDataPresentated(signalObj, inData.CanData, CultureInfo.InvariantCulture));
                        if ((signalValue == 0) || (signalValue == 65535))
                        {
                            continue; //Skip default or non-existing SPN
                        }
                    }

                    if (isDataShown == true)
                    {
                        // Each shown signal takes a row in the count even when scrolled out of
                        // view, so the row spans and scrollbar size include it.
                        _viewListBuffer.TotalRowCount++;
                        if (_viewListBuffer.TotalRowCount >= this.vScrollBar1.Value)
                        {
                            Brush childBrush;
                            if (base.ShowColor)
                            {
                                // Signal stripes restart per message and begin with the darker
                                // brush for the first drawn signal.
                                childBrush = (signalCount % 2 == 0) ? _signalDarkGray : _signalLightGrey;

                                printRegion.Width = this.ClientRectangle.Width + hScrollBar1.Maximum;
                                using (Region r = new Region(printRegion))
                                    memGraphics.g.FillRegion(childBrush, r);
                            }
                            else
                            {
                                childBrush = _white;
                            }

                            // signal name --------------------------------------------
                            printRegion.X += gapLength1;
                            printRegion.Width = widthName;
                            // Multiplexor signals get " [M]" after the name.
                            if (signalObj.isMultiPlextor == true)
                            {
                                memGraphics.g.DrawString(
                                    signalObj.SignalName + " [M]",
                                    this.font, Brushes.Black,
                                    printRegion);
                            }
                            else
                            {
                                memGraphics.g.DrawString(
                                    signalObj.SignalName,
                                    this.font, Brushes.Black,
                                    printRegion);
                            }
                            // -------------------------------------------------------
                            printRegion.X += widthName + gapLength2;

                            if ((signalObj._Attributes.ContainsKey("SigType")) &&
                                (signalObj._Attributes["SigType"] == "7")) //J1939_SPN, display only physical value
                            {
                                int widthDescription = 270;
                                int widthFMI = 210;
                                int widthOC = 70;

                                J1939.J1939Interpretation protocolInterpretation = J1939.J1939Interpretation.GetInstance();
                                uint dataOrg = uint.Parse(_PhysicalDataPresenter.GetDataPresentated(signalObj, inData.CanData, CultureInfo.InvariantCulture));
                                // The 32-bit value holds three fields: SPN is 19 bits, the two low
                                // bytes plus the top three bits of byte 2 moved to bits 16–18; FMI
                                // is the low five bits of byte 2; OC is the low seven bits of byte
                                // 3. E.g. 0x05A31234 gives SPN 0x51234 (332340), FMI 3 and OC 5.
                                uint spn = (dataOrg & 0xFF) + (((dataOrg >> 8) & 0xFF) << 8) + (((dataOrg >> 16) & 0xE0) << 11);
                                uint fmi = (dataOrg >> 16) & 0x1F;
                                uint oc = (dataOrg >> 24) & 0x7F;

                                string strDescription = protocolInterpretation.getSpnName(spn) + " (" + spn.ToString() + ")";
                                string strFMIString = fmiText(fmi) + " (" + fmi.ToString() + ")";
                                string strOC = "OC: " + oc.ToString();

                                // The three columns (270, 210 and 70 wide, each with a 25 gap)
                                // take the place of the symbolic, physical and unit columns.
                                printRegion.X -= 150; //reduce x-size because FMI and OC are new
                                printRegion.Width = widthDescription;           //Spn decription
                                memGraphics.g.DrawString(strDescription, this.font, Brushes.Black, printRegion);
                                printRegion.X += widthDescription + gapLength2;
                                printRegion.Width = widthFMI;
                                memGraphics.g.DrawString(strFMIString, this.font, Brushes.Black, printRegion);
                                printRegion.X += widthFMI + gapLength2;
                                printRegion.Width = widthOC;
                                memGraphics.g.DrawString(strOC, this.font, Brushes.Black, printRegion);
                                printRegion.X += widthOC + gapLength2;
                            }
                            else
                            {

                                // symbolic ---------------------------------------------
                                printRegion.Width = widthlogical;
                                // Symbolic text is drawn only when the signal has value
                                // descriptions; the column space is kept either way.
                                if (signalObj.getSignalValueCount() > 0)
                                    memGraphics.g.DrawString(
                                        _SymbolicDataPresenter.GetDataPresentated(
                                        signalObj, inData.CanData, CultureInfo.InvariantCulture),
                                        this.font, Brushes.Black,
                                        printRegion);
                                // ------------------------------------------------------
                                printRegion.X += widthlogical + gapLength2;

                                // physical ---------------------------------------------
                                printRegion.Width = widthphysical;
                                memGraphics.g.DrawString(

                                    _PhysicalDataPresenter.GetDataPresentated(
                                     signalObj, inData.CanData, CultureInfo.InvariantCulture),
                                     this.font, Brushes.Black,
                                        printRegion);

                                // ------------------------------------------------------
                                printRegion.X += widthphysical + gapLength2;

                                // unit -------------------------------------------------
                                printRegion.Width = widthunit;
                                memGraphics.g.DrawString(signalObj.strUnit, this.font, Brushes.Black, printRegion);
                                // -------------------------------------------------------
                                printRegion.X += widthunit + gapLength2;
                            }


                            // Only drawn rows move printRegion down; X returns to the scrolled
                            // left edge for the next line.
                            printRegion.Y += font.Height;
                            printRegion.X = -hScrollBar1.Value;
                            signalCount++;
                        }
                    }
                }
                // After the last signal, a grid line spans the full width under the signal block
                // when grids are on.
                printRegion.Width = this.ClientRectangle.Width + hScrollBar1.Maximum;
                if (base.ShowGrids)
                {
                    memGraphics.g.DrawLine(_gridColor, printRegion.Left, printRegion.Top, printRegion.Right, printRegion.Top);
                }
            }
        }

        /// <summary>
        /// Maps a five-bit FMI to its label, with 22 to 30 all "Reserved". The caller masks fmi
        /// with 0x1F, so from there the default branch is not reached.
        /// </summary>
        private string fmiText(uint fmi)
        {
            switch (fmi)
            {
                case 0: return "Above Normal, Severe";
                case 1: return "Below Normal, Severe";
                case 2: return "Erratic or Intermittent";
                case 3: return "Voltage Above Normal";
                case 4: return "Voltage Below Normal";
                case 5: return "Current Below Normal";
                case 6: return "Current Above Normal";
                case 7: return "Mechanical System";
                case 8: return "Abnormal Frequency";
                case 9: return "Abnormal Update Rate";
                case 10: return "Abnormal Rate of Change";
                case 11: return "Root Cause Not Known";
                case 12: return "Bad ECU";
                case 13: return "Out of Calibration";
                case 14: return "Special Instructions";
                case 15: return "Above Normal, Mild";
                case 16: return "Above Normal, Moderate";
                case 17: return "Below Normal, Mild";
                case 18: return "Below Normal, Moderate";
                case 19: return "Network Data In Error";
                case 20: return "Data Drifted High";
                case 21: return "Data Drifted Low";
                case 22: return "Reserved";
                case 23: return "Reserved";
                case 24: return "Reserved";
                case 25: return "Reserved";
                case 26: return "Reserved";
                case 27: return "Reserved";
                case 28: return "Reserved";
                case 29: return "Reserved";
                case 30: return "Reserved";
                case 31: return "Condition Exists";
                default: return "Unknown FMI";
            }

        }

        /// <summary>
        /// Draws the narrow first cell of a message row, then moves printRegion.X past it so
        /// DrawLine starts at the ID column. Only database-defined messages get an icon, one image
        /// while expanded and another while collapsed.
        /// </summary>
        private void DrawPlusMinusImage(CanMessageData inData, Brush MessageBackColor)
        {
            printRegion.Width = header.Sections[0].Width;
            if (inData.isDefinedInDataBase)
            {
                Image tempImage;
                if (inData.isExpanded)
                {
                    tempImage = Resources.do_not_disturb_on_16dp_46152F_FILL0_wght700_GRAD200_opsz20;
                }
                else
                {
                    tempImage = Resources.add_circle_16dp_46152F_FILL0_wght700_GRAD200_opsz20;
                }
                // The fill is skipped only when the brush is the _white instance; this is a
                // reference comparison.
                if (MessageBackColor != _white)
                {
                    using (Region r = new Region(printRegion))
                        memGraphics.g.FillRegion(MessageBackColor, r);
                }
                // The 15×15 icon is centred on the column width: for a width of 20, x = (20 − 15)
                // / 2 = 2 with integer division.
                int width = 15;
                int height = 15;
                Rectangle rect = new Rectangle(((int)printRegion.Width - width) / 2, (int)printRegion.Y, width, height);
                memGraphics.g.DrawImage(tempImage, rect);
            }
            else if (MessageBackColor != _white)
            {
                using (Region r = new Region(printRegion))
                    memGraphics.g.FillRegion(MessageBackColor, r);
            }
            // Draws the bottom, right and left edges of the cell.
            if (base.ShowGrids)
            {
                memGraphics.g.DrawLine(_gridColor, printRegion.Left, printRegion.Bottom, printRegion.Right, printRegion.Bottom);
                memGraphics.g.DrawLine(_gridColor, printRegion.Right, printRegion.Bottom, printRegion.Right, printRegion.Top);
                memGraphics.g.DrawLine(_gridColor, printRegion.Left, printRegion.Top, printRegion.Left, printRegion.Bottom);
            }
            printRegion.X += header.Sections[0].Width;
        }

        /// <summary>
        /// Acts only in fixed view. The first column toggles expand-all; each other known title
        /// selects the sort key type, and unknown titles return without repainting. Titles are
        /// compared as text, so a renamed header no longer selects a key.
        /// </summary>
        private void header_SectionClick(object sender, HeaderSectionEventArgs ea)
        {
            bool isAll = false;
            lock (_viewListBuffer)
            {
                if (base.FixedView == false)
                {
                    return;
                }
                // The previous key tells a repeated click, which flips the direction, from a new
                // column, which restarts ascending.
                IComparable temp = _key;
                // The column reads "+" when collapsed and the minus sign when expanded; the minus
                // character written back below has to be the same one for the next click to match.
                if (ea.Item.Text == "+" | ea.Item.Text == "−")
                {
                    _isAllExpanded = !_isAllExpanded;
                    isAll = true;
                    ea.Item.Text = _isAllExpanded ? "−" : "+";
                    foreach (CanMessageData fixvalue in _viewListBuffer.FixedViewList.Values)
                    {
                        // Only defined messages are expanded, since the others have no signals to
                        // show.
                        if (fixvalue.isDefinedInDataBase)
                        {
                            fixvalue.isExpanded = _isAllExpanded;
                        }
                    }
                    // When collapsing with the scroll value inside the last screenful, it is
                    // pulled back to message count minus visible rows, clamped at 0; e.g. 30
                    // messages and 25 visible rows give 5.
                    if (_isAllExpanded == false && this.vScrollBar1.Value >= (_viewListBuffer.FixedViewListCount - this._iPrintLength))
                    {
                        this.vScrollBar1.Value = Math.Max(_viewListBuffer.FixedViewListCount - this._iPrintLength, 0);
                    }
                }
                else if (ea.Item.Text == "ID")
                {
                    _key = new IdKey();
                }
                else if (ea.Item.Text == "Ch")
                {
                    _key = new ChannelKey();
                }
                else if (ea.Item.Text == "Flag")
                {
                    _key = new FlgKey();
                }
                else if (ea.Item.Text == "DLC")
                {
                    _key = new DlcKey();
                }
                else if (ea.Item.Text == "Data")
                {
                    _key = new DataKey();
                }
                else if (ea.Item.Text == "Time")
                {
                    _key = new TimeStampKey();
                }
                else if (ea.Item.Text == "Δt")
                {
                    // While delta time is on, the Time column carries this title, so sorting
                    // follows the delta value instead of the timestamp.
                    _key = new DeltaTimeKey();
                }
                else if (ea.Item.Text == "Count")
                {
                    _key = new CountKey();
                }
                else if (ea.Item.Text == "Dir")
                {
                    _key = new DirKey();
                }
                else if (ea.Item.Text == "Name")
                {
                    _key = new NameKey();
                }
                else if (ea.Item.Text == "Interpretation")
                {
                    _key = new InterpretationKey();
                }
                else
                {
                    return;
                }
                // The expand-all toggle sets isAll, which leaves the sort direction unchanged.
                if (isAll == false)
                {
                    if (temp.GetType() != _key.GetType())
                    {
                        isAscending = true;
                    }
                    else
                    {
                        // the same key
                        if (isAscending)
                        {
                            isAscending = false;
                        }
                        else
                        {
                            isAscending = true;
                        }
                    }
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Rebuilds SortedColumnList from scratch: for each fixed-view entry it builds a key of the
        /// type held in _key, filled from that entry's frame, and pairs it with the entry's IdKey.
        /// Each such key also carries the error flag, ID, channel and direction, and all but
        /// DataKey and TimeStampKey carry the multiplexor value from the database message's first
        /// multiplexor signal.
        /// </summary>
        private void updateSortedColumnList()
        {
            lock (_viewListBuffer)
            {
                IComparable key;
                IdKey idkey;

                uint mux = 0;
                _viewListBuffer.SortedColumnList.Clear();
                for (int i = 0; i < _viewListBuffer.FixedViewListCount; i++)
                {
                    idkey = (IdKey)_viewListBuffer.FixedViewList.Keys[i];
                    CanMessageData temp = (CanMessageData)_viewListBuffer.FixedViewList.Values[i];
                    DBCReader.CCanMessageObject messageObj = CanCommon.DataBasesManager.Instance.GetMessageFromMessageList(temp.CanId_32bit, temp.SoftwareChannel);
                    if (messageObj != null)
                    {
                        foreach (DBCReader.CSignalObject signalObj in messageObj.SIGNALOBJLIST)
                        {
                            if (signalObj.isMultiPlextor) //get the mux value
                            {
                                mux =
                                    Convert.ToUInt32(
                                    _PhysicalDataPresenter.GetDataPresentated(signalObj,
                                        temp.CanData, CultureInfo.InvariantCulture));
                                break;
                            }
                        }
                    }

                    // Sorting by ID reuses the stored IdKey itself.
                    if (_key is IdKey)
                    {
                        key = idkey;
                    }
                    else if (_key is ChannelKey)
                    {
                        key = new ChannelKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, temp.IsTx, mux);
                    }
                    else if (_key is FlgKey)
                    {
                        String value = "";
                        if (temp.isFDFormatIndicator)
                        {
                            value = "F";
                            if (temp.isBitRateSwitch)
                            {
                                value += "B";
                            }
                            if (temp.isFDErrorStateIndicator)
                            {
                                value += "E";
                            }
                        }
                        // The flag text is built as in GetPrintableData, so the order follows the
                        // shown Flag column.
                        key = new FlgKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, value, temp.IsTx, mux);
                    }
                    else if (_key is DlcKey)
                    {
                        key = new DlcKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, temp.Dlc, temp.IsTx, mux);
                    }
                    else if (_key is DataKey)
                    {
                        key = new DataKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, temp.Dlc, temp.CanData, temp.IsTx);
                    }
                    else if (_key is TimeStampKey)
                    {
                        key = new TimeStampKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, temp.Time, temp.IsTx);
                    }
                    else if (_key is DeltaTimeKey)
                    {
                        key = new DeltaTimeKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, (_viewListBuffer.DeltaTimeList[idkey]).DeltaTime, temp.IsTx, mux);
                    }
                    else if (_key is CountKey)
                    {
                        // Count sorts by the running COUNT on the stored IdKey.
                        key = new CountKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, idkey.COUNT, temp.IsTx, mux);
                    }
                    else if (_key is DirKey)
                    {
                        key = new DirKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, temp.IsTx, mux);
                    }
                    else if (_key is NameKey)
                    {
                        key = new NameKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, temp.IsTx, temp.MessageName, mux);
                    }
                    else if (_key is InterpretationKey)
                    {
                        // Entries without an interpretation, or with empty text, sort under an
                        // empty string.
                        if (_protocolInterpretation != null && _protocolInterpretation.GetInterpretation(temp).Length > 0)
                        {
                            key = new InterpretationKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, temp.IsTx, _protocolInterpretation.GetInterpretation(temp), mux);
                        }
                        else
                        {
                            key = new InterpretationKey(temp.isErrorFrame, temp.CanId_32bit, temp.SoftwareChannel, temp.IsTx, "", mux);                        }
                    }
                    else
                    {
                        // Any other key type falls back to ID order.
                        key = idkey;
                    }
                    // Pairs the sort key with the entry's IdKey.
                    _viewListBuffer.AddToSortedColumnList(key, idkey);

                }
            }
        }
        //------------------------------------------------------------------------------
        #region IGUILib MEMBERS
        public event NewCanMsgDelegate NewCanFrameToSendEvent;
        public event CopySignalsDelegate NewCopySignalsEvent;
        public event RequireChipStateDelegate RequireChipStateEvent;
        /// <summary>
        /// Going on bus starts live updating and resets the view: data cleared, sort back to ID
        /// ascending, expand-all off and its header back to "+". Going off bus only stops live
        /// updating; data and sort settings stay.
        /// </summary>
        public void SetCtrlOnOffBusState(bool Onbus)
        {
            _OnBus = Onbus;
            if (_OnBus)
            {
                base.bUpdate = true;
                this.ClearDataValues();
                _key = new IdKey();
                this.isAscending = true;
                _isAllExpanded = false;
                this.headerSection1.Text = "+";

                Invalidate();
            }
            else
            {
                base.bUpdate = false;
            }
        }

        //------------------------------------------------------------------------------
        public void SendCANBusStatistic(CanBusStatisticInfo CANBusStatisticInfo)
        {
            // none.
        }

        //------------------------------------------------------------------------------
        public ToolStripMenuItem GetMainMenuItem()
        {
            return _traceMenu;
        }

        //------------------------------------------------------------------------------
        public void SetAvailableChannels(string[] availableChannels)
        {
            // none.
        }

        //------------------------------------------------------------------------------
        public void SetPause(bool isPaused)
        {
            // bUpdate ends up as the opposite of isPaused; the check skips the write when it
            // already is.
            if (base.bUpdate == isPaused)
            {
                base.bUpdate = (!isPaused);
            }
        }

        //------------------------------------------------------------------------------
        public void GetControlConfigurationToSave(ref ConfXMLFileDef.cantrace_config conf)
        {
            // Writes the view flags, the interpretation as three booleans with at most one true,
            // and each column's width.
            conf._traceTabConfig.SHOWGRIDS = base.ShowGrids;
            conf._traceTabConfig.FIXEDVIEW = base.FixedView;
            conf._traceTabConfig.DELTATIME = base.DeltaTime;
            conf._traceTabConfig.isColorsShown = base.ShowColor;
            conf._traceTabConfig.NoneInterpretation = (_protocolInterpretation == null);
            conf._traceTabConfig.CANopenInterpretation = (_protocolInterpretation is CANopenLibrary.CANopenInterpretation);
            conf._traceTabConfig.J1939Interpretation = (_protocolInterpretation is J1939.J1939Interpretation);

            for (int i = 0; i < this.header.Sections.Count; i++)
            {
                // Keys join the section's type name and title; the delta title is stored as
                // "Time", so a width saved in either mode restores into the same column.
                string key = this.header.Sections[i].GetType().ToString() + this.header.Sections[i].Text;

                if (this.header.Sections[i].Text == 'Δ'.ToString() + "t")
                {
                    key = this.header.Sections[i].GetType().ToString() + "Time";
                }
                int width = this.header.Sections[i].Width;
                    conf._traceTabConfig._headerColumnList.Add(
                        key, 
                        new ConfXMLFileDef.HeaderColumn(key, 0, width));
            }
        }

        //------------------------------------------------------------------------------
        public void SetLoadedConfigurationToControl(ref ConfXMLFileDef.cantrace_config conf)
        {
            // Fixed view and delta time are assigned to the base properties directly, not through
            // the toggle handlers, so the Time column title is set by hand next.
            base.FixedView = conf._traceTabConfig.FIXEDVIEW;
            base.DeltaTime = conf._traceTabConfig.DELTATIME;
            // The column reads "Δt" while the delta time is shown.
            int idxTime = Math.Max(FindColumnByText("Time"), FindColumnByText('Δ'.ToString() + "t"));
            // At most one of the two titles exists, so Math.Max picks its index, or stays negative
            // when neither is found.
            if (idxTime >= 0)
            {
                if (base.DeltaTime)
                {
                    this.header.Sections[idxTime].Text = 'Δ'.ToString() + "t";
                }
                else
                {
                    this.header.Sections[idxTime].Text = "Time";
                }
            }
            base.ShowGrids = conf._traceTabConfig.SHOWGRIDS;
            base.ShowColor = conf._traceTabConfig.isColorsShown;
            // The first true flag wins; with none set the current interpretation is kept. This
            // runs before widths are restored so the Interpretation column already exists when
            // section counts are compared.
            if (conf._traceTabConfig.NoneInterpretation)
            {
                SelectInterPretationNone(null, null);
            }
            else if (conf._traceTabConfig.CANopenInterpretation)
            {
                SelectInterPretationCANopen(null, null);
            }
            else if (conf._traceTabConfig.J1939Interpretation)
            {
                SelectInterPretationJ1939(null, null);
            }
            try
            {
                // Widths apply only when the section count equals the saved count; e.g. a
                // configuration saved with the Interpretation column (11 sections) restores only
                // when an interpretation was selected above.
                if (this.header.Sections.Count == conf._traceTabConfig._headerColumnList.Count)
                {
                    for (int i = 0; i < this.header.Sections.Count; i++)
                    {
                        string key = this.header.Sections[i].GetType().ToString() + this.header.Sections[i].Text;
                        if (this.header.Sections[i].Text == 'Δ'.ToString() + "t")
                        {
                            key = this.header.Sections[i].GetType().ToString() + "Time";
                        }
                        // A missing key throws KeyNotFoundException, caught below; widths set
                        // before it stay applied.
                        ConfXMLFileDef.HeaderColumn headerColumn = conf._traceTabConfig._headerColumnList[key];

                        this.header.Sections[i].Width = headerColumn.COLUMNWIDTH;
                    }
                }

            }
            catch (KeyNotFoundException)
            {
                /*If loaded new DBC with different column types -> continue*/
            }
            catch (IndexOutOfRangeException)
            {
                /*If loaded new DBC with different column types (columnWidh too small) -> continue*/
            }

            // Listeners are told once all loaded settings are in place.
            OnLoadedNewControls(EventArgs.Empty);
        }

        //------------------------------------------------------------------------------
        public bool IsContainingDBCSignalList()
        {
            // This view holds no DBC signal list; SetDBCSignalList ignores its input and
            // GetDBCSignalList returns null.
            return false;
        }
        //------------------------------------------------------------------------------
        public void SetDBCSignalList(System.Collections.Generic.List<DBCSignal> signalList)
        {
            // none
        }
        //------------------------------------------------------------------------------
        public void SetMenuItemVisible(bool value)
        {
            // Shows or hides the same menu instance that GetMainMenuItem returns.
            _traceMenu.Visible = value;
        }
        //------------------------------------------------------------------------------
        public string GetStatusBarInfo()
        {
            return String.Empty;
        }
        //------------------------------------------------------------------------------
        public void RefreshControlData()
        {
            // none
        }
        //------------------------------------------------------------------------------
        public void ClearData()
        {
            // Restores default view settings, drops the interpretation and its column, and clears
            // stored frames. No interpretation event is raised, unlike SelectInterPretationNone.
            // Section 6 is the Time column in InitializeComponent order, reset in case it showed
            // "Δt".
            base.ShowGrids = true;
            base.FixedView = false;
            base.DeltaTime = false;
            base.ShowColor = true;
            this._protocolInterpretation = null;
            ShowInterpretationColumn(false);
            this.header.Sections[6].Text = "Time";
            base.ClearDataValues();
        }
        //------------------------------------------------------------------------------
        public void SetControlListHandle(CanCommon.ControlListDelegate getControlList)
        {
        }

        //------------------------------------------------------------------------------
        public void SetNumberBase(int value)
        {
            // GetPrintableData uses NumberFormat as the base for IDs and bytes; the repaint shows
            // the new base at once.
            base.NumberFormat = value;
            Invalidate();
        }
        //------------------------------------------------------------------------------
        public void KillAllSendingThreads()
        {
            // none
        }

        public void SetCounter(CanCommon.StatisticCounter _statisticCounter)
        {
            // none
        }
        #endregion

        public System.Collections.Generic.List<CanCommon.DBCSignal> GetDBCSignalList()
        {
            return null;
        }
        #region IGUILIB

        public void SetFDFormatindicator(bool[] setFDf)
        {
            
        }

        public string getName()
        {
            return ControlName;
        }

        public void ChangeShowGrids()
        {
            base.ShowGridsEh(this, EventArgs.Empty);
        }
        /// <summary>
        /// Delta time is offered only in fixed view, so when fixed view is left with delta time on,
        /// DeltaTimeEh is called once more.
        /// </summary>
        public void ChangeFixedView()
        {
            base.FixedViewEh(this, EventArgs.Empty);
            if (!base.FixedView && base.DeltaTime)
            {
                base.DeltaTimeEh(this, EventArgs.Empty);
            }
        }
        public void ChangeDeltaTime()
        {
            // Delta time is toggled only in fixed view, matching the menus, which disable the item
            // otherwise.
            if (base.FixedView)
            {
                base.DeltaTimeEh(this, EventArgs.Empty);
            }
        }
        public void DoClearData()
        {
            base.ClearDataEh(this, EventArgs.Empty);
        }
        public void DoCopyToClipboard()
        {
            base.CopyToClipBoardEh(this, EventArgs.Empty);
        }
        public void ChangeShowColors()
        {
            base.ShowColorsEh(this, EventArgs.Empty);
        }
        /// <summary>
        /// These entry points go through the same handlers as the menus, so the column and the
        /// events follow as well.
        /// </summary>
        public void ChangeToNone()
        {
            SelectInterPretationNone(this, EventArgs.Empty);
        }
        public void ChangeToCANopen()
        {
            SelectInterPretationCANopen(this, EventArgs.Empty);
        }

        public void ChangeToJ1939()
        {
            SelectInterPretationJ1939(this, EventArgs.Empty);
        }
        #endregion


        #region events

        /// <summary>
        /// The null check skips raising when no handler is attached; the other raisers below follow
        /// the same pattern.
        /// </summary>
        protected virtual void OnInterpretationChangedToNone(EventArgs e)
        {
            if (InterpretationChangedToNone != null)
            {
                InterpretationChangedToNone(this, e);
            }
        }
        protected virtual void OnInterpretationChangedToCANopen(EventArgs e)
        {
            if (InterpretationChangedToCANopen != null)
            {
                InterpretationChangedToCANopen(this, e);
            }
        }
        protected virtual void OnInterpretationChangedToJ1939(EventArgs e)
        {
            if (InterpretationChangedToJ1939 != null)
            {
                InterpretationChangedToJ1939(this, e);
            }
        }

        protected virtual void OnLoadedNewControls(EventArgs e)
        {
            if (LoadedNewControls != null)
            {
                LoadedNewControls(this, e);
            }
        }

        #endregion

        #region for desiner

        /// <summary>
        /// Adds no disposal of its own and forwards to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        //------------------------------------------------------------------------------
        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.headerSectionId = new SP.Windows.HeaderSection();
            this.headerSectionChn = new SP.Windows.HeaderSection();
            this.headerSectionDlc = new SP.Windows.HeaderSection();
            this.headerSectionData = new SP.Windows.HeaderSection();
            this.headerSectionTime = new SP.Windows.HeaderSection();
            this.headerSectionCount = new SP.Windows.HeaderSection();
            this.headerSectionDirection = new SP.Windows.HeaderSection();
            this.headerSectionMessageName = new SP.Windows.HeaderSection();
            this.headerSection1 = new SP.Windows.HeaderSection();
            this.headerSectionFlg = new SP.Windows.HeaderSection();
            this.SuspendLayout();
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Location = new System.Drawing.Point(652, 20);
            this.vScrollBar1.Size = new System.Drawing.Size(15, 273);
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Maximum = 88;
            // 
            // header
            // 
            this.header.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.header.Clickable = true;
            this.header.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.header.Location = new System.Drawing.Point(0, 0);
            this.header.Name = "header";
            this.header.Sections.Add(this.headerSection1);
            this.header.Sections.Add(this.headerSectionId);
            this.header.Sections.Add(this.headerSectionChn);
            this.header.Sections.Add(this.headerSectionFlg);
            this.header.Sections.Add(this.headerSectionDlc);
            this.header.Sections.Add(this.headerSectionData);
            this.header.Sections.Add(this.headerSectionTime);
            this.header.Sections.Add(this.headerSectionCount);
            this.header.Sections.Add(this.headerSectionDirection);
            this.header.Sections.Add(this.headerSectionMessageName);
            this.header.Size = new System.Drawing.Size(755, 20);
            this.header.TabIndex = 2;
            this.header.SectionClick += new SP.Windows.HeaderSectionEventHandler(this.header_SectionClick);
            // 
            // headerSectionId
            // 
            this.headerSectionId.Bitmap = null;
            this.headerSectionId.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSectionId.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSectionId.MaxWidth = 0;
            this.headerSectionId.MinWidth = 25;
            this.headerSectionId.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSectionId.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSectionId.Tag = null;
            this.headerSectionId.Text = "ID";
            this.headerSectionId.Width = 94;
            // 
            // headerSectionChn
            // 
            this.headerSectionChn.Bitmap = null;
            this.headerSectionChn.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSectionChn.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSectionChn.MaxWidth = 0;
            this.headerSectionChn.MinWidth = 25;
            this.headerSectionChn.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSectionChn.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSectionChn.Tag = null;
            this.headerSectionChn.Text = "Ch";
            this.headerSectionChn.Width = 30;
            // 
            // headerSectionDlc
            // 
            this.headerSectionDlc.Bitmap = null;
            this.headerSectionDlc.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSectionDlc.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSectionDlc.MaxWidth = 0;
            this.headerSectionDlc.MinWidth = 33;
            this.headerSectionDlc.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSectionDlc.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSectionDlc.Tag = null;
            this.headerSectionDlc.Text = "DLC";
            this.headerSectionDlc.Width = 39;
            // 
            // headerSectionData
            // 
            this.headerSectionData.Bitmap = null;
            this.headerSectionData.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSectionData.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSectionData.MaxWidth = 0;
            this.headerSectionData.MinWidth = 40;
            this.headerSectionData.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSectionData.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSectionData.Tag = null;
            this.headerSectionData.Text = "Data";
            this.headerSectionData.Width = 170;
            // 
            // headerSectionTime
            // 
            this.headerSectionTime.Bitmap = null;
            this.headerSectionTime.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSectionTime.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSectionTime.MaxWidth = 0;
            this.headerSectionTime.MinWidth = 50;
            this.headerSectionTime.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSectionTime.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSectionTime.Tag = null;
            this.headerSectionTime.Text = "Time";
            this.headerSectionTime.Width = 100;
            // 
            // headerSectionCount
            // 
            this.headerSectionCount.Bitmap = null;
            this.headerSectionCount.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSectionCount.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSectionCount.MaxWidth = 0;
            this.headerSectionCount.MinWidth = 50;
            this.headerSectionCount.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSectionCount.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSectionCount.Tag = null;
            this.headerSectionCount.Text = "Count";
            this.headerSectionCount.Width = 70;
            // 
            // headerSectionDirection
            // 
            this.headerSectionDirection.Bitmap = null;
            this.headerSectionDirection.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSectionDirection.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSectionDirection.MaxWidth = 0;
            this.headerSectionDirection.MinWidth = 25;
            this.headerSectionDirection.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSectionDirection.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSectionDirection.Tag = null;
            this.headerSectionDirection.Text = "Dir";
            this.headerSectionDirection.Width = 33;
            // 
            // headerSectionMessageName
            // 
            this.headerSectionMessageName.Bitmap = null;
            this.headerSectionMessageName.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSectionMessageName.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSectionMessageName.MaxWidth = 0;
            this.headerSectionMessageName.MinWidth = 50;
            this.headerSectionMessageName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSectionMessageName.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSectionMessageName.Tag = null;
            this.headerSectionMessageName.Text = "Name";
            this.headerSectionMessageName.Width = 145;
            // 
            // headerSection1
            // 
            this.headerSection1.Bitmap = null;
            this.headerSection1.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSection1.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSection1.MaxWidth = 20;
            this.headerSection1.MinWidth = 20;
            this.headerSection1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSection1.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSection1.Tag = null;
            this.headerSection1.Text = "+";
            this.headerSection1.Width = 20;
            // 
            // headerSectionFlg
            // 
            this.headerSectionFlg.Bitmap = null;
            this.headerSectionFlg.ContentAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.headerSectionFlg.ImageAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this.headerSectionFlg.MaxWidth = 0;
            this.headerSectionFlg.MinWidth = 30;
            this.headerSectionFlg.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.headerSectionFlg.SortMark = SP.Windows.HeaderSectionSortMarks.Non;
            this.headerSectionFlg.Tag = null;
            this.headerSectionFlg.Text = "Flag";
            this.headerSectionFlg.Width = 38;
            // 
            // CTraceListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Name = "CTraceListView";
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }


}
