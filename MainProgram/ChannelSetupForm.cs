using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CANLib;
using ConfXMLFileDef;
using LoadLogFileCANLib;

namespace MainProgram
{
    /// <summary>
    /// Channel setup: the number of software channels and the log-file playback. It reads and
    /// gives back the configuration's hardware_interfaces section.
    /// </summary>
    public class ChannelSetupForm : Form
    {
        public const string LogFileVendor = "Log File";
        public const string LogFileInstance = "Log File Playback";
        public const int MaxSoftwareChannels = 16;

        private readonly NumericUpDown _channelCount = new NumericUpDown();
        private readonly CheckBox _activatePlayback = new CheckBox();
        private readonly LoadLogFileCtr _playback = new LoadLogFileCtr();

        public ChannelSetupForm(hardware_interfaces hardware)
        {
            Text = "Channel Setup";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(410, 290);

            Label countLabel = new Label { Text = "Software channels", Location = new Point(10, 14), AutoSize = true };
            _channelCount.Location = new Point(140, 10);
            _channelCount.Minimum = 1;
            _channelCount.Maximum = MaxSoftwareChannels;
            _channelCount.Value = Math.Max(1, Math.Min(MaxSoftwareChannels, hardware.SOFTWARECHANNELCOUNT));
            _channelCount.ValueChanged += (s, e) => ShowPlaybackChannels(_playback.PLAYBACKCHANNEL);

            _activatePlayback.Text = "Activate log file playback";
            _activatePlayback.Location = new Point(10, 44);
            _activatePlayback.AutoSize = true;

            _playback.Location = new Point(10, 70);
            _playback.Size = new Size(390, 165);
            _playback.setActivateCB(_activatePlayback);

            active_can_interface entry = FindPlayback(hardware);
            ShowPlaybackChannels(entry == null ? 0 : entry.PLAYBACKCHANNEL + 1);
            if (entry != null)
            {
                _playback.LOADLOGFILENAME = entry.LOGFILENAME;
                _playback.REALTIMELOGPLAYBACK = entry.REALTIMELOGPLAYBACK;
                _playback.LOOPPLAYBACK = entry.LOOPPLAYBACK;
                _activatePlayback.Checked = entry.CHANNELACTIVE;
            }
            _activatePlayback.Enabled = !string.IsNullOrEmpty(_playback.LOADLOGFILENAME);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(240, 250), Size = new Size(75, 25) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(325, 250), Size = new Size(75, 25) };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { countLabel, _channelCount, _activatePlayback, _playback, ok, cancel });
        }

        /// <summary>
        /// The log-file playback entry of a hardware section, or null.
        /// </summary>
        public static active_can_interface FindPlayback(hardware_interfaces hardware)
        {
            foreach (active_can_interface entry in hardware.activeCanInterfaseList)
                if (entry.VENDORNAME == LogFileVendor)
                    return entry;
            return null;
        }

        /// <summary>
        /// Fills the playback channel list: channel 0 and the software channels, none of which has a
        /// device yet. index is the list index (channel + 1).
        /// </summary>
        private void ShowPlaybackChannels(int index)
        {
            int channels = (int)_channelCount.Value + 1;
            List<IDevice> devices = new List<IDevice>();
            for (int i = 0; i < channels; i++)
                devices.Add(new UnAssignedDevice());
            _playback.ASSIGNEDCANINTERFACES = devices;
            _playback.setPlaybackChannels(channels);
            _playback.PLAYBACKCHANNEL = index >= 0 && index <= channels ? index : 0;
        }

        /// <summary>
        /// The setup as a new hardware section.
        /// </summary>
        public hardware_interfaces GetHardwareInterfaces()
        {
            hardware_interfaces hardware = new hardware_interfaces();
            hardware.SOFTWARECHANNELCOUNT = (int)_channelCount.Value;
            if (!string.IsNullOrEmpty(_playback.LOADLOGFILENAME))
            {
                active_can_interface entry = new active_can_interface();
                entry.VENDORNAME = LogFileVendor;
                entry.INSTANCENAME = LogFileInstance;
                entry.SERIALNUMBER = "";
                entry.OUTPUTCONTROL = "";
                entry.CHANNELACTIVE = _activatePlayback.Checked;
                entry.LOGFILENAME = _playback.LOADLOGFILENAME;
                entry.REALTIMELOGPLAYBACK = _playback.REALTIMELOGPLAYBACK;
                entry.LOOPPLAYBACK = _playback.LOOPPLAYBACK;
                // The list index is the channel + 1; nothing chosen means "as recorded".
                entry.PLAYBACKCHANNEL = Math.Max(0, _playback.PLAYBACKCHANNEL) - 1;
                hardware.activeCanInterfaseList.Add(entry);
            }
            return hardware;
        }
    }
}
