/*
 * Button action states, numbered 0 to 2 from Tap.
 */
namespace ZMouseConfig.OutputActionItems
{
    public enum ButtonState
    {
        Tap,
        UpOff,
        DownOn
    }
}
