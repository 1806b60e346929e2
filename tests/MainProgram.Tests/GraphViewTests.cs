using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CanCommon;
using CANLib;
using ConfXMLFileDef;
using DBCReader;
using GraphControl;
using Iocomp.Instrumentation.Plotting;
using MainProgram;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class GraphViewTests : IDisposable
    {
        // Three frames of the engine message, then one more frame that keeps the bus on.
        private const string Asc =
            "base hex  timestamps absolute\n" +
            "   0.100000 1  100             Rx   d 8 40 1F F6 00 00 00 00 00\n" +
            "   0.200000 1  100             Rx   d 8 80 3E 0A 00 00 00 00 00\n" +
            "   0.300000 1  100             Rx   d 8 20 03 28 00 00 00 00 00\n" +
            "   1.500000 2  705             Rx   d 1 05\n";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "graph" + Guid.NewGuid().ToString("N"));

        public GraphViewTests()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "bus.asc"), Asc);
            File.WriteAllText(Path.Combine(_folder, "engine.dbc"), DatabaseTests.Dbc);
        }

        public void Dispose()
        {
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj>());
            Directory.Delete(_folder, true);
        }

        private void Associate(MainForm form)
        {
            DatabaseGridObj row = new DatabaseGridObj();
            row.DatabaseFilename = Path.Combine(_folder, "engine.dbc");
            row.DatabaseName = "engine";
            row.SoftwareChannel = "1";
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj> { row });
        }

        private static DBCSignal Signal(uint id, string name)
        {
            CCanMessageObject message = DataBasesManager.Instance.GetMessageFromMessageList(id, 1);
            return new DBCSignal("engine", 1, message, message.SIGNALOBJLIST.Find(s => s.SignalName == name));
        }

        /// <summary>
        /// Hands the list to the view as its signal dialog does.
        /// </summary>
        internal static void Configure(PlotControl view, params DBCSignal[] signals)
        {
            typeof(PlotControl).GetMethod("UpdateSignalList", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { signals.ToList() });
        }

        internal static T Find<T>(Control parent) where T : class
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Brings the view's tab to the front, as a click on it does.
        /// </summary>
        private static void Select(Control view)
        {
            TabPage page = (TabPage)view.Parent;
            ((TabControl)page.Parent).SelectedTab = page;
        }

        private static string Legend(PlotControl view, string name, int column)
        {
            DataGridView grid = Find<ModernDataGridView>(view);
            return Convert.ToString(grid.Rows.Cast<DataGridViewRow>().First(r => ((string)r.Cells[2].Value).StartsWith(name)).Cells[column].Value);
        }

        [Fact]
        public void PlayedSignalsArePlottedAndTheLegendShowsValueMinimumAndMaximum()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                Associate(form);
                PlotControl view = form.GraphView;
                DBCSignal speed = Signal(0x100, "EngineSpeed");
                DBCSignal temperature = Signal(0x100, "CoolantTemp");
                Configure(view, speed, temperature);
                hardware_interfaces hardware = new hardware_interfaces();
                hardware.SOFTWARECHANNELCOUNT = 2;
                active_can_interface entry = new active_can_interface();
                entry.VENDORNAME = ChannelSetupForm.LogFileVendor;
                entry.CHANNELACTIVE = true;
                entry.LOGFILENAME = Path.Combine(_folder, "bus.asc");
                entry.PLAYBACKCHANNEL = -1;
                entry.REALTIMELOGPLAYBACK = true;
                hardware.activeCanInterfaseList.Add(entry);
                form.Parser.m_XMLConfigurations._hardwareInterfases = hardware;
                form.GoOnBus();

                Plot plot = Find<Plot>(view);
                Pump(() => Legend(view, "CoolantTemp", 6) == "0");
                PlotChannelTrace speedTrace = plot.Channels[speed.SignalUniqueIdentifier];
                PlotChannelTrace temperatureTrace = plot.Channels[temperature.SignalUniqueIdentifier];
                Assert.Equal(new[] { 0.1, 0.2, 0.3 }, Enumerable.Range(0, speedTrace.Count).Select(i => speedTrace[i].X));
                Assert.Equal(new[] { 2000.0, 4000.0, 200.0 }, Enumerable.Range(0, speedTrace.Count).Select(i => speedTrace[i].Y));
                Assert.Equal(new[] { -50.0, -30.0, 0.0 }, Enumerable.Range(0, temperatureTrace.Count).Select(i => temperatureTrace[i].Y));
                Assert.Equal(new[] { "200", "200", "4000" }, new[] { 4, 5, 6 }.Select(column => Legend(view, "EngineSpeed", column)));
                Assert.Equal(new[] { "0", "-50", "0" }, new[] { 4, 5, 6 }.Select(column => Legend(view, "CoolantTemp", column)));
                form.GoOffBus();
            }
        }

        private static CanMessageData Frame(uint id, double time, params byte[] data)
        {
            CanMessageData frame = new CanMessageData();
            frame.CanId_32bit = id;
            frame.SoftwareChannel = 1;
            frame.Time = time;
            frame.Dlc = (uint)data.Length;
            data.CopyTo(frame.CanData, 0);
            return frame;
        }

        private static double[] Values(Plot plot, DBCSignal signal)
        {
            PlotChannelTrace trace = plot.Channels[signal.SignalUniqueIdentifier];
            return Enumerable.Range(0, trace.Count).Select(i => trace[i].Y).ToArray();
        }

        [Fact]
        public void MultiplexedSignalsArePlottedOnlyFromFramesWithTheirMultiplexorValue()
        {
            using (MainForm form = new MainForm())
            {
                Associate(form);
                PlotControl view = form.GraphView;
                DBCSignal valueA = Signal(0x98FF0001, "ValueA");
                DBCSignal valueB = Signal(0x98FF0001, "ValueB");
                Configure(view, valueA, valueB);
                view.SetCtrlOnOffBusState(true);
                view.SendCANFrame(Frame(0x98FF0001, 0.1, 1, 0x34, 0x12, 0, 0, 0, 0, 0));
                view.SendCANFrame(Frame(0x98FF0001, 0.2, 2, 0x00, 0x64, 0, 0, 0, 0, 0));
                view.SendCANFrame(Frame(0x98FF0001, 0.3, 3, 0x00, 0x64, 0, 0, 0, 0, 0));
                Plot plot = Find<Plot>(view);
                Assert.Equal(new[] { 4660.0 }, Values(plot, valueA));
                Assert.Equal(new[] { 50.0 }, Values(plot, valueB));
                view.SetCtrlOnOffBusState(false);
            }
        }

        [Fact]
        public void PauseHoldsTheTimeAxisAndResumeMovesItToTheNewestPoint()
        {
            using (MainForm form = new MainForm())
            {
                Associate(form);
                PlotControl view = form.GraphView;
                Configure(view, Signal(0x100, "EngineSpeed"));
                PlotXAxis axis = Find<Plot>(view).XAxes[0];
                view.SetCtrlOnOffBusState(true);
                view.SendCANFrame(Frame(0x100, 4, 0x40, 0x1F));
                Assert.Equal(0, axis.Min);
                view.SetPause(true);
                view.SendCANFrame(Frame(0x100, 25, 0x40, 0x1F));
                Assert.Equal(0, axis.Min);
                view.SetPause(false);
                Assert.Equal(25 - axis.Span, axis.Min);
                view.SendCANFrame(Frame(0x100, 30, 0x40, 0x1F));
                Assert.Equal(30, axis.Max);
                view.SetCtrlOnOffBusState(false);
            }
        }

        [Fact]
        public void SignalsCursorsLegendWidthAndViewSurviveSaveAndOpen()
        {
            string config = Path.Combine(_folder, "graph.cantrace");
            DBCSignal speed;
            using (MainForm form = new MainForm())
            {
                form.Show();
                Associate(form);
                PlotControl view = form.GraphView;
                speed = Signal(0x100, "EngineSpeed");
                speed.SignalShortName = "Speed";
                Configure(view, speed, Signal(0x100, "CoolantTemp"));
                Plot plot = Find<Plot>(view);
                PlotYAxis axis = plot.YAxes[speed.SignalUniqueIdentifier];
                axis.Span = 1000;
                axis.Min = 500;
                Select(view);
                Find<ModernTabToolStrip>(view).Items.Cast<ToolStripItem>().First(i => i.ToolTipText == "Open multi graph view").PerformClick();
                DataGridView legend = Find<ModernDataGridView>(view);
                legend.ClearSelection();
                legend.Rows.Cast<DataGridViewRow>().First(r => ((string)r.Cells[2].Value).StartsWith("Speed")).Selected = true;
                SplitContainer split = Find<ModernSplitContainer>(view);
                split.Panel2.ContextMenu.MenuItems[0].PerformClick();
                split.SplitterDistance = split.Width - split.SplitterWidth - 300;
                Assert.True(plot.DataCursors[speed.SignalUniqueIdentifier + ".Multi"].Visible);
                form.SaveConfiguration(config);
            }
            using (MainForm form = new MainForm(config))
            {
                form.Show();
                PlotControl view = form.GraphView;
                Plot plot = Find<Plot>(view);
                Assert.Equal(new[] { "EngineSpeed", "CoolantTemp" }, view.GetDBCSignalList().Select(s => s.SignalName));
                Assert.Equal("Speed", view.GetDBCSignalList()[0].SignalShortName);
                Assert.True(((ToolStripButton)Find<ModernTabToolStrip>(view).Items.Cast<ToolStripItem>().First(i => i.ToolTipText == "Open multi graph view")).Checked);
                Assert.True(plot.DataCursors[speed.SignalUniqueIdentifier + ".Multi"].Visible);
                Assert.False(plot.DataCursors[speed.SignalUniqueIdentifier + ".Single"].Visible);
                Assert.Equal(new[] { 500.0, 1500.0 }, new[] { plot.YAxes[speed.SignalUniqueIdentifier].Min, plot.YAxes[speed.SignalUniqueIdentifier].Max });
                Select(view);
                SplitContainer split = Find<ModernSplitContainer>(view);
                Assert.Equal(300, split.Width - split.SplitterWidth - split.SplitterDistance);
                Assert.False(form.IsModified);
            }
        }
    }
}
