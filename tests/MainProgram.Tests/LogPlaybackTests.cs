/*
 * Plays a short ASC text log back through a MainForm whose log-file device is set up by
 * UseLogFile. Every frame the form raises through FrameReceived is collected, and the tests check
 * the decoded fields, timing at the recorded rate, looping, channel override, pause and stopping.
 * Each test writes the log to its own temporary file in the constructor and deletes it in Dispose.
 * xUnit creates a new instance per test, so the lists and the clock start fresh each time.
 * StartForm must run before GoOnBus, and Pump is given the bus or worker state each test waits for
 * before it asserts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CANLib;
using ConfXMLFileDef;
using LoadLogFileCANLib;
using MainProgram;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class LogPlaybackTests : IDisposable
    {
        /// <summary>
        /// There are five frame lines after the start marker: a standard Rx data frame on channel
        /// 1, an extended Tx frame on channel 2 (the x after the id), a remote frame (r), an error
        /// frame, and a CAN FD frame on channel 2 with 12 data bytes. Their times run from 1.0 s to
        /// 3.0 s, and the timing and loop tests depend on that span.
        /// </summary>
        private const string AscFile =
            "date Sun Dec 13 12:00:00.000 pm 2026\n" +
            "base hex  timestamps absolute\n" +
            "internal events logged\n" +
            "Begin Triggerblock Sun Dec 13 12:00:00.000 pm 2026\n" +
            "   0.000000 Start of measurement\n" +
            "   1.000000 1  123             Rx   d 8 01 02 03 04 05 06 07 08\n" +
            "   1.500000 2  1ABCDEF0x       Tx   d 2 AA BB\n" +
            "   2.000000 1  7FF             Rx   r\n" +
            "   2.250000 1  ErrorFrame\n" +
            "   3.000000 CANFD   2 Rx        456                                   1 0 9 12 00 01 02 03 04 05 06 07 08 09 0A 0B        0    0     3000 0 0 0 0 0\n" +
            "End TriggerBlock\n";

        /// <summary>
        /// A unique name per test instance, so tests do not share a log file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "playback" + Guid.NewGuid().ToString("N") + ".asc");
        /// <summary>
        /// _frames and _arrivals are filled together under the lock on _frames, so the same index
        /// in both lists belongs to the same frame.
        /// </summary>
        private readonly List<CanMessageData> _frames = new List<CanMessageData>();
        private readonly List<long> _arrivals = new List<long>();
        /// <summary>
        /// Started with the instance; only differences between arrival times are compared.
        /// </summary>
        private readonly Stopwatch _clock = Stopwatch.StartNew();

        public LogPlaybackTests()
        {
            File.WriteAllText(_file, AscFile);
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        /// <summary>
        /// FrameReceived handler: stores a new CanMessageData built from msg rather than msg
        /// itself, together with the milliseconds elapsed on _clock when it arrived.
        /// </summary>
        private void Collect(CanMessageData msg)
        {
            lock (_frames)
            {
                _frames.Add(new CanMessageData(msg));
                _arrivals.Add(_clock.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Read under the same lock that Collect takes, because frames can still be added while a
        /// test polls the count.
        /// </summary>
        private int Count
        {
            get { lock (_frames) return _frames.Count; }
        }


        /// <summary>
        /// playbackChannel -1 keeps each frame's recorded channel (the first test sees channels 1
        /// and 2), while 0 or 2 forces that channel. realTime plays at the recorded gaps, and loop
        /// repeats the file.
        /// </summary>
        private MainForm StartForm(int playbackChannel, bool realTime, bool loop)
        {
            MainForm form = new MainForm();
            // Reading Handle creates the native window without showing the form.
            IntPtr handle = form.Handle;
            UseLogFile(form, _file, playbackChannel, realTime, loop);
            // Subscribed after the log file is set and before any GoOnBus, so every played frame
            // is collected.
            form.FrameReceived += Collect;
            return form;
        }

        /// <summary>
        /// Plays at full speed on the recorded channels and waits until the form drops off bus at
        /// the end of the file.
        /// </summary>
        [Fact]
        public void AscFilePlaysBackEveryFrameAndGoesOffBusAtTheEnd()
        {
            using (MainForm form = StartForm(-1, false, false))
            {
                form.GoOnBus();
                Pump(() => !form.IsOnBus);

                Assert.False(form.IsOnBus);
                Assert.Equal(5, Count);
                Assert.Equal(100, form.PlaybackDevice.PlaybackProgress);
                Assert.True(form.PlaybackDevice.PlaybackFinished);

                CanMessageData f = _frames[0];
                Assert.Equal(1, f.SoftwareChannel);
                Assert.Equal(0x123u, f.CanId_29bit);
                Assert.False(f.isExtended);
                Assert.False(f.IsTx);
                Assert.Equal(8u, f.Dlc);
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new ArraySegment<byte>(f.CanData, 0, 8));
                Assert.Equal(1.0, f.Time, 6);

                f = _frames[1];
                Assert.Equal(2, f.SoftwareChannel);
                Assert.True(f.isExtended);
                Assert.Equal(0x1ABCDEF0u, f.CanId_29bit);
                // Bit 31 of the 32-bit id marks the extended format: 0x1ABCDEF0 + 0x80000000 =
                // 0x9ABCDEF0.
                Assert.Equal(0x9ABCDEF0u, f.CanId_32bit);
                Assert.True(f.IsTx);
                Assert.Equal("Tx", f.TXRX);
                Assert.Equal(2u, f.Dlc);
                Assert.Equal(0xBB, f.CanData[1]);
                Assert.Equal(1.5, f.Time, 6);

                f = _frames[2];
                Assert.True(f.isRemoteFrame);
                Assert.Equal(0x7FFu, f.CanId_29bit);
                Assert.False(f.isExtended);

                f = _frames[3];
                Assert.True(f.isErrorFrame);
                Assert.Equal(1, f.SoftwareChannel);
                Assert.Equal(2.25, f.Time, 6);

                f = _frames[4];
                Assert.True(f.isFDChannel);
                Assert.True(f.isFDFormatIndicator);
                Assert.True(f.isBitRateSwitch);
                Assert.False(f.isFDErrorStateIndicator);
                Assert.Equal(0x456u, f.CanId_29bit);
                // Dlc holds the line's data length 12, not its DLC code 9; the 1 and 0 before that
                // code give BRS set and ESI clear.
                Assert.Equal(12u, f.Dlc);
                Assert.Equal(0x0B, f.CanData[11]);
                Assert.Equal(3.0, f.Time, 6);
            }
        }

        /// <summary>
        /// Round-trips the playback entry through ChannelSetupForm and a saved configuration file.
        /// Playback channel 0, real time and loop, all set when the form was built, must come back
        /// from the reopened file.
        /// </summary>
        [Fact]
        public void ChannelSetupSurvivesTheDialogAndTheFile()
        {
            string config = Path.ChangeExtension(_file, ".cantrace");
            using (MainForm form = StartForm(0, true, true))
            {
                hardware_interfaces hardware = form.Parser.m_XMLConfigurations._hardwareInterfases;
                // The dialog is only constructed and read back, never shown, so its
                // GetHardwareInterfaces result is what the saved file receives.
                using (ChannelSetupForm dialog = new ChannelSetupForm(hardware))
                    form.Parser.m_XMLConfigurations._hardwareInterfases = dialog.GetHardwareInterfaces();
                form.SaveConfiguration(config);
            }
            // The configuration file is deleted in finally because Dispose removes only the log.
            try
            {
                using (MainForm form = new MainForm(config))
                {
                    active_can_interface entry = ChannelSetupForm.FindPlayback(form.Parser.m_XMLConfigurations._hardwareInterfases);
                    Assert.Equal(_file, entry.LOGFILENAME);
                    Assert.Equal(0, entry.PLAYBACKCHANNEL);
                    Assert.True(entry.REALTIMELOGPLAYBACK);
                    Assert.True(entry.LOOPPLAYBACK);
                    Assert.True(entry.CHANNELACTIVE);
                    Assert.Equal(2, form.Parser.m_XMLConfigurations._hardwareInterfases.SOFTWARECHANNELCOUNT);
                }
            }
            finally
            {
                File.Delete(config);
            }
        }

        /// <summary>
        /// With realTime set, wall-clock gaps must follow the recorded times: 3.0 - 1.0 = 2.0 s
        /// between the first and last frame, and 1.5 - 1.0 = 0.5 s between the first two. The
        /// bounds are wide to allow for scheduling delay.
        /// </summary>
        [Fact]
        public void RecordedRateKeepsTheRecordedGaps()
        {
            using (MainForm form = StartForm(-1, true, false))
            {
                form.GoOnBus();
                Pump(() => !form.IsOnBus);
                Assert.Equal(5, Count);
                // 1.0 s to 3.0 s recorded.
                Assert.InRange(_arrivals[4] - _arrivals[0], 1900, 3500);
                Assert.InRange(_arrivals[1] - _arrivals[0], 450, 1200);
            }
        }

        /// <summary>
        /// Loop without real time plays a single pass and goes off bus. Loop with real time keeps
        /// going, so seven or more frames mean a second pass has begun.
        /// </summary>
        [Fact]
        public void LoopRepeatsOnlyAtRecordedRate()
        {
            using (MainForm form = StartForm(-1, false, true))
            {
                form.GoOnBus();
                Pump(() => !form.IsOnBus);
                Assert.Equal(5, Count);
            }
            lock (_frames)
                _frames.Clear();
            using (MainForm form = StartForm(-1, true, true))
            {
                form.GoOnBus();
                // A longer bound, since seven frames at the recorded rate take more than one 2 s
                // pass.
                Pump(() => Count >= 7, 8000);
                Assert.True(form.IsOnBus);
                Assert.True(form.PlaybackDevice.IsLooping);
                form.GoOffBus();
                Assert.True(Count >= 7);
                // The second pass is shifted by the length of the first (1.0 s to 3.0 s).
                Assert.Equal(3.0, _frames[5].Time, 6);
                Assert.Equal(3.5, _frames[6].Time, 6);
            }
        }

        /// <summary>
        /// Channel 0 replaces the recorded channels 1 and 2 on all five frames, and these frames
        /// are not flagged IsPlayback.
        /// </summary>
        [Fact]
        public void FixedPlaybackChannelOverridesTheRecordedOne()
        {
            using (MainForm form = StartForm(0, false, false))
            {
                form.GoOnBus();
                Pump(() => !form.IsOnBus);
                Assert.Equal(5, Count);
                Assert.All(_frames, f => Assert.Equal(0, f.SoftwareChannel));
                Assert.All(_frames, f => Assert.False(f.IsPlayback));
            }
        }

        /// <summary>
        /// With channel 2 forced, the first frame is still raised and flagged IsPlayback and IsTx.
        /// The worker then stops before the end of the file, so PlaybackFinished stays false.
        /// </summary>
        [Fact]
        public void FrameForABusWithoutDeviceStopsThePlayback()
        {
            using (MainForm form = StartForm(2, false, false))
            {
                form.GoOnBus();
                Pump(() => Count >= 1);
                Pump(() => !form.PlaybackDevice.PlaybackRunning);
                Assert.Equal(1, Count);
                Assert.Equal(2, _frames[0].SoftwareChannel);
                Assert.True(_frames[0].IsPlayback);
                Assert.True(_frames[0].IsTx);
                Assert.False(form.PlaybackDevice.PlaybackFinished);
                form.GoOffBus();
            }
        }

        [Fact]
        public void PauseHoldsThePlaybackAndGoingOffBusStopsIt()
        {
            // Pause set right after GoOnBus lets one frame through and then holds it: 500 ms later
            // the count is still 1 while the worker thread keeps running.
            using (MainForm form = StartForm(-1, false, false))
            {
                form.GoOnBus();
                form.SetPause(true);
                Pump(() => Count >= 1);
                Thread.Sleep(500);
                Assert.Equal(1, Count);
                Assert.True(form.PlaybackDevice.PlaybackRunning);

                form.SetPause(false);
                Pump(() => !form.IsOnBus);
                Assert.Equal(5, Count);
            }
            lock (_frames)
                _frames.Clear();
            // A real-time pass is stopped by going off bus after its first frame, during the wait
            // for the next one.
            using (MainForm form = StartForm(-1, true, false))
            {
                form.GoOnBus();
                Pump(() => Count >= 1);
                form.GoOffBus();
                Pump(() => !form.PlaybackDevice.PlaybackRunning, 3000);
                Assert.False(form.PlaybackDevice.PlaybackRunning);
                // A frame whose wait had begun may still arrive.
                Assert.InRange(Count, 1, 2);
            }
            // A second start while a looping pass plays: going off bus stops both passes.
            using (MainForm form = StartForm(-1, true, true))
            {
                form.GoOnBus();
                Pump(() => Count >= 3);
                // Reflection captures the first worker and its stop event so they can still be
                // checked after StartListening starts a second pass on the same device.
                LoadLogFileDevice device = form.PlaybackDevice;
                FieldInfo thread = typeof(LoadLogFileDevice).GetField("m_WorkerThread", BindingFlags.Instance | BindingFlags.NonPublic);
                FieldInfo stop = typeof(LoadLogFileDevice).GetField("_EventStopThread", BindingFlags.Instance | BindingFlags.NonPublic);
                Thread first = (Thread)thread.GetValue(device);
                ManualResetEvent firstStop = (ManualResetEvent)stop.GetValue(device);
                device.StartListening();
                form.GoOffBus();
                // Join is checked before firstStop.Set, so ended reflects GoOffBus alone; the Set
                // afterwards signals the first worker's event either way.
                bool ended = first.Join(3000);
                firstStop.Set();
                Assert.True(ended);
            }
        }
    }
}
