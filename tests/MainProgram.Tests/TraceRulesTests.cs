/*
 * Unit tests for the trace list's sort keys and its protocol interpretation texts. Frame builds a
 * message from a 32-bit identifier and data bytes, with the DLC set to the byte count. The sort
 * key tests show that each key orders rows by its own column first and by the row only on a tie.
 * IdKey equality ignores the count argument. The interpretation tests pass hand-built frames to
 * the CANopen and J1939 interpreters and compare the returned text.
 */
using System;
using System.Collections.Generic;
using CANLib;
using CANopenLibrary;
using J1939;
using ListViewControl;
using Xunit;

namespace MainProgram.Tests
{
    public class TraceRulesTests
    {
        private static CanMessageData Frame(uint id32, params byte[] data)
        {
            CanMessageData msg = new CanMessageData();
            msg.CanId_32bit = id32;
            // The DLC equals the number of bytes given, so Frame(0x080) is a zero-length frame.
            msg.Dlc = (uint)data.Length;
            Array.Copy(data, msg.CanData, data.Length);
            return msg;
        }

        [Fact]
        public void SortKeysOrderByTheirColumnThenByTheRow()
        {
            // Two rows that differ in id and channel: each key puts them in its column's order.
            SortedList<IComparable, int> byChannel = new SortedList<IComparable, int>
            {
                { new ChannelKey(false, 0x100, 2, false, 0), 1 },
                { new ChannelKey(false, 0x200, 1, false, 0), 2 },
            };
            // The row with channel 1 sorts first even though its id, 0x200, is larger, so the
            // list's values come out as 2, 1.
            Assert.Equal(new[] { 2, 1 }, byChannel.Values);

            // Data {1, 9} sorts before {2, 0} despite the larger id 0x100, so the data bytes
            // decide before the id does.
            Assert.True(new DataKey(false, 0x100, 1, 2, new byte[] { 1, 9 }, false)
                .CompareTo(new DataKey(false, 0x050, 1, 2, new byte[] { 2, 0 }, false)) < 0);
            // In each pair below the first key has the larger id yet sorts lower, because its own
            // column value decides. Examples: time 1.5 before 2.0, count 3 before 7, an empty flag
            // text before "FB".
            Assert.True(new TimeStampKey(false, 0x300, 1, 1.5, false).CompareTo(new TimeStampKey(false, 0x100, 1, 2.0, false)) < 0);
            Assert.True(new DeltaTimeKey(false, 0x300, 1, 0.01, false, 0).CompareTo(new DeltaTimeKey(false, 0x100, 1, 0.1, false, 0)) < 0);
            Assert.True(new CountKey(false, 0x300, 1, 3, false, 0).CompareTo(new CountKey(false, 0x100, 1, 7, false, 0)) < 0);
            Assert.True(new DirKey(false, 0x300, 1, false, 0).CompareTo(new DirKey(false, 0x100, 1, true, 0)) < 0);
            Assert.True(new NameKey(false, 0x300, 1, false, "Brake", 0).CompareTo(new NameKey(false, 0x100, 1, false, "engine", 0)) < 0);
            Assert.True(new DlcKey(false, 0x300, 1, 2, false, 0).CompareTo(new DlcKey(false, 0x100, 1, 8, false, 0)) < 0);
            Assert.True(new FlgKey(false, 0x300, 1, "", false, 0).CompareTo(new FlgKey(false, 0x100, 1, "FB", false, 0)) < 0);
            Assert.True(new InterpretationKey(false, 0x300, 1, false, "EMCY node 5", 0).CompareTo(new InterpretationKey(false, 0x100, 1, false, "TPDO1 node 1", 0)) < 0);

            // Equal column values fall back to the row, so distinct rows never collide.
            Assert.NotEqual(0, new CountKey(false, 0x100, 1, 3, false, 0).CompareTo(new CountKey(false, 0x100, 1, 3, false, 1)));
        }

        [Fact]
        public void IdKeyIdentifiesTheRowWhateverItsCount()
        {
            IdKey first = new IdKey(false, 0x100, 1, 1, false, 0);
            IdKey later = new IdKey(false, 0x100, 1, 9, false, 0);
            // Keys that differ only in the count (1 against 9) are equal, hash alike and compare
            // as 0. A different boolean after the count, or a different channel, makes them
            // unequal.
            Assert.Equal(first, later);
            Assert.Equal(first.GetHashCode(), later.GetHashCode());
            Assert.Equal(0, first.CompareTo(later));
            Assert.NotEqual(first, new IdKey(false, 0x100, 1, 1, true, 0));
            Assert.NotEqual(first, new IdKey(false, 0x100, 2, 1, false, 0));
            // An id with the top bit set, 0x80000050, sorts below 0x100.
            Assert.True(new IdKey(false, 0x100, 1, 1, false, 0).CompareTo(new IdKey(false, 0x80000050, 1, 1, false, 0)) > 0);
        }

        [Fact]
        public void CANopenInterpretationNamesTheServiceOfTheCobId()
        {
            CANopenInterpretation canopen = new CANopenInterpretation();
            // On COB-ID 0, the first byte selects the NMT command and the second names the node;
            // node 0 is written as "all nodes".
            Assert.Equal("NMT Start node 5", canopen.GetInterpretation(Frame(0x000, 0x01, 0x05)));
            Assert.Equal("NMT Reset node all nodes", canopen.GetInterpretation(Frame(0x000, 0x81, 0x00)));
            Assert.Equal("SYNC", canopen.GetInterpretation(Frame(0x080)));
            // The node number is the COB-ID minus the service base: 0x083 is EMCY for node 3,
            // 0x57F is RPDO4 for node 127, 0x582 and 0x602 are the SDO pair for node 2.
            Assert.Equal("EMCY node 3", canopen.GetInterpretation(Frame(0x083, 0, 0, 0, 0, 0, 0, 0, 0)));
            Assert.Equal("TPDO1 node 1", canopen.GetInterpretation(Frame(0x181, 1, 2)));
            Assert.Equal("RPDO4 node 127", canopen.GetInterpretation(Frame(0x57F, 1)));
            Assert.Equal("SDO response node 2", canopen.GetInterpretation(Frame(0x582, 0x43, 0, 0x10, 0, 0, 0, 0, 0)));
            Assert.Equal("SDO request node 2", canopen.GetInterpretation(Frame(0x602, 0x40, 0, 0x10, 0, 0, 0, 0, 0)));
            // For heartbeats, the first data byte chooses the state text after the node.
            Assert.Equal("Heartbeat node 5: Operational", canopen.GetInterpretation(Frame(0x705, 0x05)));
            Assert.Equal("Heartbeat node 5: Pre-operational", canopen.GetInterpretation(Frame(0x705, 0xFF)));
            // An extended identifier matches no CANopen service and yields an empty string.
            Assert.Equal("", canopen.GetInterpretation(Frame(0x98FF0001, 1)));
        }

        [Fact]
        public void J1939InterpretationSplitsTheExtendedIdentifier()
        {
            J1939Interpretation j1939 = J1939Interpretation.GetInstance();
            // PDU2: priority 6, PGN 65265 (0xFEF1), source 0x00.
            Assert.Equal("PGN 65265 (0x0FEF1) P6 SA 0x00", j1939.GetInterpretation(Frame(0x98FEF100)));
            // PDU1: PGN 59904 (0xEA00) request to 0xFF from 0x21.
            Assert.Equal("PGN 59904 (0x0EA00) P6 SA 0x21 DA 0xFF", j1939.GetInterpretation(Frame(0x98EAFF21)));
            // An 11-bit identifier has no J1939 fields, so the text is empty.
            Assert.Equal("", j1939.GetInterpretation(Frame(0x123)));
        }
    }
}
