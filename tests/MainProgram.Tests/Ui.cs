using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using CanCommon;
using ConfXMLFileDef;

namespace MainProgram.Tests
{
    internal static class Ui
    {
        /// <summary>
        /// Runs the message loop until done is true or the time is up.
        /// </summary>
        public static void Pump(Func<bool> done, int timeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < timeoutMs)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Associates a database file, named "engine", with channel 1.
        /// </summary>
        public static void AssociateEngine(string dbcFile)
        {
            DatabaseGridObj row = new DatabaseGridObj();
            row.DatabaseFilename = dbcFile;
            row.DatabaseName = "engine";
            row.SoftwareChannel = "1";
            DataBasesManager.Instance.LoadDatabases(new List<DatabaseGridObj> { row });
        }

        /// <summary>
        /// Makes a log file, played on the given channel (-1: the channels it names), the
        /// hardware of a form.
        /// </summary>
        public static void UseLogFile(MainForm form, string file, int playbackChannel, bool realTime, bool loop)
        {
            hardware_interfaces hardware = new hardware_interfaces();
            hardware.SOFTWARECHANNELCOUNT = 2;
            active_can_interface entry = new active_can_interface();
            entry.VENDORNAME = ChannelSetupForm.LogFileVendor;
            entry.CHANNELACTIVE = true;
            entry.LOGFILENAME = file;
            entry.PLAYBACKCHANNEL = playbackChannel;
            entry.REALTIMELOGPLAYBACK = realTime;
            entry.LOOPPLAYBACK = loop;
            hardware.activeCanInterfaseList.Add(entry);
            form.Parser.m_XMLConfigurations._hardwareInterfases = hardware;
        }

        /// <summary>
        /// Goes on bus with a log file played on the channels it names.
        /// </summary>
        public static void PlayLogFile(MainForm form, string file, bool realTime)
        {
            UseLogFile(form, file, -1, realTime, false);
            form.GoOnBus();
        }
    }
}
