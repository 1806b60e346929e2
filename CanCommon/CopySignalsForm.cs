/*
 * Modal dialog that lists the signals it is given and appends the ones the user picks to a list
 * owned by the caller. The caller's output list object is kept in a field and filled in place, so
 * the caller sees additions through that same object, and nothing else is returned. Add and Add
 * all close with DialogResult.OK. Close uses DialogResult.Cancel and leaves the output list
 * unchanged.
 */
using DBCReader;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CanCommon
{
    public class CopySignalsForm : Form
    {
        List<DBCSignal> _signalListIn;
        List<DBCSignal> _selectedSignalsList;
        List<DBCSignal> _signalListOut;

        public CopySignalsForm(List<DBCSignal> SignalListIn, ref List<DBCSignal> SignalListOut)
        {
            _selectedSignalsList = new List<DBCSignal>();

            _signalListIn = SignalListIn;
            _signalListOut = SignalListOut;

            InitializeComponent();
            UpdateSignalList();
        }

        /// <summary>
        /// Rebuilds the rows from the input list; with a null input the view is simply left empty.
        /// </summary>
        public void UpdateSignalList()
        {
            this.CopySignalslistView.Items.Clear();

            if (this._signalListIn != null)
            {
                foreach (DBCSignal sig in this._signalListIn)
                {
                    this.CopySignalslistView.Items.Add(new ExtendedLVItem(sig));
                }
                this.CopySignalslistView.Invalidate();
            }
        }

        /// <summary>
        /// Each selected row is matched back to the input list by comparing its SignalReference
        /// with ==, and the first match is appended, so output order follows SelectedItems and a
        /// row with no match adds nothing.
        /// </summary>
        private void CopySelectedSignalsToReturnSignalList()
        {
            foreach (ExtendedLVItem curSigOut in this.CopySignalslistView.SelectedItems)
            {
                foreach (DBCSignal curSigRef in this._signalListIn)
                {
                    if (curSigRef == curSigOut.SignalReference)
                    {
                        _signalListOut.Add(curSigRef);
                        break;
                    }
                }
            }
        }

        private void ui_btnCopy_Click(object sender, EventArgs e)
        {
            // With no rows selected this still closes with OK and adds nothing.
            if (this.CopySignalslistView.SelectedItems.Count > 0)
            {
                CopySelectedSignalsToReturnSignalList();
            }
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void ui_btnCopyAll_Click(object sender, EventArgs e)
        {
            // Appends every input signal without checking what the output list already holds, so
            // signals already present in it appear again.
            _signalListOut.AddRange(_signalListIn);
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void ui_btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.CopySignalslistView = new System.Windows.Forms.ListView();
            this.ui_signalNameHeader = new System.Windows.Forms.ColumnHeader();
            this.ui_messageHeader = new System.Windows.Forms.ColumnHeader();
            this.ui_databaseHeader = new System.Windows.Forms.ColumnHeader();
            this.ui_btnCopy = new ModernButtonDefault();
            this.ui_btnCopyAll = new ModernButtonDefault();
            this.ui_btnCancel = new ModernButtonDefault();
            this.SuspendLayout();
            // 
            // CopySignalslistView
            // 
            this.CopySignalslistView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ui_signalNameHeader,
            this.ui_messageHeader,
            this.ui_databaseHeader});
            this.CopySignalslistView.FullRowSelect = true;
            this.CopySignalslistView.HideSelection = false;
            this.CopySignalslistView.Location = new System.Drawing.Point(10, 10);
            this.CopySignalslistView.Name = "CopySignalslistView";
            this.CopySignalslistView.Size = new System.Drawing.Size(422, 250);
            this.CopySignalslistView.TabIndex = 1;
            this.CopySignalslistView.UseCompatibleStateImageBehavior = false;
            this.CopySignalslistView.View = System.Windows.Forms.View.Details;
            // 
            // ui_signalNameHeader
            // 
            this.ui_signalNameHeader.Text = "Signal Name";
            this.ui_signalNameHeader.Width = 200;
            // 
            // ui_messageHeader
            // 
            this.ui_messageHeader.Text = "Message Name";
            this.ui_messageHeader.Width = 100;
            // 
            // ui_databaseHeader
            // 
            this.ui_databaseHeader.Text = "Database";
            this.ui_databaseHeader.Width = 100;
            // 
            // ui_btnCopy
            // 
            this.ui_btnCopy.BackColor = System.Drawing.SystemColors.Control;
            this.ui_btnCopy.Location = new System.Drawing.Point(198, 265);
            this.ui_btnCopy.Name = "ui_btnCopy";
            this.ui_btnCopy.Size = new System.Drawing.Size(75, 25);
            this.ui_btnCopy.TabIndex = 2;
            this.ui_btnCopy.Text = "Add";
            this.ui_btnCopy.UseVisualStyleBackColor = false;
            this.ui_btnCopy.IsMainButton = true;
            this.ui_btnCopy.Click += new System.EventHandler(this.ui_btnCopy_Click);
            // 
            // ui_btnCopyAll
            // 
            this.ui_btnCopyAll.BackColor = System.Drawing.SystemColors.Control;
            this.ui_btnCopyAll.Location = new System.Drawing.Point(278, 265);
            this.ui_btnCopyAll.Name = "ui_btnCopyAll";
            this.ui_btnCopyAll.Size = new System.Drawing.Size(75, 25);
            this.ui_btnCopyAll.TabIndex = 3;
            this.ui_btnCopyAll.Text = "Add all";
            this.ui_btnCopyAll.UseVisualStyleBackColor = false;
            this.ui_btnCopyAll.Click += new System.EventHandler(this.ui_btnCopyAll_Click);
            // 
            // ui_btnCancel
            // 
            this.ui_btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.ui_btnCancel.Location = new System.Drawing.Point(358, 265);
            this.ui_btnCancel.Name = "ui_btnCancel";
            this.ui_btnCancel.Size = new System.Drawing.Size(75, 25);
            this.ui_btnCancel.TabIndex = 4;
            this.ui_btnCancel.Text = "Close";
            this.ui_btnCancel.UseVisualStyleBackColor = false;
            this.ui_btnCancel.Click += new System.EventHandler(this.ui_btnCancel_Click);
            // 
            // CopySignalsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(441, 297);
            this.Controls.Add(this.ui_btnCancel);
            this.Controls.Add(this.ui_btnCopyAll);
            this.Controls.Add(this.ui_btnCopy);
            this.Controls.Add(this.CopySignalslistView);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopySignalsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Copy Signals";
            this.ResumeLayout(false);

        }


        private ListView CopySignalslistView;
        private ColumnHeader ui_signalNameHeader;
        private ColumnHeader ui_messageHeader;
        private ColumnHeader ui_databaseHeader;
        private ModernButtonDefault ui_btnCopy;
        private ModernButtonDefault ui_btnCopyAll;
        private ModernButtonDefault ui_btnCancel;
        #endregion
    }
}
