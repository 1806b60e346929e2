using System;

namespace CANLib
{
    /// <summary>
    /// One CAN or CAN FD frame. The identifier is kept once: CanId_29bit is the bare id and
    /// CanId_32bit the same id with bit 31 set for an extended frame, as databases key it.
    /// </summary>
    public class CanMessageData
    {
        public const int MaxDataLength = 64;
        private const uint ExtendedFlag = 0x80000000;

        private uint _id;
        private byte[] _canData = new byte[MaxDataLength];
        private StopSendDelegate _onSendFailed;

        public CanMessageData()
        {
            ArriveTime = Environment.TickCount;
            TXRX = "Rx";
        }

        public CanMessageData(StopSendDelegate onSendFailed)
            : this()
        {
            _onSendFailed = onSendFailed;
        }

        public CanMessageData(CanMessageData other)
        {
            Copy(other);
        }

        public uint CanId_29bit
        {
            get { return _id; }
            set { _id = value & 0x1FFFFFFF; }
        }

        public uint CanId_32bit
        {
            get { return isExtended ? (_id | ExtendedFlag) : _id; }
            set
            {
                _id = value & 0x1FFFFFFF;
                isExtended = (value & ExtendedFlag) != 0;
            }
        }

        public bool isExtended { get; set; }
        /// <summary>
        /// Number of data bytes (0 to 64).
        /// </summary>
        public uint Dlc { get; set; }
        public byte[] CanData
        {
            get { return _canData; }
        }
        /// <summary>
        /// Time stamp in seconds.
        /// </summary>
        public double Time { get; set; }
        /// <summary>
        /// Environment.TickCount when the frame arrived.
        /// </summary>
        public int ArriveTime { get; set; }
        public int SoftwareChannel { get; set; }

        /// <summary>
        /// "Rx" or "Tx"; IsTx says the same.
        /// </summary>
        public string TXRX
        {
            get { return IsTx ? "Tx" : "Rx"; }
            set { IsTx = value == "Tx"; }
        }
        public bool IsTx { get; set; }

        public bool isRemoteFrame { get; set; }
        public bool isErrorFrame { get; set; }
        public bool isFDChannel { get; set; }
        public bool isFDFormatIndicator { get; set; }
        public bool isBitRateSwitch { get; set; }
        public bool isFDErrorStateIndicator { get; set; }
        /// <summary>
        /// A recorded frame to be sent onto the bus of its channel.
        /// </summary>
        public bool IsPlayback { get; set; }
        /// <summary>
        /// A frame this program sent itself.
        /// </summary>
        public bool IsInternal { get; set; }

        public string MessageName { get; set; }
        public bool isDefinedInDataBase { get; set; }
        public bool isExpanded { get; set; }
        public int Lower { get; set; }
        public int Upper { get; set; }

        /// <summary>
        /// Tells the producer of the frame that it could not be sent.
        /// </summary>
        public void NotifySendFailed()
        {
            if (_onSendFailed != null)
                _onSendFailed();
        }

        /// <summary>
        /// Makes this frame a copy of other, with a data array of its own.
        /// </summary>
        public void Copy(CanMessageData other)
        {
            _id = other._id;
            isExtended = other.isExtended;
            Dlc = other.Dlc;
            _canData = (byte[])other._canData.Clone();
            Time = other.Time;
            ArriveTime = other.ArriveTime;
            SoftwareChannel = other.SoftwareChannel;
            IsTx = other.IsTx;
            isRemoteFrame = other.isRemoteFrame;
            isErrorFrame = other.isErrorFrame;
            isFDChannel = other.isFDChannel;
            isFDFormatIndicator = other.isFDFormatIndicator;
            isBitRateSwitch = other.isBitRateSwitch;
            isFDErrorStateIndicator = other.isFDErrorStateIndicator;
            IsPlayback = other.IsPlayback;
            IsInternal = other.IsInternal;
            MessageName = other.MessageName;
            isDefinedInDataBase = other.isDefinedInDataBase;
            isExpanded = other.isExpanded;
            Lower = other.Lower;
            Upper = other.Upper;
            _onSendFailed = other._onSendFailed;
        }

        /// <summary>
        /// Resets every field, zeroing the data array in place, so the object can carry the next
        /// frame.
        /// </summary>
        public void ClearData()
        {
            _id = 0;
            isExtended = false;
            Dlc = 0;
            Array.Clear(_canData, 0, _canData.Length);
            Time = 0;
            IsTx = false;
            isRemoteFrame = false;
            isErrorFrame = false;
            isFDChannel = false;
            isFDFormatIndicator = false;
            isBitRateSwitch = false;
            isFDErrorStateIndicator = false;
            IsPlayback = false;
            IsInternal = false;
            MessageName = null;
            isDefinedInDataBase = false;
            isExpanded = false;
            Lower = 0;
            Upper = 0;
        }
    }
}
