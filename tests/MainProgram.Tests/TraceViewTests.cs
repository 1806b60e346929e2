/*
 * Tests the trace list view after a log file has been played through MainForm. The ASC log holds
 * four frames: 0x100 twice on channel 1, 0x705 on channel 2 and the extended 0x18FEF100.
 * PlayedForm associates the engine database with channel 1, plays the log and waits until the form
 * is off bus again. Row texts come from the private GetPrintableData and row counts from the
 * private ViewListBuffer, both reached through reflection. Paint runs OnPaint into an off-screen
 * bitmap. Dispose empties the shared DataBasesManager so the association does not reach other
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CanCommon;
using CANLib;
using ConfXMLFileDef;
using GUILib.NSTraceListView;
using MainProgram;
using NSDataPresenter;
using ViewList;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class TraceViewTests : IDisposable
    {
        /// <summary>
        /// The trailing "x" on the last identifier marks an extended frame in the ASC text, and the
        /// view shows it as "0x18FEF100x".
        /// </summary>
        private const string Asc =
            "base hex  timestamps absolute\n" +
            "   1.000000 1  100             Rx   d 8 40 1F F6 03 3E 80 00 00\n" +
            "   1.050000 2  705             Rx   d 1 05\n" +
            "   1.100000 1  100             Rx   d 8 44 1F F6 03 3E 80 00 00\n" +
            "   1.200000 1  18FEF100x       Rx   d 8 01 02 03 04 05 06 07 08\n";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "trace" + Guid.NewGuid().ToString("N"));

        public TraceViewTests()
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


        /// <summary>
        /// Returns the printed column texts of a row in the given number base. The assertions read
        /// column 0 as id, 1 as channel, 4 as data, 5 as time, 6 as count and 8 as message name.
        /// </summary>
        private static string[] Line(CTraceListView trace, int index, int numberBase)
        {
            MethodInfo method = typeof(CTraceListView).GetMethod("GetPrintableData", BindingFlags.Instance | BindingFlags.NonPublic);
            return (string[])method.Invoke(trace, new object[] { index, numberBase });
        }

        private static ViewListBuffer Buffer(CTraceListView trace)
        {
            return (ViewListBuffer)typeof(ViewListControl).GetField("_viewListBuffer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(trace);
        }

        /// <summary>
        /// Painting into a bitmap lets the view redraw without a visible window. The tests paint
        /// before reading the buffer counts.
        /// </summary>
        private static void Paint(Control control)
        {
            using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                MethodInfo onPaint = typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic);
                onPaint.Invoke(control, new object[] { new PaintEventArgs(g, control.ClientRectangle) });
            }
        }

        private MainForm PlayedForm()
        {
            MainForm form = new MainForm();
            form.Show();
            AssociateEngine(Path.Combine(_folder, "engine.dbc"));
            PlayLogFile(form, Path.Combine(_folder, "bus.asc"), false);
            // With real-time playback off, the form leaves the bus once the file has been played,
            // and Pump waits for that.
            Pump(() => !form.IsOnBus);
            return form;
        }

        [Fact]
        public void PlayedFramesAppearInScrollingAndFixedViewAndDecodeWhenExpanded()
        {
            using (MainForm form = PlayedForm())
            {
                CTraceListView trace = form.TraceView;
                ViewListBuffer buffer = Buffer(trace);
                // The scrolling view holds one line per played frame.
                Assert.Equal(4, buffer.LineCount);
                string[] first = Line(trace, 0, 16);
                Assert.Equal("0x100", first[0]);
                Assert.Equal("1", first[1]);
                Assert.Equal("40 1F F6 03 3E 80 00 00 ", first[4]);
                Assert.Equal("1.0000", first[5]);
                // Column 8 shows the database message name for id 0x100 on channel 1.
                Assert.Equal("EngineData", first[8]);
                Assert.Equal("0x18FEF100x", Line(trace, 3, 16)[0]);

                trace.FixedView = true;
                Paint(trace);
                // The fixed view keeps one row per identifier and channel: the two 0x100 frames
                // share one row, which leaves 3 rows.
                Assert.Equal(3, buffer.FixedViewListCount);
                Assert.Equal(3, buffer.TotalRowCount);
                string[] engine = Line(trace, 0, 16);
                Assert.Equal("0x100", engine[0]);
                // The shared row shows a count of 2 and the data of the later frame, 44….
                Assert.Equal("2", engine[6]);
                Assert.Equal("44 1F F6 03 3E 80 00 00 ", engine[4]);

                // A click on the database message opens it: its four signals get rows.
                Rectangle header = trace.Controls[0].Bounds;
                // The press lands just below the header control, on the first row, which expands
                // that message.
                MouseDown(trace, 100, header.Bottom + 2);
                Paint(trace);
                CanMessageData message = (CanMessageData)buffer.GetDataAt(0, true);
                Assert.True(message.isExpanded);
                // The 3 message rows plus 4 signal rows make 7.
                Assert.Equal(7, buffer.TotalRowCount);
                DataPresenterPhysical physical = new DataPresenterPhysical();
                Assert.Equal("2001.00", physical.GetDataPresentated(DataBasesManager.Instance.GetSignal(0x100, 1, 0), message.CanData, CultureInfo.InvariantCulture));
            }
        }

        [Fact]
        public void DeltaTimeAndNumberBaseChangeTheTexts()
        {
            using (MainForm form = PlayedForm())
            {
                CTraceListView trace = form.TraceView;
                trace.FixedView = true;
                // The delta time shows the gap to the previous frame of the same row: 1.100 −
                // 1.000 = 0.1000 for id 0x100.
                trace.DeltaTimeEh(this, EventArgs.Empty);
                Paint(trace);
                Assert.True(trace.FindColumnByText("\u0394t") >= 0);
                Assert.Equal("0.1000", Line(trace, 0, 16)[5]);

                // In base 10, id 0x100 prints as 256 and each data byte as three decimal digits,
                // for example 0x44 → 068 and 0x1F → 031.
                form.SetNumberBase(10);
                string[] engine = Line(trace, 0, trace.NumberFormat);
                Assert.Equal("256", engine[0]);
                Assert.Equal("068 031 246 003 062 128 000 000 ", engine[4]);
            }
        }

        [Fact]
        public void LeavingFixedViewByEitherMenuTurnsDeltaTimeOff()
        {
            // Each loop pass enters the fixed view with main menu item 1 and turns on delta time
            // with item 2. It then leaves the fixed view once through the main menu and once
            // through the context menu. Both ways must turn delta time off and restore the Time
            // column.
            using (CTraceListView trace = new CTraceListView())
            {
                ToolStripItemCollection items = trace.GetMainMenuItem().DropDownItems;
                foreach (Action leave in new Action[] { () => items[1].PerformClick(), () => trace.ContextMenu.MenuItems[1].PerformClick() })
                {
                    items[1].PerformClick();
                    items[2].PerformClick();
                    Assert.True(trace.FindColumnByText("\u0394t") >= 0);
                    leave();
                    Assert.False(trace.DeltaTime);
                    Assert.True(trace.FindColumnByText("Time") >= 0);
                }
            }
        }

        [Fact]
        public void TraceSettingsSurviveSaveAndOpen()
        {
            // Fixed view, delta time and J1939 interpretation are set and saved. Opening the file
            // must restore all four control flags, the J1939 protocol and its Interpretation
            // column, and leave the form unmodified.
            string config = Path.Combine(_folder, "trace.cantrace");
            using (MainForm form = new MainForm())
            {
                form.TraceView.FixedView = true;
                form.TraceView.ChangeDeltaTime();
                form.TraceView.ChangeToJ1939();
                Assert.True(form.IsModified);
                form.SaveConfiguration(config);
            }
            using (MainForm form = new MainForm(config))
            {
                Assert.Equal(new[] { true, true, true, true }, form.TraceView.GetTraceViewControls());
                Assert.Equal("J1939", form.TraceView.GetProtocolInterpretation());
                Assert.True(form.TraceView.FindColumnByText("Interpretation") >= 0);
                Assert.False(form.IsModified);
            }
        }
    }
}
