/*
 * Drives the Send tab of MainForm and a bare SendGridView by adding, clicking and typing into
 * rows, and counts the frames the form raises through FrameReceived. Private members of
 * SendGridView (the message grid, the signal grid, the row list and the send-button click handler)
 * are reached by reflection, and modal dialogs are answered by a Windows Forms timer. Sending uses
 * the two Softing channels from SoftingTests.TwoChannels, with frames sent on channel 1 and
 * counted on channel 2. Databases go into the DataBasesManager singleton, which Dispose empties
 * again along with the per-test folder. A last test covers J1939 broadcast transport of long
 * messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CanCommon;
using CANLib;
using ConfXMLFileDef;
using GUILib;
using NSDataPresenter;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class SendViewTests : IDisposable
    {
        /// <summary>
        /// Per-test folder for dbc and configuration files; Dispose removes it together with its
        /// contents.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "send" + Guid.NewGuid().ToString("N"));
        private readonly List<CanMessageData> _frames = new List<CanMessageData>();
        /// <summary>
        /// Counted by the AddMessage timer each time it closes a Database Information window.
        /// </summary>
        private int _warnings;

        public SendViewTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // DataBasesManager.Instance outlives the test instance, so its databases are replaced
            // with an empty list before the next test runs.
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj>());
            Directory.Delete(_folder, true);
        }


        private MainForm OnBusForm()
        {
            // The form is shown so the grid lays out and paints, and the Send tab is made visible.
            // Received frames are stored as new CanMessageData built from each message.
            MainForm form = new MainForm();
            form.Show();
            form.SetTabShown(form.TabPages.First(p => p.Name == "Send"), true);
            form.FrameReceived += msg => { lock (_frames) _frames.Add(new CanMessageData(msg)); };
            return form;
        }


        /// <summary>
        /// Goes on bus with two Softing channels, kept in the configuration file and opened again.
        /// </summary>
        private static void OnTwoChannels(MainForm form, string config)
        {
            form.Parser.m_XMLConfigurations._hardwareInterfases = SoftingTests.TwoChannels();
            form.SaveConfiguration(config);
            form.OpenConfiguration(config);
            form.GoOnBus();
        }

        /// <summary>
        /// Channel 2 is the receiving side: a frame sent on channel 1 is counted when it arrives
        /// there with the same 29-bit id.
        /// </summary>
        private int Received(uint id)
        {
            lock (_frames) return _frames.Count(f => f.SoftwareChannel == 2 && f.CanId_29bit == id);
        }

        /// <summary>
        /// Runs Send > Add Message... with the message of that id on a channel (1 unless given)
        /// picked in its dialog: a timer plays the user, and closes and counts the database
        /// warnings until it is disposed.
        /// </summary>
        private System.Windows.Forms.Timer AddMessage(SendGridView view, uint id, int channel = 1)
        {
            // A Windows Forms timer ticks on the UI thread, including inside the message loop of a
            // modal dialog. That is why it is started before ToolBarAddMessage opens its dialog.
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 20 };
            user.Tick += (s, e) =>
            {
                // The open forms are copied to a list first, because closing a form inside the
                // loop changes Application.OpenForms.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open is AddSignalDBCForm)
                    {
                        // The chosen message is put straight into the dialog's private
                        // _messageList: it is built from GetMessageFromMessageList(id, 1), its
                        // SoftwareChannel is set to channel, and the dialog is then closed.
                        List<DBCMessage> chosen = (List<DBCMessage>)typeof(AddSignalDBCForm).GetField("_messageList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open);
                        chosen.Add(new DBCMessage(DataBasesManager.Instance.GetMessageFromMessageList(id, 1)) { SoftwareChannel = channel });
                        open.Close();
                    }
                    else if (open.Text == "Database Information")
                    {
                        _warnings++;
                        open.Close();
                    }
                }
            };
            user.Start();
            view.ToolBarAddMessage();
            // The caller disposes the timer. Keeping it alive in a using block means warnings
            // raised by later edits are also closed and counted.
            return user;
        }

        private static DataGridView Grid(SendGridView view)
        {
            // These helpers read private fields by name, so they depend on the field names inside
            // SendGridView.
            return (DataGridView)typeof(SendGridView).GetField("ui_senddataGridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
        }

        private static DataGridView SignalGrid(SendGridView view)
        {
            return (DataGridView)typeof(SendGridView).GetField("ui_dgSignalsGridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
        }

        private static BindingList<SendCanMessageDataGridItem> Rows(SendGridView view)
        {
            // The BindingList behind the grid; tests add rows to it while the grid's DataSource is
            // null and then rebind.
            return (BindingList<SendCanMessageDataGridItem>)typeof(SendGridView).GetField("_sendCanMessageList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
        }

        private static void ClickSend(SendGridView view, int row)
        {
            DataGridView grid = Grid(view);
            // The current cell is moved to the row first, as a real click would do. The private
            // handler is then called with the send-button column index and that row.
            grid.CurrentCell = grid.Rows[row].Cells["ui_MessageNameColumn"];
            typeof(SendGridView).GetMethod("ui_senddataGridView_CellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { grid, new DataGridViewCellEventArgs(grid.Columns["ui_sendButtonColumn"].Index, row) });
        }

        /// <summary>
        /// The rows of a column whose cells the grid's own painting leaves to the view (drawn
        /// greyed).
        /// </summary>
        private static List<int> DrawnGreyed(DataGridView grid, string column)
        {
            List<int> rows = new List<int>();
            // e.Handled is read after the handlers subscribed earlier have run, so it shows a cell
            // that another handler painted itself.
            DataGridViewCellPaintingEventHandler seen = (s, e) => { if (e.ColumnIndex == grid.Columns[column].Index && e.Handled) rows.Add(e.RowIndex); };
            grid.CellPainting += seen;
            using (Bitmap image = new Bitmap(grid.Width, grid.Height))
                grid.DrawToBitmap(image, new Rectangle(Point.Empty, grid.Size));
            // Unsubscribed so later paints add nothing to rows.
            grid.CellPainting -= seen;
            return rows;
        }

        [Fact]
        public void LockedSendButtonsAndFlagsAreDrawnGreyed()
        {
            using (MainForm form = OnBusForm())
            {
                DataGridView grid = Grid(form.SendView);
                grid.DataSource = null;
                // Row 0 is a channel 1 row, and row 1 is the grid's new-row line.
                Rows(form.SendView).Add(new SendCanMessageDataGridItem { SoftwareChannel = 1 });
                grid.DataSource = Rows(form.SendView);
                OnTwoChannels(form, Path.Combine(_folder, "send.cantrace"));

                // The virtual channels have no FD: FDF is locked on the row, the new-row line
                // has no channel to send on.
                Assert.Equal(new[] { 1 }, DrawnGreyed(grid, "ui_sendButtonColumn"));
                Assert.Equal(new[] { 0 }, DrawnGreyed(grid, "ui_FDFormatIndicator"));
                Assert.Empty(DrawnGreyed(grid, "ui_ExtendedIdentifierColumn"));
                form.GoOffBus();
                // Off bus, every send button is greyed, including the one on row 0.
                Assert.Equal(new[] { 0, 1 }, DrawnGreyed(grid, "ui_sendButtonColumn"));
            }
        }

        [Fact]
        public void RowIsSentOnceThenCyclicallyAndSurvivesSaveAndOpen()
        {
            string config = Path.Combine(_folder, "send.cantrace");
            using (MainForm form = OnBusForm())
            {
                OnTwoChannels(form, config);

                // Channel 1 sends and channel 2 receives. Intervall is left unset for the first
                // click, which sends one frame.
                SendCanMessageDataGridItem item = new SendCanMessageDataGridItem();
                item.SoftwareChannel = 1;
                item.CanId_32bit = 0x321;
                item.Dlc = 2;
                item.CanData[0] = 0xAB;
                item.CanData[1] = 0xCD;
                // As Add Message does, the list changes while the grid is detached.
                Grid(form.SendView).DataSource = null;
                Rows(form.SendView).Add(item);
                Grid(form.SendView).DataSource = Rows(form.SendView);
                // Marks the view as on bus, which the send button needs before it leaves
                // read-only.
                form.SendView.SetCtrlOnOffBusState(true);

                ClickSend(form.SendView, 0);
                // The button turns back when the sender's end reaches the grid's thread.
                Pump(() => Received(0x321) >= 1 && "Send".Equals(Grid(form.SendView).Rows[0].Cells["ui_sendButtonColumn"].Value));
                Assert.False(item.SendingActivated);
                Assert.Equal("Send", Grid(form.SendView).Rows[0].Cells["ui_sendButtonColumn"].Value);
                CanMessageData rx;
                lock (_frames) rx = _frames.Single(f => f.SoftwareChannel == 2);
                Assert.Equal(new byte[] { 0xAB, 0xCD }, rx.CanData.Take(2).ToArray());

                // With a 50 ms interval, the same click starts cyclic sending; four received
                // frames show that it repeats.
                item.Intervall = 50;
                ClickSend(form.SendView, 0);
                Pump(() => Received(0x321) >= 4);
                Assert.True(item.SendingActivated);
                // A second click stops it. The count must then stay fixed over 200 ms, which is
                // four intervals.
                ClickSend(form.SendView, 0);
                Pump(() => !item.SendingActivated);
                int count = Received(0x321);
                Thread.Sleep(200);
                Assert.Equal(count, Received(0x321));
                form.GoOffBus();
                form.SaveConfiguration(config);
            }
            // Reopening the saved file restores the row, and Data1 holds the second data byte,
            // 0xCD.
            using (MainForm form = new MainForm(config))
            {
                SendCanMessageDataGridItem item = Rows(form.SendView).Single();
                Assert.Equal(0x321u, item.CanId_32bit);
                Assert.Equal(1, item.SoftwareChannel);
                Assert.Equal(50, item.Intervall);
                Assert.Equal(0xCD, item.Data1);
            }
        }

        /// <summary>
        /// An 8-byte Send row of a database message on channel 1, with its signal list.
        /// </summary>
        private static SendCanMessageDataGridItem Message(uint id)
        {
            SendCanMessageDataGridItem item = new SendCanMessageDataGridItem();
            item.SoftwareChannel = 1;
            item.CanId_32bit = id;
            item.Dlc = 8;
            item.CreateSignalList();
            return item;
        }

        [Fact]
        public void PhysicalSignalValueIsEncodedIntoTheDataBytes()
        {
            // FloatMessage adds the message with id 512 used below, and the file is assigned to
            // channel 1 in DataBasesManager.
            File.WriteAllText(Path.Combine(_folder, "engine.dbc"), DatabaseTests.Dbc + DatabaseTests.FloatMessage);
            DatabaseGridObj row = new DatabaseGridObj();
            row.DatabaseFilename = Path.Combine(_folder, "engine.dbc");
            row.DatabaseName = "engine";
            row.SoftwareChannel = "1";
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj> { row });

            SendCanMessageDataGridItem item = Message(256);
            // The signals follow the database order, and the indices 0, 1 and 3 below depend on
            // it.
            Assert.Equal(new[] { "EngineSpeed", "CoolantTemp", "GearState", "Pressure" }, item.SignalList.Select(s => s.SignalName));

            // EngineSpeed 1000 becomes raw 4000, a factor of 0.25. CoolantTemp -50 with offset -40
            // becomes raw -10. Pressure is set through its raw value directly.
            item.SignalList[0].PhysValueString = "1000";
            item.SignalList[1].PhysValueString = "-50";
            item.SignalList[3].RawValue = (UInt64)0xABC;
            // 4000 = 0x0FA0 little endian; -10 in 8 bits; 0xABC big endian from bit 39.
            Assert.Equal(new byte[] { 0xA0, 0x0F, 0xF6, 0x00, 0xAB, 0xC0 }, item.CanData.Take(6).ToArray());
            // 0xF6 = 256 - 10: the raw value is the 8-bit two's-complement pattern, held unsigned.
            Assert.Equal((UInt64)0xF6, item.SignalList[1].RawValue);
            Assert.Equal("kPa", item.SignalList[3].Unit);

            // An IEEE float signal takes the bits of the value.
            SendCanMessageDataGridItem ratio = Message(512);
            ratio.SignalList[0].PhysValueString = "1.5";
            Assert.Equal(BitConverter.GetBytes(1.5f), ratio.CanData.Take(4).ToArray());

            // Text written in the culture handed in is read in it, whatever the thread's culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // In de-DE the dot is a group separator, so 12.5 read there would not be 12.5. The
            // invariant culture passed to GetCanData must decide the parse.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                byte[] data = new byte[8];
                // GetSignal(0x100, 1, 0) is EngineSpeed: 12.5 / 0.25 = 50, stored little endian as
                // 50, 0.
                new DataPresenterPhysical(DataBasesManager.Instance.GetSignal(0x100, 1, 0)).GetCanData(ref data, "12.5", CultureInfo.InvariantCulture);
                Assert.Equal(new byte[] { 50, 0 }, data.Take(2).ToArray());
            }
            finally
            {
                // Restored so later code on this thread keeps its original culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FlagDlcAndSendButtonRulesFollowTheChannelTable()
        {
            using (Form form = new Form())
            {
                SendGridView view = new SendGridView();
                form.Controls.Add(view);
                form.Show();
                // Both arrays are indexed by channel: only channel 2 is FD, and channels 1 and 2
                // are active while channel 0 is not.
                view.SetFDFormatindicator(new[] { false, false, true });
                view.SetActiveDevices(new[] { false, true, true });
                Grid(view).DataSource = null;
                // Rows 0, 1 and 2 get channels 1, 2 and 0, each with DLC 2 and FDF requested.
                foreach (int channel in new[] { 1, 2, 0 })
                {
                    SendCanMessageDataGridItem item = new SendCanMessageDataGridItem();
                    item.SoftwareChannel = channel;
                    item.Dlc = 2;
                    item.isFDFormatIndicator = true;
                    Rows(view).Add(item);
                }
                view.SetAvailableChannels(new[] { "0", "1", "2" });
                DataGridView grid = Grid(view);

                // FDF only on an FD channel; with FDF set, RTR is locked and BRS allowed.
                Assert.False(Rows(view)[0].isFDFormatIndicator);
                Assert.True(grid.Rows[0].Cells["ui_FDFormatIndicator"].ReadOnly);
                Assert.True(Rows(view)[1].isFDFormatIndicator);
                Assert.True(grid.Rows[1].Cells["ui_remoteFrame"].ReadOnly);
                Assert.False(grid.Rows[1].Cells["ui_BitRateSwitch"].ReadOnly);
                // Bytes beyond the DLC are locked.
                Assert.False(grid.Rows[0].Cells["ui_data01Column"].ReadOnly);
                Assert.True(grid.Rows[0].Cells["ui_data02Column"].ReadOnly);
                // Send only on bus, on an active channel other than 0.
                Assert.True(grid.Rows[0].Cells["ui_sendButtonColumn"].ReadOnly);
                view.SetCtrlOnOffBusState(true);
                Assert.False(grid.Rows[0].Cells["ui_sendButtonColumn"].ReadOnly);
                // Row 2 is on channel 0, which is also inactive, so it stays locked on bus.
                Assert.True(grid.Rows[2].Cells["ui_sendButtonColumn"].ReadOnly);
            }
        }

        [Fact]
        public void AddedDatabaseMessageSendsAtOnceAndWarnsOnlyOnTheUsersChange()
        {
            File.WriteAllText(Path.Combine(_folder, "engine.dbc"), DatabaseTests.Dbc);
            using (MainForm form = OnBusForm())
            {
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                OnTwoChannels(form, Path.Combine(_folder, "send.cantrace"));
                DataGridView grid = Grid(form.SendView);
                // A counter ahead of the grid's own handler ends an endless chain of cell writes.
                int changes = 0;
                // CreateDelegate builds a delegate equal to the one the view subscribed, so -=
                // removes it and it can be added back after the counter.
                DataGridViewCellEventHandler handler = (DataGridViewCellEventHandler)Delegate.CreateDelegate(typeof(DataGridViewCellEventHandler), form.SendView, "ui_senddataGridView_CellValueChanged");
                grid.CellValueChanged -= handler;
                grid.CellValueChanged += (s, e) => { if (++changes > 50) throw new InvalidOperationException("Cell writes without end"); };
                grid.CellValueChanged += handler;
                // The timer stays alive through the whole block, so the warning raised by the
                // identifier edit at its end is closed and counted.
                using (AddMessage(form.SendView, 256))
                {
                    // Adding a message from the database raises no warning.
                    Assert.Equal(0, _warnings);
                    Assert.Equal("EngineData", grid.Rows[0].Cells["ui_MessageNameColumn"].Value);
                    ClickSend(form.SendView, 0);
                    Pump(() => Received(0x100) >= 1, 2000);
                    Assert.Equal(1, Received(0x100));

                    // Changing the id away from the database message is the user's change, and it
                    // raises exactly one Database Information window.
                    grid.Rows[0].Cells["ui_IdentifierColumn"].Value = 0x101u;
                }
                Assert.Equal(1, _warnings);
                form.GoOffBus();

                // A message of a database on all channels (-1) is added, and its row stays locked
                // on bus.
                using (AddMessage(form.SendView, 256, -1))
                    Assert.Equal("-1", Convert.ToString(grid.Rows[1].Cells["ui_SoftwareChannelColmun"].Value));
                form.GoOnBus();
                // On bus, the channel -1 row keeps its send button locked.
                Assert.True(grid.Rows[1].Cells["ui_sendButtonColumn"].ReadOnly);
                form.GoOffBus();
            }
        }

        [Fact]
        public void TypedBytesAndRawValuesAreReadInTheNumberBase()
        {
            File.WriteAllText(Path.Combine(_folder, "engine.dbc"), DatabaseTests.Dbc);
            using (MainForm form = OnBusForm())
            {
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                // The timer is disposed right after the add, because ToolBarAddMessage has
                // returned and the dialog it answered is closed.
                AddMessage(form.SendView, 256).Dispose();
                SendCanMessageDataGridItem item = Rows(form.SendView).Single();

                // In the default base, hex, 12 is stored as 0x12 in data byte 3.
                Type(Grid(form.SendView), "ui_data3Column", 0, "12", Keys.Return);
                DataGridView signals = SignalGrid(form.SendView);
                // Raw 96 on CoolantTemp (row 1) is read as 0x96 = 150, which as a signed 8-bit
                // value is 150 - 256 = -106.
                Type(signals, "ui_RawValueColumn", 1, "96", Keys.Return);
                Assert.Equal(0x12, item.CanData[3]);
                // 5A is valid only in hex, so the byte becomes 0x5A.
                Type(Grid(form.SendView), "ui_data3Column", 0, "5A", Keys.Return);
                Assert.Equal(0x5A, item.CanData[3]);
                // CoolantTemp: raw -106 in 8 bits, offset -40.
                Assert.Equal("-146", item.SignalList[1].PhysValueString);

                // After SetNumberBase(10), the same text 12 means decimal 12.
                form.SetNumberBase(10);
                Type(Grid(form.SendView), "ui_data3Column", 0, "12", Keys.Return);
                Assert.Equal(12, item.CanData[3]);
            }
        }

        [Fact]
        public void NewRowLineTakesTheTypedIdAndAddMessageShowsItsMessageBelow()
        {
            File.WriteAllText(Path.Combine(_folder, "engine.dbc"), DatabaseTests.Dbc);
            using (MainForm form = OnBusForm())
            {
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                DataGridView grid = Grid(form.SendView);
                // Typing into the new-row line creates a row, and the id text is read as hex, so
                // 100 gives 0x100.
                Type(grid, "ui_IdentifierColumn", grid.NewRowIndex, "100", Keys.Tab);
                // A row the user adds keeps its send button locked until it has a channel.
                Assert.True(grid.Rows[0].Cells["ui_sendButtonColumn"].ReadOnly);
                Type(grid, "ui_IdentifierColumn", grid.NewRowIndex, "7FF", Keys.Return);
                Assert.Equal(new[] { 0x100u, 0x7FFu }, Rows(form.SendView).Select(m => m.CanId_32bit));

                Click(grid, "ui_MessageNameColumn", grid.NewRowIndex);
                AddMessage(form.SendView, 256).Dispose();
                // After the click on the new-row line there are four rows, with the added message
                // at index 3, just above the new-row line at 4.
                Assert.Equal(4, Rows(form.SendView).Count);
                Assert.Equal(4, grid.NewRowIndex);
                Assert.Equal("EngineData", grid.Rows[3].Cells["ui_MessageNameColumn"].Value);
            }
        }

        [Fact]
        public void RemoveTakesOutExactlyTheSelectedMessage()
        {
            File.WriteAllText(Path.Combine(_folder, "engine.dbc"), DatabaseTests.Dbc);
            using (MainForm form = OnBusForm())
            {
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                // 0x98FF0001 has bit 31 set, the extended marker, so an extended message sits
                // between two copies of 256.
                foreach (uint id in new uint[] { 256, 0x98FF0001, 256 })
                    AddMessage(form.SendView, id).Dispose();
                DataGridView grid = Grid(form.SendView);

                // With row 1 selected, only the extended message is removed; both rows with id 256
                // remain.
                Click(grid, "ui_MessageNameColumn", 1);
                form.SendView.ToolBarRemoveMessage();
                Assert.Equal(new[] { 256u, 256u }, Rows(form.SendView).Select(m => m.CanId_32bit));
                DataGridView signals = SignalGrid(form.SendView);
                // Once the selected message is gone, the signal grid shows no signals.
                Assert.Equal(0, signals.RowCount);
                Click(grid, "ui_MessageNameColumn", 1);
                form.SendView.ToolBarRemoveMessage();
                // One message remains, plus the new-row line.
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("EngineData", grid.Rows[0].Cells["ui_MessageNameColumn"].Value);
            }
        }

        [Fact]
        public void J1939MessageLongerThanEightBytesGoesOutAsBroadcastTransport()
        {
            List<CanMessageData> sent = new List<CanMessageData>();
            CanMessageData msg = new CanMessageData();
            // The 29-bit id 0x18FECA05 is priority 6, PGN 0xFECA, source address 0x05; bit 31
            // marks it extended.
            msg.CanId_32bit = 0x98FECA05;
            msg.Dlc = 10;
            for (int i = 0; i < 10; i++)
                msg.CanData[i] = (byte)(i + 1);
            // Ten bytes exceed one classic frame, so the engine sends a broadcast announce on PGN
            // 0xEC00 to address 0xFF, then data transfer frames on PGN 0xEB00, all from source
            // 0x05.
            new J1939.J1939ProtocolEngine().Send(msg, sent.Add);

            Assert.Equal(new uint[] { 0x18ECFF05, 0x18EBFF05, 0x18EBFF05 }, sent.Select(f => f.CanId_29bit));
            // Announce bytes: control 32 (broadcast), size 10 as 10, 0 little endian, 2 packets,
            // 0xFF, then PGN 0xFECA as CA FE 00.
            Assert.Equal(new byte[] { 32, 10, 0, 2, 0xFF, 0xCA, 0xFE, 0x00 }, sent[0].CanData.Take(8).ToArray());
            // Each data packet is a sequence number followed by seven bytes. 10 bytes need 2
            // packets, and the unused tail of the last one is filled with 0xFF.
            Assert.Equal(new byte[] { 1, 1, 2, 3, 4, 5, 6, 7 }, sent[1].CanData.Take(8).ToArray());
            Assert.Equal(new byte[] { 2, 8, 9, 10, 0xFF, 0xFF, 0xFF, 0xFF }, sent[2].CanData.Take(8).ToArray());
            Assert.All(sent, f => Assert.Equal(8u, f.Dlc));

            sent.Clear();
            msg.Dlc = 8;
            new J1939.J1939ProtocolEngine().Send(msg, sent.Add);
            // At DLC 8 the message is handed to the callback unchanged, as the same object.
            Assert.Same(msg, sent.Single());
        }
    }
}
