// Test-only stand-in for the WPF types System.Windows.Media.Color and SolidColorBrush (WPF does not run on
// net10.0 here), written from what 003's LedSetOutputAction calls, so its logic is compiled and tested here.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromRgb(byte r, byte g, byte b) => new Color { A = 255, R = r, G = g, B = b };
    }

    public class SolidColorBrush
    {
        public SolidColorBrush(Color color) { Color = color; }

        public Color Color { get; set; }
    }
}
