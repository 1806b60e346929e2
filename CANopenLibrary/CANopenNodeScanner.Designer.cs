namespace CANopenLibrary
{
    partial class CANopenNodeScanner
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.ui_canOpenNodeScannerGridView = new System.Windows.Forms.DataGridView();
            this.ui_canOpenNodeScannerChnColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_canOpenNodeScannerIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_canOpenNodeScannerStateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_canOpenNodeScannerStateTimeout = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_setStoppedColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ui_setPreOpColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ui_setOperationalColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ui_rebootColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Empty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.ui_canOpenNodeScannerGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // ui_canOpenNodeScannerGridView
            // 
            this.ui_canOpenNodeScannerGridView.AllowUserToAddRows = false;
            this.ui_canOpenNodeScannerGridView.AllowUserToDeleteRows = false;
            this.ui_canOpenNodeScannerGridView.AllowUserToResizeRows = false;
            this.ui_canOpenNodeScannerGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.ui_canOpenNodeScannerGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ui_canOpenNodeScannerGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ui_canOpenNodeScannerGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ui_canOpenNodeScannerChnColumn,
            this.ui_canOpenNodeScannerIdColumn,
            this.ui_canOpenNodeScannerStateColumn,
            this.ui_canOpenNodeScannerStateTimeout,
            this.ui_setStoppedColumn,
            this.ui_setPreOpColumn,
            this.ui_setOperationalColumn,
            this.ui_rebootColumn,
            this.Empty});
            this.ui_canOpenNodeScannerGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ui_canOpenNodeScannerGridView.Location = new System.Drawing.Point(0, 0);
            this.ui_canOpenNodeScannerGridView.Name = "ui_canOpenNodeScannerGridView";
            this.ui_canOpenNodeScannerGridView.RowHeadersWidth = 25;
            this.ui_canOpenNodeScannerGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.ui_canOpenNodeScannerGridView.Size = new System.Drawing.Size(904, 312);
            this.ui_canOpenNodeScannerGridView.TabIndex = 0;
            this.ui_canOpenNodeScannerGridView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.ui_canOpenNodeScannerGridView_CellBeginEdit);
            this.ui_canOpenNodeScannerGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ui_canOpenNodeScannerGridView_CellContentClick);
            this.ui_canOpenNodeScannerGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.ui_canOpenNodeScannerGridView_CellEndEdit);
            this.ui_canOpenNodeScannerGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ui_canOpenNodeScannerGridView_CellFormatting);
            // 
            // ui_canOpenNodeScannerChnColumn
            // 
            this.ui_canOpenNodeScannerChnColumn.DataPropertyName = "SoftwareChannel";
            this.ui_canOpenNodeScannerChnColumn.HeaderText = "Ch";
            this.ui_canOpenNodeScannerChnColumn.MinimumWidth = 25;
            this.ui_canOpenNodeScannerChnColumn.Name = "ui_canOpenNodeScannerChnColumn";
            this.ui_canOpenNodeScannerChnColumn.ReadOnly = true;
            this.ui_canOpenNodeScannerChnColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_canOpenNodeScannerChnColumn.Width = 30;
            // 
            // ui_canOpenNodeScannerIdColumn
            // 
            this.ui_canOpenNodeScannerIdColumn.DataPropertyName = "Id";
            this.ui_canOpenNodeScannerIdColumn.HeaderText = "Node-ID";
            this.ui_canOpenNodeScannerIdColumn.MinimumWidth = 50;
            this.ui_canOpenNodeScannerIdColumn.Name = "ui_canOpenNodeScannerIdColumn";
            this.ui_canOpenNodeScannerIdColumn.ReadOnly = true;
            this.ui_canOpenNodeScannerIdColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_canOpenNodeScannerIdColumn.Width = 55;
            // 
            // ui_canOpenNodeScannerStateColumn
            // 
            this.ui_canOpenNodeScannerStateColumn.DataPropertyName = "State";
            this.ui_canOpenNodeScannerStateColumn.HeaderText = "State";
            this.ui_canOpenNodeScannerStateColumn.MinimumWidth = 100;
            this.ui_canOpenNodeScannerStateColumn.Name = "ui_canOpenNodeScannerStateColumn";
            this.ui_canOpenNodeScannerStateColumn.ReadOnly = true;
            this.ui_canOpenNodeScannerStateColumn.Width = 150;
            // 
            // ui_canOpenNodeScannerStateTimeout
            // 
            this.ui_canOpenNodeScannerStateTimeout.DataPropertyName = "StateTimeOut";
            this.ui_canOpenNodeScannerStateTimeout.HeaderText = "State Timeout (ms)";
            this.ui_canOpenNodeScannerStateTimeout.MinimumWidth = 125;
            this.ui_canOpenNodeScannerStateTimeout.Name = "ui_canOpenNodeScannerStateTimeout";
            this.ui_canOpenNodeScannerStateTimeout.Width = 125;
            // 
            // ui_setStoppedColumn
            // 
            this.ui_setStoppedColumn.HeaderText = "Set Stopped";
            this.ui_setStoppedColumn.Name = "ui_setStoppedColumn";
            this.ui_setStoppedColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_setStoppedColumn.Text = "Set Stopped";
            this.ui_setStoppedColumn.UseColumnTextForButtonValue = true;
            this.ui_setStoppedColumn.Width = 120;
            // 
            // ui_setPreOpColumn
            // 
            this.ui_setPreOpColumn.HeaderText = "Set Pre-operational";
            this.ui_setPreOpColumn.Name = "ui_setPreOpColumn";
            this.ui_setPreOpColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_setPreOpColumn.Text = "Set Pre-operational";
            this.ui_setPreOpColumn.UseColumnTextForButtonValue = true;
            this.ui_setPreOpColumn.Width = 120;
            // 
            // ui_setOperationalColumn
            // 
            this.ui_setOperationalColumn.HeaderText = "Set Operational";
            this.ui_setOperationalColumn.Name = "ui_setOperationalColumn";
            this.ui_setOperationalColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_setOperationalColumn.Text = "Set Operational";
            this.ui_setOperationalColumn.UseColumnTextForButtonValue = true;
            this.ui_setOperationalColumn.Width = 120;
            // 
            // ui_rebootColumn
            // 
            this.ui_rebootColumn.HeaderText = "Reset Node";
            this.ui_rebootColumn.Name = "ui_rebootColumn";
            this.ui_rebootColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ui_rebootColumn.Text = "Reset Node";
            this.ui_rebootColumn.UseColumnTextForButtonValue = true;
            this.ui_rebootColumn.Width = 120;
            // 
            // Empty
            // 
            this.Empty.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle.SelectionBackColor = System.Drawing.Color.White;
            this.Empty.DefaultCellStyle = dataGridViewCellStyle;
            this.Empty.HeaderText = "";
            this.Empty.Name = "Empty";
            this.Empty.ReadOnly = true;
            this.Empty.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // CANopenNodeScanner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.ui_canOpenNodeScannerGridView);
            this.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CANopenNodeScanner";
            this.Size = new System.Drawing.Size(904, 312);
            ((System.ComponentModel.ISupportInitialize)(this.ui_canOpenNodeScannerGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView ui_canOpenNodeScannerGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_canOpenNodeScannerChnColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_canOpenNodeScannerIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_canOpenNodeScannerStateColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_canOpenNodeScannerStateTimeout;
        private System.Windows.Forms.DataGridViewButtonColumn ui_setStoppedColumn;
        private System.Windows.Forms.DataGridViewButtonColumn ui_setPreOpColumn;
        private System.Windows.Forms.DataGridViewButtonColumn ui_setOperationalColumn;
        private System.Windows.Forms.DataGridViewButtonColumn ui_rebootColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Empty;
    }
}
