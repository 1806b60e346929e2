using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CanCommon
{
    /// <summary>
    /// Called when the signal dialog has changed the parent's list.
    /// </summary>
    public delegate void UpdateUiDelegate();

    /// <summary>
    /// The signal configuration dialog of a view (Data or Graph): it shows a copy of the view's
    /// signals, adds signals from the databases (AddSignalDBCForm) or from another view, removes
    /// them, edits display name and validity time, and on OK hands the list back to the view.
    /// </summary>
    public class SignalConfigurationView : Form
    {
        /// <summary>
        /// The view a dialog serves; the names are spelled as their users spell them.
        /// </summary>
        public enum SourceView
        {
            Data,
            SendView,
            DATABASEVIEW,
            GRAPH
        }

        public delegate List<DBCSignal> GetSignalListDelegate();
        public delegate string[] GetAvailableChannelsDelegate();
        public delegate void UpdateParenSignalListDelegate(List<DBCSignal> signalList);

        /// <summary>
        /// Signals a view can hold; a multiple of 5 (the graph shows them in groups of 5).
        /// </summary>
        public const int MAX_SIGNAL_COUNT = 35;
        /// <summary>
        /// Y axes the graph's single view can show.
        /// </summary>
        public const int NUMBER_OF_Y_AXIS_IN_SINGLE_VIEW = 8;
        /// <summary>
        /// Largest magnitude of a derived Y-axis limit.
        /// </summary>
        public const double MIN_MAX_BORDER_VALUE = 1e9;

        private static readonly Color[] Palette = {
            Color.FromArgb(0, 114, 189), Color.FromArgb(217, 83, 25), Color.FromArgb(237, 177, 32),
            Color.FromArgb(126, 47, 142), Color.FromArgb(119, 172, 48), Color.FromArgb(77, 190, 238),
            Color.FromArgb(162, 20, 47), Color.Black };

        public GetSignalListDelegate GetSignalListFromParent;
        public GetAvailableChannelsDelegate GetAvailableChannelsFromParent;
        public UpdateParenSignalListDelegate UpdateParentSignalList;

        public event CopySignalsDataDelegate CopySignalsEvent;

        private readonly SourceView _sourceView;
        private readonly DataGridView _grid = new DataGridView();
        private readonly System.Random _random = new System.Random();
        private List<DBCSignal> _signals = new List<DBCSignal>();

        public SignalConfigurationView(SourceView sourceView)
        {
            _sourceView = sourceView;
            Text = "Configure Signals";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(720, 380);
            MinimizeBox = false;
            ShowInTaskbar = false;

            _grid.Location = new Point(10, 10);
            _grid.Size = new Size(700, 320);
            _grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.Columns.Add("ShortName", "Name");
            _grid.Columns.Add("Message", "Message");
            _grid.Columns.Add("Database", "Database");
            _grid.Columns.Add("Channel", "Channel");
            _grid.Columns.Add("Validity", "Validity (ms)");
            _grid.Columns["ShortName"].Width = 200;
            _grid.Columns["Message"].Width = 160;
            _grid.Columns["Database"].Width = 140;
            _grid.Columns["Channel"].Width = 60;
            foreach (string column in new[] { "Message", "Database", "Channel" })
                _grid.Columns[column].ReadOnly = true;
            _grid.Columns["Validity"].Visible = sourceView == SourceView.Data;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(5) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK" };
            ok.Click += (s, e) => Accept();
            Button remove = new Button { Text = "Remove" };
            remove.Click += (s, e) => RemoveSelected();
            Button copy = new Button { Text = "Copy...", Width = 90 };
            copy.Click += (s, e) => CopyFromOtherView();
            Button add = new Button { Text = "Add Signals...", Width = 110 };
            add.Click += (s, e) => AddSignals();
            buttons.Controls.AddRange(new Control[] { cancel, ok, remove, copy, add });
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_grid);
            Controls.Add(buttons);
        }

        /// <summary>
        /// The signal selected in the list, or -1.
        /// </summary>
        public int SelectedItemInLegend { get; set; }

        /// <summary>
        /// The signals the dialog holds while it is open.
        /// </summary>
        public List<DBCSignal> Signals
        {
            get { return _signals; }
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
                return;
            _signals = GetSignalListFromParent != null ? GetSignalListFromParent() : new List<DBCSignal>();
            FillGrid();
        }

        private void FillGrid()
        {
            ApplyEdits();
            _grid.Rows.Clear();
            foreach (DBCSignal signal in _signals)
            {
                // The validity is text, so a typed value that is no number can be left and is
                // ignored by ApplyEdits (an Int32 cell keeps such an edit open under Mono).
                int row = _grid.Rows.Add(signal.SignalShortName, signal.MessageName, signal.DatabaseName, signal.SoftwareChannel, signal.DataValidityTime.ToString());
                _grid.Rows[row].Tag = signal;
            }
            if (SelectedItemInLegend >= 0 && SelectedItemInLegend < _grid.Rows.Count)
                _grid.Rows[SelectedItemInLegend].Selected = true;
        }

        /// <summary>
        /// Takes the names and validity times typed into the list.
        /// </summary>
        private void ApplyEdits()
        {
            foreach (DataGridViewRow row in _grid.Rows)
            {
                DBCSignal signal = row.Tag as DBCSignal;
                if (signal == null)
                    continue;
                string name = System.Convert.ToString(row.Cells["ShortName"].Value);
                if (name.Length > 0)
                    signal.SignalShortName = name;
                int validity;
                if (int.TryParse(System.Convert.ToString(row.Cells["Validity"].Value), out validity) && validity >= 0)
                    signal.DataValidityTime = validity;
            }
        }

        /// <summary>
        /// Opens the database browser, which adds the chosen signals to the list.
        /// </summary>
        public void AddSignals()
        {
            ApplyEdits();
            string[] channels = GetAvailableChannelsFromParent != null ? GetAvailableChannelsFromParent() : null;
            Stack<Color> colors = new Stack<Color>(Palette);
            // The browser gives graph signals their colours in its database view mode.
            SourceView browserView = _sourceView == SourceView.GRAPH ? SourceView.DATABASEVIEW : _sourceView;
            using (AddSignalDBCForm browser = new AddSignalDBCForm(channels ?? new string[] { "-1" }, _signals, colors, _random, null, false, false, browserView))
            {
                browser.UpdateParentUi = FillGrid;
                browser.ShowDialog(this);
            }
            FillGrid();
        }

        private void RemoveSelected()
        {
            ApplyEdits();
            foreach (DataGridViewRow row in _grid.SelectedRows)
                _signals.Remove(row.Tag as DBCSignal);
            FillGrid();
        }

        private void CopyFromOtherView()
        {
            ApplyEdits();
            if (CopySignalsEvent != null)
                CopySignalsEvent(_signals);
            FillGrid();
        }

        private void Accept()
        {
            ApplyEdits();
            SelectedItemInLegend = _grid.SelectedRows.Count > 0 ? _grid.SelectedRows[0].Index : 0;
            if (UpdateParentSignalList != null)
                UpdateParentSignalList(_signals);
            DialogResult = DialogResult.OK;
        }
    }
}
