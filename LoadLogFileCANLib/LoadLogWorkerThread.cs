/*
 * Plays one pass of a log file back as CAN messages, on the thread that calls Run. Run opens the
 * file through the LogWrapper library and starts a background scan of the first and last time
 * stamps. It then reads messages one by one, converts each into a CanMessageData and passes it to
 * the message handler, optionally pacing them by their recorded time stamps. Between reads it
 * waits on the shared pause event and checks the shared stop event. Progress, played time and the
 * finished and running flags are written by the worker and scan threads and read by other threads
 * through volatile fields.
 */
using log4net;
using System;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LogWrapper;
using CANLib;

namespace LoadLogFileCANLib
{
    class LoadLogWorkerThread
    {
        // Get a logger.
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Format codes passed to CML_OpenFile; the constructor picks one from the file extension.
        /// </summary>
        static int ASC_FORMAT    = 1;
        static int CSV_FORMAT    = 2;
        static int BLF_FORMAT    = 3;
        static int UNKNOWN_FORMAT = -1;

        private ManualResetEvent _EventStop;
        private ManualResetEvent _EventPause;
        private NewCanMsgDelegate _transmittNewCANMsgHandler;
        private ForceCANtraceToGoOffBus _ForceCANtraceOffBus;
        private string _logFileName;
        private int _playbackChannel;
        private bool _realTimeLogPlayBack;
        private int _format = ASC_FORMAT;

        /// <summary>
        /// Handle returned by CML_OpenFile. Negative values are error codes, and -1 is stored after
        /// the file is closed.
        /// </summary>
        private int _fileHandle;

        private bool _loopPlayBack;

        // Set once the trace has been asked to go off bus, so that the request is only sent once.
        private bool _offBusRequested;

        // Recorded time stamps of the first and last message of the log file, used for the
        // playback progress. Scanned in a separate thread because opening the log file can take long.
        private double _fileFirstTimeStamp;
        private double _fileLastTimeStamp;
        private volatile bool _timeSpanKnown;

        // State of the current playback pass, read by the UI thread.
        private volatile int _progress = -1;
        private volatile int _playedMs;
        private volatile bool _finished;
        /// <summary>
        /// Starts true, so a freshly created worker counts as running before Run begins. Only Run's
        /// finally block clears it.
        /// </summary>
        private volatile bool _running = true;

        public LoadLogWorkerThread(NewCanMsgDelegate TransmitNewCANmsgHandler, ManualResetEvent eventStopThread, ManualResetEvent eventPauseThread, ForceCANtraceToGoOffBus forceCANtraceOffBus, string LogFileName, bool RealTimeLogPlayBack, int PlaybackChannel, bool LoopPlayback)
        {
            log.Debug("Load log worker thread "+LogFileName);
            _transmittNewCANMsgHandler = TransmitNewCANmsgHandler;
            _ForceCANtraceOffBus = forceCANtraceOffBus;
            _EventStop = eventStopThread;
            _EventPause = eventPauseThread;
            _logFileName = LogFileName;
            _realTimeLogPlayBack = RealTimeLogPlayBack;
            _playbackChannel = PlaybackChannel;
            // The non real time mode always plays the messages once, it ignores the loop option.
            _loopPlayBack = LoopPlayback && RealTimeLogPlayBack;

            // For example, Trace.BLF gives .blf and BLF_FORMAT. An unlisted extension gives
            // UNKNOWN_FORMAT, which is passed to CML_OpenFile unchanged.
            string extension = System.IO.Path.GetExtension(_logFileName).ToLowerInvariant();
            switch (extension)
            {
                case ".asc":
                case ".txt":
                case ".log":
                    _format = ASC_FORMAT;
                    break;
                case ".blf":
                    _format = BLF_FORMAT;
                    break;
                case ".csv":
                    _format = CSV_FORMAT;
                    break;
                default:
                    _format = UNKNOWN_FORMAT;
                    break;
            }        
        }

        #region Timer Resolution Methods
        //library call to allow smaller timeout resolution than the standard 10ms windows produces
        [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod", SetLastError = true)]
        private static extern uint TimeBeginPeriod(uint uMilliseconds);

        /// <summary>
        /// Must be called with the same value that was given to TimeBeginPeriod; Run pairs the two
        /// calls in its finally block.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "timeEndPeriod", SetLastError = true)]
        private static extern uint TimeEndPeriod(uint uMilliseconds);

        #endregion

        public int Progress
        {
            get { return _progress; }
        }

        public bool LoopPlayback
        {
            get { return _loopPlayBack; }
        }

        public int PlayedMs
        {
            get { return _playedMs; }
        }

        public bool Finished
        {
            get { return _finished; }
        }

        public bool Running
        {
            get { return _running; }
        }

        /// <summary>
        /// Total time in milliseconds of one pass through the log file,
        /// -1 if not known (yet).
        /// </summary>
        public int TotalMs
        {
            get
            {
                // Returns -1 until ScanLogFileTimeSpan has succeeded. For example, a first stamp
                // of 1.0 s and a last stamp of 11.0 s give 10000.
                if (!_timeSpanKnown)
                    return -1;
                return (int)Math.Max(0, (_fileLastTimeStamp - _fileFirstTimeStamp) * 1000);
            }
        }

        /// <summary>
        /// Scans the time stamps of the first and last recorded messages of the log file,
        /// so that the playback progress can be calculated. Runs in its own thread because
        /// opening and parsing the log file can take a long time for big log files.
        /// </summary>
        private void ScanLogFileTimeSpan()
        {
            double first;
            double last;
            // Runs on the background thread that Run starts, so a slow scan does not delay
            // playback and does not keep the process alive.
            if (LogFileTimeSpan.TryRead(_logFileName, _format == BLF_FORMAT, out first, out last))
            {
                _fileFirstTimeStamp = Math.Min(first, last);
                _fileLastTimeStamp = Math.Max(first, last);
                // The flag is written after both stamps. As a volatile write, it makes the stamps
                // visible to any reader that sees the flag as true.
                _timeSpanKnown = true;
            }
            else
            {
                // On failure, Progress and TotalMs stay -1 for the whole pass.
                log.Warn("Time span of the log file is not known, playback progress is shown as -- %: " + _logFileName);
            }
        }

        private void UpdateProgress(double fileTimeStamp, double firstTimeStampOfPass)
        {
            // Played time counts from the first message of this pass and does not depend on the
            // scan. For example, stamp 3.0 with a pass start of 1.0 gives 2000 ms.
            _playedMs = (int)Math.Max(0, (fileTimeStamp - firstTimeStampOfPass) * 1000);
            if (!_timeSpanKnown)
                return;

            // Progress is measured against the scanned first stamp. For example, a file from 1.0
            // to 11.0 s and stamp 6.0 give 50. Values outside the range are clamped to 0–100, and
            // a zero or negative length counts as done.
            double fileLength = _fileLastTimeStamp - _fileFirstTimeStamp;
            if (fileLength <= 0)
            {
                _progress = 100;
                return;
            }
            int progress = (int)((fileTimeStamp - _fileFirstTimeStamp) * 100 / fileLength);
            _progress = Math.Max(0, Math.Min(100, progress));
        }

        /// <summary>
        /// Called by CANLib when sending a recorded message onto the CAN bus failed.
        /// </summary>
        private void SendFailed()
        {
            log.Warn("Sending to the CAN bus failed, stopping log playback for: " + _logFileName);
            // Ends playback through the normal stop path; Run sees the event at its next check.
            _EventStop.Set();
        }

        private void RequestOffBus()
        {
            // The guard makes the off-bus request happen at most once per worker, even when
            // several error paths reach it.
            if (_offBusRequested || _ForceCANtraceOffBus == null)
                return;

            _offBusRequested = true;
            // The delegate is invoked on a new thread, so the worker does not wait for its
            // handlers.
            Thread forceOffBusThread = new Thread(_ForceCANtraceOffBus.Invoke);
            forceOffBusThread.Start();
        }

        public void Run()
        {
            log.Debug("Run thread " + _logFileName);
            int res = 0;
            double ts = 0;
            short chnNo = 0;
            int arbId_32bit = 0;
            int dataLength = 0;
            bool isExt = false;
            bool isErrFrm = false;
            bool isRemFrm = false;
            bool isTx = false;
            // Reused buffers that CML_ReadNextMessage fills on each call; data holds up to 64
            // bytes, the CAN FD maximum.
            byte[] data = new byte[64];

            bool isFDChannel = false;
            bool isFDFormatIndicator = false;
            bool isBitRateSwitch = false;
            bool isFDErrorStateIndicator = false;

            try
            {
                // Sets the system timer to 1 ms so the Thread.Sleep calls in real-time playback
                // stay close to the requested delays; the finally block restores it.
                TimeBeginPeriod(1);
                Thread.Sleep(200);
                _fileHandle = LogWrapper.LogWrapper.CML_OpenFile(_logFileName.ToCharArray(), _format, 1);
                // Known negative codes get a specific text, and the message box is modal on this
                // worker thread. After an open error the read loop never runs, Finished stays
                // false and the pass ends through the finally block.
                if (_fileHandle < 0)
                {
                    String txtToDisp = "";
                    if (_fileHandle == (-3))
                    {
                        txtToDisp = _logFileName + "\n\nInvalid log file.";
                    }
                    else if (_fileHandle == (-2))
                    {
                        txtToDisp = _logFileName + "\n\nFile format is not supported.";
                    }
                    else if (_fileHandle == (-7))
                    {
                        txtToDisp = _logFileName + "\n\nFile not found. Please check the file name and path.";
                    }
                    else
                    {
                        txtToDisp = "Error opening log file!";
                    }

                    RequestOffBus();
                    ModernMessageBox.Show(txtToDisp, "Error reading log file", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // The stopwatch and its offset map recorded time stamps onto wall time for
                // real-time playback. startTimestamp adds up the length of earlier loop passes.
                Stopwatch stopWatch = Stopwatch.StartNew();
                double stopWatchTimeOffset = 0.0;
                bool stopWatchTimestampCalibrated = false;
                int messagesRead = 0;
                double startTimestamp = 0;
                double firstTimeStampOfPass = 0;
                double lastTimeStampOfPass = 0;
                bool passStarted = false;

                if(_fileHandle >= 0)
                {
                    // The scan only starts after a successful open. Its result may arrive while
                    // playback is already running, so progress stays -1 until then.
                    var scanThread = new Thread(ScanLogFileTimeSpan);
                    scanThread.Name = "Worker Thread Scanning Logfile";
                    scanThread.IsBackground = true;
                    scanThread.Start();
                }

                while (_fileHandle >= 0)
                {
                    // Checked before every read, so a stop ends the loop without reading further.
                    if (_EventStop.WaitOne(0, true))
                    {
                        break;
                    }

                    res = LogWrapper.LogWrapper.CML_ReadNextMessage(_fileHandle, ref ts, ref chnNo, ref arbId_32bit, ref isExt, ref isTx, ref isRemFrm, ref dataLength, data, ref isErrFrm, ref isFDChannel, ref isFDFormatIndicator, ref isBitRateSwitch, ref isFDErrorStateIndicator);
                    if (res == -5) // end of log file
                    {
                        // passStarted is required so that a file without any message is not
                        // reopened endlessly.
                        if (_loopPlayBack && passStarted)
                        {
                            // Start playing back the log file again from the beginning.
                            // One recording pass is timed with its own zero reference, so
                            // the time stamps of the messages are offset by the length of
                            // the earlier passes.
                            LogWrapper.LogWrapper.CML_CloseFile(_fileHandle);
                            _fileHandle = LogWrapper.LogWrapper.CML_OpenFile(_logFileName.ToCharArray(), _format, 1);
                            if (_fileHandle < 0)
                            {
                                log.Warn("Could not reopen log file for loop playback: " + _logFileName);
                                RequestOffBus();
                                _EventStop.Set();
                                break;
                            }
                            // For example, a pass from 1.0 to 11.0 s adds 10.0. The next pass's
                            // first message is then stamped 11.0, so times keep rising across
                            // loops.
                            startTimestamp += lastTimeStampOfPass - firstTimeStampOfPass;
                            passStarted = false;
                            // Progress restarts for the new pass, or stays -1 while the scan has
                            // not succeeded.
                            _progress = (_timeSpanKnown) ? 0 : -1;
                            _playedMs = 0;
                            // Goes straight back to the stop check and skips the pause gate for
                            // this reopen step.
                            continue;
                        }

                        // A pass that ends normally reports full progress and, when the length is
                        // known, the whole length as played time.
                        _progress = 100;
                        if (TotalMs >= 0)
                            _playedMs = TotalMs;
                        _finished = true;
                        // Only the recorded-channel mode (-1) and channel 0 ask the trace to go
                        // off bus; positive playback channels leave it on bus.
                        if(_playbackChannel == 0 || _playbackChannel == -1)
                        {
                            RequestOffBus();
                        }
                        // This is the same stop event that StopListening sets for this pass.
                        _EventStop.Set();
                        break;
                    }

                    // For BLF files, -3 and -4 end playback with a message. For other formats they
                    // fall through, and since res is not 0 the loop simply reads on.
                    if ((res == -3) || (res == -4))
                    {
                        // Invalid CAN data stream
                        if (_format == BLF_FORMAT)
                        {
                            // The message reports how far playback got: the number of messages
                            // and, if a pass had started, the last raw stamp of that pass.
                            string warningMessage = "Playback stopped: the BLF log file could not be read past this point. The file may be truncated or corrupted.\n\nMessages played back: " + messagesRead;
                            if (passStarted)
                                warningMessage += "\nLast timestamp: " + lastTimeStampOfPass.ToString("F6") + " s";
                            log.Warn("BLF read error " + res + " in " + _logFileName + " after " + messagesRead + " messages, last timestamp " + lastTimeStampOfPass.ToString("F6"));
                            if (_playbackChannel == 0 || _playbackChannel == -1)
                            {
                                RequestOffBus();
                            }
                            _EventStop.Set();
                            ModernMessageBox.Show(warningMessage, "Error reading log file", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }
                    }

                    if (res == 0)
                    {
                        // The first message of each pass sets that pass's zero reference, which
                        // UpdateProgress and the loop offset both use.
                        if (!passStarted)
                        {
                            firstTimeStampOfPass = ts;
                            passStarted = true;
                        }
                        // lastTimeStampOfPass keeps the raw stamp; only ts is shifted by the
                        // length of earlier passes.
                        lastTimeStampOfPass = ts;

                        ts = ts + startTimestamp;
                        messagesRead++;
                        // Each message carries SendFailed, so a failed send stops this playback.
                        CanMessageData msg = new CanMessageData(new StopSendDelegate(SendFailed));
                        msg.CanId_32bit = (uint)arbId_32bit;
                        msg.Dlc = (uint)dataLength;
                        msg.Time = ts;

                        if (_playbackChannel == -1)
                        {
                            msg.SoftwareChannel = chnNo;
                        }
                        else
                        {
                            msg.SoftwareChannel = _playbackChannel;
                        }

                        msg.isExtended = isExt;
                        msg.isErrorFrame = isErrFrm;
                        msg.isRemoteFrame = isRemFrm;

                        msg.isFDChannel = isFDChannel;
                        msg.isFDFormatIndicator = isFDFormatIndicator;
                        msg.isBitRateSwitch = isBitRateSwitch;
                        msg.isFDErrorStateIndicator = isFDErrorStateIndicator;

                        if (isTx == true)
                        {
                            msg.TXRX = "Tx";
                            msg.IsTx = true;
                        }
                        else
                        {
                            msg.TXRX = "Rx";
                            msg.IsTx = false;
                        }

                        // Only dataLength bytes are copied; bytes left in the buffer from earlier
                        // messages are not taken over.
                        for (int i = 0; i < dataLength; i++)
                            msg.CanData[i] = data[i];

                        // a playback channel represents a tx only channel
                        if (_playbackChannel > 0)
                        {
                            msg.IsTx = true;
                            msg.TXRX = "Tx";
                            msg.IsPlayback = true;
                        }

                        if (_realTimeLogPlayBack)
                        {
                            // The offset is calibrated at the first message, so that message goes
                            // out without delay. For example, a first stamp of 2.0 s at 300 ms
                            // elapsed gives an offset of -1700. A stamp of 2.5 s at 310 ms elapsed
                            // then needs 2500 - 2010 = 490 ms of sleep.
                            if (!stopWatchTimestampCalibrated)
                            {
                                stopWatchTimeOffset = stopWatch.Elapsed.TotalMilliseconds - (1000 * ts);
                                stopWatchTimestampCalibrated = true;
                            }

                            double stopWatchTimestamp = stopWatch.Elapsed.TotalMilliseconds - stopWatchTimeOffset;
                            double requestedTimestamp = 1000 * ts;
                            double requestedTimeDelay = requestedTimestamp - stopWatchTimestamp;
                            if (requestedTimeDelay > 0)
                            {
                                // Long gaps are slept in one-second steps, with a stop check after
                                // each; the return still runs the finally block. The final
                                // remainder, at most one second, cannot be interrupted.
                                while (requestedTimeDelay > 1000)
                                {
                                    Thread.Sleep(1000);
                                    requestedTimeDelay -= 1000;
                                    if (_EventStop.WaitOne(0, true))
                                        return;
                                }
                                Thread.Sleep((int)requestedTimeDelay);
                            }                       
                        }

                        // The handler runs on this worker thread, before the next message is read.
                        _transmittNewCANMsgHandler(msg);
                        // Progress uses the raw stamp, so it restarts with each loop pass.
                        UpdateProgress(lastTimeStampOfPass, firstTimeStampOfPass);
                    }

                    // Every read, whether or not it produced a message, passes this pause gate.
                    // While the pause event is unset, the gate checks for a stop every 100 ms.
                    double restartStopWatchTimestamp = stopWatch.Elapsed.TotalMilliseconds;

                    do
                    {
                        if (_EventStop.WaitOne(0, true))
                            return;
                    }
                    while (!_EventPause.WaitOne(100, false));

                    double currentStopWatchTimestamp = stopWatch.Elapsed.TotalMilliseconds;
                    double delay = currentStopWatchTimestamp - restartStopWatchTimestamp;

                    // The time spent in the gate, paused or not, is added to the offset. Real-time
                    // playback therefore resumes where it paused instead of rushing to catch up.
                    stopWatchTimeOffset += delay;
                }
            }
            catch (Exception e)
            {
                // Any exception ends the pass: it is logged, the trace is asked to go off bus and
                // the full exception text is shown.
                log.Error("Log playback failed", e);
                RequestOffBus();
                ModernMessageBox.Show(e.ToString());
            }
            finally
            {
                // Runs on every exit, including the early returns on stop. It marks the pass as
                // not running, closes the file and restores the timer period; Finished stays false
                // unless the end of the file was reached.
                _running = false;
                LogWrapper.LogWrapper.CML_CloseFile(_fileHandle);
                _fileHandle = -1;
                TimeEndPeriod(1);
            }
        }
    }
}
