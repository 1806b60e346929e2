/*
 * Edits the list of database files tied to software channels in a grid whose rows hold a name, a
 * .dbc path, Browse and Edit buttons and a channel chosen from the strings passed to the
 * constructor. The constructor fills the channel binding source and copies the caller's
 * DatabaseGridObj items into a BindingList that becomes the grid's data source, so every later
 * change goes through that list. Browse fills a row's name and path from the file dialog, Edit
 * starts an external editor found through the registry, and the context menu removes the current
 * row. OK passes a copy of the rows to DataBasesManager.Instance.LoadDatabases and closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using log4net;

namespace CanCommon
{
    
    public partial class DataBasesForm : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// True only while SelectionChanged has switched the grid from EditOnEnter to
        /// EditOnKeystrokeOrF2, so that the handler restores EditOnEnter later and never restores a
        /// mode it did not change itself.
        /// </summary>
        private bool _dataGridViewEditsuspended;
        /// <summary>
        /// Bound to the grid and read by GetDBCList, Okbutton_Click and RemoveDBfile; it holds the
        /// caller's DatabaseGridObj objects themselves, so grid edits change those objects.
        /// </summary>
        private BindingList<DatabaseGridObj> _dataGridList = new BindingList<DatabaseGridObj>();

        /// <summary>
        /// availableChannels must not be null because its Length is read; a null DBCList just gives
        /// an empty grid.
        /// </summary>
        public DataBasesForm(string[] availableChannels, System.Collections.Generic.List<DatabaseGridObj> DBCList)
        {
            log.Debug("Initializing");
            
            InitializeComponent();

            // Runs before DataSource is assigned, so the DataBindingComplete and RowsAdded
            // handlers already exist when the initial rows bind.
            MyInitializeComponent();
            //Because of an error when trying to change a value, the columns needs to be assigned before the datasource.
            ui_AssocDatabases.AutoGenerateColumns = false;  //Exception System.InvalidOperationException was thrown: 'Specifying both a DataSource and Columns in a DataGridView is not allowed. (Parameter 'value')'
            // Keeps the channel choices fixed to the strings passed in.
            softwareChannelsListBindingSource.AllowNew = false;     
            for (int i = 0; i < availableChannels.Length; i++)
            {
                softwareChannelsListBindingSource.Add(availableChannels[i]);
            }

            if (DBCList != null)
            {
                for (int i = 0; i < DBCList.Count; i++)
                {
                    _dataGridList.Add(DBCList[i]);
                }
            }

            // Assigned last, after AutoGenerateColumns is off, so only the designer columns show,
            // matched through their DataPropertyName.
            ui_AssocDatabases.DataSource = _dataGridList;
        }

        /// <summary>
        /// The returned list is new, so adding to or removing from it leaves the grid alone, but
        /// its items are the same objects the grid edits.
        /// </summary>
        public System.Collections.Generic.List<DatabaseGridObj> GetDBCList() 
        {
                return new System.Collections.Generic.List<DatabaseGridObj>(_dataGridList);               
        }
            
        private void Okbutton_Click(object sender, EventArgs e)
        {
            log.Debug("Ok button click");

            System.Collections.Generic.List<DatabaseGridObj> DBCList = new System.Collections.Generic.List<DatabaseGridObj>();
            for (int j = 0; j < _dataGridList.Count; j++)
            {
                DBCList.Add(_dataGridList[j]);
            }

            // The manager gets a separate List rather than the BindingList the grid is bound to.
            DataBasesManager.Instance.LoadDatabases(DBCList);

            // Close raises FormClosing, so the information message also appears after OK.
            this.Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            string helpPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documentation", "site", "Database", "associate.html");
            if (System.IO.File.Exists(helpPath))
            {
                try
                {
                    // UseShellExecute lets the HTML page open in its associated program instead of
                    // being run as an executable.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = helpPath,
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
                ModernMessageBox.Show("The Associate Databases documentation could not be located.", "Help Missing", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void ui_AssocDatabases_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
            // A negative RowIndex means a header click, which is ignored.
            if (ui_AssocDatabases.Columns[e.ColumnIndex].Name == "ui_browse" && e.RowIndex >= 0)
            {
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Keeps the text after the last path separator, e.g. "C:\dbc\engine.dbc" gives
                    // startindex 6 and "engine.dbc", then "engine" once ".dbc" is removed.
                    int startindex = -1;
                    string databaseName = this.openFileDialog.FileName;
                    for (int i = 0; i < databaseName.Length; i++)
                    {
                        if (openFileDialog.FileName[i] == '\\' || openFileDialog.FileName[i] == '/') { startindex = i; }
                    }
                    // startindex stays -1 when the name has no separator, so Remove(0, 0) keeps
                    // the whole name.
                    databaseName = databaseName.Remove(0, startindex + 1);
                    // Replace is case-sensitive and removes every ".dbc", so "engine.DBC" keeps
                    // its extension and "a.dbc.dbc" becomes "a".
                    databaseName = databaseName.Replace(".dbc", "");

                    if (e.RowIndex == ui_AssocDatabases.NewRowIndex)
                    {
                        ui_AssocDatabases.Rows[e.RowIndex].Cells["ui_DatabaseName"].Value = databaseName;
                        ui_AssocDatabases.Rows[e.RowIndex].Cells["ui_DatabaseName"].Selected = true;
                        ui_AssocDatabases.NotifyCurrentCellDirty(true);
                    }
                    ui_AssocDatabases.Rows[e.RowIndex].Cells["ui_DatabaseName"].Value = databaseName;
                    ui_AssocDatabases.Rows[e.RowIndex].Cells["ui_DatabaseName"].Selected = true;
                    ui_AssocDatabases.NotifyCurrentCellDirty(true);

                    ui_AssocDatabases.Rows[e.RowIndex].Cells["ui_DatabaseFilename"].Value = openFileDialog.FileName;
                    // The path has just been set, so Edit becomes usable for this row right away.
                    UpdateEditButtonState(ui_AssocDatabases.Rows[e.RowIndex]);
                    }
            }
            else 
            {
                if (this.ui_AssocDatabases.Columns[e.ColumnIndex].Name == "ui_editColumn" && e.RowIndex >= 0)
                {
                    try
                    {
                        // Button cells still raise CellContentClick when read-only, so this check
                        // is what actually disables Edit on new rows and rows without a file. Under
                        // Mono bound rows can get that state before their file name, so it is taken
                        // again here.
                        UpdateEditButtonState(ui_AssocDatabases.Rows[e.RowIndex]);
                        // Because the row must have a non-blank file name to get past this, the
                        // Value.ToString() call further down has a path to quote.
                        if (ui_AssocDatabases.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly) { return; }

                        //Solution 2 Get Kvaser Database Editor Path as keyvalue.
                        string _DBedit_Path = "";
                        RegistryKey rKey;
                        // The false argument opens the key read-only.
                        rKey = Registry.LocalMachine.OpenSubKey(@"Software\KVASER AB\DbEdit3", false);
                        if (rKey != null)
                        {
                            string[] _value_names = rKey.GetValueNames();
                            // The first value under the key is used as the editor's folder
                            // whatever its name, and dbedit.exe is appended to it.
                            foreach (string _val_name in _value_names)
                            {
                                _DBedit_Path = rKey.GetValue(_val_name).ToString();
                                break; // Breaks after finding first value.
                            }
                            rKey.Close();
                            
                            // An existing key with an empty value does nothing and shows no
                            // message.
                            if (_DBedit_Path.Length != 0)
                            {
                                // The path is wrapped in quotes so a path with spaces arrives as
                                // one argument.
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(_DBedit_Path + @"\dbedit.exe", "\"" + ui_AssocDatabases.Rows[e.RowIndex].Cells["ui_DatabaseFilename"].Value.ToString() + "\""));
                            }
                        }
                        else
                        {
                            ModernMessageBox.Show("Kvaser Database Editor is not installed", "Not installed", MessageBoxButtons.OK, MessageBoxIcon.Error,
                                                    MessageBoxDefaultButton.Button1, 0);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including a failed launch, is shown with the full exception
                        // text.
                        ModernMessageBox.Show(ex.ToString(), "Kvaser Database Editor Error", MessageBoxButtons.OK, MessageBoxIcon.Error,
                                                    MessageBoxDefaultButton.Button1, 0);
                    }
                }
            }
            }
            catch(System.ArgumentOutOfRangeException ex) 
            {
                // Only ArgumentOutOfRangeException is caught here; other exceptions from the
                // browse branch leave the handler.
                log.Error("Assoc databases cell content click", ex);
            }
        }
        
        /// <summary>
        /// When the whole current row is selected, editing is switched to keystroke or F2 and any
        /// open edit is ended, so a row selection does not open a cell editor; once the row is no
        /// longer fully selected, EditOnEnter comes back.
        /// </summary>
        private void ui_AssocDatabases_SelectionChanged(object sender, EventArgs e)
        {
            DataGridViewRow row = ui_AssocDatabases.CurrentRow;
            if (row == null) { return; }
            if (row.Selected)
            {
                if (ui_AssocDatabases.EditMode == DataGridViewEditMode.EditOnEnter)
                {
                    _dataGridViewEditsuspended = true;
                    ui_AssocDatabases.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
                    ui_AssocDatabases.EndEdit();
                }
            }
            else
            {
                if (_dataGridViewEditsuspended == true)
                {
                    ui_AssocDatabases.EditMode = DataGridViewEditMode.EditOnEnter;
                    _dataGridViewEditsuspended = false;
                }
            }
        }

        /// <summary>
        /// RemoveDBfile acts on CurrentRow, so a right click first makes the clicked cell current
        /// to have the menu act on that row.
        /// </summary>
        private void ui_AssocDatabases_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                ui_AssocDatabases.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
                ui_AssocDatabases.CurrentCell = ui_AssocDatabases.Rows[e.RowIndex].Cells[e.ColumnIndex];
            }
        }

        /// <summary>
        /// Errors in the channel column are replaced with "0" and not reported; errors in all other
        /// columns are logged and shown.
        /// </summary>
        private void ui_AssocDatabases_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            if (ui_AssocDatabases.Columns[e.ColumnIndex].Name == "ui_ChannelAssigned")
            {
                ui_AssocDatabases[e.ColumnIndex, e.RowIndex].Value = "0";
            }
            else
            {
                log.Error("Assoc databases " + e.Context.ToString());
                ModernMessageBox.Show(e.Exception.Message, "Error in Database Grid Column: " + e.ColumnIndex + " Row: " + e.RowIndex);
            }
        }

        /// <summary>
        /// Blocks an empty name only on existing rows that already have a file; CancelEdit puts
        /// back the previous value instead of keeping focus in the cell, and ErrorText marks the
        /// row.
        /// </summary>
        private void ui_AssocDatabases_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)    //Database name
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= ui_AssocDatabases.Columns.Count)
            {
                return;     //Invalid index
            }

            if (ui_AssocDatabases.Columns[e.ColumnIndex].Name != "ui_DatabaseName")
            {
                return;     //Us wrong column
            }

            DataGridViewRow row = ui_AssocDatabases.Rows[e.RowIndex];
            if (row.IsNewRow)
            {
                return;     //We are only interrested in existing objects.
            }

            // Rows without a file, such as ones still being filled in, may keep an empty name.
            string dbFilename = row.Cells["ui_databaseFileName"].Value as string;
            if (string.IsNullOrWhiteSpace(dbFilename))
            {
                return;     //If we do not have any file, then we do not care.
            }

            if (!string.IsNullOrWhiteSpace(e.FormattedValue as string))
            {
                return;     //Valid name, do nothing
            }

            ui_AssocDatabases.CancelEdit();
            row.ErrorText = "The name should not be empty.";
        }

        /// <summary>
        /// Removes the row error that validation set, once the edit is over.
        /// </summary>
        private void ui_AssocDatabases_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < ui_AssocDatabases.Rows.Count)
            {
                ui_AssocDatabases.Rows[e.RowIndex].ErrorText = string.Empty;
            }
        }

        /// <summary>
        /// The read-only flag drawn here is what the Edit click handler checks; new rows are always
        /// read-only.
        /// </summary>
        private void UpdateEditButtonState(DataGridViewRow row)
        {
            if (row.IsNewRow)
            {
                row.Cells["ui_editColumn"].ReadOnly = true;
                return;
            }

            string dbFilename = row.Cells["ui_databaseFileName"].Value as string;
            bool hasFile = !string.IsNullOrWhiteSpace(dbFilename);
            row.Cells["ui_editColumn"].ReadOnly = !hasFile;
        }

        

        //Handle right click menu.
        private void MyInitializeComponent()
        {
            System.Windows.Forms.MenuItem removeDBFile = new MenuItem("Remove Database", new EventHandler(RemoveDBfile));

            ContextMenu contextMenu = new ContextMenu();
            contextMenu.MenuItems.Add(removeDBFile);
            this.ContextMenu = contextMenu;
            ui_AssocDatabases.ContextMenu = contextMenu;

            //Lambda kan ej tas bort.
            ui_AssocDatabases.DataBindingComplete += new DataGridViewBindingCompleteEventHandler((s, e) =>
            {
                foreach (DataGridViewRow row in ui_AssocDatabases.Rows)
                {
                    UpdateEditButtonState(row);
                }
            });
            ui_AssocDatabases.RowsAdded += new DataGridViewRowsAddedEventHandler((s, e) =>
            {
                for (int i = 0; i < e.RowCount; i++)
                {
                    UpdateEditButtonState(ui_AssocDatabases.Rows[e.RowIndex + i]);
                }
            });
        }
        /// <summary>
        /// The grid drops the row because it is bound to _dataGridList; the null and new-row checks
        /// stop the menu from acting on nothing or on the placeholder line.
        /// </summary>
        protected void RemoveDBfile(Object sender, EventArgs e)
        {
            log.Debug("Removes DB-file from list");
            DataGridViewRow DBFileRow = ui_AssocDatabases.CurrentRow;

            if (DBFileRow == null || DBFileRow.IsNewRow)
            {
                return;
            }

            DatabaseGridObj currentRow = DBFileRow.DataBoundItem as DatabaseGridObj;

            if (currentRow != null)
            {
                // The current cell leaves the row first: an open edit is committed to this row,
                // and the grid does not move the current cell onto the new-row line.
                ui_AssocDatabases.CurrentCell = null;
                _dataGridList.Remove(currentRow);
            }

        }
        
        /// <summary>
        /// Runs on every close, whether by OK, Cancel or the title bar, and never cancels it; the
        /// registry path given to MessageBoxCheck is built from the assembly title.
        /// </summary>
        private void DataBasesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            log.Debug("Form closing");
            MessageBoxCheck newMessage = new MessageBoxCheck();
            newMessage.Show(@"SOFTWARE\"+ GetAssemblyTitle() +@"\dbcassigninfo", "DontShowAgain",
            DialogResult.OK, "Don't show this message again",
           "Please remember to assign a database file to a software channel. If you need to assign the same " +
           "database file to multiple software channels, add a new row for each channel.", "Database Information", 
           MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private string GetAssemblyTitle()
        {
            return ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute))).Title;
        }

        private void ui_AssocDatabases_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // A new row starts on channel "1"; if "1" is not among the channel strings, the combo
            // box cell raises DataError, which sets it to "0".
            e.Row.Cells["ui_ChannelAssigned"].Value = "1";
        }

        /// <summary>
        /// KeyPreview is on, so F1 reaches the form even while the grid has focus.
        /// </summary>
        private void DataBasesForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                btnHelp_Click(sender, e);
            }
        }

        private void ui_AssocDatabases_Paint(object sender, PaintEventArgs e)
        {
            Color borderColor = Color.FromArgb(70, 70, 70); // Dark gray color
            Rectangle rect = ui_AssocDatabases.ClientRectangle;
            // A one-pixel DrawRectangle covers Width + 1 pixels, so without shrinking the
            // rectangle the right and bottom edges would be clipped.
            rect.Width -= 1;
            rect.Height -= 1;

            using (Pen pen = new Pen(borderColor, 1))
            {
                e.Graphics.DrawRectangle(pen, rect);
            }
        }
    }
}
