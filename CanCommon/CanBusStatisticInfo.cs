/*
 * Holds the statistics of one software channel: current and peak bus load, per-second and
 * cumulative frame counts split into standard, extended, CAN and CAN FD, error counts, chip state
 * and the two bus speeds. Every value is a plain field behind a property, and nothing in the class
 * computes one value from another, so callers fill in each one. ClearAllStatisticValues resets the
 * load and counter fields and is run by the constructor. Chip state, channel and both bus speeds
 * keep their values across a reset.
 */
using System;

namespace CanCommon
{
    public class CanBusStatisticInfo
    {
        /// <summary>
        /// Separate from _errorFramesPerSec; no member of this class copies or sums one into the
        /// other.
        /// </summary>
        private ulong _errorFramesPerSecondCalculating;
        private Double _busLoad;
        private Double _PeakLoad;
        private ulong _stdDataFramesPerSecond;
        private ulong _extDataFramesPerSecond;
        private ulong _canFramesPerSecond;
        private ulong _canfdFramesPerSecond;
        private ulong _allFramesPerSecond;
        private ulong _stdDataTotalFrames;
        private ulong _extDataTotalFrames;
        private ulong _canTotalFrames;
        private ulong _canFdTotalFrames;
        private ulong _allTotalFrames;
        private ulong _errorMessagesTotal;
        private ulong _errorFramesPerSec;
        /// <summary>
        /// Not touched by ClearAllStatisticValues, so it stays null until a caller sets it and
        /// keeps its last value after a reset; the same holds for the three fields below.
        /// </summary>
        private string _chipState;
        private int _softwareChannel;
        private uint _busSpeed;
        private uint _busSpeedFd;


        public CanBusStatisticInfo()
        {
            ClearAllStatisticValues();
        }

        /// <summary>
        /// Zeroes both loads and every per-second and total counter, including the two error
        /// counters; a caller that wants totals to start again from zero must call this.
        /// </summary>
        public void ClearAllStatisticValues()
        {
            _busLoad = 0.0;
            _PeakLoad = 0.0;
            _stdDataFramesPerSecond = 0;
            _extDataFramesPerSecond = 0;
            _canFramesPerSecond = 0;
            _canfdFramesPerSecond = 0;
            _allFramesPerSecond = 0;
            _stdDataTotalFrames = 0;
            _extDataTotalFrames = 0;
            _canTotalFrames = 0;
            _canFdTotalFrames = 0;
            _allTotalFrames = 0;
            _errorMessagesTotal = 0;
            _errorFramesPerSec = 0;
            _errorFramesPerSecondCalculating = 0;
        }

        public ulong ErrorFramesPerSecondCalculating
        {
            get { return _errorFramesPerSecondCalculating; }
            set { _errorFramesPerSecondCalculating = value; }
        }
        public Double BusLoad
        {
            get {
                // A NaN stored through the setter stays in the field but reads back as 0.0, e.g. a
                // load computed as 0.0/0.0 over an empty interval reports 0.0; infinity and
                // negative values pass through unchanged.
                if (Double.IsNaN(_busLoad))
                {
                    return 0.0;
                }
                return _busLoad; }
            set { _busLoad = value; }
        }
        public Double PeakLoad
        {
            get
            {
                // Same NaN rule as BusLoad; the setter stores any value as given, with no
                // comparison against the previous peak.
                if (Double.IsNaN(_PeakLoad))
                {
                    return 0.0;
                }
                return _PeakLoad;
            }
            set { _PeakLoad = value; }
        }
        public ulong StdDataFramesPerSecond
        {
            get { return _stdDataFramesPerSecond; }
            set { _stdDataFramesPerSecond = value; }
        }
        public ulong ExtDataFramesPerSecond
        {
            get { return _extDataFramesPerSecond; }
            set { _extDataFramesPerSecond = value; }
        }
        public ulong CanFramesPerSecond
        {
            get { return _canFramesPerSecond; }
            set { _canFramesPerSecond = value; }
        }
        public ulong CanFdFramesPerSecond
        {
            get { return _canfdFramesPerSecond; }
            set { _canfdFramesPerSecond = value; }
        }
        /// <summary>
        /// Not derived from the standard and extended or the CAN and CAN FD counts; it holds
        /// whatever the caller last assigned.
        /// </summary>
        public ulong AllFramesPerSecond
        {
            get { return _allFramesPerSecond; }
            set { _allFramesPerSecond = value; }
        }
        public ulong StdTotalFrames
        {
            get { return _stdDataTotalFrames; }
            set { _stdDataTotalFrames = value; }
        }
        public ulong ExtDataTotalFrames
        {
            get { return _extDataTotalFrames; }
            set { _extDataTotalFrames = value; }
        }
        public ulong CanTotalFrames
        {
            get { return _canTotalFrames; }
            set { _canTotalFrames = value; }
        }
        public ulong CanFdTotalFrames
        {
            get { return _canFdTotalFrames; }
            set { _canFdTotalFrames = value; }
        }
        public ulong AllTotalFrames
        {
            get { return _allTotalFrames; }
            set { _allTotalFrames = value; }
        }

        public ulong ErrorMessagesTotal
        {
            get { return _errorMessagesTotal; }
            set { _errorMessagesTotal = value; }
        }
        public ulong ErrorFramesPerSec
        {
            get { return _errorFramesPerSec; }
            set { _errorFramesPerSec = value; }
        }
        public string ChipState
        {
            get { return _chipState; }
            set { _chipState = value; }
        }
        public int SoftwareChannel
        {
            get { return _softwareChannel; }
            set { _softwareChannel = value; }
        }
        public uint BusSpeed
        {
            get { return _busSpeed; }
            set { _busSpeed = value; }
        }
        public uint BusSpeedFd
        {
            get { return _busSpeedFd; }
            set { _busSpeedFd = value; }
        }
    }
}
