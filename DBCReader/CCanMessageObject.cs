using System.Collections.Generic;

namespace DBCReader
{
    /// <summary>
    /// One message (BO_) of a database. A message that is not in any database is an empty
    /// object: no name and no signals.
    /// </summary>
    public class CCanMessageObject
    {
        public CCanMessageObject()
        {
            STRMESSAGE = "";
            STRCOMMENT = "";
            STRTRANSMITTER = "";
            SIGNALOBJLIST = new List<CSignalObject>();
        }

        public string STRMESSAGE { get; set; }
        /// <summary>
        /// The identifier as the database writes it: bit 31 set for an extended id.
        /// </summary>
        public uint ICANID_32bit { get; set; }
        public bool IsExtendedId
        {
            get { return (ICANID_32bit & 0x80000000) != 0; }
        }
        public uint Dlc { get; set; }
        public string STRCOMMENT { get; set; }
        /// <summary>
        /// The node that sends the message.
        /// </summary>
        public string STRTRANSMITTER { get; set; }
        public List<CSignalObject> SIGNALOBJLIST { get; private set; }

        public int getSignalCount()
        {
            return SIGNALOBJLIST.Count;
        }

        public CSignalObject getSignalObjectIndexAt(int index)
        {
            return SIGNALOBJLIST[index];
        }
    }
}
