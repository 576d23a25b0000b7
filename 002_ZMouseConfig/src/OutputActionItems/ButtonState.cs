/*
 * Button action states, numbered 0 to 2 from Tap. The other names are those the editor's
 * models use for the same states.
 */
namespace ZMouseConfig.OutputActionItems
{
    public enum ButtonState
    {
        Tap,
        UpOff,
        DownOn,
        Toggle = Tap,
        Up = Tap,
        Release = UpOff,
        KeyUp = UpOff,
        PartiallyDown = UpOff,
        Press = DownOn,
        Down = DownOn,
        Checked = DownOn,
        Unchecked = UpOff
    }
}
