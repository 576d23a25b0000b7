/*
 * Checks HexFilePatcher on files from HexFiles. The patched copy keeps only the application
 * records and the closing records, and the vectors, bootloader config, security block and extended
 * config are returned separately. A file without the security block is refused.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace CaldeRel.Tests
{
    public class HexFilePatcherTests
    {
        [Fact]
        public async Task LeavesOutTheSecurityBlockBootloaderConfigAndVectorsAndKeepsTheRest()
        {
            var hexFile = HexFiles.WriteFirmware(withBootloaderConfigExt: true);
            var patched = hexFile + ".patched";

            var result = await HexFilePatcher.CreateHexFileWithoutSecurityBlockOrBootloaderConfigOrVectors(hexFile, patched);

            Assert.Equal(HexFiles.FlashConfig, result.FlashConfig);
            Assert.Equal(HexFiles.BootloaderConfig, result.BootloaderConfig);
            Assert.Equal(HexFiles.Vectors, result.Vectors);
            Assert.Equal(HexFiles.BootloaderConfigExt, result.BootloaderConfigExt);
            var kept = File.ReadAllLines(patched);
            var original = File.ReadAllLines(hexFile);
            Assert.Equal(original.Skip(10).Take(4).Concat(original.Skip(16)), kept);
        }

        [Fact]
        public async Task RefusesAFileWithoutASecurityBlock()
        {
            var hexFile = HexFiles.WriteFirmware(withBootloaderConfigExt: false);
            // Removes the 16-byte data record at address 0x0400 and leaves the address record
            // before it in place.
            File.WriteAllLines(hexFile, File.ReadAllLines(hexFile).Where(l => !l.StartsWith(":10040000")));

            var error = await Assert.ThrowsAsync<Exception>(() =>
                HexFilePatcher.CreateHexFileWithoutSecurityBlockOrBootloaderConfigOrVectors(hexFile, hexFile + ".patched"));
            Assert.Contains("security block", error.Message);
        }
    }
}
