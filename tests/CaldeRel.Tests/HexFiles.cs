/*
 * Builds an Intel HEX firmware file in a new random folder under the temp path and returns its
 * path. WriteFirmware places fixed byte arrays at fixed addresses, each as one Segment: an
 * extended linear address record followed by data records of up to 16 bytes built by Record. The
 * arrays are internal so that tests can compare them with what the patcher returns or what the
 * device holds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CaldeRel.Tests
{
    /// <summary>Writes Intel HEX firmware files laid out as the mouse's firmware files are.</summary>
    internal static class HexFiles
    {
        internal static readonly byte[] Vectors = Enumerable.Range(0, 32).Select(i => (byte)(0x10 + i)).ToArray();
        internal static readonly byte[] BootloaderConfig = Enumerable.Range(0, 64).Select(i => (byte)(0x80 + i)).ToArray();
        internal static readonly byte[] FlashConfig = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFE, 0xFF, 0xFF, 0xFF };
        internal static readonly byte[] Application = Enumerable.Range(0, 48).Select(i => (byte)(0xC0 ^ i)).ToArray();
        internal static readonly byte[] BootloaderConfigExt = Enumerable.Range(0, 16).Select(i => (byte)(0x40 + i)).ToArray();

        /// <summary>
        /// When application is given it replaces Application, so two firmwares can differ only
        /// there; a false withBootloaderConfigExt leaves out the block at 0x3D800.
        /// </summary>
        internal static string WriteFirmware(bool withBootloaderConfigExt, byte[] application = null)
        {
            var lines = new List<string>();
            Segment(lines, 0x0000, 0x0000, Vectors);
            Segment(lines, 0x0000, 0x03C0, BootloaderConfig);
            Segment(lines, 0x0000, 0x0400, FlashConfig);
            Segment(lines, 0x0000, 0x0800, application ?? Application);
            if (withBootloaderConfigExt)
            {
                Segment(lines, 0x0003, 0xD800, BootloaderConfigExt);
            }
            // A type 05 start linear address record, then the end-of-file record; neither carries
            // data.
            lines.Add(":0400000500000801EE");
            lines.Add(":00000001FF");
            // A new folder per call keeps files from separate calls apart and leaves room for
            // other files next to firmware.hex.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "firmware.hex");
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n");
            return path;
        }

        private static void Segment(List<string> lines, int upper, int offset, byte[] data)
        {
            // The type 04 record carries the upper 16 address bits, so the data records that
            // follow give offsets relative to upper << 16.
            lines.Add(Record(4, 0, new[] { (byte)(upper >> 8), (byte)upper }));
            for (var i = 0; i < data.Length; i += 16)
            {
                lines.Add(Record(0, offset + i, data.Skip(i).Take(16).ToArray()));
            }
        }

        private static string Record(int type, int offset, byte[] data)
        {
            // Record layout: data length, the 16-bit address high byte then low byte, the record
            // type, the data, and a checksum.
            var bytes = new List<byte> { (byte)data.Length, (byte)(offset >> 8), (byte)offset, (byte)type };
            bytes.AddRange(data);
            // The checksum is the two's complement of the byte sum, cut to 8 bits: for the end
            // record 00 00 00 01 the sum is 1, so the checksum is 0xFF, giving :00000001FF.
            bytes.Add((byte)-bytes.Sum(b => b));
            return ":" + string.Concat(bytes.Select(b => b.ToString("X2")));
        }
    }
}
