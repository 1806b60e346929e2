/*
 * Runs the Softing virtual CAN channels end to end through MainForm. Each test builds a hardware
 * configuration with Assigned and TwoChannels and places it in the form's parser configuration.
 * OnBusForm then goes on bus and stores every frame the form reports through FrameReceived in a
 * shared list, which Count reads under the same lock. Other tests call the private bus timing
 * calculation through reflection, save and reopen a configuration, type into the channel count
 * box, and play an ASC log onto channel 1. Each test instance gets its own temporary folder, made
 * in the constructor and deleted with its contents in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CANLib;
using ConfXMLFileDef;
using MainProgram;
using SoftingCANLib;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class SoftingTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance gives every test its own folder, so files never clash between
        /// tests.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "softing" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The FrameReceived handler adds to this list under a lock, and Count reads it under the
        /// same lock.
        /// </summary>
        private readonly List<CanMessageData> _frames = new List<CanMessageData>();

        public SoftingTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The instance name built here is what the restore test expects back as the device name,
        /// for example "VCAN (Channel 2)". The sampling point is written with a comma, so the
        /// timing test replaces the comma before parsing.
        /// </summary>
        internal static active_can_interface Assigned(int channel)
        {
            // As the channel setup keeps an assigned virtual channel.
            active_can_interface entry = new active_can_interface();
            entry.VENDORNAME = ChannelSetupForm.SoftingVendor;
            entry.INSTANCENAME = "VCAN (Channel " + channel + ")";
            entry.SERIALNUMBER = "10001";
            entry.APPLICATIONCHANNEL = channel;
            entry.CANBUSSPEED = 500000;
            entry.SAMPLINGPOINT = "87,5";
            entry.CHANNELACTIVE = true;
            // This chained assignment sets both OUTPUTCONTROL and LOGFILENAME to the empty string.
            entry.OUTPUTCONTROL = entry.LOGFILENAME = "";
            return entry;
        }

        /// <summary>
        /// Two software channels on virtual channels 1 and 2.
        /// </summary>
        internal static hardware_interfaces TwoChannels()
        {
            hardware_interfaces hardware = new hardware_interfaces();
            hardware.SOFTWARECHANNELCOUNT = 2;
            hardware.activeCanInterfaseList.Add(Assigned(1));
            hardware.activeCanInterfaseList.Add(Assigned(2));
            return hardware;
        }

        /// <summary>
        /// Extra entries, such as a log playback entry, go after the two virtual channels. The
        /// frame handler and the hardware configuration are both set up before GoOnBus is called.
        /// </summary>
        private MainForm OnBusForm(params active_can_interface[] extra)
        {
            MainForm form = new MainForm();
            form.Show();
            hardware_interfaces hardware = TwoChannels();
            foreach (active_can_interface entry in extra)
                hardware.activeCanInterfaseList.Add(entry);
            form.Parser.m_XMLConfigurations._hardwareInterfases = hardware;
            // Each reported frame is kept as a new CanMessageData built from it, not as the
            // reported object itself.
            form.FrameReceived += msg => { lock (_frames) _frames.Add(new CanMessageData(msg)); };
            form.GoOnBus();
            return form;
        }

        private int Count
        {
            get { lock (_frames) return _frames.Count; }
        }


        [Fact]
        public void FrameSentOnOneChannelIsReceivedOnTheOtherAndConfirmed()
        {
            // One frame sent on channel 1 should produce exactly two records: the transmit
            // confirmation on channel 1 and the received copy on channel 2.
            using (MainForm form = OnBusForm())
            {
                CanMessageData msg = new CanMessageData();
                msg.SoftwareChannel = 1;
                // The identifier is given in its 32-bit form with the top bit set. The assertions
                // expect a 29-bit id of 0x18FEF100 and the extended flag.
                msg.CanId_32bit = 0x98FEF100;
                msg.Dlc = 3;
                msg.CanData[0] = 0x11;
                // CanData[1] is left at zero, so both records must carry 0x11, 0, 0x33.
                msg.CanData[2] = 0x33;
                form.SendToChannel(msg);
                // Pump gives up after 10 s. If fewer than two frames arrive, the Single calls
                // below fail.
                Pump(() => Count >= 2);
                form.GoOffBus();

                CanMessageData tx = _frames.Single(f => f.SoftwareChannel == 1);
                CanMessageData rx = _frames.Single(f => f.SoftwareChannel == 2);
                Assert.True(tx.IsTx);
                Assert.False(rx.IsTx);
                foreach (CanMessageData f in new[] { tx, rx })
                {
                    Assert.Equal(0x18FEF100u, f.CanId_29bit);
                    Assert.True(f.isExtended);
                    Assert.Equal(3u, f.Dlc);
                    Assert.Equal(new byte[] { 0x11, 0, 0x33 }, f.CanData.Take(3).ToArray());
                }
            }
        }

        [Fact]
        public void BusTimingPutsTheSamplePointOnAQuantum()
        {
            SoftingDevice device = (SoftingDevice)SoftingDriver.Instance.getDeviceList()[0];
            // CalculateBusParams is private to IDevice, so it is called through reflection. Invoke
            // writes the out values back into the args array at indexes 2 to 5.
            MethodInfo calculate = typeof(IDevice).GetMethod("CalculateBusParams", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (string bitrate in device.PossibleBitrates)
                foreach (string samplePoint in device.GetPossibleSamplingPoints(bitrate))
                {
                    object[] args = { samplePoint, uint.Parse(bitrate), 0u, 0u, 0u, 0u };
                    calculate.Invoke(device, args);
                    uint tseg1 = (uint)args[2], tseg2 = (uint)args[3];
                    // The sample point is the share of quanta before the sample,
                    // 100·(1+tseg1)/(1+tseg1+tseg2). For example, 500000 bit/s at "87,5" gives
                    // tseg1 13 and tseg2 2: 100·14/16 = 87.5.
                    double quanta = 1 + tseg1 + tseg2;
                    Assert.Equal(double.Parse(samplePoint.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture), 100 * (1 + tseg1) / quanta, 6);
                    Assert.InRange(tseg2, 2u, 8u);
                    Assert.InRange(quanta, 8, 25);
                    Assert.Equal(1u, (uint)args[5]);
                }
            object[] table = { "87,5", 500000u, 0u, 0u, 0u, 0u };
            calculate.Invoke(device, table);
            // This pins the exact segments for the default 87,5 % at 500 kbit/s.
            Assert.Equal(new object[] { 13u, 2u }, new[] { table[2], table[3] });
        }

        [Fact]
        public void SavedAssignmentIsRestoredAndPluggedIn()
        {
            // A configuration holding only an entry for virtual channel 2 is saved. The
            // MainForm(config) constructor then reloads it, and the restored entry must yield a
            // plugged-in device with the same name. A setup dialog built from the restored
            // hardware must also return an equal configuration.
            string config = Path.Combine(_folder, "hw.cantrace");
            using (MainForm form = new MainForm())
            {
                hardware_interfaces hardware = new hardware_interfaces();
                hardware.SOFTWARECHANNELCOUNT = 2;
                hardware.activeCanInterfaseList.Add(Assigned(2));
                form.Parser.m_XMLConfigurations._hardwareInterfases = hardware;
                form.SaveConfiguration(config);
            }
            using (MainForm form = new MainForm(config))
            {
                hardware_interfaces hardware = form.Parser.m_XMLConfigurations._hardwareInterfases;
                active_can_interface entry = hardware.activeCanInterfaseList.Cast<active_can_interface>().Single();
                IDevice device = ChannelSetupForm.CreateDevice(entry);
                Assert.True(device.isPluggedIn);
                Assert.Equal("VCAN (Channel 2)", device.Name);
                using (ChannelSetupForm dialog = new ChannelSetupForm(hardware))
                    Assert.True(dialog.GetHardwareInterfaces().isSameAs(hardware));
            }
        }

        [Fact]
        public void ChannelCountTypedAgainIsTakenWithItsRows()
        {
            // Typing 3 and then 2 must leave exactly two channel rows and a count of 2, so the
            // second value replaces the rows added for the first.
            using (ChannelSetupForm dialog = new ChannelSetupForm(TwoChannels()))
            {
                dialog.Show();
                NumericUpDown count = dialog.Controls.OfType<NumericUpDown>().Single();
                TextBox box = count.Controls.OfType<TextBox>().Single();
                foreach (string typed in new[] { "3", "2" })
                {
                    // Typed into the box, then left with Tab.
                    box.Text = typed;
                    // Calling the private lost-focus handler makes the up-down control take the
                    // typed text, as a Tab out of the box would.
                    typeof(UpDownBase).GetMethod("OnTextBoxLostFocus", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(count, new object[] { box, EventArgs.Empty });
                }
                Panel rows = (Panel)typeof(ChannelSetupForm).GetField("_channelPanel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                Assert.Equal(2, rows.Controls.Count);
                Assert.Equal(2, dialog.GetHardwareInterfaces().SOFTWARECHANNELCOUNT);
            }
        }

        [Fact]
        public void PlaybackOntoABusChannelGoesOutOnItsDevice()
        {
            string asc = Path.Combine(_folder, "bus.asc");
            // The log holds one Rx frame, 0x123 with data AA BB, recorded on channel 3.
            // PLAYBACKCHANNEL 1 sends it out on virtual channel 1 instead.
            File.WriteAllText(asc, "base hex  timestamps absolute\n   1.000000 3  123             Rx   d 2 AA BB\n");
            active_can_interface playback = new active_can_interface();
            playback.VENDORNAME = ChannelSetupForm.LogFileVendor;
            playback.CHANNELACTIVE = true;
            playback.LOGFILENAME = asc;
            playback.PLAYBACKCHANNEL = 1;
            using (MainForm form = OnBusForm(playback))
            {
                Pump(() => Count >= 2);
                // After the two expected frames arrive, a short wait lets any further frame come
                // in, so the count check below can catch one.
                Thread.Sleep(300);
                form.GoOffBus();
                Assert.Equal(2, Count);
                // The recorded frame shows once, as channel 1's confirmation, and as channel 2's copy.
                Assert.Equal(1, _frames.Count(f => f.SoftwareChannel == 1 && f.IsTx));
                CanMessageData rx = _frames.Single(f => f.SoftwareChannel == 2);
                Assert.False(rx.IsTx);
                Assert.Equal(0x123u, rx.CanId_29bit);
                Assert.Equal(0xBB, rx.CanData[1]);
            }
        }
    }
}
