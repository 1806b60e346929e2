using System;
using System.Collections.Generic;
using System.Globalization;
using CanCommon;
using DBCReader;
using NSDataPresenter;

namespace GUILib.NSDataListView
{
    /// <summary>
    /// Sorts the Data view's rows by the signal's key.
    /// </summary>
    public class SignalNameKey : IComparable
    {
        private readonly string _key;

        public SignalNameKey(string key)
        {
            _key = key ?? "";
        }

        public int CompareTo(object obj)
        {
            return string.CompareOrdinal(_key, ((SignalNameKey)obj)._key);
        }
    }

    /// <summary>
    /// One signal of the Data view: where it is in its message, and the bytes of the last frame
    /// that carried it, shown physical or raw.
    /// </summary>
    public class CDataSignalItem
    {
        private readonly CSignalObject _signal = new CSignalObject();
        private byte[] _data = new byte[64];

        public CDataSignalItem(uint canId_32bit, string fullName, string name, string shortName, int startBit, int format,
            ValueFormats valueFormat, int length, string unit, double factor, double offset, int databaseAssignChannel,
            DataTypes dataType, uint multiplexorValue, bool isMultiplexed, double minimum, double maximum, string key,
            int timeToLive, CSignalObject multiplexorSignal, SortedList<long, string> signalValueDesc, string sourceNode)
        {
            this.canId_32bit = canId_32bit;
            FullName = fullName;
            Name = name;
            ShortName = shortName;
            DisplayType = valueFormat;
            DatabaseAssignChannel = databaseAssignChannel;
            MultiplexorValue = multiplexorValue;
            this.isMultiplexed = isMultiplexed;
            Minimum = minimum;
            Maximum = maximum;
            Key = key;
            TimeToLive = timeToLive;
            MultiplexorSignal = multiplexorSignal;
            SignalValueDesc = signalValueDesc ?? new SortedList<long, string>();
            SourceNode = sourceNode;
            _signal.SignalName = name;
            _signal.iStartBit = startBit;
            _signal.iFormat = format;
            _signal.iLength = length;
            _signal.strUnit = unit;
            _signal.dFactor = factor;
            _signal.dOffset = offset;
            _signal.DataType = dataType;
            _signal.SignalValueDesc = SignalValueDesc;
        }

        public uint canId_32bit { get; private set; }
        public string FullName { get; private set; }
        public string Name { get; private set; }
        public string ShortName { get; private set; }
        public string Key { get; private set; }
        public string SourceNode { get; private set; }
        /// <summary>
        /// The channel of the signal's database: -1 = every channel, -2 = none.
        /// </summary>
        public int DatabaseAssignChannel { get; private set; }
        public uint MultiplexorValue { get; private set; }
        public bool isMultiplexed { get; private set; }
        public CSignalObject MultiplexorSignal { get; private set; }
        public double Minimum { get; private set; }
        public double Maximum { get; private set; }
        public SortedList<long, string> SignalValueDesc { get; private set; }
        public string strUnit { get { return _signal.strUnit; } }
        public int iLength { get { return _signal.iLength; } }
        public DataTypes DataType { get { return _signal.DataType; } }
        /// <summary>
        /// How long a value stays valid after it arrived, in ms; 0 = always.
        /// </summary>
        public int TimeToLive { get; private set; }
        /// <summary>
        /// Environment.TickCount when the last value arrived; 0 = none.
        /// </summary>
        public int ArriveTime { get; set; }
        /// <summary>
        /// No frame has carried the signal since it was added.
        /// </summary>
        public bool FirstDataValue { get; set; }
        /// <summary>
        /// The value expired and is shown as undefined.
        /// </summary>
        public bool isUndefined { get; set; }
        public ValueFormats DisplayType { get; set; }

        public void SetNewData(byte[] data)
        {
            byte[] copy = new byte[Math.Max(data.Length, 8)];
            Array.Copy(data, copy, data.Length);
            _data = copy;
        }

        /// <summary>
        /// Forgets the value.
        /// </summary>
        public void ClearData()
        {
            ArriveTime = 0;
            _data = new byte[64];
        }

        /// <summary>
        /// The value in DisplayType: physical, or the raw bits as hex digits or decimal.
        /// </summary>
        public string GetPrintableValue()
        {
            DataPresenter presenter;
            switch (DisplayType)
            {
                case ValueFormats.Hex: presenter = new DataPresenterRawHEX(); break;
                case ValueFormats.Decimal: presenter = new DataPresenterRawDecimal(); break;
                default: presenter = new DataPresenterPhysical(); break;
            }
            return presenter.GetDataPresentated(_signal, _data, CultureInfo.InvariantCulture);
        }
    }
}
