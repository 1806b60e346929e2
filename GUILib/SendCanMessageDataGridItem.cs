using System.ComponentModel;
using CanCommon;
using CANLib;
using DBCReader;

namespace GUILib
{
    /// <summary>
    /// A row of the Send tab's message grid: the frame under the names the grid binds, and the
    /// database signals of its id and channel.
    /// </summary>
    public class SendCanMessageDataGridItem : SendCanMessage
    {
        public SendCanMessageDataGridItem()
            : this(new J1939.J1939ProtocolEngine())
        {
        }

        public SendCanMessageDataGridItem(IProtocolEngine protocolEngine)
            : base(protocolEngine)
        {
            ButtonText = "Send";
            SignalList = new BindingList<SendCanSignalDataGridItem>();
        }

        public string SoftwareChannelString
        {
            get { return SoftwareChannel.ToString(); }
            set
            {
                int channel;
                SoftwareChannel = int.TryParse(value, out channel) ? channel : 0;
            }
        }

        public uint DlcUint
        {
            get { return Dlc; }
            set { Dlc = value; }
        }

        public byte Data0 { get { return CanData[0]; } set { CanData[0] = value; } }
        public byte Data1 { get { return CanData[1]; } set { CanData[1] = value; } }
        public byte Data2 { get { return CanData[2]; } set { CanData[2] = value; } }
        public byte Data3 { get { return CanData[3]; } set { CanData[3] = value; } }
        public byte Data4 { get { return CanData[4]; } set { CanData[4] = value; } }
        public byte Data5 { get { return CanData[5]; } set { CanData[5] = value; } }
        public byte Data6 { get { return CanData[6]; } set { CanData[6] = value; } }
        public byte Data7 { get { return CanData[7]; } set { CanData[7] = value; } }

        public string ButtonText { get; set; }

        public BindingList<SendCanSignalDataGridItem> SignalList { get; set; }

        /// <summary>
        /// The signals of the database message with this id on this channel.
        /// </summary>
        public void CreateSignalList()
        {
            BindingList<SendCanSignalDataGridItem> signals = new BindingList<SendCanSignalDataGridItem>();
            foreach (CSignalObject signal in DataBasesManager.Instance.GetMessageFromMessageList(CanId_32bit, SoftwareChannel).SIGNALOBJLIST)
                signals.Add(new SendCanSignalDataGridItem(signal, this));
            SignalList = signals;
        }

        /// <summary>
        /// Shows the signal values of the current data bytes.
        /// </summary>
        public void UpdateData()
        {
            SignalList.ResetBindings();
        }
    }
}
