using System.Windows.Forms;

namespace CanCommon
{
    /// <summary>
    /// A list row for a signal: signal name, message name, database.
    /// </summary>
    public class ExtendedLVItem : ListViewItem
    {
        public ExtendedLVItem(DBCSignal signal)
            : base(new[] { signal.SignalName, signal.MessageName, signal.DatabaseName })
        {
            SignalReference = signal;
        }

        public DBCSignal SignalReference { get; private set; }
    }
}
