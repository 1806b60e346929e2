namespace GUILib
{
    partial class SendGridView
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle sendButtonCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new ModernSplitContainer();
            this.ui_senddataGridView = new ModernDataGridView();
            this.ui_SoftwareChannelColmun = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ui_MessageNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_IdentifierColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_ExtendedIdentifierColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ui_remoteFrame = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ui_FDFormatIndicator = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ui_BitRateSwitch = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ui_CycleTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_burstColmun = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_dlcColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ui_data00Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_data01Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_data02Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_data3Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_data4Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_data05Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_data06Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_data07Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_sendButtonColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ui_CommentsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_dgSignalsGridView = new ModernDataGridView();
            this.ui_SignalNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_RawValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_physValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_unitColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_commentColmun = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.softwareChannelsListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dlcListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ui_senddataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_dgSignalsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.softwareChannelsListBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dlcListBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.ui_senddataGridView);
            this.splitContainer1.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainer1.Panel2.Controls.Add(this.ui_dgSignalsGridView);
            this.splitContainer1.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainer1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainer1.Size = new System.Drawing.Size(978, 448);
            this.splitContainer1.SplitterDistance = 286;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 0;
            // 
            // ui_senddataGridView
            // 
            this.ui_senddataGridView.AccessibleName = "Table";
            this.ui_senddataGridView.AllowUserToResizeRows = false;
            this.ui_senddataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.ui_senddataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ui_senddataGridView.CellBorderStyle = global::GUILib.Properties.Settings.Default.gridViewCellBorderStyle;
            this.ui_senddataGridView.ColumnHeadersBorderStyle = global::GUILib.Properties.Settings.Default.gridViewHeaderBorderStyle;
            this.ui_senddataGridView.ColumnHeadersHeight = global::GUILib.Properties.Settings.Default.gridViewHeaderHeight;
            this.ui_senddataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ui_senddataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ui_SoftwareChannelColmun,
            this.ui_MessageNameColumn,
            this.ui_IdentifierColumn,
            this.ui_ExtendedIdentifierColumn,
            this.ui_remoteFrame,
            this.ui_FDFormatIndicator,
            this.ui_BitRateSwitch,
            this.ui_dlcColumn,
            this.ui_data00Column,
            this.ui_data01Column,
            this.ui_data02Column,
            this.ui_data3Column,
            this.ui_data4Column,
            this.ui_data05Column,
            this.ui_data06Column,
            this.ui_data07Column,
            this.ui_CycleTimeColumn,
            this.ui_burstColmun,
            this.ui_sendButtonColumn,
            this.ui_CommentsColumn});
            this.ui_senddataGridView.DataBindings.Add(new System.Windows.Forms.Binding("ColumnHeadersBorderStyle", global::GUILib.Properties.Settings.Default, "gridViewHeaderBorderStyle", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.ui_senddataGridView.DataBindings.Add(new System.Windows.Forms.Binding("ColumnHeadersHeight", global::GUILib.Properties.Settings.Default, "gridViewHeaderHeight", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.ui_senddataGridView.DataBindings.Add(new System.Windows.Forms.Binding("CellBorderStyle", global::GUILib.Properties.Settings.Default, "gridViewCellBorderStyle", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.ui_senddataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ui_senddataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.ui_senddataGridView.Location = new System.Drawing.Point(0, 0);
            this.ui_senddataGridView.Margin = new System.Windows.Forms.Padding(4);
            this.ui_senddataGridView.MultiSelect = false;
            this.ui_senddataGridView.Name = "ui_senddataGridView";
            this.ui_senddataGridView.RowHeadersWidth = 30;
            this.ui_senddataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.ui_senddataGridView.Size = new System.Drawing.Size(978, 286);
            this.ui_senddataGridView.TabIndex = 1;
            this.ui_senddataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ui_senddataGridView_CellContentClick);
            this.ui_senddataGridView.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ui_senddataGridView_CellMouseDoubleClick);
            this.ui_senddataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.ui_senddataGridView_CellPainting);
            this.ui_senddataGridView.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.ui_senddataGridView_CellParsing);
            this.ui_senddataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ui_senddataGridView_CellValueChanged);
            this.ui_senddataGridView.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ui_senddataGridView_CellMouseDown);
            this.ui_senddataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.ui_senddataGridView_CurrentCellDirtyStateChanged);
            this.ui_senddataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ui_senddataGridView_DataError);
            this.ui_senddataGridView.SelectionChanged += new System.EventHandler(this.ui_senddataGridView_SelectionChanged);
            this.ui_senddataGridView.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.ui_senddataGridView_UserAddedRow);
            this.ui_senddataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.ui_senddataGridView_UserDeletingRow);
            this.ui_senddataGridView.BindingContextChanged += new System.EventHandler(this.ui_senddataGridView_BindingContextChanged);
            // 
            // ui_SoftwareChannelColmun
            // 
            this.ui_SoftwareChannelColmun.DataPropertyName = "SoftwareChannelString";
            this.ui_SoftwareChannelColmun.DataSource = this.softwareChannelsListBindingSource;
            this.ui_SoftwareChannelColmun.HeaderText = "Channel";
            this.ui_SoftwareChannelColmun.Name = "ui_SoftwareChannelColmun";
            this.ui_SoftwareChannelColmun.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_SoftwareChannelColmun.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ui_SoftwareChannelColmun.Width = 60;
            // 
            // ui_MessageNameColumn
            // 
            this.ui_MessageNameColumn.DataPropertyName = "MessageName";
            this.ui_MessageNameColumn.HeaderText = "Message Name";
            this.ui_MessageNameColumn.MinimumWidth = 60;
            this.ui_MessageNameColumn.Name = "ui_MessageNameColumn";
            this.ui_MessageNameColumn.ReadOnly = true;
            this.ui_MessageNameColumn.ToolTipText = "Message Name In Database";
            this.ui_MessageNameColumn.Width = 140;
            // 
            // ui_IdentifierColumn
            // 
            this.ui_IdentifierColumn.DataPropertyName = "CanId_29bit";
            this.ui_IdentifierColumn.HeaderText = "CAN ID";
            this.ui_IdentifierColumn.MaxInputLength = 10;
            this.ui_IdentifierColumn.Name = "ui_IdentifierColumn";
            this.ui_IdentifierColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_IdentifierColumn.Width = 75;
            this.ui_IdentifierColumn.ToolTipText = "Message Identifier";
            // 
            // ui_ExtendedIdentifierColumn
            // 
            this.ui_ExtendedIdentifierColumn.DataPropertyName = "isExtended";
            this.ui_ExtendedIdentifierColumn.HeaderText = "EXT";
            this.ui_ExtendedIdentifierColumn.Name = "ui_ExtendedIdentifierColumn";
            this.ui_ExtendedIdentifierColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_ExtendedIdentifierColumn.Width = 37;
            this.ui_ExtendedIdentifierColumn.ToolTipText = "Extended Message ID Flag";
            // 
            // ui_remoteFrame
            // 
            this.ui_remoteFrame.DataPropertyName = "isRemoteFrame";
            this.ui_remoteFrame.HeaderText = "RTR";
            this.ui_remoteFrame.Name = "ui_remoteFrame";
            this.ui_remoteFrame.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_remoteFrame.Width = 38;
            this.ui_remoteFrame.ToolTipText = "Remote Transmission Request Flag";
            // 
            // ui_FDFormatIndicator
            // 
            this.ui_FDFormatIndicator.DataPropertyName = "isFDFormatIndicator";
            this.ui_FDFormatIndicator.HeaderText = "FDF";
            this.ui_FDFormatIndicator.Name = "ui_FDFormatIndicator";
            this.ui_FDFormatIndicator.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_FDFormatIndicator.Width = 37;
            this.ui_FDFormatIndicator.ToolTipText = "Flexible Data Rate Format Flag";
            // 
            // ui_BitRateSwitch
            // 
            this.ui_BitRateSwitch.DataPropertyName = "isBitRateSwitch";
            this.ui_BitRateSwitch.HeaderText = "BRS";
            this.ui_BitRateSwitch.Name = "ui_BitRateSwitch";
            this.ui_BitRateSwitch.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_BitRateSwitch.ToolTipText = "Bit Rate Switch Flag";
            this.ui_BitRateSwitch.Width = 38;
            // 
            // ui_CycleTimeColumn
            // 
            this.ui_CycleTimeColumn.DataPropertyName = "Intervall";
            this.ui_CycleTimeColumn.HeaderText = "Period [ms]";
            this.ui_CycleTimeColumn.Name = "ui_CycleTimeColumn";
            this.ui_CycleTimeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_CycleTimeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ui_CycleTimeColumn.ToolTipText = "Time Between Cyclic Transmissions - 0 = Disabled";
            this.ui_CycleTimeColumn.Width = 80;
            // 
            // ui_burstColmun
            // 
            this.ui_burstColmun.DataPropertyName = "Burst";
            this.ui_burstColmun.HeaderText = "Burst";
            this.ui_burstColmun.Name = "ui_burstColmun";
            this.ui_burstColmun.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_burstColmun.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ui_burstColmun.Width = 45;
            this.ui_burstColmun.ToolTipText = "Number of messages sent per trigger";
            // 
            // ui_dlcColumn
            // 
            this.ui_dlcColumn.DataPropertyName = "DlcUint";
            this.ui_dlcColumn.DataSource = this.dlcListBindingSource;
            this.ui_dlcColumn.HeaderText = "DLC";
            this.ui_dlcColumn.MaxDropDownItems = 9;
            this.ui_dlcColumn.Name = "ui_dlcColumn";
            this.ui_dlcColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_dlcColumn.Width = 40;
            // 
            // ui_data00Column
            // 
            this.ui_data00Column.DataPropertyName = "Data0";
            this.ui_data00Column.HeaderText = "D0";
            this.ui_data00Column.MinimumWidth = 33;
            this.ui_data00Column.Name = "ui_data00Column";
            this.ui_data00Column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_data00Column.Width = 33;
            this.ui_data00Column.Tag = "DataColumn";
            // 
            // ui_data01Column
            // 
            this.ui_data01Column.DataPropertyName = "Data1";
            this.ui_data01Column.HeaderText = "D1";
            this.ui_data01Column.MinimumWidth = 33;
            this.ui_data01Column.Name = "ui_data01Column";
            this.ui_data01Column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_data01Column.Width = 33;
            this.ui_data01Column.Tag = "DataColumn";
            // 
            // ui_data02Column
            // 
            this.ui_data02Column.DataPropertyName = "Data2";
            this.ui_data02Column.HeaderText = "D2";
            this.ui_data02Column.MinimumWidth = 33;
            this.ui_data02Column.Name = "ui_data02Column";
            this.ui_data02Column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_data02Column.Width = 33;
            this.ui_data02Column.Tag = "DataColumn";
            // 
            // ui_data3Column
            // 
            this.ui_data3Column.DataPropertyName = "Data3";
            this.ui_data3Column.HeaderText = "D3";
            this.ui_data3Column.MinimumWidth = 33;
            this.ui_data3Column.Name = "ui_data3Column";
            this.ui_data3Column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_data3Column.Width = 33;
            this.ui_data3Column.Tag = "DataColumn";
            // 
            // ui_data4Column
            // 
            this.ui_data4Column.DataPropertyName = "Data4";
            this.ui_data4Column.HeaderText = "D4";
            this.ui_data4Column.MinimumWidth = 33;
            this.ui_data4Column.Name = "ui_data4Column";
            this.ui_data4Column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_data4Column.Width = 33;
            this.ui_data4Column.Tag = "DataColumn";
            // 
            // ui_data05Column
            // 
            this.ui_data05Column.DataPropertyName = "Data5";
            this.ui_data05Column.HeaderText = "D5";
            this.ui_data05Column.MinimumWidth = 33;
            this.ui_data05Column.Name = "ui_data05Column";
            this.ui_data05Column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_data05Column.Width = 33;
            this.ui_data05Column.Tag = "DataColumn";
            // 
            // ui_data06Column
            // 
            this.ui_data06Column.DataPropertyName = "Data6";
            this.ui_data06Column.HeaderText = "D6";
            this.ui_data06Column.MinimumWidth = 33;
            this.ui_data06Column.Name = "ui_data06Column";
            this.ui_data06Column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_data06Column.Width = 33;
            this.ui_data06Column.Tag = "DataColumn";
            // 
            // ui_data07Column
            // 
            this.ui_data07Column.DataPropertyName = "Data7";
            this.ui_data07Column.HeaderText = "D7";
            this.ui_data07Column.MinimumWidth = 33;
            this.ui_data07Column.Name = "ui_data07Column";
            this.ui_data07Column.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_data07Column.Width = 33;
            this.ui_data07Column.Tag = "DataColumn";
            // 
            // ui_sendButtonColumn
            // 
            this.ui_sendButtonColumn.DataPropertyName = "ButtonText";
            sendButtonCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            sendButtonCellStyle.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ui_sendButtonColumn.DefaultCellStyle = sendButtonCellStyle;
            this.ui_sendButtonColumn.HeaderText = "Send";
            this.ui_sendButtonColumn.Name = "ui_sendButtonColumn";
            this.ui_sendButtonColumn.ReadOnly = true;
            this.ui_sendButtonColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_sendButtonColumn.Text = "Send";
            this.ui_sendButtonColumn.Width = 50;
            this.ui_sendButtonColumn.ToolTipText = "Send Message";
            // 
            // ui_CommentsColumn
            // 
            this.ui_CommentsColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ui_CommentsColumn.DataPropertyName = "Comments";
            this.ui_CommentsColumn.HeaderText = "Description";
            this.ui_CommentsColumn.MinimumWidth = 200;
            this.ui_CommentsColumn.Name = "ui_CommentsColumn";
            this.ui_CommentsColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_CommentsColumn.ToolTipText = "Message Description";
            // 
            // ui_dgSignalsGridView
            // 
            this.ui_dgSignalsGridView.AllowUserToAddRows = false;
            this.ui_dgSignalsGridView.AllowUserToResizeRows = false;
            this.ui_dgSignalsGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.ui_dgSignalsGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ui_dgSignalsGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ui_dgSignalsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ui_SignalNameColumn,
            this.ui_RawValueColumn,
            this.ui_physValueColumn,
            this.ui_unitColumn,
            this.ui_commentColmun});
            this.ui_dgSignalsGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ui_dgSignalsGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.ui_dgSignalsGridView.Location = new System.Drawing.Point(0, 0);
            this.ui_dgSignalsGridView.Margin = new System.Windows.Forms.Padding(4);
            this.ui_dgSignalsGridView.MultiSelect = false;
            this.ui_dgSignalsGridView.Name = "ui_dgSignalsGridView";
            this.ui_dgSignalsGridView.RowHeadersWidth = 30;
            this.ui_dgSignalsGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.ui_dgSignalsGridView.Size = new System.Drawing.Size(978, 158);
            this.ui_dgSignalsGridView.TabIndex = 4;
            this.ui_dgSignalsGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ui_dgSignalsGridView_CellFormatting);
            this.ui_dgSignalsGridView.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.ui_dgSignalsGridView_CellParsing);
            this.ui_dgSignalsGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ui_dgSignalsGridView_CellValueChanged);
            this.ui_dgSignalsGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ui_dgSignalsGridView_DataError);
            // 
            // ui_SignalNameColumn
            // 
            this.ui_SignalNameColumn.DataPropertyName = "SignalName";
            this.ui_SignalNameColumn.HeaderText = "Signal Name";
            this.ui_SignalNameColumn.MinimumWidth = 85;
            this.ui_SignalNameColumn.Name = "ui_SignalNameColumn";
            this.ui_SignalNameColumn.ReadOnly = true;
            this.ui_SignalNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ui_SignalNameColumn.Width = 200;
            // 
            // ui_RawValueColumn
            // 
            this.ui_RawValueColumn.DataPropertyName = "RawValue";
            this.ui_RawValueColumn.HeaderText = "Raw Value";
            this.ui_RawValueColumn.Name = "ui_RawValueColumn";
            this.ui_RawValueColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_RawValueColumn.Width = 135;
            // 
            // ui_physValueColumn
            // 
            this.ui_physValueColumn.DataPropertyName = "PhysValueString";
            this.ui_physValueColumn.HeaderText = "Physical Value";
            this.ui_physValueColumn.Name = "ui_physValueColumn";
            this.ui_physValueColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_physValueColumn.Width = 140;
            // 
            // ui_unitColumn
            // 
            this.ui_unitColumn.DataPropertyName = "Unit";
            this.ui_unitColumn.HeaderText = "Unit";
            this.ui_unitColumn.Name = "ui_unitColumn";
            this.ui_unitColumn.ReadOnly = true;
            this.ui_unitColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_unitColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ui_unitColumn.Width = 110;
            // 
            // ui_commentColmun
            // 
            this.ui_commentColmun.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ui_commentColmun.DataPropertyName = "Comment";
            this.ui_commentColmun.HeaderText = "Comment";
            this.ui_commentColmun.MinimumWidth = 200;
            this.ui_commentColmun.Name = "ui_commentColmun";
            this.ui_commentColmun.ReadOnly = true;
            this.ui_commentColmun.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // softwareChannelsListBindingSource
            // 
            this.softwareChannelsListBindingSource.DataSource = new CanCommon.SoftwareChannelsList();
            // 
            // dlcListBindingSource
            // 
            this.dlcListBindingSource.DataSource = new CanCommon.DlcList();
            // 
            // SendGridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SendGridView";
            this.Size = new System.Drawing.Size(978, 448);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ui_senddataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_dgSignalsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.softwareChannelsListBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dlcListBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.BindingSource softwareChannelsListBindingSource;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ModernDataGridView ui_senddataGridView;
        private ModernDataGridView ui_dgSignalsGridView;
        private System.Windows.Forms.BindingSource dlcListBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_SignalNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_RawValueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_physValueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_unitColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_commentColmun;
        private System.Windows.Forms.DataGridViewComboBoxColumn ui_SoftwareChannelColmun;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_MessageNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_IdentifierColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ui_remoteFrame;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ui_ExtendedIdentifierColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ui_FDFormatIndicator;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ui_BitRateSwitch;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_CycleTimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_burstColmun;
        private System.Windows.Forms.DataGridViewComboBoxColumn ui_dlcColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_data00Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_data01Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_data02Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_data3Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_data4Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_data05Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_data06Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_data07Column;
        private System.Windows.Forms.DataGridViewButtonColumn ui_sendButtonColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_CommentsColumn;
    }
}
