/*
 * Reads an Intel HEX firmware file as lines and finds up to four segments. Each segment is an
 * extended linear address record directly followed by a data record at a fixed address: flash
 * config at 0x0400, bootloader config at 0x03C0, vectors at 0x0000, and the optional ext config at
 * 0x3D800. Their data bytes go into a HexFileRedactionResult, their lines are deleted, and the
 * remaining lines are written to the temp path. If any of the first three is missing, an exception
 * is thrown before the temp file is written. All positions tracked are line indices, and the
 * removal step depends on the order they appear in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using PCLStorage;

namespace CaldeRel
{
    public class HexFilePatcher
    {
        /// <summary>
        /// Intel HEX extended linear address records (type 04) that set the upper 16 address bits
        /// to 0x0000 and 0x0003; lines are matched whole, checksum included.
        /// </summary>
        private const string ExtendedLinearAddressRecord0000 = ":020000040000FA";
        private const string ExtendedLinearAddressRecord0003 = ":020000040003F7";
        private const string StartLinearAddressRecord = ":0400000500000801EE";

        /// <summary>
        /// Starts on the line after the address record at currentIndex and appends the data of each
        /// consecutive type-00 line, stopping at the first line of another type. numberOfLinesRead
        /// also counts the address record; e.g. one address record and four 16-byte data lines
        /// yield 64 bytes and 5 lines. A non-data line must follow before the list ends.
        /// </summary>
        private static byte[] ExtractSegmentBytes(List<string> lines, int currentIndex, out int numberOfLinesRead)
        {
            // Skips ':' (1), byte count (2), address (4) and record type (2), so the data starts 9
            // characters in.
            int dataByteStart = 1 + 2 + 4 + 2;
            int numberOfLines = 1;
            var flashBytes = new List<byte>();
            for (var i = currentIndex + 1; LineIsDataRecord(lines[i]); i++)
            {
                numberOfLines++;
                var byteCount = byte.Parse(lines[i].Substring(1, 2), NumberStyles.AllowHexSpecifier);
                // Length comes from the count field, so the trailing checksum is left out.
                var dataBytes = lines[i].Substring(dataByteStart, byteCount * 2);

                for (var j = 0; j < dataBytes.Length; j += 2)
                {
                    flashBytes.Add(byte.Parse(dataBytes.Substring(j, 2), NumberStyles.AllowHexSpecifier));
                }
            }
            numberOfLinesRead = numberOfLines;
            return flashBytes.ToArray();
        }

        private static bool LineIsDataRecord(string line)
        {
            // The record type is characters 7–8; an empty or shorter line makes Substring throw.
            var lineType = byte.Parse(line.Substring(7, 2), NumberStyles.AllowHexSpecifier);

            return lineType == 0;
        }

        public static async Task<HexFileRedactionResult> CreateHexFileWithoutSecurityBlockOrBootloaderConfigOrVectors(string filename, string tempFirmwareFile)
        {
            var results = new HexFileRedactionResult();
            var firmwareFile = await FileSystem.Current.GetFileFromPathAsync(filename);
            // CRLF is listed before CR and LF so a CRLF pair splits once instead of leaving an
            // empty line; StringSplitOptions.None keeps genuinely empty lines.
            var lines = (await firmwareFile.ReadAllTextAsync()).Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList();

            // Data-record prefixes: count 0x10, a 16-bit address, type 00. Under the preceding
            // address records they mean 0x0400, 0x03C0, 0x0000 and 0x3D800.
            var flashConfigSegmentMarker = ":10040000";
            var bootloaderConfigSegmentMarker = ":1003C000"; // this belongs in flash, but reside just below the application flashConfig
            var vectorsSegmentMarker = ":10000000"; // start of flash
            var bootloaderCnfExtSegmentMarker = ":10D80000";

            // MARK: CAREFUL THESE ARE INDEXES INTO *LINE* arrays, and not into data bytes. These two are not the same thing. You need to count
            //       up how many lines each record takes to know where it ends.
            //       For example, if your FlashConfigArray shows an index of 50, this is NOT the fifty-first byte of flashConfig data,
            //       but rather the fifty-first line, which contains the flash config data at offset 20
            var flashArrayIndex = -1;
            var blConfigArrayIndex = -1;
            var vectorsArrayIndex = -1;
            var blConfigExtArrayIndex = -1; // does not exist on all bootloaders
            // The default 1 stands for the address record alone; ExtractSegmentBytes overwrites
            // each count when its segment is found.
            var linesToRemoveForVectors = 1;
            var linesToRemoveForBootloaderConfig = 1;
            var linesToRemoveForBootloaderExt = 1;

            for (var i = 0; i < lines.Count; i++)
            {
                // The flash config takes only that one data line, 16 bytes for count 0x10, which
                // is why exactly 2 lines are removed for it later.
                if (lines[i] == ExtendedLinearAddressRecord0000 && lines[i+1].StartsWith(flashConfigSegmentMarker, StringComparison.Ordinal))
                {
                    flashArrayIndex = i;
                    var byteCount = byte.Parse(lines[i + 1].Substring(1, 2), NumberStyles.AllowHexSpecifier);
                    // The marker is 9 characters, the same as the record header, so this substring
                    // starts at the data.
                    var dataBytesString = lines[i + 1].Substring(flashConfigSegmentMarker.Length, byteCount * 2);
                    var dataBytes = new List<byte>();

                    for (var j = 0; j < dataBytesString.Length; j += 2)
                    {
                        dataBytes.Add(byte.Parse(dataBytesString.Substring(j, 2), NumberStyles.AllowHexSpecifier));
                    }

                    results.FlashConfig = dataBytes.ToArray();
                }

                if (lines[i] == ExtendedLinearAddressRecord0000 && lines[i+1].StartsWith(bootloaderConfigSegmentMarker, StringComparison.Ordinal))
                {
                    blConfigArrayIndex = i;
                    results.BootloaderConfig = ExtractSegmentBytes(lines, i, out linesToRemoveForBootloaderConfig);
                }

                if (lines[i] == ExtendedLinearAddressRecord0000 && lines[i+1].StartsWith(vectorsSegmentMarker, StringComparison.Ordinal))
                {
                    vectorsArrayIndex = i;
                    results.Vectors = ExtractSegmentBytes(lines, i, out linesToRemoveForVectors);
                }

                if (lines[i] == ExtendedLinearAddressRecord0003 && lines[i+1].StartsWith(bootloaderCnfExtSegmentMarker, StringComparison.Ordinal))
                {
                    blConfigExtArrayIndex = i;
                    results.BootloaderConfigExt = ExtractSegmentBytes(lines, i, out linesToRemoveForBootloaderExt);
                }

                // Stops early only when all four are found, so a file without the ext segment is
                // scanned to the end.
                if (blConfigArrayIndex != -1 && flashArrayIndex != -1 && vectorsArrayIndex != -1 && blConfigExtArrayIndex != -1)
                {
                    break;
                }
            }

            // The ext segment is optional; the other three are required.
            if (blConfigArrayIndex == -1)
            {
                throw new Exception("Could not find bootloader configuration in firmware upgrade file");
            }
            if (flashArrayIndex == -1)
            {
                throw new Exception("Could not find security block in firmware upgrade file");
            }
            if ((vectorsArrayIndex == -1))
            {
                throw new Exception("Could not find Vectors segment in firmware upgrade file");
            }

            // we also need to remove this, since we put it back at the end of flash by itself
            if (results.HasBootloaderConfigExt)
            {
                lines.RemoveRange(blConfigExtArrayIndex, linesToRemoveForBootloaderExt);
            }
            lines.RemoveRange(flashArrayIndex, 2);
            lines.RemoveRange(blConfigArrayIndex, linesToRemoveForBootloaderConfig);
            lines.RemoveRange(vectorsArrayIndex, linesToRemoveForVectors);

            // Lines are rejoined with the platform newline, so output line endings may differ from
            // the input's.
            var outText = string.Join(Environment.NewLine, lines);

            var tempFirmwareFolder = await FileSystem.Current.GetFolderFromPathAsync(Path.GetDirectoryName(tempFirmwareFile));
            // ReplaceExisting overwrites any file already at that path.
            var newFirmwareFile = await tempFirmwareFolder.CreateFileAsync(tempFirmwareFile, CreationCollisionOption.ReplaceExisting);
            await newFirmwareFile.WriteAllTextAsync(outText);

            // return the useful results
            return results;
        }
    }
}
