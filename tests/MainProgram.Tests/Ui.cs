using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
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

        /// <summary>
        /// A mouse press on a control, as the control gets it from its window.
        /// </summary>
        public static void MouseDown(Control control, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// A mouse press on a cell of a grid.
        /// </summary>
        public static void Click(DataGridView grid, string column, int row, MouseButtons button = MouseButtons.Left)
        {
            Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns[column].Index, row, false);
            MouseDown(grid, cell.X + 5, cell.Y + 5, button);
        }

        /// <summary>
        /// Clicks a cell, types the text over its value as the first key opens the edit with the value
        /// selected, and presses the key that ends the edit.
        /// </summary>
        public static void Type(DataGridView grid, string column, int row, string text, Keys key)
        {
            MethodInfo processKey = typeof(DataGridView).GetMethod("ProcessDataGridViewKey", BindingFlags.Instance | BindingFlags.NonPublic);
            Click(grid, column, row);
            grid.BeginEdit(true);
            processKey.Invoke(grid, new object[] { new KeyEventArgs((Keys)char.ToUpperInvariant(text[0])) });
            ((TextBox)grid.EditingControl).SelectedText = text;
            processKey.Invoke(grid, new object[] { new KeyEventArgs(key) });
        }
    }
}
