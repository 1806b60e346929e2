/*
 * Checks DataBasesManager.Instance loaded from a DBC text written to a temporary file, and the
 * dialog that edits database associations. Associate replaces the manager's list with one row, as
 * the dialog's OK does. Physical decodes a signal through DataPresenterPhysical and parses the
 * text back to a number. Tests cover decoding and reloading through a saved configuration, adding
 * and removing dialog rows, empty names, lookups that find nothing, channel -1, and a missing
 * file. The manager is shared, so Dispose loads an empty list before deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CanCommon;
using DBCReader;
using MainProgram;
using NSDataPresenter;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// 256 is id 0x100, and 2566848513 is 0x98FF0001, the Diag message with its top bit set,
        /// which the manager reports as extended. Mode is the multiplexor, with ValueA under value
        /// 1 and ValueB under value 2. EngineSpeed's comment keeps a newline inside its quotes.
        /// </summary>
        internal const string Dbc =
            "VERSION \"\"\n\n" +
            "NS_ :\n\tNS_DESC_\n\tCM_\n\tBA_DEF_\n\tBA_\n\tVAL_\n\tSIG_VALTYPE_\n\n" +
            "BS_:\n\nBU_: Engine Gateway\n\n" +
            "BO_ 256 EngineData: 8 Engine\n" +
            " SG_ EngineSpeed : 0|16@1+ (0.25,0) [0|16383.75] \"rpm\" Gateway\n" +
            " SG_ CoolantTemp : 16|8@1- (1,-40) [-168|87] \"degC\" Gateway\n" +
            " SG_ GearState : 24|3@1+ (1,0) [0|7] \"\" Gateway\n" +
            " SG_ Pressure : 39|12@0+ (0.1,10) [10|419.5] \"kPa\" Gateway\n\n" +
            "BO_ 2566848513 Diag: 8 Gateway\n" +
            " SG_ Mode M : 0|8@1+ (1,0) [0|255] \"\" Engine\n" +
            " SG_ ValueA m1 : 8|16@1+ (1,0) [0|65535] \"\" Engine\n" +
            " SG_ ValueB m2 : 15|16@0- (0.5,0) [-100|100] \"V\" Engine\n\n" +
            "BA_DEF_ SG_ \"SigType\" INT 0 10;\n" +
            "CM_ BO_ 256 \"Engine values\";\n" +
            "CM_ SG_ 256 EngineSpeed \"Crankshaft\nspeed\";\n" +
            "BA_ \"SigType\" SG_ 256 GearState 7;\n" +
            "VAL_ 256 GearState 0 \"Park\" 1 \"Reverse\" 2 \"Neutral\" 3 \"Drive\" ;\n";

        /// <summary>
        /// A message with an IEEE float signal, to add to Dbc.
        /// </summary>
        internal const string FloatMessage =
            "BO_ 512 FloatData: 8 Engine\n SG_ Ratio : 0|32@1- (1,0) [0|0] \"\" Gateway\n\nSIG_VALTYPE_ 512 Ratio : 1;\n";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dbc" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The file holds Dbc alone, without FloatMessage.
        /// </summary>
        private readonly string _dbcFile;

        public DatabaseTests()
        {
            Directory.CreateDirectory(_folder);
            _dbcFile = Path.Combine(_folder, "engine.dbc");
            File.WriteAllText(_dbcFile, Dbc);
        }

        public void Dispose()
        {
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj>());
            Directory.Delete(_folder, true);
        }

        private void Associate(string channel, string file)
        {
            // As the association dialog's OK does it.
            DatabaseGridObj row = new DatabaseGridObj();
            row.DatabaseFilename = file;
            row.DatabaseName = Path.GetFileNameWithoutExtension(file);
            row.SoftwareChannel = channel;
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj> { row });
        }

        private static double Physical(CSignalObject signal, byte[] data)
        {
            // Formats and parses with the invariant culture, so the decimal point reads back the
            // same on any machine culture.
            return double.Parse(new DataPresenterPhysical().GetDataPresentated(signal, data, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void AssociatedDatabaseDecodesFramesAndSurvivesTheConfigurationFile()
        {
            string config = Path.Combine(_folder, "setup.cantrace");
            using (MainForm form = new MainForm())
            {
                Associate("1", _dbcFile);
                form.SaveConfiguration(config);
            }
            // Emptying the manager makes every lookup below depend on the database that opening
            // config loads again.
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj>());

            using (MainForm form = new MainForm(config))
            {
                DataBasesManager manager = DataBasesManager.Instance;
                Assert.Equal(1, manager.DataBaseListGetCount());
                Assert.Equal("engine", manager.DataBaseGetItem(0).DatabaseName);
                Assert.Equal(1, manager.DataBaseGetItem(0).SoftwareChannel);

                CCanMessageObject engine = manager.GetMessageFromMessageList(0x100, 1);
                Assert.Equal("EngineData", engine.STRMESSAGE);
                Assert.Equal("Engine values", engine.STRCOMMENT);
                Assert.Equal(8u, engine.Dlc);
                Assert.Equal(4, engine.getSignalCount());
                // The table for database "engine" is keyed by uint id and holds the same message
                // object.
                Assert.Same(engine, manager.GetHashtable("engine")[0x100u]);
                Assert.Equal("Crankshaft\nspeed", engine.getSignalObjectIndexAt(0).strComment);

                // CoolantTemp is byte 2, 0xF6, which is −10 as signed; plus −40 gives −50.
                // Pressure, start bit 39 with @0, takes byte 4 and the top four bits of byte 5:
                // 0x3E8 = 1000, times 0.1 plus 10 gives 110.
                byte[] data = { 0x40, 0x1F, 0xF6, 0x03, 0x3E, 0x80, 0, 0 };
                // Index 0 is the first signal, EngineSpeed: 0x1F40 × 0.25 = 2000.
                Assert.Equal(2000.0, Physical(manager.GetSignal(0x100, 1, 0), data));
                Assert.Equal(-50.0, Physical(manager.GetSignal("engine", "EngineData", 0x100, 1, "CoolantTemp"), data));
                Assert.Equal(110.0, Physical(manager.GetSignal("engine", "EngineData", 0x100, 1, "Pressure"), data), 6);
                CSignalObject gear = manager.GetSignal("engine", "EngineData", 0x100, 1, "GearState");
                Assert.Equal("7", gear._Attributes["SigType"]);
                Assert.Equal("Drive", new DataPresenterSymbolic().GetDataPresentated(gear, data, CultureInfo.InvariantCulture));

                CCanMessageObject diag = manager.GetMessageFromMessageList(0x98FF0001, 1);
                Assert.True(diag.IsExtendedId);
                Assert.Equal("engine", manager.GetDatabaseName(0x98FF0001, 1));
                CSignalObject mode = diag.SIGNALOBJLIST.Find(s => s.isMultiPlextor);
                CSignalObject valueB = diag.SIGNALOBJLIST.Find(s => s.SignalName == "ValueB");
                Assert.True(valueB.isMultiplexed);
                Assert.Equal(2u, valueB.MultiplexorValue);
                Assert.Same(mode, valueB.MultiplexorSignal);
                // Mode is byte 0 = 2, which selects ValueB. ValueB takes byte 1 then byte 2,
                // 0xFF38, which is −200 as signed; times 0.5 gives −100.
                byte[] diagData = { 2, 0xFF, 0x38, 0, 0, 0, 0, 0 };
                Assert.Equal(2.0, Physical(valueB.MultiplexorSignal, diagData));
                Assert.Equal(-100.0, Physical(valueB, diagData));
                Assert.False(form.IsModified);
            }
        }

        [Fact]
        public void DatabasesDialogTakesSeveralFilesInOneGoAndRemovesExactlyTheClickedRow()
        {
            // The dialog offers channels -1, 0 and 1, and its grid is read through reflection.
            DataBasesForm dialog = new DataBasesForm(new[] { "-1", "0", "1" }, null);
            dialog.Show();
            DataGridView grid = (DataGridView)typeof(DataBasesForm).GetField("ui_AssocDatabases", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            foreach (string name in new[] { "engine", "body", "third" })
            {
                // Browse on the new row; its handler then fills the row the click made.
                int row = grid.NewRowIndex;
                Click(grid, "ui_browse", row);
                grid.Rows[row].Cells["ui_DatabaseName"].Value = name;
                grid.Rows[row].Cells["ui_databaseFileName"].Value = Path.Combine(_folder, name + ".dbc");
            }
            Assert.Equal(new[] { "engine", "body", "third" }, dialog.GetDBCList().Select(d => d.DatabaseName));
            // A new row starts on channel 1.
            Assert.Equal(new[] { "1", "1", "1" }, dialog.GetDBCList().Select(d => d.SoftwareChannel));

            // Remove Database on the last row, then on the first one's name while it is edited.
            Click(grid, "ui_databaseFileName", 2, MouseButtons.Right);
            // The right click shows the context menu, whose first item removes the clicked row.
            grid.ContextMenu.MenuItems[0].PerformClick();
            Click(grid, "ui_databaseFileName", 0);
            Click(grid, "ui_DatabaseName", 0, MouseButtons.Right);
            // The first row's name cell is being edited when remove is clicked, and that row must
            // still be the one removed.
            grid.BeginEdit(true);
            grid.ContextMenu.MenuItems[0].PerformClick();
            Click(grid, "ui_databaseFileName", 0);
            DatabaseGridObj left = dialog.GetDBCList().Single();
            Assert.Equal("body", left.DatabaseName);
            Assert.Equal(Path.Combine(_folder, "body.dbc"), left.DatabaseFilename);
            // RowCount counts the remaining row plus the grid's new row.
            Assert.Equal(2, grid.RowCount);
            dialog.Dispose();
        }

        [Fact]
        public void RowsWithoutANameAreListedForTheDialogAndCopied()
        {
            // As a configuration file with an empty name loads it.
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj> { new DatabaseGridObj("", _dbcFile, 1, canProtocol.J1939) });
            DatabaseGridObj row = DataBasesManager.Instance.GetDatabaseGridObjList().Single();
            Assert.Equal(new[] { "", _dbcFile, "1" }, new[] { row.DatabaseName, row.DatabaseFilename, row.SoftwareChannel });
            Assert.IsType<J1939.J1939ProtocolLayer>(DataBasesManager.Instance.DataBaseGetItem(0).CanFrameProtocolLayer);
            // A row copied from a default one also has an empty name.
            Assert.Equal("", new DatabaseGridObj(new DatabaseGridObj()).DatabaseName);
        }

        [Fact]
        public void UnknownIdsAndOtherChannelsGiveTheSameEmptyMessage()
        {
            Associate("1", _dbcFile);
            DataBasesManager manager = DataBasesManager.Instance;
            // Lookups that find nothing return one shared empty message: for an unknown id, for a
            // channel with no database and for an unknown database name.
            CCanMessageObject unknown = manager.GetMessageFromMessageList(0x7FF, 1);
            Assert.Equal("", unknown.STRMESSAGE);
            Assert.Equal(0, unknown.getSignalCount());
            Assert.Same(unknown, manager.GetMessageFromMessageList(0x100, 2));
            Assert.Same(unknown, manager.GetMessageFromMessageList(0x100, 1, "other"));
            // A known message asked for an unknown signal name gives null.
            Assert.Null(manager.GetSignal("engine", "EngineData", 0x100, 1, "NoSuchSignal"));
            Assert.Equal("", manager.GetDatabaseName(0x100, 2));
        }

        [Fact]
        public void DatabaseOnChannelMinusOneServesEveryChannel()
        {
            Associate("-1", _dbcFile);
            // The channel -1 association answers lookups on channel 3 and channel 0 alike.
            Assert.Equal("EngineData", DataBasesManager.Instance.GetMessageFromMessageList(0x100, 3).STRMESSAGE);
            Assert.Equal(4, DataBasesManager.Instance.GetSignalCount(0x100, 0));
        }

        [Fact]
        public void MissingFileIsReportedAndKeepsItsAssociation()
        {
            string missing = Path.Combine(_folder, "missing.dbc");
            Associate("1", missing);
            DataBasesManager manager = DataBasesManager.Instance;
            // A missing file gives one load error naming its path, and the row keeps its file name
            // while lookups give the empty message.
            Assert.Single(manager.LoadErrors);
            Assert.Contains(missing, manager.LoadErrors[0]);
            Assert.Equal(missing, manager.GetDatabaseGridObjList()[0].DatabaseFilename);
            Assert.Equal("", manager.GetMessageFromMessageList(0x100, 1).STRMESSAGE);
        }
    }
}
