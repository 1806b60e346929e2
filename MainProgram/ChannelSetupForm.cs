/*
 * Builds a dialog that edits the hardware_interfaces section of a configuration. It covers the
 * number of software channels, the device behind each channel with its bit rate, sample point,
 * silent and FD settings, and a single log-file playback entry. The constructor gathers devices
 * from both drivers and from the saved entries, builds all sixteen channel rows up front and
 * restores them from the section, while the channel count only decides how many rows are shown.
 * Combo-box events chain the rows: choosing a device refills the bit rates, choosing a bit rate
 * refills the sample points, and device changes rebuild the playback channel list.
 * GetHardwareInterfaces reads the shown rows back into a new section.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CANLib;
using ConfXMLFileDef;
using KvaserCANLib;
using LoadLogFileCANLib;
using SoftingCANLib;

namespace MainProgram
{
    /// <summary>
    /// Channel setup: the number of software channels, the device of each bus channel with its
    /// bit rate, sample point and silent mode, and the log-file playback. It reads and gives back
    /// the configuration's hardware_interfaces section.
    /// </summary>
    public class ChannelSetupForm : Form
    {
        /// <summary>
        /// These strings are written to VENDORNAME and matched against it when loading, so changing
        /// one stops saved sections from being recognised.
        /// </summary>
        public const string LogFileVendor = "Log File";
        public const string LogFileInstance = "Log File Playback";
        public const string SoftingVendor = "Softing";
        public const string KvaserVendor = "Kvaser";
        /// <summary>
        /// This is both the count box's maximum and the number of rows always created.
        /// </summary>
        public const int MaxSoftwareChannels = 16;

        /// <summary>
        /// The controls of one bus channel.
        /// </summary>
        private class ChannelRow
        {
            public ComboBox Device;
            public ComboBox Bitrate;
            public ComboBox SamplePoint;
            public CheckBox Silent;
            public CheckBox CanFd;
            public ComboBox FdDataRate;
            public Panel Panel;
        }

        /// <summary>
        /// Mono's box keeps its "changing text" flag when it writes back the text it already
        /// shows, and then takes the next typed count for its own text and not as the user's.
        /// </summary>
        private class CountBox : NumericUpDown
        {
            protected override void UpdateEditText()
            {
                base.UpdateEditText();
                ChangingText = false;
            }
        }

        private readonly NumericUpDown _channelCount = new CountBox();
        private readonly Panel _channelPanel = new Panel();
        /// <summary>
        /// Every row is kept here, shown or not, so lowering the count and raising it again brings
        /// back the earlier choices.
        /// </summary>
        private readonly List<ChannelRow> _rows = new List<ChannelRow>();
        /// <summary>
        /// Filled once in the constructor and not refreshed while the dialog is open; every row's
        /// device list is built from it.
        /// </summary>
        private readonly List<IDevice> _devices;
        private readonly CheckBox _activatePlayback = new CheckBox();
        private readonly LoadLogFileCtr _playback = new LoadLogFileCtr();

        public ChannelSetupForm(hardware_interfaces hardware)
        {
            Text = "Channel Setup";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(700, 520);

            _devices = AvailableDevices(hardware);

            Label countLabel = new Label { Text = "Software channels", Location = new Point(10, 14), AutoSize = true };
            _channelCount.Location = new Point(140, 10);
            _channelCount.Minimum = 1;
            _channelCount.Maximum = MaxSoftwareChannels;
            // Clamped to 1..16, so a saved count of 0 shows one channel and 20 shows sixteen. The
            // value is set before ValueChanged is hooked, so it does not reach ShowChannels before
            // the rows exist.
            _channelCount.Value = Math.Max(1, Math.Min(MaxSoftwareChannels, hardware.SOFTWARECHANNELCOUNT));
            _channelPanel.Location = new Point(10, 40);
            _channelPanel.Size = new Size(680, 200);
            _channelPanel.AutoScroll = true;
            _channelPanel.BorderStyle = BorderStyle.FixedSingle;
            for (int channel = 1; channel <= MaxSoftwareChannels; channel++)
                _rows.Add(CreateRow(channel, FindEntry(hardware, channel)));
            _channelCount.ValueChanged += (s, e) => ShowChannels();

            _activatePlayback.Text = "Activate log file playback";
            _activatePlayback.Location = new Point(10, 250);
            _activatePlayback.AutoSize = true;
            _playback.Location = new Point(10, 276);
            _playback.Size = new Size(390, 165);
            _playback.setActivateCB(_activatePlayback);

            active_can_interface entry = FindPlayback(hardware);
            // Must run after the rows exist and before the playback channel is set, because it
            // fills the list that the index selects from.
            ShowChannels();
            // Stored channels shift by one into list indices: a saved channel 2 becomes index 3,
            // while a stored -1 or no entry becomes 0.
            _playback.PLAYBACKCHANNEL = PlaybackIndex(entry == null ? 0 : entry.PLAYBACKCHANNEL + 1);
            if (entry != null)
            {
                _playback.LOADLOGFILENAME = entry.LOGFILENAME;
                _playback.REALTIMELOGPLAYBACK = entry.REALTIMELOGPLAYBACK;
                _playback.LOOPPLAYBACK = entry.LOOPPLAYBACK;
                _activatePlayback.Checked = entry.CHANNELACTIVE;
            }
            // The checkbox can only be used once a log file name is known.
            _activatePlayback.Enabled = !string.IsNullOrEmpty(_playback.LOADLOGFILENAME);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(390, 485), Size = new Size(75, 25) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(475, 485), Size = new Size(75, 25) };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { countLabel, _channelCount, _channelPanel, _activatePlayback, _playback, ok, cancel });
        }

        /// <summary>
        /// The devices the drivers list, and the saved ones that are not plugged in.
        /// </summary>
        private static List<IDevice> AvailableDevices(hardware_interfaces hardware)
        {
            List<IDevice> devices = new List<IDevice>();
            // Driver devices come first; a driver that fails InitializeBool adds nothing.
            if (SoftingDriver.Instance.InitializeBool())
                devices.AddRange(SoftingDriver.Instance.getDeviceList());
            if (KvaserDriver.Instance.InitializeBool())
                devices.AddRange(KvaserDriver.Instance.getDeviceList());
            foreach (active_can_interface entry in hardware.activeCanInterfaseList)
            {
                // Saved devices that no driver lists are still offered, after a plug-in check, so
                // a setup naming an absent device keeps it. Contains uses the devices' Equals, so
                // a listed device is not added twice. Log-file and unknown-vendor entries give
                // null and are skipped.
                IDevice saved = CreateDevice(entry);
                if (saved != null && !devices.Contains(saved))
                    devices.Add(saved);
            }
            return devices;
        }

        /// <summary>
        /// The device a saved entry names, checked against the plugged-in devices; null for the
        /// log-file entry and unknown vendors.
        /// </summary>
        public static IDevice CreateDevice(active_can_interface entry)
        {
            IDevice device = CreateDeviceKey(entry);
            if (device != null)
                device.CheckPluggedIn();
            return device;
        }

        private static active_can_interface FindEntry(hardware_interfaces hardware, int channel)
        {
            foreach (active_can_interface entry in hardware.activeCanInterfaseList)
                if (entry.VENDORNAME != LogFileVendor && entry.APPLICATIONCHANNEL == channel)
                    return entry;
            return null;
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

        private ChannelRow CreateRow(int channel, active_can_interface entry)
        {
            ChannelRow row = new ChannelRow();
            // Rows stack 28 pixels apart, so channel 3 sits at y = 56.
            row.Panel = new Panel { Size = new Size(660, 28), Location = new Point(0, (channel - 1) * 28) };
            Label label = new Label { Text = "Channel " + channel, Location = new Point(4, 6), Size = new Size(70, 16) };
            row.Device = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(76, 2), Size = new Size(200, 22) };
            row.Bitrate = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(282, 2), Size = new Size(90, 22) };
            row.SamplePoint = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(378, 2), Size = new Size(60, 22) };
            row.Silent = new CheckBox { Text = "Silent", Location = new Point(444, 4), Size = new Size(60, 20) };
            row.CanFd = new CheckBox { Text = "FD", Location = new Point(506, 4), Size = new Size(44, 20) };
            row.FdDataRate = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(552, 2), Size = new Size(104, 22) };
            // Index 0 is a plain string, so DeviceOf returns null for it and the row counts as
            // unassigned.
            row.Device.Items.Add("Not assigned");
            foreach (IDevice device in _devices)
                row.Device.Items.Add(device);
            // These handlers are hooked before any selection is made, so the first fill cascades:
            // FillBitrates selects a bit rate, which fills the sample points.
            row.Bitrate.SelectedIndexChanged += (s, e) => FillSamplePoints(row);
            row.CanFd.CheckedChanged += (s, e) => FillBitrates(row);
            // The entry is matched through a key device and Equals, so the row selects the object
            // already in the list rather than a new one.
            IDevice assigned = entry == null ? null : _devices.FirstOrDefault(d => d.Equals(CreateDeviceKey(entry)));
            row.Device.SelectedItem = assigned != null ? (object)assigned : "Not assigned";
            FillBitrates(row);
            // Hooked only after the initial selection, so building a row does not rebuild the
            // playback list, while later device changes do both refills.
            row.Device.SelectedIndexChanged += (s, e) => { FillBitrates(row); ShowPlaybackChannels(_playback.PLAYBACKCHANNEL); };
            if (assigned != null)
            {
                // Order matters here. Checking FD refills the bit rates, and setting the bit rate
                // refills the sample points, so each value is restored after the step that would
                // reset it. If FD is unavailable for the device, FillBitrates clears the check
                // again.
                row.CanFd.Checked = entry.CANFDACTIVE;
                row.Bitrate.SelectedItem = entry.CANBUSSPEED.ToString();
                row.SamplePoint.SelectedItem = entry.SAMPLINGPOINT;
                row.FdDataRate.SelectedItem = entry.SAMPLINGPOINTFD;
                row.Silent.Checked = entry.SILENT;
            }
            row.Panel.Controls.AddRange(new Control[] { label, row.Device, row.Bitrate, row.SamplePoint, row.Silent, row.CanFd, row.FdDataRate });
            return row;
        }

        /// <summary>
        /// A device that compares equal to the one an entry names, without asking the driver.
        /// </summary>
        private static IDevice CreateDeviceKey(active_can_interface entry)
        {
            // Only these two vendor names produce a device; anything else, including the log-file
            // entry, gives null.
            if (entry.VENDORNAME == SoftingVendor)
                return new SoftingDevice(entry.SERIALNUMBER, entry.INSTANCENAME);
            if (entry.VENDORNAME == KvaserVendor)
                return new CKvaserDevice(entry.SERIALNUMBER, entry.INSTANCENAME);
            return null;
        }

        private static IDevice DeviceOf(ChannelRow row)
        {
            // Null for the "Not assigned" string and when nothing is selected.
            return row.Device.SelectedItem as IDevice;
        }

        /// <summary>
        /// The bit rates the row's device offers: classic, or with FD the arbitration rates and
        /// the data rates (as "8 Mbit/s, 60%").
        /// </summary>
        private static void FillBitrates(ChannelRow row)
        {
            row.Bitrate.Items.Clear();
            row.FdDataRate.Items.Clear();
            IDevice device = DeviceOf(row);
            // With no device, the other controls are disabled and the lists stay empty. FD also
            // needs the device to be plugged in, and it is unchecked whenever it is unavailable.
            row.Bitrate.Enabled = row.SamplePoint.Enabled = device != null;
            row.Silent.Enabled = device != null && device.SupportsSilentMode;
            row.CanFd.Enabled = device != null && device.isPluggedIn && device.SupportsCanFD;
            if (!row.CanFd.Enabled)
                row.CanFd.Checked = false;
            row.FdDataRate.Enabled = row.CanFd.Checked;
            if (device == null)
                return;
            if (row.CanFd.Checked)
            {
                // The first data rate is preselected.
                row.FdDataRate.Items.AddRange(device.PossibleCanFdDataBitrates);
                if (row.FdDataRate.Items.Count > 0)
                    row.FdDataRate.SelectedIndex = 0;
            }
            // Items must be strings, because "500000" is matched as text, FillSamplePoints casts
            // the selection to string, and saving parses it as an integer.
            row.Bitrate.Items.AddRange(row.CanFd.Checked ? device.PossibleCanFdNominalBitrates : device.PossibleBitrates);
            // "500000" is chosen when offered, otherwise the first rate; each selection change
            // runs FillSamplePoints.
            row.Bitrate.SelectedItem = "500000";
            if (row.Bitrate.SelectedIndex < 0 && row.Bitrate.Items.Count > 0)
                row.Bitrate.SelectedIndex = 0;
        }

        private static void FillSamplePoints(ChannelRow row)
        {
            row.SamplePoint.Items.Clear();
            IDevice device = DeviceOf(row);
            // No device or no bit rate leaves the list empty, and GetHardwareInterfaces then saves
            // an empty sample point.
            if (device == null || row.Bitrate.SelectedItem == null)
                return;
            row.SamplePoint.Items.AddRange(device.GetPossibleSamplingPoints((string)row.Bitrate.SelectedItem));
            if (row.SamplePoint.Items.Count > 0)
                row.SamplePoint.SelectedIndex = 0;
        }

        private void ShowChannels()
        {
            // Hidden rows keep their settings but are not saved.
            _channelPanel.Controls.Clear();
            for (int i = 0; i < (int)_channelCount.Value; i++)
                _channelPanel.Controls.Add(_rows[i].Panel);
            // Rebuilding the list keeps the current playback choice, falling back to 0 if it no
            // longer fits.
            ShowPlaybackChannels(_playback.PLAYBACKCHANNEL);
        }

        private int PlaybackIndex(int index)
        {
            // Valid indices run from 0 to count + 1: with 4 channels, 0..5 are kept and 6 or -1
            // become 0.
            int items = (int)_channelCount.Value + 2;
            return index >= 0 && index < items ? index : 0;
        }

        /// <summary>
        /// Fills the playback channel list: channel 0 and the software channels with their
        /// devices. index is the list index (channel + 1).
        /// </summary>
        private void ShowPlaybackChannels(int index)
        {
            int channels = (int)_channelCount.Value + 1;
            // Position 0 is a placeholder, and position i holds software channel i's device, or a
            // placeholder if its row has none. With 2 channels the list is placeholder, row 1
            // device, row 2 device.
            List<IDevice> devices = new List<IDevice> { new UnAssignedDevice() };
            for (int i = 1; i < channels; i++)
                devices.Add(DeviceOf(_rows[i - 1]) ?? new UnAssignedDevice());
            _playback.ASSIGNEDCANINTERFACES = devices;
            _playback.setPlaybackChannels(channels);
            _playback.PLAYBACKCHANNEL = PlaybackIndex(index);
        }

        /// <summary>
        /// The setup as a new hardware section.
        /// </summary>
        public hardware_interfaces GetHardwareInterfaces()
        {
            hardware_interfaces hardware = new hardware_interfaces();
            // Only shown rows that have a device are saved, so the list can be shorter than the
            // count.
            hardware.SOFTWARECHANNELCOUNT = (int)_channelCount.Value;
            for (int i = 0; i < hardware.SOFTWARECHANNELCOUNT; i++)
            {
                IDevice device = DeviceOf(_rows[i]);
                if (device == null)
                    continue;
                // Any device that is not a CKvaserDevice is saved under the Softing vendor name.
                active_can_interface entry = NewEntry(device is CKvaserDevice ? KvaserVendor : SoftingVendor, device.Name);
                entry.SERIALNUMBER = device.SerialNumber;
                entry.APPLICATIONCHANNEL = i + 1;
                // With no bit rate selected, the value saved is 0.
                entry.CANBUSSPEED = Convert.ToInt32(_rows[i].Bitrate.SelectedItem ?? "0");
                entry.SAMPLINGPOINT = (string)_rows[i].SamplePoint.SelectedItem ?? "";
                entry.SILENT = _rows[i].Silent.Checked;
                entry.CANFDACTIVE = _rows[i].CanFd.Checked;
                // The data rate is written only for FD rows.
                if (entry.CANFDACTIVE)
                    entry.SAMPLINGPOINTFD = (string)_rows[i].FdDataRate.SelectedItem ?? "";
                entry.CHANNELACTIVE = true;
                hardware.activeCanInterfaseList.Add(entry);
            }
            // The playback entry exists only when a log file is named; an unchecked box still
            // saves it, with CHANNELACTIVE false. List index 3 is saved as channel 2, and index 0
            // as -1.
            if (!string.IsNullOrEmpty(_playback.LOADLOGFILENAME))
            {
                active_can_interface entry = NewEntry(LogFileVendor, LogFileInstance);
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

        private static active_can_interface NewEntry(string vendor, string instance)
        {
            // The listed string fields start empty rather than null, and callers fill in the rest.
            active_can_interface entry = new active_can_interface();
            entry.VENDORNAME = vendor;
            entry.INSTANCENAME = instance;
            entry.SERIALNUMBER = "";
            entry.OUTPUTCONTROL = "";
            entry.LOGFILENAME = "";
            entry.SAMPLINGPOINT = "";
            return entry;
        }
    }
}
