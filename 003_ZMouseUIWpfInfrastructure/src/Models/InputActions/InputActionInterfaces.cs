using ZMouseConfig;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    /// <summary>
    /// Marks the input action models that toggle (active while held or in a region).
    /// </summary>
    public interface IToggleInputAction
    {
    }

    public interface IUserInputTypeInputAction
    {
        UiConstants.UserInputType InputActionUserInputType { get; }
    }

    public interface IZMouseButtonInputAction
    {
        ZMouseButton SelectedMouseButton { get; }
    }
}
