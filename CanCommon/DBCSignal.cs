using System.Collections.Generic;
using System.Drawing;
using ConfXMLFileDef;
using DBCReader;

namespace CanCommon
{
    /// <summary>
    /// A database signal chosen for a view, with the view's display settings. SoftwareChannel is
    /// the channel of the signal's database (-1 = every channel).
    /// </summary>
    public class DBCSignal
    {
        /// <summary>
        /// Defaults are empty strings rather than null, an empty value table, black, a 1000 ms
        /// validity, and both graph views shown with the Y axis and drag zoom on.
        /// </summary>
        public DBCSignal()
        {
            SignalName = SignalFullName = SignalShortName = MessageName = DatabaseName = "";
            SourceNode = strSignalComment = strUnit = "";
            SignalValueDesc = new SortedList<long, string>();
            SignalColor = Color.Black;
            DataValidityTime = 1000;
            VisibleInSingleGraphView = VisibleInMultiGraphView = true;
            YAxisEnabledSingleGraphView = YAxisDragZoomEnabled = true;
        }

        /// <summary>
        /// message must not be null. signal may be null, and then only the database, channel and
        /// message fields are filled in.
        /// </summary>
        public DBCSignal(string databaseName, int softwareChannel, CCanMessageObject message, CSignalObject signal)
            : this()
        {
            DatabaseName = databaseName;
            SoftwareChannel = softwareChannel;
            MessageName = message.STRMESSAGE;
            MessageCanIdentifier = message.ICANID_32bit;
            SourceNode = message.STRTRANSMITTER;
            // A signal a saved configuration names may be gone from its database; it keeps only
            // the names given here.
            if (signal == null)
                return;
            SignalName = signal.SignalName;
            // The short name starts out equal to the signal name. The full name is
            // database.message.signal, for example "DB.Msg.Sig".
            SignalShortName = signal.SignalName;
            SignalFullName = databaseName + "." + message.STRMESSAGE + "." + signal.SignalName;
            strSignalComment = signal.strComment;
            iStartBit = signal.iStartBit;
            iLength = signal.iLength;
            iFormat = signal.iFormat;
            dFactor = signal.dFactor;
            dOffset = signal.dOffset;
            dMinimum = signal.dMinimum;
            dMaximum = signal.dMaximum;
            strUnit = signal.strUnit;
            DataType = signal.DataType;
            isMultiplexed = signal.isMultiplexed;
            MultiplexorValue = signal.MultiplexorValue;
            MultiplexorSignal = signal.MultiplexorSignal;
            // The value table is the database signal's own list object, so an entry added through
            // either of them shows in both.
            SignalValueDesc = signal.SignalValueDesc;
            // The Y axis starts out at the signal's database range.
            YAxisMinimumValue = signal.dMinimum;
            YAxisMaximumValue = signal.dMaximum;
            // A signal missing from its database never reaches this line, so it keeps a null
            // SignalUniqueIdentifier and an empty SignalFullName.
            SignalUniqueIdentifier = GetUniqueKey(softwareChannel, databaseName, MessageName, SignalName, isMultiplexed, MultiplexorValue);
        }

        /// <summary>
        /// A copy whose settings can be changed without changing the original.
        /// </summary>
        public DBCSignal(DBCSignal other)
        {
            // Does not chain to this(). Every property is taken from other, including the current
            // values.
            SignalName = other.SignalName;
            SignalFullName = other.SignalFullName;
            SignalShortName = other.SignalShortName;
            MessageName = other.MessageName;
            DatabaseName = other.DatabaseName;
            SoftwareChannel = other.SoftwareChannel;
            MessageCanIdentifier = other.MessageCanIdentifier;
            SourceNode = other.SourceNode;
            strSignalComment = other.strSignalComment;
            SignalUniqueIdentifier = other.SignalUniqueIdentifier;
            iStartBit = other.iStartBit;
            iLength = other.iLength;
            iFormat = other.iFormat;
            dFactor = other.dFactor;
            dOffset = other.dOffset;
            dMinimum = other.dMinimum;
            dMaximum = other.dMaximum;
            strUnit = other.strUnit;
            DataType = other.DataType;
            isMultiplexed = other.isMultiplexed;
            MultiplexorValue = other.MultiplexorValue;
            // MultiplexorSignal and SignalValueDesc are references, so the copy shares them with
            // other. Only the plain-valued settings are independent.
            MultiplexorSignal = other.MultiplexorSignal;
            SignalValueDesc = other.SignalValueDesc;
            ValueFormat = other.ValueFormat;
            DataValidityTime = other.DataValidityTime;
            SignalColor = other.SignalColor;
            YAxisMinimumValue = other.YAxisMinimumValue;
            YAxisMaximumValue = other.YAxisMaximumValue;
            YAxisEnabledSingleGraphView = other.YAxisEnabledSingleGraphView;
            YAxisDragZoomEnabled = other.YAxisDragZoomEnabled;
            VisibleInSingleGraphView = other.VisibleInSingleGraphView;
            VisibleInMultiGraphView = other.VisibleInMultiGraphView;
            SinglePlotStyle = other.SinglePlotStyle;
            MultiPlotStyle = other.MultiPlotStyle;
            CurrentValue = other.CurrentValue;
            CurrentMinimumValue = other.CurrentMinimumValue;
            CurrentMaximumValue = other.CurrentMaximumValue;
        }

        /// <summary>
        /// The key that tells signals apart across databases, channels and multiplexed variants.
        /// </summary>
        public static string GetUniqueKey(int softwareChannel, string databaseName, string messageName, string signalName, bool isMultiplexed, uint multiplexorValue)
        {
            // Example: channel 1, "DB", "Msg", "Sig", multiplexed with value 3 gives
            // "1|DB|Msg|Sig|m3". Without multiplexing it gives "1|DB|Msg|Sig".
            string key = softwareChannel + "|" + databaseName + "|" + messageName + "|" + signalName;
            return isMultiplexed ? key + "|m" + multiplexorValue : key;
        }

        public string SignalName { get; set; }
        public string SignalFullName { get; set; }
        public string SignalShortName { get; set; }
        public string MessageName { get; set; }
        public string DatabaseName { get; set; }
        public int SoftwareChannel { get; set; }
        public uint MessageCanIdentifier { get; set; }
        public string SourceNode { get; set; }
        public string strSignalComment { get; set; }
        public string SignalUniqueIdentifier { get; set; }
        public int iStartBit { get; set; }
        public int iLength { get; set; }
        public int iFormat { get; set; }
        public double dFactor { get; set; }
        public double dOffset { get; set; }
        public double dMinimum { get; set; }
        public double dMaximum { get; set; }
        public string strUnit { get; set; }
        public DataTypes DataType { get; set; }
        public bool isMultiplexed { get; set; }
        /// <summary>
        /// Meaningful only while isMultiplexed is set. The key adds it only then.
        /// </summary>
        public uint MultiplexorValue { get; set; }
        public CSignalObject MultiplexorSignal { get; set; }
        public SortedList<long, string> SignalValueDesc { get; set; }
        /// <summary>
        /// How long a received value stays valid, in ms; 0 = always.
        /// </summary>
        public int DataValidityTime { get; set; }
        public Color SignalColor { get; set; }
        public double YAxisMinimumValue { get; set; }
        public double YAxisMaximumValue { get; set; }
        public bool YAxisEnabledSingleGraphView { get; set; }
        public bool YAxisDragZoomEnabled { get; set; }
        public bool VisibleInSingleGraphView { get; set; }
        public bool VisibleInMultiGraphView { get; set; }
        /// <summary>
        /// How the Data view shows the value.
        /// </summary>
        public ValueFormats ValueFormat { get; set; }
        public SignalPlotStyle SinglePlotStyle { get; set; }
        public SignalPlotStyle MultiPlotStyle { get; set; }
        /// <summary>
        /// Nullable, so "no value" is kept apart from a value of 0.
        /// </summary>
        public double? CurrentValue { get; set; }
        public double? CurrentMinimumValue { get; set; }
        public double? CurrentMaximumValue { get; set; }
    }
}
