using CANLib;
using CanCommon;
using DBCReader;

namespace J1939
{
    /// <summary>
    /// Explains extended frames as J1939: priority, parameter group number (PGN), source
    /// address and, for PDU1 groups, destination address. SPN names come from the SPN
    /// attribute of the loaded databases' signals.
    /// </summary>
    public class J1939Interpretation : IProtocolInterpretation
    {
        private static readonly J1939Interpretation _instance = new J1939Interpretation();

        private J1939Interpretation()
        {
        }

        public static J1939Interpretation GetInstance()
        {
            return _instance;
        }

        public string GetInterpretation(CanMessageData msg)
        {
            if (!msg.isExtended || msg.isErrorFrame)
                return "";
            uint id = msg.CanId_29bit;
            uint priority = (id >> 26) & 0x7;
            uint dataPage = (id >> 24) & 0x3;
            uint pduFormat = (id >> 16) & 0xFF;
            uint pduSpecific = (id >> 8) & 0xFF;
            uint source = id & 0xFF;
            uint pgn = (dataPage << 16) | (pduFormat << 8) | (pduFormat >= 240 ? pduSpecific : 0);
            string text = "PGN " + pgn + " (0x" + pgn.ToString("X5") + ") P" + priority + " SA 0x" + source.ToString("X2");
            if (pduFormat < 240)
                text += " DA 0x" + pduSpecific.ToString("X2");
            return text;
        }

        /// <summary>
        /// The name of the signal whose SPN attribute is spn in a loaded database, or "SPN".
        /// </summary>
        public string getSpnName(uint spn)
        {
            string key = spn.ToString();
            DataBasesManager manager = DataBasesManager.Instance;
            for (int i = 0; i < manager.DataBaseListGetCount(); i++)
            {
                Database database = manager.DataBaseGetItem(i);
                if (database == null)
                    continue;
                foreach (CCanMessageObject message in database.messageHashList.Values)
                    foreach (CSignalObject signal in message.SIGNALOBJLIST)
                    {
                        string value;
                        if (signal._Attributes.TryGetValue("SPN", out value) && value == key)
                            return signal.SignalName;
                    }
            }
            return "SPN";
        }
    }
}
