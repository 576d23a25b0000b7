/*
 * Holds one DPI-configure output action for a mapping. UserOutputType has no setter or
 * initializer, so it keeps the enum's default value, and UpdateOutputs does nothing, so Outputs is
 * not built here.
 */
using ZMouseConfig;
using ZMouseUI.WpfInfrastructure;
using ZMouseUI.WpfInfrastructure.Models.OutputActions;

namespace QuasaNo.Models.CompositeOutputActions
{
    public class DpiConfigureCompositeOutputAction : CompositeOutputAction
    {
        private DpiConfigureOutputAction _dpiConfigureOutputAction;

        public DpiConfigureOutputAction DpiConfigureOutputAction
        {
            get => _dpiConfigureOutputAction;
            set => SetOutputActionProperty(ref _dpiConfigureOutputAction, value);
        }

        public override UiConstants.UserOutputType UserOutputType { get; }

        public DpiConfigureCompositeOutputAction(ActionMapping actionMapping) : base(actionMapping)
        {
        }

        protected override void UpdateOutputs()
        {
        }
    }
}
