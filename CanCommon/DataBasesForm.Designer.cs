namespace CanCommon
{
    partial class DataBasesForm
    {
        private System.ComponentModel.IContainer components;
        private ModernButtonDefault Cancelbutton;
        private ModernButtonDefault Okbutton;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private ModernButtonDefault btnHelp;
        private ModernDataGridView ui_AssocDatabases;
        private System.Windows.Forms.BindingSource softwareChannelsListBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_DatabaseName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ui_databaseFileName;
        private System.Windows.Forms.DataGridViewButtonColumn ui_browse;
        private System.Windows.Forms.DataGridViewButtonColumn ui_editColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn ui_ChannelAssigned;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnHelp = new ModernButtonDefault();
            this.Okbutton = new ModernButtonDefault();
            this.Cancelbutton = new ModernButtonDefault();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ui_AssocDatabases = new ModernDataGridView();
            this.ui_DatabaseName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_databaseFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ui_browse = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ui_editColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ui_ChannelAssigned = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.softwareChannelsListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ui_AssocDatabases)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.softwareChannelsListBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.BackColor = System.Drawing.SystemColors.Control;
            this.btnHelp.Location = new System.Drawing.Point(680, 258);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            this.btnHelp.CornerRadius = 3;
            // 
            // Okbutton
            // 
            this.Okbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Okbutton.BackColor = System.Drawing.SystemColors.Control;
            this.Okbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Okbutton.Location = new System.Drawing.Point(520, 258);
            this.Okbutton.Name = "Okbutton";
            this.Okbutton.Size = new System.Drawing.Size(75, 23);
            this.Okbutton.TabIndex = 3;
            this.Okbutton.Text = "&OK";
            this.Okbutton.UseVisualStyleBackColor = false;
            this.Okbutton.Click += new System.EventHandler(this.Okbutton_Click);
            this.Okbutton.IsMainButton = true;
            this.Okbutton.CornerRadius = 3;
            // 
            // Cancelbutton
            // 
            this.Cancelbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Cancelbutton.BackColor = System.Drawing.SystemColors.Control;
            this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancelbutton.Location = new System.Drawing.Point(600, 258);
            this.Cancelbutton.Name = "Cancelbutton";
            this.Cancelbutton.Size = new System.Drawing.Size(75, 23);
            this.Cancelbutton.TabIndex = 2;
            this.Cancelbutton.Text = "&Cancel";
            this.Cancelbutton.UseVisualStyleBackColor = false;
            this.Cancelbutton.CornerRadius = 3;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "DBC files|*.dbc";
            this.openFileDialog.Title = "Open Database File";
            // 
            // ui_AssocDatabases
            // 
            this.ui_AssocDatabases.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ui_AssocDatabases.AllowUserToResizeRows = false;
            this.ui_AssocDatabases.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ui_AssocDatabases.BackgroundColor = System.Drawing.SystemColors.Window;
            this.ui_AssocDatabases.ColumnHeadersHeight = 20;
            this.ui_AssocDatabases.RowTemplate.Height = 22;
            this.ui_AssocDatabases.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.ui_AssocDatabases.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ui_DatabaseName,
            this.ui_databaseFileName,
            this.ui_browse,
            this.ui_editColumn,
            this.ui_ChannelAssigned});
            this.ui_AssocDatabases.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.ui_AssocDatabases.Location = new System.Drawing.Point(10, 10);
            this.ui_AssocDatabases.Size = new System.Drawing.Size(745, 240);
            this.ui_AssocDatabases.MultiSelect = false;
            this.ui_AssocDatabases.Name = "ui_AssocDatabases";
            this.ui_AssocDatabases.TabIndex = 2;
            this.ui_AssocDatabases.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ui_AssocDatabases_CellContentClick);
            this.ui_AssocDatabases.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ui_AssocDatabases_DataError);
            this.ui_AssocDatabases.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.ui_AssocDatabases_CellValidating);
            this.ui_AssocDatabases.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.ui_AssocDatabases_CellEndEdit);
            this.ui_AssocDatabases.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.ui_AssocDatabases_DefaultValuesNeeded);
            this.ui_AssocDatabases.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ui_AssocDatabases_CellMouseDown);
            this.ui_AssocDatabases.SelectionChanged += new System.EventHandler(this.ui_AssocDatabases_SelectionChanged);
            this.ui_AssocDatabases.Paint += new System.Windows.Forms.PaintEventHandler(this.ui_AssocDatabases_Paint);
            // 
            // ui_DatabaseName
            // 
            this.ui_DatabaseName.DataPropertyName = "DatabaseName";
            this.ui_DatabaseName.HeaderText = "Database Name";
            this.ui_DatabaseName.Name = "ui_DatabaseName";
            this.ui_DatabaseName.Width = 125;
            // 
            // ui_databaseFileName
            // 
            this.ui_databaseFileName.DataPropertyName = "DatabaseFilename";
            this.ui_databaseFileName.HeaderText = "Database Filename";
            this.ui_databaseFileName.Name = "ui_databaseFileName";
            this.ui_databaseFileName.ReadOnly = true;
            this.ui_databaseFileName.Width = 440;
            // 
            // ui_browse
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.NullValue = "Browse";
            this.ui_browse.DefaultCellStyle = dataGridViewCellStyle1;
            this.ui_browse.HeaderText = "Browse";
            this.ui_browse.Name = "ui_browse";
            this.ui_browse.Text = "Browse";
            this.ui_browse.ToolTipText = "Press here to browse for files";
            this.ui_browse.UseColumnTextForButtonValue = true;
            this.ui_browse.Width = 60;
            // 
            // ui_editColumn
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.NullValue = "Edit";
            this.ui_editColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.ui_editColumn.HeaderText = "Edit";
            this.ui_editColumn.Name = "ui_editColumn";
            this.ui_editColumn.Text = "Edit";
            this.ui_editColumn.ToolTipText = "Edit dbc file with editor";
            this.ui_editColumn.UseColumnTextForButtonValue = true;
            this.ui_editColumn.Width = 50;
            // 
            // ui_ChannelAssigned
            // 
            this.ui_ChannelAssigned.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ui_ChannelAssigned.DataPropertyName = "SoftwareChannel";
            this.ui_ChannelAssigned.DataSource = this.softwareChannelsListBindingSource;
            this.ui_ChannelAssigned.HeaderText = "Channel";
            this.ui_ChannelAssigned.Name = "ui_ChannelAssigned";
            this.ui_ChannelAssigned.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ui_ChannelAssigned.ToolTipText = "Select channel you want to assigne database to";
            // 
            // softwareChannelsListBindingSource
            // 
            this.softwareChannelsListBindingSource.DataSource = new SoftwareChannelsList();
            // 
            // DataBasesForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(765, 289);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.ui_AssocDatabases);
            this.Controls.Add(this.Cancelbutton);
            this.Controls.Add(this.Okbutton);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::CanCommon.Properties.Settings.Default, "associateDatabaseLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CanCommon.Properties.Settings.Default, "associateDatabaseText", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            this.KeyPreview = true;
            this.Location = global::CanCommon.Properties.Settings.Default.associateDatabaseLocation;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1200, 800);
            this.MinimumSize = new System.Drawing.Size(781, 300);
            this.Name = "DataBasesForm";
            this.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::CanCommon.Properties.Settings.Default.associateDatabaseText;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DataBasesForm_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataBasesForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.ui_AssocDatabases)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.softwareChannelsListBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
