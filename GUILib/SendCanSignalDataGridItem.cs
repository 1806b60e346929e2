using System;
using System.Globalization;
using CANLib;
using DBCReader;
using NSDataPresenter;

namespace GUILib
{
    /// <summary>
    /// A row of the Send tab's signal grid. Values are read from and written into the data bytes
    /// of the message, as raw field values or as physical values (raw * factor + offset).
    /// </summary>
    public class SendCanSignalDataGridItem
    {
        private readonly CSignalObject _signal;
        private readonly CanMessageData _message;
        private readonly DataPresenterRawDecimal _raw;
        private readonly DataPresenterPhysical _physical;

        public SendCanSignalDataGridItem(CSignalObject signal, CanMessageData message)
        {
            _signal = signal;
            _message = message;
            _raw = new DataPresenterRawDecimal(signal);
            _physical = new DataPresenterPhysical(signal);
        }

        public string SignalName { get { return _signal.SignalName; } }
        public string Unit { get { return _signal.strUnit; } }
        public string Comment { get { return _signal.strComment; } }

        /// <summary>
        /// IEEE detection follows the raw presenter's value type, not the signal's data type.
        /// </summary>
        private bool IsFloat
        {
            get { return _raw.ValueType == typeof(double) || _raw.ValueType == typeof(float); }
        }

        /// <summary>
        /// double for IEEE signals, else UInt64 holding the field's bits.
        /// </summary>
        public Type ValueType
        {
            get { return IsFloat ? typeof(double) : typeof(UInt64); }
        }

        public object RawValue
        {
            get
            {
                string text = _raw.GetDataPresentated(_message.CanData, CultureInfo.CurrentCulture);
                if (IsFloat)
                    return Convert.ToDouble(text, CultureInfo.CurrentCulture);
                // A signed field shows as negative text; parse it as long, keep its
                // two's-complement bits and mask them to the field length. If the mask for 8 bits
                // is 0xFF, -1 becomes 255.
                if (text.StartsWith("-"))
                    return unchecked((UInt64)long.Parse(text, CultureInfo.InvariantCulture)) & _raw.GetBitmask(_signal.iLength);
                return UInt64.Parse(text, CultureInfo.InvariantCulture);
            }
            set
            {
                // IEEE signals are written only through PhysValueString, so raw writes are
                // dropped.
                if (IsFloat)
                    return;
                // Bits above the field length are cut off before the value is written.
                UInt64 raw = Convert.ToUInt64(value) & _raw.GetBitmask(_signal.iLength);
                string text = _signal.DataType == DataTypes.integer_signed ? unchecked((long)raw).ToString(CultureInfo.InvariantCulture) : raw.ToString(CultureInfo.InvariantCulture);
                byte[] data = _message.CanData;
                // Invariant culture here matches the invariant parse in the getter.
                _raw.GetCanData(ref data, text, CultureInfo.InvariantCulture);
            }
        }

        public string PhysValueString
        {
            get { return _physical.GetDataPresentated(_message.CanData, CultureInfo.CurrentCulture); }
            set
            {
                byte[] data = _message.CanData;
                _physical.GetCanData(ref data, value, CultureInfo.CurrentCulture);
            }
        }
    }
}
