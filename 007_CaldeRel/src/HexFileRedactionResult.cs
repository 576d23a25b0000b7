/*
 * Holds the bytes HexFilePatcher cuts from a firmware file, for UpdateAsync to write back itself;
 * HasBootloaderConfigExt is false when that segment is null or empty.
 */
namespace CaldeRel
{
    public class HexFileRedactionResult
    {
        public byte[] FlashConfig { get; set; }
        public byte[] BootloaderConfig { get; set; }
        public byte[] Vectors { get; set; }
        public byte[] BootloaderConfigExt { get; set; }

        public bool HasBootloaderConfigExt
        {
            get
            {
                return this.BootloaderConfigExt != null && this.BootloaderConfigExt.Length > 0;
            }
        }
    }
}
