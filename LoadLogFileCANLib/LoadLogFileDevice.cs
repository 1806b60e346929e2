/*
 * Presents a log file as a CAN device. Playback settings are kept in properties, and
 * StartListening starts a thread that builds a LoadLogWorkerThread from a snapshot of those
 * settings. The worker then raises CanMessageEvent for each recorded message. The stop and pause
 * events are shared with the worker, and the pause event starts unset, so playback waits until
 * PauseThread(false) sets it. Progress properties read the current worker through one volatile
 * field and report -1, 0 or false while no worker exists. Bus, channel and bitrate members are
 * empty or return fixed values, and SendCan always throws.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using log4net;
using CANLib;

namespace LoadLogFileCANLib
{
    /// <summary>
    /// The serial number is built once per instance in the constructor, from the processor id and
    /// the volume serial of drive C, both read through WMI queries.
    /// </summary>
    public class LoadLogFileDevice : IDevice
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        bool _realTimeLogPlayBack;

        /// <summary>
        /// Set by PlaybackChannel to true exactly when the channel is -1; it is only read back
        /// through NormalPlayback and is not passed to the worker.
        /// </summary>
        bool _normalPlayback;

        bool _loopPlayBack;

        public override event ForceCANtraceToGoOffBus forceCANtraceToGoOffBusHandle;
        public override event CANChipStateChangeDelegate onCANChipStateChange;
        public override event DeviceUnplugged onDeviceUnplugged;
        public override event NewCanMsgDelegate CanMessageEvent;

        Thread m_WorkerThread;
        /// <summary>
        /// Replaced on each StartListening. The worker keeps the instance it was given, so
        /// StopListening only reaches the latest pass.
        /// </summary>
        ManualResetEvent _EventStopThread;
        /// <summary>
        /// Shared by all passes, and reset means paused. The worker waits on it after every read,
        /// so it must be set for playback to advance.
        /// </summary>
        ManualResetEvent _EventPauseThread;
        ManualResetEvent _EventThreadStopped;
        public DelegateThreadFinished m_DelegateThreadFinished;

        /// <summary>
        /// Each progress property reads this once into a local, because StartListening or the
        /// LogFileName setter can null it between a check and its use.
        /// </summary>
        volatile LoadLogWorkerThread _currentWorker;

        /// <summary>
        /// Cache key for LogFileLengthMs: the scanned file name and its UTC last write time. A
        /// change in either forces a rescan.
        /// </summary>
        string _lengthFileName;
        DateTime _lengthFileWriteTime;

        /// <summary>
        /// A fresh stop event is made per start, so a stop set for an earlier pass does not end the
        /// new one at once. The earlier pass's event is set first, so a worker still playing stops.
        /// </summary>
        public override void StartListening()
        {
            _EventStopThread.Set();
            _EventStopThread = new ManualResetEvent(false);
            _EventThreadStopped.Reset();
            // Until the new thread has created its worker, the progress properties report that
            // there is no result.
            _currentWorker = null;
            // The thread is started without waiting for it, so the new worker is published a
            // little later, from inside WorkerThreadReadLogFile.
            m_WorkerThread = new Thread(WorkerThreadReadLogFile);
            m_WorkerThread.Name = "Worker Thread Reading Logfile";
            m_WorkerThread.Start();
        }

        public override void GoOnBus()
        {

        }

        public override void GoOffBus()
        {
            
        }

        public override void StopListening()
        {
            // Only signals the stop event and does not wait for the thread. The worker checks it
            // between messages, every 100 ms while paused, and every second during long real-time
            // waits.
            _EventStopThread.Set();
        }

        public void PauseThread(bool pauseThread)
        {
            // Resetting the event makes the worker block after the current message; setting it
            // lets the worker continue reading.
            if (pauseThread)
                _EventPauseThread.Reset();
            else
                _EventPauseThread.Set();
        }

        public override void SendCan(CanMessageData msg)
        {
            // The device only plays messages back from a file, so every send attempt throws.
            throw new LoadLogFileException("Not possible to send CAN-data to this channel.");
        }

        /// <summary>
        /// Queries WMI Win32_Processor. With several processors the id returned last is kept,
        /// because each loop pass overwrites the previous value. A null id is replaced by a fixed
        /// text.
        /// </summary>
        private static string GetProcessorID()
        {
            string sProcessorID = string.Empty;
            using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor"))
            using (System.Management.ManagementObjectCollection managementObjects = searcher.Get())
            foreach (System.Management.ManagementObject managementObject in managementObjects)
            using (managementObject)
            {
                sProcessorID = (string)managementObject["ProcessorId"];
            }

            if (sProcessorID == null)
                sProcessorID = "Virtual Machine";
            return sProcessorID;
        }

        /// <summary>
        /// Builds a WMI path from the drive letter plus a colon, so drive must be a bare letter
        /// such as C.
        /// </summary>
        private static string getVolumeSerial(string drive)
        {
            System.Management.ManagementObject disk = new System.Management.ManagementObject("win32_logicaldisk.deviceid=\"" + drive + ":\"");
            disk.Get();
            // ToString throws if the disk returns no volume serial value.
            string volumeSerial = disk["VolumeSerialNumber"].ToString();
            disk.Dispose();
            return volumeSerial;
        }

        string _logFileName = "";
        int _playbackChannel = -1;
        int _lengthMs = -1;

        /// <summary>
        /// Name is only logged when it is not empty; a null Name throws at Length. All three events
        /// start unset, so a later StartListening begins with playback paused.
        /// </summary>
        public LoadLogFileDevice(String Name)
        {
            if (Name.Length != 0)
                log.Debug("Initialize " + Name);

            m_DelegateThreadFinished = new DelegateThreadFinished(ThreadFinished);

            _EventStopThread = new ManualResetEvent(false);
            _EventThreadStopped = new ManualResetEvent(false);
            _EventPauseThread = new ManualResetEvent(false);

            base.Name = Name;
            // Runs both WMI queries of getUniqueID inside the constructor, so a failing query
            // makes construction fail.
            SerialNumber = HardwareSerialNumber;
        }

        public string HardwareSerialNumber
        {
            get
            {
                return (getUniqueID("C"));
            }
        }
        private string getUniqueID(string drive)
        {
            // An empty drive falls back to the root directory of the first ready drive in the
            // system's drive list.
            if (drive == string.Empty)
            {

                IEnumerable<System.IO.DriveInfo> allDrives = System.IO.DriveInfo.GetDrives();
                foreach (System.IO.DriveInfo d in allDrives)
                {
                    if (d.IsReady == true)
                    {
                        drive = d.RootDirectory.ToString();
                        break;
                    }
                }
            }

            // Cuts a root such as C:\ down to the bare letter C that getVolumeSerial expects.
            if (drive.EndsWith(":\\"))
            {
                drive = drive.Substring(0, drive.Length - 2);
            }

            string volumeSerial = getVolumeSerial(drive);
            string cpuID = GetProcessorID();

            // Joins processor id characters from index 13 to the end, then indexes 1 to 4, then
            // the volume serial, then indexes 4 to 7. A processor id shorter than 13 characters
            // makes Substring throw.
            string serialNumber = cpuID.Substring(13) + cpuID.Substring(1, 4)
                                + volumeSerial + cpuID.Substring(4, 4);

            return serialNumber;
        }

        public string LogFileName
        {
            get { return _logFileName; }
            // Changing the name drops the current worker reference. HasPlaybackResult then turns
            // false and LogFileLengthMs scans the new file; a worker that is still running is not
            // stopped by this.
            set { 
                if(value != _logFileName)
                    _currentWorker = null;
                _logFileName = value; 
            }
        }

        public bool RealTimeLogPlayBack
        {
            get { return _realTimeLogPlayBack; }

            set
            {
                _realTimeLogPlayBack = value;
            }
        }

        public bool LoopPlayback
        {
            get { return _loopPlayBack; }
            set
            {
                _loopPlayBack = value;
            }
        }


        public int PlaybackChannel
        {
            get { return _playbackChannel; }
            set
            {
                // -1 keeps each message's recorded channel. Any other value overrides the channel,
                // and values above 0 also mark the messages as playback Tx.
                _playbackChannel = value;
                _normalPlayback = (value == -1);
            }
        }

        public bool NormalPlayback
        {
            get { return _normalPlayback; }
            set
            {
                _normalPlayback = value;
            }
        }

        private void ThreadFinished()
        {
        }
        /// <summary>
        /// Runs on the new thread. The settings and the stop event are read here, so changes made
        /// later do not affect this pass. CanMessageEvent is passed as its current delegate value,
        /// so handlers subscribed afterwards are not called by this pass.
        /// </summary>
        private void WorkerThreadReadLogFile()
        {
            log.Debug("Setup worker thread");
            LoadLogWorkerThread worker = new LoadLogWorkerThread(this.CanMessageEvent, _EventStopThread, _EventPauseThread, forceCANtraceToGoOffBusHandle, this._logFileName, this._realTimeLogPlayBack, this._playbackChannel, this._loopPlayBack);
            // Published before Run so the progress properties see the pass while it plays; Run
            // blocks until the pass ends.
            _currentWorker = worker;
            worker.Run();
        }

        /// <summary>
        /// Progress of the current playback pass, 0-100. 100 is reported when the recorded
        /// messages have been played back. -1 means that no playback has started yet or that
        /// the total length of the log file is not known.
        /// </summary>
        public int PlaybackProgress
        {
            get
            {
                LoadLogWorkerThread worker = _currentWorker;
                if (worker == null)
                    return -1;
                return worker.Progress;
            }
        }

        /// <summary>
        /// Time in milliseconds since the current playback pass was started.
        /// </summary>
        public int PlaybackPlayedMs
        {
            get
            {
                LoadLogWorkerThread worker = _currentWorker;
                if (worker == null)
                    return 0;
                return worker.PlayedMs;
            }
        }

        /// <summary>
        /// Total time in milliseconds of one pass through the log file,
        /// -1 if not known yet (or if the file time span could not be scanned).
        /// </summary>
        public int PlaybackTotalMs
        {
            get
            {
                LoadLogWorkerThread worker = _currentWorker;
                if (worker == null)
                    return -1;
                return worker.TotalMs;
            }
        }

        /// <summary>
        /// True if the current playback pass is set to play back the log file in a loop.
        /// </summary>
        public bool IsLooping
        {
            get
            {
                LoadLogWorkerThread worker = _currentWorker;
                if (worker != null)
                    return worker.LoopPlayback;
                // Without a worker, mirrors the worker's rule that looping only applies to
                // real-time playback.
                return _loopPlayBack && _realTimeLogPlayBack;
            }
        }

        /// <summary>
        /// True if a playback pass has been started with the current settings.
        /// </summary>
        public bool HasPlaybackResult
        {
            // Stays true after the pass ends, until StartListening or a new LogFileName clears the
            // worker.
            get { return _currentWorker != null; }
        }

        /// <summary>
        /// True if the current playback pass is done (100% progress).
        /// </summary>
        public bool PlaybackFinished
        {
            get
            {
                LoadLogWorkerThread worker = _currentWorker;
                return worker != null && worker.Finished;
            }
        }

        /// <summary>
        /// True while the current playback pass is running.
        /// </summary>
        public bool PlaybackRunning
        {
            get
            {
                LoadLogWorkerThread worker = _currentWorker;
                return worker != null && worker.Running;
            }
        }

        /// <summary>
        /// Total time in milliseconds of one pass through the selected log file,
        /// -1 if the length can not be determined. Falls back to a quick scan of the log
        /// file time stamps when no playback pass has been run yet.
        /// </summary>
        public int LogFileLengthMs
        {
            get
            {
                // A worker whose background scan has succeeded takes priority over the local scan.
                int playbackLength = PlaybackTotalMs;
                if (playbackLength >= 0)
                    return playbackLength;

                // No playback pass yet, scan the log file time span (cached per file version).
                if (String.IsNullOrEmpty(_logFileName) || !System.IO.File.Exists(_logFileName))
                    return -1;
                DateTime lastWrite = System.IO.File.GetLastWriteTimeUtc(_logFileName);
                // Rescans only when the file name or its last write time differs from the cached
                // values. Otherwise the cached result is returned, which may be -1.
                if (_logFileName != _lengthFileName || lastWrite != _lengthFileWriteTime)
                {
                    _lengthFileName = _logFileName;
                    _lengthFileWriteTime = lastWrite;
                    // Reset first, so a failed scan caches -1 for this file version.
                    _lengthMs = -1;
                    double first;
                    double last;
                    bool isBlf = System.IO.Path.GetExtension(_logFileName).ToLowerInvariant() == ".blf";
                    // Min and max make the order of the two stamps irrelevant. For example, stamps
                    // 12.75 and 2.5 give 10250 ms; a negative difference cannot occur, and Max(0,
                    // …) keeps the value non-negative.
                    if (LogFileTimeSpan.TryRead(_logFileName, isBlf, out first, out last))
                        _lengthMs = (int)Math.Max(0, (Math.Max(first, last) - Math.Min(first, last)) * 1000);
                }
                return _lengthMs;
            }
        }

        public override bool isPluggedIn
        {
            get { return (true); }
        }

        public override void CheckPluggedIn()
        {

        }

        public override bool HasWarnings
        {
            get { return (false); }
        }

        public override string Warnings
        {
            get { return (""); }
        }

        public override bool SupportsSilentMode
        {
            get { return (false); }
        }

        public override void OpenChannel()
        {

        }

        public override void Close()
        {

        }

        public override string[] PossibleBitrates
        {
            get { return (new string[0]); }
        }

        public override bool SupportsCanFD
        {
            get { return (false); }
        }

        public override string[] PossibleCanFdNominalBitrates
        {
            get { return (new string[0]); }
        }

        public override string[] PossibleCanFdDataBitrates
        {
            get { return (new string[0]); }
        }

        public override string[] GetPossibleSamplingPoints(string BitRateString)
        {
            return (new string[0]);
        }

        #region IDispose
        bool _disposed = false;
        /// <summary>
        /// The body runs once; later calls only write the trace line. It stops playback by
        /// signalling the stop event, without waiting for the worker thread, before the base class
        /// disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            System.Diagnostics.Trace.WriteLine("LoadLogFileDevice::Dispose(" + disposing.ToString() + ")");

            if (_disposed) return;
            StopListening();
            Close();
            _disposed = true;
            base.Dispose(disposing);
        }
        #endregion

        public override void RequireChipStateEvent()
        {

        }

        int m_threadsRunning;
        public override int ThreadsRunning
        {
            get { return this.m_threadsRunning; }
        }
    }
}
