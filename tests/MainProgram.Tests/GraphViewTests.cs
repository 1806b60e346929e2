/*
 * Tests for the graph view. Each test builds a MainForm, links the engine database, and hands
 * signals to the PlotControl through its private UpdateSignalList. Frames then reach the view
 * either from played-back log files or from direct SendCANFrame calls. The checks cover plot
 * traces, legend cells, axis limits, saved configurations, the export dialog and log/CSV export.
 * Each test instance writes its own log and DBC files into a fresh temp folder. Dispose empties
 * the shared DataBasesManager singleton and deletes that folder, so no database or file leaks into
 * the next test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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

        /// <summary>
        /// A new Guid per instance gives every test its own folder, since xUnit creates the class
        /// once per test.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "graph" + Guid.NewGuid().ToString("N"));

        public GraphViewTests()
        {
            // The log and the database are written before any test runs; AssociateEngine and
            // PlayLogFile read them by path.
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "bus.asc"), Asc);
            File.WriteAllText(Path.Combine(_folder, "engine.dbc"), DatabaseTests.Dbc);
        }

        public void Dispose()
        {
            // DataBasesManager is a process-wide singleton, so loading an empty list clears the
            // engine database before the next test links its own.
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj>());
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Looks the message up on channel 1 and wraps the named signal for database "engine" on
        /// that same channel. If no signal has that name, Find passes null into DBCSignal.
        /// </summary>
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
            Call(view, "UpdateSignalList", signals.ToList());
        }

        /// <summary>
        /// A private member of a view, as its own buttons and dialogs reach it.
        /// </summary>
        private static object Call(object target, string method, params object[] arguments)
        {
            // GetMethod returns null for an unknown name, which makes the call throw
            // NullReferenceException. Exceptions raised inside the invoked method arrive wrapped
            // in TargetInvocationException.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
        }

        private static FieldInfo Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>
        /// The frames of a log file as the log-file device plays them.
        /// </summary>
        private static List<CanMessageData> PlayBack(string file)
        {
            List<CanMessageData> frames = new List<CanMessageData>();
            using (MainForm form = new MainForm())
            {
                // Reading Handle creates the form's window handle without showing the form, so the
                // form has a handle during playback.
                IntPtr handle = form.Handle;
                // The handler copies each frame under a lock because it may run on the device's
                // thread while this thread waits in Pump.
                form.FrameReceived += frame => { lock (frames) frames.Add(new CanMessageData(frame)); };
                PlayLogFile(form, file, false);
                // Playback is finished once the form drops off the bus, so only then is the list
                // complete.
                Pump(() => !form.IsOnBus);
            }
            return frames;
        }

        private static T Find<T>(Control parent) where T : Control
        {
            // Search order is depth-first, parent before children, as Controls yields them; the
            // result is null when nothing matches.
            return Controls<T>(parent).FirstOrDefault();
        }

        /// <summary>
        /// Brings the view's tab to the front, as a click on it does.
        /// </summary>
        private static void Select(Control view)
        {
            // Assumes the view sits directly on a TabPage inside a TabControl; any other parent
            // makes the casts throw.
            TabPage page = (TabPage)view.Parent;
            ((TabControl)page.Parent).SelectedTab = page;
        }

        private static string Legend(PlotControl view, string name, int column)
        {
            DataGridView grid = Find<ModernDataGridView>(view);
            // Cell 2 holds the signal's name, matched by prefix so that a short name such as
            // "Speed" also finds its row. The column argument selects the figure: 4 is the latest
            // value, 5 the minimum and 6 the maximum, as the asserts below show.
            return Convert.ToString(grid.Rows.Cast<DataGridViewRow>().First(r => ((string)r.Cells[2].Value).StartsWith(name)).Cells[column].Value);
        }

        [Fact]
        public void PlayedSignalsArePlottedAndTheLegendShowsValueMinimumAndMaximum()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                PlotControl view = form.GraphView;
                DBCSignal speed = Signal(0x100, "EngineSpeed");
                DBCSignal temperature = Signal(0x100, "CoolantTemp");
                Configure(view, speed, temperature);
                PlayLogFile(form, Path.Combine(_folder, "bus.asc"), true);

                Plot plot = Find<Plot>(view);
                // The CoolantTemp maximum reads "0" only after the third frame is plotted, so this
                // wait ensures all three engine frames arrived.
                Pump(() => Legend(view, "CoolantTemp", 6) == "0");
                PlotChannelTrace speedTrace = plot.Channels[speed.SignalUniqueIdentifier];
                PlotChannelTrace temperatureTrace = plot.Channels[temperature.SignalUniqueIdentifier];
                Assert.Equal(new[] { 0.1, 0.2, 0.3 }, Enumerable.Range(0, speedTrace.Count).Select(i => speedTrace[i].X));
                Assert.Equal(new[] { 2000.0, 4000.0, 200.0 }, Enumerable.Range(0, speedTrace.Count).Select(i => speedTrace[i].Y));
                Assert.Equal(new[] { -50.0, -30.0, 0.0 }, Enumerable.Range(0, temperatureTrace.Count).Select(i => temperatureTrace[i].Y));
                // Speed points 2000, 4000, 200 give latest 200, minimum 200, maximum 4000 in
                // columns 4, 5 and 6.
                Assert.Equal(new[] { "200", "200", "4000" }, new[] { 4, 5, 6 }.Select(column => Legend(view, "EngineSpeed", column)));
                // Temperature points -50, -30, 0 give latest 0, minimum -50, maximum 0.
                Assert.Equal(new[] { "0", "-50", "0" }, new[] { 4, 5, 6 }.Select(column => Legend(view, "CoolantTemp", column)));
                form.GoOffBus();

                // Off bus, a view switch keeps the figures of the finished recording.
                foreach (string button in new[] { "ui_multiViewButton", "ui_singleViewButton" })
                {
                    ((ToolStripButton)Field(view, button).GetValue(view)).PerformClick();
                    Assert.Equal(new[] { "200", "200", "4000" }, new[] { 4, 5, 6 }.Select(column => Legend(view, "EngineSpeed", column)));
                }
            }
        }

        /// <summary>
        /// Builds a channel-1 frame whose Dlc equals the number of payload bytes, copied into
        /// CanData from index 0.
        /// </summary>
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
            // Returns only the Y values of the signal's trace, found by SignalUniqueIdentifier, in
            // plotting order.
            return Enumerable.Range(0, trace.Count).Select(i => trace[i].Y).ToArray();
        }

        [Fact]
        public void MultiplexedSignalsArePlottedOnlyFromFramesWithTheirMultiplexorValue()
        {
            using (MainForm form = new MainForm())
            {
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                PlotControl view = form.GraphView;
                DBCSignal valueA = Signal(0x98FF0001, "ValueA");
                DBCSignal valueB = Signal(0x98FF0001, "ValueB");
                Configure(view, valueA, valueB);
                view.SetCtrlOnOffBusState(true);
                // The first payload byte is the multiplexor value: 1, 2, then 3.
                view.SendCANFrame(Frame(0x98FF0001, 0.1, 1, 0x34, 0x12, 0, 0, 0, 0, 0));
                view.SendCANFrame(Frame(0x98FF0001, 0.2, 2, 0x00, 0x64, 0, 0, 0, 0, 0));
                view.SendCANFrame(Frame(0x98FF0001, 0.3, 3, 0x00, 0x64, 0, 0, 0, 0, 0));
                Plot plot = Find<Plot>(view);
                // Only the mux-1 frame feeds ValueA: bytes 34 12 read little-endian as 0x1234 =
                // 4660.
                Assert.Equal(new[] { 4660.0 }, Values(plot, valueA));
                // Only the mux-2 frame feeds ValueB; the mux-3 frame carries the same bytes yet
                // adds no point.
                Assert.Equal(new[] { 50.0 }, Values(plot, valueB));
                view.SetCtrlOnOffBusState(false);
            }
        }

        [Fact]
        public void SignalOfADatabaseOnAllChannelsIsPlottedFromAnyChannel()
        {
            using (MainForm form = new MainForm())
            {
                // Channel -1 links the database to every channel instead of one.
                DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj> { new DatabaseGridObj("engine", Path.Combine(_folder, "engine.dbc"), -1, canProtocol.Unknown) });
                PlotControl view = form.GraphView;
                // As the signal browser makes it: on the database's channel, -1.
                CCanMessageObject message = DataBasesManager.Instance.GetMessageFromMessageList(0x100, -1);
                DBCSignal speed = new DBCSignal("engine", -1, message, message.SIGNALOBJLIST.Find(s => s.SignalName == "EngineSpeed"));
                Configure(view, speed);
                view.SetCtrlOnOffBusState(true);
                // The frame comes in on channel 1 although the signal was made for channel -1.
                view.SendCANFrame(Frame(0x100, 0.1, 0x40, 0x1F));
                Assert.Equal(new[] { 2000.0 }, Values(Find<Plot>(view), speed));
                view.SetCtrlOnOffBusState(false);
            }
        }

        [Fact]
        public void PauseHoldsTheTimeAxisAndResumeMovesItToTheNewestPoint()
        {
            using (MainForm form = new MainForm())
            {
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                PlotControl view = form.GraphView;
                Configure(view, Signal(0x100, "EngineSpeed"));
                PlotXAxis axis = Find<Plot>(view).XAxes[0];
                view.SetCtrlOnOffBusState(true);
                view.SendCANFrame(Frame(0x100, 4, 0x40, 0x1F));
                // At time 4 the point still fits in the initial window, so the axis stays at 0.
                Assert.Equal(0, axis.Min);
                view.SetPause(true);
                view.SendCANFrame(Frame(0x100, 25, 0x40, 0x1F));
                // While paused, a point at 25 does not scroll the axis.
                Assert.Equal(0, axis.Min);
                view.SetPause(false);
                // Resuming moves the window so that it ends at the newest point, 25, keeping its
                // span.
                Assert.Equal(25 - axis.Span, axis.Min);
                view.SendCANFrame(Frame(0x100, 30, 0x40, 0x1F));
                // After resume, new points again push Max along.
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
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                PlotControl view = form.GraphView;
                speed = Signal(0x100, "EngineSpeed");
                speed.SignalShortName = "Speed";
                Configure(view, speed, Signal(0x100, "CoolantTemp"));
                Plot plot = Find<Plot>(view);
                PlotYAxis axis = plot.YAxes[speed.SignalUniqueIdentifier];
                // Span 1000 with Min 500 should come back as Min 500 and Max 1500 after reopening.
                axis.Span = 1000;
                axis.Min = 500;
                Select(view);
                // The toolbar button is found by its tooltip text and switches to multi view.
                Find<ModernTabToolStrip>(view).Items.Cast<ToolStripItem>().First(i => i.ToolTipText == "Open multi graph view").PerformClick();
                DataGridView legend = Find<ModernDataGridView>(view);
                legend.ClearSelection();
                legend.Rows.Cast<DataGridViewRow>().First(r => ((string)r.Cells[2].Value).StartsWith("Speed")).Selected = true;
                SplitContainer split = Find<ModernSplitContainer>(view);
                // The first item of the legend panel's context menu turns on a data cursor for the
                // selected row. In multi view its key ends in ".Multi", as the assert below
                // checks.
                split.Panel2.ContextMenu.MenuItems[0].PerformClick();
                // Leaves the legend panel 300 pixels wide, measured from the right edge past the
                // splitter.
                split.SplitterDistance = split.Width - split.SplitterWidth - 300;
                Assert.True(plot.DataCursors[speed.SignalUniqueIdentifier + ".Multi"].Visible);
                form.SaveConfiguration(config);
            }
            // Opening the saved file in a new form proves that the state came from the file, not
            // from the first form.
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
                // Loading a configuration must not mark the form as changed.
                Assert.False(form.IsModified);
            }
        }

        [Fact]
        public void ExportedSpanPlaysBackAsAscAndCompressedBlfAndItsPlottedValuesGoToCsv()
        {
            File.WriteAllText(Path.Combine(_folder, "export.asc"),
                "base hex  timestamps absolute\n" +
                "   0.400000 1  100             Rx   d 8 40 1F F6 00 00 00 00 00\n" +
                "   1.500000 1  100             Rx   d 8 80 3E 0A 00 00 00 00 00\n" +
                "   2.500000 1  100             Rx   d 8 20 03 28 00 00 00 00 00\n" +
                "   3.600000 1  100             Rx   d 8 00 00 00 00 00 00 00 00\n");
            using (MainForm form = new MainForm())
            {
                IntPtr handle = form.Handle;
                AssociateEngine(Path.Combine(_folder, "engine.dbc"));
                PlotControl view = form.GraphView;
                Configure(view, Signal(0x100, "EngineSpeed"));
                // Four frames at 0.4, 1.5, 2.5 and 3.6 s fill the view's ring buffer.
                PlayLogFile(form, Path.Combine(_folder, "export.asc"), false);
                Pump(() => !form.IsOnBus);

                // The export button: the dialog opens on the buffered span, and its sliders choose
                // 1 s to 3 s, which they hand to the time axis.
                ExportGraphDataForm dialog = (ExportGraphDataForm)Field(view, "_exportGraphDataView").GetValue(view);
                CanMessageData[] buffer = (CanMessageData[])Field(view, "_canMessageBuffer").GetValue(view);
                // _bufferPointer is the buffer's next write index, passed along with the buffer as
                // the export call would pass it.
                int pointer = (int)Field(view, "_bufferPointer").GetValue(view);
                PlotXAxis axis = Find<Plot>(view).XAxes[0];
                Call(view, "SetValuesToExportGraphData", axis, buffer, pointer, false);
                TrackBar[] sliders = Controls<TrackBar>(dialog).OrderBy(t => t.Top).ToArray();
                sliders[0].Value = 1;
                sliders[1].Value = 3;
                // Slider values are whole seconds; 1 and 3 become the axis limits, so only the
                // frames at 1.5 and 2.5 s lie inside.
                Assert.Equal(new[] { 1.0, 3.0 }, new[] { axis.Min, axis.Max });

                foreach (string format in new[] { "Export CAN messages (.asc / .txt)", "Export CAN messages (.blf)" })
                {
                    Controls<CheckBox>(dialog).First(c => c.Text == format).Checked = true;
                    Controls<CheckBox>(dialog).First(c => c.Text == "Compress log data (BLF)").Checked = true;
                    // Each format checkbox sets ExportMode; mode 1 writes the text log, the other
                    // mode BLF.
                    string file = Path.Combine(_folder, dialog.LogSettings.ExportMode == 1 ? "exported.asc" : "exported.blf");
                    // Each export run gets its own progress dialog in the field that the export
                    // method uses.
                    Field(view, "_progressDialogue").SetValue(view, new ProgressDialogue());
                    Call(view, "ExportChannelDataToLog", axis.Min, axis.Max, file, buffer, pointer, false, dialog.LogSettings.ExportMode);

                    List<CanMessageData> frames = PlayBack(file);
                    // Times are rounded to 6 decimals so that tiny differences after a file round
                    // trip do not fail the compare.
                    Assert.Equal(new[] { 1.5, 2.5 }, frames.Select(f => Math.Round(f.Time, 6)));
                    Assert.All(frames, f => Assert.Equal(0x100u, f.CanId_32bit));
                    Assert.Equal(new byte[] { 0x80, 0x3E, 0x0A, 0, 0, 0, 0, 0 }, frames[0].CanData.Take(8));
                    Assert.Equal(new byte[] { 0x20, 0x03, 0x28, 0, 0, 0, 0, 0 }, frames[1].CanData.Take(8));
                }
                // The compress box was ticked for both formats, so the setting is still on after
                // the loop.
                Assert.True(dialog.LogSettings.CompressLogDataBLF);

                string csv = Path.Combine(_folder, "exported.csv");
                // The returned Plot is disposed by the using block once its data is saved.
                using (Plot values = (Plot)Call(view, "FormatChannelDataToCSV", axis.Min, axis.Max))
                    values.SaveDataToFile(csv);
                string id = view.GetDBCSignalList()[0].SignalUniqueIdentifier;
                // The CSV has one row per point in the 1–3 s span: the 1.5 s and 2.5 s frames give
                // speeds 4000 and 200.
                Assert.Equal(new[] { "Name,X,Y", id + ",1.5,4000", id + ",2.5,200" }, File.ReadAllLines(csv));

                // The buffer has just wrapped: its write index is back at 0, before the oldest frame.
                Call(view, "SetValuesToExportGraphData", axis, buffer.Take(pointer).ToArray(), 0, true);
                // With the write index 0 and the wrap flag set, the higher slider still spans all
                // buffered frames: indexes 0 to 4.
                Assert.Equal(new[] { 0, 4 }, new[] { sliders[1].Minimum, sliders[1].Maximum });
            }
        }

        [Fact]
        public void ExportDialogKeepsTheSpanInsideTheDataAndTheLowerEndBelowTheHigher()
        {
            using (ExportGraphDataForm dialog = new ExportGraphDataForm())
            {
                List<int[]> axis = new List<int[]>();
                // Records every pair the dialog hands to the time axis, so Last() is the most
                // recent update.
                dialog.UpdateXaxis = (lower, higher) => axis.Add(new[] { lower, higher });
                TrackBar[] sliders = Controls<TrackBar>(dialog).OrderBy(t => t.Top).ToArray();
                ExportGraphDataSpanBar bar = Controls<ExportGraphDataSpanBar>(dialog).Single();

                dialog.SetValuesFromGraph(95, 250, 100, 200);
                // The span 95–250 is clamped to the data range 100–200.
                Assert.Equal(new[] { 100, 200 }, new[] { sliders[0].Value, sliders[1].Value });
                Assert.Equal(new[] { 100m, 200m }, new[] { bar.StartPoint, bar.StopPoint });
                Assert.Equal(new[] { 100, 200 }, axis.Last());

                sliders[0].Value = 200;
                // Moving the lower slider onto the higher one, 200, stops it one step below, at
                // 199.
                Assert.Equal(199, sliders[0].Value);
                Assert.Equal(199m, bar.StartPoint);
                Assert.Equal(new[] { 199, 200 }, axis.Last());
                // With the stop point at the data's upper end, the span rectangle reaches the
                // bar's last pixel column.
                Assert.Equal(bar.SpanRectangle.Right, bar.Width - 1);

                // The next export's data lie before the span chosen last.
                dialog.SetValuesFromGraph(5, 10, 0, 30);
                // The new span 5–10 lies inside the new range 0–30, so it is taken as given rather
                // than kept at 199–200.
                Assert.Equal(new[] { 5, 10 }, new[] { sliders[0].Value, sliders[1].Value });
                Assert.Equal(new[] { 5m, 10m }, new[] { bar.StartPoint, bar.StopPoint });
                Assert.Equal(new[] { 5, 10 }, axis.Last());

                // A digit run too long for an int is taken as the end of the range.
                ModernTextBox[] boxes = Controls<ModernTextBox>(dialog).OrderBy(t => t.Top).ToArray();
                boxes[1].Text = "99999999999";
                // Validation is raised through reflection, as leaving the box would raise it.
                typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boxes[1], new object[] { new CancelEventArgs() });
                Assert.Equal(30, sliders[1].Value);
                // The value is clamped to the range end, 30, and the text is rewritten in the
                // box's four-part format.
                Assert.Equal("00:00:00:30", boxes[1].Text);

                // Undo brings back a text longer than a lowered MaxLength; Backspace still deletes.
                MethodInfo keyDown = typeof(ModernTextBox).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
                // MaxLength 3 is far shorter than the box's text, so the restored text exceeds the
                // limit.
                boxes[0].MaxLength = 3;
                boxes[0].Undo();
                keyDown.Invoke(boxes[0], new object[] { new KeyEventArgs(Keys.Back) });
                Assert.Equal("00:00:00:0", boxes[0].Text);
                // A read-only box keeps its text on Ctrl+Z.
                boxes[0].ReadOnly = true;
                keyDown.Invoke(boxes[0], new object[] { new KeyEventArgs(Keys.Control | Keys.Z) });
                Assert.Equal("00:00:00:0", boxes[0].Text);
            }
        }

        [Fact]
        public void MessageAndSignalNamesGoIntoAscLinesThatStillPlayBack()
        {
            AssociateEngine(Path.Combine(_folder, "engine.dbc"));
            string file = Path.Combine(_folder, "names.asc");
            LoggingSettings settings = new LoggingSettings(_folder);
            settings.UseDatabase = true;
            settings.MessageNamesInClearText = true;
            settings.SignalsInClearText = true;
            // The handle from CML_OpenFile goes into the settings, and the logger writes through
            // it until CML_CloseFile.
            settings.Handle = LogWrapper.LogWrapper.CML_OpenFile(file.ToCharArray(), 1, 2);
            DBCMessageLogger.FileLogger logger = new DBCMessageLogger.FileLogger();
            logger.LogMessage(Frame(0x100, 1.25, 0x40, 0x1F, 0xF6, 3, 0, 0, 0, 0), settings);
            // Id 0x123 is not in the database, so its line should carry no signal text.
            logger.LogMessage(Frame(0x123, 1.5, 1, 2), settings);
            LogWrapper.LogWrapper.CML_CloseFile(settings.Handle);

            // Frame lines start with three spaces, like the lines of the Asc constant; header
            // lines do not.
            string[] lines = File.ReadAllLines(file).Where(line => line.StartsWith("   ")).ToArray();
            Assert.Contains(" EngineData ", lines[0]);
            Assert.Contains("EngineSpeed=2000.00 rpm CoolantTemp=-50 degC", lines[0]);
            Assert.DoesNotContain("=", lines[1]);
            // Playing the file back proves that the added names and signal texts do not disturb
            // the reader: ids, data and times come back unchanged.
            List<CanMessageData> frames = PlayBack(file);
            Assert.Equal(new[] { 0x100u, 0x123u }, frames.Select(f => f.CanId_32bit));
            Assert.Equal(new byte[] { 0x40, 0x1F, 0xF6, 3, 0, 0, 0, 0 }, frames[0].CanData.Take(8));
            Assert.Equal(new[] { 1.25, 1.5 }, frames.Select(f => Math.Round(f.Time, 6)));
        }

        /// <summary>
        /// Yields every descendant of type T, depth-first, each parent before its own children.
        /// </summary>
        private static IEnumerable<T> Controls<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T inner in Controls<T>(child))
                    yield return inner;
            }
        }
    }
}
