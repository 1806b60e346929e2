using System.Collections.Generic;

namespace DBCReader
{
    /// <summary>
    /// How a signal's raw bits are read: as an unsigned or signed integer, or as an IEEE float
    /// (32 bits) or double (64 bits).
    /// </summary>
    public enum DataTypes
    {
        integer_unsigned,
        integer_signed,
        ieee_float,
        ieee_double
    }

    /// <summary>
    /// One signal (SG_) of a database message.
    /// </summary>
    public class CSignalObject
    {
        public CSignalObject()
        {
            SignalName = "";
            strUnit = "";
            strComment = "";
            dFactor = 1;
            iFormat = 1;
            SignalValueDesc = new SortedList<long, string>();
            _Attributes = new Dictionary<string, string>();
        }

        public string SignalName { get; set; }
        /// <summary>
        /// Start bit as the database writes it: the least significant bit for Intel, the most
        /// significant for Motorola.
        /// </summary>
        public int iStartBit { get; set; }
        public int iLength { get; set; }
        /// <summary>
        /// 1 = Intel (little-endian, @1), 0 = Motorola (big-endian, @0).
        /// </summary>
        public int iFormat { get; set; }
        public DataTypes DataType { get; set; }
        public double dFactor { get; set; }
        public double dOffset { get; set; }
        public double dMinimum { get; set; }
        public double dMaximum { get; set; }
        public string strUnit { get; set; }
        public string strComment { get; set; }
        /// <summary>
        /// Value table (VAL_): raw value to text; empty when the signal has none.
        /// </summary>
        public SortedList<long, string> SignalValueDesc { get; set; }
        /// <summary>
        /// The multiplexor switch (M) of its message.
        /// </summary>
        public bool isMultiPlextor { get; set; }
        /// <summary>
        /// Present only when the multiplexor has MultiplexorValue (mN).
        /// </summary>
        public bool isMultiplexed { get; set; }
        public uint MultiplexorValue { get; set; }
        public CSignalObject MultiplexorSignal { get; set; }
        /// <summary>
        /// Attribute values (BA_ ... SG_) by attribute name, as written in the file.
        /// </summary>
        public IDictionary<string, string> _Attributes;

        public int getSignalValueCount()
        {
            return SignalValueDesc.Count;
        }
    }
}
