using System;
using System.Collections.Generic;
using CANLib;
using ListViewControl;

namespace ViewList
{
    /// <summary>
    /// Time between the last two frames of one fixed-view row, in seconds.
    /// </summary>
    public class CDeltaTime
    {
        public double DeltaTime { get; set; }
        public double LastTime { get; set; }
    }

    /// <summary>
    /// What a list view shows: the scrolling list of every line in arrival order (up to
    /// MaxLines, the oldest dropped first), and the fixed view of the newest line per key with
    /// its time since the line before. Callers lock the buffer around every use.
    /// </summary>
    public class ViewListBuffer
    {
        public const int MaxLines = 500000;

        private readonly List<object> _lines = new List<object>();
        private readonly List<long> _lineCounts = new List<long>();

        public ViewListBuffer()
        {
            FixedViewList = new SortedList<IComparable, object>();
            SortedColumnList = new SortedList<IComparable, IComparable>();
            DeltaTimeList = new Dictionary<IdKey, CDeltaTime>();
            HighlightedList = new List<string>();
        }

        /// <summary>
        /// The newest line per key, in key order.
        /// </summary>
        public SortedList<IComparable, object> FixedViewList { get; private set; }
        /// <summary>
        /// The fixed-view keys in the order of the sorted column: sort key to fixed-view key.
        /// </summary>
        public SortedList<IComparable, IComparable> SortedColumnList { get; private set; }
        public Dictionary<IdKey, CDeltaTime> DeltaTimeList { get; private set; }
        public List<string> HighlightedList { get; set; }
        /// <summary>
        /// Rows drawn so far in the current paint, expanded signals included.
        /// </summary>
        public int TotalRowCount { get; set; }
        /// <summary>
        /// Set when a line was added since the view last read it.
        /// </summary>
        public bool NewMessage { get; set; }

        public int FixedViewListCount
        {
            get { return FixedViewList.Count; }
        }

        public int LineCount
        {
            get { return _lines.Count; }
        }

        public void AddLine(IComparable key, object data, long count)
        {
            if (_lines.Count >= MaxLines)
            {
                _lines.RemoveAt(0);
                _lineCounts.RemoveAt(0);
            }
            _lines.Add(data);
            _lineCounts.Add(count);

            IdKey idKey = key as IdKey;
            CanMessageData msg = data as CanMessageData;
            if (idKey != null && msg != null)
            {
                CDeltaTime delta;
                if (DeltaTimeList.TryGetValue(idKey, out delta))
                    delta.DeltaTime = msg.Time - delta.LastTime;
                else
                    DeltaTimeList[idKey] = delta = new CDeltaTime();
                delta.LastTime = msg.Time;
            }
            int index = FixedViewList.IndexOfKey(key);
            if (index >= 0)
                FixedViewList[FixedViewList.Keys[index]] = data;
            else
                FixedViewList.Add(key, data);
            NewMessage = true;
        }

        public object GetFixedViewObject(IComparable key)
        {
            int index = FixedViewList.IndexOfKey(key);
            return index >= 0 ? FixedViewList.Values[index] : null;
        }

        /// <summary>
        /// The key object the fixed view holds for a key equal to key, or null.
        /// </summary>
        public object GetMessageKeyInFixedViewList(IComparable key)
        {
            int index = FixedViewList.IndexOfKey(key);
            return index >= 0 ? FixedViewList.Keys[index] : null;
        }

        public object GetFixedViewListItemAt(int index)
        {
            return index >= 0 && index < FixedViewList.Count ? FixedViewList.Values[index] : null;
        }

        public void AddToSortedColumnList(IComparable key, IComparable fixedViewKey)
        {
            SortedColumnList[key] = fixedViewKey;
        }

        /// <summary>
        /// The line at a position: in the fixed view the row at that place of the sort order,
        /// otherwise the line of the scrolling list; null past the end.
        /// </summary>
        public object GetDataAt(int index, bool fixedView)
        {
            if (fixedView)
            {
                IComparable key = GetKeyFromSpecificLocation(index) as IComparable;
                return key == null ? null : GetFixedViewObject(key);
            }
            return index >= 0 && index < _lines.Count ? _lines[index] : null;
        }

        /// <summary>
        /// The fixed-view key at a place of the sort order, or null.
        /// </summary>
        public object GetKeyFromSpecificLocation(int index)
        {
            if (SortedColumnList.Count == FixedViewList.Count)
                return index >= 0 && index < SortedColumnList.Count ? SortedColumnList.Values[index] : null;
            return index >= 0 && index < FixedViewList.Count ? FixedViewList.Keys[index] : null;
        }

        /// <summary>
        /// The count a scrolling line had when it arrived.
        /// </summary>
        public long GetMessageCount(int index)
        {
            return index >= 0 && index < _lineCounts.Count ? _lineCounts[index] : 0;
        }

        /// <summary>
        /// The first scrolling line to show at a scroll position; -1 when there is none.
        /// </summary>
        public int GetFirstRow(int scroll, int printLength, bool fixedView)
        {
            int count = fixedView ? FixedViewList.Count : _lines.Count;
            if (count == 0)
                return -1;
            return Math.Max(0, Math.Min(scroll, count - 1));
        }

        public int GetNextRow(int row, bool fixedView)
        {
            int count = fixedView ? FixedViewList.Count : _lines.Count;
            return row + 1 < count ? row + 1 : -1;
        }

        public void SetCANMessageLocation(CanMessageData msg, int lower, int upper)
        {
            msg.Lower = lower;
            msg.Upper = upper;
        }

        /// <summary>
        /// The fixed-view message drawn on an absolute row (its own row or one of its signals),
        /// or null.
        /// </summary>
        public CanMessageData GetCANMessageFromFixedView(int row)
        {
            foreach (object value in FixedViewList.Values)
            {
                CanMessageData msg = value as CanMessageData;
                if (msg != null && row >= msg.Lower && row <= msg.Upper)
                    return msg;
            }
            return null;
        }

        /// <summary>
        /// Opens or closes a message that a database defines.
        /// </summary>
        public void SetCollapsedOrExpanded(CanMessageData msg)
        {
            if (msg != null && msg.isDefinedInDataBase)
                msg.isExpanded = !msg.isExpanded;
        }

        public static string GetHighlightKey(CanMessageData msg)
        {
            return msg.isErrorFrame + "|" + msg.CanId_32bit + "|" + msg.SoftwareChannel + "|" + msg.IsTx;
        }

        public void SetHighlightedOrNot(CanMessageData msg)
        {
            if (msg == null)
                return;
            string key = GetHighlightKey(msg);
            if (!HighlightedList.Remove(key))
                HighlightedList.Add(key);
        }

        public void ClearFixedViewList()
        {
            FixedViewList.Clear();
            SortedColumnList.Clear();
            DeltaTimeList.Clear();
        }

        public void ClearBuffer()
        {
            _lines.Clear();
            _lineCounts.Clear();
            HighlightedList = new List<string>();
            NewMessage = true;
        }
    }
}
