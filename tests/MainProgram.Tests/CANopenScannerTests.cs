/*
 * Plays a text log of heartbeat frames through MainForm with the CANopen node scanner tab shown,
 * and checks the rows the scanner builds and their timeout handling. It also checks a row added
 * while a cell is being edited and the NMT frame a row button sends. The constructor writes the
 * log into a fresh temporary folder, which Dispose removes. The scanner's grid is taken as its
 * first DataGridView, and its private list and click handler are reached through reflection. A
 * second test saves and reopens a configuration to check a column width and the tab's shown state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CANLib;
using CANopenLibrary;
using ConfXMLFileDef;
using MainProgram;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class CANopenScannerTests : IDisposable
    {
        // Node 5 on channel 1 goes from pre-operational to operational; node 127 on channel 2 is
        // stopped; 0x700 and 0x780 are not heartbeats. The last frame keeps the bus on.
        private const string Asc =
            "base hex  timestamps absolute\n" +
            "   1.000000 1  705             Rx   d 1 7F\n" +
            "   1.010000 2  77F             Rx   d 1 04\n" +
            "   1.020000 1  700             Rx   d 1 05\n" +
            "   1.030000 1  780             Rx   d 1 05\n" +
            "   1.100000 1  705             Rx   d 1 05\n" +
            "   4.000000 1  123             Rx   d 1 00\n";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "canopen" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled from FrameReceived under a lock on the list, since the test also polls it under
        /// that lock.
        /// </summary>
        private readonly List<CanMessageData> _frames = new List<CanMessageData>();

        public CANopenScannerTests()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "bus.asc"), Asc);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }


        /// <summary>
        /// The grid is the scanner's first DataGridView child; Rows maps each grid row back to its
        /// bound item.
        /// </summary>
        private static DataGridView Grid(CANopenNodeScanner scanner)
        {
            return scanner.Controls.OfType<DataGridView>().First();
        }

        private static List<CANopenNodeScannerGridViewItem> Rows(CANopenNodeScanner scanner)
        {
            return Grid(scanner).Rows.Cast<DataGridViewRow>().Select(r => (CANopenNodeScannerGridViewItem)r.DataBoundItem).ToList();
        }

        [Fact]
        public void HeartbeatsListTheNodesWithStateTimeoutAndNmtCommands()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                form.SetTabShown(form.TabPages.First(p => p.Name == "CANopenNodeScanner"), true);
                hardware_interfaces hardware = SoftingTests.TwoChannels();
                active_can_interface playback = new active_can_interface();
                playback.VENDORNAME = ChannelSetupForm.LogFileVendor;
                playback.CHANNELACTIVE = true;
                playback.LOGFILENAME = Path.Combine(_folder, "bus.asc");
                playback.PLAYBACKCHANNEL = -1;
                playback.REALTIMELOGPLAYBACK = true;
                // The log-file entry joins the two channels from SoftingTests.TwoChannels, and the
                // whole set replaces the configured hardware before going on bus.
                hardware.activeCanInterfaseList.Add(playback);
                form.Parser.m_XMLConfigurations._hardwareInterfases = hardware;
                form.FrameReceived += msg => { lock (_frames) _frames.Add(new CanMessageData(msg)); };
                form.GoOnBus();

                CANopenNodeScanner scanner = form.NodeScanner;
                // The node id is the heartbeat identifier less 0x700: 0x705 gives node 5 and 0x77F
                // gives node 127.
                Pump(() => Rows(scanner).Any(r => r.State == "Operational"));
                List<CANopenNodeScannerGridViewItem> rows = Rows(scanner);
                Assert.Equal(2, rows.Count);
                CANopenNodeScannerGridViewItem node5 = rows.Single(r => r.SoftwareChannel == 1);
                Assert.Equal(5u, node5.Id);
                Assert.Equal("Operational", node5.State);
                CANopenNodeScannerGridViewItem node127 = rows.Single(r => r.SoftwareChannel == 2);
                Assert.Equal(127u, node127.Id);
                Assert.Equal("Stopped", node127.State);

                // With a 200 ms timeout and no further heartbeat from node 127, it is marked timed
                // out and its state text gains the suffix.
                node127.StateTimeOut = 200;
                Pump(() => node127.IsTimedOut, 3000);
                Assert.Equal("Stopped [Timed out]", node127.State);

                // A node whose first heartbeat comes while a timeout cell is edited gets its row
                // once the edit ends.
                DataGridView grid = Grid(scanner);
                // Opens an edit on node 5's timeout cell before a heartbeat for a node not yet
                // listed is handed to the scanner directly.
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => r.DataBoundItem == node5).Cells["ui_canOpenNodeScannerStateTimeout"];
                grid.BeginEdit(true);
                // Identifier 0x70A gives node 10, on channel 1.
                CanMessageData heartbeat = new CanMessageData { SoftwareChannel = 1, CanId_32bit = 0x70A, Dlc = 1 };
                heartbeat.CanData[0] = 0x7F;
                scanner.SendCANFrame(heartbeat);
                // The private list gains the new node while the edit is still open; the grid rows
                // are compared only after EndEdit.
                IList<CANopenNodeScannerGridViewItem> list = (IList<CANopenNodeScannerGridViewItem>)typeof(CANopenNodeScanner).GetField("_nodeScannerList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scanner);
                Pump(() => list.Count == 3);
                grid.EndEdit();
                Assert.Equal(new uint[] { 5, 10, 127 }, Rows(scanner).Select(r => r.Id).OrderBy(id => id));

                // "Set Operational" on node 5's row goes out as NMT 0x01 on channel 1.
                int column = grid.Columns["ui_setOperationalColumn"].Index;
                int row = grid.Rows.Cast<DataGridViewRow>().First(r => r.DataBoundItem == node5).Index;
                // The handler is called directly with the column and row of node 5's Set
                // Operational cell.
                typeof(CANopenNodeScanner).GetMethod("ui_canOpenNodeScannerGridView_CellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(scanner, new object[] { grid, new DataGridViewCellEventArgs(column, row) });
                Pump(() => { lock (_frames) return _frames.Any(f => f.CanId_32bit == 0 && f.SoftwareChannel == 2); });
                form.GoOffBus();
                // The command byte 0x01 comes first, then node id 0x05, in a two-byte transmitted
                // frame on the row's channel.
                CanMessageData nmt = _frames.First(f => f.CanId_32bit == 0 && f.SoftwareChannel == 1);
                Assert.True(nmt.IsTx);
                Assert.Equal(2u, nmt.Dlc);
                Assert.Equal(new byte[] { 0x01, 0x05 }, nmt.CanData.Take(2).ToArray());
            }
        }

        [Fact]
        public void ColumnWidthsAndTheShownTabSurviveSaveAndOpen()
        {
            string config = Path.Combine(_folder, "scanner.cantrace");
            using (MainForm form = new MainForm())
            {
                form.SetTabShown(form.TabPages.First(p => p.Name == "CANopenNodeScanner"), true);
                // Width 222 is set before saving; opening the file through the constructor must
                // restore it and leave the form unmodified.
                Grid(form.NodeScanner).Columns["ui_canOpenNodeScannerStateColumn"].Width = 222;
                form.SaveConfiguration(config);
            }
            using (MainForm form = new MainForm(config))
            {
                Assert.True(form.IsTabShown(form.TabPages.First(p => p.Name == "CANopenNodeScanner")));
                Assert.Equal(222, Grid(form.NodeScanner).Columns["ui_canOpenNodeScannerStateColumn"].Width);
                Assert.False(form.IsModified);
            }
        }
    }
}
