namespace GraphControl
{
    partial class ExportGraphDataForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportGraphDataForm));
            this.ui_exportGraphDataSettingsGroupBox = new ModernGroupBox();
            this.ui_exportCANmessageCheckBoxBLF = new ModernCheckBox();
            this.ui_exportSignalValuesCheckBox = new ModernCheckBox();
            this.ui_exportCANmessageCheckBoxASC = new ModernCheckBox();
            this.ui_exportGraphDataLogfileSpanGroupBox = new ModernGroupBox();
            this.ui_exportGraphDataHigherSpanTextBox = new ModernTextBox();
            this.ui_exportGraphDataLowerSpanTextBox = new ModernTextBox();
            this.ui_exportGraphDataHigherSpanTrackBar = new System.Windows.Forms.TrackBar();
            this.ui_exportGraphDataLowerSpanTrackbar = new System.Windows.Forms.TrackBar();
            this.ui_ExportGraphDataExportButton = new ModernButtonDefault();
            this.ui_ExportGraphDataCancelButton = new ModernButtonDefault();
            this.ui_ExportGraphDataHelpButton = new ModernButtonDefault();
            this.ui_loggingBehaviourGroupBox = new ModernGroupBox();
            this.ui_CompressLogDataCheckBox = new ModernCheckBox();
            this.ui_signalNamesInClearTextCheckBox = new ModernCheckBox();
            this.ui_messageNameInClearTextCheckBox = new ModernCheckBox();
            this.ui_exportGraphDataSpanBar = new ExportGraphDataSpanBar();
            this.ui_exportGraphDataSettingsGroupBox.SuspendLayout();
            this.ui_exportGraphDataLogfileSpanGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ui_exportGraphDataHigherSpanTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_exportGraphDataLowerSpanTrackbar)).BeginInit();
            this.ui_loggingBehaviourGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ui_exportGraphDataSettingsGroupBox
            // 
            this.ui_exportGraphDataSettingsGroupBox.Controls.Add(this.ui_exportCANmessageCheckBoxBLF);
            this.ui_exportGraphDataSettingsGroupBox.Controls.Add(this.ui_exportSignalValuesCheckBox);
            this.ui_exportGraphDataSettingsGroupBox.Controls.Add(this.ui_exportCANmessageCheckBoxASC);
            this.ui_exportGraphDataSettingsGroupBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ui_exportGraphDataSettingsGroupBox.Location = new System.Drawing.Point(10, 10);
            this.ui_exportGraphDataSettingsGroupBox.Name = "ui_exportGraphDataSettingsGroupBox";
            this.ui_exportGraphDataSettingsGroupBox.Size = new System.Drawing.Size(385, 90);
            this.ui_exportGraphDataSettingsGroupBox.TabIndex = 0;
            this.ui_exportGraphDataSettingsGroupBox.TabStop = false;
            this.ui_exportGraphDataSettingsGroupBox.Text = "Export settings";
            // 
            // ui_exportCANmessageCheckBoxBLF
            // 
            this.ui_exportCANmessageCheckBoxBLF.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ui_exportCANmessageCheckBoxBLF.Location = new System.Drawing.Point(10, 40);
            this.ui_exportCANmessageCheckBoxBLF.Name = "ui_exportCANmessageCheckBoxBLF";
            this.ui_exportCANmessageCheckBoxBLF.Size = new System.Drawing.Size(240, 19);
            this.ui_exportCANmessageCheckBoxBLF.TabIndex = 2;
            this.ui_exportCANmessageCheckBoxBLF.Text = "Export CAN messages (.blf)";
            this.ui_exportCANmessageCheckBoxBLF.UseVisualStyleBackColor = true;
            this.ui_exportCANmessageCheckBoxBLF.CheckedChanged += new System.EventHandler(this.ui_exportGraphDataCheckBox_CheckedChanged);
            // 
            // ui_exportSignalValuesCheckBox
            // 
            this.ui_exportSignalValuesCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ui_exportSignalValuesCheckBox.Location = new System.Drawing.Point(10, 62);
            this.ui_exportSignalValuesCheckBox.Name = "ui_exportSignalValuesCheckBox";
            this.ui_exportSignalValuesCheckBox.Size = new System.Drawing.Size(240, 19);
            this.ui_exportSignalValuesCheckBox.TabIndex = 1;
            this.ui_exportSignalValuesCheckBox.Text = "Export signal values (.csv)";
            this.ui_exportSignalValuesCheckBox.UseVisualStyleBackColor = true;
            this.ui_exportSignalValuesCheckBox.CheckedChanged += new System.EventHandler(this.ui_exportGraphDataCheckBox_CheckedChanged);
            // 
            // ui_exportCANmessageCheckBoxASC
            // 
            this.ui_exportCANmessageCheckBoxASC.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ui_exportCANmessageCheckBoxASC.Checked = true;
            this.ui_exportCANmessageCheckBoxASC.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ui_exportCANmessageCheckBoxASC.Location = new System.Drawing.Point(10, 18);
            this.ui_exportCANmessageCheckBoxASC.Name = "ui_exportCANmessageCheckBoxASC";
            this.ui_exportCANmessageCheckBoxASC.Size = new System.Drawing.Size(240, 19);
            this.ui_exportCANmessageCheckBoxASC.TabIndex = 0;
            this.ui_exportCANmessageCheckBoxASC.Text = "Export CAN messages (.asc / .txt)";
            this.ui_exportCANmessageCheckBoxASC.UseVisualStyleBackColor = true;
            this.ui_exportCANmessageCheckBoxASC.CheckedChanged += new System.EventHandler(this.ui_exportGraphDataCheckBox_CheckedChanged);
            // 
            // ui_exportGraphDataLogfileSpanGroupBox
            // 
            this.ui_exportGraphDataLogfileSpanGroupBox.Controls.Add(this.ui_exportGraphDataSpanBar);
            this.ui_exportGraphDataLogfileSpanGroupBox.Controls.Add(this.ui_exportGraphDataHigherSpanTextBox);
            this.ui_exportGraphDataLogfileSpanGroupBox.Controls.Add(this.ui_exportGraphDataLowerSpanTextBox);
            this.ui_exportGraphDataLogfileSpanGroupBox.Controls.Add(this.ui_exportGraphDataHigherSpanTrackBar);
            this.ui_exportGraphDataLogfileSpanGroupBox.Controls.Add(this.ui_exportGraphDataLowerSpanTrackbar);
            this.ui_exportGraphDataLogfileSpanGroupBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ui_exportGraphDataLogfileSpanGroupBox.Location = new System.Drawing.Point(10, 110);
            this.ui_exportGraphDataLogfileSpanGroupBox.Name = "ui_exportGraphDataLogfileSpanGroupBox";
            this.ui_exportGraphDataLogfileSpanGroupBox.Size = new System.Drawing.Size(780, 145);
            this.ui_exportGraphDataLogfileSpanGroupBox.TabIndex = 1;
            this.ui_exportGraphDataLogfileSpanGroupBox.TabStop = false;
            this.ui_exportGraphDataLogfileSpanGroupBox.Text = "Logfile span";
            // 
            // ui_exportGraphDataHigherSpanTextBox
            // 
            this.ui_exportGraphDataHigherSpanTextBox.Location = new System.Drawing.Point(20, 100);
            this.ui_exportGraphDataHigherSpanTextBox.Name = "ui_exportGraphDataHigherSpanTextBox";
            this.ui_exportGraphDataHigherSpanTextBox.Size = new System.Drawing.Size(100, 25);
            this.ui_exportGraphDataHigherSpanTextBox.TabIndex = 3;
            this.ui_exportGraphDataHigherSpanTextBox.Text = "00:00:00";
            this.ui_exportGraphDataHigherSpanTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ui_exportGraphDataHigherSpanTextBox.Enter += new System.EventHandler(this.ui_exportGraphDataTextBox_Enter);
            // 
            // ui_exportGraphDataLowerSpanTextBox
            // 
            this.ui_exportGraphDataLowerSpanTextBox.Location = new System.Drawing.Point(20, 30);
            this.ui_exportGraphDataLowerSpanTextBox.Name = "ui_exportGraphDataLowerSpanTextBox";
            this.ui_exportGraphDataLowerSpanTextBox.Size = new System.Drawing.Size(100, 25);
            this.ui_exportGraphDataLowerSpanTextBox.TabIndex = 2;
            this.ui_exportGraphDataLowerSpanTextBox.Text = "00:00:00";
            this.ui_exportGraphDataLowerSpanTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ui_exportGraphDataLowerSpanTextBox.Enter += new System.EventHandler(this.ui_exportGraphDataTextBox_Enter);
            // 
            // ui_exportGraphDataHigherSpanTrackBar
            // 
            this.ui_exportGraphDataHigherSpanTrackBar.LargeChange = 10;
            this.ui_exportGraphDataHigherSpanTrackBar.Location = new System.Drawing.Point(130, 95);
            this.ui_exportGraphDataHigherSpanTrackBar.Maximum = 30;
            this.ui_exportGraphDataHigherSpanTrackBar.Name = "ui_exportGraphDataHigherSpanTrackBar";
            this.ui_exportGraphDataHigherSpanTrackBar.Size = new System.Drawing.Size(640, 45);
            this.ui_exportGraphDataHigherSpanTrackBar.TabIndex = 1;
            this.ui_exportGraphDataHigherSpanTrackBar.TabStop = false;
            this.ui_exportGraphDataHigherSpanTrackBar.TickFrequency = 10;
            this.ui_exportGraphDataHigherSpanTrackBar.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.ui_exportGraphDataHigherSpanTrackBar.Value = 30;
            // 
            // ui_exportGraphDataLowerSpanTrackbar
            // 
            this.ui_exportGraphDataLowerSpanTrackbar.LargeChange = 10;
            this.ui_exportGraphDataLowerSpanTrackbar.Location = new System.Drawing.Point(130, 20);
            this.ui_exportGraphDataLowerSpanTrackbar.Maximum = 30;
            this.ui_exportGraphDataLowerSpanTrackbar.Name = "ui_exportGraphDataLowerSpanTrackbar";
            this.ui_exportGraphDataLowerSpanTrackbar.Size = new System.Drawing.Size(640, 45);
            this.ui_exportGraphDataLowerSpanTrackbar.TabIndex = 0;
            this.ui_exportGraphDataLowerSpanTrackbar.TabStop = false;
            this.ui_exportGraphDataLowerSpanTrackbar.TickFrequency = 10;
            // 
            // ui_ExportGraphDataExportButton
            // 
            this.ui_ExportGraphDataExportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ui_ExportGraphDataExportButton.BackColor = System.Drawing.SystemColors.Control;
            this.ui_ExportGraphDataExportButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ui_ExportGraphDataExportButton.Location = new System.Drawing.Point(555, 260);
            this.ui_ExportGraphDataExportButton.Margin = new System.Windows.Forms.Padding(0);
            this.ui_ExportGraphDataExportButton.Name = "ui_ExportGraphDataExportButton";
            this.ui_ExportGraphDataExportButton.Size = new System.Drawing.Size(75, 25);
            this.ui_ExportGraphDataExportButton.TabIndex = 4;
            this.ui_ExportGraphDataExportButton.Text = "Export";
            this.ui_ExportGraphDataExportButton.UseVisualStyleBackColor = false;
            // 
            // ui_ExportGraphDataCancelButton
            // 
            this.ui_ExportGraphDataCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ui_ExportGraphDataCancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.ui_ExportGraphDataCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ui_ExportGraphDataCancelButton.Location = new System.Drawing.Point(635, 260);
            this.ui_ExportGraphDataCancelButton.Margin = new System.Windows.Forms.Padding(0);
            this.ui_ExportGraphDataCancelButton.Name = "ui_ExportGraphDataCancelButton";
            this.ui_ExportGraphDataCancelButton.Size = new System.Drawing.Size(75, 25);
            this.ui_ExportGraphDataCancelButton.TabIndex = 5;
            this.ui_ExportGraphDataCancelButton.Text = "Cancel";
            this.ui_ExportGraphDataCancelButton.UseVisualStyleBackColor = false;
            // 
            // ui_ExportGraphDataHelpButton
            // 
            this.ui_ExportGraphDataHelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ui_ExportGraphDataHelpButton.BackColor = System.Drawing.SystemColors.Control;
            this.ui_ExportGraphDataHelpButton.Location = new System.Drawing.Point(715, 260);
            this.ui_ExportGraphDataHelpButton.Margin = new System.Windows.Forms.Padding(0);
            this.ui_ExportGraphDataHelpButton.Name = "ui_ExportGraphDataHelpButton";
            this.ui_ExportGraphDataHelpButton.Size = new System.Drawing.Size(75, 25);
            this.ui_ExportGraphDataHelpButton.TabIndex = 6;
            this.ui_ExportGraphDataHelpButton.Text = "Help";
            this.ui_ExportGraphDataHelpButton.UseVisualStyleBackColor = false;
            this.ui_ExportGraphDataHelpButton.Click += new System.EventHandler(this.ui_ExportGraphDataHelpButton_Click);
            // 
            // ui_loggingBehaviourGroupBox
            // 
            this.ui_loggingBehaviourGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ui_loggingBehaviourGroupBox.Controls.Add(this.ui_CompressLogDataCheckBox);
            this.ui_loggingBehaviourGroupBox.Controls.Add(this.ui_signalNamesInClearTextCheckBox);
            this.ui_loggingBehaviourGroupBox.Controls.Add(this.ui_messageNameInClearTextCheckBox);
            this.ui_loggingBehaviourGroupBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ui_loggingBehaviourGroupBox.Location = new System.Drawing.Point(405, 10);
            this.ui_loggingBehaviourGroupBox.Name = "ui_loggingBehaviourGroupBox";
            this.ui_loggingBehaviourGroupBox.Size = new System.Drawing.Size(385, 90);
            this.ui_loggingBehaviourGroupBox.TabIndex = 7;
            this.ui_loggingBehaviourGroupBox.TabStop = false;
            this.ui_loggingBehaviourGroupBox.Text = "Logging behavior";
            // 
            // ui_CompressLogDataCheckBox
            // 
            this.ui_CompressLogDataCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ui_CompressLogDataCheckBox.Enabled = false;
            this.ui_CompressLogDataCheckBox.Location = new System.Drawing.Point(10, 62);
            this.ui_CompressLogDataCheckBox.Name = "ui_CompressLogDataCheckBox";
            this.ui_CompressLogDataCheckBox.Size = new System.Drawing.Size(240, 19);
            this.ui_CompressLogDataCheckBox.TabIndex = 9;
            this.ui_CompressLogDataCheckBox.Text = "Compress log data (BLF)";
            this.ui_CompressLogDataCheckBox.CheckedChanged += new System.EventHandler(this.ui_loggingBehaviorCheckBox_CheckedChanged);
            // 
            // ui_signalNamesInClearTextCheckBox
            // 
            this.ui_signalNamesInClearTextCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ui_signalNamesInClearTextCheckBox.Location = new System.Drawing.Point(10, 40);
            this.ui_signalNamesInClearTextCheckBox.Name = "ui_signalNamesInClearTextCheckBox";
            this.ui_signalNamesInClearTextCheckBox.Size = new System.Drawing.Size(240, 19);
            this.ui_signalNamesInClearTextCheckBox.TabIndex = 8;
            this.ui_signalNamesInClearTextCheckBox.Text = "Export signal names in clear text";
            this.ui_signalNamesInClearTextCheckBox.CheckedChanged += new System.EventHandler(this.ui_loggingBehaviorCheckBox_CheckedChanged);
            // 
            // ui_messageNameInClearTextCheckBox
            // 
            this.ui_messageNameInClearTextCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ui_messageNameInClearTextCheckBox.Location = new System.Drawing.Point(10, 18);
            this.ui_messageNameInClearTextCheckBox.Name = "ui_messageNameInClearTextCheckBox";
            this.ui_messageNameInClearTextCheckBox.Size = new System.Drawing.Size(240, 19);
            this.ui_messageNameInClearTextCheckBox.TabIndex = 7;
            this.ui_messageNameInClearTextCheckBox.Text = "Export message names in clear text";
            this.ui_messageNameInClearTextCheckBox.CheckedChanged += new System.EventHandler(this.ui_loggingBehaviorCheckBox_CheckedChanged);
            // 
            // ui_exportGraphDataSpanBar
            // 
            this.ui_exportGraphDataSpanBar.BackColor = System.Drawing.Color.White;
            this.ui_exportGraphDataSpanBar.ForeColor = System.Drawing.Color.LightBlue;
            this.ui_exportGraphDataSpanBar.Location = new System.Drawing.Point(140, 60);
            this.ui_exportGraphDataSpanBar.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.ui_exportGraphDataSpanBar.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ui_exportGraphDataSpanBar.Name = "ui_exportGraphDataSpanBar";
            this.ui_exportGraphDataSpanBar.Size = new System.Drawing.Size(620, 25);
            this.ui_exportGraphDataSpanBar.StartPoint = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ui_exportGraphDataSpanBar.StopPoint = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.ui_exportGraphDataSpanBar.TabIndex = 5;
            // 
            // ExportGraphDataForm
            // 
            this.AcceptButton = this.ui_ExportGraphDataExportButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.ui_ExportGraphDataCancelButton;
            this.ClientSize = new System.Drawing.Size(804, 293);
            this.Controls.Add(this.ui_loggingBehaviourGroupBox);
            this.Controls.Add(this.ui_ExportGraphDataHelpButton);
            this.Controls.Add(this.ui_ExportGraphDataCancelButton);
            this.Controls.Add(this.ui_ExportGraphDataExportButton);
            this.Controls.Add(this.ui_exportGraphDataLogfileSpanGroupBox);
            this.Controls.Add(this.ui_exportGraphDataSettingsGroupBox);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            this.KeyPreview = true;
            this.Name = "ExportGraphDataForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Graph Data";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ExportGraphDataForm_KeyDown);
            this.ui_exportGraphDataSettingsGroupBox.ResumeLayout(false);
            this.ui_exportGraphDataLogfileSpanGroupBox.ResumeLayout(false);
            this.ui_exportGraphDataLogfileSpanGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ui_exportGraphDataHigherSpanTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_exportGraphDataLowerSpanTrackbar)).EndInit();
            this.ui_loggingBehaviourGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private ModernGroupBox ui_exportGraphDataSettingsGroupBox;
        private ModernGroupBox ui_exportGraphDataLogfileSpanGroupBox;
        private ModernCheckBox ui_exportCANmessageCheckBoxASC;
        private ModernCheckBox ui_exportSignalValuesCheckBox;
        private System.Windows.Forms.TrackBar ui_exportGraphDataHigherSpanTrackBar;
        private System.Windows.Forms.TrackBar ui_exportGraphDataLowerSpanTrackbar;
        private ModernTextBox ui_exportGraphDataHigherSpanTextBox;
        private ModernTextBox ui_exportGraphDataLowerSpanTextBox;
        private ModernButtonDefault ui_ExportGraphDataExportButton;
        private ModernButtonDefault ui_ExportGraphDataCancelButton;
        private ModernButtonDefault ui_ExportGraphDataHelpButton;
        private ExportGraphDataSpanBar ui_exportGraphDataSpanBar;
        private ModernGroupBox ui_loggingBehaviourGroupBox;
        private ModernCheckBox ui_signalNamesInClearTextCheckBox;
        private ModernCheckBox ui_messageNameInClearTextCheckBox;
        private ModernCheckBox ui_exportCANmessageCheckBoxBLF;
        private ModernCheckBox ui_CompressLogDataCheckBox;
    }
}
