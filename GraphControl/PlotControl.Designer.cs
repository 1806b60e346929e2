namespace GraphControl
{
    partial class PlotControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlotControl));
            this.ui_plotContextMenuStrip = new System.Windows.Forms.ContextMenu();
            this.ui_toolStrip = new ModernTabToolStrip();
            this.ui_settingsButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ui_singleViewButton = new System.Windows.Forms.ToolStripButton();
            this.ui_multiViewButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.ui_targetVisibleSignalsMultiViewButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ui_trackingResumeButton = new System.Windows.Forms.ToolStripButton();
            this.ui_trackingPauseButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ui_clearDataButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ui_datacursorsButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.ui_panelCollapsedExpandedButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.ui_printGraphButton = new System.Windows.Forms.ToolStripButton();
            this.ui_saveGraphAsPNG = new System.Windows.Forms.ToolStripButton();
            this.ui_copyGraphAsImage = new System.Windows.Forms.ToolStripButton();
            this.ui_exportGraphDataButton = new System.Windows.Forms.ToolStripButton();
            this.ui_plotSplitContainer = new ModernSplitContainer();
            this.ui_MultiViewScrollBar = new System.Windows.Forms.VScrollBar();
            this.ui_graphViewPlotComponent = new Iocomp.Instrumentation.Plotting.Plot();
            this.ui_legendGridView = new ModernDataGridView();
            this.ui_legendColumnShowHideSignal = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ui_legendColumnSignalColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_legendColumnSignalName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_legendColumnDataCursor = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ui_legendColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_legendColumnMin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_legendColumnMax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PrintDocument = new System.Drawing.Printing.PrintDocument();
            this.PrinterSettingsDialog = new System.Windows.Forms.PrintDialog();
            this.PrintPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            this.ui_showHideDatacursor = new System.Windows.Forms.MenuItem();
            this.ui_datacursorStyle = new System.Windows.Forms.MenuItem();
            this.ui_menuItemCursorStyleXY = new System.Windows.Forms.MenuItem();
            this.ui_menuItemCursorStyleX = new System.Windows.Forms.MenuItem();
            this.ui_menuItemCursorStyleY = new System.Windows.Forms.MenuItem();
            this.ui_menuItemCursorStylePeriod = new System.Windows.Forms.MenuItem();
            this.ui_menuItemCursorStylePeak = new System.Windows.Forms.MenuItem();
            this.ui_menuItemCursorStyleFrequency = new System.Windows.Forms.MenuItem();
            this.ui_menuItemCursorStyleInverseDeltaY = new System.Windows.Forms.MenuItem();
            this.ui_legendContextMenuSeparator1 = new System.Windows.Forms.MenuItem();
            this.ui_hideAllDatacursors = new System.Windows.Forms.MenuItem();
            this.ui_resetAllDatacursors = new System.Windows.Forms.MenuItem();
            this.ui_legendContextMenuStrip = new System.Windows.Forms.ContextMenu();
            this.ui_ConfigureSignals = new System.Windows.Forms.MenuItem();
            this._generateLogBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.modernToolbarDivider1 = new ModernToolbarDivider();
            this.ui_toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ui_plotSplitContainer)).BeginInit();
            this.ui_plotSplitContainer.Panel1.SuspendLayout();
            this.ui_plotSplitContainer.Panel2.SuspendLayout();
            this.ui_plotSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ui_legendGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // ui_toolStrip
            // 
            this.ui_toolStrip.BackColor = System.Drawing.SystemColors.Window;
            this.ui_toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ui_toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.ui_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ui_settingsButton,
            this.toolStripSeparator1,
            this.ui_singleViewButton,
            this.ui_multiViewButton,
            this.toolStripSeparator8,
            this.ui_targetVisibleSignalsMultiViewButton,
            this.toolStripSeparator2,
            this.ui_trackingResumeButton,
            this.ui_trackingPauseButton,
            this.toolStripSeparator3,
            this.ui_clearDataButton,
            this.toolStripSeparator5,
            this.ui_datacursorsButton,
            this.toolStripSeparator7,
            this.ui_panelCollapsedExpandedButton,
            this.toolStripSeparator4,
            this.toolStripSeparator6,
            this.ui_printGraphButton,
            this.ui_saveGraphAsPNG,
            this.ui_copyGraphAsImage,
            this.ui_exportGraphDataButton});
            this.ui_toolStrip.Location = new System.Drawing.Point(0, 0);
            this.ui_toolStrip.Name = "ui_toolStrip";
            this.ui_toolStrip.Size = new System.Drawing.Size(803, 31);
            this.ui_toolStrip.TabIndex = 1;
            this.ui_toolStrip.Click += new System.EventHandler(this.ui_toolStrip_Click);
            // 
            // ui_settingsButton
            // 
            this.ui_settingsButton.ToolTipText = "Open configure signals form";
            this.ui_settingsButton.Name = "ui_settingsButton";
            this.ui_settingsButton.Click += new System.EventHandler(this.ui_settingsButton_Click);
            this.ui_settingsButton.Text = "\uE8B8";
            this.ui_settingsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_settingsButton.Font = MaterialIconFont.Create(16F);
            this.ui_settingsButton.Size = new System.Drawing.Size(30, 30);
            this.ui_settingsButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_settingsButton.AutoSize = false;
            this.ui_settingsButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // ui_singleViewButton
            // 
            this.ui_singleViewButton.ToolTipText = "Open single graph view";
            this.ui_singleViewButton.Name = "ui_singleViewButton";
            this.ui_singleViewButton.Click += new System.EventHandler(this.ui_singleViewButton_Click);
            this.ui_singleViewButton.Text = "\uE6E1";
            this.ui_singleViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_singleViewButton.Font = MaterialIconFont.Create(16F);
            this.ui_singleViewButton.Size = new System.Drawing.Size(30, 30);
            this.ui_singleViewButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_singleViewButton.AutoSize = false;
            this.ui_singleViewButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ui_multiViewButton
            // 
            this.ui_multiViewButton.ToolTipText = "Open multi graph view";
            this.ui_multiViewButton.Name = "ui_multiViewButton";
            this.ui_multiViewButton.Click += new System.EventHandler(this.ui_multiViewButton_Click);
            this.ui_multiViewButton.Text = "\uEB66";
            this.ui_multiViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_multiViewButton.Font = MaterialIconFont.Create(16F);
            this.ui_multiViewButton.Size = new System.Drawing.Size(30, 30);
            this.ui_multiViewButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_multiViewButton.AutoSize = false;
            this.ui_multiViewButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 31);
            // 
            // ui_targetVisibleSignalsMultiViewButton
            // 
            this.ui_targetVisibleSignalsMultiViewButton.ToolTipText = "Set target signal amount to show when scrolling";
            this.ui_targetVisibleSignalsMultiViewButton.Name = "ui_targetVisibleSignalsMultiViewButton";
            this.ui_targetVisibleSignalsMultiViewButton.Text = "\uF101";
            this.ui_targetVisibleSignalsMultiViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_targetVisibleSignalsMultiViewButton.Font = MaterialIconFont.Create(16F);
            this.ui_targetVisibleSignalsMultiViewButton.Size = new System.Drawing.Size(40, 30);
            this.ui_targetVisibleSignalsMultiViewButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_targetVisibleSignalsMultiViewButton.AutoSize = false;
            this.ui_targetVisibleSignalsMultiViewButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // ui_trackingResumeButton
            // 
            this.ui_trackingResumeButton.ToolTipText = "Continue tracking for all graphs";
            this.ui_trackingResumeButton.Name = "ui_trackingResumeButton";
            this.ui_trackingResumeButton.Enabled = false;
            this.ui_trackingResumeButton.Click += new System.EventHandler(this.ui_trackingResumeButton_Click);
            this.ui_trackingResumeButton.Text = "\uF7D0";
            this.ui_trackingResumeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_trackingResumeButton.Font = MaterialIconFont.Create(16F);
            this.ui_trackingResumeButton.Size = new System.Drawing.Size(30, 30);
            this.ui_trackingResumeButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_trackingResumeButton.AutoSize = false;
            this.ui_trackingResumeButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ui_trackingPauseButton
            // 
            this.ui_trackingPauseButton.ToolTipText = "Pause tracking for all graphs";
            this.ui_trackingPauseButton.Name = "ui_trackingPauseButton";
            this.ui_trackingPauseButton.Enabled = false;
            this.ui_trackingPauseButton.Click += new System.EventHandler(this.ui_trackingPauseButton_Click);
            this.ui_trackingPauseButton.Text = "\uE034";
            this.ui_trackingPauseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_trackingPauseButton.Font = MaterialIconFont.Create(16F);
            this.ui_trackingPauseButton.Size = new System.Drawing.Size(30, 30);
            this.ui_trackingPauseButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_trackingPauseButton.AutoSize = false;
            this.ui_trackingPauseButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // ui_clearDataButton
            // 
            this.ui_clearDataButton.ToolTipText = "Clear data from all graphs";
            this.ui_clearDataButton.Name = "ui_clearDataButton";
            this.ui_clearDataButton.Click += new System.EventHandler(this.ui_clearDataButton_Click);
            this.ui_clearDataButton.Text = "\uF518";
            this.ui_clearDataButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_clearDataButton.Font = MaterialIconFont.Create(16F);
            this.ui_clearDataButton.Size = new System.Drawing.Size(30, 30);
            this.ui_clearDataButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_clearDataButton.AutoSize = false;
            this.ui_clearDataButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 31);
            // 
            // ui_datacursorsButton
            // 
            this.ui_datacursorsButton.ToolTipText = "Show/Hide all cursors";
            this.ui_datacursorsButton.Name = "ui_datacursorsButton";
            this.ui_datacursorsButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ui_datacursorsButton.Click += new System.EventHandler(this.ui_showHideAllDatacursors_Click);
            this.ui_datacursorsButton.Text = "\uF70C";
            this.ui_datacursorsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_datacursorsButton.Font = MaterialIconFont.Create(16F);
            this.ui_datacursorsButton.Size = new System.Drawing.Size(30, 30);
            this.ui_datacursorsButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_datacursorsButton.AutoSize = false;
            this.ui_datacursorsButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 31);
            // 
            // ui_panelCollapsedExpandedButton
            // 
            this.ui_panelCollapsedExpandedButton.Name = "ui_panelCollapsedExpandedButton";
            this.ui_panelCollapsedExpandedButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ui_panelCollapsedExpandedButton.Enabled = false;
            this.ui_panelCollapsedExpandedButton.Click += new System.EventHandler(this.ui_panelCollapsedExpandedButton_Click);
            this.ui_panelCollapsedExpandedButton.EnabledChanged += new System.EventHandler(this.ui_panelCollapsedExpandedButton_EnabledChanged);
            this.ui_panelCollapsedExpandedButton.Text = "\uF705";
            this.ui_panelCollapsedExpandedButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_panelCollapsedExpandedButton.Font = MaterialIconFont.Create(16F);
            this.ui_panelCollapsedExpandedButton.Size = new System.Drawing.Size(30, 30);
            this.ui_panelCollapsedExpandedButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_panelCollapsedExpandedButton.AutoSize = false;
            this.ui_panelCollapsedExpandedButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 31);
            // 
            // ui_printGraphButton
            // 
            this.ui_printGraphButton.ToolTipText = "Print graph";
            this.ui_printGraphButton.Name = "ui_printGraphButton";
            this.ui_printGraphButton.Click += new System.EventHandler(this.ui_printGraphButton_Click);
            this.ui_printGraphButton.Text = "\uE8AD";
            this.ui_printGraphButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_printGraphButton.Font = MaterialIconFont.Create(16F);
            this.ui_printGraphButton.Size = new System.Drawing.Size(30, 30);
            this.ui_printGraphButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_printGraphButton.AutoSize = false;
            this.ui_printGraphButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ui_saveGraphAsPNG
            // 
            this.ui_saveGraphAsPNG.ToolTipText = "Save graph as image";
            this.ui_saveGraphAsPNG.Name = "ui_saveGraphAsPNG";
            this.ui_saveGraphAsPNG.Click += new System.EventHandler(this.ui_saveGraphAsPNG_Click);
            this.ui_saveGraphAsPNG.Text = "\uE3F4";
            this.ui_saveGraphAsPNG.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_saveGraphAsPNG.Font = MaterialIconFont.Create(16F);
            this.ui_saveGraphAsPNG.Size = new System.Drawing.Size(30, 30);
            this.ui_saveGraphAsPNG.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_saveGraphAsPNG.AutoSize = false;
            this.ui_saveGraphAsPNG.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ui_copyGraphAsImage
            // 
            this.ui_copyGraphAsImage.ToolTipText = "Copy graph as image";
            this.ui_copyGraphAsImage.Name = "ui_copyGraphAsImage";
            this.ui_copyGraphAsImage.Click += new System.EventHandler(this.ui_copyGraphAsImage_Click);
            this.ui_copyGraphAsImage.Text = "\uE3D3";
            this.ui_copyGraphAsImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_copyGraphAsImage.Font = MaterialIconFont.Create(16F);
            this.ui_copyGraphAsImage.Size = new System.Drawing.Size(30, 30);
            this.ui_copyGraphAsImage.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_copyGraphAsImage.AutoSize = false;
            this.ui_copyGraphAsImage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ui_exportGraphDataButton
            // 
            this.ui_exportGraphDataButton.ToolTipText = "Export graph data";
            this.ui_exportGraphDataButton.Name = "ui_exportGraphDataButton";
            this.ui_exportGraphDataButton.Click += new System.EventHandler(this.ui_exportGraphDataButton_Click);
            this.ui_exportGraphDataButton.Text = "\uF41F";
            this.ui_exportGraphDataButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ui_exportGraphDataButton.Font = MaterialIconFont.Create(16F);
            this.ui_exportGraphDataButton.Size = new System.Drawing.Size(30, 30);
            this.ui_exportGraphDataButton.ForeColor = GUILib.ModernColors.SoftBlack;
            this.ui_exportGraphDataButton.AutoSize = false;
            this.ui_exportGraphDataButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ui_plotSplitContainer
            // 
            this.ui_plotSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ui_plotSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.ui_plotSplitContainer.Location = new System.Drawing.Point(0, 37);
            this.ui_plotSplitContainer.Margin = new System.Windows.Forms.Padding(2);
            this.ui_plotSplitContainer.Name = "ui_plotSplitContainer";
            this.ui_plotSplitContainer.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.ui_plotSplitContainer.SplitterWidth = 5;
            this.ui_plotSplitContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.ui_plotSplitContainer.Panel1.Controls.Add(this.ui_MultiViewScrollBar);
            this.ui_plotSplitContainer.Panel1.Controls.Add(this.ui_graphViewPlotComponent);
            this.ui_plotSplitContainer.Panel1MinSize = 347;
            this.ui_plotSplitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.ui_plotSplitContainer.Panel2.AutoScroll = true;
            this.ui_plotSplitContainer.Panel2.Controls.Add(this.ui_legendGridView);
            this.ui_plotSplitContainer.Panel2MinSize = 51;
            this.ui_plotSplitContainer.Size = new System.Drawing.Size(803, 389);
            this.ui_plotSplitContainer.SplitterDistance = 347;
            this.ui_plotSplitContainer.TabIndex = 0;
            this.ui_plotSplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.ui_plotSplitContainer_SplitterMoved);
            // 
            // ui_MultiViewScrollBar
            // 
            this.ui_MultiViewScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.ui_MultiViewScrollBar.LargeChange = 5;
            this.ui_MultiViewScrollBar.Location = new System.Drawing.Point(330, 0);
            this.ui_MultiViewScrollBar.Maximum = 35;
            this.ui_MultiViewScrollBar.Name = "ui_MultiViewScrollBar";
            this.ui_MultiViewScrollBar.Size = new System.Drawing.Size(17, 389);
            this.ui_MultiViewScrollBar.TabIndex = 1;
            this.ui_MultiViewScrollBar.ValueChanged += new System.EventHandler(this.Ui_MultiViewScrollBar_ValueChanged);
            // 
            // ui_graphViewPlotComponent
            // 
            this.ui_graphViewPlotComponent.LoadingBegin();
            this.ui_graphViewPlotComponent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ui_graphViewPlotComponent.BackColor = System.Drawing.SystemColors.Window;
            this.ui_graphViewPlotComponent.Border.Margin = 0;
            this.ui_graphViewPlotComponent.Border.Style = Iocomp.Types.BorderStyleControl.None;
            this.ui_graphViewPlotComponent.ContextMenu = this.ui_plotContextMenuStrip;
            this.ui_graphViewPlotComponent.DefaultGridLineColor = System.Drawing.Color.Black;
            this.ui_graphViewPlotComponent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ui_graphViewPlotComponent.ForeColor = System.Drawing.Color.Black;
            this.ui_graphViewPlotComponent.Location = new System.Drawing.Point(0, 0);
            this.ui_graphViewPlotComponent.Margin = new System.Windows.Forms.Padding(0);
            this.ui_graphViewPlotComponent.Name = "ui_graphViewPlotComponent";
            this.ui_graphViewPlotComponent.Size = new System.Drawing.Size(347, 389);
            this.ui_graphViewPlotComponent.TabIndex = 0;
            this.ui_graphViewPlotComponent.UpdateFrameRate = 20D;
            this.ui_graphViewPlotComponent.LoadingEnd();
            // 
            // ui_legendGridView
            // 
            this.ui_legendGridView.AllowUserToAddRows = false;
            this.ui_legendGridView.AllowUserToDeleteRows = false;
            this.ui_legendGridView.AllowUserToResizeRows = false;
            this.ui_legendGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ui_legendColumnShowHideSignal,
            this.ui_legendColumnSignalColor,
            this.ui_legendColumnSignalName,
            this.ui_legendColumnDataCursor,
            this.ui_legendColumnValue,
            this.ui_legendColumnMin,
            this.ui_legendColumnMax});
            this.ui_legendGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ui_legendGridView.Location = new System.Drawing.Point(0, 0);
            this.ui_legendGridView.Margin = new System.Windows.Forms.Padding(0);
            this.ui_legendGridView.MultiSelect = false;
            this.ui_legendGridView.Name = "ui_legendGridView";
            this.ui_legendGridView.RowHeadersVisible = false;
            this.ui_legendGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.ui_legendGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ui_legendGridView.ShowEditingIcon = false;
            this.ui_legendGridView.Size = new System.Drawing.Size(452, 389);
            this.ui_legendGridView.TabIndex = 0;
            this.ui_legendGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.legendGridView_CellClick);
            this.ui_legendGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.legendGridView_CellDoubleClick);
            this.ui_legendGridView.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ui_legendGridView_CellMouseDown);
            this.ui_legendGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.ui_legendGridView_CellPainting);
            this.ui_legendGridView.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.ui_legendGridView_ColumnWidthChanged);
            this.ui_legendGridView.SelectionChanged += new System.EventHandler(this.ui_legendGridView_SelectionChanged);
            this.ui_legendGridView.SizeChanged += new System.EventHandler(this.ui_legendGridView_SizeChanged);
            this.ui_legendGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ui_legendGridView_MouseDown);
            // 
            // ui_legendColumnShowHideSignal
            // 
            this.ui_legendColumnShowHideSignal.FalseValue = "false";
            this.ui_legendColumnShowHideSignal.HeaderText = "\uF466";
            this.ui_legendColumnShowHideSignal.HeaderCell.Style.Font = MaterialIconFont.Create(14F);
            this.ui_legendColumnShowHideSignal.Name = "ui_legendColumnShowHideSignal";
            this.ui_legendColumnShowHideSignal.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_legendColumnShowHideSignal.TrueValue = "true";
            this.ui_legendColumnShowHideSignal.Width = 24;
            // 
            // ui_legendColumnSignalColor
            // 
            this.ui_legendColumnSignalColor.HeaderText = "";
            this.ui_legendColumnSignalColor.Name = "ui_legendColumnSignalColor";
            this.ui_legendColumnSignalColor.ReadOnly = true;
            this.ui_legendColumnSignalColor.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_legendColumnSignalColor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ui_legendColumnSignalColor.Width = 20;
            // 
            // ui_legendColumnSignalName
            // 
            this.ui_legendColumnSignalName.HeaderText = "Name";
            this.ui_legendColumnSignalName.MinimumWidth = 75;
            this.ui_legendColumnSignalName.Name = "ui_legendColumnSignalName";
            this.ui_legendColumnSignalName.ReadOnly = true;
            this.ui_legendColumnSignalName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ui_legendColumnSignalName.Width = 180;
            // 
            // ui_legendColumnDataCursor
            // 
            this.ui_legendColumnDataCursor.HeaderText = "\uF70C";
            this.ui_legendColumnDataCursor.HeaderCell.Style.Font = MaterialIconFont.Create(14F);
            this.ui_legendColumnDataCursor.Name = _dataCursorColumnName;
            this.ui_legendColumnDataCursor.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_legendColumnDataCursor.Width = 24;
            // 
            // ui_legendColumnValue
            // 
            this.ui_legendColumnValue.HeaderText = "Value";
            this.ui_legendColumnValue.Name = "ui_legendColumnValue";
            this.ui_legendColumnValue.ReadOnly = true;
            this.ui_legendColumnValue.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_legendColumnValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ui_legendColumnValue.Width = 65;
            // 
            // ui_legendColumnMin
            // 
            this.ui_legendColumnMin.HeaderText = "Min";
            this.ui_legendColumnMin.Name = "ui_legendColumnMin";
            this.ui_legendColumnMin.ReadOnly = true;
            this.ui_legendColumnMin.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_legendColumnMin.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ui_legendColumnMin.Width = 65;
            // 
            // ui_legendColumnMax
            // 
            this.ui_legendColumnMax.HeaderText = "Max";
            this.ui_legendColumnMax.Name = "ui_legendColumnMax";
            this.ui_legendColumnMax.ReadOnly = true;
            this.ui_legendColumnMax.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_legendColumnMax.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ui_legendColumnMax.Width = 65;
            // 
            // PrintDocument
            // 
            this.PrintDocument.DocumentName = "Graph";
            this.PrintDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PrintDocument_PrintPage);
            // 
            // PrinterSettingsDialog
            // 
            this.PrinterSettingsDialog.AllowPrintToFile = false;
            this.PrinterSettingsDialog.Document = this.PrintDocument;
            // 
            // PrintPreviewDialog
            // 
            this.PrintPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.PrintPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.PrintPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
            this.PrintPreviewDialog.Document = this.PrintDocument;
            this.PrintPreviewDialog.Enabled = true;
            this.PrintPreviewDialog.Icon = ((System.Drawing.Icon)(resources.GetObject("PrintPreviewDialog.Icon")));
            this.PrintPreviewDialog.Name = "printPreviewDialog";
            this.PrintPreviewDialog.ShowIcon = false;
            this.PrintPreviewDialog.Visible = false;
            // 
            // ui_showHideDatacursor
            // 
            this.ui_showHideDatacursor.Index = 0;
            this.ui_showHideDatacursor.Text = "Show/Hide cursor";
            this.ui_showHideDatacursor.Click += new System.EventHandler(this.ui_showHideDatacursor_Click);
            // 
            // ui_datacursorStyle
            // 
            this.ui_datacursorStyle.Index = 1;
            this.ui_datacursorStyle.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.ui_menuItemCursorStyleXY,
            this.ui_menuItemCursorStyleX,
            this.ui_menuItemCursorStyleY,
            this.ui_menuItemCursorStylePeriod,
            this.ui_menuItemCursorStylePeak,
            this.ui_menuItemCursorStyleFrequency,
            this.ui_menuItemCursorStyleInverseDeltaY});
            this.ui_datacursorStyle.Text = "Cursor style";
            // 
            // ui_menuItemCursorStyleXY
            // 
            this.ui_menuItemCursorStyleXY.Checked = true;
            this.ui_menuItemCursorStyleXY.Index = 0;
            this.ui_menuItemCursorStyleXY.Text = "Values-XY";
            this.ui_menuItemCursorStyleXY.Click += new System.EventHandler(this.ui_menuItemCursorStyleSubitem_Click);
            // 
            // ui_menuItemCursorStyleX
            // 
            this.ui_menuItemCursorStyleX.Enabled = false;
            this.ui_menuItemCursorStyleX.Index = 1;
            this.ui_menuItemCursorStyleX.Text = "Values-X";
            this.ui_menuItemCursorStyleX.Visible = false;
            // 
            // ui_menuItemCursorStyleY
            // 
            this.ui_menuItemCursorStyleY.Index = 2;
            this.ui_menuItemCursorStyleY.Tag = "2";
            this.ui_menuItemCursorStyleY.Text = "Values-Y";
            this.ui_menuItemCursorStyleY.Click += new System.EventHandler(this.ui_menuItemCursorStyleSubitem_Click);
            // 
            // ui_menuItemCursorStylePeriod
            // 
            this.ui_menuItemCursorStylePeriod.Index = 3;
            this.ui_menuItemCursorStylePeriod.Text = "Period";
            this.ui_menuItemCursorStylePeriod.Click += new System.EventHandler(this.ui_menuItemCursorStyleSubitem_Click);
            // 
            // ui_menuItemCursorStylePeak
            // 
            this.ui_menuItemCursorStylePeak.Index = 4;
            this.ui_menuItemCursorStylePeak.Text = "Peak-Peak";
            this.ui_menuItemCursorStylePeak.Click += new System.EventHandler(this.ui_menuItemCursorStyleSubitem_Click);
            // 
            // ui_menuItemCursorStyleFrequency
            // 
            this.ui_menuItemCursorStyleFrequency.Index = 5;
            this.ui_menuItemCursorStyleFrequency.Text = "Frequency";
            this.ui_menuItemCursorStyleFrequency.Click += new System.EventHandler(this.ui_menuItemCursorStyleSubitem_Click);
            // 
            // ui_menuItemCursorStyleInverseDeltaY
            // 
            this.ui_menuItemCursorStyleInverseDeltaY.Enabled = false;
            this.ui_menuItemCursorStyleInverseDeltaY.Index = 6;
            this.ui_menuItemCursorStyleInverseDeltaY.Text = "Inverse-delta-Y";
            this.ui_menuItemCursorStyleInverseDeltaY.Visible = false;
            // 
            // ui_legendContextMenuSeparator1
            // 
            this.ui_legendContextMenuSeparator1.Index = 2;
            this.ui_legendContextMenuSeparator1.Text = "-";
            // 
            // ui_hideAllDatacursors
            // 
            this.ui_hideAllDatacursors.Index = 4;
            this.ui_hideAllDatacursors.Text = "Show/Hide all cursors";
            this.ui_hideAllDatacursors.Click += new System.EventHandler(this.ui_showHideAllDatacursors_Click);
            // 
            // ui_resetAllDatacursors
            // 
            this.ui_resetAllDatacursors.Index = 5;
            this.ui_resetAllDatacursors.Text = "Reset all cursors";
            this.ui_resetAllDatacursors.Click += new System.EventHandler(this.ui_resetAllDatacursors_Click);
            // 
            // ui_legendContextMenuStrip
            // 
            this.ui_legendContextMenuStrip.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.ui_showHideDatacursor,
            this.ui_datacursorStyle,
            this.ui_legendContextMenuSeparator1,
            this.ui_ConfigureSignals,
            this.ui_hideAllDatacursors,
            this.ui_resetAllDatacursors});
            this.ui_legendContextMenuStrip.Popup += new System.EventHandler(this.ui_legendContextMenuStrip_Popup);
            // 
            // ui_ConfigureSignals
            // 
            this.ui_ConfigureSignals.Index = 3;
            this.ui_ConfigureSignals.Text = "Configure Signals...";
            this.ui_ConfigureSignals.Click += new System.EventHandler(this.ui_ConfigureSignals_Click);
            // 
            // _generateLogBackgroundWorker
            // 
            this._generateLogBackgroundWorker.WorkerReportsProgress = true;
            this._generateLogBackgroundWorker.WorkerSupportsCancellation = true;
            this._generateLogBackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this._generateLogBackgroundWorker_ProgressChanged);
            // 
            // modernToolbarDivider1
            // 
            this.modernToolbarDivider1.BackColor = System.Drawing.Color.White;
            this.modernToolbarDivider1.Dock = System.Windows.Forms.DockStyle.Top;
            this.modernToolbarDivider1.Location = new System.Drawing.Point(0, 31);
            this.modernToolbarDivider1.MaximumSize = new System.Drawing.Size(0, 6);
            this.modernToolbarDivider1.MinimumSize = new System.Drawing.Size(0, 6);
            this.modernToolbarDivider1.Name = "modernToolbarDivider1";
            this.modernToolbarDivider1.Size = new System.Drawing.Size(803, 6);
            this.modernToolbarDivider1.TabIndex = 2;
            this.modernToolbarDivider1.Text = "modernToolbarDivider1";
            // 
            // PlotControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.ui_plotSplitContainer);
            this.Controls.Add(this.modernToolbarDivider1);
            this.Controls.Add(this.ui_toolStrip);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PlotControl";
            this.Size = new System.Drawing.Size(803, 426);
            this.ui_toolStrip.ResumeLayout(false);
            this.ui_toolStrip.PerformLayout();
            this.ui_plotSplitContainer.Panel1.ResumeLayout(false);
            this.ui_plotSplitContainer.Panel1.PerformLayout();
            this.ui_plotSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ui_plotSplitContainer)).EndInit();
            this.ui_plotSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ui_legendGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Iocomp.Instrumentation.Plotting.Plot ui_graphViewPlotComponent;
        private ModernTabToolStrip ui_toolStrip;
        private System.Windows.Forms.ToolStripButton ui_settingsButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton ui_singleViewButton;
        private System.Windows.Forms.ToolStripButton ui_multiViewButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton ui_trackingResumeButton;
        private System.Windows.Forms.ToolStripButton ui_trackingPauseButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton ui_clearDataButton;
        private System.Windows.Forms.ContextMenu ui_plotContextMenuStrip;
        private ModernSplitContainer ui_plotSplitContainer;
        private System.Windows.Forms.ToolStripButton ui_panelCollapsedExpandedButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private ModernDataGridView ui_legendGridView;
        private System.Windows.Forms.ToolStripButton ui_printGraphButton;
        private System.Drawing.Printing.PrintDocument PrintDocument;
        private System.Windows.Forms.PrintDialog PrinterSettingsDialog;
        private System.Windows.Forms.PrintPreviewDialog PrintPreviewDialog;
        private System.Windows.Forms.ToolStripButton ui_saveGraphAsPNG;
        private System.Windows.Forms.ToolStripButton ui_copyGraphAsImage;
        private System.Windows.Forms.ContextMenu ui_legendContextMenuStrip;
        private System.Windows.Forms.MenuItem ui_showHideDatacursor;
        private System.Windows.Forms.MenuItem ui_hideAllDatacursors;
        private System.Windows.Forms.MenuItem ui_datacursorStyle;
        private System.Windows.Forms.MenuItem ui_menuItemCursorStyleXY;
        private System.Windows.Forms.MenuItem ui_menuItemCursorStyleY;
        private System.Windows.Forms.MenuItem ui_menuItemCursorStylePeriod;
        private System.Windows.Forms.MenuItem ui_menuItemCursorStylePeak;
        private System.Windows.Forms.MenuItem ui_menuItemCursorStyleFrequency;
        private System.Windows.Forms.MenuItem ui_legendContextMenuSeparator1;
        private System.Windows.Forms.MenuItem ui_resetAllDatacursors;
        private System.Windows.Forms.MenuItem ui_menuItemCursorStyleX;
        private System.Windows.Forms.MenuItem ui_menuItemCursorStyleInverseDeltaY;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton ui_datacursorsButton;
        private System.Windows.Forms.MenuItem ui_ConfigureSignals;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ui_legendColumnShowHideSignal;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_legendColumnSignalColor;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_legendColumnSignalName;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ui_legendColumnDataCursor;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_legendColumnValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_legendColumnMin;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_legendColumnMax;
        private System.Windows.Forms.VScrollBar ui_MultiViewScrollBar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripDropDownButton ui_targetVisibleSignalsMultiViewButton;
        private System.Windows.Forms.ToolStripButton ui_exportGraphDataButton;
        private System.ComponentModel.BackgroundWorker _generateLogBackgroundWorker;
        private ModernToolbarDivider modernToolbarDivider1;
    }
}
