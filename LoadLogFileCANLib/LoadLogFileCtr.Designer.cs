namespace LoadLogFileCANLib
{
    partial class LoadLogFileCtr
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

    #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
           this.components = new System.ComponentModel.Container();
           this.ui_browseButton = new ModernButtonDefault();
           this.ui_logFilePathLabel = new System.Windows.Forms.Label();
           this.ui_radioButtonAsFastAsPossible = new ModernRadioButton();
           this.ui_radioButtonAtTheRateRecorded = new ModernRadioButton();
           this.ui_playbackChannelComboBox = new ModernComboBox();
           this.ui_playbackChannelLabel = new System.Windows.Forms.Label();
           this.ui_TextBoxToolTip = new System.Windows.Forms.ToolTip ( this.components );
           this.ui_ToolTipLabel = new ModernPathLabel();
           this.ui_ModernGroupBox = new ModernGroupBox();
           this.label1 = new System.Windows.Forms.Label();
           this.ui_playbackModeLabel = new System.Windows.Forms.Label();
           this.ui_checkboxLoopPlaybackBool = new ModernCheckBox();
           this.ui_ModernGroupBox.SuspendLayout();
           this.SuspendLayout();
           // 
           // ui_browseButton
           // 
           this.ui_browseButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
           this.ui_browseButton.BackColor = System.Drawing.SystemColors.Control;
           this.ui_browseButton.BorderColor = System.Drawing.Color.FromArgb ( 125, 125, 125 );
           this.ui_browseButton.CornerRadius = 5;
           this.ui_browseButton.DisabledBorderColor = System.Drawing.Color.FromArgb ( 190, 190, 190 );
           this.ui_browseButton.DisabledFillColor = System.Drawing.Color.FromArgb ( 245, 245, 245 );
           this.ui_browseButton.DisabledTextColor = System.Drawing.Color.FromArgb ( 150, 150, 150 );
           this.ui_browseButton.FillColor = System.Drawing.Color.White;
           this.ui_browseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
           this.ui_browseButton.Font = new System.Drawing.Font ( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.ui_browseButton.ForeColor = System.Drawing.Color.FromArgb ( 35, 35, 35 );
           this.ui_browseButton.HoverBorderColor = System.Drawing.Color.FromArgb ( 115, 115, 115 );
           this.ui_browseButton.HoverFillColor = System.Drawing.Color.FromArgb ( 248, 248, 248 );
           this.ui_browseButton.Location = new System.Drawing.Point ( 306, 69 );
           this.ui_browseButton.Name = "ui_browseButton";
           this.ui_browseButton.PressedBorderColor = System.Drawing.Color.FromArgb ( 105, 105, 105 );
           this.ui_browseButton.PressedFillColor = System.Drawing.Color.FromArgb ( 242, 242, 242 );
           this.ui_browseButton.Size = new System.Drawing.Size ( 75, 25 );
           this.ui_browseButton.TabIndex = 1;
           this.ui_browseButton.Text = "Browse...";
           this.ui_browseButton.UseVisualStyleBackColor = false;
           this.ui_browseButton.Click += new System.EventHandler ( this.browseBtn_Click );
           // 
           // ui_logFilePathLabel
           // 
           this.ui_logFilePathLabel.AutoSize = true;
           this.ui_logFilePathLabel.Font = new System.Drawing.Font ( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.ui_logFilePathLabel.Location = new System.Drawing.Point ( 10, 45 );
           this.ui_logFilePathLabel.Name = "ui_logFilePathLabel";
           this.ui_logFilePathLabel.Size = new System.Drawing.Size ( 70, 15 );
           this.ui_logFilePathLabel.TabIndex = 2;
           this.ui_logFilePathLabel.Text = "Log File Path";
           // 
           // ui_radioButtonAsFastAsPossible
           // 
           this.ui_radioButtonAsFastAsPossible.AutoSize = true;
           this.ui_radioButtonAsFastAsPossible.BackColor = System.Drawing.SystemColors.Control;
           this.ui_radioButtonAsFastAsPossible.BorderColor = System.Drawing.Color.FromArgb ( 160, 160, 160 );
           this.ui_radioButtonAsFastAsPossible.Checked = true;
           this.ui_radioButtonAsFastAsPossible.CheckedColor = System.Drawing.Color.FromArgb ( 0, 120, 215 );
           this.ui_radioButtonAsFastAsPossible.CheckedHoverColor = System.Drawing.Color.FromArgb ( 0, 105, 190 );
           this.ui_radioButtonAsFastAsPossible.CircleSize = 13;
           this.ui_radioButtonAsFastAsPossible.DisabledBorderColor = System.Drawing.Color.FromArgb ( 200, 200, 200 );
           this.ui_radioButtonAsFastAsPossible.DisabledCheckedColor = System.Drawing.Color.FromArgb ( 170, 170, 170 );
           this.ui_radioButtonAsFastAsPossible.DisabledRadioBackColor = System.Drawing.Color.FromArgb ( 242, 242, 242 );
           this.ui_radioButtonAsFastAsPossible.DisabledTextColor = System.Drawing.Color.FromArgb ( 150, 150, 150 );
           this.ui_radioButtonAsFastAsPossible.DotSize = 7;
           this.ui_radioButtonAsFastAsPossible.Font = new System.Drawing.Font ( "Segoe UI", 8.9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.ui_radioButtonAsFastAsPossible.ForeColor = System.Drawing.Color.FromArgb ( 30, 30, 30 );
           this.ui_radioButtonAsFastAsPossible.HoverBorderColor = System.Drawing.Color.FromArgb ( 120, 120, 120 );
           this.ui_radioButtonAsFastAsPossible.HoverRadioBackColor = System.Drawing.Color.FromArgb ( 248, 248, 248 );
           this.ui_radioButtonAsFastAsPossible.Location = new System.Drawing.Point ( 13, 115 );
           this.ui_radioButtonAsFastAsPossible.Name = "ui_radioButtonAsFastAsPossible";
           this.ui_radioButtonAsFastAsPossible.RadioBackColor = System.Drawing.Color.White;
           this.ui_radioButtonAsFastAsPossible.Size = new System.Drawing.Size ( 105, 19 );
           this.ui_radioButtonAsFastAsPossible.TabIndex = 3;
           this.ui_radioButtonAsFastAsPossible.TabStop = true;
           this.ui_radioButtonAsFastAsPossible.Text = "Maximum Rate";
           this.ui_TextBoxToolTip.SetToolTip ( this.ui_radioButtonAsFastAsPossible, "Play as fast as possible" );
           this.ui_radioButtonAsFastAsPossible.TextLeftPadding = 5;
           this.ui_radioButtonAsFastAsPossible.UseParentBackColor = true;
           this.ui_radioButtonAsFastAsPossible.UseVisualStyleBackColor = true;
           this.ui_radioButtonAsFastAsPossible.Click += new System.EventHandler ( this.radioButtonAsFastAsPossibleClick );
           // 
           // ui_radioButtonAtTheRateRecorded
           // 
           this.ui_radioButtonAtTheRateRecorded.AutoSize = true;
           this.ui_radioButtonAtTheRateRecorded.BackColor = System.Drawing.SystemColors.Control;
           this.ui_radioButtonAtTheRateRecorded.BorderColor = System.Drawing.Color.FromArgb ( 160, 160, 160 );
           this.ui_radioButtonAtTheRateRecorded.CheckedColor = System.Drawing.Color.FromArgb ( 0, 120, 215 );
           this.ui_radioButtonAtTheRateRecorded.CheckedHoverColor = System.Drawing.Color.FromArgb ( 0, 105, 190 );
           this.ui_radioButtonAtTheRateRecorded.CircleSize = 13;
           this.ui_radioButtonAtTheRateRecorded.DisabledBorderColor = System.Drawing.Color.FromArgb ( 200, 200, 200 );
           this.ui_radioButtonAtTheRateRecorded.DisabledCheckedColor = System.Drawing.Color.FromArgb ( 170, 170, 170 );
           this.ui_radioButtonAtTheRateRecorded.DisabledRadioBackColor = System.Drawing.Color.FromArgb ( 242, 242, 242 );
           this.ui_radioButtonAtTheRateRecorded.DisabledTextColor = System.Drawing.Color.FromArgb ( 150, 150, 150 );
           this.ui_radioButtonAtTheRateRecorded.DotSize = 7;
           this.ui_radioButtonAtTheRateRecorded.Font = new System.Drawing.Font ( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.ui_radioButtonAtTheRateRecorded.ForeColor = System.Drawing.Color.FromArgb ( 30, 30, 30 );
           this.ui_radioButtonAtTheRateRecorded.HoverBorderColor = System.Drawing.Color.FromArgb ( 120, 120, 120 );
           this.ui_radioButtonAtTheRateRecorded.HoverRadioBackColor = System.Drawing.Color.FromArgb ( 248, 248, 248 );
           this.ui_radioButtonAtTheRateRecorded.Location = new System.Drawing.Point ( 13, 135 );
           this.ui_radioButtonAtTheRateRecorded.Name = "ui_radioButtonAtTheRateRecorded";
           this.ui_radioButtonAtTheRateRecorded.RadioBackColor = System.Drawing.Color.White;
           this.ui_radioButtonAtTheRateRecorded.Size = new System.Drawing.Size ( 101, 19 );
           this.ui_radioButtonAtTheRateRecorded.TabIndex = 4;
           this.ui_radioButtonAtTheRateRecorded.TabStop = true;
           this.ui_radioButtonAtTheRateRecorded.Text = "Recorded Rate";
           this.ui_TextBoxToolTip.SetToolTip ( this.ui_radioButtonAtTheRateRecorded, "Play at the recorded speed" );
           this.ui_radioButtonAtTheRateRecorded.TextLeftPadding = 5;
           this.ui_radioButtonAtTheRateRecorded.UseParentBackColor = true;
           this.ui_radioButtonAtTheRateRecorded.UseVisualStyleBackColor = true;
           this.ui_radioButtonAtTheRateRecorded.Click += new System.EventHandler ( this.radioButtonAtTheRateRecordedClick );
           // 
           // ui_playbackChannelComboBox
           // 
           this.ui_playbackChannelComboBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                       | System.Windows.Forms.AnchorStyles.Right ) ) );
           this.ui_playbackChannelComboBox.ArrowColor = System.Drawing.Color.FromArgb ( 70, 70, 70 );
           this.ui_playbackChannelComboBox.BackColor = System.Drawing.Color.White;
           this.ui_playbackChannelComboBox.BorderColor = System.Drawing.Color.FromArgb ( 180, 180, 180 );
           this.ui_playbackChannelComboBox.BorderRadius = 3;
           this.ui_playbackChannelComboBox.DisabledArrowColor = System.Drawing.Color.FromArgb ( 150, 150, 150 );
           this.ui_playbackChannelComboBox.DisabledBackColor = System.Drawing.Color.FromArgb ( 240, 240, 240 );
           this.ui_playbackChannelComboBox.DisabledBorderColor = System.Drawing.Color.FromArgb ( 205, 205, 205 );
           this.ui_playbackChannelComboBox.DisabledForeColor = System.Drawing.Color.FromArgb ( 150, 150, 150 );
           this.ui_playbackChannelComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
           this.ui_playbackChannelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
           this.ui_playbackChannelComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
           this.ui_playbackChannelComboBox.Font = new System.Drawing.Font ( "Segoe UI", 9F );
           this.ui_playbackChannelComboBox.ForeColor = System.Drawing.Color.FromArgb ( 30, 30, 30 );
           this.ui_playbackChannelComboBox.FormattingEnabled = true;
           this.ui_playbackChannelComboBox.HoverBackColor = System.Drawing.Color.FromArgb ( 250, 250, 250 );
           this.ui_playbackChannelComboBox.IntegralHeight = false;
           this.ui_playbackChannelComboBox.ItemHeight = 17;
           this.ui_playbackChannelComboBox.Location = new System.Drawing.Point ( 120, 17 );
           this.ui_playbackChannelComboBox.MaxDropDownItems = 20;
           this.ui_playbackChannelComboBox.Name = "ui_playbackChannelComboBox";
           this.ui_playbackChannelComboBox.SelectionBackColor = System.Drawing.Color.FromArgb ( 230, 240, 255 );
           this.ui_playbackChannelComboBox.SelectionForeColor = System.Drawing.Color.FromArgb ( 30, 30, 30 );
           this.ui_playbackChannelComboBox.Size = new System.Drawing.Size ( 260, 23 );
           this.ui_playbackChannelComboBox.TabIndex = 5;
           this.ui_TextBoxToolTip.SetToolTip ( this.ui_playbackChannelComboBox, "Channel to play the log file on" );
           this.ui_playbackChannelComboBox.SelectedIndexChanged += new System.EventHandler ( this.playbackChannelCombo_SelectedIndexChanged );
           // 
           // ui_playbackChannelLabel
           // 
           this.ui_playbackChannelLabel.Font = new System.Drawing.Font ( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.ui_playbackChannelLabel.Location = new System.Drawing.Point ( 10, 20 );
           this.ui_playbackChannelLabel.Name = "ui_playbackChannelLabel";
           this.ui_playbackChannelLabel.Size = new System.Drawing.Size ( 105, 16 );
           this.ui_playbackChannelLabel.TabIndex = 8;
           this.ui_playbackChannelLabel.Text = "Playback Channel";
           this.ui_playbackChannelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
           // 
           // ui_ToolTipLabel
           // 
           this.ui_ToolTipLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                       | System.Windows.Forms.AnchorStyles.Right ) ) );
           this.ui_ToolTipLabel.BackColor = System.Drawing.SystemColors.ControlLight;
           this.ui_ToolTipLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
           this.ui_ToolTipLabel.Location = new System.Drawing.Point ( 120, 44 );
           this.ui_ToolTipLabel.Name = "ui_ToolTipLabel";
           this.ui_ToolTipLabel.Size = new System.Drawing.Size ( 260, 21 );
           this.ui_ToolTipLabel.TabIndex = 9;
           // 
           // ui_checkboxLoopPlaybackBool
           // 
           this.ui_checkboxLoopPlaybackBool.BackColor = System.Drawing.SystemColors.Control;
           this.ui_checkboxLoopPlaybackBool.BorderColor = System.Drawing.Color.FromArgb ( 160, 160, 160 );
           this.ui_checkboxLoopPlaybackBool.BoxBackColor = System.Drawing.Color.White;
           this.ui_checkboxLoopPlaybackBool.BoxCornerRadius = 3;
           this.ui_checkboxLoopPlaybackBool.BoxSize = 13;
           this.ui_checkboxLoopPlaybackBool.CheckedBackColor = System.Drawing.Color.FromArgb ( 0, 120, 215 );
           this.ui_checkboxLoopPlaybackBool.CheckedHoverBackColor = System.Drawing.Color.FromArgb ( 0, 105, 190 );
           this.ui_checkboxLoopPlaybackBool.CheckMarkColor = System.Drawing.Color.White;
           this.ui_checkboxLoopPlaybackBool.DisabledBorderColor = System.Drawing.Color.FromArgb ( 200, 200, 200 );
           this.ui_checkboxLoopPlaybackBool.DisabledBoxBackColor = System.Drawing.Color.FromArgb ( 242, 242, 242 );
           this.ui_checkboxLoopPlaybackBool.DisabledCheckedBackColor = System.Drawing.Color.FromArgb ( 190, 190, 190 );
           this.ui_checkboxLoopPlaybackBool.DisabledCheckMarkColor = System.Drawing.Color.White;
           this.ui_checkboxLoopPlaybackBool.DisabledTextColor = System.Drawing.Color.FromArgb ( 150, 150, 150 );
           this.ui_checkboxLoopPlaybackBool.Font = new System.Drawing.Font ( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.ui_checkboxLoopPlaybackBool.ForeColor = System.Drawing.Color.FromArgb ( 30, 30, 30 );
           this.ui_checkboxLoopPlaybackBool.HoverBorderColor = System.Drawing.Color.FromArgb ( 120, 120, 120 );
           this.ui_checkboxLoopPlaybackBool.HoverBoxBackColor = System.Drawing.Color.FromArgb ( 248, 248, 248 );
           this.ui_checkboxLoopPlaybackBool.Location = new System.Drawing.Point ( 153, 115 );
           this.ui_checkboxLoopPlaybackBool.Name = "ui_checkboxLoopPlaybackBool";
           this.ui_checkboxLoopPlaybackBool.Size = new System.Drawing.Size ( 120, 19 );
           this.ui_checkboxLoopPlaybackBool.TabIndex = 11;
           this.ui_checkboxLoopPlaybackBool.Text = "Loop Playback";
           this.ui_checkboxLoopPlaybackBool.TextLeftPadding = 5;
           this.ui_checkboxLoopPlaybackBool.TooltipText = "Restart from the beginning at the end of the file (Recorded Rate only)";
           this.ui_checkboxLoopPlaybackBool.UseParentBackColor = true;
           this.ui_checkboxLoopPlaybackBool.UseVisualStyleBackColor = true;
           // 
           // ui_playbackModeLabel
           // 
           this.ui_playbackModeLabel.Font = new System.Drawing.Font ( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.ui_playbackModeLabel.Location = new System.Drawing.Point ( 150, 95 );
           this.ui_playbackModeLabel.Name = "ui_playbackModeLabel";
           this.ui_playbackModeLabel.Size = new System.Drawing.Size ( 120, 16 );
           this.ui_playbackModeLabel.TabIndex = 12;
           this.ui_playbackModeLabel.Text = "Playback Options";
           this.ui_playbackModeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
           // 
           // ui_ModernGroupBox
           // 
           this.ui_ModernGroupBox.BackColor = System.Drawing.Color.White;
           this.ui_ModernGroupBox.BorderColor = System.Drawing.Color.FromArgb ( 180, 180, 180 );
           this.ui_ModernGroupBox.Controls.Add ( this.ui_checkboxLoopPlaybackBool );
           this.ui_ModernGroupBox.Controls.Add ( this.ui_playbackModeLabel );
           this.ui_ModernGroupBox.Controls.Add ( this.ui_radioButtonAtTheRateRecorded );
           this.ui_ModernGroupBox.Controls.Add ( this.label1 );
           this.ui_ModernGroupBox.Controls.Add ( this.ui_radioButtonAsFastAsPossible );
           this.ui_ModernGroupBox.Controls.Add ( this.ui_playbackChannelLabel );
           this.ui_ModernGroupBox.Controls.Add ( this.ui_browseButton );
           this.ui_ModernGroupBox.Controls.Add ( this.ui_ToolTipLabel );
           this.ui_ModernGroupBox.Controls.Add ( this.ui_playbackChannelComboBox );
           this.ui_ModernGroupBox.Controls.Add ( this.ui_logFilePathLabel );
           this.ui_ModernGroupBox.CornerRadius = 5;
           this.ui_ModernGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
           this.ui_ModernGroupBox.Font = new System.Drawing.Font ( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.ui_ModernGroupBox.ForeColor = System.Drawing.Color.FromArgb ( 40, 40, 40 );
           this.ui_ModernGroupBox.Location = new System.Drawing.Point ( 0, 0 );
           this.ui_ModernGroupBox.Name = "ui_ModernGroupBox";
           this.ui_ModernGroupBox.Padding = new System.Windows.Forms.Padding ( 10, 24, 10, 10 );
           this.ui_ModernGroupBox.Size = new System.Drawing.Size ( 390, 165 );
           this.ui_ModernGroupBox.TabIndex = 10;
           this.ui_ModernGroupBox.TabStop = false;
           this.ui_ModernGroupBox.Text = "Log File Playback Settings";
           this.ui_ModernGroupBox.TextColor = System.Drawing.Color.FromArgb ( 40, 40, 40 );
           // 
           // label1
           // 
           this.label1.Font = new System.Drawing.Font ( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.label1.Location = new System.Drawing.Point ( 10, 95 );
           this.label1.Name = "label1";
           this.label1.Size = new System.Drawing.Size ( 100, 16 );
           this.label1.TabIndex = 10;
           this.label1.Text = "Playback Rate";
           this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
           // 
           // LoadLogFileCtr
           // 
           this.AutoScaleDimensions = new System.Drawing.SizeF ( 6F, 13F );
           this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
           this.BackColor = System.Drawing.SystemColors.Window;
           this.Controls.Add ( this.ui_ModernGroupBox );
           this.Font = new System.Drawing.Font ( "Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)(0) ) );
           this.Name = "LoadLogFileCtr";
           this.Size = new System.Drawing.Size ( 390, 165 );
           this.ui_ModernGroupBox.ResumeLayout ( false );
           this.ui_ModernGroupBox.PerformLayout ();
           this.ResumeLayout ( false );

        }

        #endregion

        private ModernButtonDefault ui_browseButton;
        private System.Windows.Forms.Label ui_logFilePathLabel;
        private ModernRadioButton ui_radioButtonAsFastAsPossible;
        private ModernRadioButton ui_radioButtonAtTheRateRecorded;
        private ModernComboBox ui_playbackChannelComboBox;
        private System.Windows.Forms.Label ui_playbackChannelLabel;
        private System.Windows.Forms.ToolTip ui_TextBoxToolTip;
        private ModernCheckBox ui_checkboxLoopPlaybackBool;
        private System.Windows.Forms.Label ui_playbackModeLabel;
        private ModernPathLabel ui_ToolTipLabel;
        private ModernGroupBox ui_ModernGroupBox;
        private System.Windows.Forms.Label label1;
    }
}
