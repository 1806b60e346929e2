using System.Collections.Generic;
using System.Windows.Forms;

namespace CanCommon
{
    /// <summary>
    /// Called when the signal dialog has changed the parent's list.
    /// </summary>
    public delegate void UpdateUiDelegate();

    /// <summary>
    /// The signal configuration dialog of a view (Data or Graph): it shows the view's signals,
    /// adds and removes them and hands the list back to the view.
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

        public GetSignalListDelegate GetSignalListFromParent;
        public GetAvailableChannelsDelegate GetAvailableChannelsFromParent;
        public UpdateParenSignalListDelegate UpdateParentSignalList;

        public event CopySignalsDataDelegate CopySignalsEvent;

        private readonly SourceView _sourceView;

        public SignalConfigurationView(SourceView sourceView)
        {
            _sourceView = sourceView;
        }

        /// <summary>
        /// The signal selected in the list, or -1.
        /// </summary>
        public int SelectedItemInLegend { get; set; }
    }
}
