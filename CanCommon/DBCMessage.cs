using DBCReader;

namespace CanCommon
{
    /// <summary>
    /// A database message chosen to be sent, on a software channel.
    /// </summary>
    public class DBCMessage
    {
        /// <summary>
        /// Copies the identifying fields of the database message. Only SoftwareChannel can be
        /// changed afterwards, and it stays 0 until it is set.
        /// </summary>
        public DBCMessage(CCanMessageObject message)
        {
            ICANID_32bit = message.ICANID_32bit;
            IsExtendedId = message.IsExtendedId;
            STRMESSAGE = message.STRMESSAGE;
            STRCOMMENT = message.STRCOMMENT;
            Dlc = message.Dlc;
        }

        public int SoftwareChannel { get; set; }
        public uint ICANID_32bit { get; private set; }
        public bool IsExtendedId { get; private set; }
        public string STRMESSAGE { get; private set; }
        public string STRCOMMENT { get; private set; }
        public uint Dlc { get; private set; }
    }
}
