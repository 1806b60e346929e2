/*
 * Tests Kvaser virtual channels through the main form and the device classes. OnBus assigns two
 * virtual channels, goes on bus and copies each received frame into a list under a lock. Tests
 * send frames and wait in Pump until the expected frames arrive, then go off bus before checking.
 * Other tests create a device directly to check its reader thread and, through reflection, its
 * bus-timing calculations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CANLib;
using ConfXMLFileDef;
using KvaserCANLib;
using MainProgram;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class KvaserTests
    {
        private readonly List<CanMessageData> _frames = new List<CanMessageData>();

        private static active_can_interface Assigned(int channel, bool fd, bool silent)
        {
            // As the channel setup keeps an assigned virtual Kvaser channel.
            active_can_interface entry = new active_can_interface();
            entry.VENDORNAME = ChannelSetupForm.KvaserVendor;
            entry.INSTANCENAME = "Kvaser Virtual CAN (Channel " + channel + " )";
            entry.SERIALNUMBER = "20002";
            entry.APPLICATIONCHANNEL = channel;
            entry.CANBUSSPEED = 500000;
            // Sample points are strings with a decimal comma, as the timing test parses them.
            entry.SAMPLINGPOINT = "87,5";
            entry.CANFDACTIVE = fd;
            entry.SAMPLINGPOINTFD = fd ? "2 Mbit/s, 75%" : "";
            entry.SILENT = silent;
            entry.CHANNELACTIVE = true;
            return entry;
        }

        private MainForm OnBus(bool fd, bool silent2)
        {
            MainForm form = new MainForm();
            form.Show();
            hardware_interfaces hardware = new hardware_interfaces();
            hardware.SOFTWARECHANNELCOUNT = 2;
            // Channel 1 is never silent; only channel 2 takes the silent flag.
            hardware.activeCanInterfaseList.Add(Assigned(1, fd, false));
            hardware.activeCanInterfaseList.Add(Assigned(2, fd, silent2));
            // Replaces the parsed configuration's hardware section so that GoOnBus opens exactly
            // these two channels.
            form.Parser.m_XMLConfigurations._hardwareInterfases = hardware;
            form.FrameReceived += msg => { lock (_frames) _frames.Add(new CanMessageData(msg)); };
            form.GoOnBus();
            return form;
        }

        private List<CanMessageData> Frames
        {
            // Returns a snapshot copy, so callers can iterate while the receive handler keeps
            // adding.
            get { lock (_frames) return _frames.ToList(); }
        }


        private static CanMessageData Frame(int channel, uint id32, bool fd, params byte[] data)
        {
            CanMessageData msg = new CanMessageData();
            msg.SoftwareChannel = channel;
            msg.CanId_32bit = id32;
            msg.Dlc = (uint)data.Length;
            // One flag sets both the FD format and the bit-rate switch, so an FD frame always
            // switches bit rate.
            msg.isFDFormatIndicator = fd;
            msg.isBitRateSwitch = fd;
            Array.Copy(data, msg.CanData, data.Length);
            return msg;
        }

        [Fact]
        public void ClassicAndFdFramesReachTheOtherChannelAndAreConfirmed()
        {
            using (MainForm form = OnBus(true, false))
            {
                form.SendToChannel(Frame(1, 0x123, false, 1, 2, 3));
                form.SendToChannel(Frame(1, 0x98FEF100, true, Enumerable.Range(0, 12).Select(i => (byte)i).ToArray()));
                // Four frames are expected: each send arrives on channel 2 and is confirmed as Tx
                // on channel 1. The wait gives up after 5000 ms.
                Pump(() => Frames.Count >= 4, 5000);
                form.GoOffBus();
                List<CanMessageData> frames = Frames;
                CanMessageData classic = frames.Single(f => f.SoftwareChannel == 2 && f.CanId_29bit == 0x123);
                Assert.False(classic.IsTx);
                Assert.False(classic.isFDFormatIndicator);
                Assert.Equal(3u, classic.Dlc);
                Assert.Equal(3, classic.CanData[2]);
                Assert.True(frames.Single(f => f.SoftwareChannel == 1 && f.CanId_29bit == 0x123).IsTx);

                CanMessageData fd = frames.Single(f => f.SoftwareChannel == 2 && f.isExtended);
                // Bit 31 of the 32-bit id marks the frame as extended; the 29-bit id drops it:
                // 0x98FEF100 − 0x80000000 = 0x18FEF100.
                Assert.Equal(0x18FEF100u, fd.CanId_29bit);
                Assert.True(fd.isFDFormatIndicator);
                Assert.True(fd.isBitRateSwitch);
                Assert.True(fd.isFDChannel);
                // Dlc holds the byte count, 12, which only FD frames allow.
                Assert.Equal(12u, fd.Dlc);
                Assert.Equal(11, fd.CanData[11]);
                Assert.True(frames.Single(f => f.SoftwareChannel == 1 && f.isExtended).IsTx);
            }
        }

        [Fact]
        public void SilentChannelReceivesButDoesNotSend()
        {
            using (MainForm form = OnBus(false, true))
            {
                form.SendToChannel(Frame(2, 0x200, false, 9));
                form.SendToChannel(Frame(1, 0x100, false, 8));
                // The wait ends on the first channel-2 frame, which is the one sent from channel
                // 1.
                Pump(() => Frames.Any(f => f.SoftwareChannel == 2), 5000);
                // The extra 200 ms gives a frame wrongly sent from the silent channel time to
                // appear before its absence is checked.
                Thread.Sleep(200);
                form.GoOffBus();
                Assert.Equal(0x100u, Frames.Single(f => f.SoftwareChannel == 2).CanId_29bit);
                Assert.DoesNotContain(Frames, f => f.CanId_29bit == 0x200);
            }
        }

        [Fact]
        public void ReaderThatCannotWaitEndsWithoutAnUnplugHandler()
        {
            // Listening before going on bus waits on the placeholder event handle, which fails.
            IDevice device = ChannelSetupForm.CreateDevice(Assigned(1, false, false));
            device.Bitrate = 500000;
            device.SamplePoint = "87,5";
            device.OpenChannel();
            device.StartListening();
            // The private reader thread is fetched so that the test can tell whether it has ended.
            Thread reader = (Thread)typeof(CKvaserDevice).GetField("_receiveThread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(device);
            // Join returns true only if the thread ended within 3 s.
            Assert.True(reader.Join(3000));
            device.Close();
        }

        [Fact]
        public void BusParametersAndSavedAssignmentsAreFoundAgain()
        {
            IDevice device = ChannelSetupForm.CreateDevice(Assigned(2, false, false));
            Assert.True(device.isPluggedIn);
            Assert.True(device.SupportsSilentMode);
            Assert.False(ChannelSetupForm.CreateDevice(new active_can_interface { VENDORNAME = ChannelSetupForm.KvaserVendor, SERIALNUMBER = "1", INSTANCENAME = "Kvaser Virtual CAN (Channel 2 )" }).isPluggedIn);

            MethodInfo calculate = typeof(IDevice).GetMethod("CalculateBusParams", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (string bitrate in device.PossibleBitrates)
                foreach (string samplePoint in device.GetPossibleSamplingPoints(bitrate))
                {
                    object[] args = { samplePoint, uint.Parse(bitrate), 0u, 0u, 0u, 0u };
                    calculate.Invoke(device, args);
                    // args[2] and args[3] come back as the segments before and after the sample
                    // point; with the sync quantum they give the total quanta.
                    double quanta = 1 + (uint)args[2] + (uint)args[3];
                    // Each offered sample point must equal (1 + first segment) / quanta as a
                    // percent; 13 and 2, for example, give 14/16 = 87.5%.
                    Assert.Equal(double.Parse(samplePoint.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture), 100 * (1 + (uint)args[2]) / quanta, 6);
                }
            MethodInfo fdData = typeof(IDevice).GetMethod("CalculateBusParamsFdData", BindingFlags.Instance | BindingFlags.NonPublic);
            object[] data = { "62,5", 5000000u, 0u, 0u, 0u };
            fdData.Invoke(device, data);
            // For 62.5% the data-phase segments 4 and 3 give (1 + 4) / (1 + 4 + 3) = 5/8.
            Assert.Equal(new object[] { 4u, 3u }, new[] { data[2], data[3] });
        }
    }
}
