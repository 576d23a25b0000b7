/*
 * Abstract base for input actions that also carry a readable and settable angle axis.
 */
using ZMouseConfig.InputActionEnums;
using ZMouseConfig.InputActionTypes;

namespace ZMouseUI.WpfInfrastructure.Models.InputActions
{
    public abstract class AngleInputAction : InputAction
    {
        public abstract AngleAxis Axis { get; set; }
    }
}
