/*
 * Provides sort keys for the rows of a fixed list view, together with the exception such a view
 * throws. Each key holds a row's identity plus one column value, and CompareTo orders by that
 * column first and by the identity on a tie, so sorting by any column gives a total, repeatable
 * order. Most subclasses cast the other key to their own type, so a collection being sorted must
 * hold keys of a single kind. IdKey alone overrides Equals and GetHashCode, which lets rows be
 * found by identity in a hash table while their count changes.
 */
using System;

namespace ListViewControl
{
    /// <summary>
    /// A list view could not draw or find what it was asked for.
    /// </summary>
    public class ListViewException : Exception
    {
        public ListViewException()
        {
        }

        public ListViewException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Sort key of one fixed-view row: the row's identity (error frame, identifier, channel,
    /// direction and multiplexor value) ordered after the value of the column the key sorts by,
    /// so two rows never share a key.
    /// </summary>
    public abstract class RowKey : IComparable
    {
        /// <summary>
        /// Parameterless constructors leave every identity field at false or 0.
        /// </summary>
        protected RowKey()
        {
        }

        protected RowKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, bool isTx, uint muxValue)
        {
            IS_ERROR_FRAME = isErrorFrame;
            CANID_32BIT = canId_32bit;
            SOFTWARE_CHANNEL = softwareChannel;
            IS_TX = isTx;
            MUX_VALUE = muxValue;
        }

        public bool IS_ERROR_FRAME { get; private set; }
        public uint CANID_32BIT { get; private set; }
        public int SOFTWARE_CHANNEL { get; private set; }
        public bool IS_TX { get; private set; }
        /// <summary>
        /// Unlike the other identity fields, this one can be changed after construction, and it
        /// feeds CompareTo, Equals and GetHashCode; changing it on a key already held in a sorted
        /// or hashed collection changes where that key belongs.
        /// </summary>
        public uint MUX_VALUE { get; set; }

        /// <summary>
        /// Orders by the sorted column only; 0 when the values are equal.
        /// </summary>
        protected abstract int CompareColumn(RowKey other);

        public int CompareTo(object obj)
        {
            // A non-RowKey argument throws InvalidCastException here; null passes the cast and
            // then fails inside the comparison.
            RowKey other = (RowKey)obj;
            int result = CompareColumn(other);
            // Example: two ChannelKeys on channel 2 tie on the column, so identity decides,
            // starting with the error-frame flag.
            return result != 0 ? result : CompareIdentity(other);
        }

        protected int CompareIdentity(RowKey other)
        {
            // bool orders false before true, so normal frames come before error frames.
            int result = IS_ERROR_FRAME.CompareTo(other.IS_ERROR_FRAME);
            if (result == 0)
                result = (CANID_32BIT & 0x1FFFFFFF).CompareTo(other.CANID_32BIT & 0x1FFFFFFF);
            if (result == 0)
                result = CANID_32BIT.CompareTo(other.CANID_32BIT);
            if (result == 0)
                result = SOFTWARE_CHANNEL.CompareTo(other.SOFTWARE_CHANNEL);
            if (result == 0)
                result = IS_TX.CompareTo(other.IS_TX);
            if (result == 0)
                result = MUX_VALUE.CompareTo(other.MUX_VALUE);
            return result;
        }
    }

    /// <summary>
    /// The identity of a fixed-view row, with the number of frames it has received; equal keys
    /// are the same row whatever their count.
    /// </summary>
    public class IdKey : RowKey
    {
        public IdKey()
        {
        }

        public IdKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, int count, bool isTx, uint muxValue)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, muxValue)
        {
            COUNT = count;
        }

        public int COUNT { get; set; }

        protected override int CompareColumn(RowKey other)
        {
            // With no column value, IdKeys order purely by identity, and COUNT never affects the
            // order.
            return 0;
        }

        public override bool Equals(object obj)
        {
            IdKey other = obj as IdKey;
            // Equality means every identity field matches, which is the same test CompareTo uses,
            // so Equals agrees with a comparison result of zero.
            return other != null && CompareIdentity(other) == 0;
        }

        public override int GetHashCode()
        {
            // Built only from identity fields and never from COUNT, so keys that Equals treats as
            // the same always hash alike.
            return (int)CANID_32BIT ^ (SOFTWARE_CHANNEL << 24) ^ ((int)MUX_VALUE << 8) ^ (IS_TX ? 0x40000000 : 0) ^ (IS_ERROR_FRAME ? 0x20000000 : 0);
        }
    }

    public class ChannelKey : RowKey
    {
        public ChannelKey()
        {
        }

        public ChannelKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, bool isTx, uint muxValue)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, muxValue)
        {
        }

        protected override int CompareColumn(RowKey other)
        {
            // Equal channels fall through to the identity step, which then orders by error flag
            // and identifier within the channel.
            return SOFTWARE_CHANNEL.CompareTo(other.SOFTWARE_CHANNEL);
        }
    }

    public class FlgKey : RowKey
    {
        private readonly string _flags = "";

        public FlgKey()
        {
        }

        public FlgKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, string flags, bool isTx, uint muxValue)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, muxValue)
        {
            // Storing null as an empty string makes null and empty flags compare as equal.
            _flags = flags ?? "";
        }

        protected override int CompareColumn(RowKey other)
        {
            // Ordinal comparison uses character codes, so "B" sorts before "a".
            return string.CompareOrdinal(_flags, ((FlgKey)other)._flags);
        }
    }

    public class DlcKey : RowKey
    {
        private readonly uint _dlc;

        public DlcKey()
        {
        }

        public DlcKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, uint dlc, bool isTx, uint muxValue)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, muxValue)
        {
            _dlc = dlc;
        }

        protected override int CompareColumn(RowKey other)
        {
            return _dlc.CompareTo(((DlcKey)other)._dlc);
        }
    }

    /// <summary>
    /// Orders by the data bytes, byte by byte; a shorter frame that matches the start of a
    /// longer one comes first.
    /// </summary>
    public class DataKey : RowKey
    {
        private readonly byte[] _data = new byte[0];

        public DataKey()
        {
        }

        /// <summary>
        /// The multiplexor value is fixed at 0, so data keys are never separated by it.
        /// </summary>
        public DataKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, uint dlc, byte[] data, bool isTx)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, 0)
        {
            // Keeps only the first dlc bytes and never more than the array holds: dlc 8 with a
            // 4-byte array keeps 4 bytes, and dlc 2 with 8 bytes keeps 2. Because the bytes are
            // copied, later changes to the caller's array do not move the key.
            _data = new byte[Math.Min((int)dlc, data.Length)];
            Array.Copy(data, _data, _data.Length);
        }

        protected override int CompareColumn(RowKey other)
        {
            byte[] o = ((DataKey)other)._data;
            // Comparing {1,5} with {1,2,3}, byte 1 differs and 5 > 2, so the shorter key sorts
            // after. Comparing {1,2} with {1,2,3}, both bytes tie and the length test decides.
            for (int i = 0; i < _data.Length && i < o.Length; i++)
                if (_data[i] != o[i])
                    return _data[i].CompareTo(o[i]);
            return _data.Length.CompareTo(o.Length);
        }
    }

    public class TimeStampKey : RowKey
    {
        private readonly double _time;

        public TimeStampKey()
        {
        }

        /// <summary>
        /// The multiplexor value is fixed at 0 here too.
        /// </summary>
        public TimeStampKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, double time, bool isTx)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, 0)
        {
            _time = time;
        }

        protected override int CompareColumn(RowKey other)
        {
            // double.CompareTo puts NaN before every number, so a NaN time sorts first; the same
            // holds for the delta time below.
            return _time.CompareTo(((TimeStampKey)other)._time);
        }
    }

    public class DeltaTimeKey : RowKey
    {
        private readonly double _deltaTime;

        public DeltaTimeKey()
        {
        }

        public DeltaTimeKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, double deltaTime, bool isTx, uint muxValue)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, muxValue)
        {
            _deltaTime = deltaTime;
        }

        protected override int CompareColumn(RowKey other)
        {
            return _deltaTime.CompareTo(((DeltaTimeKey)other)._deltaTime);
        }
    }

    public class CountKey : RowKey
    {
        private readonly int _count;

        public CountKey()
        {
        }

        public CountKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, int count, bool isTx, uint muxValue)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, muxValue)
        {
            _count = count;
        }

        protected override int CompareColumn(RowKey other)
        {
            return _count.CompareTo(((CountKey)other)._count);
        }
    }

    /// <summary>
    /// Received frames before sent ones.
    /// </summary>
    public class DirKey : RowKey
    {
        public DirKey()
        {
        }

        public DirKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, bool isTx, uint muxValue)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, muxValue)
        {
        }

        protected override int CompareColumn(RowKey other)
        {
            return IS_TX.CompareTo(other.IS_TX);
        }
    }

    public class NameKey : RowKey
    {
        private readonly string _name = "";

        public NameKey()
        {
        }

        public NameKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, bool isTx, string name, uint muxValue)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, muxValue)
        {
            // null is stored as an empty string, as in FlgKey.
            _name = name ?? "";
        }

        protected override int CompareColumn(RowKey other)
        {
            // Case is ignored, so "Speed" and "speed" tie and identity decides.
            return string.Compare(_name, ((NameKey)other)._name, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class InterpretationKey : RowKey
    {
        private readonly string _interpretation = "";

        public InterpretationKey()
        {
        }

        public InterpretationKey(bool isErrorFrame, uint canId_32bit, int softwareChannel, bool isTx, string interpretation, uint muxValue)
            : base(isErrorFrame, canId_32bit, softwareChannel, isTx, muxValue)
        {
            _interpretation = interpretation ?? "";
        }

        protected override int CompareColumn(RowKey other)
        {
            // Same case-insensitive ordinal rule as NameKey.
            return string.Compare(_interpretation, ((InterpretationKey)other)._interpretation, StringComparison.OrdinalIgnoreCase);
        }
    }
}
