using CANLib;

namespace CANopenLibrary
{
    /// <summary>
    /// Names the CANopen service of a standard frame from its COB-ID: the function code (the
    /// upper 4 of the 11 bits) and the node id (the lower 7), with the NMT command or the
    /// heartbeat state where the data carries one.
    /// </summary>
    public class CANopenInterpretation : IProtocolInterpretation
    {
        public string GetInterpretation(CanMessageData msg)
        {
            // Only 11-bit data and remote frames are read as CANopen. Extended and error frames
            // always get an empty text.
            if (msg.isExtended || msg.isErrorFrame)
                return "";
            // id >> 7 keeps the 4-bit function code and id & 0x7F the node. Example: 0x181 gives
            // function 3 (TPDO1) and node 1, and 0x701 gives function 0xE and node 1.
            uint id = msg.CanId_29bit;
            uint node = id & 0x7F;
            switch (id >> 7)
            {
                case 0x0:
                    // Function code 0 is NMT only at COB-ID 0. Ids 0x01 to 0x7F get no text.
                    if (id != 0)
                        return "";
                    // NMT needs two bytes, the command and the target node. A shorter frame shows
                    // just "NMT".
                    return msg.Dlc >= 2 ? "NMT " + NmtCommand(msg.CanData[0]) + " " + NmtTarget(msg.CanData[1]) : "NMT";
                case 0x1:
                    // 0x80 is SYNC, and 0x81 to 0xFF are emergency messages of nodes 1 to 127.
                    return node == 0 ? "SYNC" : "EMCY node " + node;
                case 0x2:
                    // Only 0x100 is TIME. 0x101 to 0x17F get no text.
                    return node == 0 ? "TIME" : "";
                case 0x3: return "TPDO1 node " + node;
                case 0x4: return "RPDO1 node " + node;
                case 0x5: return "TPDO2 node " + node;
                case 0x6: return "RPDO2 node " + node;
                case 0x7: return "TPDO3 node " + node;
                case 0x8: return "RPDO3 node " + node;
                case 0x9: return "TPDO4 node " + node;
                case 0xA: return "RPDO4 node " + node;
                case 0xB: return "SDO response node " + node;
                case 0xC: return "SDO request node " + node;
                case 0xE:
                    if (node == 0)
                        return "";
                    // A data frame with at least one byte is a heartbeat, with the state in byte
                    // 0. A remote frame or an empty frame is read as node guarding.
                    return msg.Dlc >= 1 && !msg.isRemoteFrame ? "Heartbeat node " + node + ": " + CANopenNodeScannerGridViewItem.StateText(msg.CanData[0]) : "Node guarding node " + node;
                default:
                    // Function codes 0xD and 0xF have no meaning here.
                    return "";
            }
        }

        private static string NmtCommand(byte command)
        {
            switch (command)
            {
                case 0x01: return "Start";
                case 0x02: return "Stop";
                case 0x80: return "Enter pre-operational";
                case 0x81: return "Reset node";
                case 0x82: return "Reset communication";
                default: return "Command 0x" + command.ToString("X2");
            }
        }

        private static string NmtTarget(byte node)
        {
            // Target node 0 addresses every node.
            return node == 0 ? "all nodes" : "node " + node;
        }
    }
}
