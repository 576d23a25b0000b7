/*
 * Holds alpha and beta channel strings; each channel counts as set when its string is non-empty.
 */
namespace QuasaNo.Models
{
    public class ChannelSetting
    {
        public string Alpha { get; set; }
        public string Beta { get; set; }

        public bool IsAlphaChannel => !string.IsNullOrEmpty(Alpha);

        public bool IsBetaChannel => !string.IsNullOrEmpty(Beta);
    }
}
