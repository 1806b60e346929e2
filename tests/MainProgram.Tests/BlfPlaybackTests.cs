/*
 * Builds a small binary log file byte by byte in a temporary path, plays it through MainForm and
 * checks every frame the form raises. Object and Container produce the framed records, and Body
 * and Data fill their payloads. WriteBlf spreads five records over a stored and a compressed
 * container, with one record split between the two. StartForm points the form at that file and
 * collects the raised frames into _frames, so each test writes the file before starting the form,
 * and Dispose deletes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CANLib;
using ConfXMLFileDef;
using MainProgram;
using Xunit;
using static MainProgram.Tests.Ui;

namespace MainProgram.Tests
{
    public class BlfPlaybackTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in the name gives each test class instance its own file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "playback" + Guid.NewGuid().ToString("N") + ".blf");
        private readonly List<CanMessageData> _frames = new List<CanMessageData>();

        public void Dispose()
        {
            File.Delete(_file);
        }

        /// <summary>
        /// Writes a 32-byte record header followed by the body. The header holds the signature,
        /// header size 32, version 1, total size, type, time flags, two zero words and a 64-bit
        /// stamp. The size field counts header plus body only. Then body.Length % 4 zero bytes
        /// follow, which is none for every body WriteBlf passes (16, 24, 84, 32 and 60 bytes).
        /// </summary>
        private static byte[] Object(uint type, uint timeFlags, ulong stamp, byte[] body)
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            w.Write(0x4A424F4Cu);
            w.Write((ushort)32);
            w.Write((ushort)1);
            w.Write((uint)(32 + body.Length));
            w.Write(type);
            // The time flags choose the stamp's unit. The assertions read flag 2 stamps as
            // nanoseconds (1000000000 gives 1.0 s) and flag 1 stamps as 10 µs steps (150000 gives
            // 1.5 s).
            w.Write(timeFlags);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write(stamp);
            w.Write(body);
            w.Write(new byte[body.Length % 4]);
            return m.ToArray();
        }

        /// <summary>
        /// Writes the fields little-endian in order, taking each width from the boxed type.
        /// Anything that is not a byte, ushort or uint is cast to byte[], so every field must be
        /// typed explicitly, as the casts and u suffixes in WriteBlf do.
        /// </summary>
        private static byte[] Body(params object[] fields)
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            foreach (object f in fields)
            {
                if (f is byte) w.Write((byte)f);
                else if (f is ushort) w.Write((ushort)f);
                else if (f is uint) w.Write((uint)f);
                else w.Write((byte[])f);
            }
            return m.ToArray();
        }

        /// <summary>
        /// Wraps a payload in a container record with 32 header bytes: a 16-byte base header and 16
        /// bytes of container fields. With compress, the payload is deflated between two leading
        /// bytes and four trailing zero bytes, and the compression field is 2. Without it the field
        /// is 0 and the payload is stored as-is. In both cases the uncompressed length field is
        /// payload.Length.
        /// </summary>
        private static byte[] Container(byte[] payload, bool compress)
        {
            byte[] stored = payload;
            if (compress)
            {
                MemoryStream m = new MemoryStream();
                m.WriteByte(0x78);
                m.WriteByte(0x9C);
                // leaveOpen true keeps m usable after the deflate stream is disposed. Disposing is
                // what flushes the last compressed block into m before the trailer is written.
                using (DeflateStream deflate = new DeflateStream(m, CompressionMode.Compress, true))
                    deflate.Write(payload, 0, payload.Length);
                m.Write(new byte[4], 0, 4);
                stored = m.ToArray();
            }
            MemoryStream c = new MemoryStream();
            BinaryWriter w = new BinaryWriter(c);
            w.Write(0x4A424F4Cu);
            w.Write((ushort)16);
            w.Write((ushort)1);
            // The size counts the 32 header bytes plus the stored, possibly compressed, bytes, not
            // the uncompressed length written after it.
            w.Write((uint)(32 + stored.Length));
            w.Write(10u);
            w.Write((ushort)(compress ? 2 : 0));
            w.Write(new byte[6]);
            w.Write((uint)payload.Length);
            w.Write(new byte[4]);
            w.Write(stored);
            w.Write(new byte[(32 + stored.Length) % 4]);
            return c.ToArray();
        }

        /// <summary>
        /// Counts upward from first, e.g. Data(8, 0x11) gives 0x11 to 0x18, which is why frame 1 is
        /// expected to hold 0x13 at index 2.
        /// </summary>
        private static byte[] Data(int count, byte first)
        {
            byte[] data = new byte[count];
            for (int i = 0; i < count; i++)
                data[i] = (byte)(first + i);
            return data;
        }

        /// <summary>
        /// Two containers, the first stored and the second compressed; the CAN FD message
        /// starts in the first and ends in the second. Returns where the second starts.
        /// </summary>
        private long WriteBlf()
        {
            // Record sizes are 48 bytes for can, 56 for can2, 116 for fd, 64 for error and 92 for
            // fd64.
            byte[] can = Object(1, 2, 1000000000, Body((ushort)1, (byte)0, (byte)8, 0x100u, Data(8, 1)));
            // The id has its top bit set and is read back as extended id 0x18FF0001. The byte 1
            // before the length 3 comes back as a transmitted frame.
            byte[] can2 = Object(86, 2, 1250000000, Body((ushort)2, (byte)1, (byte)3, 0x98FF0001u, Data(8, 0x11), 0u, (byte)0, (byte)0, (ushort)0));
            // Only this record uses time flag 1, so its stamp 150000 counts 10 µs steps and lands
            // at 1.5 s, between its neighbours.
            byte[] fd = Object(100, 1, 150000, Body((ushort)1, (byte)0, (byte)10, 0x200u, 0u, (byte)0, (byte)3, (byte)16, new byte[5], Data(64, 0x20)));
            byte[] error = Object(73, 2, 1750000000, Body((ushort)2, (ushort)0, 0u, (byte)0, (byte)0, (byte)0, (byte)0, 0u, 0u, (ushort)0, (ushort)0, new byte[8]));
            // The length byte 20 gives 20 data bytes counting up from 0x40, so the last, index 19,
            // is 0x53.
            byte[] fd64 = Object(101, 2, 2000000000, Body((byte)1, (byte)10, (byte)20, (byte)0, 0x300u, 0u, 0x5000u, 0u, 0u, 0u, 0u, (ushort)0, (byte)1, (byte)0, 0u, Data(20, 0x40)));

            MemoryStream first = new MemoryStream();
            first.Write(can, 0, can.Length);
            first.Write(can2, 0, can2.Length);
            // Only the first 40 of fd's 116 bytes go into the first container; the other 76 open
            // the second, so this record is only read whole by joining both containers.
            first.Write(fd, 0, 40);
            MemoryStream second = new MemoryStream();
            second.Write(fd, 40, fd.Length - 40);
            second.Write(error, 0, error.Length);
            second.Write(fd64, 0, fd64.Length);

            // Signature and header size 144 at the start, the rest zero.
            byte[] header = new byte[144];
            BitConverter.GetBytes(0x47474F4Cu).CopyTo(header, 0);
            BitConverter.GetBytes(144u).CopyTo(header, 4);
            // The first payload is 48 + 56 + 40 = 144 bytes, so c1 is 32 + 144 = 176 bytes and the
            // second container starts at 144 + 176 = 320.
            byte[] c1 = Container(first.ToArray(), false);
            byte[] c2 = Container(second.ToArray(), true);
            using (FileStream f = File.Create(_file))
            {
                f.Write(header, 0, header.Length);
                f.Write(c1, 0, c1.Length);
                f.Write(c2, 0, c2.Length);
            }
            return header.Length + c1.Length;
        }

        private MainForm StartForm()
        {
            MainForm form = new MainForm();
            // Reading Handle creates the window handle before the log file is attached and frames
            // start arriving.
            IntPtr handle = form.Handle;
            UseLogFile(form, _file, -1, false, false);
            // Each raised frame is copied into a new CanMessageData under a lock on the list.
            form.FrameReceived += msg => { lock (_frames) _frames.Add(new CanMessageData(msg)); };
            return form;
        }


        [Fact]
        public void BlfFilePlaysBackEveryFrameOfBothContainers()
        {
            WriteBlf();
            using (MainForm form = StartForm())
            {
                form.GoOnBus();
                // Playback goes off bus after the last record, so once IsOnBus drops all five
                // frames have been raised.
                Pump(() => !form.IsOnBus);
                Assert.Equal(5, _frames.Count);
                Assert.Equal(100, form.PlaybackDevice.PlaybackProgress);
                // 1000 ms is the span from the first stamp, 1.0 s, to the last, 2.0 s.
                Assert.Equal(1000, form.PlaybackDevice.PlaybackTotalMs);

                CanMessageData f = _frames[0];
                Assert.Equal(1, f.SoftwareChannel);
                Assert.Equal(0x100u, f.CanId_29bit);
                Assert.False(f.isExtended);
                Assert.False(f.IsTx);
                Assert.Equal(8u, f.Dlc);
                Assert.Equal(8, f.CanData[7]);
                Assert.Equal(1.0, f.Time, 6);

                f = _frames[1];
                Assert.Equal(2, f.SoftwareChannel);
                Assert.True(f.isExtended);
                Assert.Equal(0x18FF0001u, f.CanId_29bit);
                Assert.True(f.IsTx);
                Assert.Equal(3u, f.Dlc);
                Assert.Equal(0x13, f.CanData[2]);
                Assert.Equal(1.25, f.Time, 6);

                f = _frames[2];
                Assert.Equal(0x200u, f.CanId_29bit);
                Assert.True(f.isFDChannel);
                Assert.True(f.isFDFormatIndicator);
                Assert.True(f.isBitRateSwitch);
                Assert.Equal(16u, f.Dlc);
                Assert.Equal(0x2F, f.CanData[15]);
                Assert.Equal(1.5, f.Time, 6);

                f = _frames[3];
                Assert.True(f.isErrorFrame);
                Assert.Equal(2, f.SoftwareChannel);
                Assert.Equal(1.75, f.Time, 6);

                f = _frames[4];
                Assert.Equal(0x300u, f.CanId_29bit);
                Assert.True(f.IsTx);
                Assert.True(f.isFDFormatIndicator);
                Assert.True(f.isFDErrorStateIndicator);
                Assert.False(f.isBitRateSwitch);
                Assert.Equal(20u, f.Dlc);
                Assert.Equal(0x53, f.CanData[19]);
                Assert.Equal(2.0, f.Time, 6);
            }
        }

        [Fact]
        public void FileCutInsideAContainerStopsAfterTheLastWholeFrame()
        {
            // Cuts the file 40 bytes into the second container, eight bytes past its header into
            // the compressed data. Only can and can2 come out whole; the fd record that began in
            // the first container is not delivered.
            long secondContainer = WriteBlf();
            using (FileStream f = File.Open(_file, FileMode.Open))
                f.SetLength(secondContainer + 40);
            using (MainForm form = StartForm())
            using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer())
            {
                // The playback reports the damaged file in a message box; close it.
                bool boxShown = false;
                // Each tick closes every open form other than the main one, acting as the user
                // dismissing the error box, and records that one was seen.
                closer.Interval = 100;
                closer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                        if (open != form)
                        {
                            boxShown = true;
                            open.Close();
                        }
                };
                closer.Start();
                form.GoOnBus();
                // Waits for all three: off bus, the box seen, and the playback no longer running.
                Pump(() => !form.IsOnBus && boxShown && !form.PlaybackDevice.PlaybackRunning);
                Assert.True(boxShown);
                Assert.False(form.IsOnBus);
                Assert.Equal(2, _frames.Count);
                Assert.Equal(1.25, _frames[1].Time, 6);
                // The file ended before its last record, so playback does not count as finished.
                Assert.False(form.PlaybackDevice.PlaybackFinished);
            }
        }
    }
}
