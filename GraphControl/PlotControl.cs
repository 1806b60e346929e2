/*
 * Plots the values of configured CAN signals, either overlaid in one view (Single) or as a
 * scrolled window of signals (Multi), with a legend grid beside the plot. Frames come in through
 * SendCANFrame, which decodes the configured signals, adds their values to the shared
 * GraphComponent and keeps each matching frame in a fixed-size ring buffer that the export path
 * later writes to a log file. The signal list comes from SignalConfigurationView through delegates
 * set up in the constructor, and every change runs UpdateGraphComponents, UpdateUi and
 * PopulateLegendListView in that order. While on bus, a 200 ms timer copies each signal's current,
 * minimum and maximum values into the legend. The view-state and visible-signals choices exist in
 * three menus (main menu, plot context menu, toolbar drop-down), and several methods reach them by
 * fixed item position, so all three must keep the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Types;
using System.Drawing;
using Iocomp.Instrumentation.Plotting;
using NSDataPresenter;
using DBCReader;
using CanCommon;
using ConfXMLFileDef;
using System.Drawing.Printing;
using CANLib;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;

namespace GraphControl
{
    public partial class PlotControl : UserControl, ICANDataGUIInterface
    {
        public delegate void AddRemoveHandler(object sender, EventArgs e);
        public delegate void AssociateDBHandler(object sender, EventArgs e);
        public delegate void StatusBarIndoHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised by CopySignalsFromThisViewEvent, with this control as sender, when the
        /// configuration dialog asks to copy its signals elsewhere. It is invoked directly, so a
        /// handler must be attached before that dialog action is used.
        /// </summary>
        public event CopySignalsDelegate NewCopySignalsEvent;
        public event NewCanMsgDelegate NewCanFrameToSendEvent;
        public event RequireChipStateDelegate RequireChipStateEvent;
        /// <summary>
        /// Last plotted time for each signal key. SendCANFrame adds a value only when the frame
        /// time is strictly greater than the stored one. A new key starts at -1.0, so the first
        /// frame, even at time 0, is plotted. SetCtrlOnOffBusState clears it when going on bus.
        /// </summary>
        private Dictionary<string, double> _previousTimeStamp = new Dictionary<string, double>();
        /// <summary>
        /// Writes each buffered frame that falls in the chosen range into the export log opened by
        /// ExportChannelDataToLog.
        /// </summary>
        private DBCMessageLogger.FileLogger _logger = new DBCMessageLogger.FileLogger();
        /// <summary>
        /// Size of the frame ring buffer. It is also the last progress value that the export
        /// reports, and that value closes the progress dialog because it is never below
        /// ProgressBarMax.
        /// </summary>
        private static int _bufferMaxSize = 500000;
        /// <summary>
        /// Modal signal editor. SetDelegatesAndEvents gives it delegates for reading this control's
        /// signals and channels and for writing an edited list back through UpdateSignalList.
        /// </summary>
        private SignalConfigurationView _signalConfigurationView = new SignalConfigurationView(SignalConfigurationView.SourceView.GRAPH);
        private ExportGraphDataForm _exportGraphDataView = new ExportGraphDataForm();
        /// <summary>
        /// A new dialog is created for each log export.
        /// _generateLogBackgroundWorker_ProgressChanged updates it and closes it.
        /// </summary>
        private ProgressDialogue _progressDialogue;
        private LoggingSettings _logSettings;
        /// <summary>
        /// Background colour that PaintDisabledCheckBox paints behind read-only data cursor cells.
        /// </summary>
        private static readonly Color _disabledCheckBoxBackColor = ColorTranslator.FromHtml("#F2F2F2");

        /// <summary>
        /// The member names are part of every data cursor name, built as "&lt;signal
        /// key&gt;.Single" or "&lt;signal key&gt;.Multi", and the numeric value is saved as
        /// VIEWSTATE. Renaming or reordering the members breaks cursor lookups and saved
        /// configurations.
        /// </summary>
        public enum ViewState
        {
            Single,
            Multi
        }

        /// <summary>
        /// Pairs a decoded signal definition with the unique key that SendCANFrame uses to match it
        /// against configured signals and graph components.
        /// </summary>
        private struct ExtendedSignalObject
        {
            public CSignalObject SignalObject;
            public string SignalUniqueIdentifier;
        }

        /// <summary>
        /// Set by the host through SetAvailableChannels and handed to the configuration dialog on
        /// request. It stays null until the host sets it.
        /// </summary>
        private string[] _availableChannels;
        /// <summary>
        /// The signals currently shown. UpdateSignalList and SetDBCSignalList replace this
        /// reference, so code that keeps the old list no longer sees later edits.
        /// </summary>
        private List<DBCSignal> _configuredSignalList = new List<DBCSignal>();
        /// <summary>
        /// Ring buffer of frames that matched at least one configured signal. _bufferPointer is the
        /// next slot to write, and _isBufferFull is set on the first wrap, after which the slot at
        /// _bufferPointer holds the oldest frame.
        /// </summary>
        private CanMessageData[] _canMessageBuffer = new CanMessageData[_bufferMaxSize];

        private ViewState _currentViewState;
        /// <summary>
        /// Maps CAN id text followed directly by software channel text to the configured signals of
        /// that message. Messages with no configured signal also get an entry, with an empty list.
        /// UpdateSignalList and ClearData empty it so the matches are rebuilt for a new signal
        /// list.
        /// </summary>
        private Dictionary<string, List<ExtendedSignalObject>> _databaseSignalCache = new Dictionary<string, List<ExtendedSignalObject>>();
        /// <summary>
        /// Turns raw frame bytes into the physical values of a signal, and of a multiplexor signal.
        /// </summary>
        private DataPresenterPhysical _dataPresenter = new DataPresenterPhysical();
        private int _bufferPointer;
        private bool _isBufferFull;
        private string _controlName = "Graph";
        private Timer _timer;
        /// <summary>
        /// Latest snapshot from CopyGraphToBitmap. Printing, saving and copying all read it, so
        /// each of them takes a new snapshot first.
        /// </summary>
        private Bitmap _graphMemoryImage;
        /// <summary>
        /// Column widths of the legend. It stays null until InitializeGraphComponents fills it, and
        /// the legend resize handlers, which can fire while the designer code runs, do nothing
        /// until then.
        /// </summary>
        private List<int> _legendColumnWidths;
        /// <summary>
        /// Legend width written to the saved configuration. It is updated by SetLegendWidth and on
        /// every splitter move.
        /// </summary>
        private int _panel2Width;
        private const int _defaultPanel2Width = 454;
        /// <summary>
        /// Side length in pixels of the disabled checkbox that PaintDisabledCheckBox draws. It is
        /// also the slack added to the column width sum when the legend is fitted to its columns.
        /// </summary>
        private const int _checkBoxSize = 16;
        /// <summary>
        /// These indices must match the order of the columns given to Columns.AddRange in the
        /// designer code: show/hide, colour, name, data cursor, value, min, max.
        /// </summary>
        private const int _showHideColumnIndex = 0;
        private const int _colorColumnIndex = 1;
        private const int _dataCursorColumnIndex = 3;
        private const int _valueColumnIndex = 4;
        private const int _minColumnIndex = 5;
        private const int _maxColumnIndex = 6;
        /// <summary>
        /// The designer code uses this as the Name of the data cursor column, and
        /// SetDataCursorCellEnabled and InvalidateDataCursorCell look cells up by it.
        /// </summary>
        private const string _dataCursorColumnName = "ui_legendColumnDataCursor";
        /// <summary>
        /// All three components draw on the same plot. The two empty ones each hold one dummy
        /// signal and are what UpdateUi shows while no signal is configured, one for each view.
        /// </summary>
        private GraphComponent _graphComponent;
        private GraphComponent _emptySingleGraphComponent;
        private GraphComponent _emptyMultiGraphComponent;
        private ModernDataGridViewScrollHost _legendGridViewScrollHost;
        private ToolStripMenuItem _graphMenu;
        private ToolStripMenuItem _singleViewMenuItem;
        private ToolStripMenuItem _multiViewMenuItem;
        private ToolStripMenuItem _visibleSignalsMenuItem;
        /// <summary>
        /// Visible-signal count that the user picked from a menu, stored as the count minus one: 4,
        /// 9, 14 and so on for menu labels 5, 10, 15. Ui_graphViewPlotComponent_SizeChanged may
        /// apply a smaller value when the plot is too short, but it leaves this target unchanged.
        /// </summary>
        private int _targetMultiViewScrollSize = SignalConfigurationView.MAX_SIGNAL_COUNT - 1;
        /// <summary>
        /// Button glyphs. SetPanelState receives _expandedImg while the legend is collapsed and
        /// _collapsedImg while it is shown.
        /// </summary>
        private string _collapsedImg = "\uF705";
        private string _expandedImg = "\uF717";
        /// <summary>
        /// The call order matters. The menus must exist before anything indexes their drop-down
        /// items, the graph components must exist before UpdateUi, and the timer is created only in
        /// InitializeGraphLegend. The legend starts collapsed with an empty tooltip because no
        /// signals are configured yet.
        /// </summary>
        public PlotControl()
        {
            InitializeComponent();
            SetDelegatesAndEvents();
            SetGraphViewMenuItems();
            SetPrintPreviewMenuItems();
            InitializeGraphComponents();
            UpdateUi();
            InitializeGraphLegend();
            SetPanelState(true, string.Empty, _expandedImg);
            UpdateButtonMargin();
        }

        /// <summary>
        /// Attaches the legend context menu to the right split panel rather than to the grid, so it
        /// also opens over empty legend space. The refresh timer is only created here;
        /// SetCtrlOnOffBusState(true) starts it.
        /// </summary>
        private void InitializeGraphLegend()
        {
            _legendGridViewScrollHost = ModernDataGridViewScrollHost.Attach(ui_legendGridView);
            ui_plotSplitContainer.Panel2.ContextMenu = ui_legendContextMenuStrip;
            ui_legendGridView.DoubleBuffered(true);
            _timer = new Timer();
            // 200 ms gives about five legend refreshes per second while on bus.
            _timer.Interval = 200;
            _timer.Tick += new EventHandler(Timer_Tick);
        }

        /// <summary>
        /// Wires the configuration dialog to this control's signal list and channels, connects the
        /// export form's range callback, and hooks plot and container events. Later code relies on
        /// all of these being in place.
        /// </summary>
        private void SetDelegatesAndEvents()
        {
            _signalConfigurationView.GetSignalListFromParent = new SignalConfigurationView.GetSignalListDelegate(GetSignalList);
            _signalConfigurationView.GetAvailableChannelsFromParent = new SignalConfigurationView.GetAvailableChannelsDelegate(GetAvailableChannels);
            _signalConfigurationView.UpdateParentSignalList = new SignalConfigurationView.UpdateParenSignalListDelegate(UpdateSignalList);
            _exportGraphDataView.UpdateXaxis = new ExportGraphDataForm.UpdateXaxisDelegate(ExportGraphDataUpdateXaxis);
            _signalConfigurationView.CopySignalsEvent += new CopySignalsDataDelegate(CopySignalsFromThisViewEvent);
            ui_graphViewPlotComponent.PropertyChanged += Ui_graphViewPlotComponent_PropertyChanged;
            ui_graphViewPlotComponent.SizeChanged += new EventHandler(Ui_graphViewPlotComponent_SizeChanged);
            ui_plotSplitContainer.SizeChanged += Ui_plotSplitContainer_SizeChanged;
        }

        /// <summary>
        /// -1 means that no legend width is waiting for the container to grow.
        /// </summary>
        private int _pendingLegendWidth = -1;

        /// <summary>
        /// The legend is the right panel, so splitter distance = container width - legend width -
        /// splitter width; for example 803 - 454 - 5 = 344. A legend wider than the container is
        /// kept pending and applied on the next resize. The width is remembered as the legend
        /// width, as a move of the splitter is, also over the move it makes itself (Mono tells
        /// that move with the width 0 while the tab is hidden).
        /// </summary>
        private void SetLegendWidth(int legendWidth)
        {
            _panel2Width = legendWidth;
            int splitterDistance = ui_plotSplitContainer.Width - legendWidth - ui_plotSplitContainer.SplitterWidth;

            if (splitterDistance < 0)
            {
                _pendingLegendWidth = legendWidth;
                return;
            }

            _pendingLegendWidth = -1;

            ui_plotSplitContainer.SplitterDistance = splitterDistance;
            _panel2Width = legendWidth;
        }

        /// <summary>
        /// Retries a width that SetLegendWidth could not apply because the container was too
        /// narrow. The next successful attempt resets the pending value to -1.
        /// </summary>
        private void Ui_plotSplitContainer_SizeChanged(object sender, EventArgs e)
        {
            if (_pendingLegendWidth >= 0)
            {
                SetLegendWidth(_pendingLegendWidth);
            }
        }

        /// <summary>
        /// Builds the Graph main menu and the plot context menu, and fills the visible-signals
        /// choices into three menus from one loop. The plot context menu items must stay in the
        /// order Configure, Single, Multi, Visible signals, Clear, because SetViewSate,
        /// CheckSignalAmountVisibleInMenus and the resize handler address items 1, 2 and 3 by
        /// position.
        /// </summary>
        private void SetGraphViewMenuItems()
        {
            _singleViewMenuItem = new ToolStripMenuItem("Open single graph view", null, ui_singleViewButton_Click) { Enabled = _currentViewState == ViewState.Multi };
            _multiViewMenuItem = new ToolStripMenuItem("Open multi graph view", null, ui_multiViewButton_Click) { Enabled = _currentViewState == ViewState.Single };
            _visibleSignalsMenuItem = new ToolStripMenuItem("Multi-view visible signals") { Visible = _currentViewState == ViewState.Multi };
            var visibleSignalSingleViewMenuItem = new MenuItem("Multi-view visible signals") { Visible = _currentViewState == ViewState.Multi };

            // With a MAX_SIGNAL_COUNT of 20 this makes four entries, with amounts 4, 9, 14 and 19
            // labelled 5, 10, 15 and 20. Only the last one starts checked, because the target
            // begins at MAX_SIGNAL_COUNT - 1.
            for (int i = 0; i < SignalConfigurationView.MAX_SIGNAL_COUNT / 5; i++)
            {
                int amount = 4 + 5 * i;
                // amount is declared inside the loop, so each closure captures its own value and
                // each entry passes its own count.
                EventHandler toolStripMenuItemClickAction = delegate (object sender, EventArgs e) { ui_setSignalAmountVisibleMultiView(sender, e, amount); };
                bool isChecked = _targetMultiViewScrollSize == amount;
                _visibleSignalsMenuItem.DropDownItems.Add(new ToolStripMenuItem($"{amount + 1}", null, toolStripMenuItemClickAction) { Checked = isChecked });
                visibleSignalSingleViewMenuItem.MenuItems.Add(new MenuItem($"{amount + 1}", toolStripMenuItemClickAction) { Checked = isChecked });
                ui_targetVisibleSignalsMultiViewButton.DropDownItems.Add(new ToolStripMenuItem($"{amount + 1}", null, toolStripMenuItemClickAction)
                {
                    Checked = isChecked,
                    Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0))),
                    ImageScaling = ToolStripItemImageScaling.None
                });
            }

            _graphMenu = new ToolStripMenuItem("&Graph", null, new[]
            {
                new ToolStripMenuItem("Configure Signals...", null, OpenSignalConfigurationView),
                _singleViewMenuItem,
                _multiViewMenuItem,
                _visibleSignalsMenuItem,
                new ToolStripMenuItem("Clear data", null, ui_clearDataButton_Click)
            });

            ui_plotContextMenuStrip.MenuItems.AddRange(new[]
            {
                new MenuItem("Configure Signals...", OpenSignalConfigurationView),
                new MenuItem("Open single graph view", ui_singleViewButton_Click) { Enabled = _currentViewState == ViewState.Multi },
                new MenuItem("Open multi graph view", ui_multiViewButton_Click) { Enabled = _currentViewState == ViewState.Single },
                visibleSignalSingleViewMenuItem,
                new MenuItem("Clear data", ui_clearDataButton_Click)
            });
        }

        /// <summary>
        /// Relies on the preview dialog's own layout: its toolstrip's second item is the zoom
        /// button. The zoom button is kept and re-added after the other items are replaced. A
        /// preview without a toolstrip (Mono's has a tool bar with its own Print button) stays as
        /// it is.
        /// </summary>
        private void SetPrintPreviewMenuItems()
        {
            var toolStrip = PrintPreviewDialog.Controls.OfType<ToolStrip>().FirstOrDefault();
            if (toolStrip == null) { return; }
            var zoomMenu = toolStrip.Items[1];
            zoomMenu.Text = "Zoom";
            zoomMenu.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            // Clearing the items only detaches the zoom button; the zoomMenu variable still holds
            // it, so it can be added back last.
            toolStrip.Items.Clear();
            toolStrip.Items.Add(new ToolStripMenuItem("Print", Properties.Resources.icon_print_24_24, ui_printPreviewPrintMenuItem_Click));
            toolStrip.Items.Add(new ToolStripMenuItem("Printer Settings", Properties.Resources.icon_settings_24x24, ui_printPreviewPrinterSettingsMenuItem_Click));
            toolStrip.Items.Add(zoomMenu);
        }

        /// <summary>
        /// Creates the live graph component and the two placeholders, all drawing on the same plot.
        /// It then sets the mouse mode for the starting view, prepares the export worker and the
        /// legend width list, and sets up the multi-view scrollbar.
        /// </summary>
        private void InitializeGraphComponents()
        {
            _graphComponent = new GraphComponent(ui_graphViewPlotComponent, "GraphComponent");
            _emptySingleGraphComponent = new GraphComponent(ui_graphViewPlotComponent, "DummySingleGraphComponent");
            _emptyMultiGraphComponent = new GraphComponent(ui_graphViewPlotComponent, "DummyMultiGraphComponent");

            DBCSignal dummySignal = new DBCSignal
            {
                SignalUniqueIdentifier = "SingleGraphComponent"
            };

            // The placeholders get no axis or cursor click handlers, so clicks on them do not
            // select legend rows.
            _emptySingleGraphComponent.AddSignalComponent(dummySignal, ViewState.Single, null, null);

            // The same DBCSignal object is reused and only its identifier is changed for the
            // multi-view placeholder.
            dummySignal.SignalUniqueIdentifier = "MultiGraphComponent";
            _emptyMultiGraphComponent.AddSignalComponent(dummySignal, ViewState.Multi, null, null);

            // _currentViewState still holds the default enum value, Single, at this point, so this
            // branch runs on construction.
            if (_currentViewState == ViewState.Single)
            {
                ui_graphViewPlotComponent.ToolBarAdapter.DataViewMouseMode = PlotDataViewMouseMode.Zoom;
                ui_targetVisibleSignalsMultiViewButton.Enabled = false;
            }

            // The worker runs whatever Action it receives as its argument, on a pool thread.
            // ui_exportGraphDataButton_Click passes a closure that calls ExportChannelDataToLog.
            _generateLogBackgroundWorker.DoWork += (sender, args) =>
            {
                ((Action)args.Argument)();
            };

            _legendColumnWidths = new List<int>();
            UpdateLegendColumnSizeList();
            InitializeMultiViewScrollBar();
        }

        /// <summary>
        /// Used only after a configuration is loaded. ClearData has already emptied the graph, so
        /// every configured signal gets a fresh component without any check for duplicates.
        /// </summary>
        private void InitializeSignalGraphComponents()
        {
            foreach (DBCSignal signal in _configuredSignalList)
            {
                _graphComponent.AddSignalComponent(signal, _currentViewState, Yaxis_Click, Datacursor_Click);
            }

            if (_currentViewState == ViewState.Single)
            {
                _graphComponent.SetSignalComponentDockOrders(_configuredSignalList);
            }

            CheckSignalAmountVisibleInMenus(_targetMultiViewScrollSize);
            UpdateUi();
            _graphComponent.SetYAxisGridlines(_currentViewState);
        }

        /// <summary>
        /// LargeChange is the scroll size plus one, so one page equals the number of signals shown.
        /// For example, a scroll size of 4 gives a page of 5.
        /// </summary>
        private void InitializeMultiViewScrollBar()
        {
            ui_MultiViewScrollBar.Minimum = 0;
            ui_MultiViewScrollBar.Value = 0;
            ui_MultiViewScrollBar.LargeChange = GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE + 1;
            SetScrollbarVisible();
            ui_graphViewPlotComponent.MouseWheel += new MouseEventHandler(Ui_graphViewPlotComponent_MouseWheel);
        }

        /// <summary>
        /// Syncs the view buttons, then decides what the plot shows. With no signals, the live
        /// component is hidden and the placeholder for the current view is shown. Otherwise the
        /// placeholders are hidden and the live component is shown. In multi view the scrollbar
        /// value is passed along, so scrolling changes which signals appear.
        /// </summary>
        private void UpdateUi()
        {
            switch (_currentViewState)
            {
                case ViewState.Single:
                    ui_singleViewButton.Checked = true;
                    ui_singleViewButton.Enabled = false;
                    ui_multiViewButton.Checked = false;
                    ui_multiViewButton.Enabled = true;
                    break;
                case ViewState.Multi:
                    ui_singleViewButton.Checked = false;
                    ui_singleViewButton.Enabled = true;
                    ui_multiViewButton.Checked = true;
                    ui_multiViewButton.Enabled = false;
                    break;
            }

            if (_configuredSignalList.Count == 0)
            {
                ui_panelCollapsedExpandedButton.Enabled = false;
                _graphComponent.SetVisibility(false, _configuredSignalList);
                if (_currentViewState == ViewState.Single)
                {
                    _graphComponent.SetVisibility(false, _configuredSignalList, 0);
                    _emptyMultiGraphComponent.SetVisibility(false, null, 0);
                    _emptySingleGraphComponent.SetVisibility(true, null);
                }
                else
                {
                    _graphComponent.SetVisibility(false, _configuredSignalList, 0);
                    _emptySingleGraphComponent.SetVisibility(false, null);
                    _emptyMultiGraphComponent.SetVisibility(true, null, 0);
                }
            }
            else
            {
                ui_panelCollapsedExpandedButton.Enabled = true;
                _emptySingleGraphComponent.SetVisibility(false, null);
                _emptyMultiGraphComponent.SetVisibility(false, null, 0);

                if (_currentViewState == ViewState.Single)
                {
                    _graphComponent.SetVisibility(true, _configuredSignalList);
                }
                else
                {
                    _graphComponent.SetVisibility(true, _configuredSignalList, ui_MultiViewScrollBar.Value);
                }
            }

            SetScrollbarVisible();
        }

        /// <summary>
        /// The scrollbar appears only when more signals are visible in multi view than fit. For
        /// example, with a scroll size of 4 and 7 visible signals, Maximum becomes 6 and
        /// LargeChange 5, so the value can run from 0 to 2. The plot width is reduced by the
        /// scrollbar width plus a 7 pixel gap.
        /// </summary>
        private void SetScrollbarVisible()
        {
            if (_currentViewState == ViewState.Multi)
            {
                if (_graphComponent.CountVisibleInMultiview(_configuredSignalList) <= GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE + 1)
                {
                    ui_MultiViewScrollBar.Maximum = 0;
                    ui_MultiViewScrollBar.Visible = false;
                    ui_graphViewPlotComponent.Width = ui_plotSplitContainer.Panel1.Width - 7;
                }
                else
                {
                    ui_MultiViewScrollBar.Visible = false;
                    ui_MultiViewScrollBar.Visible = true;
                    ui_graphViewPlotComponent.Width = ui_plotSplitContainer.Panel1.Width - ui_MultiViewScrollBar.Width - 7;
                    ui_MultiViewScrollBar.Maximum = _graphComponent.CountVisibleInMultiview(_configuredSignalList) - 1;
                }
            }
            else
            {
                ui_MultiViewScrollBar.Visible = false;
                ui_graphViewPlotComponent.Width = ui_plotSplitContainer.Panel1.Width - 7;
            }
        }

        private void UpdateLegendColumnSizeList()
        {
            _legendColumnWidths.Clear();

            foreach (DataGridViewColumn legendColumn in ui_legendGridView.Columns)
            {
                _legendColumnWidths.Add(legendColumn.Width);
            }
        }

        /// <summary>
        /// Rebuilds every legend row for the current view. The row Tag holds the signal's unique
        /// key, and axis clicks, cursor clicks, selection and the timer all use the Tag to find the
        /// row. A signal hidden in this view gets a read-only, unchecked cursor cell, which
        /// CellPainting then draws greyed out.
        /// </summary>
        private void PopulateLegendListView()
        {
            ui_legendGridView.Rows.Clear();
            bool isSingleView = _currentViewState == ViewState.Single;

            foreach (DBCSignal signal in _configuredSignalList)
            {
                bool isVisible = isSingleView
                    ? signal.VisibleInSingleGraphView
                    : signal.VisibleInMultiGraphView;

                bool isDatacursorVisible = _graphComponent.DatacursorVisible(signal, _currentViewState);

                int rowIndex = ui_legendGridView.Rows.Add();
                var row = ui_legendGridView.Rows[rowIndex];

                // A unit is appended in brackets, for example "Speed [km/h]". SelectionChanged
                // later takes only the text before the first space.
                string signalName = string.IsNullOrEmpty(signal.strUnit)
                    ? signal.SignalShortName
                    : signal.SignalShortName + " [" + signal.strUnit + "]";

                row.SetValues(
                    isVisible,                     // _showHideColumnIndex
                    "",                            // _colorColumnIndex
                    signalName,                // Name
                    isDatacursorVisible,           // _dataCursorColumnIndex
                    "- -",                         // _valueColumnIndex
                    "- -",                         // _minColumnIndex
                    "- -"                          // _maxColumnIndex
                );

                row.Cells[_colorColumnIndex].Style.BackColor = signal.SignalColor;
                row.Cells[_colorColumnIndex].Style.SelectionBackColor = signal.SignalColor;

                if (!isVisible)
                {
                    row.Cells[_dataCursorColumnIndex].ReadOnly = true;
                    row.Cells[_dataCursorColumnIndex].Value = false;
                }

                row.Tag = signal.SignalUniqueIdentifier;
            }

            // Column 2 is the name column. Because rows are sorted by name, a row index does not
            // match the signal's position in _configuredSignalList.
            ui_legendGridView.Sort(ui_legendGridView.Columns[2], ListSortDirection.Ascending);
        }

        /// <summary>
        /// Copies each signal's cursor visibility in the current view into its legend row, after
        /// toggling or resetting all cursors. EndEdit commits each checkbox value.
        /// </summary>
        private void UpdateLegendDataCursorValue()
        {
            foreach (DBCSignal signal in _configuredSignalList)
            {
                bool isCursorVisible = _graphComponent.DatacursorVisible(signal, _currentViewState);

                var row = ui_legendGridView.Rows.Cast<DataGridViewRow>()
                    .FirstOrDefault(r => r.Tag?.ToString() == signal.SignalUniqueIdentifier);

                if (row != null)
                {
                    ui_legendGridView[_dataCursorColumnIndex, row.Index].Value = isCursorVisible;
                    ui_legendGridView.EndEdit();
                }
            }
        }


        /// <summary>
        /// Matches graph components to the configured list by unique key. It removes components
        /// whose signal is gone, adds components for new keys and then updates the properties of
        /// every configured signal. For example, with existing keys {A, B, C} and configured keys
        /// {B, D}, it removes A and C, scrolling up one step for each, adds D, and updates B and D.
        /// </summary>
        private void UpdateGraphComponents()
        {
            List<string> tempList = new List<string>();

            foreach (var signal in _configuredSignalList)
            {
                tempList.Add(signal.SignalUniqueIdentifier);
            }

            List<string> existingList = new List<string>();
            existingList = _graphComponent.GetSignalComponentUniqueIdentifiers();
            foreach (string signal in existingList.Except(tempList).ToList())
            {
                _graphComponent.RemoveSignalComponent(signal);
                UpdateScrollView(false);
            }


            foreach (var signalUniqueIdentifier in tempList.Except(existingList).ToList())
            {
                var signal = _configuredSignalList.FirstOrDefault(listItem => listItem.SignalUniqueIdentifier == signalUniqueIdentifier);
                _graphComponent.AddSignalComponent(signal, _currentViewState, Yaxis_Click, Datacursor_Click);
            }

            foreach (var signal in _configuredSignalList)
            {
                _graphComponent.UpdateSignalComponentProperties(signal, _currentViewState);
            }

            UpdateUi();
            _graphComponent.SetYAxisGridlines(_currentViewState);
        }

        /// <summary>
        /// Returns the control to an empty single view with the default legend width and no cached
        /// signal matches. The frame ring buffer is left as it is; only the clear-data button and
        /// going on bus empty it.
        /// </summary>
        public void ClearData()
        {
            _configuredSignalList.Clear();
            SetLegendWidth(_defaultPanel2Width);
            _graphComponent.Clear();
            _graphComponent.ResetXAxis();
            _emptySingleGraphComponent.ResetXAxis();
            _emptyMultiGraphComponent.ResetXAxis();
            _databaseSignalCache.Clear();
            ui_legendGridView.Rows.Clear();
            // A MenuItem sender makes ui_setSignalAmountVisibleMultiView treat this as a menu
            // choice, so the stored target and the menu checks are reset as well.
            ui_setSignalAmountVisibleMultiView(new MenuItem(), new EventArgs(), SignalConfigurationView.MAX_SIGNAL_COUNT - 1);
            // SetViewSate does nothing if the view is already Single.
            SetViewSate(ViewState.Single);
            UpdateUi();
        }

        /// <summary>
        /// Writes the frame at the write index and advances it. When the index reaches
        /// _bufferMaxSize (500000), it goes back to 0 and the buffer is marked full, so the next
        /// write replaces the oldest frame.
        /// </summary>
        private void AddLineToBuffer(CanMessageData data)
        {
            _canMessageBuffer[_bufferPointer] = data;
            _bufferPointer++;

            if (_bufferPointer == _bufferMaxSize)
            {
                _bufferPointer = 0;
                _isBufferFull = true;
            }
        }

        /// <summary>
        /// Every slot is set back to null because the export checks whether the first slot is null
        /// to tell whether any frame is buffered.
        /// </summary>
        private void ClearBuffer()
        {
            _isBufferFull = false;

            for (int i = 0; i < _canMessageBuffer.Length; ++i)
            {
                _canMessageBuffer[i] = null;
            }

            _bufferPointer = 0;
        }

        /// <summary>
        /// Copies each y-axis range, as the user may have zoomed or dragged it, back into the
        /// signal with the same key. The configuration dialog, saving and view switching then start
        /// from the ranges on screen.
        /// </summary>
        public void SynchronizeYAxes()
        {
            List<PlotYAxis> yAxes = _graphComponent.GetSignalComponentYAxes();

            foreach (DBCSignal signal in _configuredSignalList)
            {
                foreach (PlotYAxis axis in yAxes)
                {
                    if (axis.Name.Equals(signal.SignalUniqueIdentifier ?? ""))
                    {
                        signal.YAxisMaximumValue = axis.Max;
                        signal.YAxisMinimumValue = axis.Min;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the label precision from each axis span. For example, min 0 and max 250 give a
        /// span of 250, which is above 10 but not above 1000, so one decimal is used; a span of 0.5
        /// gives three. Axes named in GraphComponent.ExcludedNames are left alone.
        /// </summary>
        public void ChangeYAxisDecimalAmount()
        {
            HashSet<string> ignoredGraphs = GraphComponent.ExcludedNames;

            for (int i = 0; i < ui_graphViewPlotComponent.YAxes.Count; i++)
            {
                if (ignoredGraphs.Contains(ui_graphViewPlotComponent.YAxes[i].Name))
                {
                    continue;
                }

                double min = ui_graphViewPlotComponent.YAxes[i].Min;
                double max = ui_graphViewPlotComponent.YAxes[i].Max;
                double value = max - min;

                if (value > 1000)
                {
                    ui_graphViewPlotComponent.YAxes[i].ScaleDisplay.TextFormatting.Precision = 0;
                }
                else if (value > 10)
                {
                    ui_graphViewPlotComponent.YAxes[i].ScaleDisplay.TextFormatting.Precision = 1;
                }
                else if (value > 1)
                {
                    ui_graphViewPlotComponent.YAxes[i].ScaleDisplay.TextFormatting.Precision = 2;
                }
                else if (value > 0.1)
                {
                    ui_graphViewPlotComponent.YAxes[i].ScaleDisplay.TextFormatting.Precision = 3;
                }
                else if (value > 0.01)
                {
                    ui_graphViewPlotComponent.YAxes[i].ScaleDisplay.TextFormatting.Precision = 4;
                }
                else if (value > 0.001)
                {
                    ui_graphViewPlotComponent.YAxes[i].ScaleDisplay.TextFormatting.Precision = 5;
                }
                else if (value > 0.0001)
                {
                    ui_graphViewPlotComponent.YAxes[i].ScaleDisplay.TextFormatting.Precision = 6;
                }
                else if (value > 0.00001)
                {
                    ui_graphViewPlotComponent.YAxes[i].ScaleDisplay.TextFormatting.Precision = 7;
                }
                else
                {
                    ui_graphViewPlotComponent.YAxes[i].ScaleDisplay.TextFormatting.Precision = 8;
                }
            }
        }

        /// <summary>
        /// Changes the visibility flag for the current view only, so a signal can be shown in one
        /// view and hidden in the other. In multi view the scrollbar first moves one step down when
        /// a signal is shown and one step up when it is hidden.
        /// </summary>
        public void LegendCheckboxValueChanged(DataGridViewRow row, bool checkboxState)
        {
            foreach (DBCSignal signal in _configuredSignalList)
            {
                if (signal.SignalUniqueIdentifier == row.Tag.ToString())
                {
                    switch (_currentViewState)
                    {
                        case ViewState.Single:
                            signal.VisibleInSingleGraphView = checkboxState;
                            _graphComponent.SetYAxisGridlines(_currentViewState);
                            UpdateUi();
                            _graphComponent.SetYAxisGridlines(_currentViewState);
                            break;
                        case ViewState.Multi:
                            signal.VisibleInMultiGraphView = checkboxState;
                            UpdateScrollView(checkboxState);
                            UpdateUi();
                            break;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Hiding a signal moves the window up by one when the value is 1 or more. Showing one
        /// moves it down by one only while value plus scroll size is below Maximum. For example,
        /// with a size of 4 and Maximum 9, a value of 4 becomes 5, and a value of 5 stays because 9
        /// is not below 9.
        /// </summary>
        public void UpdateScrollView(bool moveDown)
        {
            if (ui_MultiViewScrollBar.Value >= 1 && !moveDown)
            {
                ui_MultiViewScrollBar.Value -= 1;
            }
            else if (ui_MultiViewScrollBar.Value + GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE < ui_MultiViewScrollBar.Maximum)
            {
                if (moveDown)
                {
                    ui_MultiViewScrollBar.Value += 1;
                }
            }
        }

        /// <summary>
        /// Maps a stored amount to its entry position as (amount + 1) / 5 - 1, so 9 selects entry 1
        /// and 19 entry 3. It clears the check marks in all three menus and then checks that one
        /// entry in each.
        /// </summary>
        private void CheckSignalAmountVisibleInMenus(int amount)
        {
            int menuItemIndex = ((amount + 1) / 5) - 1;

            for (int i = 0; i <= SignalConfigurationView.MAX_SIGNAL_COUNT / 5 - 1; i++)
            {
                ((ToolStripMenuItem)_visibleSignalsMenuItem.DropDownItems[i]).Checked = false;
                // Entry 3 of the plot context menu is the visible-signals submenu.
                ui_plotContextMenuStrip.MenuItems[3].MenuItems[i].Checked = false;
                ((ToolStripMenuItem)ui_targetVisibleSignalsMultiViewButton.DropDownItems[i]).Checked = false;
            }

            ((ToolStripMenuItem)_visibleSignalsMenuItem.DropDownItems[menuItemIndex]).Checked = true;
            ui_plotContextMenuStrip.MenuItems[3].MenuItems[menuItemIndex].Checked = true;
            ((ToolStripMenuItem)ui_targetVisibleSignalsMultiViewButton.DropDownItems[menuItemIndex]).Checked = true;
        }

        /// <summary>
        /// Captures the whole split container, plot and legend, into a new bitmap. Grid lines are
        /// drawn one unit thicker during the capture and then set back, so they show more strongly
        /// in the image than on screen. Single view changes the channel axis grid lines; multi view
        /// changes the annotation lines.
        /// </summary>
        private void CopyGraphToBitmap()
        {
            var graphics = ui_plotSplitContainer.CreateGraphics();
            var bounds = new Rectangle(0, 0, ui_plotSplitContainer.Width, ui_plotSplitContainer.Height);
            _graphMemoryImage = new Bitmap(bounds.Width, bounds.Height, graphics);
            graphics.Dispose();

            if (_currentViewState == ViewState.Single)
            {
                foreach (PlotChannelTrace channel in ui_graphViewPlotComponent.Channels)
                {
                    channel.YAxis.GridLines.Major.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS + 1;
                    channel.XAxis.GridLines.Major.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS + 1;
                }
            }
            else
            {
                foreach (PlotAnnotationLine reflineannotation in ui_graphViewPlotComponent.Annotations)
                {
                    reflineannotation.Pen.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS + 1;
                    reflineannotation.Pen.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS + 1;
                }
            }

            ui_plotSplitContainer.DrawToBitmap(_graphMemoryImage, bounds);

            if (_currentViewState == ViewState.Single)
            {
                foreach (PlotChannelTrace channel in ui_graphViewPlotComponent.Channels)
                {
                    channel.YAxis.GridLines.Major.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS;
                    channel.XAxis.GridLines.Major.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS;
                }
            }
            else
            {
                foreach (PlotAnnotationLine reflineannotation in ui_graphViewPlotComponent.Annotations)
                {
                    reflineannotation.Pen.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS;
                    reflineannotation.Pen.Thickness = GraphComponentPropertySetter.GRIDLINE_THICKNESS;
                }
            }
        }

        /// <summary>
        /// Inverts the current collapsed state and applies the matching tooltip and glyph.
        /// </summary>
        private void TogglePanelCollapsedState()
        {
            var panel2Collapsed = !ui_plotSplitContainer.Panel2Collapsed;
            SetPanelState(panel2Collapsed, panel2Collapsed ? "Expand" : "Collapse", panel2Collapsed ? _expandedImg : _collapsedImg);
            UpdateButtonMargin();
        }

        /// <summary>
        /// Shows one of the two separators depending on the collapsed state, and hides the cursor
        /// button while the legend is collapsed.
        /// </summary>
        private void SetPanelState(bool collapsed, string tooltip, string image)
        {
            ui_plotSplitContainer.Panel2Collapsed = collapsed;
            toolStripSeparator4.Visible = collapsed;
            toolStripSeparator5.Visible = !collapsed;
            ui_panelCollapsedExpandedButton.Text = image;
            ui_panelCollapsedExpandedButton.ToolTipText = tooltip;
            ui_datacursorsButton.Visible = !collapsed;
            toolStripSeparator7.Visible = !collapsed;
        }

        /// <summary>
        /// Sets the right margin of the right-aligned separator to the legend panel width minus the
        /// cursor button and its separator. For example, 454 - 30 - 6 gives 418.
        /// </summary>
        private void UpdateButtonMargin()
        {
            int margin = (ui_plotSplitContainer.Panel2.Width - ui_datacursorsButton.Width - toolStripSeparator7.Width);
            toolStripSeparator5.Margin = new Padding(0, 1, margin, 2);
        }

        /// <summary>
        /// Clicks the pause button to pause tracking before the range is set. PerformClick does
        /// nothing while that button is disabled, which is when tracking is already paused or the
        /// control is off bus. The export range is the overlap of the x-axis with the buffered time
        /// range, rounded outward to whole seconds, and it is passed to the export form as
        /// truncated integers.
        /// </summary>
        private void SetValuesToExportGraphData(PlotXAxis xaxis, CanMessageData[] tempBuffer, int tempBufferPointer, bool isTempBufferFull)
        {
            ui_trackingPauseButton.PerformClick();

            // An axis that has barely moved, with Max at 1 or below, is reset to start at 0 with
            // the default span.
            if (xaxis.Max <= 1)
            {
                xaxis.Min = 0;
                xaxis.Span = GraphComponentPropertySetter.DEFAULT_X_AXIS_SPAN;
            }
            xaxis.Min = Math.Max(xaxis.Min, 0);

            double maxTime = xaxis.Max;
            double minTime = xaxis.Min;
            if (tempBuffer.First() != null)
            {
                // The newest frame is in the slot just before the write index, the last slot when
                // the index has wrapped to 0. Once the buffer has wrapped, the slot at the write
                // index holds the oldest frame.
                maxTime = Math.Ceiling(tempBuffer[(tempBufferPointer + tempBuffer.Length - 1) % tempBuffer.Length].Time);
                if (isTempBufferFull)
                {
                    minTime = Math.Floor(tempBuffer[tempBufferPointer].Time);
                }
                else
                {
                    minTime = Math.Floor(tempBuffer.First().Time);
                }
            }
            // For example, buffered frames from 3.2 s to 58.7 s in a buffer that has not wrapped
            // give minTime 3 and maxTime 59. An axis from 10 to 40 then gives an export range of
            // 10 to 40.
            double exportFrom = Math.Max(minTime, xaxis.Min);
            double exportTo = maxTime;

            // If the axis ends before the first buffered frame, the export keeps running to the
            // last buffered time.
            if (xaxis.Max >= minTime)
            {
                exportTo = Math.Min(maxTime, xaxis.Max);
            }

            xaxis.Min = Math.Floor(exportFrom);
            xaxis.Span = Math.Ceiling(exportTo - exportFrom);
            _exportGraphDataView.SetValuesFromGraph((int)exportFrom, (int)exportTo, (int)minTime, (int)maxTime);
        }

        /// <summary>
        /// Builds a temporary plot that holds, for each channel with data, the points from the
        /// index nearest min to the index nearest max, both included. The caller saves it as CSV if
        /// chosen and disposes it afterwards.
        /// </summary>
        private Plot FormatChannelDataToCSV(double min, double max)
        {
            Plot exportPlotControl = new Plot();

            foreach (PlotChannelTrace channel in ui_graphViewPlotComponent.Channels)
            {
                if (channel.Count != 0)
                {
                    PlotChannelTrace exportChannel = new PlotChannelTrace
                    {
                        Name = channel.Name
                    };

                    int firstXIndex = channel.CalculateXValueNearestIndex(min);
                    int lastXIndex = channel.CalculateXValueNearestIndex(max);

                    for (int xValueIndex = firstXIndex; xValueIndex <= lastXIndex; xValueIndex++)
                    {
                        exportChannel.AddXY(channel[xValueIndex].X, channel[xValueIndex].Y);
                    }

                    exportPlotControl.Channels.Add(exportChannel);
                }
            }

            return exportPlotControl;
        }

        /// <summary>
        /// Runs on the worker thread. It writes buffered frames in time order: once the buffer has
        /// wrapped, from the write index to the end and then from 0 up to the write index;
        /// otherwise only from 0 up to the write index. A frame at or after max, or a cancel
        /// request, ends the pass, and frames before min are skipped.
        /// </summary>
        private void ExportChannelDataToLog(double min, double max, string path, CanMessageData[] buffer, int bufferPointer, bool isBufferFull, int logType)
        {
            _logSettings = new LoggingSettings(path);
            _logSettings.UseDatabase = true;
            _logSettings.MessageNamesInClearText = _exportGraphDataView.LogSettings.MessageNamesInClearText;
            _logSettings.SignalsInClearText = _exportGraphDataView.LogSettings.SignalsInClearText;
            // The last argument of CML_OpenFile is 2, or 10 when the export form asks for
            // compressed BLF.
            int compressionBLF = _exportGraphDataView.LogSettings.CompressLogDataBLF ? 8 : 0;
            _logSettings.Handle = LogWrapper.LogWrapper.CML_OpenFile(path.ToCharArray(), logType, 2 + compressionBLF);

            if (isBufferFull == true)
            {
                for (int i = bufferPointer; i <= buffer.Length - 1; ++i)
                {
                    CanMessageData message_line_obj = buffer[i];

                    if (message_line_obj.Time >= max || _generateLogBackgroundWorker.CancellationPending)
                    {
                        break;
                    }

                    if (message_line_obj.Time >= min)
                    {
                        _logger.LogMessage(message_line_obj, _logSettings);

                        // Progress is reported as the buffer index of every thousandth slot that
                        // is written.
                        if (i % 1000 == 0)
                        {
                            _generateLogBackgroundWorker.ReportProgress(i);
                        }
                    }
                }
            }

            for (int i = 0; i <= bufferPointer - 1; ++i)
            {
                CanMessageData message_line_obj = buffer[i];

                if (message_line_obj.Time >= max || _generateLogBackgroundWorker.CancellationPending)
                {
                    break;
                }

                if (message_line_obj.Time >= min)
                {
                    _logger.LogMessage(message_line_obj, _logSettings);

                    if (i % 1000 == 0)
                    {
                        _generateLogBackgroundWorker.ReportProgress(i);
                    }
                }
            }
            // _bufferMaxSize is never below ProgressBarMax, so this report closes the progress
            // dialog even if a loop stopped early.
            _generateLogBackgroundWorker.ReportProgress(_bufferMaxSize);
            LogWrapper.LogWrapper.CML_CloseFile(_logSettings.Handle);
        }

        /// <summary>
        /// Scrolls the multi-view window with the wheel unless the x-axis has focus. One notch of
        /// 120 with a standard delta gives a step of 1, and scrolling up lowers the value by 1. A
        /// move that would leave the range from Minimum to Maximum - scroll size is ignored as a
        /// whole.
        /// </summary>
        private void Ui_graphViewPlotComponent_MouseWheel(object sender, MouseEventArgs e)
        {
            if (_currentViewState == ViewState.Multi && !_graphComponent.GetXAxis().Focused)
            {
                int step = e.Delta / SystemInformation.MouseWheelScrollDelta;
                int newTargetValue = ui_MultiViewScrollBar.Value - step;
                int maxAllowedValue = ui_MultiViewScrollBar.Maximum - GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE;
                if (ui_MultiViewScrollBar.Minimum <= newTargetValue && maxAllowedValue >= newTargetValue)
                {
                    ui_MultiViewScrollBar.Value -= step;
                }
            }
        }

        /// <summary>
        /// Every scrollbar change, including changes made in code, runs UpdateUi to show the new
        /// window.
        /// </summary>
        private void Ui_MultiViewScrollBar_ValueChanged(object sender, EventArgs e)
        {
            UpdateUi();
        }

        /// <summary>
        /// Enables only the visible-signal counts that leave each signal at least 40 pixels of plot
        /// height. For example, with a height of 500 and MAX_SIGNAL_COUNT 20, 500/20 = 25 and
        /// 500/15 = 33 fail, while 500/10 = 50 passes. That enables the entries 5 and 10 and caps
        /// the size at 9. Below 200 pixels no entry is enabled and the size falls back to 4.
        /// </summary>
        private void Ui_graphViewPlotComponent_SizeChanged(object sender, EventArgs e)
        {
            int maxDisplayableSignals = 4;
            int minimumGraphHeightForMaxDisplayableSignals = 40;

            for (int index = 0; index <= SignalConfigurationView.MAX_SIGNAL_COUNT / 5 - 1; index++)
            {
                _visibleSignalsMenuItem.DropDownItems[index].Enabled = false;
                ui_graphViewPlotComponent.ContextMenu.MenuItems[3].MenuItems[index].Enabled = false;
                ui_targetVisibleSignalsMultiViewButton.DropDownItems[index].Enabled = false;
            }

            for (int maxSignalAmount = SignalConfigurationView.MAX_SIGNAL_COUNT; maxSignalAmount >= 5; maxSignalAmount = maxSignalAmount - 5)
            {
                if (ui_graphViewPlotComponent.Height / maxSignalAmount >= minimumGraphHeightForMaxDisplayableSignals)
                {
                    for (int index = 0; index <= maxSignalAmount / 5 - 1; index++)
                    {
                        _visibleSignalsMenuItem.DropDownItems[index].Enabled = true;
                        ui_graphViewPlotComponent.ContextMenu.MenuItems[3].MenuItems[index].Enabled = true;
                        ui_targetVisibleSignalsMultiViewButton.DropDownItems[index].Enabled = true;
                    }

                    maxDisplayableSignals = maxSignalAmount - 1;
                    break;
                }
            }

            // The plot is the sender here, not a menu item, so the applied size can shrink while
            // the user's stored target and its check mark stay unchanged.
            if (_targetMultiViewScrollSize <= maxDisplayableSignals)
            {
                ui_setSignalAmountVisibleMultiView(sender, e, _targetMultiViewScrollSize);
            }
            else
            {
                ui_setSignalAmountVisibleMultiView(sender, e, maxDisplayableSignals);
            }
        }


        /// <summary>
        /// A span change on any linear scale updates the label precision of both axes.
        /// </summary>
        private void Ui_graphViewPlotComponent_PropertyChanged(object sender, Iocomp.Classes.PropertyChangedEventArgs e)
        {
            if (sender is ScaleRangeLinear && e.Name == "Span")
            {
                ChangeYAxisDecimalAmount();
                ChangeXAxisDecimalAmount();
            }
        }

        /// <summary>
        /// When the legend panel is wider than its columns, the legend width is reduced to the
        /// column width sum plus 16. With the designer widths, 24 + 20 + 180 + 24 + 65 + 65 + 65 =
        /// 443, so the legend becomes 459 wide.
        /// </summary>
        private void ui_legendGridView_SizeChanged(object sender, EventArgs e)
        {
            if (_legendColumnWidths != null)
            {
                int legendColumnsWidthSum = _legendColumnWidths.Sum();

                if (ui_plotSplitContainer.Panel2.Width > legendColumnsWidthSum)
                {
                    SetLegendWidth(legendColumnsWidthSum + _checkBoxSize);
                }
            }
        }

        /// <summary>
        /// Stores the new column widths and never lets the grid grow through a column change; it
        /// can only narrow to the column width sum.
        /// </summary>
        private void ui_legendGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (_legendColumnWidths != null)
            {
                UpdateLegendColumnSizeList();
                ui_legendGridView.Width = Math.Min(_legendColumnWidths.Sum(), ui_legendGridView.Width);
            }
        }

        /// <summary>
        /// Shows the selected signal's trace with double line and marker size on layer 101, above
        /// the others on layer 100. With nothing selected, all traces return to normal. In multi
        /// view with the scrollbar shown, it also scrolls so that the selected signal is at the top
        /// of the window, or as near as Maximum allows.
        /// </summary>
        private void ui_legendGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (ui_legendGridView.SelectedRows.Count == 0)
            {
                foreach (PlotChannelTrace channel in ui_graphViewPlotComponent.Channels)
                {
                    channel.Trace.Thickness = GraphComponentPropertySetter.TRACELINE_THICKNESS;
                    channel.Markers.Size = GraphComponentPropertySetter.DATAPOINT_MARKER_SIZE;
                    channel.Layer = 100;
                }
            }

            foreach (DataGridViewRow row in ui_legendGridView.SelectedRows)
            {
                // A row without a key ends the whole handler.
                if (row.Tag == null) { return; }

                foreach (PlotChannelTrace channel in ui_graphViewPlotComponent.Channels)
                {
                    if (string.Format("{0}", row.Tag).Equals(channel.Name))
                    {
                        channel.Trace.Thickness = GraphComponentPropertySetter.TRACELINE_THICKNESS * 2;
                        channel.Markers.Size = GraphComponentPropertySetter.DATAPOINT_MARKER_SIZE * 2;
                        channel.Layer = 101;
                    }
                    else
                    {
                        channel.Trace.Thickness = GraphComponentPropertySetter.TRACELINE_THICKNESS;
                        channel.Markers.Size = GraphComponentPropertySetter.DATAPOINT_MARKER_SIZE;
                        channel.Layer = 100;
                    }
                }

                if (ui_MultiViewScrollBar.Visible)
                {
                    // The key is the first word of the name cell joined to the row key. For "Speed
                    // [km/h]" it starts with "Speed". It must match the keys of
                    // GetSortedVisibleInMultiView.
                    string signalWithMessageName = row.Cells["ui_legendColumnSignalName"].Value.ToString().Split(' ')[0] + row.Tag?.ToString();
                    if (_graphComponent.GetSortedVisibleInMultiView() != null && _graphComponent.GetSortedVisibleInMultiView().ContainsKey(signalWithMessageName))
                    {
                        int signalIndex = _graphComponent.GetSortedVisibleInMultiView().IndexOfKey(signalWithMessageName);
                        // For example, with a scroll size of 4 and Maximum 9 the highest value is
                        // 5, so a signal at index 7 scrolls the window to 5.
                        if (signalIndex <= ui_MultiViewScrollBar.Maximum - GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE)
                        {
                            ui_MultiViewScrollBar.Value = signalIndex;
                        }
                        else
                        {
                            ui_MultiViewScrollBar.Value = ui_MultiViewScrollBar.Maximum - GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE;
                        }
                    }
                }
            }
        }

        private void ui_panelCollapsedExpandedButton_Click(object sender, EventArgs e)
        {
            TogglePanelCollapsedState();
            ui_legendGridView.Refresh();
        }

        /// <summary>
        /// Records the new legend width for saving on every move, including moves made by
        /// SetLegendWidth.
        /// </summary>
        private void ui_plotSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            ui_legendGridView.Refresh();
            _panel2Width = ui_plotSplitContainer.Panel2.Width;
            UpdateButtonMargin();
        }

        /// <summary>
        /// Disabling the button, which UpdateUi does when no signals are left, forces the legend to
        /// collapse with an empty tooltip. Enabling it keeps whatever collapsed state the panel
        /// already has.
        /// </summary>
        private void ui_panelCollapsedExpandedButton_EnabledChanged(object sender, EventArgs e)
        {
            bool collapsed = ui_plotSplitContainer.Panel2Collapsed || !ui_panelCollapsedExpandedButton.Enabled;
            string tooltip = collapsed ? string.Empty : "Collapse";
            string image = collapsed ? _expandedImg : _collapsedImg;
            SetPanelState(collapsed, tooltip, image);
            UpdateButtonMargin();
        }

        /// <summary>
        /// Gives the dialog new DBCSignal objects built from the configured ones, so the dialog
        /// works on its own objects until it hands a list back through UpdateSignalList.
        /// </summary>
        private List<DBCSignal> GetSignalList()
        {
            List<DBCSignal> copySignalList = new List<DBCSignal>();

            foreach (DBCSignal signal in _configuredSignalList)
            {
                copySignalList.Add(new DBCSignal(signal));
            }

            return copySignalList;
        }

        /// <summary>
        /// Called back by the configuration dialog with the edited list. The match cache is emptied
        /// so that the next frame of each message rebuilds its matches. When the first signals
        /// arrive the legend is expanded; an empty list resets the legend width, collapses the
        /// legend and disables the multi-view button.
        /// </summary>
        private void UpdateSignalList(List<DBCSignal> modifiedSignalList)
        {
            lock (this)
            {
                _databaseSignalCache.Clear();
                _configuredSignalList = new List<DBCSignal>(modifiedSignalList);
            }

            if (_configuredSignalList.Count > 0)
            {
                if (ui_panelCollapsedExpandedButton.Enabled == false)
                {
                    ui_plotSplitContainer.Panel2Collapsed = false;
                    ui_multiViewButton.Enabled = true;
                }
            }
            else
            {
                SetLegendWidth(_defaultPanel2Width);
                ui_plotSplitContainer.Panel2Collapsed = true;
                ui_multiViewButton.Enabled = false;
            }

            UpdateGraphComponents();
            UpdateUi();
            PopulateLegendListView();

            if (ui_legendGridView.Rows.Count > _signalConfigurationView.SelectedItemInLegend)
            {
                // This is a grid row index, recorded when the dialog was opened; a row that the
                // dialog removed is not selected.
                ui_legendGridView.Rows[_signalConfigurationView.SelectedItemInLegend].Selected = true;
            }
        }

        /// <summary>
        /// Lets the export form set the plot's x-axis to a range in whole seconds. For example, 10
        /// and 40 give Min 10 and Span 30.
        /// </summary>
        private void ExportGraphDataUpdateXaxis(int lowerValue, int higherValue)
        {
            var xAxis = _graphComponent.GetXAxis();
            xAxis.Min = lowerValue;
            xAxis.Span = higherValue - lowerValue;
        }

        /// <summary>
        /// Runs on the UI thread. A value at or above the bar maximum closes the dialog; any other
        /// value moves the bar.
        /// </summary>
        private void _generateLogBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage >= _progressDialogue.ProgressBarMax)
            {
                _progressDialogue.Close();
            }
            else
            {
                _progressDialogue.ProgressBarValue = e.ProgressPercentage;
            }
        }

        private string[] GetAvailableChannels()
        {
            return _availableChannels;
        }

        /// <summary>
        /// The host sets these channels; the configuration dialog reads them back through
        /// GetAvailableChannels.
        /// </summary>
        public void SetAvailableChannels(string[] availableChannels)
        {
            _availableChannels = availableChannels;
        }

        public ToolStripMenuItem GetMainMenuItem()
        {
            return _graphMenu;
        }

        private void CopySignalsFromThisViewEvent(List<DBCSignal> targetList)
        {
            this.NewCopySignalsEvent(this, targetList);
        }

        /// <summary>
        /// Axis names equal signal keys, so a click on an axis selects the matching legend row, and
        /// SelectionChanged then highlights that signal's trace.
        /// </summary>
        private void Yaxis_Click(object sender, MouseEventArgs e)
        {
            var plotYAxis = sender as PlotYAxis;
            if (plotYAxis == null) { return; }

            foreach (DataGridViewRow row in ui_legendGridView.Rows)
            {
                if (plotYAxis.Name == string.Format("{0}", row.Tag))
                {
                    ui_legendGridView.ClearSelection();
                    row.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// With no signals, only the empty placeholders are shown, so no axis precision is changed.
        /// </summary>
        private void ChangeXAxisDecimalAmount()
        {
            if (_configuredSignalList.Count > 0)
            {
                _graphComponent.UpdateDecimalAmountOnAxis();
            }
        }

        /// <summary>
        /// Selects the legend row whose key plus "." plus the current view matches the cursor name.
        /// A right click then opens the legend menu over the plot, where the Popup handler sees the
        /// plot as source and shows only the cursor items.
        /// </summary>
        private void Datacursor_Click(object sender, MouseEventArgs e)
        {
            var plotDataCursor = sender as PlotDataCursorChannel;

            if (plotDataCursor == null)
            {
                return;
            }

            foreach (DataGridViewRow row in ui_legendGridView.Rows)
            {
                if (plotDataCursor.Name == string.Format("{0}.{1}", row.Tag, _currentViewState))
                {
                    ui_legendGridView.ClearSelection();
                    row.Selected = true;
                    break;
                }
            }

            if (e.Button == MouseButtons.Right)
            {
                ui_legendContextMenuStrip.Show(ui_graphViewPlotComponent, e.Location);
            }
        }

        /// <summary>
        /// Scales the snapshot to fit the page margins without changing its aspect ratio, anchored
        /// at the top left of the margins. For example, an 800x400 image (ratio 2.0) on 1000x700
        /// margins (ratio about 1.43) is wider, so it is drawn 1000x500.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            Rectangle m = e.MarginBounds;

            if ((double)_graphMemoryImage.Width / (double)_graphMemoryImage.Height > (double)m.Width / (double)m.Height)
            {
                m.Height = (int)((double)_graphMemoryImage.Height / (double)_graphMemoryImage.Width * m.Width);
            }
            else
            {
                m.Width = (int)((double)_graphMemoryImage.Width / (double)_graphMemoryImage.Height * m.Height);
            }

            e.Graphics.DrawImage(_graphMemoryImage, m);
        }

        private void ResetTimeStamp()
        {
            _previousTimeStamp.Clear();
        }

        /// <summary>
        /// Syncs axis ranges first so that the dialog starts from what is on screen. It records the
        /// selected legend row index, which UpdateSignalList uses to select a row again after the
        /// dialog applies its list.
        /// </summary>
        private void OpenSignalConfigurationView()
        {
            SynchronizeYAxes();

            if (ui_legendGridView.SelectedRows.Count > 0)
            {
                _signalConfigurationView.SelectedItemInLegend = ui_legendGridView.SelectedRows[0].Index;
            }

            _signalConfigurationView.ShowDialog(this);
        }

        private void OpenSignalConfigurationView(object sender, EventArgs e)
        {
            OpenSignalConfigurationView();
        }

        /// <summary>
        /// Switches view only when the state differs. Multi view uses pan and single view uses
        /// zoom. Positions 1, 2 and 3 of the plot context menu are Single, Multi and Visible
        /// signals, as SetGraphViewMenuItems added them. Axis ranges are synced before the
        /// components are rebuilt, so they carry over to the other view.
        /// </summary>
        private void SetViewSate(ViewState state)
        {
            if (_currentViewState != state)
            {
                _currentViewState = state;

                if (state == ViewState.Multi)
                {
                    _currentViewState = ViewState.Multi;
                    ui_graphViewPlotComponent.ToolBarAdapter.DataViewMouseMode = PlotDataViewMouseMode.Pan;
                    ui_plotContextMenuStrip.MenuItems[1].Enabled = true;
                    _singleViewMenuItem.Enabled = true;
                    ui_plotContextMenuStrip.MenuItems[2].Enabled = false;
                    _multiViewMenuItem.Enabled = false;
                    ui_plotContextMenuStrip.MenuItems[3].Visible = true;
                    _visibleSignalsMenuItem.Visible = true;
                    ui_targetVisibleSignalsMultiViewButton.Enabled = true;
                }
                else
                {
                    _currentViewState = ViewState.Single;
                    ui_graphViewPlotComponent.ToolBarAdapter.DataViewMouseMode = PlotDataViewMouseMode.Zoom;
                    ui_plotContextMenuStrip.MenuItems[1].Enabled = false;
                    _singleViewMenuItem.Enabled = false;
                    ui_plotContextMenuStrip.MenuItems[2].Enabled = true;
                    _multiViewMenuItem.Enabled = true;
                    ui_plotContextMenuStrip.MenuItems[3].Visible = false;
                    _visibleSignalsMenuItem.Visible = false;
                    ui_targetVisibleSignalsMultiViewButton.Enabled = false;
                }

                SynchronizeYAxes();
                UpdateGraphComponents();
            }
        }

        private void ui_settingsButton_Click(object sender, EventArgs e)
        {
            OpenSignalConfigurationView();
        }

        /// <summary>
        /// The selection is restored by row index. Both views list the same rows sorted by name, so
        /// the same index finds the same signal.
        /// </summary>
        private void ui_singleViewButton_Click(object sender, EventArgs e)
        {
            bool hasSelectedRows = ui_legendGridView.SelectedRows.Count > 0;
            int previousRowIndex = 0;
            if (hasSelectedRows)
            {
                previousRowIndex = ui_legendGridView.SelectedRows[0].Index;
            }

            SetViewSate(ViewState.Single);
            PopulateLegendListView();
            // Off bus the timer no longer fills the new rows in, so the off-bus refresh is run again.
            if (!_timer.Enabled)
                SetCtrlOnOffBusState(false);

            if (hasSelectedRows)
            {
                ui_legendGridView.Rows[previousRowIndex].Selected = true;
            }
        }

        private void ui_multiViewButton_Click(object sender, EventArgs e)
        {
            bool hasSelectedRows = ui_legendGridView.SelectedRows.Count > 0;
            int previousRowIndex = 0;
            if (hasSelectedRows)
            {
                previousRowIndex = ui_legendGridView.SelectedRows[0].Index;
            }

            SetViewSate(ViewState.Multi);
            PopulateLegendListView();
            // Off bus the timer no longer fills the new rows in, so the off-bus refresh is run again.
            if (!_timer.Enabled)
                SetCtrlOnOffBusState(false);

            if (hasSelectedRows)
            {
                ui_legendGridView.Rows[previousRowIndex].Selected = true;
            }
        }

        /// <summary>
        /// The timer also sets these two buttons from the graph's tracking state on each tick.
        /// </summary>
        private void ui_trackingResumeButton_Click(object sender, EventArgs e)
        {
            ui_trackingResumeButton.Enabled = false;
            ui_trackingPauseButton.Enabled = true;
            _graphComponent.ResumeTracking();
        }

        private void ui_trackingPauseButton_Click(object sender, EventArgs e)
        {
            ui_trackingResumeButton.Enabled = true;
            ui_trackingPauseButton.Enabled = false;
            _graphComponent.PauseTracking();
        }

        /// <summary>
        /// Removes plotted data and buffered frames but keeps the configured signals and the
        /// legend.
        /// </summary>
        private void ui_clearDataButton_Click(object sender, EventArgs e)
        {
            _graphComponent.ClearData();
            ClearBuffer();
        }

        /// <summary>
        /// Sets the static MULTI_VIEW_SCROLL_SIZE and the matching page size. Only a menu item
        /// sender, judged by its type name, also moves the check marks and stores the user's
        /// target. If the current value is past the new limit, the view goes back to the top. For
        /// example, with Maximum 9 and a new size of 9 the limit is 0, so a value of 3 becomes 0.
        /// </summary>
        private void ui_setSignalAmountVisibleMultiView(object sender, EventArgs e, int amount)
        {
            GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE = amount;
            ui_MultiViewScrollBar.LargeChange = GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE + 1;
            int minSize = ui_MultiViewScrollBar.Maximum - GraphComponentPropertySetter.MULTI_VIEW_SCROLL_SIZE;

            if (sender.GetType().Name == "MenuItem" || sender.GetType().Name == "ToolStripMenuItem")
            {
                CheckSignalAmountVisibleInMenus(amount);
                _targetMultiViewScrollSize = amount;
            }

            if (ui_MultiViewScrollBar.Value > minSize)
            {
                ui_MultiViewScrollBar.Value = 0;
            }

            UpdateUi();
        }

        /// <summary>
        /// Uses the main window's title when this control sits in a floating tab form. The caller
        /// keeps the last part after any slash or backslash and removes ".cantrace", so
        /// "C:\logs\run1.cantrace" gives "run1".
        /// </summary>
        private string ProjectFormTitle()
        {
            Form currentForm = ParentForm;

            FloatingTabForm floatingTabForm = currentForm as FloatingTabForm;

            if (floatingTabForm != null && floatingTabForm.MainWindow != null)
                currentForm = floatingTabForm.MainWindow;

            return currentForm.Text;
        }

        /// <summary>
        /// Copies the frame references, the write index and the full flag into locals first, so
        /// frames arriving during the export do not change what is written. The CSV plot is built
        /// for every accepted dialog, whatever the mode, and disposed at the end.
        /// </summary>
        private void ui_exportGraphDataButton_Click(object sender, EventArgs e)
        {
            CanMessageData[] tempBuffer = new CanMessageData[_bufferMaxSize];
            int tempBufferPointer = _bufferPointer;
            bool isTempBufferFull = _isBufferFull;
            _canMessageBuffer.CopyTo(tempBuffer, 0);

            string projectFormTitle = ProjectFormTitle().Split('\\', '/').Last().Replace(".cantrace", "");

            var xaxis = _graphComponent.GetXAxis();
            SetValuesToExportGraphData(xaxis, tempBuffer, tempBufferPointer, isTempBufferFull);

            var dialogResult = _exportGraphDataView.ShowDialog();
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = projectFormTitle + "_ExportedLog";
            string path;

            if (dialogResult == DialogResult.OK)
            {
                Plot exportPlotControl = FormatChannelDataToCSV(xaxis.Min, xaxis.Min + xaxis.Span);

                switch (_exportGraphDataView.LogSettings.ExportMode)
                {
                    case (int)ExportGraphDataForm.ExportMode.Vector:
                        saveFileDialog.Filter = "ASCII file (*.asc)|*.asc|Text file (*.txt)|*.txt";
                        saveFileDialog.DefaultExt = "asc";
                        break;
                    case (int)ExportGraphDataForm.ExportMode.CSV:
                        saveFileDialog.FileName = projectFormTitle + "_GraphData";
                        saveFileDialog.Filter = "CSV file (*.csv)|*.csv";
                        saveFileDialog.DefaultExt = "csv";
                        break;
                    case (int)ExportGraphDataForm.ExportMode.Vector_BLF:
                        saveFileDialog.Filter = "BLF file (*.blf)|*.blf";
                        saveFileDialog.DefaultExt = "blf";
                        break;
                }

                var saveFileDialogResult = saveFileDialog.ShowDialog();
                path = saveFileDialog.FileName;

                if (saveFileDialogResult == DialogResult.OK)
                {
                    switch (_exportGraphDataView.LogSettings.ExportMode)
                    {
                        case (int)ExportGraphDataForm.ExportMode.Vector:
                        case (int)ExportGraphDataForm.ExportMode.Vector_BLF:
                            string logMode = _exportGraphDataView.LogSettings.ExportMode == (int)ExportGraphDataForm.ExportMode.Vector ? "ASCII" : "BLF";
                            _progressDialogue = new ProgressDialogue();
                            _progressDialogue.Text = "Generating " + logMode + " log file";
                            _progressDialogue.Description = "Log file is generating...";
                            // A wrapped buffer can report indices up to its last slot, while an
                            // unwrapped one ends at the write index, which is the number of frames
                            // written.
                            _progressDialogue.ProgressBarMax = isTempBufferFull ? _bufferMaxSize - 1 : tempBufferPointer;
                            // The closure reads the x-axis range on the worker thread when it
                            // runs, after SetValuesToExportGraphData and the export form have set
                            // it.
                            _generateLogBackgroundWorker.RunWorkerAsync(new Action(() => { ExportChannelDataToLog(xaxis.Min, xaxis.Min + xaxis.Span, path, tempBuffer, tempBufferPointer, isTempBufferFull, _exportGraphDataView.LogSettings.ExportMode); }));

                            // The modal dialog stays open until the final progress report closes
                            // it or the user cancels. Cancelling sets CancellationPending, which
                            // both write loops check.
                            if (_progressDialogue.ShowDialog() == DialogResult.Cancel)
                            {
                                _generateLogBackgroundWorker.CancelAsync();
                            }
                            break;
                        case (int)(ExportGraphDataForm.ExportMode.CSV):
                            try
                            {
                                exportPlotControl.SaveDataToFile(path);
                            }
                            catch (Exception exception)
                            {
                                ModernMessageBox.Show(
                                    "Error: " + exception.Message,
                                    "Error occured while saving",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }

                            break;
                    }
                }

                exportPlotControl.Dispose();
            }
        }

        /// <summary>
        /// Draws read-only checkbox cells itself: grey background, a centred disabled checkbox,
        /// then the border again. Returning true stops the default painting; editable cells return
        /// false and are painted normally. For example, a 24x22 cell places the 16 pixel box 4
        /// pixels in from the left and 3 down from the top.
        /// </summary>
        private bool PaintDisabledCheckBox(int columnIndex, int rowIndex, DataGridViewCellPaintingEventArgs e)
        {
            var cell = ui_legendGridView[columnIndex, rowIndex];

            if (!cell.ReadOnly)
            {
                return false;
            }

            var checkBoxLocation = e.CellBounds;
            checkBoxLocation.X += (checkBoxLocation.Width - _checkBoxSize) / 2;
            checkBoxLocation.Y += (checkBoxLocation.Height - _checkBoxSize) / 2;
            checkBoxLocation.Width = _checkBoxSize;
            checkBoxLocation.Height = _checkBoxSize;

            e.CellStyle.BackColor = _disabledCheckBoxBackColor;
            e.Paint(e.CellBounds, DataGridViewPaintParts.Background);

            if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported)
            {
                if (cell is DataGridViewCheckBoxCell)
                {
                    System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer =
                        new System.Windows.Forms.VisualStyles.VisualStyleRenderer(
                        System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.UncheckedDisabled);
                    renderer.DrawBackground(e.Graphics, checkBoxLocation);
                }
            }
            else
            {
                ControlPaint.DrawCheckBox(e.Graphics, checkBoxLocation, ButtonState.Inactive);
            }

            e.Paint(e.CellBounds, DataGridViewPaintParts.Border); //Otherwise the border disappear, as we drawed the background ourself.
            return true;
        }

        /// <summary>
        /// Row index -1 is the header, so only data cells of the cursor column are painted here.
        /// </summary>
        private void ui_legendGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if ((e.RowIndex != -1) && e.ColumnIndex == _dataCursorColumnIndex)
            {
                e.Handled = PaintDisabledCheckBox(e.ColumnIndex, e.RowIndex, e);
            }
        }

        private bool IsValidRow(int rowIndex)
        {
            return rowIndex >= 0;
        }

        /// <summary>
        /// A click on the show/hide column toggles the clicked row. A click on the cursor column
        /// toggles the cursors of the selected rows; with full-row selection the clicked row is
        /// normally among them.
        /// </summary>
        private void legendGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (!IsValidRow(e.RowIndex))
            {
                return;
            }
            if (e.ColumnIndex == _showHideColumnIndex)
            {
                ToggleCheckbox(e.RowIndex);
            }
            else if (e.ColumnIndex == _dataCursorColumnIndex)
            {
                HandleDataCursorToggle();
            }
        }

        /// <summary>
        /// A double click on any column except the cursor column toggles visibility, so
        /// double-clicking a name hides or shows that signal.
        /// </summary>
        private void legendGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (!IsValidRow(e.RowIndex))
            {
                return;
            }
            if (e.ColumnIndex != _dataCursorColumnIndex)
            {
                ToggleCheckbox(e.RowIndex);
            }
            else if (e.ColumnIndex == _dataCursorColumnIndex)
            {
                HandleDataCursorToggle();
            }
        }

        /// <summary>
        /// A right click selects only the row under the pointer, so the context menu then acts on
        /// that row. A right click outside any row leaves nothing selected.
        /// </summary>
        private void ui_legendGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ui_legendGridView.ClearSelection();
                if (IsValidRow(e.RowIndex))
                {
                    ui_legendGridView.Rows[e.RowIndex].Selected = true;
                }
            }
        }

        /// <summary>
        /// Any mouse press in the grid first clears the selection and the plot's sub-focus.
        /// </summary>
        private void ui_legendGridView_MouseDown(object sender, MouseEventArgs e)
        {
            ui_legendGridView.ClearSelection();
            ui_graphViewPlotComponent.ClearSubFocus();
        }

        /// <summary>
        /// Disabling a cursor cell also unchecks it, so a hidden signal never shows a checked
        /// cursor box.
        /// </summary>
        private void SetDataCursorCellEnabled(int row, bool enabled)
        {
            var cell = ui_legendGridView.Rows[row].Cells[_dataCursorColumnName];

            if (enabled)
            {
                cell.ReadOnly = false;
            }
            else
            {
                cell.Value = false;
                cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Convert.ToBoolean returns false for null, so an empty cell toggles to true. The steps
        /// run in order: set the cell, update the signal and plot, enable or grey out the cursor
        /// cell, commit the edit, and repaint the cursor cell so its new read-only state is drawn.
        /// </summary>
        private void ToggleCheckbox(int rowIndex)
        {
            var cell = ui_legendGridView.Rows[rowIndex].Cells[0] as DataGridViewCheckBoxCell;
            bool updatedValue = !Convert.ToBoolean(cell?.Value);
            cell.Value = updatedValue;
            LegendCheckboxValueChanged(ui_legendGridView.Rows[rowIndex], updatedValue);
            SetDataCursorCellEnabled(rowIndex, updatedValue);
            ui_legendGridView.EndEdit();
            InvalidateDataCursorCell(rowIndex);
        }

        /// <summary>
        /// For each selected row, the graph component toggles that signal's cursor in the current
        /// view and returns it, and the cursor cell takes the cursor's new visibility.
        /// </summary>
        private void HandleDataCursorToggle()
        {
            if (ui_legendGridView.SelectedRows.Count == 0)
            {
                return;
            }

            foreach (DataGridViewRow row in ui_legendGridView.SelectedRows)
            {
                int index = row.Index;
                var cursor = _graphComponent.ShowHideDatacursor(row, _currentViewState);
                ui_legendGridView[_dataCursorColumnIndex, index].Value = cursor.Visible;
                ui_legendGridView.EndEdit();
                InvalidateDataCursorCell(index);
            }
        }

        private void InvalidateDataCursorCell(int rowIndex)
        {
            ui_legendGridView.InvalidateCell(ui_legendGridView[_dataCursorColumnName, rowIndex]);
        }

        private void ui_ConfigureSignals_Click(object sender, EventArgs e)
        {
            OpenSignalConfigurationView();
        }

        /// <summary>
        /// A click on the toolbar takes focus away from any selected part of the plot.
        /// </summary>
        private void ui_toolStrip_Click(object sender, EventArgs e)
        {
            ui_graphViewPlotComponent.ClearSubFocus();
            ui_toolStrip.Focus();
        }

        /// <summary>
        /// PageSettings.Bounds is measured in hundredths of an inch, so a landscape letter page
        /// sizes the preview at 1100x850 pixels.
        /// </summary>
        private void ui_printGraphButton_Click(object sender, EventArgs e)
        {
            CopyGraphToBitmap();

            PrintDocument.DefaultPageSettings.Landscape = true;
            PrintPreviewDialog.ClientSize = PrintDocument.DefaultPageSettings.Bounds.Size;
            PrintPreviewDialog.StartPosition = FormStartPosition.CenterParent;
            PrintPreviewDialog.ShowDialog();
        }

        /// <summary>
        /// The snapshot is taken before the file dialog opens, so the saved image shows the graph
        /// as it was at the click.
        /// </summary>
        private void ui_saveGraphAsPNG_Click(object sender, EventArgs e)
        {
            CopyGraphToBitmap();
            string projectFormTitle = ProjectFormTitle().Split('\\', '/').Last().Replace(".cantrace", "");

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "png";
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = "Images (*.png)|*.png";
            saveFileDialog.FileName = projectFormTitle + "_graph";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                _graphMemoryImage.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>
        /// The confirmation appears only if the clipboard then reports that it holds an image.
        /// </summary>
        private void ui_copyGraphAsImage_Click(object sender, EventArgs e)
        {
            CopyGraphToBitmap();
            Clipboard.SetImage(_graphMemoryImage);

            if (Clipboard.ContainsImage())
            {
                ModernMessageBox.Show("Graph copied as image", "Copy successful", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Prints with the current printer settings and closes the preview; a failure is shown in a
        /// message box and the preview stays open.
        /// </summary>
        private void ui_printPreviewPrintMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                PrintDocument.Print();
                PrintPreviewDialog.Close();
            }
            catch (Exception exception)
            {
                ModernMessageBox.Show(
                    "Error: " + exception.Message,
                    "Error occured while printing",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void ui_printPreviewPrinterSettingsMenuItem_Click(object sender, EventArgs e)
        {
            if (PrinterSettingsDialog.ShowDialog() == DialogResult.OK)
            {
                PrintDocument.PrinterSettings = PrinterSettingsDialog.PrinterSettings;
                PrintPreviewDialog.Document = PrintDocument;
            }
        }

        private void ui_showHideDatacursor_Click(object sender, EventArgs e)
        {
            HandleDataCursorToggle();
        }

        /// <summary>
        /// The menu position is cast to the cursor style, so the submenu order XY, X, Y, Period,
        /// Peak-Peak, Frequency, Inverse-delta-Y must match PlotDataCursorMultipleStyle. For
        /// example, Period is position 3. The Popup handler relies on the same mapping in the other
        /// direction.
        /// </summary>
        private void ui_menuItemCursorStyleSubitem_Click(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            foreach (DataGridViewRow row in ui_legendGridView.SelectedRows)
            {
                foreach (PlotDataCursorChannel cursor in ui_graphViewPlotComponent.DataCursors)
                {
                    if (string.Format("{0}.{1}", row.Tag, _currentViewState) == cursor.Name)
                    {
                        cursor.Style = (PlotDataCursorMultipleStyle)item.Index;
                    }
                }
            }
        }

        /// <summary>
        /// After all cursors change in the graph, the legend checkboxes are updated to match.
        /// </summary>
        private void ui_showHideAllDatacursors_Click(object sender, EventArgs e)
        {
            _graphComponent.ShowHideAllDatacursors(_currentViewState);
            UpdateLegendDataCursorValue();
        }

        private void ui_resetAllDatacursors_Click(object sender, EventArgs e)
        {
            _graphComponent.ResetAllDatacursors(_currentViewState);
            UpdateLegendDataCursorValue();
        }

        /// <summary>
        /// Positions are 0 show/hide cursor, 1 cursor style, 2 separator, 3 configure, 4 show/hide
        /// all, 5 reset all. Opened from the plot, only the first two remain and the first reads
        /// "Hide". Opened from the legend with a selection, all items show. With no selection, only
        /// the configure and all-cursor items show. Multi view always hides the style submenu.
        /// </summary>
        private void ui_legendContextMenuStrip_Popup(object sender, EventArgs e)
        {
            var contextMenu = sender as ContextMenu;

            //Unchecks the menu items under Cursor style.
            foreach (MenuItem item in contextMenu.MenuItems[1].MenuItems)
            {
                item.Checked = false;
            }

            if (ui_legendGridView.SelectedRows.Count != 0)
            {
                contextMenu.MenuItems[0].Visible = true;
                contextMenu.MenuItems[1].Visible = true;

                if (contextMenu.SourceControl == ui_graphViewPlotComponent)
                {
                    contextMenu.MenuItems[0].Text = "Hide";
                    contextMenu.MenuItems[2].Visible = false;
                    contextMenu.MenuItems[3].Visible = false;
                    contextMenu.MenuItems[4].Visible = false;
                    contextMenu.MenuItems[5].Visible = false;
                }
                else
                {
                    contextMenu.MenuItems[0].Text = "Show/Hide cursor";
                    contextMenu.MenuItems[2].Visible = true;
                    contextMenu.MenuItems[3].Visible = true;
                    contextMenu.MenuItems[4].Visible = true;
                    contextMenu.MenuItems[5].Visible = true;
                }

                foreach (DataGridViewRow item in ui_legendGridView.SelectedRows)
                {
                    foreach (PlotDataCursorChannel cursor in ui_graphViewPlotComponent.DataCursors)
                    {
                        if (cursor.Name == string.Format("{0}.{1}", item.Tag, _currentViewState))
                        {
                            int subitem = (int)cursor.Style;

                            contextMenu.MenuItems[1].MenuItems[subitem].Checked = true;
                            // The show/hide item is enabled only while the cursor's channel is
                            // visible.
                            contextMenu.MenuItems[0].Enabled = cursor.Channel.Visible;
                        }
                    }
                }
            }
            else
            {
                contextMenu.MenuItems[0].Visible = false;
                contextMenu.MenuItems[1].Visible = false;
                contextMenu.MenuItems[2].Visible = false;
                contextMenu.MenuItems[3].Visible = true;
                contextMenu.MenuItems[4].Visible = true;
                contextMenu.MenuItems[5].Visible = true;
            }

            if (_currentViewState == ViewState.Multi)
            {
                contextMenu.MenuItems[1].Visible = false;
            }
        }

        /// <summary>
        /// Appends one signal entry and two cursor entries per signal, the single-view cursor first
        /// and then the multi-view one. The multi-view entry stores only name, view and visibility.
        /// Axis ranges are synced first so that the saved range matches the screen.
        /// </summary>
        public void GetControlConfigurationToSave(ref ConfXMLFileDef.cantrace_config XMLConfigurations)
        {
            SynchronizeYAxes();

            XMLConfigurations._graphTabConfig.VIEWSTATE = (int)_currentViewState;
            XMLConfigurations._graphTabConfig.COLLAPSEDSTATE = ui_plotSplitContainer.Panel2Collapsed;
            // This is the width last set by moving the splitter or by SetLegendWidth.
            XMLConfigurations._graphTabConfig.LEGENDWIDTH = _panel2Width;
            XMLConfigurations._graphTabConfig.LEGENDNAMECOLUMNWIDTH = ui_legendGridView.Columns["ui_legendColumnSignalName"].Width;
            XMLConfigurations._graphTabConfig.TARGET_MULTIVIEW_SCROLLSIZE = _targetMultiViewScrollSize;

            foreach (DBCSignal signal in _configuredSignalList)
            {
                ConfiguredSignalXml newGraphSignal = new ConfiguredSignalXml();
                ConfiguredDatacursorXml newDatacursorXml = new ConfiguredDatacursorXml();
                ConfiguredDatacursorXml newDatacursorMultiViewXml = new ConfiguredDatacursorXml();
                PlotDataCursorChannel singleViewChannel = (PlotDataCursorChannel)ui_graphViewPlotComponent.DataCursors[string.Format("{0}.{1}", signal.SignalUniqueIdentifier, ViewState.Single)];
                PlotDataCursorChannel multiViewChannel = (PlotDataCursorChannel)ui_graphViewPlotComponent.DataCursors[string.Format("{0}.{1}", signal.SignalUniqueIdentifier, ViewState.Multi)];

                newGraphSignal.SignalName = signal.SignalName;
                newGraphSignal.SignalFullName = signal.SignalFullName;
                newGraphSignal.SignalShortName = signal.SignalShortName;
                newGraphSignal.MessageName = signal.MessageName;
                newGraphSignal.DatabaseName = signal.DatabaseName;
                newGraphSignal.DatabaseAssignedChannel = signal.SoftwareChannel;
                newGraphSignal.MessageCanIdentifier = signal.MessageCanIdentifier;
                newGraphSignal.SignalColorA = signal.SignalColor.A;
                newGraphSignal.SignalColorB = signal.SignalColor.B;
                newGraphSignal.SignalColorG = signal.SignalColor.G;
                newGraphSignal.SignalColorR = signal.SignalColor.R;
                newGraphSignal.VisibleInSingleGraphView = signal.VisibleInSingleGraphView;
                newGraphSignal.VisibleInMultipleGraphView = signal.VisibleInMultiGraphView;
                newGraphSignal.YAxisMinimumValue = signal.YAxisMinimumValue;
                newGraphSignal.YAxisMaximumValue = signal.YAxisMaximumValue;
                newGraphSignal.YAxisEnabledSingleGraphView = signal.YAxisEnabledSingleGraphView;
                newGraphSignal.YAxisDragZoomEnabled = signal.YAxisDragZoomEnabled;
                newGraphSignal.SinglePlotStyle = signal.SinglePlotStyle;
                newGraphSignal.MultiPlotStyle = signal.MultiPlotStyle;

                newDatacursorXml.DatacursorName = singleViewChannel.Name;
                newDatacursorXml.DatacursorViewstate = nameof(ViewState.Single);
                newDatacursorXml.DatacursorSingleViewPosition1 = singleViewChannel.Pointer1.Position;

                // Only style values 3 and above store the second pointer; for lower styles it
                // keeps the default of a new ConfiguredDatacursorXml.
                if ((int)singleViewChannel.Style >= 3)
                {
                    newDatacursorXml.DatacursorSingleViewPosition2 = singleViewChannel.Pointer2.Position;
                }

                newDatacursorXml.DatacursorSingleViewStyle = (int)singleViewChannel.Style;
                newDatacursorXml.DatacursorVisible = _graphComponent.DatacursorVisible(signal, ViewState.Single);

                newDatacursorMultiViewXml.DatacursorName = multiViewChannel.Name;
                newDatacursorMultiViewXml.DatacursorViewstate = nameof(ViewState.Multi);
                newDatacursorMultiViewXml.DatacursorVisible = _graphComponent.DatacursorVisible(signal, ViewState.Multi);


                XMLConfigurations._graphTabConfig.GraphSignalsInUseList.Add(newGraphSignal);
                XMLConfigurations._graphTabConfig.GraphDatacursorList.Add(newDatacursorXml);
                XMLConfigurations._graphTabConfig.GraphDatacursorList.Add(newDatacursorMultiViewXml);
            }
        }

        /// <summary>
        /// Resets the control, restores the view, legend layout and stored target, rebuilds each
        /// signal from the loaded databases by CAN id, channel and database name, creates the
        /// components, and then applies saved cursors by name. The order matters: cursors can only
        /// be found after InitializeSignalGraphComponents has created them.
        /// </summary>
        public void SetLoadedConfigurationToControl(ref ConfXMLFileDef.cantrace_config XMLConfigurations)
        {
            ClearData();
            SetViewSate((ViewState)XMLConfigurations._graphTabConfig.VIEWSTATE);
            ui_plotSplitContainer.Panel2Collapsed = XMLConfigurations._graphTabConfig.COLLAPSEDSTATE;
            SetLegendWidth(XMLConfigurations._graphTabConfig.LEGENDWIDTH);
            ui_legendGridView.Columns["ui_legendColumnSignalName"].Width = (XMLConfigurations._graphTabConfig.LEGENDNAMECOLUMNWIDTH);
            _targetMultiViewScrollSize = XMLConfigurations._graphTabConfig.TARGET_MULTIVIEW_SCROLLSIZE;

            foreach (ConfiguredSignalXml loadedSignalConfiguration in XMLConfigurations._graphTabConfig.GraphSignalsInUseList)
            {
                CCanMessageObject message = DataBasesManager.Instance.GetMessageFromMessageList(Convert.ToUInt32(loadedSignalConfiguration.MessageCanIdentifier), Convert.ToInt32(loadedSignalConfiguration.DatabaseAssignedChannel), loadedSignalConfiguration.DatabaseName);
                CSignalObject cSignalObect = DataBasesManager.Instance.GetSignal(loadedSignalConfiguration.DatabaseName,
                    message.STRMESSAGE,
                    Convert.ToUInt32(loadedSignalConfiguration.MessageCanIdentifier),
                    Convert.ToInt32(loadedSignalConfiguration.DatabaseAssignedChannel),
                    loadedSignalConfiguration.SignalName);
                DBCSignal newDBCSignalObject = new DBCSignal(loadedSignalConfiguration.DatabaseName,
                        Convert.ToInt32(loadedSignalConfiguration.DatabaseAssignedChannel),
                        message,
                        cSignalObect);

                newDBCSignalObject.SignalShortName = loadedSignalConfiguration.SignalShortName;
                newDBCSignalObject.SignalColor = Color.FromArgb((int)loadedSignalConfiguration.SignalColorA,
                    (int)loadedSignalConfiguration.SignalColorR,
                    (int)loadedSignalConfiguration.SignalColorG,
                    (int)loadedSignalConfiguration.SignalColorB);
                newDBCSignalObject.VisibleInSingleGraphView = loadedSignalConfiguration.VisibleInSingleGraphView;
                newDBCSignalObject.VisibleInMultiGraphView = loadedSignalConfiguration.VisibleInMultipleGraphView;
                // Equal saved minimum and maximum, for example both 0, are treated as no saved
                // range, and the signal's database limits are used.
                newDBCSignalObject.YAxisMinimumValue = loadedSignalConfiguration.YAxisMinimumValue != loadedSignalConfiguration.YAxisMaximumValue ? loadedSignalConfiguration.YAxisMinimumValue : newDBCSignalObject.dMinimum;
                newDBCSignalObject.YAxisMaximumValue = loadedSignalConfiguration.YAxisMinimumValue != loadedSignalConfiguration.YAxisMaximumValue ? loadedSignalConfiguration.YAxisMaximumValue : newDBCSignalObject.dMaximum;
                newDBCSignalObject.YAxisEnabledSingleGraphView = loadedSignalConfiguration.YAxisEnabledSingleGraphView;
                newDBCSignalObject.YAxisDragZoomEnabled = loadedSignalConfiguration.YAxisDragZoomEnabled;
                newDBCSignalObject.SinglePlotStyle = loadedSignalConfiguration.SinglePlotStyle;
                newDBCSignalObject.MultiPlotStyle = loadedSignalConfiguration.MultiPlotStyle;
                _configuredSignalList.Add(newDBCSignalObject);
            }

            InitializeSignalGraphComponents();

            foreach (ConfiguredDatacursorXml loadedCursorConfiguration in XMLConfigurations._graphTabConfig.GraphDatacursorList)
            {
                foreach (PlotDataCursorChannel cursor in ui_graphViewPlotComponent.DataCursors)
                {
                    if (cursor.Name == loadedCursorConfiguration.DatacursorName)
                    {
                        // Single-view cursors get back their style and both pointer positions;
                        // multi-view cursors get back visibility only, as that is all that was
                        // saved.
                        if (loadedCursorConfiguration.DatacursorViewstate == nameof(ViewState.Single))
                        {
                            cursor.Style = (PlotDataCursorMultipleStyle)loadedCursorConfiguration.DatacursorSingleViewStyle;
                            cursor.Pointer1.Position = loadedCursorConfiguration.DatacursorSingleViewPosition1;
                            cursor.Pointer2.Position = loadedCursorConfiguration.DatacursorSingleViewPosition2;
                            cursor.Visible = loadedCursorConfiguration.DatacursorVisible;

                            if (cursor.Visible)
                            {
                                _graphComponent.AddDataCursorToVisibleList(cursor, ViewState.Single);
                            }
                        }
                        else
                        {
                            cursor.Visible = loadedCursorConfiguration.DatacursorVisible;

                            if (cursor.Visible)
                            {
                                _graphComponent.AddDataCursorToVisibleList(cursor, ViewState.Multi);
                            }
                        }
                    }
                }
            }

            UpdateUi();
            PopulateLegendListView();

            // Loading always selects the first legend row, if any rows exist.
            _signalConfigurationView.SelectedItemInLegend = 0;

            if (ui_legendGridView.Rows.Count > 0)
            {
                ui_legendGridView.Rows[_signalConfigurationView.SelectedItemInLegend].Selected = true;
            }
        }

        /// <summary>
        /// Skips at once when no signal is configured. For each CAN id and channel, the configured
        /// signals of that message are found once and cached; later frames of the same message need
        /// only one lookup. A non-error frame is buffered for export only if it carries at least
        /// one configured signal.
        /// </summary>
        public void SendCANFrame(CanMessageData CanMessage)
        {
            if (_configuredSignalList.Count == 0)
            {
                return;
            }

            List<ExtendedSignalObject> extendedSignalObjects;
            if (!_databaseSignalCache.TryGetValue(CanMessage.CanId_32bit.ToString() + CanMessage.SoftwareChannel.ToString(), out extendedSignalObjects))
            {
                var message = DataBasesManager.Instance.GetMessageFromMessageList(CanMessage.CanId_32bit, CanMessage.SoftwareChannel);
                // The keys of configured signals carry the channel of their database, -1 for one
                // on all channels, so the frame's key is built with that channel too.
                Database database = DataBasesManager.Instance.GetDatabase(CanMessage.CanId_32bit, CanMessage.SoftwareChannel);

                extendedSignalObjects = new List<ExtendedSignalObject>();

                for (int i = 0; i < message.getSignalCount(); i++)
                {
                    ExtendedSignalObject extendedSignalObject = new ExtendedSignalObject();
                    extendedSignalObject.SignalObject = DataBasesManager.Instance.GetSignal(CanMessage.CanId_32bit, CanMessage.SoftwareChannel, i);
                    extendedSignalObject.SignalUniqueIdentifier = DBCSignal.GetUniqueKey(database.SoftwareChannel, database.DatabaseName, message.STRMESSAGE, extendedSignalObject.SignalObject.SignalName, extendedSignalObject.SignalObject.isMultiplexed, extendedSignalObject.SignalObject.MultiplexorValue);

                    foreach (DBCSignal signalConfiguration in _configuredSignalList)
                    {
                        if (extendedSignalObject.SignalUniqueIdentifier == signalConfiguration.SignalUniqueIdentifier)
                        {
                            extendedSignalObjects.Add(extendedSignalObject);
                        }
                    }
                }

                _databaseSignalCache.Add(CanMessage.CanId_32bit.ToString() + CanMessage.SoftwareChannel.ToString(), extendedSignalObjects);
            }

            if (extendedSignalObjects.Count > 0)
            {
                if (CanMessage.isErrorFrame == false)
                {
                    AddLineToBuffer(new CanMessageData(CanMessage));
                }

            }

            // Each matched signal is plotted only if it passes its multiplexor check, has a graph
            // component and is newer than its last plotted time. Its legend values are refreshed
            // in the signal object even when the point itself is not added.
            foreach (ExtendedSignalObject assignedSignal in extendedSignalObjects)
            {
                if (CheckMultiplexedSignal(assignedSignal, CanMessage))
                {
                    double signalYValue = GetSignalYValue(assignedSignal, CanMessage);

                    if (_graphComponent.GetSignalComponentUniqueIdentifiers().Contains(assignedSignal.SignalUniqueIdentifier))
                    {
                        if (!_previousTimeStamp.ContainsKey(assignedSignal.SignalUniqueIdentifier))
                        {
                            _previousTimeStamp[assignedSignal.SignalUniqueIdentifier] = -1.0;
                        }

                        if (_previousTimeStamp[assignedSignal.SignalUniqueIdentifier] < CanMessage.Time)
                        {
                            _graphComponent.AddSignalValue(assignedSignal.SignalUniqueIdentifier, CanMessage.Time, signalYValue);
                            _previousTimeStamp[assignedSignal.SignalUniqueIdentifier] = CanMessage.Time;
                        }

                        UpdateGridView(assignedSignal.SignalUniqueIdentifier);
                    }
                }
            }
        }

        /// <summary>
        /// Signals without multiplexing always pass. Otherwise the multiplexor is decoded from the
        /// same frame; for example, if it decodes to 2, only signals with MultiplexorValue 2 are
        /// plotted.
        /// </summary>
        private bool CheckMultiplexedSignal(ExtendedSignalObject signal, CanMessageData CanMessage)
        {
            if (!signal.SignalObject.isMultiplexed)
            {
                return true;
            }

            uint muxValue = Convert.ToUInt32(_dataPresenter.GetDataPresentated(signal.SignalObject.MultiplexorSignal, CanMessage.CanData, CultureInfo.InvariantCulture));
            return signal.SignalObject.MultiplexorValue == muxValue;
        }

        /// <summary>
        /// Decoding and converting both use the invariant culture, so a value such as "1.5" is read
        /// the same way whatever the system locale.
        /// </summary>
        private double GetSignalYValue(ExtendedSignalObject signal, CanMessageData CanMessage)
        {
            return Convert.ToDouble(_dataPresenter.GetDataPresentated(signal.SignalObject, CanMessage.CanData, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// With an empty legend, both tracking buttons are disabled. Otherwise they follow the
        /// graph's tracking state, and each signal's current, minimum and maximum values are
        /// written into its row. A cell is written only when its text differs, to avoid needless
        /// repaints. For a signal hidden in the current view, the value cell is blanked and min and
        /// max keep their last text.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (ui_legendGridView.RowCount == 0)
            {
                ui_trackingResumeButton.Enabled = false;
                ui_trackingPauseButton.Enabled = false;
                return;
            }

            bool isTracking = _graphComponent.GetTracking();

            ui_trackingResumeButton.Enabled = !isTracking;
            ui_trackingPauseButton.Enabled = isTracking;

            foreach (DBCSignal signal in _configuredSignalList)
            {
                foreach (DataGridViewRow row in ui_legendGridView.Rows)
                {
                    if (!(row.Tag?.ToString() != signal.SignalUniqueIdentifier))
                    {
                        bool isVisible = _currentViewState == ViewState.Single
                            ? signal.VisibleInSingleGraphView
                            : signal.VisibleInMultiGraphView;

                        string minValue = signal.CurrentMinimumValue?.ToString() ?? string.Empty;
                        string maxValue = signal.CurrentMaximumValue?.ToString() ?? string.Empty;
                        string currentValue = signal.CurrentValue?.ToString() ?? string.Empty;

                        if (isVisible)
                        {
                            if (row.Cells[_minColumnIndex].Value.ToString() != minValue)
                            {
                                row.Cells[_minColumnIndex].Value = minValue;
                            }

                            if (row.Cells[_maxColumnIndex].Value.ToString() != maxValue)
                            {
                                row.Cells[_maxColumnIndex].Value = maxValue;
                            }
                        }

                        string valueToDisplay = isVisible ? currentValue : string.Empty;

                        if (row.Cells[_valueColumnIndex].Value.ToString() != valueToDisplay)
                        {
                            row.Cells[_valueColumnIndex].Value = valueToDisplay;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stores only the latest, minimum and maximum values in the signal object; Timer_Tick
        /// writes them into the grid, so legend updates run at the timer rate, not for every frame.
        /// </summary>
        public void UpdateGridView(string signalUniqueIdentifier)
        {
            foreach (DBCSignal signal in _configuredSignalList)
            {
                if (signal.SignalUniqueIdentifier == signalUniqueIdentifier)
                {
                    signal.CurrentValue = _graphComponent.GetLastValue(signal.SignalUniqueIdentifier);
                    signal.CurrentMinimumValue = _graphComponent.GetMinValue(signal.SignalUniqueIdentifier);
                    signal.CurrentMaximumValue = _graphComponent.GetMaxValue(signal.SignalUniqueIdentifier);
                    break;
                }
            }
        }

        /// <summary>
        /// Bus statistics are not shown by the graph.
        /// </summary>
        public void SendCANBusStatistic(CanBusStatisticInfo CANBusStatisticInfo)
        {

        }

        /// <summary>
        /// Going on bus clears plotted data, the x-axis, the frame buffer and the timestamps,
        /// resumes tracking and starts the legend timer. Going off bus disables both tracking
        /// buttons and stops the timer. The resume button is disabled either way.
        /// </summary>
        public void SetCtrlOnOffBusState(bool isOnBus)
        {
            // The legend shows what arrived since the timer's last tick before the timer stops.
            if (!isOnBus)
                Timer_Tick(this, EventArgs.Empty);
            ui_trackingResumeButton.Enabled = false;
            if (isOnBus == true)
            {
                _graphComponent.ClearData();
                _graphComponent.ResetXAxis();
                ClearBuffer();
                ResetTimeStamp();

                foreach (PlotChannelTrace channel in ui_graphViewPlotComponent.Channels)
                {
                    channel.Clear();
                }

                ui_trackingPauseButton.Enabled = true;
                _graphComponent.ResumeTracking();
                _timer.Start();
            }
            else
            {
                ui_trackingPauseButton.Enabled = false;
                _timer.Stop();
            }
        }

        /// <summary>
        /// Changes only the graph's tracking; the next timer tick brings the pause and resume
        /// buttons in line.
        /// </summary>
        public void SetPause(bool isPaused)
        {
            if (isPaused == true)
            {
                _graphComponent.PauseTracking();
            }
            else
            {
                _graphComponent.ResumeTracking();
            }
        }

        /// <summary>
        /// True whenever a list object exists, including an empty one.
        /// </summary>
        public bool IsContainingDBCSignalList()
        {
            return _configuredSignalList != null ? true : false;
        }

        /// <summary>
        /// Keeps the caller's list object itself and only runs UpdateUi; graph components and
        /// legend rows are not rebuilt here.
        /// </summary>
        public void SetDBCSignalList(List<DBCSignal> signalList)
        {
            _configuredSignalList = signalList;
            UpdateUi();
        }

        /// <summary>
        /// Returns the live list, unlike GetSignalList, which builds new signal objects for the
        /// dialog.
        /// </summary>
        public List<DBCSignal> GetDBCSignalList()
        {
            return _configuredSignalList;
        }

        public void SetMenuItemVisible(bool value)
        {
            _graphMenu.Visible = value;
        }

        public string getName()
        {
            return _controlName;
        }

        /// <summary>
        /// The graph adds no status bar text.
        /// </summary>
        public string GetStatusBarInfo()
        {
            return string.Empty;
        }

        public void RefreshControlData()
        {

        }

        public void SetControlListHandle(ControlListDelegate getControlList)
        {

        }

        public void SetNumberBase(int value)
        {
        }

        public void KillAllSendingThreads()
        {

        }

        public void SetCounter(StatisticCounter _statisticCounter)
        {

        }

        public void SetFDFormatindicator(bool[] setFDf)
        {

        }
    }
}
