/*
 * Plays a short text log through MainForm and checks what the data view shows for signals decoded
 * with a DBC file. The cases are values that expire after their validity time, blank multiplexed
 * values and a float raw value. Other tests cover the signal list surviving save and reopen,
 * signals copied from the graph view being copies, and the signal dialog ignoring a validity that
 * is not a number. The constructor writes the log and a DBC built from DatabaseTests' text. Signal
 * reads the database that AssociateEngine loads, so it must be called after it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CanCommon;
using ConfXMLFileDef;
using DBCReader;
using GUILib.NSDataListView;
using MainProgram;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class DataViewTests : IDisposable
    {
        // The last frame keeps the bus on a while after the signal frames.
        private const string Asc =
            "base hex  timestamps absolute\n" +
            "   1.000000 1  100             Rx   d 8 40 1F F6 03 3E 80 00 00\n" +
            "   1.010000 1  18FF0001x       Rx   d 8 01 34 12 00 00 00 00 00\n" +
            "   1.020000 1  200             Rx   d 8 00 00 C0 3F 00 00 00 00\n" +
            "   2.500000 2  705             Rx   d 1 05\n";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "data" + Guid.NewGuid().ToString("N"));

        public DataViewTests()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "bus.asc"), Asc);
            File.WriteAllText(Path.Combine(_folder, "engine.dbc"), DatabaseTests.Dbc + DatabaseTests.FloatMessage);
        }

        public void Dispose()
        {
            // DataBasesManager.Instance is shared by all tests, so loading an empty list drops the
            // engine database before the folder is deleted.
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj>());
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Looks the message up on channel 1 and wraps the named signal for database "engine" on
        /// channel 1 with the given validity time. The extended Diag message is passed as
        /// 0x98FF0001, with its top bit set.
        /// </summary>
        private static DBCSignal Signal(uint id, string name, int validity)
        {
            CCanMessageObject message = DataBasesManager.Instance.GetMessageFromMessageList(id, 1);
            DBCSignal signal = new DBCSignal("engine", 1, message, message.SIGNALOBJLIST.Find(s => s.SignalName == name));
            signal.DataValidityTime = validity;
            return signal;
        }

        private static DataGridViewRow Row(DataListView view, string name)
        {
            // The view's first control is its grid, and rows are found by their Name cell, which
            // shows the short name, as the lookup by "Speed" in the save test shows.
            DataGridView grid = (DataGridView)view.Controls[0];
            return grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Name"].Value == name);
        }

        private static string Cell(DataListView view, string name, string column)
        {
            // Convert.ToString turns a null cell value into an empty string, which is what the
            // blank checks compare against.
            return Convert.ToString(Row(view, name).Cells[column].Value);
        }


        [Fact]
        public void PlayedFramesShowDecodedValuesThatExpire()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                DataListView view = form.DataView;
                // As the signal dialog hands the list back.
                view.UpdateSignalList(new List<DBCSignal> {
                    Signal(0x100, "EngineSpeed", 0), Signal(0x100, "CoolantTemp", 300), Signal(0x100, "GearState", 0),
                    Signal(0x98FF0001, "ValueA", 0), Signal(0x98FF0001, "ValueB", 0), Signal(0x200, "Ratio", 0) });
                PlayLogFile(form, Path.Combine(_folder, "bus.asc"), true);
                // EngineSpeed is bytes 0 and 1 little-endian, 0x1F40 = 8000, times 0.25 gives
                // 2000. GearState is bits 24 to 26 of byte 3, which is 3 and is shown as its value
                // name, Drive.
                Pump(() => Cell(view, "EngineSpeed", "PhysicalValue").EndsWith("rpm"));
                Assert.Equal("2000.00 rpm", Cell(view, "EngineSpeed", "PhysicalValue"));
                Assert.Equal("0x1F40", Cell(view, "EngineSpeed", "RawValue"));
                Assert.Equal("Drive", Cell(view, "GearState", "PhysicalValue"));
                // ValueA is bits 8 to 23 of frame 0x18FF0001, whose multiplexor byte is 1, so
                // 0x1234 = 4660. The space follows the value where the unit is empty.
                Assert.Equal("4660 ", Cell(view, "ValueA", "PhysicalValue"));
                // ValueB belongs to multiplexor value 2, which no frame carried: still blank.
                Assert.Equal("", Cell(view, "ValueB", "PhysicalValue"));
                Assert.Equal("", Cell(view, "ValueB", "RawValue"));
                Assert.Equal("1", Cell(view, "EngineSpeed", "Channel"));
                // An IEEE float keeps its decimal raw value in the hexadecimal base.
                Pump(() => Cell(view, "Ratio", "RawValue") == "1.5", 2000);
                Assert.Equal("1.5", Cell(view, "Ratio", "RawValue"));

                // CoolantTemp has validity 300 and the log sends no later frame 0x100, so its raw
                // value turns to "--"; EngineSpeed, with validity 0, keeps its value.
                Pump(() => Cell(view, "CoolantTemp", "RawValue") == "--");
                Assert.Equal("--", Cell(view, "CoolantTemp", "RawValue"));
                Assert.Equal("2000.00 rpm", Cell(view, "EngineSpeed", "PhysicalValue"));
                form.GoOffBus();
            }
        }

        [Fact]
        public void FramesOfAPlaybackAtMaximumRateShowWhenItGoesOffBus()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                form.DataView.UpdateSignalList(new List<DBCSignal> { Signal(0x100, "EngineSpeed", 0) });
                PlayLogFile(form, Path.Combine(_folder, "bus.asc"), false);
                // The decoded value is checked only after playback has taken the form off bus.
                Pump(() => !form.IsOnBus);
                Assert.False(form.IsOnBus);
                Assert.Equal("2000.00 rpm", Cell(form.DataView, "EngineSpeed", "PhysicalValue"));
            }
        }

        [Fact]
        public void ChosenSignalsSurviveSaveAndOpen()
        {
            string config = Path.Combine(_folder, "data.cantrace");
            using (MainForm form = new MainForm())
            {
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                // A short name and validity 750 must come back after reopening, and the
                // multiplexed ValueB must keep its multiplexed flag.
                DBCSignal speed = Signal(0x100, "EngineSpeed", 750);
                speed.SignalShortName = "Speed";
                form.DataView.UpdateSignalList(new List<DBCSignal> { speed, Signal(0x98FF0001, "ValueB", 0) });
                Assert.True(form.IsModified);
                form.SaveConfiguration(config);
            }
            using (MainForm form = new MainForm(config))
            {
                List<DBCSignal> signals = form.DataView.GetDBCSignalList();
                Assert.Equal(2, signals.Count);
                Assert.Equal("EngineSpeed", signals[0].SignalName);
                Assert.Equal("Speed", signals[0].SignalShortName);
                Assert.Equal(750, signals[0].DataValidityTime);
                Assert.Equal("ValueB", signals[1].SignalName);
                Assert.True(signals[1].isMultiplexed);
                // The row is found by its short name and shows "--" because no frame has arrived.
                Assert.Equal("--", Cell(form.DataView, "Speed", "RawValue"));
                Assert.False(form.IsModified);
            }
        }

        [Fact]
        public void SignalsCopiedFromAnotherViewAreCopies()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                GraphViewTests.Configure(form.GraphView, Signal(0x100, "EngineSpeed", 0));
                List<DBCSignal> copied = new List<DBCSignal>();
                // The user takes all signals in the Copy Signals dialog.
                using (System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 20 })
                {
                    // Each 20 ms tick clicks Add all on the Copy Signals dialog once it is open.
                    // OnCopySignals, invoked through reflection, then returns with the graph
                    // view's signals in copied.
                    user.Tick += (s, e) => Application.OpenForms.OfType<CopySignalsForm>().FirstOrDefault()?
                        .Controls.OfType<Button>().First(b => b.Text == "Add all").PerformClick();
                    user.Start();
                    typeof(MainForm).GetMethod("OnCopySignals", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form.DataView, copied });
                }
                // Changing the copy must leave the graph view's own signal with its original short
                // name and validity 0.
                copied.Single().SignalShortName = "Renamed";
                copied.Single().DataValidityTime = 2500;
                Assert.Equal("EngineSpeed", form.GraphView.GetDBCSignalList().Single().SignalShortName);
                Assert.Equal(0, form.GraphView.GetDBCSignalList().Single().DataValidityTime);
            }
        }

        [Fact]
        public void ValidityThatIsNoNumberIsLeftAndIgnored()
        {
            AssociateEngine(Path.Combine(_folder, "engine.dbc"));
            List<DBCSignal> accepted = null;
            using (SignalConfigurationView dialog = new SignalConfigurationView(SignalConfigurationView.SourceView.Data))
            {
                // Every signal starts at validity 100. The dialog reads them from this callback
                // and on OK hands its list to UpdateParentSignalList.
                dialog.GetSignalListFromParent = () => new List<DBCSignal> { Signal(0x100, "EngineSpeed", 100), Signal(0x100, "CoolantTemp", 100), Signal(0x100, "GearState", 100) };
                dialog.UpdateParentSignalList = list => accepted = list;
                dialog.Show();
                DataGridView grid = (DataGridView)typeof(SignalConfigurationView).GetField("_grid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                // Row 1 gets text that is not a number and keeps 100; row 2 takes 7000.
                Type(grid, "Validity", 1, "abc", Keys.Return);
                Type(grid, "Validity", 2, "7000", Keys.Return);
                dialog.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            }
            Assert.Equal(new[] { 100, 100, 7000 }, accepted.Select(signal => signal.DataValidityTime));
        }
    }
}
